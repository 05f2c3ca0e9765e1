namespace SimCentral.Client.DataConnector.Model.DataAccess
{
    /// <summary>The handler of a simulation's tag collections, exported as the simulation browse monitor's handler of their type.</summary>
    public interface IBrowseTagCollectionAttributes : SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes.IBrowseTypeAttributes<SimCentral.Client.DataServices.Interfaces.ISimulation>
    {
    }
}
