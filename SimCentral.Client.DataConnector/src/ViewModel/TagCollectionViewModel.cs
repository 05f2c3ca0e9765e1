namespace SimCentral.Client.DataConnector.ViewModel
{
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Entity;

    /// <summary>
    /// A tag collection as a row of the external data manager (name and description, renamed and
    /// deleted through the entity).
    /// </summary>
    public class TagCollectionViewModel : EntityViewModel<ITagCollection>
    {
        public TagCollectionViewModel(ITagCollection tagCollection, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
            : base(tagCollection, clientDataAccess, monitoringService)
        {
        }
    }
}
