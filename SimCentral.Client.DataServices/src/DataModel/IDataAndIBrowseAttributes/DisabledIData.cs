/*
 * Satisfies the item-attribute contract and both subscription-manager contracts, for object and
 * for byte[] values, without reaching any data source. Every subscribe, monitor and unsubscribe
 * call returns at once with no effect, Task-returning members give an already completed task, and
 * reads and read-subscriptions give new empty results. Both SubscriptionManager properties return
 * this same instance. Members whose signatures clash between the two generic flavours, or with a
 * public void overload, are implemented explicitly, so which body runs depends on the static type
 * the caller holds. The only state is four collections that the class never fills and the
 * IsArrayType value.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    /// <summary>
    /// Class for disabled idata
    /// </summary>
    [SimCentralFeature(nameof(DisabledIData))]
    [ExcludeFromCodeCoverage]
    public sealed class DisabledIData : IDataItemAttributes, ISubscriptionManager<object>, ISubscriptionManager<byte[]>
    {
        /// <summary>
        /// Returned by ISubscriptionManager&lt;object&gt;.MonitoredItemValues; created once per
        /// instance, and nothing in this class adds to it.
        /// </summary>
        private readonly IRuntimeDataCollection<object> monitoredItemValues = new RuntimeDataCollection<object>();
        /// <summary>
        /// Indexed counterpart for the object flavour, keyed by ulong, returned by
        /// ISubscriptionManager&lt;object&gt;.IndexedMonitoredItems.
        /// </summary>
        private readonly IIndexedRuntimeDataCollection<object, ulong> indexedMonitoredItems = new IndexedRuntimeDataCollection<object, ulong>();

        /// <summary>
        /// The byte[] flavour gets its own instances, so contents added through one interface do
        /// not show up through the other.
        /// </summary>
        private readonly IRuntimeDataCollection<byte[]> monitoredItemValues1 = new RuntimeDataCollection<byte[]>();
        private readonly IIndexedRuntimeDataCollection<byte[], ulong> indexedMonitoredItems1 = new IndexedRuntimeDataCollection<byte[], ulong>();

        /// <summary>
        /// Returns this, so code holding the object flavour talks to the same instance as code
        /// holding the byte[] flavour.
        /// </summary>
        public ISubscriptionManager<object> SubscriptionManager => this;

        public ISubscriptionManager<byte[]> SubscriptionManagerDataPoint => this;
        /// <summary>
        /// With params, a call with no arguments passes an empty array; the values are ignored
        /// either way.
        /// </summary>
        public void SubscribeObjectValueRange(params RuntimeDataRequest<object>[] values)
        {
        }

        /// <summary>
        /// Ignores every argument, including the isRootModel default of false.
        /// </summary>
        public void SubscribeObjectValues(long objectKey, IPublishable objectReference, EngineeringType objectType, IDataKey attributeKey, bool isRootModel = false)
        {
        }

        public void SubscribeKeywordObjectValues(long objectKey, IPublishable objectReference, EngineeringType objectType, IDataKey attributeKey)
        {
        }

        public void SubscribeObjectValuesWithObjectName(string objectName, IPublishable objectReference, EngineeringType objectType, string component, IDataKey attributeKey)
        {
        }

        public void SubscribeObjectValuesForParameter(long objectKey, IPublishable objectReference, EngineeringType objectType, string serverParameterType, IDataKey attributeKey, bool isRootModel = false)
        {
        }

        public void SubscribeObjectValuesForArrays(long objectKey, IPublishable objectReference, EngineeringType objectType, string component, IDataKey attributeKey, bool isRootModel = false)
        {
        }
        public void SubscribeKeywordObjectValuesForArrays(long objectKey, IPublishable objectReference, EngineeringType objectType, string component, IDataKey attributeKey)
        {
        }

        /// <summary>
        /// Returns false for any id and key, so a caller that checks first always sees no parent
        /// subscription.
        /// </summary>
        public bool IsParentObjectSubscriptionExists(long objectId, IDataKey attributeDataKey)
        {
            return false;
        }
        /// <summary>
        /// monitorId defaults to 0; no monitoring is started for any id.
        /// </summary>
        public void MonitorKeywordObjectValues(int monitorId = 0)
        {
        }

        /// <summary>
        /// includeSubModel defaults to true, but neither argument changes anything.
        /// </summary>
        public void MonitorObjectValues(int monitorId = 0, bool includeSubModel = true)
        {
        }

        /// <summary>
        /// No publishing begins.
        /// </summary>
        public void PublishStarts()
        {
        }

        /// <summary>
        /// No subscriptions are held, so there is nothing to remove.
        /// </summary>
        public void UnsubscribeObjectValues()
        {
        }

        /// <summary>
        /// These Task-returning unsubscribe members return a completed task, so awaiting the
        /// result finishes at once.
        /// </summary>
        Task ISubscriptionManager<object>.UnsubscribeDeletedSimObjectItemsByName(string objectName, IPublishable publishedObject)
        {
            return Task.CompletedTask;
        }
        /// <summary>
        /// Same completed task for the byte[] flavour.
        /// </summary>
        Task ISubscriptionManager<byte[]>.UnsubscribeDeletedSimObjectItemsByName(string objectName, IPublishable publishedObject)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// A public void overload can share these parameters with the explicit Task versions
        /// because explicit implementations are reached only through the interface; a call on a
        /// DisabledIData reference binds here.
        /// </summary>
        public void UnsubscribeDeletedSimObjectItemsByName(string objectName, IPublishable publishedObject)
        {
        }
        /// <summary>
        /// Same split as the two-argument overload: this void body runs for class-typed calls, the
        /// Task versions for interface-typed calls.
        /// </summary>
        public void UnsubscribeDeletedSimObjectItemsByName(string objectName, string elementKey, IPublishable publishedObject)
        {
        }
        Task ISubscriptionManager<object>.UnsubscribeDeletedSimObjectItemsByName(string objectName, string elementKey, IPublishable publishedObject)
        {
            return Task.CompletedTask;
        }

        Task ISubscriptionManager<byte[]>.UnsubscribeDeletedSimObjectItemsByName(string objectName, string elementKey, IPublishable publishedObject)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each of these explicit properties returns its own flavour's field, so repeated reads
        /// give the same instance.
        /// </summary>
        IRuntimeDataCollection<byte[]> ISubscriptionManager<byte[]>.MonitoredItemValues => this.monitoredItemValues1;

        IIndexedRuntimeDataCollection<byte[], ulong> ISubscriptionManager<byte[]>.IndexedMonitoredItems => this.indexedMonitoredItems1;

        IRuntimeDataCollection<object> ISubscriptionManager<object>.MonitoredItemValues => this.monitoredItemValues;
        IIndexedRuntimeDataCollection<object, ulong> ISubscriptionManager<object>.IndexedMonitoredItems => this.indexedMonitoredItems;

        /// <summary>
        /// Get-only with no assignment anywhere, so it stays 0.
        /// </summary>
        public long SubscriptionId { get; }

        /// <summary>
        /// The getter always yields 0 and the setter discards its value: after setting 5, a read
        /// still gives 0.
        /// </summary>
        public int PendingUpdatesCount { get => 0; set { } }

        /// <summary>
        /// queueSize, sampleInterval and requestedPollingPeriod are ignored; no subscription is
        /// created, yet Start still completes.
        /// </summary>
        void ISubscriptionManager<object>.Create(long queueSize, ulong sampleInterval, double requestedPollingPeriod)
        {
        }
        void ISubscriptionManager<byte[]>.Create(long queueSize, ulong sampleInterval, double requestedPollingPeriod)
        {
        }

        /// <summary>
        /// Reports true even when Create and Start were never called, so code waiting for a started
        /// state goes on at once.
        /// </summary>
        public bool IsStarted => true;

        /// <summary>
        /// Likewise true from construction onward, whatever calls came before.
        /// </summary>
        public bool IsRunning => true;

        Task ISubscriptionManager<object>.Start()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Explicit because the object flavour has an overload with the same parameters.
        /// </summary>
        void ISubscriptionManager<byte[]>.SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection)
        {
        }

        void ISubscriptionManager<byte[]>.SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<Tuple<long, string>> arrayElements, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection)
        {
        }

        /// <summary>
        /// The public RequestData overloads differ by element type between the flavours, so both
        /// can stay public.
        /// </summary>
        public void SubscribeItems(long simObjectKey, IReadOnlyList<RuntimeDataRequest<byte[]>> runtimeDataRequestCollection, bool includeSubModel = true)
        {
        }

        public void SubscribeKeywordItems(long simObjectKey, IReadOnlyList<RuntimeDataRequest<byte[]>> runtimeDataRequestCollection)
        {
        }

        /// <summary>
        /// Builds a new empty list on each call, so a caller may change it without affecting later
        /// calls; it carries no item ids for ReadAsync.
        /// </summary>
        public List<Tuple<ulong, string>> SubscribeItemsForRead(long simObjectKey, IReadOnlyList<RuntimeDataRequest<byte[]>> runtimeDataRequestCollection)
        {
            return new List<Tuple<ulong, string>>();
        }

        /// <summary>
        /// Wraps a new empty collection of the caller-chosen TIn in a finished task; the arguments
        /// are not touched, so null ones raise nothing here.
        /// </summary>
        Task<RuntimeDataCollection<TIn>> ISubscriptionManager<byte[]>.ReadAsync<TIn>(IReadOnlyList<string> objectSyntaxCollection, ulong[] itemIds)
        {
            return Task.FromResult(new RuntimeDataCollection<TIn>());
        }

        /// <summary>
        /// Has no effect whether or not Start was called first.
        /// </summary>
        void ISubscriptionManager<byte[]>.Stop()
        {
        }

        Task ISubscriptionManager<byte[]>.Start()
        {
            return Task.CompletedTask;
        }

        void ISubscriptionManager<object>.SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection)
        {
        }

        void ISubscriptionManager<object>.SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<Tuple<long, string>> arrayElements, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection)
        {
        }

        public void SubscribeItems(long simObjectKey, IReadOnlyList<RuntimeDataRequest<object>> runtimeDataRequestCollection, bool includeSubModel = true)
        {
        }

        public void SubscribeKeywordItems(long simObjectKey, IReadOnlyList<RuntimeDataRequest<object>> runtimeDataRequestCollection)
        {
        }

        /// <summary>
        /// Same empty-list result as the byte[] overload.
        /// </summary>
        public List<Tuple<ulong, string>> SubscribeItemsForRead(long simObjectKey, IReadOnlyList<RuntimeDataRequest<object>> runtimeDataRequestCollection)
        {
            return new List<Tuple<ulong, string>>();
        }

        Task<RuntimeDataCollection<TIn>> ISubscriptionManager<object>.ReadAsync<TIn>(IReadOnlyList<string> objectSyntaxCollection, ulong[] itemIds)
        {
            // Completes at once with an empty collection, as in the byte[] flavour.
            return Task.FromResult(new RuntimeDataCollection<TIn>());
        }

        void ISubscriptionManager<object>.Stop()
        {
        }

        /// <summary>
        /// A plain auto property: whatever a caller sets is what later reads return, and nothing
        /// else in the class looks at it.
        /// </summary>
        public bool IsArrayType { get; set; }

        /// <summary>
        /// Returns a completed task, as with the other Task-returning unsubscribe members.
        /// </summary>
        Task ISubscriptionManager<object>.UnsubscribeKeywordItems()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Completes at once; the requests are not inspected, so an empty or null list behaves the
        /// same.
        /// </summary>
        public Task UnsubscribeItems(IReadOnlyList<RuntimeDataRequest<byte[]>> runtimeDataRequestCollection)
        {
            return Task.CompletedTask;
        }

        void ISubscriptionManager<byte[]>.ClearCachedData()
        {
        }

        /// <summary>
        /// Nothing is published, since no data is ever gathered.
        /// </summary>
        void ISubscriptionManager<byte[]>.PublishDataOnSubscriptionStop()
        {
        }

        void ISubscriptionManager<byte[]>.UnsubscribeAllItemsBasedOnParentMonitor(int monitorId)
        {
        }

        /// <summary>
        /// Object-flavour counterpart, also an already completed task.
        /// </summary>
        public Task UnsubscribeItems(IReadOnlyList<RuntimeDataRequest<object>> runtimeDataRequestCollection)
        {
            return Task.CompletedTask;
        }

        Task ISubscriptionManager<byte[]>.UnsubscribeKeywordItems()
        {
            return Task.CompletedTask;
        }

        void ISubscriptionManager<object>.ClearCachedData()
        {
        }

        void ISubscriptionManager<object>.PublishDataOnSubscriptionStop()
        {
        }

        void ISubscriptionManager<object>.UnsubscribeAllItemsBasedOnParentMonitor(int monitorId)
        {
        }

        /// <summary>
        /// Public void form for class-typed callers; the interface-typed calls reach the explicit
        /// Task versions below.
        /// </summary>
        public void UnsubscribeDeletedSimObjectItems(long objectId)
        {
        }

        Task ISubscriptionManager<object>.UnsubscribeDeletedSimObjectItems(long objectId)
        {
            return Task.CompletedTask;
        }

        Task ISubscriptionManager<byte[]>.UnsubscribeDeletedSimObjectItems(long objectId)
        {
            return Task.CompletedTask;
        }

        public void UnsubscribeDeletedKeywordItems()
        {
        }

        /// <summary>
        /// monitorId is ignored, so any value, 0 included, does nothing.
        /// </summary>
        public void UnsubscribeClosedSimObjectItems(int monitorId)
        {
        }

        public void UnsubscribeKeyword()
        {
        }
        public void Unsubscribe()
        {
        }
        /// <summary>
        /// Holds no resources, so calling it more than once, or calling other members afterward,
        /// changes nothing.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The custom accessors keep no delegate, so handlers added here are not stored, are never
        /// called, and are not kept alive by this instance.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add { }
            remove {}
        }

        /// <summary>
        /// Public void form; the two explicit Task versions below serve interface-typed callers.
        /// </summary>
        public void UnsubscribeDeletedSimObjectItemsById(long objectId, string elementKey, IPublishable publishedObject)
        {
        }

        Task ISubscriptionManager<object>.UnsubscribeDeletedSimObjectItemsById(long objectId, string elementKey, IPublishable publishedObject)
        {
            return Task.CompletedTask;
        }

        Task ISubscriptionManager<byte[]>.UnsubscribeDeletedSimObjectItemsById(long objectId, string elementKey, IPublishable publishedObject)
        {
            return Task.CompletedTask;
        }
    }
}
