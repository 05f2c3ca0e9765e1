/*
 * Keeps the pane bound to the tag collection that the active simulation's tag collection editor
 * context holds active, and offers commands that run the collection's read, get, write, screen,
 * set and last-good operations. A change of the client data model's ActiveSimulation leads to
 * SetActiveSimulation, which moves the context subscription and calls SetEntity. A later
 * ActiveTagCollection change on that context calls SetEntity alone. SetEntity moves the entity's
 * PropertyChanged handler, so only the current collection's changes reach HandlePropertyChanged.
 */
namespace SimCentral.Client.DataConnector.ViewModel
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataConnector.Model.Model;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.ViewModel.Entity;

    /// <summary>
    /// The "Read/Write External Data" pane over the tag collection the editor context holds
    /// active: reads the mapped tags from the historian (at the collection's time selection or
    /// now), gets them into the simulation, screens them, sets them, keeps their last good values,
    /// and writes the variables' values back to the tags.
    /// </summary>
    public class TagCollectionTransferViewModel : EntityViewModel<ITagCollection>
    {
        private readonly IDispatcherInvoke dispatcher;
        private readonly IClientDataModel clientDataModel;
        private readonly ISharedPaneManagerServices paneManagerService;
        /// <summary>
        /// The simulation whose editor context is subscribed; null when none is active, and the
        /// entity is then null too.
        /// </summary>
        private ISimulation activeSimulation;

        public TagCollectionTransferViewModel(IDispatcherInvoke dispatcher, IClientDataModel clientDataModel, ISharedPaneManagerServices paneManagerService, IMonitoringService monitoringService)
            : base(default(ITagCollection), clientDataModel.ClientDataAccess, monitoringService)
        {
            this.dispatcher = dispatcher;
            this.clientDataModel = clientDataModel;
            this.paneManagerService = paneManagerService;
            this.clientDataModel.PropertyChanged += this.ClientDataModelPropertyChanged;

            // Each command is enabled only while a collection is set and has at least one tag
            // mapping. The first three pass the dispatcher and the last three pass the client data
            // access.
            this.ReadCommand = new DelegateCommand(() => this.Entity.ReadTags(this.dispatcher), this.HasTagMappings);
            this.GetCommand = new DelegateCommand(() => this.Entity.GetTags(this.dispatcher), this.HasTagMappings);
            this.WriteCommand = new DelegateCommand(() => this.Entity.WriteTags(this.dispatcher), this.HasTagMappings);
            this.ScreenCommand = new DelegateCommand(() => this.Entity.ScreenTags(this.ClientDataAccess), this.HasTagMappings);
            this.SetCommand = new DelegateCommand(() => this.Entity.SetTags(this.ClientDataAccess), this.HasTagMappings);
            this.UpdateLastGoodCommand = new DelegateCommand(() => this.Entity.UpdateLastGoodTags(this.ClientDataAccess), this.HasTagMappings);

            // The view model starts with no entity. This call attaches the collection of the
            // simulation that is already active, because the data model handler only catches later
            // changes.
            this.ChangeActiveSimulation();
        }

        public ICommand ReadCommand { get; }

        public ICommand GetCommand { get; }

        public ICommand WriteCommand { get; }

        public ICommand ScreenCommand { get; }

        public ICommand SetCommand { get; }

        public ICommand UpdateLastGoodCommand { get; }

        /// <summary>
        /// Null when no collection is set; TimeSelection falls back to its default in that case.
        /// </summary>
        public ObservableCollection<ITagMapping> TagMappings => this.Entity?.TagMappings;

        public TimeSelection TimeSelection => this.Entity?.TimeSelection ?? default(TimeSelection);

        /// <summary>
        /// Whether a read takes the tags' current values instead of the time selection's; a change
        /// is sent to the server.
        /// </summary>
        public bool AlwaysUseCurrentDateTime
        {
            get => this.Entity != null && this.Entity.InsertCurrentDateTime;
            set
            {
                // Nothing is stored locally: the getter reads the entity, so the shown value
                // follows once the entity reports the change. No request is sent when there is no
                // entity or the value is unchanged; the bool is sent as "True" or "False".
                if (this.Entity != null && this.Entity.InsertCurrentDateTime != value)
                {
                    this.SetServerProperty(Constants.AlwaysUseCurrentDateTime, value.ToString());
                }
            }
        }

        public override void CleanUp()
        {
            // Detaching the simulation also drops the entity and its handler before the base
            // cleanup runs.
            this.SetActiveSimulation(null);
            this.clientDataModel.PropertyChanged -= this.ClientDataModelPropertyChanged;
            base.CleanUp();
        }

        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            // Relays the entity's AlwaysUseCurrentDateTime and TimeSelection changes under the
            // same names, so bindings on this view model's wrapper properties refresh.
            if (propertyName == nameof(TagCollection.AlwaysUseCurrentDateTime) || propertyName == nameof(this.TimeSelection))
            {
                this.OnPropertyChanged(propertyName);
            }
        }

        private bool HasTagMappings() => this.Entity != null && this.Entity.TagMappings.Count > 0;

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IClientDataModel.ActiveSimulation))
            {
                this.ChangeActiveSimulation();
            }
        }

        private void ChangeActiveSimulation()
        {
            this.SetActiveSimulation(this.clientDataModel.ActiveSimulation);
            // With no active simulation there is no collection to transfer, so the pane is hidden.
            if (this.activeSimulation == null)
            {
                this.paneManagerService.HidePane("TagCollectionTransferView");
            }
        }

        private void SetActiveSimulation(ISimulation simulation)
        {
            // The old context is unsubscribed first, so its later ActiveTagCollection changes no
            // longer reset the entity.
            if (this.activeSimulation != null)
            {
                this.activeSimulation.GetTagCollectionEditorContext().PropertyChanged -= this.ActiveTagCollectionChanged;
                this.SetEntity(null);
            }

            this.activeSimulation = simulation;
            if (this.activeSimulation != null)
            {
                var context = this.activeSimulation.GetTagCollectionEditorContext();
                context.PropertyChanged += this.ActiveTagCollectionChanged;
                // The context's current collection is taken at once; later switches arrive through
                // ActiveTagCollectionChanged.
                this.SetEntity(context.ActiveTagCollection);
            }
        }

        private void ActiveTagCollectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITagCollectionEditorContext.ActiveTagCollection))
            {
                this.SetEntity(((ITagCollectionEditorContext)sender).ActiveTagCollection);
            }
        }

        private void SetEntity(ITagCollection tagCollection)
        {
            // Moving the handler keeps a replaced collection from raising property changes on this
            // pane; a null collection leaves no handler attached.
            if (this.Entity != null)
            {
                this.Entity.PropertyChanged -= this.OnEntityPropertyChanged;
            }

            this.Entity = tagCollection;
            if (this.Entity != null)
            {
                this.Entity.PropertyChanged += this.OnEntityPropertyChanged;
            }
        }
    }
}
