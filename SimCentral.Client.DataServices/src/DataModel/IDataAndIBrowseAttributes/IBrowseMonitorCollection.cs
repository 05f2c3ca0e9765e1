/*
 * Declares typed monitor setup and unregistration for a parent object and monitor type, extending
 * the non-generic IBrowseMonitorCollection.
 */
using Ixvoto.Utilities.IBrowse;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseMonitorCollection<in T> : IBrowseMonitorCollection
    {
        void SetupMonitor(T parentObject, IBrowseMonitors type);

        void UnregisterMonitor(T parentObject, IBrowseMonitors type);
    }
}
