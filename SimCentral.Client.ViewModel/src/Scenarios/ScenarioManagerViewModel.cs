namespace SimCentral.Client.ViewModel.Scenarios
{    
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using static SimCentral.Client.DataServices.DataModel.Scenario;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.ViewModel.Entity;
    using SimCentral.Client.ViewModel.Helpers;
    
    /// <summary>
    /// Scenario Manager view model class
    /// </summary>
    public class ScenarioManagerViewModel : EntityManagerViewModel<IScenario>
    {
        #region Member Varaibles

        /// <summary>
        /// instance of display message service
        /// </summary>
        private readonly IDisplayMessageService displayMessageService;
         
        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a new instance of ScenarioManagerViewModel class
        /// </summary>
        /// <param name="clientDataModel">instance of client data model service</param>
        /// <param name="displayMessageService">instance of display message service</param>
        /// <param name="monitoringService">instance of Monitoring Service.</param>
        /// <param name="paneManagerServices">Pane Manager service instance.</param>
        public ScenarioManagerViewModel(IClientDataModel clientDataModel, IDisplayMessageService displayMessageService, IMonitoringService monitoringService, ISharedPaneManagerServices paneManagerServices)
            : base(clientDataModel, monitoringService, paneManagerServices, "ScenarioManagerView")
        {
            this.displayMessageService = displayMessageService;
            Initialize();
        }
        #endregion

        #region EntityManagerViewModel Overrides
        
        /// <summary>
        /// Called when entity properties are changed
        /// </summary>
        /// <param name="sender">property change sender</param>
        /// <param name="e">event arguments of the property that has changed.</param>
        protected override void OnEntityPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The manager's own RunState and AllowScenarioRun are worked out from the selected
            // row, so it has to raise their change events itself.
            if (e.PropertyName == "RunState")
            {
                /// RunState can change from multiple open tabs and also with the delegate commands
                /// IC-60292: Notify RunState and AllowScenarioRun
                OnPropertyChanged("AllowScenarioRun");
                OnPropertyChanged(e.PropertyName);

                /// RunState is a property in ScenarioViewModel(EntityViewModel) which has a PropertyChanged handler 
                /// But since events not bubble up in a chain, scenarioManagerVm need notify the change
                /// IC-60100 fix related
                CommandManager.InvalidateRequerySuggested();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets command to edit the selected scenario
        /// </summary>
        public ICommand EditCommand { get; private set; }

        /// <summary>
        /// Gets RunState of the current Scenario.
        /// </summary>
        public ScenarioRunState RunState
        {
            get
            {
                if (SelectedEntityViewModel == null)
                {
                    return ScenarioRunState.Undefined;
                }
                else
                {
                    return SelectedEntityViewModel.Entity.RunState;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether Scenario can be run[Enable Run Button] or not.
        /// </summary>
        public bool AllowScenarioRun
        {
            get
            {
                // Only a single selection can be run; selecting more than one disables Run.
                if (SelectedEntityViewModel != null && SelectedEntityViewModels.Count == 1)
                {
                    // Any scenario that is recording blocks Run for every scenario in the
                    // simulation, not just for the selected one.
                    if (!ActiveSimulation.Scenarios.Any(item => item.RunState == ScenarioRunState.Recording || item.RunState == ScenarioRunState.Record || item.RunState == ScenarioRunState.StopRecord))
                    {
                        // IC-95420 - Scenario listed in Scenario Editor as disavble still run.When the Dynamics mode is Static,
                        // Should not throw the alert saying that only one scenario is allowed as controls are in readonly mode.
                        return ActiveSimulation.CurrentDynamicsMode == DynamicsMode.Static
                            ? ActiveSimulation.Scenarios.Any(item => item.RunState == ScenarioRunState.Running)
                            : true;
                    }
                }
                return false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initializes the current instance
        /// </summary>
        private void Initialize()
        {
            this.EditCommand = new DelegateCommand(ExecuteEditCommand, CanExecuteCommand);

            if (ActiveSimulation != null)
            {
                ActiveSimulation.PropertyChanged += ActiveSimulationPropertyChanged;
            }
        }

        /// <summary>
        /// Gets the Entity (Scenario)  view model
        /// </summary>
        /// <param name="entity">Entity model</param>
        /// <returns>Entity view model</returns>
        protected override EntityViewModel<IScenario> GetEntityViewModel(IScenario entity)
        {
            return new ScenarioViewModel(entity, this.DataModel.ClientDataAccess, this.MonitoringService);
        }

        /// <summary>
        /// Gets Scenarios collection
        /// </summary>
        /// <returns>SimObjectCollection of IScenario</returns>
        protected override SimObjectCollection<IScenario> GetEntities()
        {
            return ActiveSimulation.Scenarios;
        }

        /// <summary>
        /// Determines whether the delete entity command can be executed or not.
        /// </summary>
        /// <returns>bool value if the command can be executed.</returns>
        protected override bool CanExecuteCommand()
        {
            // This dereferences SelectedEntityViewModel, so it relies on the base check failing
            // when nothing is selected. A Running scenario cannot be edited.
            return base.CanExecuteCommand() && !(SelectedEntityViewModel.Entity.RunState == ScenarioRunState.Running);
        }

        /// <summary>
        /// invokes when the edit command executed
        /// </summary>
        private void ExecuteEditCommand()
        {
            var scenarioEditorContext = ScenarioContextHelper.GetScenarioEditorContext(this.SelectedEntityViewModel.Entity.Sim);
            // Setting ActiveScenario makes every open editor for this simulation switch through
            // its ActiveScenarioChanged handler before the pane is shown.
            scenarioEditorContext.ActiveScenario = this.SelectedEntityViewModel.Entity;
            this.PaneManagerService.ShowPane("ScenarioEditorView");
        }

        /// <summary>
        /// Deletes the selected entities
        /// </summary>
        protected override void DeleteEntity()
        {
            base.DeleteEntity();
            // The editor is hidden after any delete, even one that did not remove the scenario
            // being edited.
            this.PaneManagerService.HidePane("ScenarioEditorView");
        }

        /// <summary>
        /// Determine if the entity can be deleted
        /// </summary>
        /// <returns>true of false.</returns>
        protected override bool CanExecuteDeleteEntityCommand()
        {
            if (base.CanExecuteDeleteEntityCommand())
            {
                // The cast assumes every row was created by GetEntityViewModel as a
                // ScenarioViewModel. Every selected scenario must allow deletion.
                return this.SelectedEntityViewModels.All(item => ((ScenarioViewModel)item).AllowDelete);
            }

            return false;
        }

        /// <summary>
        /// Displays the delete confirmation message based on the number of selected entities
        /// </summary>
        /// <returns>Return confirmation result based on whether yes or no is pressed</returns>
        protected override MessageBoxResult ConfirmationResultToDeleteEntity()
        {
            var selectedEntityCount = this.SelectedEntityViewModels.Count;
            // One selected scenario is named in the message; two or more are reported only by
            // their count.
            var messageString = selectedEntityCount == 1
                                ? string.Format(CultureInfo.CurrentCulture, StringResources.DeleteScenarioMessageBoxText, this.SelectedEntityViewModels.ElementAt(0).Name)
                                : string.Format(CultureInfo.CurrentCulture, StringResources.DeleteScenariosMessageBoxText, selectedEntityCount);
            
            return this.displayMessageService.DisplayMessage(messageString, StringResources.DeleteScenarioMessageBoxCaption, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// Creates a new scenario and adds to the manager grid
        /// </summary>
        /// <param name="parameter">parameter for the command execution</param>
        protected override void AddEntity(object parameter)
        {
            this.DataModel.ActiveSimulation.CreateScenario();
        }

        protected override void OnRowsSelected()
        {
            OnPropertyChanged("AllowScenarioRun");
            OnPropertyChanged("RunState");
        }

        /// <summary>
        /// Notifies UI depending on properties which are updated from other subscribers in service
        /// </summary>
        /// <param name="sender">who is notifiying</param>
        /// <param name="e">property changed event arguments</param>
        private void ActiveSimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISimulation.CurrentDynamicsMode))
            {
                OnPropertyChanged("AllowScenarioRun");
            }
        }

        /// <summary>
        /// cleans up all the referenced objects on pane close.
        /// </summary>
        public override void CleanUp()
        {
            if (ActiveSimulation != null)
            {
                ActiveSimulation.PropertyChanged -= ActiveSimulationPropertyChanged;
            }

            base.CleanUp();
        }

        #endregion

    }
}
