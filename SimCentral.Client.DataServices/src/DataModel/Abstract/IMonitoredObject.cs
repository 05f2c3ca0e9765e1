/*
 * Declares per-type monitor registration for an object, keyed by IBrowseMonitors, on top of the
 * subscription counts inherited from ISubscriptionCounter. Monitors are registered, looked up,
 * tested and unregistered by type, and a secondary monitor can also be fetched for a type.
 * Subscriptions can be cleared for one type, or all of them for a given simulation.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    public interface IMonitoredObject : ISubscriptionCounter
    {
        void RegisterMonitor(IMonitor newMonitor, IBrowseMonitors monitorType);

        void UnregisterMonitor(IBrowseMonitors monitorType);

        bool HasMonitorForType(IBrowseMonitors monitorType);

        IMonitor GetMonitorForType(IBrowseMonitors monitorType);

        IMonitor GetSecondaryMonitorForType(IBrowseMonitors monitorType);

        void ClearAllSubscription(ISimulation sim);

        void ClearSubscription(IBrowseMonitors type);
    }
}
