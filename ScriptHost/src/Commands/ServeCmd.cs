/*
 * Implements the "serve" subcommand: Configure builds the command and binds its options to Run.
 * Run stores the option values in the shared container settings, initializes the context, the
 * script host port and the service, then writes the port data and listens over gRPC. New port data
 * is written and listening retried only after a failed bind on an "auto" port. The port export is
 * disposed when Run returns.
 */
using System.Composition;
using System.CommandLine;
using System.CommandLine.Invocation;
using RtsTaskCommon;
using Serilog;
using SimCentral.Rts.Shared.Container;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Net;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Settings;

namespace ScriptHost.Commands
{
    /// <summary>
    /// "serve": the script host that the RTS server starts (Common.RtsScriptHostChannel). It
    /// writes its port file and serves RtsScriptHostSvc until its shutdown event is set.
    /// </summary>
    [Export]
    [Shared]
    internal class ServeCmd
    {
        /// <summary>
        /// All come from the importing constructor; with [Shared] the container hands out one
        /// ServeCmd, so each Run uses the same parts.
        /// </summary>
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly Common common;
        private readonly ExportFactory<ScriptHostPort> scriptHostPortFactory;
        private readonly RtsScriptHostSvcImpl svc;
        private readonly SimCentralSupport simCentralSupport;
        private readonly GrpcCommon grpcCommon;
        private readonly RtsSettingsService rtsSettingsService;
        private readonly InternalSettingsService internalSettingsService;
        private readonly LoggerUtilities loggerUtilities;

        /// <summary>
        /// Looked up on each access, so lines go to whatever session LoggerUtilities holds at that
        /// moment.
        /// </summary>
        private ILogger Log => loggerUtilities.LoggerSession.Log;

        [ImportingConstructor]
        public ServeCmd(ContainerSettings containerSettings, CommonContext ctx, Common common, ExportFactory<ScriptHostPort> scriptHostPortFactory,
            RtsScriptHostSvcImpl svc, SimCentralSupport simCentralSupport, GrpcCommon grpcCommon, RtsSettingsService rtsSettingsService,
            InternalSettingsService internalSettingsService, LoggerUtilities loggerUtilities)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.common = common;
            this.scriptHostPortFactory = scriptHostPortFactory;
            this.svc = svc;
            this.simCentralSupport = simCentralSupport;
            this.grpcCommon = grpcCommon;
            this.rtsSettingsService = rtsSettingsService;
            this.internalSettingsService = internalSettingsService;
            this.loggerUtilities = loggerUtilities;
        }

        private void Run(string scriptHost, bool asService, string settingsFile, string internalSettingsFile)
        {
            // The option values are stored before ctx.Initialize() and before any port or settings
            // lookup below; an omitted option is stored as the null it arrives as.
            containerSettings.InstanceQualifier = scriptHost;
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize();

            using Export<ScriptHostPort> port = scriptHostPortFactory.CreateExport();
            port.Value.Initialize(ctx.ResolvedName);
            // Both names depend on asService as well as the resolved name; the shutdown name also
            // goes to the service and into the port data.
            string startupEventName = port.Value.GetEventFullName(AutoPort.EventId.StartupIndicator, asService);
            string shutdownEventName = port.Value.GetEventFullName(AutoPort.EventId.ShutdownIndicator, asService);
            Log.Information("Serve: scripthost {0}, running as: {1}", ctx.ResolvedName, asService ? "Service" : "Interactive process");

            svc.Initialize(common, shutdownEventName, simCentralSupport, asService);
            var serviceDefinitions = new[] { svc.Bind() };
            RtsSettings.script_host_type settings = rtsSettingsService.GetScriptHost(ctx.ResolvedName);

            // As in the RTS server: an "auto" port taken meanwhile by another process is retried
            // with the next free one.
            for (int i = 0; i < rtsSettingsService.RtsSettings.auto_port_retryCount; i++)
            {
                // A false result ends the attempts without listening; when svc has no ApsProcess,
                // 0 is written as its process id.
                if (!port.Value.WritePortData(internalSettingsService.InternalSettings.scripthost_starting_port, settings.port, shutdownEventName, asService,
                    svc.ApsServerShutdownEventName, svc.ApsProcess?.Id ?? 0))
                {
                    break;
                }
                // The loop continues only on FailedToBindPort with an "auto" port, so a fixed port
                // that fails to bind is not retried; with a retry count of zero or less nothing
                // listens.
                if (grpcCommon.GrpcListen(svc, startupEventName, shutdownEventName, settings.host, port.Value.ConnectionInfo.PortNumber, serviceDefinitions, asService)
                    != GrpcCommon.GrpcListenResponse.FailedToBindPort || settings.port != "auto")
                {
                    break;
                }
            }
            // Reached on every way out of the loop, including failed port data and exhausted
            // retries.
            Log.Information("Serve completed");
        }

        internal Command Configure()
        {
            var cmd = new Command("serve", "Run as script host -- runs sequence events sent by the RTS server")
            {
                new Option<string>("--script-host", "Name of the script host in RtsSettings.json.  'default' if not specified"),
                new Option<bool>("--as-service", "The RTS server runs as a Windows service"),
                new Option<string>(new[] { "--settings-file", "-s" }, "Override default path for RtsSettings.json file")
            };

            // Parameters are bound by name, so internalSettingsFile comes from the root command's
            // global --internal-settings-file option.
            cmd.Handler = CommandHandler.Create<string, bool, string, string>(Run);

            return cmd;
        }
    }
}
