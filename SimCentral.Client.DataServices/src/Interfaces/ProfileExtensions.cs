/*
 * Subscribes and unsubscribes the children monitor of a profile through the generic monitoring
 * calls. Both name the same monitor, so an unsubscribe undoes a setup made with the same profile.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataServices.Interfaces
{
    public static class ProfileExtensions
    {
        public static void SetupMonitorForProfiles(this IMonitoringService monitoringService, IProfile profile)
        {
            monitoringService.GenericSetupMonitorForObject(profile, IBrowseMonitors.ProfileChildren);
        }

        public static void UnsubscribeProfiles(this IMonitoringService monitoringService, IProfile profile)
        {
            monitoringService.GenericUnsubscribeMonitorForObject(profile, IBrowseMonitors.ProfileChildren);
        }
    }
}
