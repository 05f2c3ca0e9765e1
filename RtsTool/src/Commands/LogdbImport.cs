using ConsoleAppFramework;
using Grpc.Core;
using Serilog;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using System;
using System.Composition;
using System.Threading;
using System.Threading.Tasks;
using static Simcentralrts.RtsWebUISvc;

namespace RtsTool.Commands
{
    /// <summary>
    /// Each method parameter becomes a command-line option. The attribute short names, such as -s,
    /// -n and -f, are what users type, so renaming a parameter changes only the long option name.
    /// </summary>
    public interface ILogDbImportCmd
    {
        /// <summary>
        /// Import all *.csv files into database.
        /// </summary>
        /// <param name="internalSettingsFile">-s, Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. </param>
        /// <param name="server">-n, number (default: no) or fully qualified name speciifying RTS Server</param>
        /// <param name="filepathServer">-f, Full path to directory where database csv files are imported.</param>
        [Command("logdb-import", "Import csv files")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(
            [Option(shortName: null, description: "Settings file path")] string settingsFile = "",
            [Option("s", "Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. ")] string internalSettingsFile = "",
            [Option(shortName: "n", "number (default: no) or fully qualified name speciifying RTS Server")] string server = "",
            [Option(shortName: "f", "Full path to directory where database csv files are imported.")] string filepathServer = "");
    }


    /// <summary>
    /// Exported as a shared part, so a single instance serves the whole composition. Run writes
    /// settings paths into the shared ContainerSettings before initialising the context.
    /// </summary>
    [Export(typeof(ILogDbImportCmd))]
    [Shared]
    internal class LogDbImportCmd : ILogDbImportCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;
        private readonly LoggerUtilities loggerUtilities;
        private ILogger Log => loggerUtilities.LoggerSession.Log;

        [ImportingConstructor]
        public LogDbImportCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common, LoggerUtilities loggerUtilities)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// The settings paths must be set on containerSettings before ctx.Initialize(true), because
        /// initialisation reads them. Swapping these steps would initialise from the previous or
        /// default paths.
        /// </summary>
        public Task<(string, Simcentralrts.ServerRunStatus)> Run(
            string settingsFile,
            string internalSettingsFile,
            string server,
            string filepathServer)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, filepathServer);
        }

        /// <summary>
        /// Split from Run so the request can be driven without touching settings or context
        /// initialisation. It returns Info only when the server sends ResultCompleted. On ResultError or a
        /// missing WebUI channel it returns Error.
        /// </summary>
        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(
            string server,
            string filepathServer)
        {
            return consoleUtilities.WriteCommandResponse(() =>
            {
                Log.Information("Log Db Import");

                // Rts Server
                _ = common.RtsServerChannel(server);

                // Rts WebUI
                var rtsWebUiChannel = common.RtsWebUiChannel(server);
                // If no WebUI channel can be built, the command stops here with an empty message
                // and status Error instead of throwing.
                if (rtsWebUiChannel == null)
                {
                    Log.Warning("Could not establish connection to RTS WebUI");
                    return Task.FromResult<(string, Simcentralrts.ServerRunStatus)>((string.Empty, Simcentralrts.ServerRunStatus.Error));
                }

                var client = common.CreateRtsWebUISvcClient(rtsWebUiChannel);
                using AsyncServerStreamingCall<Simcentralrts.TextResult> callTextResult = client.LogDbImport(
                    new Simcentralrts.Filepath { Filepath_ = filepathServer });
                // MoveNext is awaited by blocking on .Result, so a stream error comes out wrapped
                // in an AggregateException. Messages that are neither ResultError nor ResultCompleted are
                // only reported, and the loop keeps reading.
                while (callTextResult.ResponseStream.MoveNext(CancellationToken.None).Result)
                {
                    var r = callTextResult.ResponseStream.Current;
                    consoleUtilities.ReportTextResult(r);
                    if (r.ReplyStatus == Simcentralrts.ResultType.ResultError)
                    {
                        // unexpected
                        return Task.FromResult((r.ReplyMessage, Simcentralrts.ServerRunStatus.Error));
                    }
                    if (Simcentralrts.ResultType.ResultCompleted == r.ReplyStatus)
                    {
                        // we are done
                        return Task.FromResult((r.ReplyMessage, Simcentralrts.ServerRunStatus.Info));
                    }

                    // received OK, in progress, loop to wait for complete
                }
                // The server closed the stream without ever sending ResultError or ResultCompleted, so there
                // is no result to return.
                throw new InvalidOperationException("client response failure");
            });
        }
    }
}
