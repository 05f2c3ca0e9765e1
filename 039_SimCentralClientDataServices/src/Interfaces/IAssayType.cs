namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IAssayType : IFluidComponentBase
    {
    }
}
