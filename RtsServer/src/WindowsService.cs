/*
 * Hosts the server under the Windows service control manager. RunAsService registers this instance
 * under the configured internal name. OnStart creates a server port, initializes it with the
 * resolved name and starts Bootstrap.Serve on a pool task. OnStop reads the serverPort and serving
 * fields that OnStart set, so it depends on OnStart having run first.
 */
using System;
using System.Composition;
using System.ServiceProcess;
using System.Threading.Tasks;
using RtsTaskCommon;
using SimCentral.PlatformAbstractions.Interfaces.Threading;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Settings;

namespace RtsServer
{
    /// <summary>
    /// Runs the server under the Windows service control manager: OnStart serves in the
    /// background, OnStop sets the server's shutdown event and waits for serving to end.
    /// </summary>
    [Export]
    [Shared]
    public class WindowsService : ServiceBase
    {
        /// <summary>
        /// Lazy, so Bootstrap is only built when the serving task first reads Value.
        /// </summary>
        private readonly Lazy<Bootstrap> bootstrap;
        private readonly CommonContext ctx;
        private readonly InternalSettingsService internalSettingsService;
        private readonly ExportFactory<RtsServerPort> rtsServerPortFactory;
        private readonly IThreadingFactory threadingFactory;
        private readonly LoggerUtilities loggerUtilities;
        /// <summary>
        /// Set by OnStart and disposed by OnStop; null before OnStart.
        /// </summary>
        private Export<RtsServerPort> serverPort;
        private Task serving;

        [ImportingConstructor]
        public WindowsService(Lazy<Bootstrap> bootstrap, CommonContext ctx, InternalSettingsService internalSettingsService,
            ExportFactory<RtsServerPort> rtsServerPortFactory, IThreadingFactory threadingFactory, LoggerUtilities loggerUtilities)
        {
            this.bootstrap = bootstrap;
            this.ctx = ctx;
            this.internalSettingsService = internalSettingsService;
            this.rtsServerPortFactory = rtsServerPortFactory;
            this.threadingFactory = threadingFactory;
            this.loggerUtilities = loggerUtilities;
        }

        public void RunAsService()
        {
            // Off Windows this logs and returns without registering anything, so the caller goes
            // on as if the service had ended.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                loggerUtilities.LoggerSession.Log.Error("Running as a service needs Windows. Set RTSSERVER_FORCE_RUN_AS_PROCESS=1 to run the server as a process.");
                return;
            }
            // ServiceBase.Run registers under ServiceName, so it must be set before the next line.
            ServiceName = internalSettingsService.InternalSettings.service_internalname;
            // Blocks until the service control manager stops the service.
            Run(this);
        }

        protected override void OnStart(string[] args)
        {
            serverPort = rtsServerPortFactory.CreateExport();
            serverPort.Value.Initialize(ctx.ResolvedName);
            // OnStart returns at once so the service control manager's start is not held up by
            // Serve; the task is kept so OnStop can wait for it.
            serving = Task.Run(() => loggerUtilities.HandleException(() => bootstrap.Value.Serve(serverPort.Value)));
        }

        protected override void OnStop()
        {
            string shutdownEventName = serverPort.Value.GetEventFullName(AutoPort.EventId.ShutdownIndicator, true);
            // When the event cannot be opened nothing is signaled, and the Wait below blocks until
            // Serve ends by itself.
            if (threadingFactory.EventWaitHandleTryOpenExisting(shutdownEventName, out IEventWaitHandleWrapper shutdownEvent))
            {
                shutdownEvent.Set();
                shutdownEvent.Dispose();
            }
            // The port is disposed only after serving has ended, so Serve never uses a disposed
            // port.
            serving.Wait();
            serverPort.Dispose();
        }
    }
}
