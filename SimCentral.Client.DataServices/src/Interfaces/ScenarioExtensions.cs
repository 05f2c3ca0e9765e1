/*
 * Subscribes and unsubscribes the command monitor of a scenario through the generic monitoring
 * calls. Both name the same monitor, so a setup is undone by unsubscribing the same scenario.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class ScenarioExtensions
    {
        public static void SetupMonitorForScenarioCommands(this IMonitoringService monitoringService,  IScenario scenario)
        {
            monitoringService.GenericSetupMonitorForObject(scenario, IBrowseMonitors.ScenarioCommands);
        }

        public static void UnsubscribeScenarioCommands(this IMonitoringService monitoringService, IScenario scenario)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(scenario, IBrowseMonitors.ScenarioCommands);
        }
    }
}
