using System;
using System.Collections;
using System.Collections.Specialized;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using System.Windows.Threading;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing
{
    /// <summary>
    /// This singleton class manages raising of CRUD events for a monitor. 
    /// Since it is a singleton its CrudCollectionProcessed can be shared with all monitors.
    /// It raises Added, Updated and Deleted CollectionChanged events.
    /// </summary>
    public class MonitorCollectionManager: IMonitorCollectionManager
    {
        /// <summary>
        /// The shared default instance
        /// </summary>
        public static readonly IMonitorCollectionManager Default = new MonitorCollectionManager();

        /// <summary>
        /// This method is tread safe and can be called from any thread.
        /// </summary>
        /// <param name="monitor">The monitor whose entities raise the events</param>
        /// <param name="dispatcher">The dispatcher on which to raise the CollectionChanged events of <see cref="IInternalMonitor.Entities"/></param>
        /// <param name="addedCollection">The list to be added</param>
        /// <param name="updatedCollection">The list to be updated</param>
        /// <param name="oldCollection">The list of replaced items</param>
        /// <param name="deletedCollection">The list to be deleted</param>
        public void RaiseCollectionChanged(IInternalMonitor monitor, Dispatcher dispatcher, IList addedCollection, IList updatedCollection, IList oldCollection, IList deletedCollection)
        {
            // Any exception thrown while checking the dispatcher thread or raising the events is
            // swallowed, so a failed notification never reaches the caller.
            try
            {
                // Events are queued on the dispatcher only while its thread is alive and STA;
                // otherwise they are raised at once on the calling thread, so handlers must cope
                // with either thread.
                if (dispatcher.Thread.IsAlive && dispatcher.Thread.GetApartmentState() == System.Threading.ApartmentState.STA)
                {
                    // BeginInvoke returns without waiting, so the events run later, and the passed
                    // lists must not be changed by the caller after this call.
                    dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        RaiseCrudCollectionChanged(monitor, addedCollection, updatedCollection, oldCollection,
                            deletedCollection);
                    }));
                }
                else
                {
                    RaiseCrudCollectionChanged(monitor, addedCollection, updatedCollection, oldCollection,
                     deletedCollection);
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// This method raises the Remove, Add and Replace CollectionChanged events of <see cref="IInternalMonitor.Entities"/>
        /// </summary>
        /// <remarks>
        /// Each raised batch increases the monitor's EntitiesCount by the number of its items.
        /// </remarks>
        private static void RaiseCrudCollectionChanged(IInternalMonitor monitor, IList addedCollection, IList updatedCollection, IList oldCollection, IList deletedCollection)
        {
            // Order is Remove, then Add, then Replace, so a key deleted and re-added in one batch
            // ends up present for listeners.
            if (deletedCollection != null && deletedCollection.Count > 0)
            {
                // calculating the items in the cache greater than zero
                monitor.EntitiesCount += deletedCollection.Count;
                // EntitiesCount is raised before the event so that a handler calling
                // CrudCollectionProcessed synchronously brings it back to its prior value, not
                // below it.
                monitor.Entities.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, deletedCollection));
            }

            if (addedCollection != null && addedCollection.Count > 0)
            {
                // calculating the items in the cache greater than zero
                monitor.EntitiesCount += addedCollection.Count;
                monitor.Entities.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedCollection));
            }

            if (updatedCollection != null && updatedCollection.Count > 0)
            {
                // calculating the items in the cache greater than zero
                monitor.EntitiesCount += updatedCollection.Count;
                // Replace pairs updatedCollection with oldCollection; a null oldCollection is
                // replaced by updatedCollection itself.
                monitor.Entities.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, updatedCollection, oldCollection ?? updatedCollection));
            }
        }

        /// <summary>
        /// When all the items of the CRUD collection has been processed
        /// The monitor's CrudCollectionProcessed should be called.
        /// </summary>
        /// <remarks>
        /// This decreases the monitor's EntitiesCount by the number of processed items.
        /// 
        /// See also <seealso cref="IInternalMonitor.Entities"/>
        /// </remarks>
        public void CrudCollectionProcessed(
            IInternalMonitor monitor,
            NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Must mirror RaiseCrudCollectionChanged: Add and Replace batches were counted by
            // their new items. For example, 3 added and 2 updated raise the count by 5, and
            // processing both events lowers it by 5 again.
            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Add ||
                notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Replace)
            {
                // calculating the items in the cache
                monitor.EntitiesCount -= notifyCollectionChangedEventArgs.NewItems.Count;
            }

            // Remove batches were counted by the deleted items, which the event args carry as
            // OldItems.
            if (notifyCollectionChangedEventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                // calculating the items in the cache
                monitor.EntitiesCount -= notifyCollectionChangedEventArgs.OldItems.Count;
            }
        }
    }
}
