namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// Interface for the Plot class.
    /// </summary>
    public interface IPlot : IGraphicalContainer
    {
        /// <summary>
        /// Tooltip text shown for the plot.
        /// </summary>
        string ToolTip { get; set; }

        /// <summary>
        /// Trend axes in the plot.
        /// </summary>
        ObservableCollection<ITrendAxis> TrendAxes { get; }

        /// <summary>
        /// Gets or sets the minimum and maximum value for X axis manually.
        /// </summary>
        double XAxisMinValue { get; set; }

        /// <summary>
        /// Set by hand; it pairs with XAxisMinValue.
        /// </summary>
        double XAxisMaxValue { get; set; }

        /// <summary>
        /// Plot title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets or sets the X axis label.
        /// </summary>
        string XAxisLabel { get; set; }

        /// <summary>
        /// Gets legend list from child.
        /// </summary>
        /// <returns>List of legends</returns>
        List<string> LegendList { get; }

        /// <summary>
        /// Gets the legends.
        /// </summary>
        string Legend { get; }

        /// <summary>
        /// Gets a value indicating whether to show history plot labels.
        /// </summary>
        /// <value>
        ///   <c>true</c> if we want to show history plot labels; otherwise, <c>false</c>.
        /// </value>
        bool ShowLabels { get; }

        /// <summary>
        /// Gets or sets the color of the grid line.
        /// </summary>
        /// <value>
        /// The color of the grid line.
        /// </value>
        string GridLineColor { get; set; }

        /// <summary>
        /// Gets or sets the color of the back ground.
        /// </summary>
        string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the grid line style.
        /// </summary>
        /// <value>
        /// The grid line style.
        /// </value>
        string GridLineStyle { get; set; }

        /// <summary>
        /// Gets or sets the shape of the marker.
        /// </summary>
        /// <value>
        /// The shape of the marker.
        /// </value>
        string MarkerStyle { get; set; }

        /// <summary>
        /// Gets or sets the line pattern.
        /// </summary>
        /// <value>
        /// The line pattern.
        /// </value>
        string LinePattern { get; set; }

        /// <summary>
        /// Gets or sets the time interval.
        /// </summary>
        /// <value>
        /// The time interval.
        /// </value>
        double TimeInterval { get; set; }

        /// <summary>
        /// Creates the client DataPlot object.
        /// </summary>
        /// <param name="graphicDoubles">
        /// The graphic doubles.
        /// </param>
        /// <param name="strings">
        /// The strings.
        /// </param>
        /// <param name="boolData">
        /// The boolean data from a reference object.
        /// </param>
        /// <returns>
        /// True if successful else false
        /// </returns>
        bool CreateReferenceObject(
            Dictionary<string, double> graphicDoubles,
            Dictionary<string, string> strings,
            Dictionary<string, bool> boolData);

        /// <summary>
        /// Resets the data points.
        /// </summary>
        void OnCleanupCalled();

        /// <summary>
        /// Processes the entity.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        void ProcessEntity(EntityParser entity);

        /// <summary>
        /// Gets the left axis minimum value.
        /// </summary>
        double LeftAxisMinValue { get; }

        /// <summary>
        /// Gets the left axis maximum value.
        /// </summary>
        double LeftAxisMaxValue { get; }

        /// <summary>
        /// Gets the right axis minimum value.
        /// </summary>
        double RightAxisMinValue { get; }

        /// <summary>
        /// Gets the right axis maximum value.
        /// </summary>
        double RightAxisMaxValue { get; }

        /// <summary>
        /// Gets a value indicating whether any axis is flipped.
        /// </summary>
        bool IsAnyAxisFlipped { get; }

        /// <summary>
        /// Gets a value indicating whether left axis is flipped.
        /// </summary>
        bool IsLeftAxisFlipped { get; }

        /// <summary>
        /// Gets a value indicating whether right axis is flipped.
        /// </summary>
        bool IsRightAxisFlipped { get; }

        /// <summary>
        /// Gets the left axis interval.
        /// </summary>
        double LeftAxisInterval { get; }

        /// <summary>
        /// Gets the right axis interval.
        /// </summary>
        double RightAxisInterval { get; }

        /// <summary>
        /// Gets a value indicating whether left axis Auto feature is enabled.
        /// </summary>
        bool LeftAxisAuto { get; }

        /// <summary>
        /// Gets a value indicating whether right axis Auto feature is enabled.
        /// </summary>
        bool RightAxisAuto { get; }

        /// <summary>
        /// Gets the name of the already exisiting flipped axis.
        /// </summary>
        /// <returns>The exisiting flipped axis name.</returns>
        string ExistingFlippedAxisName();
    }
}
