namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITrend : IPlot
    {
    }
}
