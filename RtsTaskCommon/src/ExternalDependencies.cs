namespace RtsTaskCommon
{
    using System;
    using System.CodeDom.Compiler;
    using System.Composition;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Threading;

    using Grpc.Core;
    using Grpc.Core.Interceptors;

    using Serilog;

    using Simcentralrts;

    using SimCentral.Logging;
    using SimCentral.Rts.Shared.Logging;
    using SimCentral.Rts.Shared.Settings;
    using SimCentral.Rts.Shared.Status;
    using SimCentral.Shared.ProcessSupport;

    [Export(typeof(IExternalDependencies))]
    [Shared]
    [ExcludeFromCodeCoverage]
    [GeneratedCode("Auto-generated code", "0.0.0.0")]
    public class ExternalDependencies : IExternalDependencies
    {
        private ISystemStatus SystemStatus => this.systemStatus.Value;

        private ILogger Log => this.loggerUtilities.LoggerSession.Log;

        private readonly Lazy<ISystemStatus> systemStatus;
        private readonly LoggerUtilities loggerUtilities;

        // Constructs an instance.
        // @param systemStatus
        // @param loggerUtilities
        [ImportingConstructor]
        public ExternalDependencies(
            Lazy<ISystemStatus> systemStatus,
            LoggerUtilities loggerUtilities)
        {
            this.systemStatus = systemStatus;
            this.loggerUtilities = loggerUtilities;
        }

        public IOsProcess CreateProcess(
            string fullPath,
            string arguments,
            ProcessWindowStyle windowStyle,
            Action<int> onExit)
        {
            var process = new Process
            {
                EnableRaisingEvents = true,
            };
            process.StartInfo.FileName = fullPath;
            if (arguments != null)
            {
                process.StartInfo.Arguments = arguments;
            }

            process.StartInfo.WorkingDirectory = Path.GetDirectoryName(fullPath);
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.WindowStyle = windowStyle;

            if (onExit != null)
            {
                process.Exited += (sender, e) => onExit(process.ExitCode);
            }

            return new OsProcess(process);
        }

        /// <summary>
        /// Kills the process by identifier.
        /// </summary>
        /// <param name="processId">The process identifier.</param>
        /// <returns>True if a process was killed.</returns>
        public bool KillProcessById(int processId)
        {
            Process processToKill;
            try
            {
                processToKill = Process.GetProcessById(processId);
            }
            catch (ArgumentException)
            {
                processToKill = null;
            }

            using (processToKill)
            {
                if (processToKill != null)
                {
                    processToKill.Kill();
                    return true;
                }
            }

            return false;
        }

        public IOsChannel CreateChannel(string target) =>
            new OsChannel(new Channel(target, ChannelCredentials.Insecure));

        public RtsScriptHostSvc.RtsScriptHostSvcClient CreateRtsScriptHostSvcClient(
            CommonContext ctx,
            IOsChannel channel) =>
            new RtsScriptHostSvc.RtsScriptHostSvcClient(((OsChannel)channel).Channel.Intercept());

        public RtsServerSvc.RtsServerSvcClient CreateRtsServerSvcClient(
            CommonContext ctx,
            IOsChannel channel) =>
            new RtsServerSvc.RtsServerSvcClient(((OsChannel)channel).Channel);

        public RtsWebUISvc.RtsWebUISvcClient CreateRtsWebUISvcClient(
            CommonContext ctx,
            IOsChannel channel) =>
            new RtsWebUISvc.RtsWebUISvcClient(((OsChannel)channel).Channel);

        public string CreateDateTimeNowString() =>
            DateTime.Now.ToString(CultureInfo.InvariantCulture);

        public void NextIteration(
            InternalSettingsService internalSettingsService,
            CancellationToken cancellationToken) => cancellationToken.WaitHandle.WaitOne(
            internalSettingsService.InternalSettings.schedulegap_timeout);
    }
}
