/*
 * Reports the system status through ISystemStatus, optionally limited to script hosts and APS
 * instances, in a chosen format and to a chosen output. Run stores the settings paths, initializes
 * the context and passes the options to LogStatus inside the response wrapper.
 */
using System.Composition;
using System.Threading.Tasks;
using ConsoleAppFramework;
using RtsTaskCommon;
using SimCentral.Rts.Shared.Container;
using SimCentral.Rts.Shared.Status;
using Simcentralrts;

namespace RtsTool.Commands
{
    public interface IStatusCmd
    {
        [Command("status", "RTS status")]
        Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile,
            [Option(shortName: null, "status on scripthosts and APS instances only")] bool scripthostOnly,
            [Option("f", "indicate format: csv, json or text (default).")] string format,
            [Option("o", "specify file name to output to instead of standard out.")] string output);
    }

    /// <summary>
    /// Prints the version, the service, each configured RTS server and the script hosts of the
    /// running ones.
    /// </summary>
    [Export(typeof(IStatusCmd))]
    [Shared]
    class StatusCmd : IStatusCmd
    {
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        /// <summary>
        /// LogStatus on this object does all the writing; the command itself returns no text.
        /// </summary>
        private readonly ISystemStatus systemStatus;

        [ImportingConstructor]
        public StatusCmd(ContainerSettings containerSettings, CommonContext ctx, ConsoleUtilities consoleUtilities, ISystemStatus systemStatus)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.systemStatus = systemStatus;
        }

        /// <summary>
        /// Unlike most other commands, this one takes no server parameter.
        /// </summary>
        public Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, bool scripthostOnly, string format, string output)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            // Without -f the status is text, as with the empty format the server's console passes.
            return consoleUtilities.WriteCommandResponse(() =>
            {
                systemStatus.LogStatus(scripthostOnly, format ?? string.Empty, output);
                // Whenever LogStatus returns, the response text is empty and the status is Info;
                // output is passed on as given, null when -o is omitted.
                return Task.FromResult((string.Empty, ServerRunStatus.Info));
            });
        }
    }
}
