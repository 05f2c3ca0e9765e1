namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ICaseStudyVarParamData : ISimObjectEntity, IDataReference
    {
    }
}
