using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Special;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.Connect;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Interfaces;
using static SimCentral.Client.IUIServices.Ribbon.TabHeaderStatus;
namespace SimCentral.Client.Shell.Debug
{
    /// <summary>
    /// The view model for the debug ribbon tab.
    /// </summary>
    [Export]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [SimCentralFeature("Debug")]
    public class DebugRibbonTabViewModel : NotificationObject
    {
        private readonly IServiceProvider serviceProvider;

        private readonly SimCentral.Client.Utilities.IDispatcherInvoke dispatcherInvoke;

        private readonly IDisplayMessageService displayMessageService;

        private readonly IEnumerable<IExceptionContextLogger> loggers;

        private Status severity = Status.OK;

        /// <summary>
        /// Command that runs a garbage collection
        /// </summary>
        public ICommand RunGCCommand { get; }

        /// <summary>
        /// Command that shows the debug pane
        /// </summary>
        public ICommand DisplayFeaturesCommand { get; }

        /// <summary>
        /// Command that appends a pending task
        /// </summary>
        public ICommand DoSomething { get; }

        /// <summary>
        /// Command that dumps the client state
        /// </summary>
        public ICommand DumpClientStateCommand { get; }

        /// <summary>
        /// Command that dumps the server state
        /// </summary>
        public ICommand DumpServerStateCommand { get; }

        /// <summary>
        /// Command that forces the synchronization of the selected simulation
        /// </summary>
        public ICommand ForceSimulationRoutingSyncCommand { get; }

        /// <summary>
        /// Command that displays the solver statistics
        /// </summary>
        public ICommand DisplaySimulationStatsCommand { get; }

        /// <summary>
        /// Command that shows the debug metrics pane
        /// </summary>
        public ICommand DisplayDebugMetricsCommand { get; }

        /// <summary>
        /// Command that copies the user token to clipboard
        /// </summary>
        public ICommand CopyConnectTokenToClipboardCommand { get; }

        /// <summary>
        /// MEF-constructor
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="dispatcherInvoke">Dispatcher to be used for UI synchronization</param>
        /// <param name="displayMessageService">Service that allows message display in a dialog</param>
        /// <param name="loggers">Debug context loggers to dump</param>
        [ImportingConstructor]
        public DebugRibbonTabViewModel(
            IServiceProvider serviceProvider,
            SimCentral.Client.Utilities.IDispatcherInvoke dispatcherInvoke,
            IDisplayMessageService displayMessageService,
            [ImportMany] IEnumerable<IExceptionContextLogger> loggers)
        {
            this.serviceProvider = serviceProvider;
            this.dispatcherInvoke = dispatcherInvoke;
            this.displayMessageService = displayMessageService;
            this.loggers = loggers;
            this.RunGCCommand = new AsyncRelayCommand(dispatcherInvoke, this.RunGC);
            this.DisplayFeaturesCommand = new DelegateCommand((_) => serviceProvider.GetService<ISharedPaneManagerServices>().ShowPane("DebugPane"));
            this.DoSomething = new AsyncRelayCommand(dispatcherInvoke, this.DoSomethingCallBack);
            // Dump, stats and sync are enabled only while the selected view model has a related
            // simulation, as checked by HasActiveSimulation.
            this.ForceSimulationRoutingSyncCommand = new AsyncRelayCommand(dispatcherInvoke, this.ForceSimulationRoutingSync, this.HasActiveSimulation);
            this.RefreshSeverityCommand = new DelegateCommand(this.RefreshSeverity, () => true);
            this.DumpClientStateCommand = new DelegateCommand(this.DumpClientState, () => true);
            this.DumpServerStateCommand = new AsyncRelayCommand(dispatcherInvoke, this.DumpServerState, this.HasActiveSimulation);
            this.DisplaySimulationStatsCommand = new AsyncRelayCommand(dispatcherInvoke, this.DisplaySimulationStats, this.HasActiveSimulation);
            this.DisplayDebugMetricsCommand = new DelegateCommand((_) => serviceProvider.GetService<ISharedPaneManagerServices>().ShowPane("DebugMetrics"));
            this.CopyConnectTokenToClipboardCommand = new AsyncRelayCommand(dispatcherInvoke, this.CopyConnectTokenToClipboard);
        }

        /// <summary>
        /// Forces the client/server synchronization for the selected simulation
        /// </summary>
        private Task ForceSimulationRoutingSync()
        {
            // Returns null, not a task, when no simulation is selected; the command helper is
            // given that value as the task to run.
            return serviceProvider.GetService<IMainLayoutViewModel>().SelectedSimViewModel?.CanvasTemplate.SynchronizeDocument();
        }

        /// <summary>
        /// Command that copies the MELNOVO Connect token to clipboard
        /// </summary>
        public async Task CopyConnectTokenToClipboard()
        {
            var connect = serviceProvider.GetService<IAVEVAConnect>();
            // An empty or null token is treated as a failed login and nothing is written to the
            // clipboard.
            string token = connect.GetUserToken(null);
            if (string.IsNullOrEmpty(token))
            {
                await this.dispatcherInvoke.ExecuteAsync(() => this.displayMessageService.DisplayMessage("Login invalid"));
                return;
            }
            // Clipboard access and the message dialog are marshalled to the UI thread through the
            // dispatcher.
            await this.dispatcherInvoke.ExecuteAsync(() =>
            {
                Clipboard.SetText(token);
                this.displayMessageService.DisplayMessage("Token copied");
            });
        }

        /// <summary>
        /// Command that sleeps 10 seconds and then displays a message
        /// </summary>
        public async Task DoSomethingCallBack()
        {
            var manager = serviceProvider.GetService<IPendingTaskManager>();
            // Appends a ten second delay as a pending task so the pending-task notification can be
            // exercised; the message shows only after the delay completes.
            Task pendingTask = manager.AppendPendingTask("Please discard the task", Task.Delay(10000), true);
            manager.RequestNotifyingUser();
            await pendingTask;
            this.displayMessageService.DisplayMessage("Task got discard");
        }

        public async Task DisplaySimulationStats()
        {
            var simulation = serviceProvider.GetService<IMainLayoutViewModel>().SelectedSimViewModel?.RelatedSimulation;
            if (simulation != null)
            {
                // The server reply must hold the five keys read below; a missing one throws. Only
                // the homotopy count is optional and shows as "N/A".
                var result = await DataServices.DataAccess.ExtensibilityHelper.PostExtensionUoW(serviceProvider.GetService<DataServices.DataAccess.IClientDataAccess>(), "Simulation.SimulationStats", simulation, new Dictionary<string, string>(), null, null, null);
                await this.dispatcherInvoke.ExecuteAsync(() => this.displayMessageService.DisplayMessage(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Max block Size {0} / block count : {1} / iteration count : {2} / equation count : {3} / orphan variables count : {4} / HomotopyIterationCount : {5}"
                    , result.Ints["LargestBlock"]
                    , result.Ints["BlockCount"]
                    , result.Ints["IterationCount"]
                    , result.Ints["EquationCount"]
                    , result.Ints["OrphanVariableCount"]
                    , result.Ints.TryGetValue("HomotopyIterationCount", out var homotopyIterationCount) ? homotopyIterationCount.ToString(System.Globalization.CultureInfo.CurrentCulture) : "N/A"), "Solver info", MessageBoxButton.OK, MessageBoxImage.Asterisk));
            }
        }

        /// <summary>
        /// Wrapped in a completed task because the async command expects an asynchronous
        /// can-execute check.
        /// </summary>
        public Task<bool> HasActiveSimulation() => Task.FromResult(serviceProvider.GetService<IMainLayoutViewModel>().SelectedSimViewModel?.RelatedSimulation != null);

        /// <summary>
        /// Severity values exposed to the UI
        /// </summary>
        public static Array Severities => Enum.GetValues(typeof(Status));

        /// <summary>
        /// Severity bound to the displayName of the Debug Ribbon tab
        /// </summary>
        public Status Severity
        {
            get => this.severity;
            set => this.SetProperty(ref this.severity, value);
        }

        /// <summary>
        /// Command to refresh the severity
        /// </summary>
        public ICommand RefreshSeverityCommand { get; }

        /// <summary>
        /// Method that notifies that the Severity has been updated
        /// </summary>
        public void RefreshSeverity()
        {
            // Raises the change notification without changing the value, so bindings that depend
            // on Severity are evaluated again.
            this.OnPropertyChanged(nameof(this.Severity));
        }

        /// <summary>
        /// Command that dumps the context loggers
        /// </summary>
        public void DumpClientState()
        {
            Ixvoto.Utilities.Logging.LogUtilities.LogMilestone("Writing States");
            foreach (var logger in this.loggers)
            {
                // Each logger is given a null context, so it writes its full state rather than the
                // state for one exception.
                logger.LogContext(null);
            }
        }

        public Task DumpServerState()
        {
            var dataModel = serviceProvider.GetService<DataServices.Interfaces.IClientDataModel>();
            var selectedSim = dataModel?.ActiveSimulation;
            // Skips the server call when there is no active simulation or no connection; the
            // caller sees a completed task.
            if (selectedSim == null || !dataModel.ClientDataAccess.IsConnectedToServer)
            {
                return Task.CompletedTask;
            }
            return DataServices.DataAccess.ExtensibilityHelper.SendExtensionUoW(dataModel.ClientDataAccess, "Simulation.ContextLogger", selectedSim, null, null, null, null);
        }

        /// <summary>
        /// Command that causes the client to do a garbage collection
        /// </summary>
        public Task RunGC()
        {
            // The client collects first, and that still happens when the server cannot be reached.
            GarbageCollectionSupport.Collect();
            var clientModel = serviceProvider.GetService<DataServices.Interfaces.IClientDataModel>();
            if (!clientModel.ClientDataAccess.IsConnectedToServer || clientModel.LibraryManager.Libraries.Count == 0)
            {
                return Task.CompletedTask;
            }
            // The server collection is sent against the first loaded library.
            return DataServices.DataAccess.ExtensibilityHelper.SendExtensionUoW(clientModel.ClientDataAccess, "Environment.GarbageCollector", clientModel.LibraryManager.Libraries[0], null, null, null, null);
        }
    }
}
