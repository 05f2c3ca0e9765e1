/*
 * Supplies the data points for a value-and-timestamp variant by asking the simulation's history
 * for the active data of the named variables over the trend's time span.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using System.Collections.Generic;
    using System.Linq;

    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class VariantFromVariableValueTimeStampStrategyV2 : VariantFromVariableValueTimeStampStrategyBaseV2
    {
        protected override System.Tuple<List<Stack<double>>, List<string>> CollectDataPoints(
            ItemDescriptionV2 itemDescription,
            ISimulation sim,
            Trend trend,
            List<string> variableNames)
        {
            // sim must implement ISimulationInternal, and an item without ids passes the default
            // id.
            return ((ISimulationInternal)sim).DataHistory.CollectActiveHistoryDataPoints(variableNames, itemDescription.Ids.FirstOrDefault(), trend.TimeSpan);
        }
    }
}
