using ConsoleAppFramework;
using Google.Protobuf.WellKnownTypes;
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
    /// Same request type and range handling as logdb-export, but it calls LogDbPurge. The filepath
    /// option is still sent, whether or not the server uses it.
    /// </summary>
    public interface ILogDbPurgeCmd
    {
        /// <summary>
        /// Purge all data from tables.
        /// </summary>
        /// <param name="internalSettingsFile">-s, Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. </param>
        /// <param name="server">-n, number (default: no) or fully qualified name speciifying RTS Server</param>
        /// <param name="filepathServer">-f, Full path to directory where database csv files are imported.</param>
        /// <param name="fromDate">--from, from date used to define the oldest data stored in the database to be deleted (default: 1900-01-01)</param>
        /// <param name="toDate">--to, to date used to define the paramater that defines the most recent data stored in the database to be deleted (default: 2100-01-01)</param>
        [Command("logdb-purge", "Purge all data from tables.")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(
            [Option(shortName: null, description: "Settings file path")] string settingsFile = "",
            [Option("s", "Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. ")] string internalSettingsFile = "",
            [Option(shortName: "n", "number (default: no) or fully qualified name speciifying RTS Server")] string server = "",
            [Option(shortName: "f", "Full path to directory where database csv files are imported.")] string filepathServer = "",
            [Option(shortName: null, "from date used to define the oldest data stored in the database to be deleted (default: 1900-01-01)")] DateTimeOffset fromDate = default,
            [Option(shortName: null, "to date used to define the paramater that defines the most recent data stored in the database to be deleted (default: 2100-01-01)")] DateTimeOffset toDate = default);
    }


    /// <summary>
    /// Shared export. Settings paths are set on the shared ContainerSettings before the context is
    /// initialised.
    /// </summary>
    [Export(typeof(ILogDbPurgeCmd))]
    [Shared]
    internal class LogDbPurgeCmd : ILogDbPurgeCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;
        private readonly LoggerUtilities loggerUtilities;
        private ILogger Log => loggerUtilities.LoggerSession.Log;

        [ImportingConstructor]
        public LogDbPurgeCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common, LoggerUtilities loggerUtilities)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// The order matters: ctx.Initialize(true) reads the two paths assigned just above it.
        /// </summary>
        public Task<(string, Simcentralrts.ServerRunStatus)> Run(
            string settingsFile,
            string internalSettingsFile,
            string server,
            string filepathServer,
            DateTimeOffset fromDate,
            DateTimeOffset toDate)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, filepathServer, fromDate, toDate);
        }

        /// <summary>
        /// An omitted --from or --to arrives as default(DateTimeOffset), which is year 0001 UTC.
        /// Timestamp.FromDateTimeOffset accepts that, so it is sent as is.
        /// </summary>
        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(
            string server,
            string filepathServer,
            DateTimeOffset fromDate,
            DateTimeOffset toDate)
        {
            return consoleUtilities.WriteCommandResponse(() =>
            {
                Log.Information("Log Db Purge");

                // Rts Server
                _ = common.RtsServerChannel(server);

                // Rts WebUI
                var rtsWebUiChannel = common.RtsWebUiChannel(server);
                // A missing WebUI channel gives an empty message and Error, and nothing is purged.
                if (rtsWebUiChannel == null)
                {
                    Log.Warning("Could not establish connection to RTS WebUI");
                    return Task.FromResult<(string, Simcentralrts.ServerRunStatus)>((string.Empty, Simcentralrts.ServerRunStatus.Error));
                }

                var client = common.CreateRtsWebUISvcClient(rtsWebUiChannel);
                using AsyncServerStreamingCall<Simcentralrts.TextResult> callTextResult = client.LogDbPurge(new Simcentralrts.LogDbWithFromToRequest
                {
                    Filepath = filepathServer,
                    FromDate = Timestamp.FromDateTimeOffset(fromDate),
                    ToDate = Timestamp.FromDateTimeOffset(toDate),
                });
                // Blocking reads wrap stream errors in AggregateException. The loop ends only on
                // ResultError, on ResultCompleted, or when the stream closes.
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
                // The stream closed before a ResultError or ResultCompleted reply arrived.
                throw new InvalidOperationException("client response failure");
            });
        }
    }
}
