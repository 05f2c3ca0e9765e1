using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands
{
    public static class EntityDataCollectionExtensionMethods
    {
        public static long GetSimulation(this DeleteEntityDataCollection collection)
        {
            // Only the first entry is read; the whole collection is taken to belong to the
            // simulation keyed by its first handle. An empty collection yields -1.
            return collection.Count > 0 ? collection[0].Handle.Key.GetLong() : -1;
        }

        public static long GetSimulation(this CreateEntityDataCollection collection)
        {
            // For creates the simulation key comes from the entity the new items are associated
            // with, not from a handle of their own.
            return collection.Count > 0 ? collection[0].AssociateWith.Key.GetLong() : -1;
        }

        /// <summary>
        /// A key of -1 means an empty collection and returns null without asking the manager.
        /// </summary>
        public static ISimulation GetSimulation(this DeleteEntityDataCollection collection, ISimulationManager simManager)
        {
            var key = collection.GetSimulation();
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

        internal static long GetSimulation(this DuplicateEntityDataCollection collection)
        {
            // For duplicates the simulation key is taken from the original entity of the first
            // entry, or -1 when empty.
            return collection.Count > 0 ? collection[0].OriginalEntity.Key.GetLong() : -1;
        }
    }
}
