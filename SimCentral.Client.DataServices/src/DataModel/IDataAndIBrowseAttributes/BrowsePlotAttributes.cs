namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// This class provides Browse attributes for the Plot interface objects
    /// </summary>
    public static class BrowsePlotAttributes
    {
        /// <summary>
        /// Adds or Updates the specified trend axis in the plot.
        /// </summary>
        [SuppressMessage("ReSharper", "StringLiteralTypo", Justification = "'Axis' is correct.")]
        public static void AddOrUpdateTrendAxis(this IPlot plot, EntityParser entityParser)
        {
            // Trend axes are matched by exact AxisName; a new axis is added to the plot before its
            // properties are processed.
            string axisName = entityParser.GetPropertyValue<string>("AxisName");
            ITrendAxis trendAxis = plot.TrendAxes.FirstOrDefault(t => t.AxisName == axisName);
            if (trendAxis == null)
            {
                trendAxis = new TrendAxis(plot)
                {
                    AxisName = axisName
                };
                plot.TrendAxes.Add(trendAxis);
            }

            trendAxis.ProcessEntity(entityParser);
        }

        /// <summary>
        /// Removes the Trend Axis
        /// </summary>
        [SuppressMessage("ReSharper", "StringLiteralTypo", Justification = "'Axis' is correct.")]
        public static void RemoveTrendAxis(this IPlot plot, EntityParser entityParser)
        {
            string axisName = entityParser.GetPropertyValue<string>("AxisName");
            ITrendAxis trendAxis = plot.TrendAxes.FirstOrDefault(t => t.AxisName == axisName);
            // If no axis matches, null is passed to Remove.
            plot.TrendAxes.Remove(trendAxis);
        }

        /// <summary>
        /// Updates all properties in the Plot
        /// </summary>
        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public static void UpdateConfigurationProperties(this IPlot plot, EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue("LegendList", out string legendList))
            {
                // Legends replace the existing list and are added in reverse of the comma order;
                // "a,b" adds "b" then "a".
                plot.LegendList.Clear();
                foreach (string legend in legendList.Split(',').Reverse())
                {
                    plot.LegendList.Add(legend);
                }
            }

            // TimeInterval changes only when the property is present; otherwise the current value
            // stays.
            if (entityParser.TryGetPropertyValue("TimeInterval", out double timeInterval))
            {
                plot.TimeInterval = timeInterval;
            }
        }
    }
}
