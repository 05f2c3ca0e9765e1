/*
 * Simulation data that identifies a trend time series by its name, a trend object id and a
 * variable parameter key.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;

    public class TrendTimeSeriesData : BaseSimulationData
    {
        public string Name { get; set; }

        public long TrendObjectId { get; set; }

        public string VariableParameterKey { get; set; }
    }
}
