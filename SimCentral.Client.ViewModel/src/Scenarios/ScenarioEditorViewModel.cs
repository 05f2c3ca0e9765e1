namespace SimCentral.Client.ViewModel.Scenarios
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Input;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.ViewModel;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.ViewModel.Entity;
    using SimCentral.Client.ViewModel.Helpers;
    using SimCentral.Client.ViewModel.Interfaces;

    /// <summary>
    /// Interaction logic for Scenario Editor.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ScenarioEditorViewModel :
        EntityViewModel<IScenario>
    {
        #region Member Variables

        /// <summary>
        /// Property dependency mapping of this type.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ScenarioEditorViewModel>();

        /// <summary>
        /// Method dependency mapping of this type.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ScenarioEditorViewModel>();

        /// <summary>
        /// Client Data Model Service.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// shared pane manager services instance.
        /// </summary>
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;

        /// <summary>
        /// Monitoring Service.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// Active Simulation props.
        /// </summary>
        private ISimulation activeSimulation;

        /// <summary>
        /// Reorder service.
        /// </summary>
        private IReorderService reorderService;

        /// <summary>
        /// SelectedCommand member Variable
        /// </summary>
        private IEnumerable selectedCommands;

        /// <summary>
        /// Scenario Sequence sort enable Variable
        /// </summary>
        private bool scenarioSequenceSortEnable;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenarioEditorViewModel"/> class.
        /// </summary>
        /// <param name="clientDataModel">Client Data Model Service.</param>
        /// <param name="monitoringService">Monitoring Service.</param>
        /// <param name="sharedPaneManagerServices">Shared pane manager services instance.</param>
        [ImportingConstructor]
        public ScenarioEditorViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService, ISharedPaneManagerServices sharedPaneManagerServices)
            : base(null, clientDataModel.ClientDataAccess, monitoringService)
        {
            this.clientDataModel = clientDataModel;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.monitoringService = monitoringService;

            // Setup Commands.
            this.AddCommand = new DelegateCommand(this.OnAddExecute);
            // Delete takes the row view model, and OnDeleteExecute ignores a null argument.
            this.DeleteCommand = new DelegateCommand<ScenarioCommandViewModel>(this.OnDeleteExecute);

            // Setup Client Data Model events.
            this.clientDataModel.PropertyChanged += this.OnClientDataModelPropertyChanged;

            // Setup Simulation.
            if (this.clientDataModel.ActiveSimulation != null)
            {
                // ChangeActiveSimulation hooks the active simulation for DynamicsMode and moves the
                // hook whenever the active simulation switches.
                this.ChangeActiveSimulation();
            }
        }

        /// <summary>
        /// Gets the Reorder service.
        /// </summary>
        /// <value>The Reorder service.</value>
        public IReorderService ReorderService
        {
            get
            {
                // Created lazily on first access, and created again after
                // CleanUpReorderServiceReference sets it back to null.
                if (this.reorderService == null)
                {
                    SetupReorderService();
                }

                return this.reorderService;
            }
        }

        /// <summary>
        /// Gets the ObservableRangeCollection of Scenario Commands.
        /// </summary>
        public ObservableRangeCollection<ScenarioCommandViewModel> ScenarioCommands { get; } = new ObservableRangeCollection<ScenarioCommandViewModel>();

        /// <summary>
        /// Gets or sets the adding command which add selected scenario.
        /// </summary>
        public ICommand AddCommand { get; set; }

        /// <summary>
        /// Gets or sets the deleting command which delete selected scenario
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        /// <summary>
        /// Gets a value indicating whether the given scenario can be edited or not.
        /// </summary>
        [DependsOn("RunState")]
        public bool AllowScenarioEdit
        {
            get
            {
                // Editing is blocked while the scenario is Running or being asked to Stop. Record
                // states still allow editing here.
                return this.Entity == null ? false : !((RunState == ScenarioRunState.Running) || (RunState == ScenarioRunState.Stop));
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Run button in Scenario Editor Pane can be enabled or not.
        /// </summary>
        public bool AllowScenarioRun
        {
            get
            {
                if (this.Entity == null)
                {
                    return false;
                }

                // Any recording phase disables Run, including StopRecord while a recording is
                // still being finished.
                if (this.Entity.RunState == ScenarioRunState.Recording
                    || this.Entity.RunState == ScenarioRunState.Record
                    || this.Entity.RunState == ScenarioRunState.StopRecord)
                {
                    return false;
                }

                // IC-95420 - Scenario listed in Scenario Editor as disavble still run.When the Dynamics mode is Static,
                // Should not throw the alert saying that only one scenario is allowed as controls are in readonly mode.
                return this.clientDataModel.ActiveSimulation.CurrentDynamicsMode == DynamicsMode.Static
                            ? this.clientDataModel.ActiveSimulation.Scenarios.Any(item => item.RunState == ScenarioRunState.Running)
                            : true;
            }
        }

        #region Selection
        /// <summary>
        /// Gets or sets the selected commands for the scenario.
        /// This is accessed using reflection.
        /// </summary>
        /// <value>The selected commands.</value>
        public IEnumerable SelectedCommands
        {
            get
            {
                return this.selectedCommands;
            }

            set
            {
                this.selectedCommands = value;

                // Update the SelectedItems
                this.ReorderService.SetSelectedItems("Scenario", value.Cast<IxvotoViewModelBase>());
            }
        }

        /// <summary>
        /// Gets or sets the flag for Scenario Sequence sorting
        /// </summary>
		public bool ScenarioSequenceSortEnable
		{
			get
			{
				return this.scenarioSequenceSortEnable;
			}
			set
			{
				this.SetProperty(ref this.scenarioSequenceSortEnable, value, "ScenarioSequenceSortEnable");
			}
		}
        #endregion

        /// <summary>
        /// Gets RunState of the current Scenario.
        /// </summary>
        [DependsOn("RunState")]
        public ScenarioRunState RunState
        {
            get
            {
                if (this.Entity != null)
                {
                    return this.Entity.RunState;
                }

                return ScenarioRunState.Undefined;
            }
        }

        /// <summary>
        /// Gets the Current Scenario.
        /// </summary>
        public IScenario CurrentScenario => Entity;

        /// <summary>
        /// Gets scenario editor pane context.
        /// </summary>
        private IScenarioEditorContext EditorContext => ScenarioContextHelper.GetScenarioEditorContext(this.activeSimulation);

        #region Private Methods
        /// <summary>
        /// Setup reorder service instance.
        /// </summary>
        private void SetupReorderService()
        {
            // The keys are case-insensitive, so "scenario" and "Scenario" name the same
            // reorderable list.
            var reorderClasses = new Dictionary<string, IEnumerable<IReorderServiceCollectionItem>>
                                    (StringComparer.OrdinalIgnoreCase)
            {
                { "Scenario", this.ScenarioCommands }
            };

            this.reorderService = new ReorderService(reorderClasses);
        }

        /// <summary>
        /// Populates the ScenarioCommands from the Current Scenario Entity.
        /// </summary>
        private void PopulateScenarioCommands()
        {
            // This rebuilds the list from scratch; it must run after the CollectionChanged hook is
            // attached so that no change is lost in between.
            this.ScenarioCommands.Clear();
            foreach (var command in this.Entity.ScenarioCommands)
            {
                this.ScenarioCommands.Add(new ScenarioCommandViewModel(command, clientDataModel));
            }
        }

        /// <summary>
        /// Stop record in case of navigating away from this.
        /// Ensures case - record is on and pane is switched, IC-62085
        /// </summary>
        private void StopRecord()
        {
            if (this.Entity != null)
            {
                if(this.Entity.RunState == ScenarioRunState.Recording ||
                    this.Entity.RunState == ScenarioRunState.Record)
                {
                    // The toggle turns Record or Recording into StopRecord, so leaving the pane
                    // ends an active recording instead of leaving it running.
                    ScenarioDelegateCommands.RecordScenarioCommand.Execute(this.Entity);
                }
            }
        }
        #endregion

        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            // Raises change events for properties declared [DependsOn] this one, for example
            // AllowScenarioEdit when RunState changes.
            this.MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
            this.MappedMethodInvoke(MethodsMapping, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Event fired when the ScenarioCommands collection changes. change on the Scenario side will be pushed to the 
        /// ScenarioCommands list.
        /// </summary>
        /// <param name="sender">Sender for the event.</param>
        /// <param name="e">NotifyCollectionChangedEventArgs for the collection state.</param>
        private void ScenarioCommandsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // New commands are placed at the index the model inserted them at, or appended
                    // at the end when no such index is given.
                    if (e.NewStartingIndex < 0 || e.NewStartingIndex >= ScenarioCommands.Count)
                    {
                        ScenarioCommands.AddRange(e.NewItems.Cast<IScenarioCommand>().Select(a => new ScenarioCommandViewModel(a, clientDataModel)));
                    }
                    else
                    {
                        var insertIndex = e.NewStartingIndex;
                        foreach (IScenarioCommand addedCommand in e.NewItems)
                        {
                            ScenarioCommands.Insert(insertIndex++, new ScenarioCommandViewModel(addedCommand, clientDataModel));
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // The matching row is the one wrapping the removed command itself. If nothing matches,
                    // Remove(null) does nothing. The cast to the concrete ScenarioCommand throws
                    // for any other IScenarioCommand.
                    foreach (ScenarioCommand deletedCommand in e.OldItems)
                    {
                        var testCommand = ScenarioCommands.FirstOrDefault(c => object.ReferenceEquals(c.ScenarioCommand, deletedCommand));
                        ScenarioCommands.Remove(testCommand);
                    }
                    break;
            }
        }

        #region Command Handlers

        /// <summary>
        /// This event fires when Add Command executes.
        /// </summary>
        /// <param name="parameter">Not Used.</param>
        private void OnAddExecute(object parameter)
        {
            // Based on the ReorderService's selected items, zero, one or many 
            // Commands are selected, the new Command is placed after the last selected one; if none 
            // were selected this will be set to -1 and thus added at the bottom of list.
            var selectedItems = this.ReorderService.GetSelectedItems("Scenario");
            // A value of -1 means the new command goes at the end. With selections at sequence ids
            // 2 and 5 it gets sequence id 6.
            int sequenceId = -1;

            if (selectedItems != null && selectedItems.Count > 0)
            {
                sequenceId = selectedItems.Max(a => a.SequenceId) + 1;
            }

            this.Entity.CreateScenarioCommand(sequenceId);
        }

        /// <summary>
        /// This event handles when the delete command is executed.
        /// </summary>
        /// <param name="scenarioCommand">Typed scenarioCommand.</param>
        private void OnDeleteExecute(ScenarioCommandViewModel scenarioCommand)
        {
            scenarioCommand?.Delete();
        }
        #endregion

        /// <summary>
        /// Cleans Up the Current Instance.
        /// </summary>
        public override void CleanUp()
        {
            // Recording is stopped first, while Entity is still set; CleanUpOnSimulationSwitch
            // then clears Entity.
            StopRecord();
            CleanUpOnSimulationSwitch();
            CleanUpReorderServiceReference();

            this.clientDataModel.PropertyChanged -= this.OnClientDataModelPropertyChanged;
            base.CleanUp();
        }

        /// <summary>
        /// Listens for changes to the ClientDataModel.ActiveSimulation property, since the scenario
        /// belongs to that Simulation, we need to act on the scenario.
        /// </summary>
        /// <param name="sender">Sender for the event.</param>
        /// <param name="e">Property Changed Event Args for the Property Changed State.</param>
        private void OnClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "ActiveSimulation", System.StringComparison.OrdinalIgnoreCase))
            {
                ChangeActiveSimulation();
            }
        }

        /// <summary>
        /// Subscribes and Unsubscribes, to ActiveSimulation and Scenario Changes.
        /// </summary>
        private void ChangeActiveSimulation()
        {
            // Teardown runs against the old simulation before the field changes, because
            // EditorContext is looked up from activeSimulation.
            this.CleanUpOnSimulationSwitch();
            this.activeSimulation = this.clientDataModel.ActiveSimulation;
            this.SetupOnSimulationSwitch();
        }

        /// <summary>
        /// Cleans up items on simulation switch.
        /// </summary>
        private void CleanUpOnSimulationSwitch()
        {
            if (this.activeSimulation != null)
            {
                // Same order as in CleanUp: stop the recording, detach the scenario, then unhook
                // the old context.
                StopRecord();
                this.CleanScenario();
                this.Entity = null;
                this.EditorContext.PropertyChanged -= this.ActiveScenarioChanged;
                this.activeSimulation.PropertyChanged -= this.ActiveSimulationPropertyChanged;
            }
        }

        /// <summary>
        /// Sets up items on simulation switch.
        /// </summary>
        private void SetupOnSimulationSwitch()
        {
            if (this.activeSimulation != null)
            {
                this.EditorContext.PropertyChanged += this.ActiveScenarioChanged;
                this.activeSimulation.PropertyChanged += this.ActiveSimulationPropertyChanged;
                // Entity is set before SetupScenario, which subscribes to it; if it is null the
                // editor pane is hidden.
                this.Entity = this.EditorContext.ActiveScenario;
                this.SetupScenario();
            }
            else
            {
                this.CloseEditor();
            }
        }       

        /// <summary>
        /// Event fired when the Scenario Editor Context for this Sim has its ActiveScenario
        /// changed.
        /// </summary>
        /// <param name="sender">ScenarioEditorContext which the event belongs to.</param>
        /// <param name="e">Property Changed Event Args for the Property Changed State.</param>
        private void ActiveScenarioChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "ActiveScenario", System.StringComparison.OrdinalIgnoreCase))
            {
                // The old scenario's handlers are removed before Entity is replaced; otherwise
                // they would stay attached to the previous scenario.
                this.CleanScenario();
                this.Entity = this.EditorContext.ActiveScenario;
                this.SetupScenario();
            }
        }

        /// <summary>
        /// Sets up the Scenario.
        /// </summary>
        private void SetupScenario()
        {
            if (this.Entity != null)
            {
                this.Entity.PropertyChanged += this.OnEntityPropertyChanged;
                ScenarioExtensions.SetupMonitorForScenarioCommands(this.monitoringService, this.Entity);
                this.Entity.ScenarioCommands.CollectionChanged += this.ScenarioCommandsCollectionChanged;
                this.PopulateScenarioCommands();
                // An empty property name tells WPF that every binding on this view model should
                // refresh.
                OnPropertyChanged(string.Empty);
            }
            else
            {
                this.CloseEditor();
            }
        }

        /// <summary>
        /// Closes the Scenario Editor Pane.
        /// </summary>
        private void CloseEditor()
        {
            this.sharedPaneManagerServices.HidePane("ScenarioEditorView");
        }

        /// <summary>
        /// Cleans up the Command Edited Models held by this control.
        /// </summary>
        private void CleanUpCommands()
        {
            foreach (var command in this.ScenarioCommands)
            {
                command.CleanUp();
            }

            this.ScenarioCommands.Clear();
        }

        /// <summary>
        /// Cleanup the reference to service,before the pane is closed.
        /// </summary>
        private void CleanUpReorderServiceReference()
        {
            if (this.reorderService != null)
            {
                this.reorderService.Dispose();
                this.reorderService = null;
            }
        }

        /// <summary>
        /// Cleans Up a Scenario.
        /// </summary>
        private void CleanScenario()
        {
            if (this.Entity != null)
            {
                this.CleanUpCommands();
                this.Entity.ScenarioCommands.CollectionChanged -= this.ScenarioCommandsCollectionChanged;
                ScenarioExtensions.UnsubscribeScenarioCommands(this.MonitoringService, this.Entity);
                // This calls the base cleanup for the current entity only, not the virtual CleanUp
                // override, so recording is not stopped again here.
                base.CleanUp();
            }
        }

        /// <summary>
        /// Notifies UI depending on properties which are updated from other subscribers in service
        /// </summary>
        /// <param name="sender">who is notifiying</param>
        /// <param name="e">property changed event arguments</param>
        private void ActiveSimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, nameof(ISimulation.CurrentDynamicsMode), System.StringComparison.OrdinalIgnoreCase))
            {
                OnPropertyChanged("AllowScenarioRun");
            }
        }
    }
}
