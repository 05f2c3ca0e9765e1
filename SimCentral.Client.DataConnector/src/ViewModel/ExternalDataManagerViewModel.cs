/*
 * Manages the tag collections of the active simulation through the generic entity manager. The
 * overrides tell the base class where the collections live, how to add one, how to wrap each one
 * in a TagCollectionViewModel and how to confirm a delete. The define and transfer commands store
 * the selected collection in the simulation's editor context and then open the editor or transfer
 * pane. The async check command verifies every collection. A new instance is created for each
 * import.
 */
namespace SimCentral.Client.DataConnector.ViewModel
{
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Ixvoto.Utilities.ViewModel;
    using settings = Ixvoto.Utilities.ViewModel.Async;
    using SimCentral.Client.DataConnector.Resources;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.DataConnector.Model.Model;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.ViewModel.Entity;

    /// <summary>
    /// ExternalDataManager Page ViewModel holds data required for ExternalDataManager View.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExternalDataManagerViewModel : EntityManagerViewModel<ITagCollection>
    {
        /// <summary>
        /// Used only to ask the user to confirm a delete.
        /// </summary>
        private readonly IDisplayMessageService displayMessageService;
        /// <summary>
        /// Passed to the async check command.
        /// </summary>
        private readonly IDispatcherInvoke dispatcher;

        public ICommand DefineTagsCommand { get; set; }

        public settings.AsyncRelayCommand CheckAllTagCollectionsCommand { get; set; }

        public ICommand TransferCommand { get; set; }


        [ImportingConstructor]
        public ExternalDataManagerViewModel(
            IClientDataModel clientDataModel,
            ISharedPaneManagerServices paneManagerService,
            IDisplayMessageService displayMessageService,
            IDispatcherInvoke dispatcher,
             IMonitoringService monitoringService)
            : base(clientDataModel, monitoringService, paneManagerService, "ExternalDataManagerView")
        {
            this.displayMessageService = displayMessageService;
            this.dispatcher = dispatcher;
            // Define and transfer share CanExecuteCommand from the base class, so the same
            // condition enables both.
            this.DefineTagsCommand = new DelegateCommand(this.ExecuteDefineTagCollection, this.CanExecuteCommand);
            this.CheckAllTagCollectionsCommand = new settings.AsyncRelayCommand(this.dispatcher, this.ExecuteCheckAllTagCollections, this.CanExecuteCheckAll);
            this.TransferCommand = new DelegateCommand(this.ExecuteTransferTagCollection, this.CanExecuteCommand);
        }

        protected override SimObjectCollection<ITagCollection> GetEntities()
        {
            // Reads through ActiveSimulation, so a simulation must be open when the base class
            // calls this.
            var tagCollections = this.ActiveSimulation.GetSimulationTagCollections().TagCollections;
            return tagCollections;
        }

        protected override void AddEntity(object parameter)
        {
            // Creates the collection inside the simulation's tag collections; the parameter is not
            // used.
            this.ActiveSimulation.GetSimulationTagCollections().CreateTagCollection();
        }

        protected override EntityViewModel<ITagCollection> GetEntityViewModel(ITagCollection entity)
        {
            // Each row wraps one collection together with the base class's client data access and
            // monitoring service.
            return new TagCollectionViewModel(entity, this.DataModel.ClientDataAccess, this.MonitoringService);
        }

        protected override MessageBoxResult ConfirmationResultToDeleteEntity()
        {
            // Example: with one row selected, the single-item text is filled with that row's name;
            // with three selected, the multiple-item text is filled with 3. Any other count, zero
            // included, uses the multiple-item text.
            var selectedItems = this.SelectedEntityViewModels.Count;

            string displayMessage = selectedItems == 1 ?
                string.Format(CultureInfo.CurrentCulture, DataConnectorResources.DeleteSingleEntityMessageBoxText, this.SelectedEntityViewModels.ElementAt(0).Name) :
                string.Format(CultureInfo.CurrentCulture, DataConnectorResources.DeleteMultipleEntitiesMessageBoxText, selectedItems);

            // Shown as a Yes/No question, and the answer is returned as is.
            var result = this.displayMessageService.DisplayMessage(
                displayMessage,
                DataConnectorResources.DeleteMessageBoxCaption,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            return result;
        }

        protected override void DeleteEntity()
        {
            base.DeleteEntity();
            // Runs after the base deletion and closes the editor pane, so it is not left open on a
            // collection that may have been removed.
            this.PaneManagerService.HidePane("TagCollectionEditorView");
        }

        private void ExecuteDefineTagCollection()
        {
            // The context must be set before ShowPane so the editor opens on the chosen
            // collection; SelectedEntityViewModel is dereferenced, so a row must be selected.
            this.ActiveSimulation.GetTagCollectionEditorContext().ActiveTagCollection = this.SelectedEntityViewModel.Entity;
            this.PaneManagerService.ShowPane("TagCollectionEditorView");
        }

        /// <summary>
        /// Computed at once and wrapped in a completed task. Example: an open simulation with zero
        /// collections makes Any false and disables the command.
        /// </summary>
        private Task<bool> CanExecuteCheckAll()
        {
            // Return true when a simulation is open and there are some tag collections in it.
            return Task.FromResult(this.ActiveSimulation != null &&
                this.ActiveSimulation.GetSimulationTagCollections().TagCollections.Any());
        }

        private async Task ExecuteCheckAllTagCollections()
        {
            // Nothing after the await needs the UI thread, so the continuation may resume on any
            // thread.
            await this.ActiveSimulation.GetSimulationTagCollections().CheckAllTagCollections().ConfigureAwait(false);
        }

        private void ExecuteTransferTagCollection()
        {
            // Same handoff as ExecuteDefineTagCollection, but it opens the transfer pane instead.
            this.ActiveSimulation.GetTagCollectionEditorContext().ActiveTagCollection = this.SelectedEntityViewModel.Entity;
            this.PaneManagerService.ShowPane("TagCollectionTransferView");
        }
    }
}
