/*
 * Enables Chrome-format tracing for a debug session in two steps. It first asks the server,
 * through the active simulation, to enable its tracer with the server-side flags. Only if that
 * succeeds does it rewrite the client's exe configuration, so that tracing and the client-side
 * flags apply on the next start. The user is then told to restart both sides, because neither
 * change reaches the running processes.
 */
using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.Shell.Debug
{
    /// <summary>
    /// Shared creation policy gives every importer the same single instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ChromeProfilerEnablerViewModel
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IDisplayMessageService displayMessageService;
        /// <summary>
        /// Joined with semicolons into one string, which is written as the DiagnosticsFlags app
        /// setting on the client.
        /// </summary>
        public static readonly string DiagnosticsFlagsClientSide =
            string.Join(";",
                "DiagWpfDispatcher",
                "DiagClientCmdLogging",
                "DiagCommunication",
                "DiagMsgQueueLen"
                );
        /// <summary>
        /// Sent to the server rather than saved locally; DiagCommunication appears in both sets.
        /// </summary>
        public static readonly string DiagnosticsFlagsServerSide =
            string.Join(";",
                "DiagTimeReport",
                "DiagSolver",
                "DiagCommunication",
                "DiagLicensing",
                "DiagBenchmarkReport",
                "DiagLock",
                "DiagParsing"
            );

        [ImportingConstructor]
        public ChromeProfilerEnablerViewModel(IClientDataModel clientDataModel, IDisplayMessageService displayMessageService)
        {
            // CanExecute reads ActiveSimulation on each query, so the command is disabled while no
            // simulation is open.
            EnableChromeLoggerCommand = new DelegateCommand(EnableChromeLogger, () => clientDataModel.ActiveSimulation != null);
            this.clientDataModel = clientDataModel;
            this.displayMessageService = displayMessageService;
        }

        public System.Windows.Input.ICommand EnableChromeLoggerCommand { get; }

        public async void EnableChromeLogger()
        {
            try
            {
                await ChromeExtension.EnableChromeTracer(clientDataModel, clientDataModel.ActiveSimulation, DiagnosticsFlagsServerSide);
            }
            catch (Exception ex)
            {
                // On a server failure the method returns before the config file is touched, so the
                // client is not switched to tracing alone.
                displayMessageService.DisplayMessage("Enabling the server tracer failed: " + ex.Message);
                return;
            }

            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Each setting is updated in place when its key exists and added otherwise, because
            // the Settings indexer is used only for existing keys.
            if (config.AppSettings.Settings.AllKeys.Contains("ChromeTrace"))
                config.AppSettings.Settings["ChromeTrace"].Value = Boolean.TrueString;
            else
                config.AppSettings.Settings.Add("ChromeTrace", Boolean.TrueString);

            if (config.AppSettings.Settings.AllKeys.Contains("OnlyChromeLogging"))
                config.AppSettings.Settings["OnlyChromeLogging"].Value = Boolean.TrueString;
            else
                config.AppSettings.Settings.Add("OnlyChromeLogging", Boolean.TrueString);

            if (config.AppSettings.Settings.AllKeys.Contains("DiagnosticsFlags"))
                config.AppSettings.Settings["DiagnosticsFlags"].Value = DiagnosticsFlagsClientSide;
            else
                config.AppSettings.Settings.Add("DiagnosticsFlags", DiagnosticsFlagsClientSide);

            config.Save(ConfigurationSaveMode.Minimal);

            displayMessageService.DisplayMessage("Please restart both client and server");
        }
    }
}
