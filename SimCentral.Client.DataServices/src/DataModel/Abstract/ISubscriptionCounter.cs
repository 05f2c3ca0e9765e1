/*
 * Declares subscription counting per monitor type: increment and decrement each return an int, and
 * both a per-type count and a total across types can be read.
 */
using Ixvoto.Utilities.IBrowse;

namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    public interface ISubscriptionCounter
    {
        int IncrementSubscription(IBrowseMonitors monitorType);

        int DecrementSubscription(IBrowseMonitors monitorType);

        int GetTotalSubscriptionCount();

        int GetsubscriptionCount(IBrowseMonitors monitorType);
    }
}
