using System.Collections;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    /// <summary>
    /// Defines the members used to raise and track CRUD events of a monitor.
    /// </summary>
    public interface IMonitorCollectionManager
    {
        /// <summary>
        /// Raises the Remove, Add and Replace events for one monitor's Entities, on the given
        /// dispatcher where that is possible.
        /// </summary>
        void RaiseCollectionChanged(IInternalMonitor monitor, Dispatcher dispatcher, IList addedCollection, IList updatedCollection, IList oldCollection, IList deletedCollection);

        /// <summary>
        /// Lowers the monitor's EntitiesCount once a raised batch has been handled.
        /// </summary>
        void CrudCollectionProcessed(IInternalMonitor monitor, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs);
    }
}
