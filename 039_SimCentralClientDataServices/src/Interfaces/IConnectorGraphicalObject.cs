namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IConnectorGraphicalObject : IGraphicalObject
    {
    }
}
