/*
 * For each auto y axis, collects the series of the profile's items plotted on that axis, takes
 * their combined display range from TrendAxisManager.GetDisplayRange, and passes it to
 * PlotAxisManager.NormalizeMinMax. The x axis is given the lowest DisplayMinForXAxis and highest
 * DisplayMaxForXAxis over the series that have data.
 */
namespace SimCentral.Client.ViewModel.Trends
{
    using System.Linq;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Scales a profile window's auto y axes to the display range of the items on them, and its
    /// x axis to the items' x range.
    /// </summary>
    public class ProfileAxisManager : IProfileAxisManager
    {
        private readonly ProfileWindowViewModel profileWindowViewModel;

        public ProfileAxisManager(ProfileWindowViewModel profileWindowViewModel)
        {
            this.profileWindowViewModel = profileWindowViewModel;
        }

        public void SetYAxisBoundaries()
        {
            foreach (var axis in this.profileWindowViewModel.Axes.Where(a => a.Auto))
            {
                var series = this.profileWindowViewModel.PlottableItems.Select(p => p.PlotPointSeries).Where(p => p != null && p.Axis == axis.AxisName);
                // When no series on the axis has data, min and max both stay NaN.
                var (min, max) = TrendAxisManager.GetDisplayRange(series);
                PlotAxisManager.NormalizeMinMax(axis, min, max);
            }
        }

        public void SetXAxisBoundaries()
        {
            var series = this.profileWindowViewModel.PlottableItems.Select(p => p.PlotPointSeries).Where(p => p != null && p.Data.Count > 0).ToList();
            // With no series holding data, the x axis keeps its bounds. Series spanning 0–5 and
            // 2–8 give 0 and 8.
            if (series.Count > 0)
            {
                PlotAxisManager.NormalizeMinMax(this.profileWindowViewModel, series.Min(s => s.DisplayMinForXAxis), series.Max(s => s.DisplayMaxForXAxis));
            }
        }
    }
}
