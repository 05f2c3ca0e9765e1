namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    // The monitors of one object type, as the class exports them to the monitoring service.
    public interface IBrowseDatabankAttributes : IBrowseMonitorCollection<Interfaces.ILibraryComponentBankRepository>
    {
    }
}
