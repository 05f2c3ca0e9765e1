namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Used to fetch the Simulation data(values) for the query of type History.
    /// </summary>
    public class VariantFromVariableValueTimeStampHistoryStrategyV2 : VariantFromVariableValueTimeStampStrategyBaseV2
    {
        /// <summary>
        /// Method to get details of the Referencing tags.
        /// </summary>
        /// <param name="itemDescription">The input item description</param>
        /// <param name="sim">The sim from which the referencing tag data will be extracted</param>
        /// <param name="trend">The trend on which the processing is currently happening</param>
        /// <param name="variableNames">The variable names to be queried.</param>
        /// <returns>The trend timestamp and their associated values.</returns>
        protected override Tuple<List<Stack<double>>, List<string>> CollectDataPoints(ItemDescriptionV2 itemDescription, ISimulation sim, Trend trend, List<string> variableNames)
        {
            // Only the first id is used; when there are no ids the default value is passed to the
            // history query.
            var id = itemDescription.Ids.FirstOrDefault();
            // The history is limited to the trend's own time span, and the history returns the
            // stacks together with the names it actually found.
            var tuple = ((ISimulationInternal)sim).DataHistory.CollectActiveHistoryDataPoints(variableNames, id, trend.TimeSpan);
            return tuple;
        }
    }
}
