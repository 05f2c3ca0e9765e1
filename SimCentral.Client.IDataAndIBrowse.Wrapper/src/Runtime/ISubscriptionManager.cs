namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// An IData subscription as the client's data model uses it: the items of its objects'
    /// attributes are subscribed and unsubscribed, and the values polled while it runs are handed
    /// to the objects.
    /// </summary>
    public interface ISubscriptionManager<T> : System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        IRuntimeDataCollection<T> MonitoredItemValues { get; }

        IIndexedRuntimeDataCollection<T, ulong> IndexedMonitoredItems { get; }

        void Create(long queueSize, ulong sampleInterval, double requestedPollingPeriod);

        Task Start();

        void Stop();

        void SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection);

        void SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<Tuple<long, string>> arrayElements, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection);

        Task<RuntimeDataCollection<TIn>> ReadAsync<TIn>(IReadOnlyList<string> objectSyntaxCollection, ulong[] itemIds);

        Task UnsubscribeKeywordItems();

        Task UnsubscribeDeletedSimObjectItems(long objectId);

        Task UnsubscribeDeletedSimObjectItemsById(long objectId, string elementKey, IPublishable publishedObject);

        Task UnsubscribeDeletedSimObjectItemsByName(string objectName, IPublishable publishedObject);

        Task UnsubscribeDeletedSimObjectItemsByName(string objectName, string elementKey, IPublishable publishedObject);

        void UnsubscribeAllItemsBasedOnParentMonitor(int monitorId);

        void ClearCachedData();

        void PublishDataOnSubscriptionStop();

        /// <summary>The server's id of the subscription.</summary>
        long SubscriptionId { get; }

        /// <summary>How many value updates wait to be applied to the model.</summary>
        int PendingUpdatesCount { get; set; }

        /// <summary>True once the subscription's items have been sent to the server.</summary>
        bool IsStarted { get; }

        /// <summary>True while the values are polled.</summary>
        bool IsRunning { get; }

        /// <summary>True for a manager of array values (data points).</summary>
        bool IsArrayType { get; set; }

        /// <summary>Subscribes the requested values of the simulation with key <paramref name="simObjectKey"/>.</summary>
        void SubscribeItems(long simObjectKey, IReadOnlyList<RuntimeDataRequest<T>> runtimeDataRequestCollection, bool includeSubModel = true);

        /// <summary>Subscribes keyword values (the equation editor's).</summary>
        void SubscribeKeywordItems(long simObjectKey, IReadOnlyList<RuntimeDataRequest<T>> runtimeDataRequestCollection);

        /// <summary>Registers the requested values for a one-off read; returns their ids and names.</summary>
        List<Tuple<ulong, string>> SubscribeItemsForRead(long simObjectKey, IReadOnlyList<RuntimeDataRequest<T>> runtimeDataRequestCollection);

        /// <summary>Ends the subscriptions of the requested values.</summary>
        Task UnsubscribeItems(IReadOnlyList<RuntimeDataRequest<T>> runtimeDataRequestCollection);
    }

    /// <summary>
    /// An IData subscription with what its owner does to it.
    /// </summary>
    public interface IInternalSubscriptionManager<T> : ISubscriptionManager<T>
    {
        /// <summary>Set by the owner once the items are sent.</summary>
        new bool IsStarted { get; set; }

        /// <summary>The simulation whose values the manager subscribes.</summary>
        void SetSimulationId(long simulationId);
    }
}
