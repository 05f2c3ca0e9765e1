namespace SimCentral.Client.ViewModel.OptimizationSet
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using Ixvoto.Utilities.ViewModel;

    using static SimCentral.Client.DataServices.DataModel.OptimizationSet;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.ViewModel.Helpers;

    using UndoRedoBalloonMessageHelper = SimCentral.Client.DataServices.DataModel.SimulationExtensions.UndoRedoBalloonMessageHelper;

    /// <summary>
    /// The OptimizationSetGroupViewModel.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OptimizationSetGroupViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// The pane manager services.
        /// </summary>
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;

        /// <summary>
        /// The client data model.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// The optimization set collection currently watched for changes.
        /// </summary>
        private INotifyCollectionChanged? watchedOptimizationSets;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizationSetGroupViewModel"/> class.
        /// </summary>
        /// <param name="sharedPaneManagerServices">The pane manager services.</param>
        /// <param name="clientDataModel">The client data Model.</param>
        [ImportingConstructor]
        public OptimizationSetGroupViewModel(ISharedPaneManagerServices sharedPaneManagerServices, IClientDataModel clientDataModel)
        {
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.clientDataModel = clientDataModel;
            // A weak event handler, so this shared instance does not keep the data model's
            // subscriber list tied to its lifetime; it listens for ActiveSimulation only.
            PropertyChangedEventManager.AddHandler(clientDataModel, this.ClientDataModelPropertyChanged, nameof(IClientDataModel.ActiveSimulation));
            this.InitializeCommands();
    }

        /// <summary>
        /// Gets selected simulation.
        /// </summary>
        public ISimulation SelectedSimulation
        {
            get
            {
                return this.clientDataModel.ActiveSimulation;
            }
        }

        /// <summary>
        /// Gets command to open optimization set manager window.
        /// </summary>
        public ICommand OptimizationSetManagerCommand { get; private set; }

        /// <summary>
        /// Gets command to stop or run selected optimization set.
        /// </summary>
        public ICommand StopOrRunCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has open flowsheet.
        /// </summary>
        public bool HasOpenFlowsheet
        {
            get
            {
                return this.clientDataModel.ActiveSimulation != null;
            }
        }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private void InitializeCommands()
        {
            this.OptimizationSetManagerCommand = new DelegateCommand(this.OpenWindow);
            this.StopOrRunCommand = new DelegateCommand(this.StopOrRunOptimizationSet, this.CanStopOrRunOptimizationSet);
    }

        /// <summary>
        /// Open window.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void OpenWindow(object? obj)
        {
            this.sharedPaneManagerServices.ShowPane("OptimizationSetManagerView");
        }

        /// <summary>
        /// Stops or runs the optimization set.
        /// </summary>
        private void StopOrRunOptimizationSet()
        {
            if (this.SelectedSimulation != null)
            {
                // To suppress showing undo-balloon message when optimization set's state is about to change to "running".
                UndoRedoBalloonMessageHelper.GetUndoRedoBalloonInfo(this.SelectedSimulation)
                .CanSuppressShowingUndoBalloonMessage = true;

                var selectedOptimizationSetForOptimizing = OptimizationSetContextHelper.GetOptimizationSetEditorContext(this.SelectedSimulation).SelectedOptimizationSetForOptimizing;
                if (selectedOptimizationSetForOptimizing != null)
                {
                    // Unlike the editor, this update passes no user name and does not update the
                    // selected set itself; the RunState handler below does that.
                    selectedOptimizationSetForOptimizing.Update(
                        nameof(IOptimizationSet.RunState),
                        selectedOptimizationSetForOptimizing.RunState != OptimizationSetRunState.Running ?
                            OptimizationSetRunState.Starting : OptimizationSetRunState.Stopping);
                }
            }
        }

        /// <summary>
        /// Determines whether this instance [can stop or run optimization set].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can stop or run optimization set]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanStopOrRunOptimizationSet()
        {
            if (this.SelectedSimulation == null)
            {
                return false;
            }

            var selectedOptimizationSetForOptimizing = OptimizationSetContextHelper.GetOptimizationSetEditorContext(this.SelectedSimulation).SelectedOptimizationSetForOptimizing;

            // Only one set may run at a time: starting needs no running set, and stopping is
            // always allowed for the running one.
            return selectedOptimizationSetForOptimizing != null &&
                   (selectedOptimizationSetForOptimizing.RunState == OptimizationSetRunState.Running ||
                    !OptimizationSetsAddInHelper.GetSimulationOptimizationSets(this.SelectedSimulation).IsOptimizationSetRunning);
        }

        private void ClientDataModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            var simulation = this.SelectedSimulation;
            if (simulation != null)
            {
                // Called only for its side effect of making sure the editor context exists for the
                // new simulation; the result is discarded.
                OptimizationSetContextHelper.GetOptimizationSetEditorContext(simulation);
            }

            this.OnPropertyChanged(nameof(this.HasOpenFlowsheet));
            this.OnPropertyChanged(nameof(this.SelectedSimulation));
            if (this.watchedOptimizationSets != null)
            {
                CollectionChangedEventManager.RemoveHandler(this.watchedOptimizationSets, this.OnOptimizationSetCollectionChanged);
                this.watchedOptimizationSets = null;
            }

            if (this.SelectedSimulation != null)
            {
                // The handler follows the active simulation's collection; the previous one is
                // removed above.
                this.watchedOptimizationSets = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(this.SelectedSimulation).OptimizationSets;
                CollectionChangedEventManager.AddHandler(this.watchedOptimizationSets, this.OnOptimizationSetCollectionChanged);
            }
        }

        private void OnOptimizationSetCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only sets added after the subscription get a RunState handler; sets already
                    // present when the simulation became active are not watched.
                    foreach (var newItem in e.NewItems!)
                    {
                        PropertyChangedEventManager.AddHandler((IOptimizationSet)newItem, this.OnOptimizationSetPropertyChanged, nameof(IOptimizationSet.RunState));
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems!)
                    {
                        PropertyChangedEventManager.RemoveHandler((IOptimizationSet)oldItem, this.OnOptimizationSetPropertyChanged, nameof(IOptimizationSet.RunState));
                    }

                    break;

            }
        }

        private void OnOptimizationSetPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // A change in any watched set's RunState may make it the selected set, unless the
            // current selection is starting or running.
            var simulation = this.SelectedSimulation;
            var optimizationSet = (IOptimizationSet)sender!;
            if (simulation == null || !OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation).OptimizationSets.Contains(optimizationSet))
            {
                return;
            }

            OptimizationSetContextHelper.GetOptimizationSetEditorContext(simulation).UpdateSelectedOptimizationSetForOptimizing(optimizationSet);
        }
    }
}
