/*
 * Two dictionaries hold the state, each locked on itself: monitors by type and subscriber counts
 * by type. They are independent, so registering a monitor does not change a count and counting
 * does not make a monitor. Only ClearSubscription and ClearAllSubscription reset both.
 * RegisterMonitor disposes a replaced monitor while holding the lock, whereas UnregisterMonitor
 * and ClearAllSubscription dispose after releasing it.
 */
namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces;
    using Ixvoto.Utilities.IBrowse;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

    /// <summary>
    /// The IBrowse monitors of one object, one per monitor type, and how many subscribers each
    /// monitor type has. A type the object has no monitor for is looked up in its container (its
    /// simulation) as the secondary monitor.
    /// </summary>
    public class MonitorOwner : IMonitoredObject, IInternalSubscriptionCounter
    {
        private readonly IContainerObject owner;
        private readonly Dictionary<IBrowseMonitors, IMonitor> monitors = new Dictionary<IBrowseMonitors, IMonitor>();
        private readonly Dictionary<IBrowseMonitors, int> subscriptions = new Dictionary<IBrowseMonitors, int>();

        public MonitorOwner(IContainerObject owner)
        {
            this.owner = owner;
        }

        public void RegisterMonitor(IMonitor newMonitor, IBrowseMonitors monitorType)
        {
            lock (this.monitors)
            {
                // A different monitor already under this type is disposed; registering the same
                // instance again keeps it alive.
                if (this.monitors.TryGetValue(monitorType, out var oldMonitor) && !ReferenceEquals(oldMonitor, newMonitor))
                {
                    oldMonitor.Dispose();
                }

                this.monitors[monitorType] = newMonitor;
            }
        }

        public void UnregisterMonitor(IBrowseMonitors monitorType)
        {
            IMonitor monitor;
            lock (this.monitors)
            {
                // An unregistered type is a no-op.
                if (!this.monitors.TryGetValue(monitorType, out monitor))
                {
                    return;
                }

                this.monitors.Remove(monitorType);
            }

            // Dispose runs outside the lock, after the entry is gone, so other threads can no
            // longer reach this monitor through the map.
            monitor.Dispose();
        }

        public bool HasMonitorForType(IBrowseMonitors monitorType)
        {
            lock (this.monitors)
            {
                return this.monitors.ContainsKey(monitorType);
            }
        }

        public IMonitor GetMonitorForType(IBrowseMonitors monitorType)
        {
            lock (this.monitors)
            {
                return this.monitors.TryGetValue(monitorType, out var monitor) ? monitor : null;
            }
        }

        public IMonitor GetSecondaryMonitorForType(IBrowseMonitors monitorType)
        {
            // Null when there is no owner or container, when the object is its own container, or
            // when the container's monitoring is not set.
            var container = this.owner?.Container;
            if (container == null || ReferenceEquals(container, this.owner) || !container.IsMonitoringSet())
            {
                return null;
            }

            return container.Monitoring.GetMonitorForType(monitorType);
        }

        /// <summary>
        /// Ends every monitor of the object and forgets its subscribers.
        /// </summary>
        public void ClearAllSubscription(ISimulation sim)
        {
            List<IMonitor> ended;
            lock (this.monitors)
            {
                // The monitors are copied and the map emptied under the lock; disposal then
                // happens outside it.
                ended = this.monitors.Values.ToList();
                this.monitors.Clear();
            }

            foreach (var monitor in ended)
            {
                monitor.Dispose();
            }

            this.ClearAllCounter();
        }

        public void ClearSubscription(IBrowseMonitors type)
        {
            // Monitor and counter are removed under separate locks, so another thread may briefly
            // see the monitor gone while the count remains.
            this.UnregisterMonitor(type);
            this.ClearCounter(type);
        }

        public int IncrementSubscription(IBrowseMonitors monitorType)
        {
            lock (this.subscriptions)
            {
                // A missing type reads as 0, so its first increment returns 1.
                this.subscriptions.TryGetValue(monitorType, out var count);
                this.subscriptions[monitorType] = ++count;
                return count;
            }
        }

        /// <summary>
        /// One subscriber fewer; never below none.
        /// </summary>
        public int DecrementSubscription(IBrowseMonitors monitorType)
        {
            lock (this.subscriptions)
            {
                this.subscriptions.TryGetValue(monitorType, out var count);
                // Example: 3 becomes 2, while 0 or a missing type stays 0, and that 0 is still
                // stored under the type.
                count = count > 0 ? count - 1 : 0;
                this.subscriptions[monitorType] = count;
                return count;
            }
        }

        public int GetTotalSubscriptionCount()
        {
            lock (this.subscriptions)
            {
                return this.subscriptions.Values.Sum();
            }
        }

        public int GetsubscriptionCount(IBrowseMonitors monitorType)
        {
            lock (this.subscriptions)
            {
                // An unknown type counts as 0.
                return this.subscriptions.TryGetValue(monitorType, out var count) ? count : 0;
            }
        }

        /// <summary>
        /// Only the counters are cleared; registered monitors stay.
        /// </summary>
        public void ClearAllCounter()
        {
            lock (this.subscriptions)
            {
                this.subscriptions.Clear();
            }
        }

        public void ClearCounter(IBrowseMonitors type)
        {
            lock (this.subscriptions)
            {
                this.subscriptions.Remove(type);
            }
        }
    }
}
