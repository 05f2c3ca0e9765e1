using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;

namespace SimCentral.Server.FrontEnd.Entities.Scenario
{
    /// <summary>
    /// Extension methods for <see cref="DeleteEntityDataCollection" />,
    ///  <see cref="DuplicateEntityDataCollection" /> and
    /// <see cref="CreateEntityDataCollection" /> 
    /// </summary>
    public static class ScenarioCollectionExtensionMethods
    {
        /// <summary>
        /// Gets the id of the scenario related to this delete action.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// Simulation Scenario Handle
        /// </returns>
        public static long GetScenarioId(this DeleteEntityDataCollection collection)
        {
            // The scenario handle is expected at index 1, so with fewer than two entries -1 is
            // returned as the "no scenario" marker.
            if (collection.Count <= 1)
                return -1;

            return collection[1].Handle.Key.GetLong();
        }
    
        /// <summary>
        /// Gets the id of the scenario related to this create action.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// Simulation Scenario Handle
        /// </returns>
        public static long GetScenarioId(this CreateEntityDataCollection collection)
        {
            // For a create, the scenario comes from the AssociateWith key of entry 1; fewer than
            // two entries gives -1.
            if (collection.Count <= 1)
                return -1;

            return collection[1].AssociateWith.Key.GetLong();
        }

        /// <summary>
        /// Gets the id of the scenario command sequence related to this create action.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// Simulation Scenario command sequence Handle
        /// </returns>
        public static int GetScenarioCommandSequenceId(this CreateEntityDataCollection collection)
        {
            // The command sequence sits at index 2, so at least three entries are needed;
            // otherwise -1 is returned. The key is read as an int, unlike the long scenario ids.
            if (collection.Count <= 2)
                return -1;

            return collection[2].AssociateWith.Key.GetInt();
        }

        /// <summary>
        /// Gets the scenario command id.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// Simulation Scenario command Handle
        /// </returns>
        public static long GetScenarioCommandId(this DeleteEntityDataCollection collection)
        {
            // Entry 2 holds the command handle when the delete targets a command inside a
            // scenario; with two entries or fewer -1 is returned.
            if (collection.Count > 2)
                return collection[2].Handle.Key.GetLong();

            return -1;
        }

        /// <summary>
        /// Gets the Original scenario id.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns>
        /// Simulation Scenario command Handle
        /// </returns>
        public static long GetScenarioId(this DuplicateEntityDataCollection collection)
        {
            if (collection.Count <= 1)
                return -1;

            // The source scenario is read from the last entry rather than a fixed index, so a
            // collection of three entries reads index 2.
            return collection[collection.Count - 1].OriginalEntity.Key.GetLong();
        }
    }        
}
