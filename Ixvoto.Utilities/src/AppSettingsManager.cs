/*
 * Holds one process-wide settings object and one performance counter set as static properties, and
 * exports them together with tracked task factories through MEF, so every composed part receives
 * the same instances. The static constructor builds the settings first because the counters are
 * constructed from them. The factory properties build a new factory on every read and pick a
 * counting or a no-op implementation from the counters' EnableCounters flag at that moment.
 * ReportPendingCommandCount stores the current pending command count in a counter and reports
 * whether the process has just switched between idle and busy.
 */
using System.ComponentModel.Composition;
using Ixvoto.Utilities.Tracked;

namespace Ixvoto.Utilities
{
    public static class AppSettingsManager
    {
        static AppSettingsManager()
        {
            AppSettings = new AppSettings();
            // Must follow the AppSettings assignment, since the counters are constructed from it.
            PerformanceCounters = new ZaldeLinPerformanceCounters(AppSettings);
        }


        [Export(typeof(IAppSettings))]
        [Export(typeof(IExperimentalFeatures))]
        [Export(typeof(IDiagnosticsFlags))]
        public static IAppSettings AppSettings { get; internal set; }

        [Export(typeof(IZaldeLinPerformanceCounters))]
        public static IZaldeLinPerformanceCounters PerformanceCounters { get; internal set; }

        [Export(typeof(ITrackedTaskFactory))]
        public static ITrackedTaskFactory TrackedTaskFactory => CreateTrackedTaskFactory(PerformanceCounters.EnableCounters);

        [Export(typeof(IFFTrackedTaskFactory))]
        public static ITrackedTaskFactory TrackedFFTaskFactory => CreateTrackedFFTaskFactory(PerformanceCounters.EnableCounters);

        internal static ITrackedTaskFactoryInternal CreateTrackedTaskFactory(bool enableCounters)
        {
            return enableCounters ? new TrackedTaskFactory() : (ITrackedTaskFactoryInternal)new NoOpTrackedTaskFactory();
        }

        internal static ITrackedTaskFactoryInternal CreateTrackedFFTaskFactory(bool enableCounters)
        {
            return enableCounters ? new TrackedFFTaskFactory() : (ITrackedTaskFactoryInternal)new NoOpTrackedTaskFactory();
        }

        public enum ReportPendingCommandCountTransition
        {
            NoChange,
            BecameIdle,
            BecameBusy
        }

        public static ReportPendingCommandCountTransition ReportPendingCommandCount(long inProgressCommandCount)
        {
            // The returned value is treated as the count stored before this call. Examples: 0 then
            // 3 gives BecameBusy, 3 then 0 gives BecameIdle, and 2 then 5 or 0 then 0 gives
            // NoChange.
            long oldValue = PerformanceCounters.SetCounterRawValue("PendingCommandCount", inProgressCommandCount);

            if (oldValue == 0 && inProgressCommandCount > 0)
            {
                return ReportPendingCommandCountTransition.BecameBusy;
            }
            else if (inProgressCommandCount == 0 && oldValue > 0)
            {
                return ReportPendingCommandCountTransition.BecameIdle;
            }

            return ReportPendingCommandCountTransition.NoChange;
        }
    }
}
