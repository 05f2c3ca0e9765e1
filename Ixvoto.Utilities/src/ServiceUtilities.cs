/*
 * Queries the Windows service control manager for a service's state by name. The first three
 * methods open a controller for the named service and read Status once, which throws if no such
 * service exists; IsServiceInstalledAndRunning instead lists all services, so a missing one
 * reports not installed.
 */
using System;
using System.Linq;
using System.ServiceProcess;

namespace Ixvoto.Utilities
{
    public static class ServiceUtilities
    {
        public static ServiceControllerStatus GetServiceStatus(string serviceName)
        {
            using (var runningService = new ServiceController(serviceName))
            {
                return runningService.Status;
            }
        }

        public static bool IsServiceRunning(string serviceName)
        {
            using (var runningService = new ServiceController(serviceName))
            {
                return runningService.Status == ServiceControllerStatus.Running;
            }
        }

        public static bool IsServiceStopped(string serviceName)
        {
            using (var runningService = new ServiceController(serviceName))
            {
                return runningService.Status == ServiceControllerStatus.Stopped;
            }
        }

        public static bool IsServiceInstalledAndRunning(string serviceName, out bool installed)
        {
            installed = false;
            var isRunning = false;
            var services = ServiceController.GetServices();
            // Only ServiceName is matched, ignoring case; the display name is not considered.
            var service = services.FirstOrDefault(s => s.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase));
            if (service != null)
            {
                installed = true;
                isRunning = service.Status == ServiceControllerStatus.Running;
            }

            // Every controller from GetServices is disposed, the matched one included, after its
            // Status has been read.
            foreach (var controller in services)
            {
                controller.Dispose();
            }

            return isRunning;
        }
    }
}
