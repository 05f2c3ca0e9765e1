using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.View;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Entity;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using System.IO;
using System;

namespace SimCentral.Client.DataConnector.ViewModel
{
    /// <summary>
    ///     TagCollectionEditorViewModel
    /// </summary>
    public partial class TagCollectionEditorViewModel :
        EntityViewModel<ITagCollection>, IImportFileContext, IExportToFileContext
    {
        #region Definitions

        /// <summary>
        ///     The mapping of properties for TagCollections TagMappings
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping =
            NotificationObjectMapper.GetPropertiesMapping<TagCollectionEditorViewModel>();

        #endregion // Definitions

        /// <summary>
        ///     Active simulation.
        /// </summary>
        private ISimulation activeSimulation;

        /// <summary>
        /// Shared pane service
        /// </summary>
        private readonly ISharedPaneManagerServices paneManagerService;

        /// <summary>
        ///     The client data access.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        ///     The dispatcher invoke.
        /// </summary>
        private readonly IDispatcherInvoke dispatcherInvoke;

        /// <summary>
        /// Shared by export and import. Both directions use CSV.
        /// </summary>
        private static readonly Dictionary<string, string> options = new Dictionary<string, string>
        {
            ["ExportFormat"] = "CSV",
            ["ImportFormat"] = "CSV"
        };

        private readonly IFileDialogService fileDialogService;

        private readonly IDisplayMessageService displayMessageService;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TagCollectionEditorViewModel" /> class.
        /// </summary>
        /// <param name="dispatcher">
        ///     The dispatcher.
        /// </param>
        /// <param name="clientDataModel">
        ///     The client data model.
        /// </param>
        /// <param name="paneManagerService">
        ///     The shared pane service
        /// </param>
        /// <param name="monitoringService">
        /// An <see cref="IMonitoringService"/> object.
        /// </param>
        public TagCollectionEditorViewModel(IDispatcherInvoke dispatcher,
            IClientDataModel clientDataModel,
            ISharedPaneManagerServices paneManagerService,
            IMonitoringService monitoringService,
            IFileDialogService fileDialogService,
            IDisplayMessageService displayMessageService,
            ISystemEnvironment systemEnvironment)
            : base(null, clientDataModel.ClientDataAccess, monitoringService)
        {
            this.clientDataModel = clientDataModel;
            // Subscribed before the initial setup below, so a switch that happens after
            // construction is still seen.
            this.clientDataModel.PropertyChanged += ClientDataModelPropertyChanged;
            this.paneManagerService = paneManagerService;
            this.dispatcherInvoke = dispatcher;
            Environment = systemEnvironment;
            this.fileDialogService = fileDialogService;
            this.displayMessageService = displayMessageService;

            SearchTagsCommand = new AsyncRelayCommand(dispatcher, ExecuteSearch, CanExecuteSearch);
            CheckTagsMappingCommand = new DelegateCommand(CheckTagsMapping, CanExecuteCheckTagsMapping);
            AddTagFromSearchResultCommand = new DelegateCommand<Tag>(AddTagFromSearchResult);
            AddEmptyTagMappingCommand = new DelegateCommand(() =>
            {
                // The mapping is created off the UI thread. New view models appear through the
                // TagMappings collection-changed handler, not from this command.
                this.AddEmptyTagMappingTask = Task.Run(() => this.Entity.CreateTagMapping());
            }, () => true);
            
            DeleteTagMappingCommand = new DelegateCommand<TagMappingViewModel>(e => e.Delete());

            ExportTagsMappingCommand = new DelegateCommand( ()=>ExecuteExportToExcel(), ()=> CanExecuteExportTagsMapping());

            ImportTagsMappingCommand = new DelegateCommand(()=> ExecuteImportFromExcel(), ()=> true);
            
            // A simulation may already be active when the editor is built, and no change event
            // would follow for it, so setup runs here.
            if (this.clientDataModel.ActiveSimulation != null)
            {
                this.ChangeActiveSimulation();
            }
        }

        #region Class Properties
        
        /// <summary>
        ///     The search tags command
        /// </summary>
        public IAsyncCommand SearchTagsCommand { get; }

        /// <summary>
        ///     The export tags mapping command
        /// </summary>
        public ICommand ExportTagsMappingCommand { get; }

        /// <summary>
        ///     The import tags mapping command
        /// </summary>
        public ICommand ImportTagsMappingCommand { get; }

        /// <summary>
        ///     The CheckTagsMappingCommand command
        /// </summary>
        public ICommand CheckTagsMappingCommand { get; }

        /// <summary>
        ///     The AddTagFromSearchResultCommand
        /// </summary>
        public ICommand AddTagFromSearchResultCommand { get; }

        /// <summary>
        ///     The AddEmptyTagMappingCommand
        /// </summary>
        public ICommand AddEmptyTagMappingCommand { get; }

        /// <summary>
        ///     The DeleteTagMappingCommand
        /// </summary>
        public ICommand DeleteTagMappingCommand { get; }

        #endregion //Class Properties

        #region Properties

        internal Task SearchTagsCommandTask { get; private set; }

        internal Task GetProvidersTask { get; private set; }

        internal Task AddTagFromSearchResultTask { get; private set; }
        
        internal Task AddEmptyTagMappingTask { get; private set; }
        
        internal Task CheckTagsMappingTask { get; private set; }

        /// <summary>
        ///     Gets the available systems.
        /// </summary>
        /// <value>The available systems.</value>
        [DependsOn("AvailableSystems", "Provider")]
        public ObservableCollection<KeyValuePair<ExternalHistorianProviders, string>> AvailableSystems
        {
            get
            {
                // A new collection is built on every read, each item pairing a provider with its
                // description. It is empty when there is no entity or no available systems.
                return (Entity?.AvailableSystems?.Count > 0)
                    ? new ObservableCollection<KeyValuePair<ExternalHistorianProviders, string>>(
                    Entity?.AvailableSystems.Select(key =>
                    new KeyValuePair<ExternalHistorianProviders, string>(key, key.GetDescription())))
                    : new ObservableCollection<KeyValuePair<ExternalHistorianProviders, string>>();
            }
        }

        /// <summary>
        ///     Gets or sets the historian provider.
        /// </summary>
        [DependsOn("Provider")]
        public KeyValuePair<ExternalHistorianProviders, string> Provider
        {
            get
            {
                // With no entity the getter reports NotAssigned, which CanExecuteSearch treats as
                // "no provider".
                var value = Entity != null ? Entity.Provider : ExternalHistorianProviders.NotAssigned;
                return new KeyValuePair<ExternalHistorianProviders, string>(value, value.GetDescription());

            }
            set
            {
                // Writes only when the key differs from the entity's current value, so reselecting
                // the same provider sends nothing. The change goes to the server as the enum name,
                // not as the description.
                if (Entity != null && Entity.Provider != value.Key)
                {
                    SetServerProperty("Provider", value.Key.ToString());
                }
            }
        }

        /// <summary>
        ///     Gets a string used to get the name of the server.
        /// </summary>
        [DependsOn("Server")]
        public string Server
        {
            get
            {
                return Entity?.Server;
            }
            set
            {
                // The value is trimmed before comparing and sending, so " srv " and "srv" count as
                // the same. A null value throws here because Trim is called on it.
                if (Entity != null && Entity.Server != value.Trim())
                {
                    SetServerProperty("Server", value.Trim());
                }
            }
        }

        /// <summary>
        ///     Gets or sets the AF root.
        /// </summary>
        [DependsOn("AFRoot")]
        public string AFRoot
        {
            get
            {
                return Entity?.AFRoot;
            }
            set
            {
                // Trimmed as in Server, so whitespace-only edits of the AF root do not trigger a
                // server write. A null value throws.
                if (Entity != null && Entity.AFRoot != value.Trim())
                {
                    SetServerProperty("AFRoot", value.Trim());
                }
            }
        }

        /// <summary>
        ///     Gets the status of the AF root.
        /// </summary>
        [DependsOn("AFRootStatus")]
        public AFRootStatus AFRootStatus
        {
            get
            {
                return Entity == null ? AFRootStatus.Disabled : Entity.AFRootStatus;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the AF provider is selected.
        /// </summary>
        [DependsOn("Provider")]
        public bool IsAFProviderSelected
        {
            get
            {
                // Only this one provider counts as the AF provider. With no entity the key is
                // NotAssigned, so this is false.
                return ExternalHistorianProviders.Aspen_Infoplus21 == this.Provider.Key;
            }
        }

        /// <summary>
        ///     Gets the tags.
        /// </summary>
        public ObservableRangeCollection<ITag> Tags
        {
            get
            {
                return Entity?.Tags;
            }
        }

        /// <summary>
        ///     Gets a string used to get the mnemonic and/or description of a tag.
        /// </summary>
        [DependsOn("TagSearchString")]
        public string TagSearchString
        {
            get
            {
                return Entity?.TagSearchString;
            }
            set
            {
                if (this.Entity != null)
                {
                    // Stored on the entity only, not sent through SetServerProperty. With no
                    // entity the value is discarded.
                    Entity.TagSearchString = value;
                }
            }
        }

        /// <summary>
        ///     Gets the status of the last historian tag search.
        /// </summary>
        [DependsOn("Status")]
        public HistorianQueryStatus Status
        {
            get
            {
                return Entity == null ? HistorianQueryStatus.NotStarted : Entity.Status;
            }
        }

        /// <summary>
        ///     Returns a detailed error message for the last failed historian tag search or tag validation.
        /// </summary>
        [DependsOn("ErrorMessage")]
        public string ErrorMessage
        {
            get
            {
                return Entity?.ErrorMessage;
            }
        }

        /// <summary>
        ///     Gets the tag mappings.
        /// </summary>
        public ObservableRangeCollection<TagMappingViewModel> TagMappingViewModels { get; } =
            new ObservableRangeCollection<TagMappingViewModel>();

        /// <summary>
        ///     Gets or sets a value indicating whether all tag mappings should be applied to the improvment calculation.
        /// </summary>
        [DependsOn("AllTagMappingsIncluded")]
        public bool? AllTagMappingsIncluded
        {
            get
            {
                // Null is never returned here; a missing entity reads as false.
                return Entity == null ? false : Entity.AllTagMappingsIncluded;
            }

            set
            {
                // A null value, which a three-state checkbox can send, is ignored. Otherwise the
                // value is sent as its string form, for example "True".
                if (value.HasValue && Entity != null)
                {
                    if (Entity.AllTagMappingsIncluded != value)
                    {
                        SetServerProperty("AllTagMappingsIncluded", value.ToString());
                    }
                }
            }
        }

        /// <summary>
        ///     Gets or sets the selected tag mappings.
        /// </summary>
        public IEnumerable SelectedTagMappings { get; set; }

        #endregion

        #region Cleaning Methodes
        /// <summary>
        ///     The clean up.
        /// </summary>
        public override void CleanUp()
        {
            // Leaves the current simulation's context and tag collection first, then stops
            // listening for simulation changes so this instance is no longer referenced from
            // clientDataModel.
            this.CleanUpOnSimulationSwitch();
            this.clientDataModel.PropertyChanged -= ClientDataModelPropertyChanged;
        }
        /// <summary>
        ///     The handle property changed.
        /// </summary>
        /// <param name="propertyName">
        ///     The property name.
        /// </param>
        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            // Forwards each change to the dependent properties listed in PropertiesMapping, which
            // is built from the DependsOn attributes.
            this.MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Event Handlers

        /// <summary>
        ///     The method that handles simulation switch.
        /// </summary>
        private void ChangeActiveSimulation()
        {
            // Order matters: cleanup runs while activeSimulation still points at the old
            // simulation, so the handler is removed from the old editor context before the field
            // moves on.
            this.CleanUpOnSimulationSwitch();
            this.activeSimulation = this.clientDataModel.ActiveSimulation;
            this.SetupOnSimulationSwitch();
        }

        /// <summary>
        ///     Event handler for the client data model property changed.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IClientDataModel.ActiveSimulation))
            {
                this.ChangeActiveSimulation();
            }
        }

        /// <summary>
        ///     Returns a mapping context
        /// </summary>
        private ITagCollectionEditorContext EditorContext
        {
            get
            {
                // Looked up again on each access, so it always reflects the current
                // activeSimulation, and it is null when there is none.
                return activeSimulation == null
                    ? null
                    : TagCollectionContextHelper.GetTagCollectionEditorContext(this.activeSimulation);
            }
        }

        /// <summary>
        ///     Gets the name of the file.
        /// </summary>
        public string FileName => Entity.Name;

        /// <summary>
        ///     Gets the dispatcher invoke.
        /// </summary>
        public IDispatcherInvoke DispatcherInvoke => dispatcherInvoke;

        public ISystemEnvironment Environment { get; }

        /// <summary>
        ///     Event handler that triggers when the active tag collection changes on the editor context.
        /// </summary>
        /// <param name="sender">
        ///     The event sender.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void ActiveTagCollectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITagCollectionEditorContext.ActiveTagCollection))
            {
                // Detaches the handlers of the previous collection before Entity is replaced, so
                // no subscriptions from the old collection stay alive after the switch.
                this.CleanTagCollection();
                this.Entity = this.EditorContext.ActiveTagCollection;
                this.SetupTagCollection();
            }
        }

        #endregion

        #region MemberMethods

        /// <summary>
        ///     The execute query.
        /// </summary>
        private async Task ExecuteSearch()
        {
            
            // The search task is stored before it is awaited so it can be observed from outside.
            // Task.Run keeps the call to SearchTags off the dispatcher thread.
            SearchTagsCommandTask =
                Task.Run(async () =>
                {
                    await this.Entity.SearchTags(dispatcherInvoke, TagSearchString).ConfigureAwait(false);
                });

            await SearchTagsCommandTask.ConfigureAwait(false);
        }

        /// <summary>
        ///     The can execute query.
        /// </summary>
        /// <returns>
        ///     The <see cref="bool" />.
        /// </returns>
        private Task<bool> CanExecuteSearch()
        {
            // A search needs an entity, a non-empty server, a search string that is not blank
            // after trimming, and an assigned provider. A string of spaces such as "   " is
            // rejected.
            return Task.FromResult<bool>(Entity != null && !string.IsNullOrEmpty(Entity.Server) &&
                                        !string.IsNullOrEmpty(TagSearchString?.Trim()) &&
                                        this.Provider.Key != ExternalHistorianProviders.NotAssigned);
        }

        /// <summary>
        ///     The setup on active simulation switch.
        /// </summary>
        private void SetupOnSimulationSwitch()
        {
            if (activeSimulation != null)
            {
                // Subscribes before reading ActiveTagCollection; when no simulation is active, the
                // editor pane is hidden instead.
                this.EditorContext.PropertyChanged += this.ActiveTagCollectionChanged;
                this.Entity = this.EditorContext.ActiveTagCollection;
                this.SetupTagCollection();
            }
            else
            {
                this.CloseEditor();
            }
        }

        /// <summary>
        ///     The clean up on active simulation switch.
        /// </summary>
        private void CleanUpOnSimulationSwitch()
        {
            if (activeSimulation != null)
            {
                this.CleanTagCollection();
                this.Entity = null;
                // EditorContext is derived from activeSimulation on every read, so this
                // unsubscribes from the same context that SetupOnSimulationSwitch subscribed to,
                // as long as activeSimulation has not been changed yet.
                this.EditorContext.PropertyChanged -= this.ActiveTagCollectionChanged;
            }
        }

        /// <summary>
        ///     The close editor.
        /// </summary>
        private void CloseEditor()
        {
            this.paneManagerService.HidePane("TagCollectionEditorView");
        }

        /// <summary>
        ///     Creates the tag mapping view models.
        /// </summary>
        private void SetupTagMappingViewModels()
        {
            // Builds view models only for mappings already present. Later additions come through
            // TagMappingsCollectionChanged.
            if (Entity != null && Entity.TagMappings != null && Entity.TagMappings.Count > 0)
            {
                this.TagMappingViewModels.AddRange(Entity.TagMappings.Select(e => new TagMappingViewModel(e, this.clientDataModel)));
            }
        }

        /// <summary>
        ///     Tags the mapping collection was changed.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The event arguments.
        /// </param>
        private void TagMappingsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored. Replace, Move and Reset leave TagMappingViewModels
            // unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddTagMappingViewModel(e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveTagMappingViewModel(e);
                    break;
            }
        }

        /// <summary>
        ///     Adds the tag mapping view model.
        /// </summary>
        /// <param name="notifyCollectionChangedEventArgs">
        ///     The notify collection changed event args.
        /// </param>
        private void AddTagMappingViewModel(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            this.TagMappingViewModels.AddRange(notifyCollectionChangedEventArgs.NewItems.OfType<ITagMapping>()
                .Select(e => new TagMappingViewModel(e, this.clientDataModel)));
        }

        /// <summary>
        ///     Removes the tag mapping view model.
        /// </summary>
        /// <param name="notifyCollectionChangedEventArgs">
        ///     The notify collection changed event args.
        /// </param>
        private void RemoveTagMappingViewModel(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Matches view models by ObjectId rather than by reference, because each view model
            // wraps a mapping and the removed items are the model objects. Mappings with no view
            // model are skipped.
            foreach (ITagMapping oldTagMapping in notifyCollectionChangedEventArgs.OldItems)
            {
                var tagMappingViewModel =
                    this.TagMappingViewModels.FirstOrDefault(e => e.TagMappingObjectId == oldTagMapping.ObjectId);
                if (tagMappingViewModel != null)
                {
                    // Removed from the bound collection before CleanUp, so the UI never shows a
                    // view model that has already been cleaned up.
                    this.TagMappingViewModels.Remove(tagMappingViewModel);
                    tagMappingViewModel.CleanUp();
                }
            }
        }

        /// <summary>
        ///     The clean up tag mapping view models.
        /// </summary>
        private void CleanUpTagMappingViewModels()
        {
            foreach (var tagMappingViewModel in this.TagMappingViewModels)
            {
                tagMappingViewModel.CleanUp();
            }

            // Cleared only after every view model has been cleaned up; clearing first would lose
            // the references needed to clean them.
            this.TagMappingViewModels.Clear();
        }

        /// <summary>
        ///     The check tags mapping.
        /// </summary>
        private void CheckTagsMapping()
        {
            // Runs the check off the UI thread. Entity is read when the task runs, not when the
            // command fires.
            this.CheckTagsMappingTask = Task.Run(() => Entity.CheckTags(this.dispatcherInvoke));
        }

        /// <summary>
        ///     Determines whether the tags mapping can be checked.
        /// </summary>
        /// <returns>True if the tags mapping can be checked, false otherwise.</returns>
        private bool CanExecuteCheckTagsMapping()
        {
            // Enabled only when at least one mapping view model exists.
            return Entity != null && this.TagMappingViewModels.Count > 0;
        }

        /// <summary>
        ///     Determines whether the tags mapping can be exported.
        /// </summary>
        /// <returns>True if the tags mapping can be exported, false otherwise.</returns>
        private bool CanExecuteExportTagsMapping()
        {
            // Same condition as checking: export is offered only when there is at least one
            // mapping.
            return Entity != null && this.TagMappingViewModels.Count > 0;
        }

        /// <summary>
        ///     The add tag from search result.
        /// </summary>
        /// <param name="selectedTag">
        ///     The tag.
        /// </param>
        private void AddTagFromSearchResult(Tag selectedTag)
        {
            // Stores the task so it can be awaited. The mapping is created from the selected tag's
            // full name, and its view model arrives through the collection-changed handler.
            this.AddTagFromSearchResultTask = Task.Run(() => this.Entity.CreateTagMapping(selectedTag.FullName));
        }

        /// <summary>
        ///     The execute export to excel.
        /// </summary>
        private Task ExecuteExportToExcel()
        {
            // The export file is named after Entity.Name through FileName.
            return ExportHelper.ExecuteExport(this, this.fileDialogService, this.displayMessageService, options);
        }

        /// <summary>
        ///     Export To File
        /// </summary>
        /// <returns></returns>
        public Task<Stream> ExportToFile(Dictionary<string, string> option)
        {
            // Argument order differs from ImportSimObject: here the object id comes before the
            // entity type.
            return this.clientDataModel.ClientDataAccess.ExportSimObject(this.Entity.SimName, this.Entity.Sim.EOType,
                this.Entity.ObjectId, this.Entity.EOType, option);
        }

        /// <summary>
        ///     The execute import from excel.
        /// </summary>
        private Task ExecuteImportFromExcel()
        {
            return ImportHelper.ExecuteImport(this, DispatcherInvoke, this.fileDialogService, this.displayMessageService, options);
        }

        /// <summary>
        ///     Import from File
        /// </summary>
        /// <returns></returns>
        public Task<bool> ImportFromFile(MemoryStream fileData)
        {
            // Here the entity type comes before the object id, the reverse of ExportSimObject.
            return this.clientDataModel.ClientDataAccess.ImportSimObject(this.Entity.SimName, this.Entity.Sim.EOType,
                this.Entity.EOType, this.Entity.ObjectId, fileData);
        }

        #endregion
    }
}
