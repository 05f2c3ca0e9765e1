namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ICaseStudy : ISimObjectEntity
    {
    }
}
