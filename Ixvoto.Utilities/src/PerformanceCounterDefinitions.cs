using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    public static class PerformanceCounterDefinitions
    {
        // This is the name given to a category in the Performance Monitor.
        // Performance Monitor is under 'Event Viewer' in 'Computer Management' in Windows Administrative Tools.
        public const string SimSciClientCounterGroup = "SimSciClientCounters";
        // This is the description shown for the category in the Performance Monitor
        public const string SimSciClientCounterDescription = "SimCentral client counters.";

        // These are the names that get put into the Performance Monitor for counters in the Sim.Process.Client module
        public const string SimulationClientIDataMonitorCount = "SimulationClientIDataMonitorCount";
        public const string SimulationClientIDataProcessedObjectCount = "SimulationClientIDataProcessedObjectCount";
        public const string IDataPendingObjectCount = "IDataPendingObjectCount";
        public const string IDataProcessingTime = "IDataProcessingTime";

        // These are the names that get put into the Performance Monitor for counters in the Sim.Process.Server module
        public const string SimulationMonitorCount = "SimulationMonitorCount";
        public const string ActiveMonitorCount = "ActiveMonitorCount";
        public const string MsgQueueLength = "MsgQueueLength";


        // This is the name given to a category in the Performance Monitor.
        // Performance Monitor is under 'Event Viewer' in 'Computer Management' in Windows Administrative Tools.
        public const string SimSciServerCounterGroup = "SimSciServerCounters";

        // This is the description shown for the category in the Performance Monitor
        public const string SimSciServerCounterDescription = "SimCentral server counters.";

        // These are the names that get put into the Performance Monitor for the SimSciDataManagerService counters
        public const string RegisteredItemsByHandle = "RegisteredItemsByHandle";
        public const string RegisteredItemsByName = "RegisteredItemsByName";
        public const string BrowseFilter = "IBrowseFilter";
        public const string SimulationCount = "SimulationCount";
        public const string PendingCommandTaskCount = "PendingCommandTaskCount";
        public const string PendingFFTaskCount = "PendingFFTaskCount";
        public const string PendingCommandCount = "PendingCommandCount";
        public const string SessionCount = "SessionCount";
        public const string VirtStatAlertLevel = "VirtStatAlertLevel";
        public const string VirtStatTotalReserved = "VirtStatTotalReserved";
        public const string VirtStatTotalAllocated = "VirtStatTotalAllocated";
        public const string VirtStatGlobalTotalReserved = "VirtStatGlobalTotalReserved";
        public const string VirtStatGlobalTotalAllocated = "VirtStatGlobalTotalAllocated";

        public static List<string> ClientCounters { get; } = new List<string> { SimulationClientIDataMonitorCount, SimulationClientIDataProcessedObjectCount, SimulationMonitorCount, ActiveMonitorCount, MsgQueueLength };
        public static List<string> ServerCounters { get; } = new List<string> { RegisteredItemsByHandle, RegisteredItemsByName, BrowseFilter, SimulationCount, SessionCount, PendingCommandTaskCount, PendingFFTaskCount, PendingCommandCount, IDataPendingObjectCount, IDataProcessingTime, VirtStatAlertLevel, VirtStatTotalReserved, VirtStatTotalAllocated, VirtStatGlobalTotalReserved, VirtStatGlobalTotalAllocated };

    }
}
