using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The monitor of a variable's elements (an array variable's values), set up and released by the variable alone.
    /// </summary>
    public static class VariableMonitorExtensions
    {
        public static void GenericSetupMonitorForObject(this IMonitoringService monitoringService, IVariable variable)
        {
            monitoringService.GenericSetupMonitorForObject(variable, IBrowseMonitors.ModelElements);
        }

        public static void GenericUnsubscribeMonitorForObject(this IMonitoringService monitoringService, IVariable variable)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(variable, IBrowseMonitors.ModelElements);
        }
    }
}
