using ConsoleAppFramework;
using Google.Protobuf.WellKnownTypes;
using Serilog;
using SimCentral.Rts.Shared.Logging;
using System;
using System.Composition;
using System.Threading.Tasks;
using static Simcentralrts.RtsWebUISvc;

namespace RtsTool.Commands
{
    /// <summary>
    /// Checks reachability of the WebUI service. The result shows up in the log, not in the
    /// returned message.
    /// </summary>
    public interface IPingCmd
    {
        /// <summary>
        /// Ping the RTS server.
        /// </summary>
        /// <param name="internalSettingsFile">-s, Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. </param>
        /// <param name="server">-n, number (default: no) or fully qualified name speciifying RTS Server</param>
        [Command("ping", "Ping the RTS server.")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(
            [Option(shortName: null, description: "Settings file path")] string settingsFile = "",
            [Option("s", "Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. ")] string internalSettingsFile = "",
            [Option("n", "number (default: no) or fully qualified name speciifying RTS Server")] string server = "");
    }


    /// <summary>
    /// Shared export. Run must set the settings paths before it initialises the context.
    /// </summary>
    [Export(typeof(IPingCmd))]
    [Shared]
    internal class PingCmd : IPingCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;
        private readonly LoggerUtilities loggerUtilities;
        private ILogger Log => loggerUtilities.LoggerSession.Log;

        [ImportingConstructor]
        public PingCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common, LoggerUtilities loggerUtilities)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// The settings paths are assigned before ctx.Initialize(true) because initialisation reads
        /// them.
        /// </summary>
        public Task<(string, Simcentralrts.ServerRunStatus)> Run(
            string settingsFile,
            string internalSettingsFile,
            string server)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server);
        }

        /// <summary>
        /// A successful reply always returns an empty message with Info. A missing channel gives Error,
        /// and an RPC failure propagates from the unary call.
        /// </summary>
        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(
            string server)
        {
            return consoleUtilities.WriteCommandResponse(() =>
            {
                Log.Information("Ping");

                // Rts Server
                _ = common.RtsServerChannel(server);

                // Rts WebUI
                var rtsWebUiChannel = common.RtsWebUiChannel(server);
                // If the WebUI channel cannot be created, the command returns Error without sending a
                // ping.
                if (rtsWebUiChannel == null)
                {
                    Log.Warning("Could not establish connection to RTS WebUI");
                    return Task.FromResult<(string, Simcentralrts.ServerRunStatus)>((string.Empty, Simcentralrts.ServerRunStatus.Error));
                }

                var client = common.CreateRtsWebUISvcClient(rtsWebUiChannel);
                // Sends the local UTC time. The reply's Time is logged as it was returned, and no
                // round trip or clock offset is computed.
                var rep = client.Ping(new Simcentralrts.PingRequest { Time = Timestamp.FromDateTimeOffset(DateTimeOffset.UtcNow) });
                var time = rep.Time.ToDateTimeOffset();
                Log.Information("Time returned from the server: {0}", time);
                return Task.FromResult<(string, Simcentralrts.ServerRunStatus)>((string.Empty, Simcentralrts.ServerRunStatus.Info));
            });
        }
    }
}
