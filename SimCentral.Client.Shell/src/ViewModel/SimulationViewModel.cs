/*
 * Presents one open simulation to the shell, both as its tab and as its simulation manager tree
 * node. The constructor stores its services, builds the commands, starts monitoring and subscribes
 * to flowsheet messages on the bus and to the simulation's own events. Once the simulation reports
 * a main flowsheet (or already has one), it creates the canvas editor, the main flowsheet editor
 * view model and the simulation manager entry; sub-flowsheet tabs are then tracked through that
 * view model's FlowsheetViewModels collection. Rename, close, delete and discard go through
 * editors and confirmation dialogs. CleanUp tears everything down in a fixed order and nulls
 * RelatedSimulation, after which members that read it cannot be used.
 */
using Infragistics.Windows.Editors;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.View;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.IUIServices.Helpers;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shell.Helpers;
using SimCentral.Client.Shell.Resources;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.SimManager;
using SimCentral.Client.ViewModel.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UtilitiesStringResources = Ixvoto.Utilities.Resources.StringResources;
using StringResources = SimCentral.Client.Shell.Resources.StringResources;
using Helper = SimCentral.Client.DataServices.Helpers.Helper;

namespace SimCentral.Client.Shell.ViewModel
{
    public class SimulationViewModel : DataModelViewModelBase, ISimulationViewModel, ISimulationManagerSelectedItem, ISimulationManagerTreeExpandable
    {
        #region Member Variables

        /// <summary>
        /// Starts true in the constructor. It is cleared by the rename flows to let the name editor
        /// accept input and set back to true by the Name setter; TabRenameCommand can run only
        /// while it is false.
        /// </summary>
        private bool isSimReadOnly;
        /// <summary>
        /// Created and initialized in InitializeMainFlowSheetContent, and disposed and nulled in
        /// CleanUp.
        /// </summary>
        private ICanvasEditor canvasTemplate;
        private bool isError;
        /// <summary>
        /// Recomputed on every change of the main flowsheet view model's FlowsheetViewModels
        /// collection: true while that collection holds any entry.
        /// </summary>
        private bool showFlowsheetItems;
        private bool isItemSelected;
        private bool isExpanded;
        /// <summary>
        /// Main flowsheet editor view model. It owns the FlowsheetViewModels collection of tabs,
        /// which includes itself once sub-flowsheet tabs are open.
        /// </summary>
        private ISimulationEditorViewModel mainFlowsheetViewModel;
        private bool isSelected;
        /// <summary>
        /// Keeps the last tooltip read from the simulation, so the property still returns a value
        /// after RelatedSimulation has been nulled.
        /// </summary>
        private string modelTypeDeletedToolTip;
        /// <summary>
        /// Simulation manager view model for the main flowsheet, obtained when the MainFlowsheet
        /// change arrives. It stays null until then and is released in Unsubscribe. The
        /// changed-specifications and full-properties commands call into it.
        /// </summary>
        private SimManagerModelViewModel flowsheetVm;
        private readonly ISimulationEditorFactory editorFactory;
        private readonly IMonitoringService monitoringService;
        private readonly ISimManagerViewModelFactory viewModelfactory;
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;
        private readonly IMessageBus messageBus;
        /// <summary>
        /// Explicit active tab set from flowsheet messages; when null, the property getter falls
        /// back to the selected tab.
        /// </summary>
        private ISimulationEditorViewModel activeFlowsheetViewModel;
        private ObservableCollection<SimManagerModelViewModel> simManagerFlowsheetViewModels;
        /// <summary>
        /// Resolved on first use only; Export is its only user here.
        /// </summary>
        private readonly Lazy<IDispatcherInvoke> dispatcherInvoke;
        #endregion

        /// <summary>
        /// The view model of an open simulation (its tab and its simulation manager node); its canvas is made
        /// once the simulation's main flowsheet is there. Without <paramref name="dispatcherInvoke"/> the
        /// composed dispatcher is used.
        /// </summary>
        public SimulationViewModel(ISimulation simulation, IClientDataModel clientDataModel, IDialogService dialogService,
            ISimulationEditorFactory editorFactory, IMonitoringService monitoringService, ISimManagerViewModelFactory viewModelFactory,
            IMessageBus messageBus, INavigationService navigationService, IDisplayMessageService displayMessageService,
            ISharedPaneManagerServices sharedPaneManagerServices, Func<IDispatcherInvoke> dispatcherInvoke)
            : base(clientDataModel)
        {
            RelatedSimulation = simulation;
            DialogService = dialogService;
            this.editorFactory = editorFactory;
            this.monitoringService = monitoringService;
            this.viewModelfactory = viewModelFactory;
            this.messageBus = messageBus;
            NavigationService = navigationService;
            DisplayMessageService = displayMessageService;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            // When the caller passes no factory, the dispatcher is looked up from ServiceProvider.
            // Because of the Lazy wrapper, that lookup happens on the first Export message rather
            // than at construction.
            this.dispatcherInvoke = new Lazy<IDispatcherInvoke>(dispatcherInvoke ?? (() => ServiceProvider.GetService<IDispatcherInvoke>(ServiceProvider.Instance)));
            SimManagerFlowsheetViewModels = new ObservableCollection<SimManagerModelViewModel>();
            // Assigned to the field, not the property, so no change notification is raised while
            // the object is still being built.
            isSimReadOnly = true;

            // Must come after RelatedSimulation and monitoringService are assigned above, since
            // Initialize passes RelatedSimulation to the monitoring service.
            Initialize();
            simulation.PropertyChanged += SimPropertyChanged;
            simulation.SimulationDeleted += OnSimulationDeleted;
            // If the main flowsheet is already loaded, no change event will arrive for it. Raising
            // a synthetic "MainFlowsheet" change with the simulation as sender sends it down the
            // same path (manager entry, canvas, active simulation) as a later load would.
            if (simulation.MainFlowsheet != null)
            {
                SimPropertyChanged(simulation, new PropertyChangedEventArgs("MainFlowsheet"));
            }
        }

        #region Public

        /// <summary>
        /// Simulation NavigationService property.
        /// </summary>
        public INavigationService NavigationService { get; }

        /// <summary>
        /// Simulation DisplayMessageService  property.
        /// </summary>
        public IDisplayMessageService DisplayMessageService { get; }

        /// <summary>
        /// Runs when the simulation raises SimulationDeleted and removes the shared panes that
        /// belong to this simulation.
        /// </summary>
        private void OnSimulationDeleted(object sender, EventArgs e)
        {
            ApplicationMenuViewModel.ClearSimulationPanes(sharedPaneManagerServices, RelatedSimulation);
        }

        /// <summary>
        /// Member Initializer
        /// </summary>
        private void Initialize()
        {
            // Initialize commands
            DeleteCommand = new DelegateCommand(Delete);
            // Close and DiscardChanges are enabled only while a simulation is attached, so both
            // are disabled after CleanUp has nulled RelatedSimulation.
            CloseCommand = new DelegateCommand(Close, item => RelatedSimulation != null);
            DiscardChangesCommand = new DelegateCommand(DiscardChanges, () => RelatedSimulation != null);
            RenameCommand = new DelegateCommand(Rename);
            // CanExecuteTabRename returns true only while IsSimReadOnly is false.
            TabRenameCommand = new DelegateCommand(TabRename, CanExecuteTabRename);

            ExportCommand = new DelegateCommand(Export);
            FullPropertiesCommand = new DelegateCommand(FullProperties);
            ChangedSpecificationsCommand = new DelegateCommand(ChangedSpecifications);
            ConnectionModelCommand = new DelegateCommand(ShowConnectionModels);

            // Setup a monitor on a property to register for its values and errors
            monitoringService.SetupMonitorForSimulation(RelatedSimulation);

            // These bus subscriptions stay in place until the end of CleanUp, where
            // UnsubscribeFlowsheetEvents removes the same two handlers.
            SubscribeFlowsheetEvents();
        }

        private void SubscribeFlowsheetEvents()
        {
            messageBus.Subscribe<CloseFlowsheetEvent>(RemoveFlowsheetTab);
            messageBus.Subscribe<FlowsheetChangedEvent>(ChangeFlowsheet);
        }

        private void UnsubscribeFlowsheetEvents()
        {
            messageBus.Unsubscribe<CloseFlowsheetEvent>(RemoveFlowsheetTab);
            messageBus.Unsubscribe<FlowsheetChangedEvent>(ChangeFlowsheet);
        }

        /// <summary>
        /// Changes the current active flowsheet
        /// </summary>
        /// <param name="fsChangedEvent"></param>
        internal void ChangeFlowsheet(FlowsheetChangedEvent fsChangedEvent)
        {
            // A message with no graphical flowsheet means the main flowsheet is active.
            var graphicalFlowsheet = fsChangedEvent.GraphicalFlowsheet;
            if (graphicalFlowsheet == null)
            {
                ActiveFlowsheetViewModel = MainFlowsheetViewModel;
                return;
            }

            // Looks up the open tab whose GraphicalFlowsheet equals the one in the message. If
            // none matches, ActiveFlowsheetViewModel becomes null and its getter then returns
            // SelectedFlowsheetViewModel instead. Reads MainFlowsheetViewModel, so it expects the
            // main flowsheet to have been set up.
            var fs = MainFlowsheetViewModel.FlowsheetViewModels.FirstOrDefault(d => d.GraphicalFlowsheet != null && d.GraphicalFlowsheet.Equals(graphicalFlowsheet));
            ActiveFlowsheetViewModel = fs;
        }

        /// <summary>
        /// Removes sub flowsheet tab
        /// </summary>
        /// <param name="closeFlowsheetEvent"></param>
        internal void RemoveFlowsheetTab(CloseFlowsheetEvent closeFlowsheetEvent)
        {
            // Skips the main flowsheet's own entry, so only a sub-flowsheet tab can be closed this
            // way; a message naming no open sub-tab changes nothing.
            var fs = MainFlowsheetViewModel.FlowsheetViewModels.FirstOrDefault(f => !f.IsMainFlowsheetViewModel && f.GraphicalFlowsheet.Equals(closeFlowsheetEvent.Flowsheet));
            if (fs != null)
            {
                // The removal raises CollectionChanged, and FlowsheetViewModelsCollectionChanged
                // then selects the main flowsheet and recomputes ShowFlowsheetItems.
                MainFlowsheetViewModel.FlowsheetViewModels.Remove(fs);

                // With main plus one sub-tab the count goes 2 → 1 after the removal. The lone
                // remaining entry (the main view model) is removed as well, leaving 0 entries, so
                // ShowFlowsheetItems becomes false and the tab strip hides.
                if (MainFlowsheetViewModel.FlowsheetViewModels.Count == 1)
                {
                    MainFlowsheetViewModel.FlowsheetViewModels.Remove(mainFlowsheetViewModel);
                    // The setter raises only on a real change. Setting false and then true
                    // therefore always ends selected and raises at least one notification: from
                    // true it raises twice, from false once.
                    IsSelected = false;
                    IsSelected = !isSelected;
                }
            }
        }

        /// <summary>
        /// Gets or sets the discarding changes command.
        /// <see cref="DelegateCommand" /> that is called when the user discards the changes of the <see cref="SimulationViewModel"/>.
        /// </summary>
        public ICommand DiscardChangesCommand { get; set; }

        /// <summary>
        /// Cleans References to Model and Command Objects
        /// </summary>
        public override void CleanUp()
        {
            // Flags the simulation's container monitoring for clean-up before any handlers are
            // removed.
            if (RelatedSimulation != null)
            {
                RelatedSimulation.ContainerMonitoring.IsMarkedUpForCleanUp = true;

            }
            // Unhook Events & Property Changed Events    
            Unsubscribe();

            // Remove Error Handlers
            RemoveHandlers();

            // Clear Cached Visual Simulation Elements
            ClearSimulationViewItems();

            // Unsubcribe Flowsheet variables
            ClearFlowsheetVariables();

            // Clear Canvas
            if (canvasTemplate != null)
            {
                canvasTemplate.Dispose();
                canvasTemplate = null;
            }

            // Clear Command References
            ClearCommandReferences();

            // Flowsheet View Model
            if (mainFlowsheetViewModel != null)
            {
                // The handler is detached before disposal, so any collection changes made while
                // disposing no longer reach FlowsheetViewModelsCollectionChanged, which reads
                // MainFlowsheetViewModel.
                MainFlowsheetViewModel.FlowsheetViewModels.CollectionChanged -= FlowsheetViewModelsCollectionChanged;
                mainFlowsheetViewModel.Dispose();
                mainFlowsheetViewModel = null;
            }

            // Remove simulation/library
            ClearActiveSimulationAndLibrary();

            // Clear Sim manager specific viewmodels
            SimManagerFlowsheetViewModels = null;

            UnsubscribeFlowsheetEvents();
            DialogService = null;
        }

        private void ClearActiveSimulationAndLibrary()
        {
            // The client-wide active simulation is reset only when the open-simulations list
            // exists and is empty; otherwise it is left for whichever simulation is still open.
            if (ClientDataModel.OpenSims != null && ClientDataModel.OpenSims.Count == 0 && ClientDataModel.ActiveSimulation != null)
            {
                ClientDataModel.ActiveSimulation.IsSimulationActive = false;
                ClientDataModel.ActiveSimulation = null;
            }
            if (RelatedSimulation != null && RelatedSimulation.Libraries.Count > 0)
            {
                // Only the first library of the simulation is cleared and unregistered.
                RelatedSimulation.Libraries[0].ClearAndUnregister();
            }

            RelatedSimulation = null;
        }

        private void RemoveHandlers()
        {
            // Detached without checking first; removing a handler that is not attached leaves the
            // event unchanged.
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;

            if (RelatedSimulation == null)
            {
                return;
            }

            // Unsubscribe, which CleanUp calls first, has normally removed this handler already;
            // removing it a second time has no effect.
            RelatedSimulation.PropertyChanged -= SimPropertyChanged;
        }
        private void ClearFlowsheetVariables()
        {
            // Captured once so the whole loop and both Clear calls work on the same simulation.
            var simToClear = RelatedSimulation;
            if (simToClear != null)
            {
                // Each variable's references are cleaned before the list and its lookup dictionary
                // are both emptied, keeping the two collections in step.
                foreach (var v in simToClear.AllVariablesInSimulation)
                {
                    v.CleanReferences();
                }

                simToClear.AllVariablesInSimulation.Clear();
                simToClear.AllVariablesInSimulationDictionary.Clear();
            }
        }

        private void ClearSimulationViewItems()
        {
            if (SimManagerFlowsheetViewModels != null)
            {
                foreach (var v in SimManagerFlowsheetViewModels)
                {
                    // Null entries in the collection are skipped.
                    v?.CleanUp();
                }

                SimManagerFlowsheetViewModels.Clear();
            }
        }

        private void ClearCommandReferences()
        {
            DeleteCommand.CleanReferences();
            CloseCommand.CleanReferences();

            RenameCommand.CleanReferences();
            TabRenameCommand.CleanReferences();

            ExportCommand.CleanReferences();
            FullPropertiesCommand.CleanReferences();

            ChangedSpecificationsCommand.CleanReferences();

        }

        /// <summary>
        /// Gets the User Preferences.
        /// </summary>
        /// <value>The preferences.</value>
        public IUserPreferences Preferences
        {
            // Returns null when there is no client data model.
            get { return ClientDataModel?.Preferences; }
        }

        public DelegateCommand DeleteCommand { get; private set; }
        public DelegateCommand RenameCommand { get; private set; }

        /// <summary>
        /// Its CanExecute depends on IsSimReadOnly.
        /// </summary>
        public DelegateCommand TabRenameCommand { get; private set; }

        public DelegateCommand CloseCommand { get; private set; }

        /// <summary>
        /// Gets the Simulation
        /// </summary>
        /// <value>The Simulation</value>
        public ISimulation RelatedSimulation { get; private set; }

        /// <summary>
        /// Gets the unique key.
        /// </summary>
        /// <value>The unique identifier.</value>
        public string UniqueId { get; private set; }

        /// <summary>
        /// The Top Level Flowsheet View Model
        /// </summary>
        public ISimulationEditorViewModel MainFlowsheetViewModel
        {
            get
            {
                return mainFlowsheetViewModel;
            }

            set
            {
                // Notifies only when a different instance is assigned.
                if (mainFlowsheetViewModel != value)
                {
                    mainFlowsheetViewModel = value;
                    OnPropertyChanged("MainFlowsheetViewModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the active <see cref="ISimulationEditorViewModel" /> that is selected.
        /// </summary>
        /// <value>The active <see cref="ISimulationEditorViewModel" />.</value>
        public ISimulationEditorViewModel ActiveFlowsheetViewModel
        {
            get
            {
                // With no explicit active tab set (or after a lookup that found no match), the
                // currently selected tab is reported instead.
                if (activeFlowsheetViewModel == null)
                {
                    return SelectedFlowsheetViewModel;
                }
                return activeFlowsheetViewModel;
            }
            set
            {
                activeFlowsheetViewModel = value;
                OnPropertyChanged("ActiveFlowsheetViewModel");
            }
        }

        /// <summary>
        /// Gets the selected flowsheet view model.
        /// </summary>
        /// <value>The selected flowsheet view model.</value>
        public ISimulationEditorViewModel SelectedFlowsheetViewModel
        {
            get
            {
                ISimulationEditorViewModel mainFlowsheetVM = MainFlowsheetViewModel;
                if (mainFlowsheetVM == null)
                {
                    return null;
                }
                // With no sub-tabs open the collection is empty and the main view model itself is
                // returned. Otherwise First requires exactly one entry to have IsSelected set; if
                // no entry does, it throws.
                return mainFlowsheetVM.FlowsheetViewModels.Count > 0 ? mainFlowsheetVM.FlowsheetViewModels.First(vm => vm.IsSelected) : MainFlowsheetViewModel;
            }
        }


        /// <summary>
        /// Toggles the panning.
        /// </summary>
        public void TogglePanning()
        {
            // Reads the selected flowsheet's zoom-and-pan plugin without a null check, so it
            // requires the main flowsheet to have been set up.
            IZoomAndPan zoomAndPanPlugin = SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>();
            zoomAndPanPlugin.IsPanEnabled = !zoomAndPanPlugin.IsPanEnabled;
        }


        public void ResetTogglePanning()
        {
            // The property is recomputed on each read, so the selected tab is searched again when
            // the plugin is fetched.
            if (SelectedFlowsheetViewModel != null)
            {
                SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>().IsPanEnabled = false;
            }
        }

        /// <summary>
        /// Canvases the fit to page.
        /// </summary>
        public void CanvasFitToPage()
        {
            // Does nothing when there is no flowsheet yet.
            SelectedFlowsheetViewModel?.GetPlugin<IZoomAndPan>().FitToPageCommand.Execute(null);
        }

        public string TooltipInputWarning
        {
            get
            {
                // The first entry is the main flowsheet's manager view model added on the
                // MainFlowsheet change; the property returns null when the collection is empty.
                return SimManagerFlowsheetViewModels.FirstOrDefault()?.ToolTip;
            }
        }

        public string TooltipSecondPrecedence
        {
            get
            {
                return SimManagerFlowsheetViewModels.FirstOrDefault()?.SecondPrecedenceToolTip;
            }
        }


        /// <summary>
        /// Simulation Name property.
        /// </summary>
        public string Name
        {
            // Reads through to the simulation, so this requires RelatedSimulation to be set.
            get { return RelatedSimulation.Name; }
            set
            {
                // The rename goes to the server tagged with the editor's UniqueId; the local name
                // is not changed here. The new value returns via the simulation's "Name" property
                // change. An unchanged name sends nothing.
                if (Name != value)
                {
                    RelatedSimulation.UpdateValueOnServer("Rename", value, UniqueId);
                }

                // Whether or not a request was sent, committing a name returns the editor to
                // read-only.
                if (!IsSimReadOnly)
                {
                    IsSimReadOnly = true;
                }
            }
        }

        public bool IsSimReadOnly
        {
            get { return isSimReadOnly; }
            set
            {
                if (isSimReadOnly != value)
                {
                    isSimReadOnly = value;
                    OnPropertyChanged("IsSimReadOnly");
                }
            }
        }

        public bool IsItemSelected
        {
            get
            {
                return isItemSelected;
            }

            set
            {
                // Raises the notification on every assignment, even when the value is unchanged.
                isItemSelected = value;
                OnPropertyChanged("IsItemSelected");
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // SetProperty stores the value and raises "IsExpanded".
                SetProperty(ref isExpanded, value, "IsExpanded");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Simulation Description property.
        /// </summary>
        public string Description
        {
            get { return RelatedSimulation.Description; }
            // Sent to the server without a UniqueId, unlike a rename.
            set { RelatedSimulation.UpdateValueOnServer("Description", value); }
        }
        /// <summary>
        /// Simulation IsError
        /// </summary>
        public bool IsError
        {
            get { return isError; }
            set
            {
                isError = value;
                OnPropertyChanged("IsError");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the tree view should display the simulation flowsheet items.
        /// </summary>
        public bool ShowFlowsheetItems
        {
            get { return showFlowsheetItems; }
            set
            {
                showFlowsheetItems = value;
                OnPropertyChanged("ShowFlowsheetItems");
            }
        }
        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        public ISimulation Model
        {
            get { return RelatedSimulation; }
        }
        /// <summary>
        /// Gets the export command.
        /// <see cref="DelegateCommand"/> that is called when the user exports <see cref="SimulationViewModel"/>.
        /// </summary>
        public DelegateCommand ExportCommand { get; private set; }

        /// <summary>
        /// Gets the changedSpecifications command.
        /// <see cref="DelegateCommand"/> that is called when the user wants to display the changed specifications.
        /// </summary>
        public DelegateCommand ChangedSpecificationsCommand { get; private set; }

        public DelegateCommand ConnectionModelCommand { get; set; }

        /// <summary>
        /// Gets the full properties command.
        /// <see cref="DelegateCommand"/> that is called when the user wants to display the full properties.
        /// </summary>
        public DelegateCommand FullPropertiesCommand { get; private set; }

        /// <summary>
        /// Gets the IDialogService instance. This service is used to show confirmation dialogs to the user.
        /// </summary>
        /// <value>The dialog service.</value>
        [CLSCompliant(false)]
        public IDialogService DialogService { get; private set; }


        /// <summary>
        /// Perform when the user wants to export a simulation to a file.
        /// </summary>
        /// <param name="parameter">The <see cref="object" /> that will be exported.</param>
        public async void Export(object parameter)
        {
            try
            {
                string reasonMessage = RelatedSimulation.SolutionStatusTooltipForNotSolved;
                // A simulation that is not solved because of an unlicensed library is not
                // exported. An information box is shown on the dispatcher and the method returns.
                if (reasonMessage != null && StringUtilities.Contains(reasonMessage, "Unlicensed lib", StringComparison.OrdinalIgnoreCase))
                {
                    await dispatcherInvoke.Value.ExecuteAsync(() =>
                    {
                        DisplayMessageService.DisplayMessage(UtilitiesStringResources.ExportUnlicensedLibrariesInSimulationFailedErrorMessage,
                                                        UtilitiesStringResources.ExportFileFailureCaption, MessageBoxButton.OK, MessageBoxImage.Information);
                    }).ConfigureAwait(false);
                    return;
                }

                // Nothing is exported when no file name is returned.
                string saveFileName = ApplicationUtilities.GetSimFileName(0, RelatedSimulation.Name);
                if (!string.IsNullOrEmpty(saveFileName))
                {
                    var exportResult = await RelatedSimulation.Export(saveFileName).ConfigureAwait(false);
                    // Only the size error produces a message; any other result ends silently here.
                    if (exportResult == ExportError.Size)
                    {
                        // Because of ConfigureAwait(false) the code may resume off the UI thread,
                        // so the message box is marshalled through the dispatcher.
                        await dispatcherInvoke.Value.ExecuteAsync(() =>
                        {
                            DisplayMessageService.DisplayMessage(UtilitiesStringResources.ExportLargeSimulationFailedErrorMessage,
                                                        UtilitiesStringResources.ExportFileFailureCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                        }).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                await ClientExceptionManagerHelper.NotifyExportException(dispatcherInvoke.Value, DisplayMessageService, ex).ConfigureAwait(false);
            }

        }

        public void Delete(object parameter)
        {
            DeleteSimulation();
        }


        private void DeleteSimulation()
        {
            // Built from the simulation's current name; it requires RelatedSimulation to be set.
            string warningMessage = "Are you sure you want to permanently delete the simulation " + RelatedSimulation.Name + " ?";
            var result = DialogService.GetConfirmation(warningMessage, "Delete Simulation", MessageBoxButton.YesNo, MessageBoxImage.Question);
            switch (result)
            {
                // Yes requests deletion from the collection, and No only clears keyboard focus;
                // any other result does nothing.
                case MessageBoxResult.Yes:
                    RelatedSimulation.RequestDeleteFromCollection();
                    break;

                case MessageBoxResult.No:
                    Keyboard.ClearFocus();
                    break;
            }
        }

        private void ChangedSpecifications(object parameter)
        {
            // Depends on flowsheetVm, which exists only after the main flowsheet change has been
            // handled.
            flowsheetVm.ShowChangedSpecifications(null);
        }

        private void ShowConnectionModels(object parameter)
        {
            sharedPaneManagerServices.ShowPane("ConnectionModels");
        }

        private void FullProperties(object parameter)
        {
            flowsheetVm.ShowProperties(null);
        }
        /// <summary>
        /// Handles the Expanded event of the tree sim item.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected internal void OnExpanded(object sender, RoutedEventArgs e)
        {
            // Children of the simulation are loaded when its tree node is expanded.
            RelatedSimulation.LoadChildren();
        }

        public ModelErrorType PrecedenceError
        {
            get { return RelatedSimulation.PrecedenceError; }
        }

        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo
        {
            get
            {
                return RelatedSimulation.SecondPrecedenceErrorInfo;
            }
        }

        public string Tooltip
        {
            get
            {
                return RelatedSimulation.NotSolvedTooltip;
            }
            // Writes straight back to the simulation, which PropertyChangeForSimulationManger also
            // does whenever "NotSolvedTooltip" changes.
            set
            {
                RelatedSimulation.NotSolvedTooltip = value;
            }

        }

        public string CustomMessageTooltip
        {
            get
            {
                return RelatedSimulation.CustomMessageTooltip;
            }
        }


        public string ModelTypeDeletedToolTip
        {
            get
            {
                // Refreshes the cache while a simulation is attached and otherwise returns the
                // last cached text.
                if (RelatedSimulation != null)
                {
                    modelTypeDeletedToolTip = RelatedSimulation.ModelTypeDeletedToolTip;
                }

                return modelTypeDeletedToolTip;
            }
        }

        public ICanvasEditor CanvasTemplate
        {
            get
            {
                return canvasTemplate;
            }

            set
            {
                // Notifies only on a different instance. InitializeMainFlowSheetContent assigns
                // the field directly, so no notification is raised there.
                if (canvasTemplate != value)
                {
                    canvasTemplate = value;
                    OnPropertyChanged("CanvasTemplate");
                }
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Initializes the main flow sheet content.
        /// </summary>
        /// <param name="datamodelObject">The datamodel object.</param>
        private void InitializeMainFlowSheetContent(ISimulation datamodelObject)
        {

            // Order matters: the editor view is created and given the preferences, then passed to
            // the navigation service, which builds the main flowsheet view model on it.
            canvasTemplate = editorFactory.CreateView();

            canvasTemplate.Initialize(ClientDataModel.Preferences);

            MainFlowsheetViewModel = NavigationService.CreateFlowsheetViewModel(datamodelObject, null, canvasTemplate);
            // This handler keeps ShowFlowsheetItems and the main tab's selection in step with the
            // open tabs; CleanUp detaches it before disposing.
            MainFlowsheetViewModel.FlowsheetViewModels.CollectionChanged += FlowsheetViewModelsCollectionChanged;
            // Reassigned from the event sender, which is the simulation raising the change.
            RelatedSimulation = datamodelObject;
        }

        /// <summary>
        /// Handles the CollectionChanged event of the FlowsheetViewModels control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void FlowsheetViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Select main flowsheet if a flowsheet tab freed
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Any removal, such as a sub-flowsheet tab closing, selects the main flowsheet.
                MainFlowsheetViewModel.IsSelected = true;
            }

            // If the main view flowsheet is the only one, do not show flowsheets containers
            ShowFlowsheetItems = MainFlowsheetViewModel.FlowsheetViewModels.Count > 0;
        }

        /// <summary>
        /// Simulation_s the property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void SimPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The manager step runs first so that flowsheetVm and its manager entry exist before
            // the canvas step. The original event is then forwarded, so bindings on same-named
            // properties such as PrecedenceError or CustomMessageTooltip refresh.
            PropertyChangeForSimulationManger(e);
            var simulation = sender as ISimulation;
            PropertyChangeForCanvas(simulation, e);

            OnPropertyChanged(e);

        }

        private void PropertyChangeForSimulationManger(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MainFlowsheet")
            {
                // Each "MainFlowsheet" notification adds one more entry to
                // SimManagerFlowsheetViewModels and sets up the main flowsheet monitor.
                flowsheetVm = viewModelfactory.GetFromModel(RelatedSimulation.MainFlowsheet);
                SimManagerFlowsheetViewModels.Add(flowsheetVm);
                monitoringService.SetupMainFlowsheetMonitor(RelatedSimulation);
            }

            if (e.PropertyName == "NotSolvedTooltip")
            {
                // Assigning through the Tooltip setter writes the simulation's own value back to
                // it.
                Tooltip = RelatedSimulation.NotSolvedTooltip;
            }
        }
        private void PropertyChangeForCanvas(ISimulation simulation, PropertyChangedEventArgs e)
        {
            // Events whose sender is not an ISimulation are ignored here.
            if (simulation != null)
            {
                switch (e.PropertyName)
                {
                    case "MainFlowsheet":
                        // A main flowsheet change to null builds nothing.
                        if (simulation.MainFlowsheet != null)
                        {
                            InitializeMainFlowSheetContent(simulation);
                            // Opening the canvas makes this simulation the client-wide active one.
                            ClientDataModel.ActiveSimulation = RelatedSimulation;
                            // Relies on InitializeMainFlowSheetContent having just created both
                            // the canvas and the main flowsheet view model.
                            CanvasTemplate.SetDataContext(MainFlowsheetViewModel);
                        }
                        break;
                    case "Name":
                        OnPropertyChanged("Name");
                        break;
                    case "MissingModelTypes":
                        // The list of missing types is formatted into one information box; the
                        // dialog result is not used.
                        string message = Shell.Helpers.MissingModelTypesService.FormatMissingTypesContentMessage(simulation.MissingModelTypes);
                        DialogService.GetConfirmation(message, "Unresolved Model Types", MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                }
            }
        }

        /// <summary>
        /// Datas the access error message received.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="message">The message.</param>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // Shows the server's message on the element registered under the key, then detaches
            // itself. Each rename flow attaches it again, so one rename attempt reports at most
            // one message.
            BindingExpressionHelper.ValidateText(key, message, false);
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
        }

        public void TabRename(object parameter)
        {
            if (parameter is XamTextEditor textEditor)
            {
                // Surrounding spaces are removed before checking, so a name of only spaces ends up
                // empty.
                textEditor.Text = textEditor.Text.Trim();

                // For an empty display text the error flag is raised. The rename rule is then run,
                // and if it fails while the editor already has binding validation errors, the
                // editor text goes back to the current Name.
                if (string.IsNullOrEmpty(textEditor.DisplayText))
                {
                    IsError = true;
                    // Call to display error message
                    ValidationResult result = new RenameSimulationValidationRule().Validate(textEditor.Text, CultureInfo.CurrentCulture);
                    if (!result.IsValid && Validation.GetErrors(textEditor).Count > 0)
                    {
                        textEditor.Text = Name;
                    }
                }
            }
        }

        public bool CanExecuteTabRename(object parameter)
        {
            return !IsSimReadOnly;
        }

        /// <summary>
        /// Handles the Rename event of the Tree Simulation Item.
        /// </summary>
        /// <param name="parameter">The event source parameter.</param>
        public void Rename(object parameter)
        {
            AssertUtilities.IsNotNull(parameter);
            // Chooses the branch by the text of parameter.ToString() rather than by a type test;
            // the cast below is then asserted non-null.
            if (parameter.ToString().Contains("XamTextEditor"))
            {
                XamTextEditor paramXamTextEditor = parameter as XamTextEditor;
                AssertUtilities.IsNotNull(paramXamTextEditor);
                // A fresh Guid becomes the editor's Uid and UniqueId, tying the coming rename
                // request and any server error to this editor.
                paramXamTextEditor.Uid = Guid.NewGuid().ToString();
                paramXamTextEditor.Text = paramXamTextEditor.Text.Trim();
                UniqueId = paramXamTextEditor.Uid;
                paramXamTextEditor.RegisterDependencyObject();
                // Removing before adding keeps exactly one subscription however many times a
                // rename is started.
                ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                Setreadonlymode(paramXamTextEditor);
                // Pushes the editor's current value through its binding at once instead of waiting
                // for the binding's own update trigger.
                paramXamTextEditor.GetBindingExpression(ValueEditor.ValueProperty)?.UpdateSource();
            }
            else
            {
                Checkrenamestatus(parameter);
            }
        }

        /// <summary>
        /// Sets the read only mode
        /// </summary>
        /// <param name="paramXamTextEditor"></param>
        private void Setreadonlymode(XamTextEditor paramXamTextEditor)
        {
            // With nothing selected, the editor enters edit mode with all text selected. With text
            // already selected, the name is made writable instead.
            if (string.IsNullOrEmpty(paramXamTextEditor.SelectedText))
            {
                paramXamTextEditor.StartEditMode();
                paramXamTextEditor.SelectAll();
            }
            else
            {
                if (isSimReadOnly)
                {
                    IsSimReadOnly = false;
                }
            }
        }

        /// <summary>
        /// Checks the Rename Status
        /// </summary>
        /// <param name="parameter"></param>
        private void Checkrenamestatus(object parameter)
        {

            // A menu item from a context menu opens the editor it was placed on: an editor target
            // gets full edit setup, any other target goes to BindTextValue. The name becomes
            // writable even when the menu item has no context menu parent.
            var messageMenuItem = parameter as MenuItem;
            if (messageMenuItem != null)
            {
                var parent = messageMenuItem.Parent as ContextMenu;
                if (parent != null)
                {
                    if (parent.PlacementTarget is XamTextEditor)
                    {
                        Validationtoallowedit(parent);
                    }
                    else
                    {
                        BindTextValue(parent);
                    }
                }
                IsSimReadOnly = false;
            }

            // A TextBox parameter is checked for an empty name instead.
            if (parameter is TextBox paramTextBox)
            {
                RevertValue(paramTextBox);
            }
        }

        /// <summary>
        /// Revert the Value if Error
        /// </summary>
        /// <param name="paramTextBox"></param>
        private void RevertValue(TextBox paramTextBox)
        {
            if (paramTextBox != null)
            {
                // Re-evaluate Error
                if (string.IsNullOrEmpty(paramTextBox.Text))
                {
                    ValidationResult result = new RenameSimulationValidationRule().Validate(paramTextBox.Text, CultureInfo.CurrentCulture);
                    if (!result.IsValid && Validation.GetErrors(paramTextBox).Count > 0)
                    {
                        paramTextBox.Text = RelatedSimulation.Name;
                    }
                }
            }
        }


        /// <summary>
        /// Bind the Text Value
        /// </summary>
        /// <param name="parent"></param>
        private void BindTextValue(ContextMenu parent)
        {
            if (parent.PlacementTarget is TextBox textBox)
            {
                // Same setup as for an editor: fresh Uid as UniqueId, registration and a single
                // error handler subscription.
                textBox.Uid = Guid.NewGuid().ToString();

                UniqueId = textBox.Uid;

                // Register Error Handlers
                textBox.RegisterDependencyObject();

                textBox.SelectAll();
                ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;

                // The surrounding editor is first taken out of edit mode and focused, so
                // StartEditMode begins a new edit session on it.
                var template = textBox.TemplatedParent as XamTextEditor;
                if (template != null)
                {
                    template.IsInEditMode = false;
                    template.Focus();
                    template.StartEditMode();
                }
            }
        }


        /// <summary>
        /// Validationtoallowedit
        /// </summary>
        /// <param name="parent"></param>
        private void Validationtoallowedit(ContextMenu parent)
        {
            ((XamTextEditor)parent.PlacementTarget).Uid = Guid.NewGuid().ToString();

            // The same placement target is cast on each use; it must be a XamTextEditor, which
            // Checkrenamestatus has already tested.
            UniqueId = ((XamTextEditor)parent.PlacementTarget).Uid;

            // Register Error Handlers
            ((XamTextEditor)parent.PlacementTarget).RegisterDependencyObject();

            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;

            ((XamTextEditor)parent.PlacementTarget).StartEditMode();
            ((XamTextEditor)parent.PlacementTarget).SelectAll();
        }

        /// <summary>
        /// Closes the specified simulation.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void Close(object parameter)
        {
            if (RelatedSimulation != null)
            {
                // Requires a main flowsheet to be present. A disconnected one first asks about
                // unlicensed libraries or missing model types, chosen by the disconnect message,
                // and only a Yes continues to the next check.
                if (RelatedSimulation.MainFlowsheet.Disconnected)
                {
                    if (StringUtilities.Contains(RelatedSimulation.MainFlowsheet.DisconnectedMessage, "Unlicensed library:", StringComparison.OrdinalIgnoreCase))
                    {
                        var result = ShowMessageBox(StringResources.CloseSimulationUnlicensedTypesMessageText);
                        if (result == MessageBoxResult.Yes)
                        {
                            ShowMessageForUnPropagatedChangesAndCloseIfSelected();
                        }
                    }
                    else
                    {
                        var result = ShowMessageBox(StringResources.CloseSimulationMissingModelTypeMessageText);
                        if (result == MessageBoxResult.Yes)
                        {
                            ShowMessageForUnPropagatedChangesAndCloseIfSelected();
                        }
                    }
                }
                else
                {
                    ShowMessageForUnPropagatedChangesAndCloseIfSelected();
                }
            }
        }

        private void ShowMessageForUnPropagatedChangesAndCloseIfSelected()
        {
            // Exactly one prompt is chosen from the three unpropagated flags, most combined first.
            // Example: fluid and curve set, model not set, skips the first two branches and shows
            // the curve-and-fluid prompt. With no flag set, the simulation closes without asking.
            if (RelatedSimulation.MainFlowsheet.UnPropagatedFluidTypeError
                && RelatedSimulation.MainFlowsheet.UnPropagatedCurveTypeError
                && RelatedSimulation.MainFlowsheet.UnPropagatedModelTypeError)
            {
                var result = ShowMessageBox(StringResources.CloseSimulationUnPropagatedModelFluidTypeAndCurveMessageText);
                if (result == MessageBoxResult.Yes)
                {
                    CloseSimulation();
                }
            }
            else if (RelatedSimulation.MainFlowsheet.UnPropagatedFluidTypeError
                && RelatedSimulation.MainFlowsheet.UnPropagatedModelTypeError)
            {
                var result = ShowMessageBox(StringResources.CloseSimulationUnPropagatedModelTypeAndFluidMessageText);
                if (result == MessageBoxResult.Yes)
                {
                    CloseSimulation();
                }
            }
            else if (RelatedSimulation.MainFlowsheet.UnPropagatedFluidTypeError
                && RelatedSimulation.MainFlowsheet.UnPropagatedCurveTypeError)
            {
                var result = ShowMessageBox(StringResources.CloseSimulationUnPropagatedCurveTypeAndFluidMessageText);
                if (result == MessageBoxResult.Yes)
                {
                    CloseSimulation();
                }
            }
            else if (RelatedSimulation.MainFlowsheet.UnPropagatedModelTypeError
                && RelatedSimulation.MainFlowsheet.UnPropagatedCurveTypeError)
            {
                var result = ShowMessageBox(StringResources.CloseSimulationUnPropagatedModelTypeAndCurveMessageText);
                if (result == MessageBoxResult.Yes)
                {
                    CloseSimulation();
                }
            }
            else if (RelatedSimulation.MainFlowsheet.UnPropagatedFluidTypeError)
            {
                var result = ShowMessageBox(StringResources.CloseSimulationUnPropagatedFluidTypeMessageText);
                if (result == MessageBoxResult.Yes)
                {
                    CloseSimulation();
                }
            }
            else if (RelatedSimulation.MainFlowsheet.UnPropagatedCurveTypeError)
            {
                var result = ShowMessageBox(StringResources.CloseSimulationUnPropagatedCurveTypeMessageText);
                if (result == MessageBoxResult.Yes)
                {
                    CloseSimulation();
                }
            }
            else if (RelatedSimulation.MainFlowsheet.UnPropagatedModelTypeError)
            {
                var result = ShowMessageBox(StringResources.CloseSimulationUnPropagatedModelTypeMessageText);
                if (result == MessageBoxResult.Yes)
                {
                    CloseSimulation();
                }
            }
            else
            {
                CloseSimulation();
            }
        }

        private void CloseSimulation()
        {
            // Closes with false, whereas discarding changes closes with true, then clears this
            // simulation's shared panes.
            RelatedSimulation.Close(false);
            ApplicationMenuViewModel.ClearSimulationPanes(sharedPaneManagerServices, RelatedSimulation);
        }

        private MessageBoxResult ShowMessageBox(string message)
        {
            // All close prompts share one title and the same button captions, with
            // MessageBoxResult.No passed as the default result; callers close only on Yes.
            return DisplayMessageService.DisplayMessage(message, StringResources.CloseSimulationTitle, MessageBoxButton.YesNo,
                                                        MessageBoxImage.Question, MessageBoxResult.No, null,
                                                        StringResources.CloseSimulationMissingModelTypeOkCaption,
                                                        StringResources.CloseSimulationMissingModelTypeCancelCaption,
                                                        string.Empty);
        }

        private void DiscardChanges()
        {
            var result = DialogService.GetConfirmation("Are you sure you want to discard simulation changes since it was opened?", "Discard Changes", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {

                // A simulation opened as part of a create action is deleted on discard. Any other
                // simulation is closed with true; the shared panes are cleared in both cases.
                var simEventsMapper = Helper.SimulationOpeningContextData(RelatedSimulation);
                if (simEventsMapper.OpenedOnCreateAction)
                {
                    RelatedSimulation.RequestDelete();
                }
                else
                {
                    RelatedSimulation.Close(true);
                }

                ApplicationMenuViewModel.ClearSimulationPanes(sharedPaneManagerServices, RelatedSimulation);
            }
        }


        /// <summary>
        /// Unsubscibes this instance.
        /// </summary>
        private void Unsubscribe()
        {
            if (RelatedSimulation != null)
            {
                RelatedSimulation.PropertyChanged -= SimPropertyChanged;
                RelatedSimulation.SimulationDeleted -= OnSimulationDeleted;
                // Requires the main flowsheet to be present when a simulation is attached.
                CleanUpMainFlowsheet();
            }

            if (flowsheetVm != null)
            {
                // The manager view model's handlers are removed before the reference is dropped.
                flowsheetVm.RemoveHandlers();
                flowsheetVm = null;
            }
        }

        private void CleanUpMainFlowsheet()
        {
            // For both parameters and variables, references are cleaned before the collection is
            // emptied. PreDelete then runs before the children are cleared.
            RelatedSimulation.MainFlowsheet.Parameters.CleanReferences();
            RelatedSimulation.MainFlowsheet.Parameters.Clear();
            RelatedSimulation.MainFlowsheet.Variables.CleanReferences();
            RelatedSimulation.MainFlowsheet.Variables.Clear();
            RelatedSimulation.MainFlowsheet.PreDelete();
            RelatedSimulation.MainFlowsheet.ClearChildren();
        }

        /// <summary>
        /// Gets the sim manager flowsheets.
        /// </summary>
        public ObservableCollection<SimManagerModelViewModel> SimManagerFlowsheetViewModels
        {
            get { return simManagerFlowsheetViewModels; }
            // Only this class replaces the collection: it is created in the constructor and set to
            // null in CleanUp.
            private set { simManagerFlowsheetViewModels = value; }
        }

        public object GetBindedObject()
        {
            // Returns the simulation itself, or null after CleanUp.
            return Model;
        }

        #endregion
    }
}
