using System.Collections.Generic;

namespace SimCentral.Server.Shared.Plot2D
{
    /// <summary>
    /// A chart's data as the clients draw it (2D plots and, in SimulationBuilding's TernaryDiagram,
    /// ternary plots).
    /// </summary>
    public interface IPlotData
    {
    }

    /// <summary>
    /// A 2D chart: its configuration, its curves and the single points drawn on them.
    /// </summary>
    public class PlotData : IPlotData
    {
        public PlotConfiguration Configuration { get; set; }

        public IReadOnlyList<PlotSeries> Series { get; set; }

        public IReadOnlyCollection<SinglePointDefinition> SinglePointsCollection { get; set; }
    }

    /// <summary>
    /// A 2D chart's title and axes; a scale mode is "Linear" or "Logarithmic".
    /// </summary>
    public class PlotConfiguration
    {
        public string ChartTitle { get; set; }

        public string XAxisTitle { get; set; }

        public string XAxisUOM { get; set; }

        public string XAxisScaleMode { get; set; }

        public string YAxisTitle { get; set; }

        public string YAxisUOM { get; set; }

        public string YAxisScaleMode { get; set; }
    }

    /// <summary>
    /// One curve of a 2D chart; <see cref="SeriesType"/> "Point" draws its points only.
    /// </summary>
    public class PlotSeries
    {
        public string SeriesName { get; set; }

        public string SeriesType { get; set; }

        public string XAxisName { get; set; }

        public string YAxisName { get; set; }

        public IReadOnlyList<PlotPoint> Points { get; set; }
    }

    public struct PlotPoint
    {
        public double X { get; set; }

        public double Y { get; set; }
    }

    /// <summary>
    /// How the points of a named series are drawn: colour and marker ("Unset", "Triangle", ...).
    /// </summary>
    public class SinglePointDefinition
    {
        public string Name { get; set; }

        public string Color { get; set; }

        public string Marker { get; set; }
    }

    /// <summary>
    /// The marker of a ternary plot's series.
    /// </summary>
    public enum MarkerType
    {
        None,
        Circle,
        SmallFill,
        LargeFill,
    }
}
