/*
 * Uninstalls the RTS service through ServiceSupport and turns its boolean result into a message
 * and status. Run stores the settings paths and initializes the context, then Execute makes the
 * single call inside the response wrapper.
 */
using System.Composition;
using System.Threading.Tasks;
using ConsoleAppFramework;
using RtsTaskCommon;
using SimCentral.Rts.Shared.Container;
using Simcentralrts;

namespace RtsTool.Commands
{
    public interface IUninstallServiceCmd
    {
        [Command("uninstall-service", "Uninstall RTS service.")]
        Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile);
    }

    /// <summary>
    /// Stops the RTS service when it runs and uninstalls it.
    /// </summary>
    [Export(typeof(IUninstallServiceCmd))]
    [Shared]
    class UninstallServiceCmd : IUninstallServiceCmd
    {
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        /// <summary>
        /// UninstallMelnovoRtsService receives the context that Run initialized.
        /// </summary>
        private readonly ServiceSupport serviceSupport;

        [ImportingConstructor]
        public UninstallServiceCmd(ContainerSettings containerSettings, CommonContext ctx, ConsoleUtilities consoleUtilities, ServiceSupport serviceSupport)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.serviceSupport = serviceSupport;
        }

        public Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute();
        }

        /// <summary>
        /// No server or channel is involved. True gives ("Service uninstalled", Success); false
        /// gives an empty message with Error, so the command adds no text of its own for the
        /// failure.
        /// </summary>
        internal Task<(string Response, ServerRunStatus ServerRunStatus)> Execute() => consoleUtilities.WriteCommandResponse(
                () => Task.FromResult(serviceSupport.UninstallMelnovoRtsService(ctx)
                    ? ("Service uninstalled", ServerRunStatus.Success)
                    : (string.Empty, ServerRunStatus.Error)));
    }
}
