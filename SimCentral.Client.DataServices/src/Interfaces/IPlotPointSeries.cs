using System.Collections.Generic;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using Ixvoto.Utilities;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// One data series in a plot, with its points, axis scaling and units.
    /// </summary>
    public interface IPlotPointSeries : ISimObject
    {
        /// <summary>
        /// The PlotDataPoints which contain an X and Y coordinate.
        /// </summary>
        PlotDataPointCollection Data { get; }

        /// <summary>
        /// Inherited from plot class.
        /// </summary>
        double DisplayMinForXAxis { get; set; }

        /// <summary>
        /// Inherited from plot class.
        /// </summary>
        double DisplayMaxForXAxis { get; set; }

        /// <summary>
        /// Minimum for the curve display in a plot.
        /// </summary>
        double DisplayMin { get; set; }

        /// <summary>
        /// Max for curve display in a plot.
        /// </summary>
        double DisplayMax { get; set; }

        /// <summary>
        /// mapping for Y value to an actual variable stored in a point series
        /// Stored as forward slash delimited path.
        /// </summary>
        string YMemberPath { get; set; }

        /// <summary>
        /// mapping for X value to an actual variable stored in a point series
        /// Stored as forward slash delimited path.
        /// </summary>
        string XMemberPath { get; set; }

        /// <summary>
        /// Determines if an axis is automatically scaled
        /// </summary>
        bool Auto { get; set; }

        /// <summary>
        /// Auto scaling state as it is in effect, which can differ from the Auto setting.
        /// </summary>
        bool IsAuto { get; }

        /// <summary>
        /// Vertical or horizontal axis.
        /// </summary>
        string Axis { get; set; }

        /// <summary>
        /// The line pattern to be drawn when a plot is displayed
        /// </summary>
        string LinePattern { get; set; }

        /// <summary>
        /// Flipped axis
        /// </summary>
        string FlippedAxis { get; set; }

        /// <summary>
        /// Min value of the range.
        /// </summary>
        double Min { get; set; }

        /// <summary>
        /// Max value of the range.
        /// </summary>
        double Max { get; set; }
        
        /// <summary>
        /// The color of the series on the plot.
        /// </summary>
        string SeriesColor { get; set; }

        /// <summary>
        /// The color of the grid line to be shown on the plot
        /// </summary>
        string GridLineStyle { get; set; }

        /// <summary>
        /// The shape of the marker displayed on the plot
        /// </summary>
        string MarkerStyle { get; set; }

        /// <summary>
        /// X axis name.
        /// </summary>
        string XAxisVariableName { get; set; }

        /// <summary>
        /// X axis variable unit.
        /// </summary>
        string XAxisVarType { get; set; }

        /// <summary>
        /// Gets X unit with formatting.
        /// </summary>
        string XUnits { get; }

        /// <summary>
        /// Selected X axis variable name.
        /// </summary>
        string SelectedXAxisVariableName { get; set; }

        /// <summary>
        /// X axis variable status.
        /// </summary>
        string XAxisVariableStatus { get; set; }

        /// <summary>
        /// Selected X unit name.
        /// </summary>
        string SelectedXUnitName { get; }

        /// <summary>
        /// Selected Y unit
        /// </summary>
        string SelectedUnit { get; }

        /// <summary>
        /// Gets or sets the selected time unit.
        /// </summary>
        string SelectedTimeUnit { get; set; }

        /// <summary>
        /// X Axis internal unit
        /// </summary>
        string XAxisVarInternalUnit { get; set; }

        /// <summary>
        /// Y Axis variable internal unit.
        /// </summary>
        string InternalUnit { get; set; }

        /// <summary>
        /// Y axis variable type.
        /// </summary>
        string VarType { get; set; }

        /// <summary>
        /// Sorted min and max values used for auto scaling, keyed by timestamp.
        /// </summary>
        DictionaryWithSortedKeyValue<double, double> MinKeyValueCollection { get; }
        DictionaryWithSortedKeyValue<double, double> MaxKeyValueCollection { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [x axis changed].
        /// </summary>
        /// <value>
        /// <c>true</c> if [x axis changed]; otherwise, <c>false</c>.
        /// </value>
        bool XAxisChanged { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is changed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is changed; otherwise, <c>false</c>.
        /// </value>
        bool YAxisChanged { get; set; }

        /// <summary>
        /// Property returns name or blank for use in GUI
        /// </summary>
        string PlottableItemName { get; }

        /// <summary>
        /// Raises change notices for this series.
        /// </summary>
        void Notify();

        /// <summary>
        /// Add PlotDataPoints to the Series PlotDataPointCollection.
        /// </summary>
        /// <param name="trendDataPoints">a collection of trend data points</param>
        /// <param name="timeVariable">time variable</param>
        /// <param name="delta">difference between display min and max for X axis</param>
        void InsertPoints(IList<PlotDataPoint> trendDataPoints, IVariable timeVariable, double delta);

        /// <summary>
        /// Add PlotDataPoints to the Series PlotDataPointCollection.
        /// </summary>
        /// <param name="trendDataPoints">a collection of trend data points</param>
        /// <param name="timeVariable">time variable</param>
        /// <param name="delta">difference between display min and max for X axis</param>
        void AddPoints(IList<PlotDataPoint> trendDataPoints, IVariable timeVariable, double delta);

        /// <summary>
        /// Applies uom to data points.
        /// </summary>
        /// <param name="trendDataPoint">The current data point.</param>
        /// <param name="timeVariable">The custom time variable.</param>
        void ApplyUomToDataPoints(PlotDataPoint trendDataPoint, IVariable timeVariable);

        /// <summary>
        /// Add a single PlotDataPoint to the Series PlotDataPointCollection.
        /// </summary>
        /// <param name="xValue">Value for X axis</param>
        /// <param name="yValue">Value of Y axis</param>
        /// <param name="flip">Is the axis flipped</param>
        void AddPoint(double xValue, double yValue, bool flip);

        /// <summary>
        /// Sets the min value of the auto scale and makes calculation for each data points
        /// </summary>
        /// <param name="dataPoint">data point</param>
        /// <param name="timeStamp">timestamp</param>
        /// <param name="delta">delta</param>
        void SetMinValueMaxValue(double dataPoint, double timeStamp, double delta);

        /// <summary>
        /// Applies an entity from the server to this series.
        /// </summary>
        void ProcessEntity(EntityParser entity);
    }
}
