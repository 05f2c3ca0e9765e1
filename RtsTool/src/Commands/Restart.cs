/*
 * Restarts an RTS server by stopping it and starting it again. Run stores the two settings file
 * paths in the shared container settings and initialises the common context, then hands off to
 * Execute. Execute resolves the server argument to a name, creates a short-lived RtsServerPort and
 * initialises it for that name, and reads its connection info. It then calls Stop and Start on
 * StartStopSupport in that order. The reply from Start alone becomes the command's message and
 * status, and WriteCommandResponse produces the returned task.
 */
using ConsoleAppFramework;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Settings;
using System.Composition;
using System.Threading.Tasks;

namespace RtsTool.Commands
{
    public interface IRestartCmd
    {
        /// <summary>
        /// Stop and Start the RTS server.
        /// </summary>
        /// <param name="internalSettingsFile">-s, Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. </param>
        /// <param name="server">-n, number (default: no) or fully qualified name speciifying RTS Server</param>
        /// <param name="force">force shutdown of server if logout fails when switching out or shutting down.</param>
        /// <param name="allSessions">logout all user sessions when switching.</param>
        [Command("restart", "Restart the RTS server.")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(
            [Option(shortName: null, description: "Settings file path")] string settingsFile = "",
            [Option("s", "Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. ")] string internalSettingsFile = "",
            [Option(shortName: "n", "number (default: no) or fully qualified name speciifying RTS Server")] string server = "",
            [Option(shortName: null, "force shutdown of server if logout fails when switching out or shutting down.")] bool force = false,
            [Option(shortName: null, "logout all user sessions when switching.")] bool allSessions = false);
    }


    [Export(typeof(IRestartCmd))]
    [Shared]
    internal class RestartCmd : IRestartCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly StartStopSupport startStopSupport;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;
        /// <summary>
        /// Each Execute call creates its own RtsServerPort export from this factory. The using
        /// block in Execute disposes that export, so no port instance outlives a single restart.
        /// </summary>
        private readonly ExportFactory<RtsServerPort> rtsServerPortFactory;

        [ImportingConstructor]
        public RestartCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, StartStopSupport startStopSupport, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common, ExportFactory< RtsServerPort> rtsServerPortFactory)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.startStopSupport = startStopSupport;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
            this.rtsServerPortFactory = rtsServerPortFactory;
        }

        public Task<(string, Simcentralrts.ServerRunStatus)> Run(
            string settingsFile,
            string internalSettingsFile,
            string server,
            bool force,
            bool allSessions)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            // The paths are assigned before ctx.Initialize(true) is called, and Execute is kept
            // apart so it can be driven without this setup.
            ctx.Initialize(true);

            return Execute(server, force, allSessions);
        }

        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(
            string server,
            bool force,
            bool allSessions)
        {
            return consoleUtilities.WriteCommandResponse(() =>
            {
                // The same resolved name is used to initialise the port and is passed to both Stop
                // and Start, so all three act on one server.
                var castNumber = InternalSettingsService.GetNameOrDefault(server);

                using(var rtsServerPortActivate = rtsServerPortFactory.CreateExport()) {
                    RtsServerPort rtsServerPort = rtsServerPortActivate.Value;
                    rtsServerPort.Initialize(castNumber);
                    // The connection info is taken from the port initialised just above. Its
                    // AsService value is what Start receives later.
                    IConnectionInfo connInfo = rtsServerPort.ConnectionInfo;

                    // Stop's result is not inspected. Unless Stop throws, Start runs next whatever
                    // state the stop left behind.
                    startStopSupport.Stop(common, castNumber, force, allSessions);

                    Simcentralrts.ServerRunReply reply = startStopSupport.Start(common, castNumber, connInfo.AsService);

                    // The export is disposed when this return leaves the using block, after Start
                    // has produced its reply.
                    return Task.FromResult<(string, Simcentralrts.ServerRunStatus)>((reply.ReplyMessage, reply.ReplyStatus));
                }
            });
        }
    }
}
