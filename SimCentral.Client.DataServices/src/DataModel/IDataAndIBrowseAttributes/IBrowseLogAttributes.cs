namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>The handler of a simulation's logs, exported as the simulation browse monitor's handler of their type.</summary>
    public interface IBrowseLogAttributes : IBrowseTypeAttributes<Interfaces.ISimulation>
    {
    }
}
