/*
 * Installs, uninstalls and reports a Windows service whose name, display name, description,
 * account, start mode and executable path come from the internal settings. Install and uninstall
 * first check the platform, then find the service by name through GetServiceController, and act
 * through the System.ServiceProcess installers. Afterwards they look the service up again and
 * judge success by whether it now exists or is gone. Uninstall first stops a running service
 * through ConfirmStopped, waiting up to the configured long timeout. Most failures are logged and
 * returned as false; during install only a SecurityException is caught, so other installer
 * exceptions reach the caller.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace RtsTaskCommon
{
    /// <summary>
    /// Shared export: the composition container builds one instance through the importing
    /// constructor and hands that same instance to every importer.
    /// </summary>
    [System.Composition.Export]
    [System.Composition.Shared]
    public class ServiceSupport
    {
        private readonly IWindowsServiceManager windowsServiceManager;
        private readonly CommonContext ctx;
        private readonly SimCentral.Rts.Shared.Settings.InternalSettingsService internalSettingsService;
        private readonly SimCentral.Rts.Shared.Settings.RtsSettingsService rtsSettingsService;
        private readonly SimCentral.Rts.Shared.Logging.LoggerUtilities loggerUtilities;
        /// <summary>
        /// Looked up on each use, so logging goes to whatever session LoggerUtilities holds at that
        /// moment.
        /// </summary>
        private Serilog.ILogger Log => this.loggerUtilities.LoggerSession.Log;

        /// <summary>
        /// Read through on each use rather than cached, so if the settings service replaces its
        /// settings object, later reads see the new one.
        /// </summary>
        private SimCentral.Rts.Shared.Settings.InternalSettings Internal
            => this.internalSettingsService.InternalSettings;

        [System.Composition.ImportingConstructor]
        public ServiceSupport(CommonContext ctx, SimCentral.Rts.Shared.Settings.InternalSettingsService internalSettingsService, SimCentral.Rts.Shared.Settings.RtsSettingsService rtsSettingsService,
            IWindowsServiceManager windowsServiceManager, SimCentral.Rts.Shared.Logging.LoggerUtilities loggerUtilities)
        {
            this.windowsServiceManager = windowsServiceManager;
            this.ctx = ctx;
            this.internalSettingsService = internalSettingsService;
            this.rtsSettingsService = rtsSettingsService;
            this.loggerUtilities = loggerUtilities;
        }

        /// <summary>
        /// Returns true only when the service can be found by name after installing. It returns
        /// false without installing when not on Windows, when a service of that name already exists
        /// (matched ignoring case), or when the configured account or start mode does not parse.
        /// username and securePassword are used only for the User account, and securePassword must
        /// then be non-null.
        /// </summary>
        public bool InstallMelnovoRtsService(string username, System.Security.SecureString securePassword)
        {
            if (!WindowsServicesAvailable())
            {
                return false;
            }

            if (GetServiceController(ctx) != null)
            {
                Log.Warning("Service already installed");
                return false;
            }

            // The executable path is resolved relative to the settings and handed to the installer
            // as /assemblypath, from which it takes the service's image path; a service named X
            // logs its install to X_install.log in the logs folder.
            var exePath = rtsSettingsService.ResolvePathRelativeSettings(Internal.server_exepath);
            var installLog = Path.Combine(rtsSettingsService.GetLogsFolder(), Internal.service_internalname + "_install.log");

            var account = System.ServiceProcess.ServiceAccount.User;
            // The preset value is not a fallback, because TryParse overwrites it even on failure;
            // parsing is case-sensitive and also accepts numeric strings.
            if (!Enum.TryParse(Internal.service_defaultaccount, out account))
            {
                Log.Error("Invalid account: {0}", Internal.service_defaultaccount);
                return false;
            }

            var startMode = System.ServiceProcess.ServiceStartMode.Automatic;
            if (!Enum.TryParse(Internal.service_defaultstartmode, out startMode))
            {
                Log.Error("Invalid start mode: {0}", Internal.service_defaultstartmode);
                return false;
            }

            var processInstaller = new System.ServiceProcess.ServiceProcessInstaller { Account = account };
            // Only the User account takes credentials, and that account is also granted the
            // logon-as-a-service right, without which Windows will not start a service under it.
            if (System.ServiceProcess.ServiceAccount.User == account)
            {
                processInstaller.Username = username;
                processInstaller.Password = securePassword.ToNormalString();
                GrantLogonAsServiceRight(username);
            }

            // Parent must be the process installer, because the service installer reads the
            // account and credentials from it when installing.
            var serviceInstaller = new System.ServiceProcess.ServiceInstaller
            {
                Context = new System.Configuration.Install.InstallContext(installLog, new string[] { "/assemblypath=" + exePath })
                ,
                DisplayName = Internal.service_displayname,
                ServiceName = Internal.service_internalname,
                Description = Internal.service_description,
                StartType = startMode,
                Parent = processInstaller
            };

            try
            {
                // The empty ListDictionary is the saved-state dictionary that the installer fills
                // in during Install.
                serviceInstaller.Install(
                    new System.Collections.Specialized.ListDictionary());

                // Runs only if Install did not throw: three restart actions are set as the
                // recovery options of the new service.
                windowsServiceManager.SetRecoveryOptions(Internal.service_internalname, new FailureAction(RecoverAction.Restart), new FailureAction(RecoverAction.Restart), new FailureAction(RecoverAction.Restart));
            }
            catch(System.Security.SecurityException ex)
            {
                // Only a SecurityException is turned into false, and the message treats it as
                // missing elevation.
                Log.Debug(ex, "Exception");
                Log.Error("Could not install service.  Use elevated Administrator process to install service.");
                return false;
            }
            finally
            {
                // Runs on every path out of the try, including the SecurityException return.
                processInstaller.Dispose();
            }
            // A fresh lookup decides the result, so an install that did not throw but left no
            // service still returns false.
            if (GetServiceController(ctx) == null)
            {
                Log.Error("Service could not be installed");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds SeServiceLogonRight to the account through LsaWrapper; the using block disposes the
        /// wrapper even if AddPrivileges throws.
        /// </summary>
        private static void GrantLogonAsServiceRight(string username)
        {
            using (var lsaWrapper = new LsaWrapper())
            {
                lsaWrapper.AddPrivileges(username, "SeServiceLogonRight");
            }
        }

        /// <summary>
        /// Returns true only when no service with the configured name is found after uninstalling.
        /// It returns false when not on Windows, when the service is not installed, or when the
        /// service does not reach Stopped within the long timeout.
        /// </summary>
        public bool UninstallMelnovoRtsService(CommonContext ctx)
        {
            if (!WindowsServicesAvailable())
            {
                return false;
            }

            var controller = GetServiceController(ctx);
            if (controller == null)
            {
                Log.Warning("Service not installed");
                return false;
            }

            if (!ConfirmStopped(ctx, controller))
            {
                return false;
            }

            // Uninstalling needs only the service name and an empty context.
            using (var serviceInstaller = new System.ServiceProcess.ServiceInstaller
            {
                Context = new System.Configuration.Install.InstallContext()
                ,
                ServiceName = controller.ServiceName
            })
            {

                // The controller is disposed before Uninstall so its handle to the service is
                // closed; an open handle can leave a deleted service merely marked for deletion.
                controller.Dispose();
                controller = null;
                serviceInstaller.Uninstall(null);

            }


            // If the service is still listed, its name and current status are logged and false is
            // returned.
            controller = GetServiceController(ctx);
            if (controller != null)
            {
                Log.Error("Service '{0}' could not be uninstalled, service status: {1}", controller.ServiceName, controller.Status);
                return false;
            }
            return true;

        }

        /// <summary>
        /// The RTS service is a Windows service; elsewhere installing and uninstalling it say so and
        /// fail.
        /// </summary>
        public static bool IsSupported => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Logs the error on each call when not on Windows NT, so callers can simply return false.
        /// </summary>
        private bool WindowsServicesAvailable()
        {
            if (!IsSupported)
            {
                Log.Error("The RTS service needs Windows services, which this system does not have.");
            }
            return IsSupported;
        }

        /// <summary>
        /// Enumerates the local machine's services and returns the first whose name matches the
        /// configured internal name ignoring case, or null. Each call creates new controllers, and
        /// the caller holds the one returned.
        /// </summary>
        public System.ServiceProcess.ServiceController GetServiceController(CommonContext ctx)
        {
            return System.ServiceProcess.ServiceController.GetServices()
                .FirstOrDefault(controller => controller.ServiceName
                .Equals(this.Internal.service_internalname, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns true at once if the service is already stopped. Otherwise it requests a stop and
        /// waits up to long_timeout milliseconds; for example, 30000 gives a 30-second wait.
        /// </summary>
        private bool ConfirmStopped(CommonContext ctx, System.ServiceProcess.ServiceController controller)
        {
            if (controller.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
            {
                return true;
            }
            controller.Stop();
            // WaitForStatus throws System.ServiceProcess.TimeoutException when the wait runs out;
            // it is caught so the status check below reports a stop that did not finish in time.
            try
            {
                controller.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromMilliseconds(this.Internal.long_timeout));
            }
            catch (System.ServiceProcess.TimeoutException ex)
            {
                Log.Debug(ex, "Exception");
            }
            // WaitForStatus refreshes the controller while polling, so after a timeout this reads
            // the last observed state.
            if (controller.Status != System.ServiceProcess.ServiceControllerStatus.Stopped)
            {
                Log.Error("Could not stop service '{0}', service status: {1}", controller.ServiceName, controller.Status);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes to the console, not the log; when no service is installed, only the "not
        /// installed" line appears.
        /// </summary>
        public void LogStatus(CommonContext ctx)
        {
            var controller = GetServiceController(ctx);
            Console.WriteLine("Service status: {0}", controller?.Status.ToString() ?? "not installed");
            if (controller != null)
            {
                Console.WriteLine("  Name: {0} ({1})", controller.ServiceName, controller.DisplayName);
                Console.WriteLine("  Start mode: {0}", controller.StartType);
                try
                {
                    // Backslashes are doubled and single quotes escaped so the name fits inside
                    // the quoted WQL literal; for example, a\b's becomes a\\b\'s.
                    var escapedServiceName = controller.ServiceName.Replace("\\", "\\\\").Replace("'", "\\'");
                    using (var searcher = new System.Management.ManagementObjectSearcher(new System.Management.SelectQuery(string.Format(CultureInfo.InvariantCulture, "select name, startname from Win32_Service where name = '{0}'", escapedServiceName))))
                    {

                        // Prints one line per matching row, showing the account the service logs
                        // on as.
                        foreach (System.Management.ManagementObject service in searcher.Get())
                        {
                            Console.WriteLine("  Log on as: {0} ", service["startname"]);
                        }
                    }
                }
                catch (System.Management.ManagementException e)
                {
                    // WMI failures are logged and swallowed, so the lines already printed stand.
                    loggerUtilities.LogException(e);
                }
            }
        }
    }
}
