/*
 * Declares two bookkeeping operations: reducing a data-model delta count, and resetting a
 * message-queue length for a model, given a collection-change event and its related monitor type.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Specialized;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseItemQueueManager
    {
        void ReduceDataModelDeltaCount();

        void ResetMessageQueueLength(ISimObject model, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs, IBrowseMonitors relatedMonitor);
    }
}
