/*
 * Bridges the client data model's active simulation to a scenario toolbar.
 * DataModelPropertyChanged follows the ActiveSimulation property: it detaches handlers from the
 * previous simulation, then attaches them to the new simulation, its scenario editor context, its
 * scenario collection and each scenario. Those handlers turn model changes into PropertyChanged
 * notifications for the derived properties, which read the live simulation on every call and cache
 * nothing. The selected scenario is stored on the simulation's editor context rather than in this
 * class. CleanUp undoes the subscriptions and should run before the instance is discarded.
 */
namespace SimCentral.Client.ViewModel.Scenarios
{
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;

    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.ViewModel;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.ViewModel.Helpers;

    using ScenarioRunState = SimCentral.Client.DataServices.Interfaces.ScenarioRunState;

    /// <summary>
    /// Definition of the ScenarioMenuBarViewModel Class.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ScenarioMenuBarViewModel : IxvotoViewModelBase
    {
        #region Fields
        /// <summary>The current simulation.</summary>
        private ISimulation currentSimulation;

        /// <summary>The clientDataModel.</summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>The shared pane manager.</summary>
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;
        #endregion

        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="ScenarioMenuBarViewModel"/> class.</summary>
        /// <param name="clientDataModel">The client data access.</param>
        /// <param name="sharedPaneManagerServices">Reference to the Views manager service.</param>
        [ImportingConstructor]
        public ScenarioMenuBarViewModel(IClientDataModel clientDataModel, ISharedPaneManagerServices sharedPaneManagerServices)
        {
            // The command only reads sharedPaneManagerServices when it executes, so it can be
            // created before that field is assigned.
            InitializeCommands();

            this.clientDataModel = clientDataModel;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            // currentSimulation stays null until the model raises an ActiveSimulation change.
            // Until then the scenario properties return null, false or NotRun, even if a
            // simulation is already active.
            this.clientDataModel.PropertyChanged += DataModelPropertyChanged;
        }
        #endregion

        #region Public Properties
        /// <summary>Gets the scenarios manager command.</summary>
        /// <value>The scenarios manager command.</value>
        public ICommand ScenariosManagerCommand { get; private set; }

        /// <summary>Gets a value indicating whether this instance has active simulation flag.</summary>
        public bool HasActiveSimulation => clientDataModel.ActiveSimulation != null;

        /// <summary>Gets or sets the scenario selected for running.</summary>
        public IScenario SelectedScenario
        {
            get
            {
                if (currentSimulation == null)
                {
                    return null;
                }

                // The selection is kept on the simulation's editor context, so anything else
                // reading that context sees the same scenario.
                return ScenarioContextHelper.GetScenarioEditorContext(currentSimulation).SelectedScenarioForRunning;
            }

            set
            {
                // With no current simulation the assigned value is dropped and no notification is
                // raised.
                if (currentSimulation != null)
                {
                    ScenarioContextHelper.GetScenarioEditorContext(currentSimulation).SelectedScenarioForRunning = value;
                    // Every property derives from the selection, so all of them are refreshed
                    // instead of naming each one.
                    NotifyPropertyChangeForScenarioChange();
                }
            }
        }

        /// <summary>Gets the selected scenario run state.</summary>
        public ScenarioRunState SelectedScenarioRunState
        {
            get
            {
                if (SelectedScenario == null)
                {
                    // Having no selection is reported the same way as a scenario that has never
                    // run.
                    return ScenarioRunState.NotRun;
                }

                return SelectedScenario.RunState;
            }
        }

        /// <summary>Gets a value indicating whether this instance is scenario selection enabled.</summary>
        public bool IsScenarioSelectionEnabled
        {
            get
            {
                // For example, an empty Scenarios collection or a selected scenario in
                // RunningAsInput both lock the selector.
                if (this.Scenarios == null || this.Scenarios.Count == 0)
                {
                    return false;
                }

                if (SelectedScenario != null && SelectedScenario.RunState == ScenarioRunState.RunningAsInput)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>Gets a value indicating whether this instance has selected scenario in error.</summary>
        public bool SelectedScenarioHasError
        {
            get
            {
                if (SelectedScenario == null)
                {
                    return false;
                }

                return SelectedScenario.IsInputError || SelectedScenario.IsSolverError;
            }
        }

        /// <summary>Gets the selected scenario description.</summary>
        public string SelectedScenarioDescription
        {
            get
            {
                if (SelectedScenario == null)
                {
                    return null;
                }

                return SelectedScenario.Description;
            }
        }

        /// <summary>Gets the scenarios.</summary>
        public SimObjectCollection<IScenario> Scenarios
        {
            get
            {
                if (currentSimulation == null)
                {
                    return null;
                }

                return currentSimulation.Scenarios;
            }
        }

        /// <summary>Gets a value indicating whether [allow scenario run].</summary>
        public bool AllowScenarioRun
        {
            get
            {
                if (currentSimulation == null)
                {
                    return false;
                }

                // A run is blocked while any scenario is complete, in progress or pending. For
                // example, one RunComplete scenario among several NotRun ones gives false.
                if (!currentSimulation.Scenarios.Any(item => item.RunState == ScenarioRunState.RunComplete || item.RunState == ScenarioRunState.RunInProgress || item.RunState == ScenarioRunState.RunPending))
                {
                    // In static mode, with no scenario busy or finished, at least one scenario
                    // must be RunningAsInput. Any other dynamics mode allows the run.
                    if (currentSimulation.CurrentDynamicsMode == DynamicsMode.Static)
                    {
                        return currentSimulation.Scenarios.Any(item => item.RunState == ScenarioRunState.RunningAsInput);
                    }

                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>The clean up.</summary>
        public override void CleanUp()
        {
            base.CleanUp();

            if (clientDataModel != null)
            {
                clientDataModel.PropertyChanged -= DataModelPropertyChanged;
            }

            // The editor-context, collection and per-scenario handlers hang off currentSimulation,
            // so they can only be removed while it is set.
            if (currentSimulation != null)
            {
                currentSimulation.PropertyChanged -= ActiveSimulationPropertyChanged;
                UnRegisterScenarioEvents();
            }
        }
        #endregion

        #region Methods

        /// <summary>Initializes commands.</summary>
        private void InitializeCommands()
        {
            ScenariosManagerCommand = new DelegateCommand(OpenWindow);
        }

        /// <summary>The open window.</summary>
        /// <param name="obj">The object to use.</param>
        private void OpenWindow(object obj)
        {
            sharedPaneManagerServices.ShowPane("ScenarioManagerView");
        }

        private void OnScenarioPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // RunState changes on any scenario are handled, not only the selected one, because
                // AllowScenarioRun looks at every scenario.
                case nameof(IScenario.RunState):
                    OnPropertyChanged(nameof(SelectedScenarioRunState));
                    OnPropertyChanged(nameof(IsScenarioSelectionEnabled));
                    OnPropertyChanged(nameof(AllowScenarioRun));
                    break;
                // All four error flags raise this notification, although SelectedScenarioHasError
                // reads only the input and solver errors.
                case nameof(IScenario.IsParserError):
                case nameof(IScenario.IsStaleError):
                case nameof(IScenario.IsInputError):
                case nameof(IScenario.IsSolverError):
                    OnPropertyChanged(nameof(SelectedScenarioHasError));
                    break;
            }
        }

        /// <summary>The data model property changed.</summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event args.</param>
        private void DataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IClientDataModel.ActiveSimulation))
            {
                // Unsubscribing must happen before currentSimulation is reassigned, because
                // UnRegisterScenarioEvents reaches the old simulation through that field.
                if (currentSimulation != null)
                {
                    currentSimulation.PropertyChanged -= ActiveSimulationPropertyChanged;
                    UnRegisterScenarioEvents();
                }

                currentSimulation = clientDataModel.ActiveSimulation;

                if (currentSimulation != null)
                {
                    currentSimulation.PropertyChanged += ActiveSimulationPropertyChanged;
                    ScenarioContextHelper.GetScenarioEditorContext(currentSimulation).PropertyChanged += ScenarioEditorContextPropertyChanged;
                    currentSimulation.Scenarios.CollectionChanged += OnScenariosCollectionChanged;
                    // Scenarios reads currentSimulation, which already holds the new simulation
                    // here. This attaches a handler to the scenarios that exist now; later
                    // additions are handled by OnScenariosCollectionChanged.
                    foreach (var item in Scenarios)
                    {
                        item.PropertyChanged += OnScenarioPropertyChanged;
                    }
                }

                // This also runs when the new simulation is null, so bindings fall back to the
                // null, false and NotRun defaults.
                OnPropertyChanged(nameof(Scenarios));
                NotifyPropertyChangeForScenarioChange();
            }
        }

        private void OnScenariosCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change subscriptions. Replace and Reset actions leave the
            // handlers as they are.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Each new item is cast to the concrete Scenario type as the loop enumerates
                    // it.
                    foreach (Scenario scenario in e.NewItems)
                    {
                        scenario.PropertyChanged += OnScenarioPropertyChanged;
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (Scenario scenario in e.OldItems)
                    {
                        scenario.PropertyChanged -= OnScenarioPropertyChanged;
                        // Clearing the selection goes through the setter, which writes null to the
                        // editor context and refreshes every property.
                        if (SelectedScenario == scenario)
                        {
                            SelectedScenario = null;
                        }
                    }

                    break;
            }
        }

        private void ScenarioEditorContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Catches selection changes made through the editor context by other code, not only
            // those made through this setter.
            if (e.PropertyName == nameof(IScenarioEditorContext.SelectedScenarioForRunning))
            {
                NotifyPropertyChangeForScenarioChange();
            }
        }

        private void UnRegisterScenarioEvents()
        {
            // The caller must make sure currentSimulation is not null. Both callers check this
            // first.
            ScenarioContextHelper.GetScenarioEditorContext(currentSimulation).PropertyChanged -= ScenarioEditorContextPropertyChanged;
            currentSimulation.Scenarios.CollectionChanged -= OnScenariosCollectionChanged;

            foreach (var item in currentSimulation.Scenarios)
            {
                item.PropertyChanged -= OnScenarioPropertyChanged;
            }
        }

        private void NotifyPropertyChangeForScenarioChange()
        {
            // An empty property name tells WPF bindings that every property on this object may
            // have changed.
            OnPropertyChanged(string.Empty);
        }

        private void ActiveSimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matched by property name; only this name refreshes AllowScenarioRun.
            if (e.PropertyName == nameof(ISimulation.CurrentDynamicsMode))
            {
                // A change of dynamics mode can change the outcome of the static-mode rule in
                // AllowScenarioRun.
                OnPropertyChanged(nameof(AllowScenarioRun));
            }
        }
        #endregion
    }
}
