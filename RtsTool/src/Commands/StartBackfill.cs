/*
 * Implements the start-backfill command. Run stores the settings-file paths and initialises the
 * shared context, then calls Execute. Execute checks that it was given one or two arguments and
 * opens a channel to the server. It then calls StartBackfillRun with the sequence name and an
 * optional timestamp, and shuts the channel down whether the call succeeds or not. The reply's
 * message and status become the result written by ConsoleUtilities.
 */
using System.Collections.Generic;
using System.Composition;
using System.Threading.Tasks;
using ConsoleAppFramework;

namespace RtsTool.Commands
{
    /// <summary>
    /// Takes the sequence name and an optional timestamp name; without one the sequence's default
    /// range is used.
    /// </summary>
    public interface IStartBackfillRunCmd
    {
        [Command("start-backfill", "Start Backfill Run.")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server,
            [Argument(true, "Sequence Name and timestamp")] IReadOnlyList<string> sequenceAndTimestamp);
    }

    [Export(typeof(IStartBackfillRunCmd))]
    [Shared]
    internal class StartBackfillRunCmd : IStartBackfillRunCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;

        [ImportingConstructor]
        public StartBackfillRunCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }

        public Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server, IReadOnlyList<string> sequenceAndTimestamp)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, sequenceAndTimestamp);
        }

        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(string server, IReadOnlyList<string> sequenceAndTimestamp)
        {
            return consoleUtilities.WriteCommandResponse(async () =>
            {
                // Both checks run before a channel exists, so bad input never reaches the server.
                // With zero arguments the command reports a missing argument, and with three or
                // more it reports an invalid count. ["Seq1"] and ["Seq1", "T"] both pass.
                if (sequenceAndTimestamp == null || sequenceAndTimestamp.Count == 0)
                {
                    return ("Required argument missing for command: sequence-and-timestamp", Simcentralrts.ServerRunStatus.Error);
                }
                if (sequenceAndTimestamp.Count > 2)
                {
                    return ("Invalid number of arguments", Simcentralrts.ServerRunStatus.Error);
                }

                // The channel is created outside the try block, so there is nothing to shut down
                // if creating it throws. Once it exists, the finally block shuts it down even if
                // the client or the call throws.
                var channel = common.RtsServerChannel(server);
                Simcentralrts.ServerRunReply reply;
                try
                {
                    var client = common.CreateRtsServerSvcClient(channel);
                    // This is a blocking call. With one argument, ["Seq1"] is sent as SequenceName
                    // "Seq1" and HistTimestamp "", an empty string rather than null.
                    reply = client.StartBackfillRun(new Simcentralrts.ServerRunSequenceRequest
                    {
                        SequenceName = sequenceAndTimestamp[0],
                        HistTimestamp = sequenceAndTimestamp.Count > 1 ? sequenceAndTimestamp[1] : string.Empty,
                    });
                }
                finally
                {
                    // ConfigureAwait(false) lets the rest of the lambda run without returning to
                    // any captured synchronisation context.
                    await channel.ShutdownAsync().ConfigureAwait(false);
                }

                // This line is reached only when the call returned, so reply is always set here.
                // If the call threw, the exception propagates once the channel has been shut down.
                return (reply.ReplyMessage, reply.ReplyStatus);
            });
        }
    }
}
