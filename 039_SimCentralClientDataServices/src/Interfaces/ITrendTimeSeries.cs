namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITrendTimeSeries : IPlotPointSeries
    {
    }
}
