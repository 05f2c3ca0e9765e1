namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IConnectorInstance : IModel
    {
    }
}
