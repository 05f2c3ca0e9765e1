using ConsoleAppFramework;
using Grpc.Core;
using SimCentral.Rts.Shared.Settings;
using System;
using System.Composition;
using System.Threading.Tasks;
using static Simcentralrts.RtsServerSvc;

namespace RtsTool.Commands
{
    /// <summary>
    /// The sequence name is a positional argument. An empty name is rejected in Execute before any
    /// connection is made.
    /// </summary>
    public interface IResetBackfillRunCmd
    {
        /// <summary>
        /// Reset Backfill Run.
        /// </summary>
        /// <param name="internalSettingsFile">-s, Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. </param>
        /// <param name="server">-n, number (default: no) or fully qualified name speciifying RTS Server</param>
        /// <param name="sequenceName">Sequence Name. The name of the event sequence to be executed.</param>
        [Command("reset-backfill", "Reset Backfill Run.")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(
            [Option(shortName: null, description: "Settings file path")] string settingsFile = "",
            [Option("s", "Internal settings file path. If not defined, use default path. Used to locate settings file for RTS service DLL. If using this option, the '--settings-file' option must be defined as well. ")] string internalSettingsFile = "",
            [Option(shortName: "n", "number (default: no) or fully qualified name speciifying RTS Server")] string server = "",
            [Argument(true, "Sequence Name. The name of the event sequence to be executed.")] string sequenceName = "");
    }


    /// <summary>
    /// Shared export. Unlike the log-database commands, it talks to the server service directly and
    /// not through WebUI.
    /// </summary>
    [Export(typeof(IResetBackfillRunCmd))]
    [Shared]
    internal class ResetBackfillRunCmd : IResetBackfillRunCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;

        [ImportingConstructor]
        public ResetBackfillRunCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }

        /// <summary>
        /// The settings paths must be set before ctx.Initialize(true).
        /// </summary>
        public Task<(string, Simcentralrts.ServerRunStatus)> Run(
            string settingsFile,
            string internalSettingsFile,
            string server,
            string sequenceName)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, sequenceName);
        }

        /// <summary>
        /// Returns the server's own message and status. A missing sequence name returns Error without
        /// contacting the server.
        /// </summary>
        internal Task<(string replyMessage, Simcentralrts.ServerRunStatus replyStatus)> Execute(
            string server, 
            string sequenceName)
        {
            return consoleUtilities.WriteCommandResponse(async () =>
            {
                // Both null and "" count as missing, because the argument defaults to "".
                if (string.IsNullOrEmpty(sequenceName))
                {
                    return (replyMessage: "Required argument missing for command: sequence-name", replyStatus: Simcentralrts.ServerRunStatus.Error);
                }

                var channel = common.RtsServerChannel(server);
                Simcentralrts.ServerRunReply reply;
                try
                {
                    var client = common.CreateRtsServerSvcClient(channel);
                    reply = client.ResetSequence(new Simcentralrts.ServerRunSequenceRequest()
                    {
                        SequenceName = sequenceName,
                    });
                }
                finally
                {
                    // The channel is shut down after the reply arrives, or after ResetSequence throws.
                    await channel.ShutdownAsync().ConfigureAwait(false);
                }

                return (reply.ReplyMessage, reply.ReplyStatus);
            });
        }
    }
}
