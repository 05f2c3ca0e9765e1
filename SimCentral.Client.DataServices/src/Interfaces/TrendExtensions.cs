/*
 * Subscribes and unsubscribes a trend's variables-and-state monitor through the generic monitoring
 * calls. Both name the same monitor, so an unsubscribe undoes a setup made with the same trend.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class TrendExtensions
    {
        public static void SetupMonitorForTrends(this IMonitoringService monitoringService, ITrend trend)
        {
            monitoringService.GenericSetupMonitorForObject(trend, IBrowseMonitors.TrendVariablesAndState);
        }

        public static void UnSubscribeTrends(this IMonitoringService monitoringService, ITrend trend)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(trend, IBrowseMonitors.TrendVariablesAndState);
        }
    }
}
