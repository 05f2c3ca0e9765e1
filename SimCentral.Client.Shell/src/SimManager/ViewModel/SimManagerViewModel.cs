/*
 * Keeps the Simulation Manager tree's simulation view models in step with the client data model's
 * open simulations, and turns tree selections into SelectedItemChangedEvent messages on the
 * message bus. The constructor subscribes to the data model, wraps the simulations already open,
 * and then hands itself to each imported extension. Adds, removals and resets of OpenSims create
 * or clean up view models, attach or dispose each simulation's editor factory through Helper, and
 * mirror the change in the main layout. The view registers itself through RegisterView, after
 * which BringIntoViewAndSelect is forwarded to it.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Ixvoto.Utilities;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Events;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shell.ViewModel;
using SimCentral.Client.Utilities;
using SimCentral.Client.View;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.SimManager;
using SimCentral.Client.ViewModel.Base;

using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.ViewModel;
using System;
using System.Collections.Generic;
using AttributeIBrowseMonitors = Ixvoto.Utilities.IBrowse.IBrowseMonitors;

namespace SimCentral.Client.Shell.SimManager.ViewModel
{
    /// <summary>
    /// ViewModel for the Simulation Manager.
    /// </summary>
    [Export]
    [Export(typeof(ISimManagerViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimManagerViewModel : ISimManagerViewModel
    {
        #region const fields
        private readonly IMonitoringService monitoringService;
        private readonly IClientDataModel clientDataModel;
        private readonly IMainLayoutViewModel mainLayoutViewModel;
        private readonly IMessageBus messageBus;
        private readonly ExportFactory<ISimulationEditorFactory> createNewFactory;
        private readonly IExperimentalFeatures experimentalFeatures;
        #endregion const Fields

        #region fields
        private ISimManagerView simManagerView;
        /// <summary>
        /// View models created while the DisableSimManager feature is on. They stay out of
        /// Simulations, and so out of the tree, but they still reach the main layout and are
        /// cleaned up on remove and on reset.
        /// </summary>
        private readonly List<ISimulationViewModel> hiddenSimulations = new List<ISimulationViewModel>();
        #endregion fields

        #region constructors
        /// <summary>
        /// Handlers are attached in Initialize before LoadSimulations wraps the simulations already
        /// open. Extensions receive this view model only after both steps, so they see a filled
        /// Simulations collection.
        /// </summary>
        [ImportingConstructor]
        public SimManagerViewModel(IMonitoringService monitoringService, 
            IClientDataModel clientDataModel, IMainLayoutViewModel mainLayoutViewModel, IMessageBus messageBus, IFilterService filterService,
            ExportFactory<ISimulationEditorFactory> createNewFactory, IExperimentalFeatures experimentalFeatures,
            [ImportMany] IEnumerable<ISimManagerExtension> extensions)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel), string.Empty);
            mainLayoutViewModel.ThrowIfNullArgument(nameof(mainLayoutViewModel), string.Empty);
            messageBus.ThrowIfNullArgument(nameof(messageBus), string.Empty);

            this.monitoringService = monitoringService;
            this.clientDataModel = clientDataModel;
            this.mainLayoutViewModel = mainLayoutViewModel;
            this.messageBus = messageBus;
            this.createNewFactory = createNewFactory;
            this.experimentalFeatures = experimentalFeatures;

            // The flag is read once here, so turning the feature on or off later does not change
            // this shared instance.
            IsSimManagerFilterOn = this.experimentalFeatures.IsExperimentalFeatureOn("SimManagerFilter");

            Filter = new Filter(filterService);

            this.IntializeCommandAndAggregator();
            this.Initialize();
            // Simulations that are open before construction all go into Simulations, whatever the
            // DisableSimManager setting, and are not passed to the main layout here. Only
            // AddSimulation does both.
            this.LoadSimulations();
            
            foreach (var extension in extensions)
            {
                extension.With(this);
            }
        }
        #endregion constructors

        #region public methods

        #region public properties

        /// <summary>
        /// Simulations collection to bind to the Simulation Manager.
        /// </summary>
        public ObservableCollection<ISimulationViewModel> Simulations { get; } = new ObservableCollection<ISimulationViewModel>();

        /// <summary>
        /// Binds the SelectionChanged event on the Simulation tree.
        /// </summary>
        public DelegateCommand SelectionChangedCommand { get; private set; }

        public IUserPreferences Preferences => clientDataModel.Preferences;

        #endregion public properties

        #endregion public methods

        #region private methods

        private void Initialize()
        {
            clientDataModel.PropertyChanged += DataModelPropertyChanged;
            // OpenSims changes drive SimsCollectionChanged, which is how simulations opened or
            // closed later are added or removed.
            clientDataModel.OpenSims.CollectionChanged += this.SimsCollectionChanged;
        }

        private void IntializeCommandAndAggregator()
        {
            SelectionChangedCommand = new DelegateCommand(ExecuteSelectionChanged);
        }

        private void LoadSimulations()
        {
            foreach (var simulation in clientDataModel.OpenSims)
            {
                var sim = CreateSimulationViewModel(simulation);
                Simulations.Add(sim);
            }
        }

        /// <summary>
        /// Reacts only to ActiveSimulation changes that carry a non-null simulation. The match is
        /// by name against the visible Simulations only, so a hidden simulation is never selected
        /// here.
        /// </summary>
        private void DataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is IClientDataModel clientDataModelLocal)) return;

            if (e.PropertyName != nameof(clientDataModel.ActiveSimulation)
                || clientDataModelLocal.ActiveSimulation == null) return;
            
            var simulationViewModel = this.FindSimulationByName(clientDataModelLocal.ActiveSimulation.Name);
            if (simulationViewModel != null)
            {
                simulationViewModel.IsItemSelected = true;
                mainLayoutViewModel.SelectedViewModel = simulationViewModel;
            }
        }

        private ISimulationViewModel FindSimulationByName(string simulationName)
        {
            // Takes the first case-insensitive ordinal match, so a model named "sim1" matches
            // "SIM1".
            return Simulations.FirstOrDefault(vm => vm.Model.Name.Equals(simulationName, StringComparison.OrdinalIgnoreCase));
        }

        public void ExecuteSelectionChanged(object parameter)
        {
            // A null parameter publishes nothing.
            if(parameter == null) return;

            PublishSimulationSelectedItemsChanged(parameter);
        }

        /// <summary>
        /// Publishes at most one SelectedItemChangedEvent per selection. Example: selecting a
        /// variable whose model has no Value monitor, whose Sim is not marked for clean-up, and
        /// which has no running monitor sets up a Value monitor and then publishes at the end. If
        /// the Sim is marked for clean-up, nothing is published. A bound object that is not an
        /// IModel, or that already has a Value monitor, goes straight to the final null check.
        /// </summary>
        private void PublishSimulationSelectedItemsChanged(object parameter)
        {
            var dataModel = GetSelectedItemDataModel(parameter); // could be an parameter or variable
            var iModel = dataModel as IModel;
            // The monitoring checks below use the result of Resolve, while the published event
            // carries the original bound object.
            iModel = iModel?.Resolve();
            if (iModel != null &&
                !iModel.Monitoring.HasMonitorForType(AttributeIBrowseMonitors.Value)) // but wait, we don't care if there is a monitor, if the monitor is running.
            {
                if (iModel.Sim != null && iModel.Sim.ContainerMonitoring.IsMarkedUpForCleanUp) return;

                // Flowsheets are tagged Topology, and IsMonitorRunning returns false for anything
                // but Value, so a flowsheet always takes the set-up branch.
                var dataType = dataModel is IFlowsheet ? AttributeIBrowseMonitors.Topology : AttributeIBrowseMonitors.Value;
                if (IsMonitorRunning(dataType, iModel))
                {
                    messageBus.Publish(new SelectedItemChangedEvent { SelectedSimObject = dataModel });
                    return;
                }
                else // setup and publish when we get there, likewise no need to publish a null dataModel.
                {
                    // The monitor is always set up for Value, even when dataType is Topology.
                    // Execution then falls through to the publish below.
                    monitoringService.SetupMonitorForModel(iModel, AttributeIBrowseMonitors.Value, true);
                }
            }

            if (dataModel != null)
            {
                messageBus.Publish(new SelectedItemChangedEvent { SelectedSimObject = dataModel });
            }
        }

        /// <summary>
        /// Only Value monitors are inspected, and any other type reports false.
        /// </summary>
        private static bool IsMonitorRunning(IBrowseMonitors filterDataType, IModel model)
        {
            if (filterDataType == AttributeIBrowseMonitors.Value)
            {
                var monitor = model.Monitoring.GetMonitorForType(filterDataType);
                if (monitor != null && monitor.IsRunning) return true;
            }

            return false;
        }

        /// <summary>
        /// Get the data model of the selected item.
        /// </summary>
        /// <param name="parameter"><see cref="ISimulationManagerSelectedItem"/></param>
        /// <returns>The data model of the selected item.</returns>
        private static object GetSelectedItemDataModel(object parameter)
        {
            // Anything that is not an ISimulationManagerSelectedItem yields null, which
            // PublishSimulationSelectedItemsChanged then ignores.
            if (!(parameter is ISimulationManagerSelectedItem selectedItem)) return null;
            var returnObject = selectedItem.GetBindedObject();

            return returnObject;
        }

        /// <summary>
        /// Event handler Simulations.CollectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Reset are handled, so Replace and Move change nothing here.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        // Items that are not ISimulation become null, and AddSimulation skips
                        // them.
                        AddSimulation(item as ISimulation);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        RemoveSimulation(item as ISimulation);
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Reset clears both the tree and the layout, disposing editor factories and
                    // cleaning up the view models.
                    foreach (var vm in Simulations.Concat(hiddenSimulations))
                    {
                        (vm.Model as ISimulation)?.DisposeEditorFactory();
                        vm.CleanUp();
                    }
                    // The hidden list is emptied along with the tree, so a later Reset does not
                    // clean up the same view models again.
                    hiddenSimulations.Clear();
                    // Cleared so that the property does not keep a view model that was just
                    // cleaned up.
                    SimulationItemViewModel = null;
                    Simulations.Clear();
                    mainLayoutViewModel.ResetSimulationViewModels();
                    break;
            }
        }

        /// <summary>
        /// Removes a simulation from the <see cref="Simulations"/> collection.
        /// </summary>
        /// <param name="simulation"></param>
        private void RemoveSimulation(ISimulation simulation)
        {
            // The editor factory is disposed before the view model lookup, so it is released even
            // when no view model matches the name.
            simulation.DisposeEditorFactory();

            var simulationName = simulation.Name;
            // The view model is looked up by name, first in the visible list and then in the
            // hidden one. Remove on a list that lacks the item does nothing, so calling it on both
            // lists is harmless.
            var simulationViewModel = FindSimulationByName(simulationName)
                ?? hiddenSimulations.FirstOrDefault(vm => vm.Model.Name.Equals(simulationName, StringComparison.OrdinalIgnoreCase));
            hiddenSimulations.Remove(simulationViewModel);
            simulationViewModel?.CleanUp();
            Simulations.Remove(simulationViewModel);
            // SimulationItemViewModel holds only the most recently created view model, and it is
            // cleared only when that view model is the one being removed.
            if (SimulationItemViewModel == simulationViewModel)
                SimulationItemViewModel = null;

            mainLayoutViewModel.RemoveSimulationViewModel(simulationViewModel);
        }

        /// <summary>
        /// Adds a simulation to the <see cref="Simulations"/> collection.
        /// </summary>
        /// <param name="simulation"></param>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Not sure, perhaps when there is IAwaitable")]
        private void AddSimulation(ISimulation simulation)
        {
            // A null simulation comes from OpenSims items that are not ISimulation.
            if (simulation == null) return;

            // Creating the view model assigns the editor factory, so adding a simulation that
            // already holds a lifetime context throws InvalidOperationException from
            // Helper.AssignEditorFactory.
            var simulationViewModel = CreateSimulationViewModel(simulation);

            // With DisableSimManager on, the view model goes to hiddenSimulations instead of the
            // tree. The main layout receives it either way.
            if(!this.experimentalFeatures.IsExperimentalFeatureOn("DisableSimManager"))
                Simulations.Add(simulationViewModel);
            else
                hiddenSimulations.Add(simulationViewModel);
            mainLayoutViewModel?.AddSimulationViewModel(simulationViewModel);

            var context = simulation.SimulationOpeningContextData();

            // The preferences' DefaultUomSlate is applied under the "Uom:" key only for
            // simulations opened by a create action, and only when that preference is set.
            if (context.OpenedOnCreateAction && clientDataModel.Preferences.DefaultUomSlate != null)
            {
                simulation.UpdateSlate("Uom:", clientDataModel.Preferences.DefaultUomSlate);
            }
            
            NotificationAtSimulation.CheckForMissingModels(simulation, this.clientDataModel.ClientDataAccess);

            NotificationAtSimulation.CheckForOpeningMessage(simulation, this.clientDataModel.ClientDataAccess);
        }

        /// <summary>
        /// Each call attaches a new editor factory to the simulation and records the result in
        /// SimulationItemViewModel. After LoadSimulations, that property therefore points to the
        /// view model of the last simulation in OpenSims.
        /// </summary>
        private SimulationViewModel CreateSimulationViewModel(ISimulation simulation)
        {
            var factory = this.createNewFactory.AssignEditorFactory(simulation);

            var simViewModel = 
                new SimulationViewModel(
                    simulation, this.clientDataModel, this.mainLayoutViewModel.DialogService, factory, 
                    this.monitoringService, new SimManagerViewModelFactory(), this.messageBus,
                        ServiceProvider.GetService<INavigationService>(ServiceProvider.Instance),
                        ServiceProvider.GetService<IDisplayMessageService>(ServiceProvider.Instance),
                        ServiceProvider.GetService<ISharedPaneManagerServices>(ServiceProvider.Instance),
                        null);

            this.SimulationItemViewModel = simViewModel;
            return simViewModel;
        }

        /// <summary>
        /// The most recently created simulation view model. CreateSimulationViewModel sets it, and
        /// it is cleared when that view model is removed or on Reset.
        /// </summary>
        public SimulationViewModel SimulationItemViewModel { get; set; }
        #endregion private methods

        /// <summary>
        /// SimManagerView calls this from its constructor. It must run before
        /// BringIntoViewAndSelect, which uses the stored view.
        /// </summary>
        public void RegisterView(ISimManagerView simMgrView)
        {
            this.simManagerView = simMgrView;
        }

        /// <summary>
        /// Forwards to the view, which walks simulation, owner and object in the tree. With no
        /// registered view, this throws NullReferenceException.
        /// </summary>
        public void BringIntoViewAndSelect(ISimObject simObject)
        {
            this.simManagerView.BringIntoViewAndSelect(simObject);
        }

        /// <summary>
        /// The single Filter of the shared instance, which writes into the injected IFilterService.
        /// </summary>
        public Filter Filter { get; }

        public bool IsSimManagerFilterOn {get;}
    }
}
