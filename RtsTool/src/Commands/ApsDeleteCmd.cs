/*
 * Deletes a named instance on the RTS server and reports the server's answer. Run stores both
 * settings file paths, initializes the shared context with the log client and then calls Execute.
 * Execute opens a server channel through Common, builds a client on it and sends one delete
 * request, then passes the reply and status to WriteCommandResponse.
 */
using System.Composition;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using SimCentral.Rts.Shared.Container;
using RtsTaskCommon;
using Simcentralrts;

namespace RtsTool.Commands
{
    /// <summary>
    /// Exported as a shared part, so the composition container hands out one instance for every
    /// import of IApsDeleteCmd.
    /// </summary>
    [Export(typeof(IApsDeleteCmd))]
    [Shared]
    class ApsDeleteCmd : IApsDeleteCmd
    {
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly Common common;

        [ImportingConstructor]
        public ApsDeleteCmd(ContainerSettings containerSettings, CommonContext ctx, ConsoleUtilities consoleUtilities, Common common)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }

        /// <summary>
        /// Execute is internal and skips this setup, so it relies on the paths and the context
        /// having been prepared already.
        /// </summary>
        public Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server, string instanceName)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(startLogClient: true);

            return Execute(server, instanceName);
        }

        /// <summary>
        /// The command reports the server's reply message and maps the Succeeded flag to Success
        /// or Error. The channel is not shut down here.
        /// </summary>
        internal Task<(string Response, ServerRunStatus ServerRunStatus)> Execute(string server, string instanceName) => consoleUtilities.WriteCommandResponse(
                () =>
                {
                    var windowsChannel = common.RtsServerChannel(server);
                    Simcentralrts.RtsServerSvc.RtsServerSvcClient windowsClient = common.CreateRtsServerSvcClient(windowsChannel);

                    // The call is synchronous, so its result is wrapped with Task.FromResult to
                    // fit the delegate's Task return type.
                    var response = windowsClient.DeleteInstance(new ServerApsDeleteRequest() { InstanceName = instanceName });

                    return Task.FromResult((response.ReplyMessage, response.Succeeded ? ServerRunStatus.Success : ServerRunStatus.Error));
                });
    }
}
