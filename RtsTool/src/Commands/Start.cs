/*
 * Run stores the two settings-file paths in the shared ContainerSettings and calls
 * ctx.Initialize(true). It then hands over to Execute, which leaves the settings alone. Execute
 * asks StartStopSupport to start the server, either as a process or as a service. The reply's
 * message and status are passed through ConsoleUtilities.WriteCommandResponse.
 */
using System.Composition;
using System.Threading.Tasks;
using ConsoleAppFramework;
using SimCentral.Rts.Shared.Settings;

namespace RtsTool.Commands
{
    public interface IStartCmd
    {
        [Command("start", "Start the RTS server.")]
        Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server,
            [Option(shortName: null, "As service starts RTS as a service.")] bool asService);
    }

    /// <summary>
    /// Starts the server as a process of this user, or the installed RTS service, which needs
    /// Windows.
    /// </summary>
    [Export(typeof(IStartCmd))]
    [Shared]
    internal class StartCmd : IStartCmd
    {
        private readonly SimCentral.Rts.Shared.Container.ContainerSettings containerSettings;
        private readonly RtsTaskCommon.CommonContext ctx;
        private readonly StartStopSupport startStopSupport;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly RtsTaskCommon.Common common;

        [ImportingConstructor]
        public StartCmd(SimCentral.Rts.Shared.Container.ContainerSettings containerSettings, RtsTaskCommon.CommonContext ctx, StartStopSupport startStopSupport, ConsoleUtilities consoleUtilities, RtsTaskCommon.Common common)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.startStopSupport = startStopSupport;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }

        public Task<(string, Simcentralrts.ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server, bool asService)
        {
            // Both paths are stored as given, including null; nothing here checks that the files
            // exist.
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, asService);
        }

        internal Task<(string, Simcentralrts.ServerRunStatus)> Execute(string server, bool asService)
        {
            return consoleUtilities.WriteCommandResponse(() =>
            {
                // This check runs before anything is started. On a system without service support,
                // a service start returns an Error status with a message instead of trying to
                // start and failing.
                if (asService && !RtsTaskCommon.ServiceSupport.IsSupported)
                {
                    return Task.FromResult(("Starting the RTS server as a service needs Windows services, which this system does not have.", Simcentralrts.ServerRunStatus.Error));
                }

                // The server argument goes through InternalSettingsService.GetNameOrDefault before
                // use. Start runs synchronously, so its reply is wrapped in a completed task with
                // its message and status unchanged.
                Simcentralrts.ServerRunReply reply = startStopSupport.Start(common, InternalSettingsService.GetNameOrDefault(server), asService);
                return Task.FromResult((reply.ReplyMessage, reply.ReplyStatus));
            });
        }
    }
}
