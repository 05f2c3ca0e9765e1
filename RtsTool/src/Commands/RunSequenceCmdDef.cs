/*
 * Runs a named event sequence on an RTS server and shows the server's streamed progress on the
 * console. Run stores the settings file paths, initialises the shared context and calls Execute.
 * Execute checks that one or two positional arguments were given: a sequence name and an optional
 * HH:mm timestamp. It then opens a server streaming RunSequence call. Each streamed update is
 * either a serialized log event, which is replayed through a local Serilog console logger, or a
 * reply message, which is printed in colour by ConsoleUtilities. A cancelled RPC is treated as
 * normal completion. The channel is shut down on every exit path, and a finished or cancelled run
 * returns an empty message with Success.
 */
using ConsoleAppFramework;
using Grpc.Core;
using Serilog;
using System;
using System.Collections.Generic;
using System.Composition;
using System.Threading;
using System.Threading.Tasks;
using SimCentral.Rts.Shared.Logging;
using static Simcentralrts.RtsServerSvc;
using Serilog.Configuration;
using SimCentral.Rts.Shared.Container;
using SimCentral.Rts.Shared.Settings;


namespace RtsTool.Commands
{
    public interface IRunSequenceCmd
    {
        /// <summary>
        /// Run a Sequence for this instance and casts
        /// </summary>
        /// <param name="settingsFile">-c, The full file path to RTS settings file.</param>
        /// <param name="internalSettingsFile">-s, Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. </param>
        /// <param name="server">-n, number (default: no) or fully qualified name speciifying RTS Server</param>
        /// <param name="sequenceAndTimestamp">Sequence Name, HH:mm format</param>
        [Command("run-sequence", "Run a Sequence for this instance and casts")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(
            [Option(shortName: null, description: "Settings file path")] string settingsFile = "",
            [Option("s", "Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. ")] string internalSettingsFile = "",
            [Option(shortName: "n", "number (default: no) or fully qualified name speciifying RTS Server")] string server = "",
            [Argument(true, "Sequence Name, HH:mm format")] IReadOnlyList<string> sequenceAndTimestamp = default);
    }


    [Export(typeof(IRunSequenceCmd))]
    [Shared]
    internal class RunSequenceCmd : IRunSequenceCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly InternalSettingsService internalSettingsService;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;
        private readonly LoggerUtilities loggerUtilities;

        /// <summary>
        /// Reads InternalSettings from the service on each access. Here it only supplies the
        /// console output template for the local logger.
        /// </summary>
        private InternalSettings Internal => internalSettingsService.InternalSettings;

        [ImportingConstructor]
        public RunSequenceCmd(
            SimCentral.Rts.Shared.Container.ContainerSettings containerSettings,
            RtsTaskCommon.CommonContext ctx,
            InternalSettingsService internalSettingsService,
            ConsoleUtilities consoleUtilities,
            RtsTaskCommon.Common common,
            LoggerUtilities loggerUtilities)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.internalSettingsService = internalSettingsService;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
            this.loggerUtilities = loggerUtilities;
        }

        public Task<(string, Simcentralrts.ServerRunStatus)> Run(
            string settingsFile,
            string internalSettingsFile,
            string server,
            IReadOnlyList<string> sequenceAndTimestamp)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, sequenceAndTimestamp);
        }

        /// <summary>
        /// If the stream ends normally or is cancelled, it returns an empty message with Success.
        /// Argument errors return Error.
        /// </summary>
        internal Task<(string replyMessage, Simcentralrts.ServerRunStatus replyStatus)> Execute(
            string server,
            IReadOnlyList<string> sequenceAndTimestamp)
        {
            return consoleUtilities.WriteCommandResponse(async () =>
            {
                string sequenceName = string.Empty;
                string timestamp = string.Empty;
                // A null or empty argument list returns Error before any channel is opened.
                if (sequenceAndTimestamp == null || sequenceAndTimestamp.Count == 0)
                {
                    return (replyMessage: "Required argument missing for command: sequence-and-timestamp", replyStatus: Simcentralrts.ServerRunStatus.Error);
                }
                // For example, ["Seq1"] gives sequence Seq1 with an empty timestamp, and ["Seq1",
                // "14:30"] gives both values. ["a", "b", "c"] returns "Invalid number of
                // arguments".
                if (sequenceAndTimestamp.Count > 2)
                {
                    return (replyMessage: "Invalid number of arguments", replyStatus: Simcentralrts.ServerRunStatus.Error);
                }
                // After the checks above the count is 1 or 2, so this branch is always taken.
                if (sequenceAndTimestamp.Count > 0)
                {
                    sequenceName = sequenceAndTimestamp[0];
                }
                if (sequenceAndTimestamp.Count > 1)
                {
                    timestamp = sequenceAndTimestamp[1];
                }
                var channel = common.RtsServerChannel(server);
                var client = common.CreateRtsServerSvcClient(channel);
                try
                {
                    using AsyncServerStreamingCall<Simcentralrts.ServerRunUpdatesReply> streamingCall = client.RunSequence(new Simcentralrts.ServerRunSequenceRequest
                    {
                        SequenceName = sequenceName,
                        HistTimestamp = timestamp
                    });
                    // The local logger is controlled by the session's LevelSwitch, so replayed
                    // server events are filtered at the same minimum level as this tool's own log.
                    // It writes to the console only while LoggerSession.ShouldLogToConsole holds.
                    // The using declaration disposes it when the try block exits.
                    LoggerConfiguration serverConfig = new LoggerConfiguration()
                       .MinimumLevel.ControlledBy(loggerUtilities.LoggerSession.LevelSwitch)
                       .WriteTo.Conditional(LoggerSession.ShouldLogToConsole, wt =>
                           wt.Console(
                               outputTemplate: Internal.standard_serilog_outputTemplate));
                    using Serilog.Core.Logger localLog = serverConfig.CreateLogger();
                    // The loop ends when the server completes the stream. An update whose oneof
                    // case is neither LogeventUpdate nor ReplyMessage throws
                    // InvalidOperationException. No catch below matches that exception, so it
                    // propagates after the finally block has shut down the channel.
                    while (await streamingCall.ResponseStream.MoveNext(CancellationToken.None).ConfigureAwait(false))
                    {
                        Simcentralrts.ServerRunUpdatesReply serverRunReply = streamingCall.ResponseStream.Current;
                        if (serverRunReply.LogUpdateOneofCase == Simcentralrts.ServerRunUpdatesReply.LogUpdateOneofOneofCase.LogeventUpdate)
                        {
                            ConsoleWriteWriteLogEvent(localLog, serverRunReply);
                        }
                        else if (serverRunReply.LogUpdateOneofCase == Simcentralrts.ServerRunUpdatesReply.LogUpdateOneofOneofCase.ReplyMessage)
                        {
                            // The server's ReplyStatus only picks the colour of this line. It does
                            // not change the status this command returns.
                            consoleUtilities.ColorWriteLine(serverRunReply.ReplyMessage, serverRunReply.ReplyStatus);
                        }
                        else
                        {
                            throw new InvalidOperationException("Invalid state");
                        }
                    }
                }
                catch (AggregateException aggEx)
                {
                    // The aggregate is unwrapped and its inner exception rethrown with its
                    // original stack trace. This lets the Cancelled filter below match an
                    // RpcException that arrived wrapped. Any other inner exception leaves this
                    // handler unchanged.
                    try
                    {
                        if (aggEx.InnerException != null)
                        {
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aggEx.InnerException).Throw();
                        }
                        else
                        {
                            // With no inner exception the aggregate itself is rethrown. It cannot
                            // match the RpcException filter, so it propagates.
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(aggEx).Throw();
                        }
                    }
                    catch (RpcException rpcEx) when (rpcEx.StatusCode == StatusCode.Cancelled)
                    {
                        // ignore cancelled
                    }
                }
                catch (RpcException rpcEx) when (rpcEx.StatusCode == StatusCode.Cancelled)
                {
                    // ignore cancelled
                }
                finally
                {
                    // This runs on normal completion, on a swallowed cancellation and when an
                    // exception escapes, so the channel is shut down in all three cases.
                    await channel.ShutdownAsync().ConfigureAwait(false);
                }
                // A cancelled stream reaches this line too, so Success means only that no other
                // error escaped.
                return (replyMessage: string.Empty, replyStatus: Simcentralrts.ServerRunStatus.Success);
            });
        }

        private static void ConsoleWriteWriteLogEvent(Serilog.Core.Logger localLog, Simcentralrts.ServerRunUpdatesReply serverRunReply)
        {
            // One LogeventUpdate payload can decode into several events, and each is written in
            // turn. Each event gets an extra LocalTimestamp property holding its timestamp
            // converted to local time. The false argument stores that value without destructuring
            // it.
            foreach (Serilog.Events.LogEvent rLogEvent in RtsTaskCommon.Common.DeserializeLogEvent(serverRunReply.LogeventUpdate))
            {
                localLog
                      .ForContext("LocalTimestamp", rLogEvent.Timestamp.LocalDateTime, false)
                      .Write(rLogEvent);
            }
        }
    }
}
