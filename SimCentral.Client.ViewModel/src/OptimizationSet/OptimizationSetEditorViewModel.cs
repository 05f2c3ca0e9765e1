namespace SimCentral.Client.ViewModel.OptimizationSet
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;

    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;

    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using static SimCentral.Client.DataServices.DataModel.OptimizationSet;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.ViewModel.Entity;
    using SimCentral.Client.ViewModel.Helpers;
    using SimCentral.Client.ViewModel.Interfaces;

    using DataFormats = System.Windows.DataFormats;
    using DragEventArgs = System.Windows.DragEventArgs;
    using UndoRedoBalloonMessageHelper = SimCentral.Client.DataServices.DataModel.SimulationExtensions.UndoRedoBalloonMessageHelper;

    /// <summary>
    /// The OptimizationSetEditorViewModel will be used to coordinate data between the viewmodels and
    /// the DataServices.Interfaces.IOptimizationSet item.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OptimizationSetEditorViewModel : EntityViewModel<IOptimizationSet>
    {
        /// <summary>
        /// Built once per type and used by HandlePropertyChanged to forward entity property changes
        /// to the view-model properties marked with DependsOn.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping = Ixvoto.Utilities.NotificationObjects.NotificationObjectMapper.GetPropertiesMapping<OptimizationSetEditorViewModel>();

        /// <summary>
        /// The active simulation.
        /// </summary>
        private ISimulation activeSimulation;

        /// <summary>
        /// The pane manager.
        /// </summary>
        private readonly ISharedPaneManagerServices paneManagerService;

        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Drop info
        /// </summary>
        private string dragDropInfo;

        /// <summary>
        /// The monitoring service.
        /// </summary>
        private readonly IMonitoringService monitoringService;



        /// <summary>
        /// The variables.
        /// </summary>
        public ObservableCollection<VariableViewModel> Variables { get; } = new ObservableCollection<VariableViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizationSetEditorViewModel"/> class.
        /// </summary>
        /// <param name="clientDataModel">The client Data Model.</param>
        /// <param name="paneManagerService">The paneManagerService.</param>
        /// <param name="monitoringService">The monitoring service.</param>
        [ImportingConstructor]
        public OptimizationSetEditorViewModel(
            IClientDataModel clientDataModel,
            ISharedPaneManagerServices paneManagerService,
            IMonitoringService monitoringService)
            : base(null, clientDataModel.ClientDataAccess, monitoringService)
        {
            this.clientDataModel = clientDataModel;
            // Subscribed for the lifetime of this instance and removed only in CleanUp; without
            // that unsubscription the data model keeps this non-shared part alive.
            this.clientDataModel.PropertyChanged += this.ClientDataModelPropertyChanged;

            this.paneManagerService = paneManagerService;
            this.monitoringService = monitoringService;


            this.SetObjectiveGoalCommand = new DelegateCommand<string>(this.SetObjectiveGoal);
            this.DragEnterCommand = new DelegateCommand<DragEventArgs>(this.OnDragEnter);
            this.DropCommand = new DelegateCommand<DragEventArgs>(this.OnDrop);
            // Clears any warning shown by DragEnter so a message about a rejected drag does not
            // stay after the pointer leaves the drop area.
            this.DragLeaveCommand = new DelegateCommand(_ => this.DragDropInfo = string.Empty);
            this.AddVariableCommand = new DelegateCommand(_ => this.Entity.CreateOptimizerVariable());
            this.DeleteCommand = new DelegateCommand<VariableViewModel>(a => a.Delete());
            this.VariableDropCommand = new DelegateCommand<DragEventArgs>(this.OnVariableDataDrop);
            // The second delegate gates the button: it stays enabled for a set that is already
            // running, so that set can still be stopped.
            this.RunCommand = new DelegateCommand(this.StopOrRunOptimizationSet, this.CanStopOrRunOptimizationSet);

            // Required to handle the scenario for optimization set loads during flowsheet load process.
            if (this.clientDataModel.ActiveSimulation != null)
            {
                // When the editor is created after a simulation is already active, no
                // ActiveSimulation change event will arrive, so the first hookup must be done
                // here.
                this.ChangeActiveSimulation();
            }
        }

        /// <summary>
        /// Handles drops on the objective function area; the warning is cleared whether or not the
        /// drop was accepted.
        /// </summary>
        private void OnDrop(DragEventArgs args)
        {
            var content = GetDataFromArguments(args);
            if (content != null)
            {
                this.UpdateObjectiveFunctionOnVariableDrop(content);
            }

            this.DragDropInfo = string.Empty;
        }

        /// <summary>
        /// Only plain string payloads are read; any other drag format yields null and the drop is
        /// ignored.
        /// </summary>
        private static string? GetDataFromArguments(DragEventArgs args)
        {
            return args.Data.GetData(DataFormats.StringFormat) as string;
        }

        private void OnDragEnter(DragEventArgs args)
        {
            var dropContent = GetDataFromArguments(args);

            if (dropContent != null)
            {
                // A null parse result means the dragged item is a parameter or cannot be parsed,
                // and only variables may be dropped.
                var variableInfoParts = Shared.Helpers.DragDropService.ParseVariableInfoExceptParameter(dropContent);
                this.DragDropInfo = variableInfoParts == null ? OptimizationSetResources.CannotDropParameter : string.Empty;
            }
        }

        /// <summary>
        /// Sets the objective goal.
        /// </summary>
        /// <param name="objectiveGoal">The objective goal.</param>
        private void SetObjectiveGoal(string objectiveGoal)
        {
            // The command parameter must match an ObjectiveFunctionGoal member name exactly; any
            // other text makes Enum.Parse throw.
            var goal = (ObjectiveFunctionGoal)Enum.Parse(typeof(ObjectiveFunctionGoal), objectiveGoal);
            if (this.Entity.ObjectiveGoal != goal)
            {
                // The server update is skipped when the goal is unchanged, so re-selecting the
                // current goal sends no request.
                this.SetServerProperty(nameof(IOptimizationSet.ObjectiveGoal), objectiveGoal);
            }
        }

        /// <summary>
        /// Handles the Drop event for the custom_variables_data drop area.
        /// </summary>
        /// <param name="obj">The DragEventArgs.</param>
        private void OnVariableDataDrop(DragEventArgs obj)
        {
            var dropContent = GetDataFromArguments(obj);

            if (dropContent != null)
            {
                var variableInfoParts = Shared.Helpers.DragDropService.ParseVariableInfoExceptParameter(dropContent);
                // A variable dragged from another simulation is ignored without any message.
                if (variableInfoParts != null && Shared.Helpers.DragDropService.AreInSameSimulation(variableInfoParts.Value.Item1, this.Entity))
                {
                    this.Entity.CreateOptimizerVariable(variableInfoParts.Value.Item1);
                }
            }

            this.DragDropInfo = string.Empty;
        }

        /// <summary>
        /// Updates the objective function on the variable drop.
        /// </summary>
        /// <param name="dropContent">The drop content.</param>
        private void UpdateObjectiveFunctionOnVariableDrop(string dropContent)
        {
            var variableInfoParts = Shared.Helpers.DragDropService.ParseVariableInfoExceptParameter(dropContent);
            if (variableInfoParts != null && Shared.Helpers.DragDropService.AreInSameSimulation(variableInfoParts.Value.Item1, this.Entity))
            {
                // The first two dot-separated segments are dropped and the rest are joined again,
                // e.g. "a.b.c.d" becomes "c.d". Names with fewer than three segments become empty.
                var temp = variableInfoParts.Value.Item1.Split('.');
                var dragVariableName = string.Join(".", temp.Skip(2));
                this.ObjectiveFunction = dragVariableName;
            }
        }

        /// <summary>
        /// Gets SetObjectiveGoalCommand.
        /// </summary>
        public ICommand SetObjectiveGoalCommand { get; }


        /// <summary>
        /// Gets DragEnterCommand.
        /// </summary>
        public ICommand DragEnterCommand { get; }

        /// <summary>
        /// Gets DragLeaveCommand.
        /// </summary>
        public ICommand DragLeaveCommand { get; }

        /// <summary>
        /// Gets DropCommand.
        /// </summary>
        public ICommand DropCommand { get; }


        /// <summary>
        /// Gets AddVariableCommand.
        /// </summary>
        public ICommand AddVariableCommand { get; }

        /// <summary>
        /// Gets DeleteCommand.
        /// </summary>
        public ICommand DeleteCommand { get; }


        /// <summary>
        /// Gets VariableDropCommand.
        /// </summary>
        public ICommand VariableDropCommand { get; }

        /// <summary>
        /// Gets or sets the drag drop info.
        /// </summary>
        /// <value>
        /// The drag drop info.
        /// </value>
        public string DragDropInfo
        {
            get
            {
                return this.dragDropInfo;
            }

            set
            {
                if (value != this.dragDropInfo)
                {
                    this.dragDropInfo = value;
                    this.OnPropertyChanged(nameof(this.DragDropInfo));
                }
            }
        }


        /// <summary>
        /// Gets or sets the objective function.
        /// </summary>
        [DependsOn(nameof(IOptimizationSet.ObjectiveFunction))]
        public string ObjectiveFunction
        {
            get
            {
                // Returns an empty string instead of null when no set is loaded, so bound text
                // boxes always get a value.
                return this.Entity != null ? this.Entity.ObjectiveFunction : string.Empty;
            }

            set
            {
                // Writes go to the server, and the local value changes only once the entity
                // reports the new ObjectiveFunction.
                if (this.Entity != null && this.Entity.ObjectiveFunction != value)
                {
                    this.SetServerProperty(nameof(IOptimizationSet.ObjectiveFunction), value);
                }
            }
        }

        /// <summary>
        /// Gets all variable and parameter names in simulation.
        /// </summary>
        public List<string>? AllVariablesAndParametersNamesInSimulation
        {
            get
            {
                if (this.activeSimulation != null)
                {
                    // Entries whose key is also a parameter key are removed, so the list holds
                    // variables only, sorted by display name.
                    List<string> names = this.activeSimulation.AllVariablesAndParametersNamesInSimulation
                                            .Where(v => !this.activeSimulation.AllParametersNamesInSimulation.ContainsKey(v.Key))
                                            .Select(val => val.Value)
                                            .OrderBy(key => key).ToList();

                    // The name "t" is always left out of the choices. Remove does nothing if it is
                    // absent.
                    names.Remove("t");

                    return names;
                }

                // Null, not an empty list, when no simulation is active.
                return null;
            }
        }

        /// <summary>
        /// Gets ReorderService.
        /// </summary>
        public IReorderService ReorderService
        {
            get
            {
                // Created lazily on first access; CleanUp disposes it and sets it to null, so a
                // later access builds a new one.
                if (this.reorderService == null)
                {
                    this.SetupReorderService();
                }

                return this.reorderService;
            }
        }

        /// <summary>
        /// The VariableParameter.
        /// </summary>
        private const string VariableParameter = "Variable";

        /// <summary>
        /// Variables category selected.
        /// </summary>
        private IEnumerable selectedVariables;

        /// <summary>
        /// ReOrderService.
        /// </summary>
        private IReorderService reorderService;

        /// <summary>
        /// Whether sorting of the variable sequence is enabled.
        /// </summary>
        private bool variableSequenceSortEnable;

        /// <summary>
        /// Gets or sets SelectedVariables.
        /// </summary>
        public IEnumerable SelectedVariables
        {
            get
            {
                return this.selectedVariables;
            }

            set
            {
                this.selectedVariables = value;
                // Accessing ReorderService here creates it if needed. A null value throws when
                // Cast is called.
                this.ReorderService.SetSelectedItems(VariableParameter, value.Cast<IxvotoViewModelBase>());
            }
        }

        /// <summary>
        /// Gets RunCommand.
        /// </summary>
        public ICommand RunCommand { get; }

        /// <summary>
        /// Gets a value indicating whether optimization set can be started.
        /// </summary>
        [DependsOn(nameof(IOptimizationSet.RunState))]
        public bool AllowOptimizationSetRun
        {
            get
            {
                // Run is blocked while this set is starting or while any set in the simulation is
                // running. It assumes activeSimulation is non-null whenever Entity is set.
                return this.Entity != null &&
                       this.Entity.RunState != OptimizationSetRunState.Starting &&
                       !OptimizationSetsAddInHelper.GetSimulationOptimizationSets(this.activeSimulation!).IsOptimizationSetRunning;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable/disable sorting of optimization set variable in FDS Client
        /// </summary>
        public bool VariableSequenceSortEnable
        {
            get
            {
                return this.variableSequenceSortEnable;
            }

            set
            {
                this.variableSequenceSortEnable = value;
                this.OnPropertyChanged(nameof(this.VariableSequenceSortEnable));
            }
        }

        /// <summary>
        /// Gets the run state.
        /// </summary>
        [DependsOn(nameof(IOptimizationSet.RunState))]
        public OptimizationSetRunState RunState => this.Entity?.RunState ?? OptimizationSetRunState.Stopped;

        /// <summary>
        /// change active simulation.
        /// </summary>
        private void ChangeActiveSimulation()
        {
            // Order matters: cleanup must run while activeSimulation still refers to the old
            // simulation, so its handlers are detached from the right objects.
            this.CleanUpOnSimulationSwitch();
            this.activeSimulation = this.clientDataModel.ActiveSimulation;
            this.SetupOnSimulationSwitch();
        }

        /// <summary>
        /// Handles the PropertyChanged event of the ClientDataModel control.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="PropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void ClientDataModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IClientDataModel.ActiveSimulation))
            {
                this.ChangeActiveSimulation();
            }
        }

        /// <summary>
        /// Handle all changes for all flowsheet events.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="PropertyChangedEventArgs"/> instance containing the event data.
        /// </param>
        private void FlowsheetPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ISimulation.AllVariablesAndParametersNamesInSimulation))
            {
                this.OnPropertyChanged(nameof(this.AllVariablesAndParametersNamesInSimulation));
            }
        }

        /// <summary>
        /// Gets the editor context.
        /// </summary>
        /// <value>
        /// The editor context.
        /// </value>
        private IOptimizationSetEditorContext EditorContext => OptimizationSetContextHelper.GetOptimizationSetEditorContext(this.activeSimulation!);

        /// <summary>
        /// Setups the reorder service.
        /// </summary>
        private void SetupReorderService()
        {
            // The reorder service works on the live Variables collection under the "Variable" key,
            // the same key used in SelectedVariables.
            var dictionary = new Dictionary<string, IEnumerable<IReorderServiceCollectionItem>>
                                 {
                                     { VariableParameter, this.Variables }
                                 };

            this.reorderService = new ReorderService(dictionary);
        }

        /// <summary>
        /// Handles the optimization set PropertyChanged event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ActiveOptimizationSetChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IOptimizationSetEditorContext.ActiveOptimizationSet))
            {
                // The old set's handlers and view models are released before Entity is switched,
                // because CleanOptimizationSet acts on the current Entity.
                this.CleanOptimizationSet();
                this.Entity = this.EditorContext.ActiveOptimizationSet;
                this.SetupOptimizationSet();
            }
        }

        /// <summary>
        /// Variables the collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void VariablesCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored; Move, Replace and Reset leave Variables out of
            // step with the entity.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    this.AddVariable(e);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    this.RemoveVariable(e);
                    break;
            }
        }

        /// <summary>
        /// Adds the variable.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void AddVariable(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (IOptimizerVariableData variable in e.NewItems)
            {
                this.Variables.Add(new VariableViewModel(variable));
            }
        }

        /// <summary>
        /// Removes the variable.
        /// </summary>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void RemoveVariable(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            foreach (IOptimizerVariableData variable in e.OldItems)
            {
                // Matched by name; if no match is found, Remove is called with null, which removes
                // nothing.
                var variableVM = this.Variables.FirstOrDefault(c => c.Name == variable.Name);
                this.Variables.Remove(variableVM!);
            }
        }

        /// <summary>
        /// Setups the variables.
        /// </summary>
        private void SetupVariables()
        {
            foreach (var variable in this.Entity.Variables)
            {
                this.Variables.Add(new VariableViewModel(variable));
            }
        }

        /// <summary>
        /// Cleans up the variables.
        /// </summary>
        private void CleanUpVariables()
        {
            foreach (var variable in this.Variables)
            {
                variable.CleanUp();
            }

            // Each view model is cleaned up before the collection is cleared so none of them keeps
            // its subscriptions.
            this.Variables.Clear();
        }

        /// <summary>
        /// Handles the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);

            // Besides the base handling, also raises change events for the view-model properties
            // that depend on this entity property, e.g. RunState updates AllowOptimizationSetRun.
            base.MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// cleanup.
        /// </summary>
        public override void CleanUp()
        {
            // Detaches from the simulation and set before the reorder service and data model
            // handlers are removed.
            this.CleanUpOnSimulationSwitch();
            this.CleanUpReorderServiceReference();
            this.clientDataModel.PropertyChanged -= this.ClientDataModelPropertyChanged;
            base.CleanUp();
        }

        /// <summary>
        /// Setups the on simulation switch.
        /// </summary>
        private void SetupOnSimulationSwitch()
        {
            if (this.activeSimulation != null)
            {
                this.activeSimulation.PropertyChanged += this.FlowsheetPropertyChanged;
                // Subscribed before reading ActiveOptimizationSet, so a later change of the active
                // set reloads the editor.
                this.EditorContext.PropertyChanged += this.ActiveOptimizationSetChanged;
                this.Entity = this.EditorContext.ActiveOptimizationSet;
                this.SetupOptimizationSet();
            }
            else
            {
                // With no simulation open there is nothing to edit, so the editor pane is hidden.
                this.CloseEditor();
            }

            // Raised in both branches so the variable picker list is refreshed or cleared.
            this.OnPropertyChanged(nameof(this.AllVariablesAndParametersNamesInSimulation));
        }

        /// <summary>
        /// Cleans up on simulation switch.
        /// </summary>
        private void CleanUpOnSimulationSwitch()
        {
            if (this.activeSimulation != null)
            {
                this.CleanOptimizationSet();
                // Entity is cleared before the context subscription is removed, so no stale set
                // stays bound after the switch.
                this.Entity = null;
                this.EditorContext.PropertyChanged -= this.ActiveOptimizationSetChanged;
                this.activeSimulation.PropertyChanged -= this.FlowsheetPropertyChanged;
            }
        }

        /// <summary>
        /// Closes the editor.
        /// </summary>
        private void CloseEditor()
        {
            this.paneManagerService.HidePane("OptimizationSetEditorView");
        }

        /// <summary>
        /// Cleans up ReOrderService reference.
        /// </summary>
        private void CleanUpReorderServiceReference()
        {
            this.reorderService?.Dispose();
            this.reorderService = null;
        }

        /// <summary>
        /// Setups the optimization set.
        /// </summary>
        private void SetupOptimizationSet()
        {
            if (this.Entity != null)
            {
                this.Entity.PropertyChanged += this.OnEntityPropertyChanged;
                this.monitoringService.SetupMonitorForOptimizationSetVariable(this.Entity);
                this.Entity.Variables.CollectionChanged += this.VariablesCollectionChanged;
                this.SetupVariables();
                // An empty property name tells bindings that every property may have changed.
                this.OnPropertyChanged(string.Empty);
            }
            else
            {
                // A simulation with no optimization sets leaves the editor with nothing to show,
                // so it is closed.
                this.CloseEditor();
            }
        }

        /// <summary>
        /// Cleans up the optimization set.
        /// </summary>
        private void CleanOptimizationSet()
        {
            if (this.Entity != null)
            {
                // Variable view models are cleared before the collection handler is removed; the
                // mirrored list is rebuilt from scratch by SetupVariables.
                this.CleanUpVariables();
                this.Entity.Variables.CollectionChanged -= this.VariablesCollectionChanged;
                this.monitoringService.UnsubscribeMonitorForOptimizationSetVariable(this.Entity);
                this.Entity.PropertyChanged -= this.OnEntityPropertyChanged;
                this.OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>
        /// Stops or runs the optimization set.
        /// </summary>
        private void StopOrRunOptimizationSet()
        {
            // To suppress showing undo-balloon message when optimization set's state is about to change to "running".
            UndoRedoBalloonMessageHelper.GetUndoRedoBalloonInfo(this.activeSimulation!)
                .CanSuppressShowingUndoBalloonMessage = true;

            // Toggles the state: any state other than Running requests Starting, and Running
            // requests Stopping. The current user name is passed with the update.
            this.Entity.Update(nameof(IOptimizationSet.RunState),
                this.Entity.RunState != OptimizationSetRunState.Running
                    ? OptimizationSetRunState.Starting
                    : OptimizationSetRunState.Stopping,
                Environment.UserName);

            // Notify editor context of any changes in optimization set's run state.
            OptimizationSetContextHelper.GetOptimizationSetEditorContext(this.activeSimulation!).UpdateSelectedOptimizationSetForOptimizing(this.Entity);
        }

        /// <summary>
        /// Determines whether this instance [can stop or run optimization set].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can stop or run optimization set]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanStopOrRunOptimizationSet()
        {
            // Allowed when this set is running, so it can be stopped, or when a simulation is
            // active and no set is running. A set that is Starting does not count as running here.
            return this.Entity != null &&
                   (this.Entity.RunState == OptimizationSetRunState.Running || this.activeSimulation != null && 
                    !OptimizationSetsAddInHelper.GetSimulationOptimizationSets(this.activeSimulation).IsOptimizationSetRunning);
        }
    }
}
