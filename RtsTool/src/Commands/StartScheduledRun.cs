/*
 * Asks an RTS server to start a sequence's scheduled run and returns the server's message and
 * status. Run points the container settings at the given settings files and initializes the
 * context. Execute then checks the one or two positional values, opens a channel to the named
 * server, makes one StartScheduledRun call and shuts the channel down before returning the reply.
 */
using System.Collections.Generic;
using System.Composition;
using System.Threading.Tasks;
using ConsoleAppFramework;

namespace RtsTool.Commands
{
    /// <summary>
    /// Takes the sequence name and an optional schedule name; without one the sequence's default
    /// schedule is used.
    /// </summary>
    public interface IStartScheduledRunCmd
    {
        [Command("start-sch", "Start the scheduled run for the given sequence.")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server,
            [Argument(true, "Sequence Name and schedule")] IReadOnlyList<string> sequenceAndSchedule);
    }

    /// <summary>
    /// Exported under the interface as one shared instance per composition context, which Program's
    /// importing constructor then receives.
    /// </summary>
    [Export(typeof(IStartScheduledRunCmd))]
    [Shared]
    internal class StartScheduledRunCmd : IStartScheduledRunCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;

        [ImportingConstructor]
        public StartScheduledRunCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }

        public Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server, IReadOnlyList<string> sequenceAndSchedule)
        {
            // Both paths are null when the global options are omitted; they are stored as given
            // before ctx.Initialize(true) is called.
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, sequenceAndSchedule);
        }

        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(string server, IReadOnlyList<string> sequenceAndSchedule)
        {
            return consoleUtilities.WriteCommandResponse(async () =>
            {
                // The checks run inside the wrapped lambda, so a bad count comes back as an Error
                // result rather than an exception; a null list and an empty one give the same
                // message.
                if (sequenceAndSchedule == null || sequenceAndSchedule.Count == 0)
                {
                    return ("Required argument missing for command: sequence-and-schedule", Simcentralrts.ServerRunStatus.Error);
                }
                if (sequenceAndSchedule.Count > 2)
                {
                    return ("Invalid number of arguments", Simcentralrts.ServerRunStatus.Error);
                }

                var channel = common.RtsServerChannel(server);
                Simcentralrts.ServerRunReply reply;
                try
                {
                    var client = common.CreateRtsServerSvcClient(channel);
                    // The call is not awaited and returns the reply directly. With
                    // ["onlinesample", "Every1Minute"] the request carries both names; with
                    // ["onlinesample"] SchRunName is sent as the empty string.
                    reply = client.StartScheduledRun(new Simcentralrts.ServerStartScheduledRunRequest
                    {
                        SequenceName = sequenceAndSchedule[0],
                        SchRunName = sequenceAndSchedule.Count > 1 ? sequenceAndSchedule[1] : string.Empty,
                    });
                }
                finally
                {
                    // This runs in finally, so the channel is shut down even when creating the
                    // client or making the call throws; the exception still leaves the lambda
                    // afterwards.
                    await channel.ShutdownAsync().ConfigureAwait(false);
                }

                return (reply.ReplyMessage, reply.ReplyStatus);
            });
        }
    }
}
