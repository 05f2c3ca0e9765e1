namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using Ixvoto.Utilities.IBrowse;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;
    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// Implementation class for <see cref="IBrowseMonitorCollection"/>
    /// </summary>
    /// <typeparam name="T">
    ///   <see cref="ISimObject"/> type derived parent objects
    /// </typeparam>
    public abstract class IBrowseMonitorCollectionBase<T> : IBrowseMonitorCollection<T> where T : class, ISimObject
    {
        /// <summary>
        /// Receives collection change notifications for every monitor this instance sets up.
        /// </summary>
        private readonly IBrowseItemQueueManager queueManager;
        /// <summary>
        /// Initializes a new instance of the <see cref="IBrowseMonitorCollectionBase{T}"/> class.
        /// </summary>
        /// <param name="queueManager">Runtime queue manager.</param>
        protected IBrowseMonitorCollectionBase(IBrowseItemQueueManager queueManager)
        {
            // Fails at construction so a missing queue manager never surfaces later inside a
            // collection-changed handler.
            Extensions.ThrowIfNullArgument(queueManager, nameof(queueManager), string.Empty);

            this.queueManager = queueManager;
        }

        /// <summary>
        /// Manage entities' collection changes.
        /// </summary>
        /// <param name="monitorType">Browse type.</param>
        /// <param name="parent">Browse parent object.</param>
        /// <param name="e">Collections changed event args.</param>
        public virtual void EntitiesCollectionChanged(IBrowseMonitors monitorType, T parent, NotifyCollectionChangedEventArgs e)
        {
            // Monitoring is refreshed before the queue is reset, so the queue length is set after
            // the new entities are registered.
            parent.Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues();
            this.queueManager.ResetMessageQueueLength(parent, e, monitorType);
        }

        /// <summary>
        /// Configures the <paramref name="parentObject"/> monitor.
        /// </summary>
        public void SetupMonitor(T parentObject, IBrowseMonitors type)
        {
            // The parent's ObjectId is passed as the monitor id, so each parent object and browse
            // type gets its own monitor.
            IInternalMonitor monitor = BrowseItemAttributes.SetupIBrowseMonitor(parentObject, type, parentObject.ObjectId);
            // The handler is attached before Start so changes raised as monitoring begins are not
            // missed; the lambda captures type and parent, keeping both alive as long as the
            // monitor's collection.
            monitor.Entities.CollectionChanged += (_, e) => this.EntitiesCollectionChanged(type, parentObject, e);
            // Starting uses the parent's current name; a later rename does not restart the
            // monitor.
            monitor.Start(parentObject.Name);
        }

        /// <summary>
        /// Unregister from monitoring
        /// </summary>
        public virtual void UnregisterMonitor(T parentObject, IBrowseMonitors type)
        {
            // Only the monitor registration is removed; the handler added in SetupMonitor is not
            // detached here.
            parentObject.Monitoring.UnregisterMonitor(type);
        }
    }
}
