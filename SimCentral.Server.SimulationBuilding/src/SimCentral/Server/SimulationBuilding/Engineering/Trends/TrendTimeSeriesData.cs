/*
 * A plain holder for one time series' name, display and internal units, type and axis.
 */
using System;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends 
{
    public class TrendTimeSeriesData
    {
        public string TrendTimeSeriesName { get; set; }
        public string DisplayUnits { get; set; }
        public string InternalUnits { get; set; }
        public string Type { get; set; }
        public string Axis { get; set; }
    }
}
