/*
 * Starts and stops monitoring of an optimization set's lock status through the generic monitoring
 * calls. The scoped class passes that same monitor to ScopedMonitoring, so either form watches the
 * same status.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class OptimizationSetExtensions
    {
        public static void SetupMonitorForOptimizationSetVariable(this IMonitoringService monitoringService, IOptimizationSet optimizationSet)
        {
            monitoringService.GenericSetupMonitorForObject(optimizationSet, IBrowseMonitors.OptimizationSetLockStatus);
        }

        public static void UnsubscribeMonitorForOptimizationSetVariable(this IMonitoringService monitoringService, IOptimizationSet optimizationSet)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(optimizationSet, IBrowseMonitors.OptimizationSetLockStatus);
        }
    }

    /// <summary>
    /// Its behaviour comes from ScopedMonitoring; this class only fixes the optimization set's
    /// lock-status monitor as the one it uses.
    /// </summary>
    public class ScopedOptimizationSetMonitoring : ScopedMonitoring<IOptimizationSet>
    {
        public ScopedOptimizationSetMonitoring(IMonitoringService monitoringService, IOptimizationSet optimimizationSet)
            : base(monitoringService, optimimizationSet, IBrowseMonitors.OptimizationSetLockStatus) { }
    }
}
