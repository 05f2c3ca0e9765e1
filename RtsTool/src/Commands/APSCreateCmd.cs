using RtsTaskCommon;
using System;
using System.Composition;
using System.Threading.Tasks;
using SimCentral.Rts.Shared.Container;

namespace RtsTool.Commands {
    /// <summary>
    /// Creates a new APS instance on the RTS server.
    /// </summary>
    [Export(typeof(IApsCreateCmd))]
    [Shared]
    internal class ApsCreateCmd : IApsCreateCmd {
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly Common common;

        /// <summary>
        /// ctor/dependency injection
        /// </summary>
        [ImportingConstructor]
        public ApsCreateCmd(ContainerSettings containerSettings, 
            CommonContext ctx, 
            ConsoleUtilities consoleUtilities, 
            Common common) {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.common = common;
        }
        /// <summary>
        /// run action
        /// </summary>
        /// <param name="settingsFile">-s</param>
        /// <param name="internalSettingsFile">-is</param>
        /// <param name="server">--server</param>
        /// <param name="instanceName">direct server name</param>
        /// <returns>the operation status and the status message</returns>
        public Task<(string message, Simcentralrts.ServerRunStatus status)> Run(
            string settingsFile,
            string internalSettingsFile,
            string server,
            string instanceName) {
            // The settings paths from -s and -is must be stored before ctx.Initialize so that
            // initialization loads from the overridden files; a null value passes straight
            // through.
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(true);

            return Execute(server, instanceName);
        }

        /// <summary>
        /// Actually execute the Run command
        /// </summary>
        /// <param name="server">server for scripthost, not applicable for APS instance</param>
        /// <param name="instanceName">name of the instance to create</param>
        /// <returns>task to await</returns>
        internal Task<(string message, Simcentralrts.ServerRunStatus status)> Execute(string server, string instanceName) {
            // WriteCommandResponse receives the result as a tuple of message and status.
            return consoleUtilities.WriteCommandResponse(() => {
#pragma warning disable CA1416  /* Avoid some tedium; turn off the warnings in tools project where we are supposed to be Windows only anyway */
                // The server option names the RTS server whose channel carries the request; the
                // instance itself is named only in the request.
                var channel = common.RtsServerChannel(server);
                var rtsServerSvcClient = common.CreateRtsServerSvcClient(channel);
                var reply = rtsServerSvcClient.CreateInstance(new Simcentralrts.ServerApsCreateRequest { InstanceName = instanceName });
#pragma warning restore CA1416
                // A reply that did not succeed is mapped to Warn, not Error, so callers
                // see Warn for any refused create.
                return Task.FromResult((reply.ReplyMessage,
                                        reply.Succeeded ? Simcentralrts.ServerRunStatus.Success :
                                                          Simcentralrts.ServerRunStatus.Warn));
            });
        }
    }
}
