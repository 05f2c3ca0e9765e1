namespace SimCentral.Client.DataServices.Interfaces.Print
{
    /// <summary>The handler of a simulation's print settings, exported as the simulation browse monitor's handler of their type.</summary>
    public interface IBrowsePrintInfoAttributes : DataModel.IDataAndIBrowseAttributes.IBrowseTypeAttributes<ISimulation>
    {
    }
}
