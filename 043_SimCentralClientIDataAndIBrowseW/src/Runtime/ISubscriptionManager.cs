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
    public interface ISubscriptionManager<T>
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
    }

    /// <summary>
    /// An IData subscription with what its owner does to it.
    /// </summary>
    public interface IInternalSubscriptionManager<T> : ISubscriptionManager<T>
    {
    }
}
