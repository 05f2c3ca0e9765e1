/*
 * Fetches the list of instance names from the RTS server and prints it to the console. Run stores
 * the settings file paths, initializes the shared context with the log client and calls Execute.
 * Execute opens a channel through Common and requests the list with an empty message. It prints a
 * heading, a blank line and one name per line, then shuts the channel down. The command itself
 * returns an empty response with Info status, since the output has already been printed.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using SimCentral.Rts.Shared.Container;
using RtsTaskCommon;
using Simcentralrts;

namespace RtsTool.Commands
{
    /// <summary>
    /// Shared export: one instance serves every import of IApsListCmd.
    /// </summary>
    [Export(typeof(IApsListCmd))]
    [Shared]
    class ApsListCmd : IApsListCmd
    {
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly Common common;

        [ImportingConstructor]
        public ApsListCmd(ContainerSettings containerSettings, CommonContext ctx, ConsoleUtilities consoleUtilities, Common common)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }

        public Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile, string server)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(startLogClient: true);

            return Execute(server);
        }

        /// <summary>
        /// The instances are printed directly to the console. The empty response with Info
        /// signals that there is nothing more to print.
        /// </summary>
        internal Task<(string Response, ServerRunStatus ServerRunStatus)> Execute(string server) => consoleUtilities.WriteCommandResponse(
                async () =>
                {
                    var windowsChannel = common.RtsServerChannel(server);
                    try
                    {
                        Simcentralrts.RtsServerSvc.RtsServerSvcClient windowsClient = common.CreateRtsServerSvcClient(windowsChannel);

                        // The list call is synchronous; only the channel shutdown is awaited.
                        var response = windowsClient.ListInstances(new Empty());
                        ListInstances(response.Instances);
                    }
                    finally
                    {
                        // The channel is shut down after the list is printed, or after the call throws.
                        await windowsChannel.ShutdownAsync().ConfigureAwait(false);
                    }
                    // Reached only when the call and the printing succeed; an exception skips this
                    // line once the finally block has run.
                    return (string.Empty, ServerRunStatus.Info);
                });

        /// <summary>
        /// With no instances, only the heading and the blank line are printed.
        /// </summary>
        private static void ListInstances(IEnumerable<string> instances)
        {
            System.Console.WriteLine("Instances:");
            System.Console.WriteLine(string.Empty);
            foreach (var instance in instances)
            {
                System.Console.WriteLine(instance);
            }
        }
    }
}
