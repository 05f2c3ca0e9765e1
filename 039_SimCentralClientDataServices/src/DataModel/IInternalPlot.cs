namespace SimCentral.Client.DataServices.DataModel
{
    public interface IInternalPlot
    {
    }
}
