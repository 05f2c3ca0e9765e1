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
    /// Same command shape as logdb-import, plus a date range. Both dates are sent to the server as
    /// protobuf Timestamps.
    /// </summary>
    public interface ILogDbExportCmd
    {
        /// <summary>
        /// Export all tables into csv and delete data from all tables.
        /// </summary>
        /// <param name="internalSettingsFile">-s, Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. </param>
        /// <param name="server">-n, number (default: no) or fully qualified name speciifying RTS Server</param>
        /// <param name="filepathServer">-f, Full path to directory where database csv files are written.</param>
        /// <param name="fromDate">--from, from date used to define the oldest data stored in the database to be deleted (default: 1900-01-01)</param>
        /// <param name="toDate">--to, to date used to define the paramater that defines the most recent data stored in the database to be deleted (default: 2100-01-01)</param>
        [Command("logdb-export", "Export and delete csv files")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(
            [Option(shortName: null, description: "Settings file path")] string settingsFile = "",
            [Option("s", "Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. ")] string internalSettingsFile = "",
            [Option(shortName: "n", "number (default: no) or fully qualified name speciifying RTS Server")] string server = "",
            [Option(shortName: "f", "Full path to directory where database csv files are written.")] string filepathServer = "",
            [Option(shortName: null, "from date used to define the oldest data stored in the database to be deleted (default: 1900-01-01)")] DateTimeOffset fromDate = default,
            [Option(shortName: null, "to date used to define the paramater that defines the most recent data stored in the database to be deleted (default: 2100-01-01)")] DateTimeOffset toDate = default);
    }


    /// <summary>
    /// Shared export. Run sets the settings paths on the shared ContainerSettings and then
    /// initialises the context, in that order.
    /// </summary>
    [Export(typeof(ILogDbExportCmd))]
    [Shared]
    internal class LogDbExportCmd : ILogDbExportCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;
        private readonly LoggerUtilities loggerUtilities;
        private ILogger Log => loggerUtilities.LoggerSession.Log;

        [ImportingConstructor]
        public LogDbExportCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common, LoggerUtilities loggerUtilities)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// The settings paths must be assigned before ctx.Initialize(true), which reads them.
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
        /// fromDate and toDate go unchanged to the server. When an option is omitted, its value is
        /// default(DateTimeOffset), which is 0001-01-01 00:00 +00:00, and that is the Timestamp
        /// sent.
        /// </summary>
        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(
            string server,
            string filepathServer,
            DateTimeOffset fromDate,
            DateTimeOffset toDate)
        {
            return consoleUtilities.WriteCommandResponse(() =>
            {
                Log.Information("Log Db Export");

                // Rts Server
                _ = common.RtsServerChannel(server);

                // Rts WebUI
                var rtsWebUiChannel = common.RtsWebUiChannel(server);
                // With no WebUI channel the command returns an empty message and Error without
                // sending any request.
                if (rtsWebUiChannel == null)
                {
                    Log.Warning("Could not establish connection to RTS WebUI");
                    return Task.FromResult<(string, Simcentralrts.ServerRunStatus)>((string.Empty, Simcentralrts.ServerRunStatus.Error));
                }

                var client = common.CreateRtsWebUISvcClient(rtsWebUiChannel);
                using AsyncServerStreamingCall<Simcentralrts.TextResult> callTextResult = client.LogDbExport(new Simcentralrts.LogDbWithFromToRequest
                {
                    Filepath = filepathServer,
                    FromDate = Timestamp.FromDateTimeOffset(fromDate),
                    ToDate = Timestamp.FromDateTimeOffset(toDate),
                });
                // Blocking on .Result makes any stream fault surface as an AggregateException.
                // Only ResultError or ResultCompleted ends the loop with a result; every other status is just
                // reported.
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
                // Reached only when the stream ends without a ResultError or ResultCompleted message.
                throw new InvalidOperationException("client response failure");
            });
        }
    }
}
