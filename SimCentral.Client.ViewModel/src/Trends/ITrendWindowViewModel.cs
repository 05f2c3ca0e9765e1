/*
 * A trend window's view model, exposing its trend and one row per time series.
 */
namespace SimCentral.Client.ViewModel.Trends
{
    using System.Collections.ObjectModel;
    using SimCentral.Client.DataServices.Interfaces;

    public interface ITrendWindowViewModel
    {
        ITrend Trend { get; }

        ObservableCollection<TrendTimeSeriesViewModel> TrendTimeSeriesCollection { get; }
    }
}
