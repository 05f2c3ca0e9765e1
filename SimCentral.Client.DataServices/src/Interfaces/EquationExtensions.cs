/*
 * Subscribes and unsubscribes the children monitor of an equation through the generic monitoring
 * calls. A setup is undone by calling the unsubscribe method with the same equation, since both
 * name the same monitor.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class EquationExtensions
    {
        public static void SetupMonitorForEquation(this IMonitoringService monitoringService, IEquation equation)
        {
            monitoringService.GenericSetupMonitorForObject(equation, IBrowseMonitors.EquationChildren);
        }

        public static void UnsubscribeMonitorForEquation(this IMonitoringService monitoringService, IEquation equation)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(equation, IBrowseMonitors.EquationChildren);
        }
    }
}
