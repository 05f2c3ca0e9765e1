/*
 * Builds the requests that create, delete or duplicate a server entity for a SimObject, addressing
 * it by the full chain of its owners. Each method walks the Owner links from the object up to the
 * root and inserts each ObjectId at the front as an UnsignedInt32 key. The finished array runs
 * root first and ends with the object itself. The last element then gets the per-call detail (a
 * sequence entry, an association name or a source id), and the array goes to the matching
 * IEntityDataAccess call, whose task is returned unchanged.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataAccess;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NextGenServices.Proxy.ISimSessionService;

namespace SimCentral.Client.DataServices.DataModel
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// With sequenceId left at -1, or any value of 0 or less, no sequence entry is added. A
        /// positive value appends one more entry after the owner chain, keyed by an Int32 rather
        /// than an object id.
        /// </summary>
        public static Task<bool> RequestCreateChildEntity(this ISimObject simObject, IEntityDataAccess entityDataAccess, string entityType, int sequenceId = -1)
        {
            var entities = new List<SimSessionService.CreateEntityData>();

            while (simObject != null)
            {
                // Inserting at index 0 reverses the walk: for object 7 owned by 3, which is owned
                // by 1, the list becomes [1, 3, 7]. Every entry, ancestors included, gets the same
                // entityType as its name.
                entities.Insert(0, new SimSessionService.CreateEntityData
                {
                    nameField = entityType,
                    associateWithField = new SimSessionService.SourceHandle
                    {
                        keyField = new SimSessionService.Value
                        {
                            dataTypeField = SimSessionService.ValueDataType.UnsignedInt32,
                            itemField = simObject.ObjectId
                        }
                    }
                });

                simObject = simObject.Owner;
            }

            if (sequenceId > 0)
            {
                entities.Add(new SimSessionService.CreateEntityData
                {
                    nameField = entityType,
                    associateWithField = new SimSessionService.SourceHandle
                    {
                        keyField = new SimSessionService.Value
                        {
                            dataTypeField = SimSessionService.ValueDataType.Int32,
                            itemField = sequenceId
                        }
                    }
                });
            }

            return entityDataAccess.CreateEntities(entities.ToArray());
        }

        /// <summary>
        /// A null simObject leaves the list empty, and Last() below then throws
        /// InvalidOperationException before any request is sent.
        /// </summary>
        public static Task<bool> RequestCreateChildEntity(this ISimObject simObject, IEntityDataAccess entityDataAccess, string entityType, string variableKey)
        {
            var entities = new List<SimSessionService.CreateEntityData>();

            while (simObject != null)
            {
                entities.Insert(0, new SimSessionService.CreateEntityData
                {
                    nameField = entityType,
                    associateWithField = new SimSessionService.SourceHandle
                    {
                        keyField = new SimSessionService.Value
                        {
                            dataTypeField = SimSessionService.ValueDataType.UnsignedInt32,
                            itemField = simObject.ObjectId
                        }
                    },
                });

                simObject = simObject.Owner;
            }

            // Only the object's own entry, the last one, gets the association type name; ancestor
            // entries leave it unset.
            entities.Last().associationTypeNameField = variableKey;

            return entityDataAccess.CreateEntities(entities.ToArray());
        }

        public static Task<bool> RequestDeleteEntity(this ISimObject simObject, IEntityDataAccess entityDataAccess, ushort entityType)
        {
            var entities = new List<SimSessionService.DeleteEntityData>();

            while (simObject != null)
            {
                entities.Insert(0, new SimSessionService.DeleteEntityData
                {
                    handleField = new SimSessionService.SourceHandle
                    {
                        keyField = new SimSessionService.Value
                        {
                            dataTypeField = SimSessionService.ValueDataType.UnsignedInt32,
                            itemField = simObject.ObjectId
                        }
                    }
                });

                simObject = simObject.Owner;
            }

            // The source id goes on the object's own handle, which sits at the end of the list. An
            // empty list from a null simObject makes this index throw ArgumentOutOfRangeException.
            entities[entities.Count - 1].handleField.sourceIdField = entityType;

            return entityDataAccess.DeleteEntity(entities.ToArray());
        }

        public static Task<bool> RequestDuplicateEntity(this ISimObject simObject, IEntityDataAccess entityDataAccess, ushort entityType)
        {
            var entities = new List<SimSessionService.DuplicateEntityData>();

            while (simObject != null)
            {
                entities.Insert(0, new SimSessionService.DuplicateEntityData
                {
                    originalEntityField = new SimSessionService.SourceHandle
                    {
                        keyField = new SimSessionService.Value
                        {
                            dataTypeField = SimSessionService.ValueDataType.UnsignedInt32,
                            itemField = simObject.ObjectId
                        }
                    }
                });

                simObject = simObject.Owner;
            }

            // As in RequestDeleteEntity, only the final handle, which is the object itself, is
            // tagged with the source id.
            entities[entities.Count - 1].originalEntityField.sourceIdField = entityType;

            return entityDataAccess.DuplicateEntity(entities.ToArray());
        }
    }
}
