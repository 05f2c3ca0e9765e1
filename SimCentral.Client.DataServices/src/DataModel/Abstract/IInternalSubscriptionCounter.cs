/*
 * Adds internal operations to the subscription counter that reset counts, either every count at
 * once or one monitor type's.
 */
using Ixvoto.Utilities.IBrowse;

namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    internal interface IInternalSubscriptionCounter : ISubscriptionCounter
    {
        void ClearAllCounter();

        void ClearCounter(IBrowseMonitors type);
    }
}
