namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>The handler of a simulation's case studies, exported as the simulation browse monitor's handler of their type.</summary>
    public interface IBrowseCaseStudyAttributes : IBrowseTypeAttributes<Interfaces.ISimulation>
    {
    }
}
