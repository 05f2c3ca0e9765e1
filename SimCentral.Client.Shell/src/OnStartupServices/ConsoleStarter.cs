/*
 * Starts the server's console service host when the client starts, and signals it to stop when the
 * client is disposed. Construction first makes sure licensing is configured. It then works out the
 * host executable's folder from this assembly's folder and asks any host already running in the
 * session to shut down through a named event. Whichever of those processes remain after a short
 * wait are killed, and a new host is launched. Dispose only signals the named event again; it
 * neither waits for the host nor kills it.
 */
namespace SimCentral.Client.Shell.OnStartupServices
{
    #region Using Directives
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using Base.View;
    using SimCentral.Client.ViewModel.Factory;
    using Resources;
    using Utilities;
    using Client.ViewModel.Utilities;
    using Ixvoto.Utilities.Utilities;
    using System.Windows;
    using Properties;
    using License;
    #endregion

    /// <remarks>
    ///
    /// +---------------------+     +---------+     +---------------------+     +----------+     +-------------------------+     +-----------------------+
    /// | Client main process | --> | Spawned | --> | Service Host EXE    | --> | Launches | --> | Server data service     | --> | ClientExtension       |
    /// |                     |     | Process |     | Client provides     |     | Server   |     | process                 |     | A graphical component |
    /// |                     |     |         |     | minimal information |     |          |     |                         |     | AND/OR API calls      |
    /// +---------------------+     +---------+     +---------------------+     +----------+     +-------------------------+     +-----------------------+
    ///
    /// </remarks>
    /// 
    [OnStartupService]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [SimCentralStartServerAtStartupSetting]
    public sealed class ConsoleStarter : IDisposable
    {
        /// <summary>
        /// Read in CreateProcessStartInfo to decide whether the host gets a visible console window.
        /// </summary>
        private readonly IExperimentalFeatures experimentalFeatures;
        /// <summary>
        /// Passed to HostDataProcessingModule so that its error path can load resource dictionaries
        /// before it shows a message box.
        /// </summary>
        private readonly IResourceManager resourceManager;

        /// <summary>
        /// initializes a new instance of the <see cref="ConsoleStarter" /> class.
        /// </summary>
        /// <remarks>
        /// we cannot start the process from the OnStartupService because it is only instanced once per assembly,
        /// we would have no mean of starting them for each assemblies.
        /// </remarks>
        [ImportingConstructor]
        public ConsoleStarter(IExperimentalFeatures experimentalFeatures, ILicenseManager licenseManager, IResourceManager resourceManager)
        {
            this.experimentalFeatures = experimentalFeatures;
            this.resourceManager = resourceManager;

            // The new MELNOVO PSE 2024 Licensing model requires applications
            // to acquire their own "named" user for licensing purposes.
            if (!licenseManager.IsConfigured())
            {
                // Resource dictionaries are loaded before the license dialog, the same call made
                // before the error message box in HostDataProcessingModule, so the dialog's
                // resources are available this early in startup.
                ResourceDictionaryManager.EnsureResourceDictionariesAreLoaded(resourceManager);
                licenseManager.DisplayLicenseConfigurationDialog();
            }

            // The host is started synchronously inside the constructor, so composing this part
            // blocks for the shutdown wait of up to three seconds plus the two-second start delay.
            StartupExe();
        }

        /// <summary>
        /// clean-up the service host process when the application is disposed.
        /// </summary>
        public void Dispose()
        {
            ShutdownExe();
        }

        /// <summary>
        /// Removes any host left from an earlier run: it first signals the shutdown event, then
        /// kills whatever is still running. Failures are logged and swallowed so that startup
        /// continues.
        /// </summary>
        private static void KillExistingProcesses(string processName)
        {
            try
            {
                IList<Process> processesList = GetServerProcessesInSession(processName);

                if (processesList.Count > 0)
                {
                    // The event is signalled only when matching processes exist. The list that
                    // comes back is either the original one, when no event was found, or a fresh
                    // scan taken after waiting, which is empty when every host exited.
                    processesList = AttemptShutdownViaShutdownEvent(processName, processesList);
                }

                foreach (Process process in processesList)
                {
                    // Each kill has its own try, so a process that has already exited or cannot be
                    // killed does not stop the others.
                    try
                    {
                        if (process.ProcessName.Contains(processName, StringComparison.OrdinalIgnoreCase))
                        {
                            LogUtilities.LogInfo("Killing previous running service");
                            process.Kill();
                        }
                    }
                    catch (Exception ex)
                    {
                        LogUtilities.LogError(ex, nameof(KillExistingProcesses));
                    }
                }
            }
            catch (Exception ex)
            {
                // Also reached when ShutdownServerViaShutdownEvent rethrows an unexpected error;
                // in that case none of the listed processes is killed.
                LogUtilities.LogError(ex, nameof(KillExistingProcesses));
            }
        }

        private static IList<Process> AttemptShutdownViaShutdownEvent(string processName, IList<Process> processes)
        {
            LogUtilities.LogInfo("Attempting to shutdown any previous running server(s) via shutdown event");
            // When no shutdown event exists, nothing was signalled, so the given list is returned
            // unchanged without waiting.
            if (!ShutdownServerViaShutdownEvent())
            {
                return processes;
            }

            return WaitForShutdown(processName, processes);
        }

        /// <summary>
        /// Waits for up to three seconds for the server executable to shutdown. It will return the
        /// <see cref="Process"/> collection representing the remaining server processes or an empty
        /// collection if they all shutdown.
        /// </summary>
        /// <param name="processName"> The process name of the server executable to shutdown.</param>
        /// <param name="processes"> The process to wait for.</param>
        /// <returns> The list of <see cref="Process"/> remaining or an empty list if all are successfully shutdown.</returns>
        private static IList<Process> WaitForShutdown(string processName, IList<Process> processes)
        {
            // Fifteen polls of 200 ms make the three-second limit. Because the loop always rescans
            // at least once, the list returned is always a fresh scan, never the one passed in.
            for (int i = 0; i < 15; ++i)
            {
                LogUtilities.LogInfo("[{0}] waiting for server to shutdown", i);
                Thread.Sleep(200);
                processes = GetServerProcessesInSession(processName);
                if (processes.Count == 0)
                {
                    break;
                }
            }

            return processes;
        }

        private static IList<Process> GetServerProcessesInSession(string processName)
        {
            // Matching is a case-insensitive substring test on the process name, so any process
            // whose name contains the given text is included, limited to the current session by
            // InCurrentSession.
            return Process.GetProcesses()
                .InCurrentSession()
                .Where(process => process.ProcessName.Contains(processName, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }

        private void StartupExe()
        {
            LogUtilities.LogInfo("entering StartupExe()");
            ThreadUtilities.LogThreadInformation("Thread.CurrentThread", Thread.CurrentThread);

            // The host path is derived from where this assembly lives, not from the working
            // directory; a null or empty folder leaves nothing to map from.
            var folderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(folderPath))
            {
                throw new InvalidOperationException();
            }

            LogUtilities.LogInfo("folder path: {0}", folderPath);
            // First throws InvalidOperationException when no suffix matches. Example: a folder
            // ending in "\Product\Client\Release" matches "Client\Release", whose 14 characters
            // are cut off, and "Server\Release" is appended, giving "\Product\Server\Release".
            var serverLocationInfo = ClientToServerMapping.First(d => folderPath.EndsWith(d.Item1, StringComparison.OrdinalIgnoreCase));
            folderPath = folderPath.Substring(0, folderPath.Length - serverLocationInfo.Item1.Length) + serverLocationInfo.Item2;
            var serviceHostFilePath = folderPath + @"\SimCentral.Server.ConsoleServiceHost.exe";

            LogUtilities.LogInfo("serviceHostFilePath: {0}", serviceHostFilePath);
            // The name is given without ".exe" because Process.ProcessName omits the extension.
            KillExistingProcesses("SimCentral.Server.ConsoleServiceHost");
            HostDataProcessingModule(CreateProcessStartInfo(serviceHostFilePath), resourceManager);
            LogUtilities.LogInfo("leaving StartupExe()");
        }

        /// <summary>
        /// Starts the server hosting process and gives it some time to initialize.
        /// </summary>
        private static void HostDataProcessingModule(ProcessStartInfo startInfo, IResourceManager resourceManager)
        {
            try
            {
                LogUtilities.LogInfo("before Process.Start()");
                // Disposing the Process object only releases this client's handle, and the host
                // keeps running. The two-second sleep gives the host time to initialize before
                // startup continues.
                using (Process.Start(startInfo))
                {
                    Thread.Sleep(2000);
                }

                LogUtilities.LogInfo("after Process.Start()");
            }
            catch (Exception ex)
            {
                // On any failure to start, resources are loaded so the message box can be shown,
                // and once the user presses OK the client exits.
                ResourceDictionaryManager.EnsureResourceDictionariesAreLoaded(resourceManager);
                LogUtilities.LogInfo("entering catch \"catch (Exception ex)\" in MainLayoutView.StartupExe()");
                LogUtilities.WriteLine(ex);
                if (CustomMessageBox.Show(null, "MELNOVO Process Simulation cannot start server component. Please repair/reinstall the product. If the issue persist, please contact MELNOVO support.", Properties.Resources.SimCentral, MessageBoxButton.OK) == MessageBoxResult.OK)
                {
                    ApplicationUtilities.ExitProgram();
                }
            }
        }

        private ProcessStartInfo CreateProcessStartInfo(string serviceHostFilePath)
        {
            // UseShellExecute must be false for CreateNoWindow to take effect. The console window
            // is shown only when the "ShowServerWindow" experimental feature is on.
            return new ProcessStartInfo
            {
                CreateNoWindow = !experimentalFeatures.IsExperimentalFeatureOn("ShowServerWindow"),
                UseShellExecute = false,
                FileName = serviceHostFilePath,
                WindowStyle = ProcessWindowStyle.Minimized,
            };
        }

        /// <summary>
        /// Each pair holds a client-folder suffix and the server-folder suffix that replaces it.
        /// The first entry whose client suffix ends the assembly folder wins, and the bare "Client"
        /// entry covers any folder path that ends in Client.
        /// </summary>
        private static readonly Tuple<string, string>[] ClientToServerMapping = new Tuple<string, string>[]
        {
            Tuple.Create(@"SimCentral.Client.DesktopUI\bin\Debug\net48", @"SimCentral.Server.ConsoleServiceHost\bin\Debug\net48"),
            Tuple.Create(@"SimCentral.Client.DesktopUI\bin\Release\net48", @"SimCentral.Server.ConsoleServiceHost\bin\Release\net48"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\Debug\net472", @"Server\SimCentral.Server.ConsoleServiceHost\bin\Debug"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\Release\net472", @"Server\SimCentral.Server.ConsoleServiceHost\bin\Release"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\New_Debug\net472", @"Server\SimCentral.Server.ConsoleServiceHost\bin\New_Debug"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\New_Release\net472", @"Server\SimCentral.Server.ConsoleServiceHost\bin\New_Release"),
            Tuple.Create(@"Client\Debug", @"Server\Debug"),
            Tuple.Create(@"Client\Release", @"Server\Release"),
            Tuple.Create(@"Client\New_Debug", @"Server\New_Debug"),
            Tuple.Create(@"Client\New_Release", @"Server\New_Release"),
            Tuple.Create(@"Client", @"Server"),
        };

        /// <summary>
        /// Called from Dispose. Unlike startup, it neither waits for the host nor kills it, and its
        /// result is ignored.
        /// </summary>
        private static void ShutdownExe()
        {
            ShutdownServerViaShutdownEvent();
        }

        /// <summary>
        /// Attempt to shut down the server hosting process by signalling the ShutdownEvent.
        /// </summary>
        private static bool ShutdownServerViaShutdownEvent()
        {
            try
            {
                // The app setting overrides the default event name, and ExpandEnvironmentVariables
                // replaces %NAME% tokens, so the name may contain environment variables.
                var eventName = ConfigurationManager.AppSettings["ServerShutdownEventName"] ?? "NGS_SimMgmtService_ShutdownEvent";
                eventName = Environment.ExpandEnvironmentVariables(eventName);
                LogUtilities.LogInfo("ServerShutdownEventName: {0}", eventName);
                // OpenExisting succeeds only if some process created the event. Setting it is the
                // shutdown request, so true means the request was sent, not that the host has
                // exited.
                using (EventWaitHandle eventWaitHandle = EventWaitHandle.OpenExisting(eventName))
                {
                    eventWaitHandle.Set();
                    return true;
                }
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                // A missing event means no host is listening, and this is reported to the caller
                // as false.
                LogUtilities.LogInfo("ServerShutdown event skip");
            }
            catch (Exception ex)
            {
                // Any other error is rethrown after logging, so callers see it.
                LogUtilities.LogError(ex);
                throw;
            }

            return false;
        }
    }
}
