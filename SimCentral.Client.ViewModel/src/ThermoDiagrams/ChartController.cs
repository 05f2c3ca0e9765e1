namespace SimCentral.Client.ViewModel.ThermoDiagrams
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using Infragistics.Controls.Charts;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Draws the charts the plot engine sends as JSON (configuration, series of points, single-point
    /// styles) on a data chart: one X and one Y axis, one scatter series per JSON series.
    /// </summary>
    public class ChartController
    {
        private readonly XamDataChart chart;
        private readonly ResourceDictionary resources;

        public ChartController(XamDataChart chart, ResourceDictionary resources)
        {
            this.chart = chart;
            this.resources = resources;
        }

        public NumericXAxis XAxis { get; private set; }

        public NumericYAxis YAxis { get; private set; }

        /// <summary>The title of the chart last configured (when it was to be shown).</summary>
        public string Title { get; private set; }

        /// <summary>Removes all series and axes.</summary>
        public void Clear()
        {
            this.chart.Series.Clear();
            this.chart.Axes.Clear();
            this.XAxis = null;
            this.YAxis = null;
            this.Title = null;
        }

        /// <summary>Makes the X and Y axes; with <paramref name="keepExisting"/> the axes already made are kept.</summary>
        public void CreateAxes(bool keepExisting)
        {
            if (keepExisting && this.XAxis != null && this.YAxis != null)
            {
                return;
            }

            this.chart.Axes.Clear();
            this.XAxis = new NumericXAxis();
            this.YAxis = new NumericYAxis();
            this.chart.Axes.Add(this.XAxis);
            this.chart.Axes.Add(this.YAxis);
        }

        /// <summary>Applies the configuration's axis titles (with their units) and, when asked, the chart's title.</summary>
        public void SetConfigurationProperties(JToken configurationToken, bool showChartTitle)
        {
            if (configurationToken == null || this.XAxis == null || this.YAxis == null)
            {
                return;
            }

            this.Title = showChartTitle ? configurationToken.Value<string>("ChartTitle") : null;
            this.XAxis.Title = AxisTitle(configurationToken.Value<string>("XAxisTitle"), configurationToken.Value<string>("XAxisUOM"));
            this.YAxis.Title = AxisTitle(configurationToken.Value<string>("YAxisTitle"), configurationToken.Value<string>("YAxisUOM"));
        }

        /// <summary>Adds one series per JSON series (its points by X and Y), coloured by the single-point style of its name.</summary>
        public void SetChartData(JToken dataToken, JToken singlePointsCollectionToken)
        {
            var styles = (singlePointsCollectionToken as JArray)?.OfType<JObject>().ToList();
            foreach (var seriesToken in (dataToken as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var name = seriesToken.Value<string>("SeriesName");
                var points = (seriesToken["Points"] as JArray)?.Select(p => new Point(p.Value<double>("X"), p.Value<double>("Y"))).ToList();
                var series = new ScatterSeries
                {
                    Title = name,
                    ItemsSource = points,
                    XMemberPath = nameof(Point.X),
                    YMemberPath = nameof(Point.Y),
                    XAxis = this.XAxis,
                    YAxis = this.YAxis,
                };

                var color = styles?.FirstOrDefault(s => string.Equals(s.Value<string>("Name"), name, StringComparison.Ordinal))?.Value<string>("Color");
                if (!string.IsNullOrEmpty(color) && ColorConverter.ConvertFromString(color) is Color brushColor)
                {
                    series.Brush = new SolidColorBrush(brushColor);
                }
                else if (this.resources?[name ?? string.Empty] is Brush brush)
                {
                    series.Brush = brush;
                }

                this.chart.Series.Add(series);
            }
        }

        private static string AxisTitle(string title, string unit) => string.IsNullOrEmpty(unit) ? title : $"{title} ({unit})";
    }
}
