namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IThermoDiagramExtended : IThermoDiagram
    {
    }
}
