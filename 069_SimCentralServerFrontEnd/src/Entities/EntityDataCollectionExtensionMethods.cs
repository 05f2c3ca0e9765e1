using System.Linq;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;

namespace SimCentral.Server.FrontEnd.Entities
{
    /// <summary>
    /// Reads the entity chain a client sends for an entity of a simulation (039's RequestCreateChildEntity,
    /// RequestDeleteEntity, RequestDuplicateEntity): the simulation first, then the entity, then a child.
    /// An id that is not there is -1.
    /// </summary>
    public static class EntityDataCollectionExtensionMethods
    {
        public static long GetEntityId(this CreateEntityDataCollection collection)
        {
            return collection.Count > 1 ? collection[1].AssociateWith.Key.GetLong() : -1;
        }

        /// <summary>The key of the child to create: the association type name of the last entry.</summary>
        public static string GetChildEntityKey(this CreateEntityDataCollection collection)
        {
            return collection.Count > 0 ? collection.Last().AssociationTypeName : null;
        }

        public static long GetEntityId(this DeleteEntityDataCollection collection)
        {
            return collection.Count > 1 ? collection[1].Handle.Key.GetLong() : -1;
        }

        public static long GetChildEntityId(this DeleteEntityDataCollection collection)
        {
            return collection.Count > 2 ? collection[2].Handle.Key.GetLong() : -1;
        }

        public static long GetEntityId(this DuplicateEntityDataCollection collection)
        {
            return collection.Count > 1 ? collection[collection.Count - 1].OriginalEntity.Key.GetLong() : -1;
        }
    }
}
