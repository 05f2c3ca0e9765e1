namespace SimCentral.Client.ViewModel.Trends
{
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Scales the y axes of a trend window that scale themselves to the display range of the series
    /// plotted on them.
    /// </summary>
    public class TrendAxisManager : ITrendAxisManager
    {
        private readonly TrendWindowViewModel trendWindowViewModel;

        public TrendAxisManager(TrendWindowViewModel trendWindowViewModel)
        {
            this.trendWindowViewModel = trendWindowViewModel;
        }

        /// <summary>
        /// With <paramref name="isSteadyMode"/> (the series or their units changed) each auto axis
        /// is scaled anew; otherwise a range that still holds the data within tolerance is kept.
        /// </summary>
        public void SetYAxisBoundaries(bool isSteadyMode)
        {
            foreach (var axis in this.trendWindowViewModel.Axes.Where(a => a.Auto))
            {
                var series = this.trendWindowViewModel.ValidTrendTimeSeriesCollection
                    .Select(t => (IPlotPointSeries)t.TrendTimeSeries)
                    .Where(t => t.Axis == axis.AxisName);
                var (min, max) = GetDisplayRange(series);
                if (isSteadyMode)
                {
                    axis.MinValue = double.NaN;
                    axis.MaxValue = double.NaN;
                }

                PlotAxisManager.NormalizeMinMax(axis, min, max);
            }
        }

        internal static (double min, double max) GetDisplayRange(IEnumerable<IPlotPointSeries> series)
        {
            var min = double.NaN;
            var max = double.NaN;
            foreach (var item in series.Where(s => s.Data.Count > 0))
            {
                min = double.IsNaN(min) || item.DisplayMin < min ? item.DisplayMin : min;
                max = double.IsNaN(max) || item.DisplayMax > max ? item.DisplayMax : max;
            }

            return (min, max);
        }
    }
}
