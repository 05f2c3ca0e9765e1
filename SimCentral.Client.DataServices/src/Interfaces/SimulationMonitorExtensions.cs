/*
 * Adds one extension on the monitoring service that starts monitoring a simulation's main
 * flowsheet. It reads simulation.MainFlowsheet directly, so the simulation must be non-null, and
 * it passes an empty filter array.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class SimulationMonitorExtensions
    {
        /// <summary>
        /// Monitors the model hierarchy of the simulation's main flowsheet.
        /// </summary>
        public static void SetupMainFlowsheetMonitor(this IMonitoringService monitoringService, ISimulation simulation)
        {
            monitoringService.SetupMonitorForMainFlowSheet(simulation.MainFlowsheet, new Ixvoto.Utilities.Entities.BrowseFilters.Filter[0]);
        }
    }
}
