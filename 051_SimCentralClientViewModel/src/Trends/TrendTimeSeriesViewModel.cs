namespace SimCentral.Client.ViewModel.Trends
{
    public class TrendTimeSeriesViewModel
    {
    }
}
