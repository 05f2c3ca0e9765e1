/*
 * Drives the debug profiling controls for Chrome-format traces on client and server. Most actions
 * update the local ChromeTracer first and then, when a simulation is active, repeat the change on
 * the server through ChromeExtension; with no simulation only the client side changes. Combining
 * merges the traces under the current working directory into a file the user picks, then resets
 * logging on both sides. A heap snapshot of the main flowsheet can also be written next to the log
 * file.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;
using Ixvoto.Utilities.ChromePlatform;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shell.Debug
{
    [Export]
    [SimCentralChromeTraceSettingAttribute]
    [ExcludeFromCodeCoverage]
    public class ChromeProfilerViewModel
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IDispatcherInvoke dispatcherInvoke;
        private readonly IFileDialogService fileDialogService;

        [ImportingConstructor]
        public ChromeProfilerViewModel(IClientDataModel clientDataModel, IDispatcherInvoke dispatcherInvoke, IFileDialogService fileDialogService)
        {
            // Always executable; GenerateSnapshot itself does nothing when no simulation is
            // active.
            GenerateSnapshotCommand = new DelegateCommand(GenerateSnapshot, () => true);
            this.clientDataModel = clientDataModel;
            this.dispatcherInvoke = dispatcherInvoke;
            this.fileDialogService = fileDialogService;
            // Combine and reset are gated on an active simulation, which HasActiveSimulation
            // checks asynchronously.
            CombineTracesCommand =
                new AsyncRelayCommand(dispatcherInvoke,
                    CombineTraces,
                    HasActiveSimulation);
            ResetTracesCommand =
                new AsyncRelayCommand(dispatcherInvoke,
                    ResetTraces,
                    HasActiveSimulation);

            InstantEventCommand =
                new AsyncRelayCommand(dispatcherInvoke,
                    InstantEvent);
            // Set once here, so every save dialog from this instance offers the .json trace filter
            // and keeps DeleteOnOverwrite off.
            this.fileDialogService.FilterCriteria = "All trace files|*.json|All Files (*.*)|*.*";
            this.fileDialogService.DeleteOnOverwrite = false;
        }

        public static string SetStateText
        {
            get { return "Enable"; }
        }

        public static string ResetStateText
        {
            get { return "Disable"; }
        }

        /// <summary>
        /// Reads and writes the process-wide ChromeTracer flag, and turning it on also turns on
        /// memory counters. The server follows only if a simulation is open, so a toggle with none
        /// leaves the server unchanged.
        /// </summary>
        public bool EnableChromeLogger
        {
            get { return ChromeTracer.IsEnabled; }
            set
            {
                ChromeTracer.IsEnabled = value;
                ChromeTracer.IsMemoryCounterEnabled = value;
                if (clientDataModel.ActiveSimulation != null)
                    ChromeExtension.EnableDisableTracing(clientDataModel, clientDataModel.ActiveSimulation, value);
            }
        }

        public string InstantEventInfo { get; set; }



        public System.Windows.Input.ICommand GenerateSnapshotCommand { get; }
        public IAsyncCommand CombineTracesCommand { get; }
        public System.Windows.Input.ICommand ResetTracesCommand { get; }
        public IAsyncCommand InstantEventCommand { get; }

        public void GenerateSnapshot()
        {
            if (clientDataModel.ActiveSimulation != null)
            {

                // The dump object is filled from the main flowsheet by GenerateObject before
                // GenerateJson serializes it.
                var cmdObject = new GenerateChromeHeapDump();
                cmdObject.GenerateObject(clientDataModel.ActiveSimulation.MainFlowsheet);

                // The name is the expanded logFile value plus .heapsnapshot, made absolute against
                // the current directory; File.WriteAllText overwrites any existing file.
                File.WriteAllText(
                    Path.GetFullPath($"{Helper.ExpandEnvironmentVariables("logFile")}.heapsnapshot"),
                    cmdObject.GenerateJson()
                    );
            }
        }

        public async Task ResetTraces()
        {
            // Sets the tracer's log file again to the path it already reports.
            ChromeTracer.SetChromeTracerLogFile(ChromeTracer.FilePath);
            //reset the server log file too
            if (clientDataModel.ActiveSimulation != null)
                await ChromeExtension.ResetTrace(clientDataModel, clientDataModel.ActiveSimulation).ConfigureAwait(false);
        }

        private async Task CombineTraces()
        {
            // A null or empty name skips both combining and resetting.
            var filename = await fileDialogService.BeginSaveFile().ConfigureAwait(false);
            // Traces are reset only after the combined file is written, so the merged output still
            // holds the logs being cleared.
            if (!string.IsNullOrEmpty(filename))
            {
                (await ChromeCombiner.CombineFiles(Environment.CurrentDirectory).ConfigureAwait(false))
                    .WriteTrace(filename);
                //reset the current log file when combining the traces
                await ResetTraces().ConfigureAwait(false);
            }
        }

        public async Task InstantEvent()
        {
            // The time is taken once from the current Stopwatch tick, and the same runTime goes to
            // the server, so both traces mark one instant.
            var runTime = ChromeTracer.ConvertTickToTime(Stopwatch.GetTimestamp());
            ChromeTracer.AddInstantEvent(InstantEventInfo, runTime, string.Empty);
            // The command has no CanExecute check, so the server event is written only when a
            // simulation is active.
            if (clientDataModel.ActiveSimulation != null)
                await ChromeExtension.WriteInstantEvent(clientDataModel, clientDataModel.ActiveSimulation, InstantEventInfo, runTime, string.Empty).ConfigureAwait(false);
        }

        /// <summary>
        /// Wraps a synchronous check in a completed task to fit the async CanExecute signature.
        /// </summary>
        private Task<bool> HasActiveSimulation()
        {
            return Task.FromResult(clientDataModel.ActiveSimulation != null);
        }
    }
}
