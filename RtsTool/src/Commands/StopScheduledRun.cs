/*
 * Sends a stop-scheduled-run request for one sequence to the selected RTS server and returns the
 * reply's message and status unchanged. Run stores the settings paths and initializes the context
 * before handing over to Execute, which checks the name, makes one call and closes the channel.
 */
using System.Composition;
using System.Threading.Tasks;
using ConsoleAppFramework;

namespace RtsTool.Commands
{
    public interface IStopScheduledRunCmd
    {
        [Command("stop-sch", "Stop the scheduled run for the given sequence.")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server,
            [Argument(true, "Sequence Name.")] string sequenceName);
    }

    /// <summary>
    /// The server takes the sequence's scheduled run out of its state.
    /// </summary>
    [Export(typeof(IStopScheduledRunCmd))]
    [Shared]
    internal class StopScheduledRunCmd : IStopScheduledRunCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;

        [ImportingConstructor]
        public StopScheduledRunCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }

        public Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server, string sequenceName)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, sequenceName);
        }

        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(string server, string sequenceName)
        {
            return consoleUtilities.WriteCommandResponse(async () =>
            {
                // A null or empty name returns an Error result without contacting the server, so
                // no channel is created for it.
                if (string.IsNullOrEmpty(sequenceName))
                {
                    return ("Required argument missing for command: sequence-name", Simcentralrts.ServerRunStatus.Error);
                }

                // The server value is passed as given, null when --server is omitted. The channel
                // is created outside the try, so it already exists when the finally shuts it down.
                var channel = common.RtsServerChannel(server);
                Simcentralrts.ServerRunReply reply;
                try
                {
                    var client = common.CreateRtsServerSvcClient(channel);
                    // Only the sequence name is sent; unlike start-sch, no schedule name goes with
                    // the request.
                    reply = client.StopScheduledRun(new Simcentralrts.ServerStopScheduledRunRequest { SequenceName = sequenceName });
                }
                finally
                {
                    await channel.ShutdownAsync().ConfigureAwait(false);
                }

                // Reached only when the call has returned; the reply's status is passed through as
                // the command's status.
                return (reply.ReplyMessage, reply.ReplyStatus);
            });
        }
    }
}
