namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IBlendAssay : IGraphicalContainer
    {
    }
}
