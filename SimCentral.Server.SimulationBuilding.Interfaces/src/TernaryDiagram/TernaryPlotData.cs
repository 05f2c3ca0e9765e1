/*
 * Value types that describe a plot for a ternary diagram. A configuration holds a title, a chart
 * type and four axes (X, Y, Z and Value), each with a name, unit, range and color, and each series
 * holds points with X, Y, Z and a value. Being structs, they are copied on assignment, and a
 * default instance has null strings and collections and zero numbers.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using SimCentral.Server.Shared.Plot2D;

namespace SimCentral.Server.SimulationBuilding.Interfaces.TernaryDiagram
{
    public struct PlotConfiguration
    {
        public string ChartTitle { get; set; }
        public string ChartType { get; set; }

        public AxisConfiguration XAxis { get; set; }
        public AxisConfiguration YAxis { get; set; }
        public AxisConfiguration ZAxis { get; set; }
        public AxisConfiguration Value { get; set; }
    }

    public struct AxisConfiguration
    {
        public string Name { get; set; }
        public string Unit { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string Color {  get; set; }
    }

    public struct PlotPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Value { get; set; }
    }

    public struct PlotSeries
    {
        public string SeriesName { get; set; }
        public string Color {  get; set; }
        /// <summary>
        /// StringEnumConverter writes the marker as its enum name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public MarkerType Marker { get; set; }
        public IReadOnlyCollection<PlotPoint> Points { get; set; }
    }
    
    /// <summary>
    /// Implements IPlotData, so it is boxed whenever it is used through that interface.
    /// </summary>
    public struct PlotData : IPlotData
    {
        public PlotConfiguration Configuration { get; set; }

        public IReadOnlyCollection<PlotSeries> Series { get; set; }
        public IReadOnlyCollection<SinglePointDefinition> SinglePointsCollection { get; set; }
    }
}
