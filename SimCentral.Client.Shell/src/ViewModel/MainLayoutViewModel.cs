/*
 * Shared main layout view model that tracks the open simulation tabs, the optional simulation
 * templates tab and which tab is selected, and exposes the ribbon commands acting on the selected
 * simulation. The two tab collections are merged for the canvas through a CompositeCollection. The
 * ActivateSimulationTemplate flag on the client data model links the template tab and selection:
 * SelectedViewModel sets it, and its change notification adds and selects the template tab.
 * Selecting a simulation copies its model and mode into the client data model and switches on
 * canvas aids. Zoom and pan commands forward to the selected flowsheet.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Data;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Event;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shell.Document;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.Services;
using SimCentral.Client.ViewModel.SimulationTemplates;
using SimCentral.Client.WpfView;
using System.Collections.Specialized;
using System.Windows.Input;

namespace SimCentral.Client.Shell.ViewModel
{
    /// <summary>
    /// This viewmodel is responsible for holding main layout properties.
    /// </summary>
    [Export(typeof(MainLayoutViewModel))]
    [Export(typeof(IMainLayoutViewModel))]
    [Export(typeof (IDocumentsViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MainLayoutViewModel : IxvotoViewModelBase, IMainLayoutViewModel,INotifyPropertyChanged, IDocumentsViewModel
    {
        /// <summary>
        /// Open simulation tabs, exposed together with the template tab list through
        /// CanvasChildren.
        /// </summary>
        readonly ObservableCollection<ISimulationViewModel> simViewModels = new ObservableCollection<ISimulationViewModel>();
        readonly ObservableCollection<SimulationTemplatesTabViewModel> simulationTemplatesTabViewModels = new ObservableCollection<SimulationTemplatesTabViewModel>();
        /// <summary>
        /// Single template tab instance created once in the constructor; it is added to and removed
        /// from simulationTemplatesTabViewModels rather than recreated.
        /// </summary>
        readonly SimulationTemplatesTabViewModel simulationTemplatesTabViewModel;
        private bool isError;
        private bool isLibraryPanelVisible;
        private ISimulationViewModel selectedSimViewModel;
        private IDataModelViewModelBase selectedViewModel;
        private bool isRepositoryContainsAnySimulation;
        private ModelMenuBuilder libraryModelsMenuBuilder;
        
        /// <summary>
        /// Commands are created before the template tab. If the home page preference is on, the
        /// template tab starts open and the flag is set before the PropertyChanged subscription is
        /// attached, so that first set never reaches the handler.
        /// </summary>
        [ImportingConstructor]
        public MainLayoutViewModel(IClientDataModel clientDataModel, ILibraryViewFactory libraryViewFactory)
        {
            clientDataModel.ThrowIfNullArgument("clientDataModel", ExceptionStrings.CLIENT_DATAMODEL_MISSING_MESSAGE);
            libraryViewFactory.ThrowIfNullArgument("libraryViewFactory", ExceptionStrings.LIBRARY_VIEW_FACTORY_MISSING_MESSAGE);
            
            this.ClientDataModel = clientDataModel;
            this.LibraryViewFactory = libraryViewFactory;
            
            InitializeCommands();
            simulationTemplatesTabViewModel = new SimulationTemplatesTabViewModel(ClientDataModel);
            if(ClientDataModel.Preferences.IsHomePageChecked)
            {
                simulationTemplatesTabViewModels.Add(simulationTemplatesTabViewModel);
                ClientDataModel.ActivateSimulationTemplate = true;
            }

            ClientDataModel.PropertyChanged += OnClientDataModelPropertyChanged;
        }

        /// <summary>
        /// Only ActivateSimulationTemplate turning true is acted on: the tab is added if absent, so
        /// it never appears twice, and then selected. A false value is ignored here and leaves the
        /// tab list unchanged.
        /// </summary>
        void OnClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName != "ActivateSimulationTemplate") return;
            if(ClientDataModel.ActivateSimulationTemplate)
            {
                if(!simulationTemplatesTabViewModels.Contains(simulationTemplatesTabViewModel))
                {
                    simulationTemplatesTabViewModels.Add(simulationTemplatesTabViewModel);
                }
                // The flag is true at this point, so this always selects the template tab.
                simulationTemplatesTabViewModel.IsSelected = ClientDataModel.ActivateSimulationTemplate;
            }
        }

        private void InitializeCommands()
        {
            // "File" and "Home" commands
            NewCommand = new DelegateCommand(ExecuteNewCommand);
            ImportCommand = new DelegateCommand(param => SimulationHelper.ImportSimulation(this.ClientDataModel));
            // The SimulationTemplate passed as the command parameter supplies the id of the
            // template the new simulation is created from.
            AddFromTemplateCommand = new DelegateCommand<SimulationTemplate>(param => SimulationUtilities.CreateSimulation(this.ClientDataModel, param.Id));

            InitializeDiagramViewCommands();
            CloseSimulationTemplateTabCommand = new DelegateCommand(ExecuteCloseSimulationTemplateTab, CanExecuteCloseSimulationTemplateTab);
            InitializeSimulationCollectionChange();
        }

        /// <summary>
        /// Creates a simulation from the default template when one exists; otherwise it raises the
        /// activation flag, which opens and selects the template tab through
        /// OnClientDataModelPropertyChanged.
        /// </summary>
        private void ExecuteNewCommand(object parameter)
        {
            if(this.ClientDataModel.DefaultSimulationTemplate != null)
            {
                SimulationUtilities.CreateSimulation(this.ClientDataModel, this.ClientDataModel.DefaultSimulationTemplate.Id);
            }
            else
            {
                this.ClientDataModel.ActivateSimulationTemplate = true;
            }

        }

        private bool CanExecuteCloseSimulationTemplateTab(object obj)
        {
            // Closing is allowed only while the template tab is in the list.
            return simulationTemplatesTabViewModel != null && simulationTemplatesTabViewModels.Contains(simulationTemplatesTabViewModel);
        }

        /// <summary>
        /// Removes the tab, clears the shared flag and then deselects the tab to match the flag.
        /// AddSimulationViewModel also calls this when the tab may already be gone, in which case
        /// Remove has nothing to take out.
        /// </summary>
        private void ExecuteCloseSimulationTemplateTab(object obj)
        {
            simulationTemplatesTabViewModels.Remove(simulationTemplatesTabViewModel);
            this.ClientDataModel.ActivateSimulationTemplate = false;
            simulationTemplatesTabViewModel.IsSelected = this.ClientDataModel.ActivateSimulationTemplate;
        }

        /// <summary>
        /// Method to handle the additional and removing of a simulation.
        /// </summary>
        private void InitializeSimulationCollectionChange()
        {
            // If AllSims is null at construction no handler is attached, and
            // IsRepositoryContainsAnySimulation is then updated only by direct calls to
            // IsRepositoryHaveSimulations.
            if (this.ClientDataModel.AllSims != null)
            {
                this.ClientDataModel.AllSims.CollectionChanged += (o, e) =>
                    {
                        // Only add and remove actions trigger a recount; replace, move and reset
                        // actions leave the flag as it was.
                        if(e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
                        {
                            IsRepositoryHaveSimulations();
                        }
                    };
            }
        }

        /// <summary>
        /// Method to find whether a repository have simulations.
        /// </summary>
        public void IsRepositoryHaveSimulations()
        {
            // Example: when the last simulation is removed, Count is 0 and the flag becomes false;
            // adding one makes it true again.
            this.IsRepositoryContainsAnySimulation = this.ClientDataModel.AllSims.Count > 0;
        }

        // Ribbon Command
        #region Ribbon Commands
        
        // HOME tab : Create menu

        public ICommand NewCommand { get; private set; }
        public ICommand ImportCommand { get;private set; }
        public ICommand AddFromTemplateCommand { get; private set; }
        public ICommand FitToPageCommand { get; private set; }
        public ICommand ZoomInCommand { get; private set; }
        public ICommand ZoomOutCommand { get; private set; }
        public ICommand ZoomResetCommand { get; private set; }
        public ICommand SetPanCommand { get; private set; }
        public ICommand CloseSimulationTemplateTabCommand { get; private set; }

        #endregion Ribbon Commands

        #region Properties

        public bool IsError
        {
            get { return this.isError; }
            set
            {
                this.isError = value;
                OnPropertyChanged("IsError");
            }
        }

        public bool IsLibraryPanelVisible
        {
            get { return this.isLibraryPanelVisible; }
            set
            {
                this.isLibraryPanelVisible = value;
                OnPropertyChanged("IsLibraryPanelVisible");
            }
        }

        public ObservableCollection<SimulationTemplate> AvailableTemplates
        {
            get { return this.ClientDataModel.SimulationTemplates.Templates; }
        }

        public ObservableCollection<ISimulationViewModel> SimViewModels
        {
            get { return this.simViewModels; }
        }

        public ObservableCollection<SimulationTemplatesTabViewModel> SimulationTemplatesTabViewModels
        {
            get { return simulationTemplatesTabViewModels;}
        }

        public bool IsRepositoryContainsAnySimulation
        {
            get { return this.isRepositoryContainsAnySimulation; }
            set {SetProperty(ref this.isRepositoryContainsAnySimulation, value, "IsRepositoryContainsAnySimulation");}
        }

        public System.Collections.IList CanvasChildren
        {
            get
            {
                // A new CompositeCollection is built on every read, each wrapping the same two
                // live collections.
                return this.CanvasTabsCompositeCollection();
            }
        }

        private System.Collections.IList CanvasTabsCompositeCollection()
        {
            // Simulation tabs come first and the template tab second, which fixes their order in
            // the combined list.
            CompositeCollection composite = new CompositeCollection()
                                            {
                                                new CollectionContainer()
                                                    {
                                                        Collection = SimViewModels
                                                    },
                                                new CollectionContainer()
                                                    {
                                                        Collection = simulationTemplatesTabViewModels
                                                    }

                                            };

            return composite;
        }


        public IDataModelViewModelBase SelectedViewModel
        {
            get
            {
                // With nothing selected but the template flag set, the template tab is reported as
                // the selection.
                if(selectedViewModel == null && ClientDataModel.ActivateSimulationTemplate)
                {
                    IDataModelViewModelBase templateViewModel = simulationTemplatesTabViewModel;
                    return templateViewModel;
                }
                return this.selectedViewModel;
                
            }
            set
            {
                // Assigning the current value again does nothing, so neither the flag nor
                // SelectedSimViewModel is touched.
                if(this.selectedViewModel != value)
                {
                    this.selectedViewModel = value;
                    OnPropertyChanged("SelectedViewModel");

                    // Selecting the template tab raises the flag and clears the selected
                    // simulation. Anything else lowers the flag; the as cast targets the concrete
                    // SimulationViewModel, so any other type, or null, leaves no selected
                    // simulation.
                    if (this.selectedViewModel is SimulationTemplatesTabViewModel)
                    {
                        ClientDataModel.ActivateSimulationTemplate = true;
                        this.SelectedSimViewModel = null;
                    }
                    else
                    {
                        ClientDataModel.ActivateSimulationTemplate = false;
                        this.SelectedSimViewModel = this.selectedViewModel as SimulationViewModel;
                    }

                }
            }
        }

        public ISimulationViewModel SelectedSimViewModel
        {
            get
            {
                return this.selectedSimViewModel;
            }
            // Runs in full even when the value is unchanged and always ends with
            // ResetLabelUiPreference, including when set to null.
            set
            {
                this.selectedSimViewModel = value;
                OnPropertyChanged("SelectedSimViewModel");

                if(this.selectedSimViewModel != null)
                {
                    // The simulation's model becomes the active simulation and its current mode
                    // the global mode; the simulation is marked read-only and grid lines, rulers,
                    // snap to grid and guidelines are all switched on.
                    ClientDataModel.ActiveSimulation = this.selectedSimViewModel.Model;
                    ClientDataModel.SimulationMode = this.selectedSimViewModel.Model.CurrentSimulationMode;
                    this.selectedSimViewModel.IsSimReadOnly = true;
                    this.ClientDataModel.IsGridLinesEnabled = true;
                    this.ClientDataModel.IsRulersEnabled = true;
                    this.ClientDataModel.IsSnapToGridEnabled = true;
                    this.ClientDataModel.IsGuidelinesEnabled = true;

                    // The main flowsheet is told of the change only when it exists.
                    if (this.selectedSimViewModel.MainFlowsheetViewModel != null)
                    {
                        this.selectedSimViewModel.MainFlowsheetViewModel.SimulationChanged();
                    }
                }
                ResetLabelUiPreference();
            }
        }

        public ModelMenuBuilder LibraryModelsMenuBuilder
        {
            get
            {
                // Built on first read from the library manager's libraries and cached, so later
                // reads return the same builder.
                return libraryModelsMenuBuilder ?? (libraryModelsMenuBuilder = new ModelMenuBuilder(ClientDataModel.LibraryManager.Libraries, false));
            }
        }
      
        public IDialogService DialogService { get; set; }

        public ILibraryViewFactory LibraryViewFactory { get; private set; }

        #endregion

        #region Public methods
        /// <summary>
        /// Need to add simulationview model for the active simulation
        /// </summary>
        /// <param name="simulationViewModel"></param>
        public void AddSimulationViewModel(ISimulationViewModel simulationViewModel)
        {
            // Closing the template tab first clears the activation flag. Selecting the new
            // simulation then makes it the active simulation before it is added to the tab list.
            ExecuteCloseSimulationTemplateTab(null);
            SelectedViewModel = simulationViewModel;
            this.simViewModels.Add(simulationViewModel);
            ClientDataModel.EnableCanvasLabel = true;
        }

        /// <summary>
        /// Removes simulation view model when user close a simulation
        /// </summary>
        /// <param name="simulationViewModel"></param>
        public void RemoveSimulationViewModel(ISimulationViewModel simulationViewModel)
        {
            this.simViewModels.Remove(simulationViewModel);
            // The simulation view model is cleaned up after it leaves the collection.
            simulationViewModel.CleanUp();
            // The library panel stays visible only while at least one simulation tab remains; both
            // color pickers are disabled, and Hidekeyword resets the panes once none are left.
            IsLibraryPanelVisible = this.simViewModels.Count > 0;
            ClientDataModel.Preferences.IsOutlineColorPickerEnabled = false;
            ClientDataModel.Preferences.IsTextColorPickerEnabled = false;
            Hidekeyword();
        }

        public void ResetSimulationViewModels()
        {
            simViewModels.Clear();
            // After Clear the count is zero, so this always hides the library panel.
            IsLibraryPanelVisible = this.simViewModels.Count > 0;
        }


        /// <summary>
        /// Method to set the autohide state of Keyword pane and hide the pane
        /// </summary>
        private void Hidekeyword()
        {
            // Only when the last simulation tab is gone: view panes are hidden, the keyword view
            // is reset, mode display is hidden and simulation modes are reset.
            if (this.simViewModels.Count == 0)
            {
                ClientDataModel.Preferences.VisibleViewPanes(false);
                ResetKeywordView();
                ClientDataModel.ModeVisible = false;
                ClientDataModel.ResetSimulationModes();
            }
        }

        private static void ResetKeywordView()
        {
            // Only the first keyword view's view model is cleaned up, and a data context of
            // another type is skipped by the as cast.
            if (PaneManagerViewModelSingleton.Instance.KeywordViews.Count > 0)
            {
                //Dispose the KeywordViewModel reference to reset keywordview.
                var keywordViewModel = PaneManagerViewModelSingleton.Instance.KeywordViews[0].DataContext as KeywordViewModel;
                if (keywordViewModel != null) keywordViewModel.CleanUp();
            }
        }

        private void ResetLabelUiPreference()
        {
            // Pan toggling is switched off on every call.
            ClientDataModel.IsTogglePanEnabled = false;
            
            // if Active Simulation not null then enable the Canvas toolbar label.
            if (ClientDataModel.ActiveSimulation != null && ClientDataModel.OpenSims.Count > 0)
            {
                if (ClientDataModel.ActiveSimulation.MainFlowsheet != null && SelectedSimViewModel != null)
                {
                    ClientDataModel.Preferences.IsTextColorPickerEnabled = false;    
                }
            }
            //If simulation closed then close the canvasToolBar.
            else if (ClientDataModel.OpenSims.Count == 0)
                ClientDataModel.EnableCanvasLabel = false;
        }
        #endregion Public methods

        #region Internal Methods

        /// <summary>
        /// Gets the Client data model
        /// </summary>
        public IClientDataModel ClientDataModel { get; private set; }

        #endregion Internal Method

        #region Private methods

        /// <summary>
        /// Initializes all the commands in the diagram view.
        /// </summary>
        private void InitializeDiagramViewCommands()
        {
            // Zoom in, out and reset are enabled only while a selected simulation with a main
            // flowsheet exists. Fit to page has no CanExecute and checks for a selection in its
            // handler; pan needs only a selected simulation.
            this.ZoomInCommand = new DelegateCommand(ZoomIn, CanExecuteDiagramViewCommand);
            this.ZoomOutCommand = new DelegateCommand(ZoomOut, CanExecuteDiagramViewCommand);
            this.FitToPageCommand = new DelegateCommand(ExecuteFitToPage);
            this.ZoomResetCommand = new DelegateCommand(ZoomReset, CanExecuteDiagramViewCommand);
            this.SetPanCommand = new DelegateCommand(ExecutePanCommand, CanExecutePan);
        }

        /// <summary>
        /// Each zoom action runs the matching command of the selected flowsheet's IZoomAndPan
        /// plugin and then calls ResetTogglePanning on the simulation.
        /// </summary>
        public void ZoomIn()
        {
            if (this.SelectedSimViewModel != null && this.SelectedSimViewModel.SelectedFlowsheetViewModel != null)
            {
                this.SelectedSimViewModel.SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>().ZoomInCommand.Execute(null);
                this.SelectedSimViewModel.ResetTogglePanning();
            }
        }

        public void ZoomOut()
        {
            if (this.SelectedSimViewModel != null && this.SelectedSimViewModel.SelectedFlowsheetViewModel != null)
            {
                this.SelectedSimViewModel.SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>().ZoomOutCommand.Execute(null);
                this.SelectedSimViewModel.ResetTogglePanning();
            }
        }

        /// <summary>
        /// Fit to page is asked of the simulation as a whole, so only a selected simulation is
        /// required.
        /// </summary>
        public void ExecuteFitToPage(object o)
        {
            if (this.SelectedSimViewModel != null)
            {
                this.SelectedSimViewModel.CanvasFitToPage();
                this.SelectedSimViewModel.ResetTogglePanning();
            }
        }

        public void ZoomReset()
        {
            if (this.SelectedSimViewModel != null && this.SelectedSimViewModel.MainFlowsheetViewModel != null)
            {
                this.SelectedSimViewModel.SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>().ZoomResetCommand.Execute(null);
                this.SelectedSimViewModel.ResetTogglePanning();
            }
        }

        /// <summary>
        /// Pan toggling is left to the selected simulation; with none selected nothing happens.
        /// </summary>
        private void ExecutePanCommand()
        {
            if (this.SelectedSimViewModel != null)
            {
                this.SelectedSimViewModel.TogglePanning();
            }
        }

        public bool CanExecuteDiagramViewCommand()
        {
            return this.SelectedSimViewModel != null && this.SelectedSimViewModel.MainFlowsheetViewModel != null;
        }

        public bool CanExecutePan()
        {
            return this.SelectedSimViewModel != null;
        }

        #endregion
        
    }
}
