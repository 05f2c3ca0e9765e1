/*
 * Stops either the local RTS server or one server-side instance, depending on whether an instance
 * name was given. Run stores the settings paths and initializes the context. Execute then either
 * calls StartStopSupport.Stop directly, with no channel, or opens a channel to the named server,
 * requests StopInstance and shuts the channel down.
 */
using System.Composition;
using System.Threading.Tasks;
using ConsoleAppFramework;
using SimCentral.Rts.Shared.Settings;

namespace RtsTool.Commands
{
    public interface IStopCmd
    {
        [Command("stop", "Stop the RTS server or a specific scripthost / APS instance")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server,
            [Option("f", "Force stop all RTS and Melnovo Process Simulation server processes.")] bool force,
            [Option(shortName: null, "Stop the processes in all sessions on the computer.")] bool allSessions,
            [Option("i", "Only stop the specified APS instance/scripthost.  Use '*' to stop all APS instances")] string instanceName);
    }

    /// <summary>
    /// Without an instance name the server itself is stopped; with one the server stops that
    /// instance's script host (and with it the APS server it launched).
    /// </summary>
    [Export(typeof(IStopCmd))]
    [Shared]
    internal class StopCmd : IStopCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly StartStopSupport startStopSupport;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;

        [ImportingConstructor]
        public StopCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, StartStopSupport startStopSupport, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.startStopSupport = startStopSupport;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }

        public Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server, bool force, bool allSessions, string instanceName)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, force, allSessions, instanceName);
        }

        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(string server, bool force, bool allSessions, string instanceName)
        {
            return consoleUtilities.WriteCommandResponse(async () =>
            {
                // Both null and the empty string take this branch. force and allSessions are used
                // only here; the instance branch below ignores them.
                if (string.IsNullOrEmpty(instanceName))
                {
                    // The server option goes through InternalSettingsService.GetNameOrDefault
                    // before Stop, and the reply's message and status are returned unchanged.
                    Simcentralrts.ServerRunReply stopReply = startStopSupport.Stop(common, InternalSettingsService.GetNameOrDefault(server), force, allSessions);
                    return (stopReply.ReplyMessage, stopReply.ReplyStatus);
                }

                var channel = common.RtsServerChannel(server);
                Simcentralrts.ServerInstanceReply reply;
                try
                {
                    var client = common.CreateRtsServerSvcClient(channel);
                    // The name is sent to the server as typed, including "*", which the option
                    // text describes as all APS instances.
                    reply = client.StopInstance(new Simcentralrts.ServerApsStopRequest { InstanceName = instanceName });
                }
                finally
                {
                    // This is in finally, so the channel is closed even when the call throws.
                    await channel.ShutdownAsync().ConfigureAwait(false);
                }

                // A failed instance stop is reported as Warn, not Error: a reply with Succeeded
                // false and message m gives (m, Warn).
                return (reply.ReplyMessage, reply.Succeeded ? Simcentralrts.ServerRunStatus.Success : Simcentralrts.ServerRunStatus.Warn);
            });
        }
    }
}
