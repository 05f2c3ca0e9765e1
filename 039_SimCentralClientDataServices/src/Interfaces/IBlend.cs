namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IBlend : ISimObject
    {
    }
}
