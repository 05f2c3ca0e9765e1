/*
 * Extension methods that read ids from the three entity-data collections a client sends: the first
 * entry's key gives a simulation id and later entries give entity ids, with -1 for an absent
 * entry. The overloads that take an ISimulationManager turn that simulation id into a simulation
 * by lookup, and return null without calling the manager when the collection is empty. Each
 * collection type reads its key from a different property: Handle for delete, AssociateWith for
 * create and OriginalEntity for duplicate.
 */
using System.Linq;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands
{
    public static class EntityDataCollectionExtensionMethods
    {
        public static long GetSimulation(this DeleteEntityDataCollection collection)
        {
            // An empty collection gives -1; otherwise the result is the long value of the first
            // entry's handle key.
            return collection.Count > 0 ? collection[0].Handle.Key.GetLong() : -1;
        }

        public static long GetSimulation(this CreateEntityDataCollection collection)
        {
            return collection.Count > 0 ? collection[0].AssociateWith.Key.GetLong() : -1;
        }

        public static ISimulation GetSimulation(this DeleteEntityDataCollection collection, ISimulationManager simManager)
        {
            var key = collection.GetSimulation();
            // A -1 key short-circuits to null, so FindSimulation is not called for an empty
            // collection.
            return key == -1 ? null : simManager.FindSimulation(key);
        }

        public static ISimulation GetSimulation(this CreateEntityDataCollection collection, ISimulationManager simManager)
        {
            var key = collection.GetSimulation();
            return key == -1 ? null : simManager.FindSimulation(key);
        }

        public static ISimulation GetSimulation(this DuplicateEntityDataCollection collection, ISimulationManager simManager)
        {
            var key = collection.GetSimulation();
            return key == -1 ? null : simManager.FindSimulation(key);
        }

        /// <summary>
        /// Internal, but the public overload taking an ISimulationManager calls it.
        /// </summary>
        internal static long GetSimulation(this DuplicateEntityDataCollection collection)
        {
            return collection.Count > 0 ? collection[0].OriginalEntity.Key.GetLong() : -1;
        }

        // The entity chain a client sends for an entity of a simulation (039's RequestCreateChildEntity,
        // RequestDeleteEntity, RequestDuplicateEntity): the simulation first, then the entity, then a child.
        // An id that is not there is -1.
        public static long GetEntityId(this CreateEntityDataCollection collection)
        {
            // Reads index 1, the entry after the simulation, so a collection with one entry gives
            // -1.
            return collection.Count > 1 ? collection[1].AssociateWith.Key.GetLong() : -1;
        }

        /// <summary>The key of the child to create: the association type name of the last entry.</summary>
        public static string GetChildEntityKey(this CreateEntityDataCollection collection)
        {
            // Null when the collection is empty; with a single entry the last entry is also the
            // first.
            return collection.Count > 0 ? collection.Last().AssociationTypeName : null;
        }

        public static long GetEntityId(this DeleteEntityDataCollection collection)
        {
            return collection.Count > 1 ? collection[1].Handle.Key.GetLong() : -1;
        }

        public static long GetChildEntityId(this DeleteEntityDataCollection collection)
        {
            // Needs at least three entries; with two it gives -1.
            return collection.Count > 2 ? collection[2].Handle.Key.GetLong() : -1;
        }

        public static long GetEntityId(this DuplicateEntityDataCollection collection)
        {
            // Unlike the other GetEntityId overloads this reads the last entry, not index 1: with
            // two entries they are the same, and with three it returns the third. A single entry
            // gives -1.
            return collection.Count > 1 ? collection[collection.Count - 1].OriginalEntity.Key.GetLong() : -1;
        }
    }
}
