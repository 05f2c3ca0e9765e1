namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ICustomMessage : ISimObject
    {
    }
}
