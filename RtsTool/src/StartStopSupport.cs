using System;
using System.Composition;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using RtsTaskCommon;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Settings;
using Status = Simcentralrts.ServerRunStatus;
using StatusReply = Simcentralrts.ServerRunReply;
using Serilog;
using SimCentral.Rts.Shared.Logging;

namespace RtsTool {
    /// <summary>
    /// Support for start and stop code that is common to multiple commands.
    /// </summary>
    [Export]
    [Shared]
    internal class StartStopSupport {
        private readonly InternalSettingsService internalSettingsService;
        private readonly LoggerUtilities loggerUtilities;
        private readonly ExportFactory<RtsServerPort> rtsServerPortFactory;
        /// <summary>
        /// Resolved on each access, so log calls use whatever logger session is current at that
        /// moment.
        /// </summary>
        private ILogger Log => loggerUtilities.LoggerSession.Log;
        private InternalSettings Internal => internalSettingsService.InternalSettings;

        /// <summary>
        /// Ctor
        /// </summary>
        [ImportingConstructor]
        public StartStopSupport(InternalSettingsService internalSettingsService,
                                LoggerUtilities loggerUtilities,
                                ExportFactory<RtsServerPort> rtsServerPortFactory) {
            this.internalSettingsService = internalSettingsService;
            this.loggerUtilities = loggerUtilities;
            this.rtsServerPortFactory = rtsServerPortFactory;
        }

        /// <summary>
        /// Start a RTS server instance
        /// </summary>
        /// <param name="common"></param>
        /// <param name="resolvedServerName">specific rts server name to start</param>
        /// <param name="startAsService"></param> 
        /// <exception cref="InvalidOperationException"></exception>
        /// <returns>standard message</returns>
        internal StatusReply Start(Common common, string resolvedServerName, bool startAsService = false) {
            // A fresh port export is created and disposed for each call, so no port state is
            // carried over between start requests.
            using var portCreator = rtsServerPortFactory.CreateExport();
            portCreator.Value.Initialize(resolvedServerName);
            var replyMessage = string.Empty;
            var replyStatus = Status.Info;

            // check if server is already running
            // only check for a single instance of an RTS server (don't check for other servers instances running as a process)
            if (portCreator.Value.IsPortDataActive() == true) {

                var connectionInfo = portCreator.Value.ConnectionInfo;

                replyMessage =
                    string.Format(CultureInfo.InvariantCulture, "Server '{0}' already running{1}", 
                                  resolvedServerName,
                                  connectionInfo.AsService ? " as a service" : string.Empty);
                replyStatus = Status.Warn;
                return new StatusReply {
                    ReplyMessage = replyMessage,
                    ReplyStatus = replyStatus
                    };
            }
            // In service mode the reply keeps the Info status unless the service was found
            // stopped and reached Running.
            if (startAsService) {
                // start as a service
#pragma warning disable CA1416 // Validate platform compatibility.  CANTFIX - supported platform is fixed at windows
                if (!Common.IsElevated()) {
                    replyMessage = string.Format(CultureInfo.InvariantCulture,
                                                 "Could not start the {0} service. Elevated privileges are required.",
                                                 Internal.service_internalname);
                    replyStatus = Status.Error;
                    Log.Error("{ReplyMessage}", replyMessage);
                }
                // Service control is tied to the single internal service name, not to
                // resolvedServerName.
                var sc = new ServiceController { ServiceName = Internal.service_internalname };
                if (sc.Status == ServiceControllerStatus.Stopped) {
                    try {
                        sc.Start();
                        // WaitForStatus is called with no timeout, so this call blocks until the
                        // service reports Running.
                        sc.WaitForStatus(ServiceControllerStatus.Running);
                        replyMessage=
                        string.Format(CultureInfo.InvariantCulture, "Server '{0}' started", resolvedServerName);
                        replyStatus = Status.Success;
                    }
                    catch (InvalidOperationException) {
                        Log.Error("Could not start the {0} service.", Internal.service_internalname);
                    }
                }
#pragma warning restore CA1416
            }
            else {
                // A false result means the server could not be confirmed as started and idle,
                // which is raised as an exception rather than returned as a status.
                var waitForIdle = common.ConfirmRtsServerIsRunning(portCreator.Value, resolvedServerName);

                if (!waitForIdle) {
                    throw new InvalidOperationException("Server already running");
                }

                replyMessage= string.Format(CultureInfo.InvariantCulture, "Server '{0}' started",
                    resolvedServerName);
                replyStatus = Status.Success;
            }
            return new StatusReply {
                ReplyMessage = replyMessage,
                ReplyStatus = replyStatus
                };
        }

        /// <summary>
        /// Stop an RTS server instance
        /// </summary>
        /// <param name="common"></param>
        /// <param name="resolvedServerName">specific rts server name to stop</param>
        /// <param name="force">whether force option was specified</param> 
        /// <param name="allSessions">if doing a force outside the current session, specify true to kill processes in all sessions</param> 
        /// <exception cref="InvalidOperationException"></exception>
        /// <returns>StatusReply</returns>
        internal StatusReply Stop(Common common, string resolvedServerName, bool force, bool allSessions) {
            using var port = rtsServerPortFactory.CreateExport();
            port.Value.Initialize(resolvedServerName);

            // An empty shutdown event name in the port data is taken to mean no server is running,
            // and the stop ends here with Warn.
            if (string.IsNullOrEmpty(port.Value.ConnectionInfo.ShutdownEventName)) {
                Log.Warning("RTS server is not running at this time.");
                return new StatusReply {
                    ReplyMessage = "RTS server is not running at this time.",
                    ReplyStatus = Status.Warn
                    };
            }
            // A server running as a service can only be stopped from an elevated process, so the
            // check comes before any stop attempt.
            if (port.Value.ConnectionInfo.AsService && ! Common.IsElevated()) {
                var replyMessage_ = string.Format(CultureInfo.InvariantCulture,
                                                  "Could not stop the {0} service. Elevated privileges are required.",
                                                  Internal.service_internalname);
                Log.Error("Could not stop the {Service_internalname} service. Elevated privileges are required.",
                          Internal.service_internalname);
                return new StatusReply {
                    ReplyMessage = replyMessage_,
                    ReplyStatus = Status.Error
                    };
            }

            var success = common.StopServer(resolvedServerName, force);
            var replyMessage = string.Format(CultureInfo.InvariantCulture, "Server '{0}' {1}",
                                             resolvedServerName, success ? "stopped" : "not stopped");

            // A force stop kills processes after the normal stop attempt, so the reply status
            // still reflects only that normal stop.
            if (force) {
                replyMessage += Environment.NewLine + "Force stop requested";

                // Process names are matched without extension; for example a configured path
                // ending in "server.exe" gives "server".
                string[] procNames = new[] {
                    Path.GetFileNameWithoutExtension(Internal.aps_server_exe),
                    Path.GetFileNameWithoutExtension(Internal.scripthost_exepath), 
                    Path.GetFileNameWithoutExtension(Internal.server_exepath)
                };

                common.KillAllProcessesWithNames(procNames, allSessions);
            }

            return new StatusReply {
                ReplyMessage = replyMessage,
                ReplyStatus = success ? Status.Success : Status.Error
                };
        }
    }
}
