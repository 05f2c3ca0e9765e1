namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IBVLEDiagram : IThermoDiagram
    {
    }
}
