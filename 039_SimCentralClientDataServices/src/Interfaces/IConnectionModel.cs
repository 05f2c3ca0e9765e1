namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IConnectionModel : IConnectorInstance
    {
    }
}
