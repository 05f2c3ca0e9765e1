/*
 * Pairs monitor setup and unsubscribe calls for a simulation. One pair watches the children of a
 * connection-model simulation, and the other watches the children of a plain simulation. Each
 * unsubscribe names the same monitor as its setup, so the two pairs stay independent of each
 * other.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class SimulationExtensions
    {
        /// <summary>
        /// This pair takes an ISimulationConnectionModel and uses the connection-model monitor, not
        /// the simulation-children monitor used below.
        /// </summary>
        public static void SetupMonitorForConnectionModels(this IMonitoringService monitoringService, ISimulationConnectionModel simulation)
        {
            monitoringService.GenericSetupMonitorForObject(simulation, IBrowseMonitors.SimulationConnectionModelChildren);
        }

        public static void UnsubscribeConnectionModels(this IMonitoringService monitoringService, ISimulationConnectionModel simulation)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(simulation, IBrowseMonitors.SimulationConnectionModelChildren);
        }

        public static void SetupMonitorForSimulation(this IMonitoringService monitoringService, ISimulation simulation)
        {
            monitoringService.GenericSetupMonitorForObject(simulation, IBrowseMonitors.SimulationChildren);
        }

        public static void UnsubscribeSimulation(this IMonitoringService monitoringService, ISimulation simulation)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(simulation, IBrowseMonitors.SimulationChildren);
        }
    }
}
