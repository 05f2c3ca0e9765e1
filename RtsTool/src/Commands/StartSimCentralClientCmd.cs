/*
 * Launches the desktop client executable for a chosen APS instance, after checking that the
 * platform is Windows and that the selected RTS server is not running as a service. Run stores the
 * settings paths and initializes the context. Execute then makes the checks in order, sets the
 * instance environment variable for this process, launches the client and reports its process id.
 * Each refusal is returned as an Error result, not thrown.
 */
using System;
using System.Composition;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using ConsoleAppFramework;
using RtsTaskCommon;
using SimCentral.Rts.Shared.Container;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Settings;
using Simcentralrts;

namespace RtsTool.Commands
{
    public interface IStartSimCentralClientCmd
    {
        [Command("start-sc-ui", "Starts the SimCentral Client UI.")]
        Task<(string, ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server,
            [Argument(false, "name of the instance to connect to")] string instanceName);
    }

    /// <summary>
    /// Starts the installed SimCentral desktop client on the given APS instance, which it finds in
    /// the environment as the APS server does. The client runs in the user's desktop session, so
    /// not beside a server that runs as a service.
    /// </summary>
    [Export(typeof(IStartSimCentralClientCmd))]
    [Shared]
    class StartSimCentralClientCmd : IStartSimCentralClientCmd
    {
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly Common common;
        private readonly ISimCentralLocator simCentralLocator;
        private readonly InternalSettingsService internalSettingsService;
        /// <summary>
        /// Each CreateExport call yields a new port export, which the using block in Execute
        /// disposes.
        /// </summary>
        private readonly ExportFactory<RtsServerPort> rtsServerPortFactory;

        [ImportingConstructor]
        public StartSimCentralClientCmd(ContainerSettings containerSettings, CommonContext ctx, ConsoleUtilities consoleUtilities, Common common,
            ISimCentralLocator simCentralLocator, InternalSettingsService internalSettingsService, ExportFactory<RtsServerPort> rtsServerPortFactory)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
            this.simCentralLocator = simCentralLocator;
            this.internalSettingsService = internalSettingsService;
            this.rtsServerPortFactory = rtsServerPortFactory;
        }

        /// <summary>
        /// Read through the service on every access rather than cached in a field.
        /// </summary>
        private InternalSettings Internal => internalSettingsService.InternalSettings;

        public Task<(string, ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server, string instanceName)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, instanceName);
        }

        internal Task<(string, ServerRunStatus)> Execute(string server, string instanceName) => consoleUtilities.WriteCommandResponse(() =>
        {
            // Checked first, so on other platforms no port is created and no environment variable
            // is changed.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return Task.FromResult(("The SimCentral Client UI is a Windows desktop program, which this system cannot run.", ServerRunStatus.Error));
            }

            // The port only inspects the server, and the export is disposed before the client
            // launches. ConnectionInfo is read only after IsProcessRunning returns true, so a
            // stopped server never blocks the launch.
            using (Export<RtsServerPort> port = rtsServerPortFactory.CreateExport())
            {
                port.Value.Initialize(InternalSettingsService.GetNameOrDefault(server));
                if (port.Value.IsProcessRunning() && port.Value.ConnectionInfo.AsService)
                {
                    return Task.FromResult(("Not supported while the RTS server is running as a service.", ServerRunStatus.Error));
                }
            }

            // instanceName must not be null, since Equals is called on it; Program supplies
            // "default" when the argument is omitted. For example, "Default" maps to
            // Internal.ApsDefaultInstanceValue, while "plant1" is passed through unchanged.
            string instanceValue = instanceName.Equals("default", StringComparison.OrdinalIgnoreCase) ? Internal.ApsDefaultInstanceValue : instanceName;
            // Set at process scope only, and before the launch below, so the variable is already
            // in this process's environment when the client is started.
            Environment.SetEnvironmentVariable(Internal.ApsInstanceEnvironmentVariable, instanceValue, EnvironmentVariableTarget.Process);
            IOsProcess process = common.LaunchProcessAndWaitForReady(simCentralLocator.GetDefaultClientExecutableLocation(), ProcessWindowStyle.Normal, false);

            // The message echoes instanceName as typed, not the mapped value.
            return Task.FromResult((string.Format(CultureInfo.InvariantCulture, "SimCentral Client UI started for instance '{0}', pid: {1}", instanceName, process.Id), ServerRunStatus.Success));
        });
    }
}
