/*
 * Keeps two local indexes of a subscription's items: Entries, keyed by the id the server assigns,
 * and an ordered list that the interface exposes. Register fills both after AddMonitoredItems
 * returns ids, and Remove drops entries from both before asking the server in the background to
 * delete them. Publish looks up each returned value by id in Entries, so only items still indexed
 * receive values. Create must run first, because every server call uses the SubscriptionId it
 * stores. The simulation id set by SetSimulationId stands in when a caller passes a zero
 * simulation key. ReadAsync bypasses the subscription entirely.
 */
namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using NuGet.ASB.Consumers.Base.V1a.Contracts;
    using NuGet.ASB.Consumers.Browse.V1.Common;
    using NuGet.ASB.Consumers.Runtime.V2.Contracts;
    using VariantReader = NuGet.ASB.Consumers.Runtime.V2.Common.VariantReader;

    /// <summary>
    /// One IData subscription. Create opens it on the service; SubscribeItems adds a monitored item
    /// for each attribute of an object, named "{simulation object}.{object}:{attribute}"; Start
    /// polls Publish every polling period and sets each new value on its item (SetValue), which
    /// hands it to the item's object; Stop ends the polling.
    /// </summary>
    public class SubscriptionManager<T> : IInternalSubscriptionManager<T>
    {
        /// <summary>
        /// Non-null exactly between Start and Stop or Dispose; IsRunning reads it.
        /// </summary>
        private CancellationTokenSource polling;
        /// <summary>
        /// Zero until Create sets it, so a Start before Create polls with no delay.
        /// </summary>
        private TimeSpan pollingPeriod;

        /// <summary>
        /// Used for every server call; ReadAsync additionally needs it to be an IDataClientV2.
        /// </summary>
        public SubscriptionManager(IDataClientV2Operation dataClientV2)
        {
            this.DataClientV2 = dataClientV2;
        }

        public long SubscriptionId { get; private set; }

        /// <summary>
        /// Set by the owner once the items are sent; Stop clears it.
        /// </summary>
        public bool IsStarted { get; set; }

        public bool IsRunning
        {
            get { return this.polling != null; }
        }

        /// <summary>
        /// The monitored items by their item id.
        /// </summary>
        public IndexedRuntimeDataCollection<T, ulong> MonitoredItemValues { get; } = new IndexedRuntimeDataCollection<T, ulong>();

        protected IDataClientV2Operation DataClientV2 { get; }

        /// <summary>
        /// Opens the subscription; a failure of the service or of the connection comes back as
        /// the result or the exception of the call.
        /// </summary>
        public ArchestrAResult Create(long queueSize, ulong sampleInterval, double requestedPollingPeriod)
        {
            long subscriptionId;
            ArchestrAResult result = this.DataClientV2.CreateSubscription(queueSize, sampleInterval, out subscriptionId);
            // Stored even when the call failed, so later calls use whatever id came back.
            this.SubscriptionId = subscriptionId;
            // The period is given in milliseconds: 1000.0 becomes a one-second pause between
            // Publish calls.
            this.pollingPeriod = TimeSpan.FromMilliseconds(requestedPollingPeriod);
            if (result.Success)
            {
                // Hook for subclasses, run only on success.
                this.SetSubscriptionParameter();
            }

            return result;
        }

        public ArchestrAResult SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection)
        {
            var requests = new List<RuntimeData<T>>();
            var items = new MonitoredItemCollection();
            // attributeKeyCollection and objectTypeCollection are indexed in step with
            // keyCollection and must be at least as long, or the lookup throws.
            for (int i = 0; i < keyCollection.Count; i++)
            {
                var request = new RuntimeData<T> { ObjectKey = keyCollection[i], AttributeKey = attributeKeyCollection[i], ObjectType = objectTypeCollection[i] };
                // No element key is used here. Simulation 7, object 42 and Value give
                // "Sim::7.42:VALUE".
                request.ObjectName = ItemNames.Build(simObjectKey, request.ObjectKey, null, request.AttributeKey);
                requests.Add(request);
                items.Add(new MonitoredItem { Item = new ItemIdentity { Type = (ushort)ItemType.Registration, Name = request.ObjectName, ContextName = string.Empty }, Active = true, ActiveSpecified = true });
            }

            ItemStatusCollection status;
            ItemRegistrationCollection registrations;
            ArchestrAResult result = this.DataClientV2.AddMonitoredItems(this.SubscriptionId, items, true, out status, out registrations);
            // Registrations are paired with requests by position. Requests without a registration
            // keep Id 0 and stay unindexed; the status is ignored, and the result is returned
            // either way.
            for (int i = 0; registrations != null && i < registrations.Count && i < requests.Count; i++)
            {
                requests[i].Id = registrations[i].Id;
                requests[i].IsSubscribed = true;
                // Unlike Register, this path fills only the id index and not the ordered list. The
                // indexer overwrites any entry already at that id.
                this.MonitoredItemValues.Entries[requests[i].Id] = requests[i];
            }

            return result;
        }

        public Task Start()
        {
            // A new token source for each Start; Stop cancels it.
            this.polling = new CancellationTokenSource();
            CancellationToken token = this.polling.Token;
            return Task.Run(
                async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        // Runs on a pool thread; an exception from Publish ends the loop and
                        // faults the returned task.
                        this.Publish();
                        // The empty continuation absorbs the cancellation, so the loop ends
                        // through the while test and the task completes normally after Stop.
                        await Task.Delay(this.pollingPeriod, token).ContinueWith(t => { });
                    }
                },
                token);
        }

        public void Stop()
        {
            if (this.polling != null)
            {
                // Cancellation only stops the next delay or iteration; a Publish already in
                // progress finishes.
                this.polling.Cancel();
                this.polling = null;
            }

            this.IsStarted = false;
            // Subclass hook, run after polling has been told to stop.
            this.PublishDataOnSubscriptionStop();
        }

        /// <summary>
        /// Fetches the values the service queued since the last call and sets each on its item.
        /// </summary>
        public ArchestrAResult Publish()
        {
            ItemStatusCollection status;
            MonitoredItemValueCollection values;
            ArchestrAResult result = this.DataClientV2.Publish(this.SubscriptionId, out status, out values);
            // A null collection counts as empty; the result is returned even when the call failed.
            foreach (MonitoredItemValue value in values ?? new MonitoredItemValueCollection())
            {
                RuntimeData<T> item;
                // Values for ids no longer indexed, such as removed items, are skipped, and a null
                // value leaves the item's previous Value in place.
                if (value.Item != null && value.Value != null && value.Value.Value != null && this.MonitoredItemValues.Entries.TryGetValue(value.Item.Id, out item))
                {
                    var reader = new VariantReader(value.Value.Value);
                    this.SetValue(item, reader, reader.GetVariantType());
                }
            }

            return result;
        }

        public virtual void ClearCachedData()
        {
            // Only Value is reset; IsStale, the queued Values and the subscription stay untouched.
            foreach (RuntimeData<T> item in this.MonitoredItemValues)
            {
                item.Value = default(T);
            }
        }

        public virtual void PublishDataOnSubscriptionStop()
        {
        }

        /// <summary>
        /// Takes the value as the item's type (its text for text and object items) and hands the
        /// item to its object.
        /// </summary>
        protected virtual void SetValue(RuntimeData<T> monitoredItemValue, VariantReader reader, DataType dataType)
        {
            // The text is cast to T, so in this base version the cast throws for any T other than
            // string or object unless a subclass overrides SetValue.
            monitoredItemValue.Value = (T)reader.GetAsString();
            monitoredItemValue.IsStale = false;
            // Only RuntimeData<object> items are forwarded here; byte-array items are not handed
            // to their object.
            var objectItem = monitoredItemValue as RuntimeData<object>;
            if (objectItem != null && objectItem.ObjectReference != null)
            {
                objectItem.ObjectReference.ProcessIDataUpdate(objectItem);
            }
        }

        protected virtual void SetSubscriptionParameter()
        {
        }

        /// <summary>
        /// The ordered view of the same items that Entries indexes by id; Register and Remove keep
        /// the two in step.
        /// </summary>
        private readonly RuntimeDataCollection<T> monitoredList = new RuntimeDataCollection<T>();
        /// <summary>
        /// Zero until SetSimulationId; Register uses it whenever the caller's simulation key is
        /// zero.
        /// </summary>
        private long simulationId;
        private int pendingUpdatesCount;

        public event PropertyChangedEventHandler PropertyChanged;

        public int PendingUpdatesCount
        {
            get => this.pendingUpdatesCount;
            set
            {
                // PropertyChanged is raised only when the count actually changes.
                if (this.pendingUpdatesCount != value)
                {
                    this.pendingUpdatesCount = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.PendingUpdatesCount)));
                }
            }
        }

        public bool IsArrayType { get; set; }

        /// <summary>
        /// The interface sees the ordered list, while the public property of the same name is the
        /// id index.
        /// </summary>
        IRuntimeDataCollection<T> ISubscriptionManager<T>.MonitoredItemValues => this.monitoredList;

        IIndexedRuntimeDataCollection<T, ulong> ISubscriptionManager<T>.IndexedMonitoredItems => this.MonitoredItemValues;

        public void SetSimulationId(long simulationId)
        {
            this.simulationId = simulationId;
        }

        void ISubscriptionManager<T>.Create(long queueSize, ulong sampleInterval, double requestedPollingPeriod)
        {
            // The result code is discarded on this interface path.
            this.Create(queueSize, sampleInterval, requestedPollingPeriod);
        }

        void ISubscriptionManager<T>.SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection)
        {
            this.SubscribeItems(simObjectKey, keyCollection, attributeKeyCollection, objectTypeCollection);
        }

        public void SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<Tuple<long, string>> arrayElements, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection)
        {
            var requests = new List<RuntimeDataRequest<T>>();
            for (int i = 0; i < keyCollection.Count; i++)
            {
                requests.Add(new RuntimeDataRequest<T> { ObjectKey = keyCollection[i], AttributeKey = attributeKeyCollection[i], ObjectType = objectTypeCollection[i] });
            }

            // Each element copies the attribute and type of the first plain request for the same
            // object, falling back to VALUE and Variable. For keys [5], attributes [Status] and
            // elements [(5,"2")], the added request names "Sim::s.5[2]:SOLVEDSTATUS", where s is
            // the simulation key.
            foreach (var element in arrayElements ?? Array.Empty<Tuple<long, string>>())
            {
                int i = requests.FindIndex(r => r.ObjectKey == element.Item1 && r.ElementKey == null);
                var template = i >= 0 ? requests[i] : null;
                requests.Add(new RuntimeDataRequest<T>
                {
                    ObjectKey = element.Item1,
                    ElementKey = element.Item2,
                    AttributeKey = template?.AttributeKey ?? IDataKey.VALUE,
                    ObjectType = template?.ObjectType ?? EngineeringType.Variable,
                });
            }

            this.Register(simObjectKey, requests);
        }

        public void SubscribeItems(long simObjectKey, IReadOnlyList<RuntimeDataRequest<T>> runtimeDataRequestCollection, bool includeSubModel = true)
        {
            this.Register(simObjectKey, runtimeDataRequestCollection);
        }

        public void SubscribeKeywordItems(long simObjectKey, IReadOnlyList<RuntimeDataRequest<T>> runtimeDataRequestCollection)
        {
            // Only items the server registered get the keyword flag.
            foreach (var item in this.Register(simObjectKey, runtimeDataRequestCollection))
            {
                item.IsKeyword = true;
            }
        }

        public List<Tuple<ulong, string>> SubscribeItemsForRead(long simObjectKey, IReadOnlyList<RuntimeDataRequest<T>> runtimeDataRequestCollection)
        {
            // Only registered items are listed, each with its id and full item name.
            return this.Register(simObjectKey, runtimeDataRequestCollection).Select(r => Tuple.Create(r.Id, r.ObjectName)).ToList();
        }

        /// <summary>
        /// Sends the requests not yet subscribed to the server as monitored items named as the
        /// server reads them (<see cref="ItemNames"/>) and keeps the registered ones.
        /// </summary>
        private List<RuntimeData<T>> Register(long simObjectKey, IEnumerable<RuntimeDataRequest<T>> requests)
        {
            var pending = new List<RuntimeData<T>>();
            var items = new MonitoredItemCollection();
            foreach (var request in requests ?? Enumerable.Empty<RuntimeDataRequest<T>>())
            {
                // A RuntimeData passed in is used and changed in place, so the caller's object
                // becomes the indexed entry; a plain request is copied first.
                var data = request as RuntimeData<T> ?? Copy(request);
                // Named by key unless the key is zero and a name is given; the simulation key
                // falls back to simulationId when zero. The full item name replaces ObjectName,
                // and NameMatches later searches it.
                data.ObjectName = string.IsNullOrEmpty(request.ObjectName) || request.ObjectKey != 0
                    ? ItemNames.Build(simObjectKey != 0 ? simObjectKey : this.simulationId, request.ObjectKey, request.ElementKey, request.AttributeKey)
                    : ItemNames.BuildByName(simObjectKey != 0 ? simObjectKey : this.simulationId, request.ObjectName, request.ElementKey, request.AttributeKey);
                pending.Add(data);
                items.Add(new MonitoredItem { Item = new ItemIdentity { Type = (ushort)ItemType.Registration, Name = data.ObjectName, ContextName = string.Empty }, Active = true, ActiveSpecified = true });
            }

            // With nothing to send, no server call is made.
            if (pending.Count == 0)
            {
                return pending;
            }

            // The server gives each item its id (requireId), by which Publish hands back its values.
            this.DataClientV2.AddMonitoredItems(this.SubscriptionId, items, true, out _, out ItemRegistrationCollection registrations);
            // Ids are paired by position; the call's result and status are ignored, and pending
            // items without a registration are neither indexed nor returned.
            var registered = new List<RuntimeData<T>>();
            for (int i = 0; registrations != null && i < registrations.Count && i < pending.Count; i++)
            {
                pending[i].Id = registrations[i].Id;
                pending[i].IsSubscribed = true;
                this.MonitoredItemValues.Entries[pending[i].Id] = pending[i];
                this.monitoredList.Add(pending[i]);
                registered.Add(pending[i]);
            }

            return registered;
        }

        /// <summary>
        /// Id, Value, the value queue, IsStale, IsKeyword and IsSubscribed are not copied and start
        /// at their defaults.
        /// </summary>
        private static RuntimeData<T> Copy(RuntimeDataRequest<T> request)
        {
            return new RuntimeData<T>
            {
                ObjectKey = request.ObjectKey,
                ObjectName = request.ObjectName,
                ObjectReference = request.ObjectReference,
                ElementKey = request.ElementKey,
                AttributeKey = request.AttributeKey,
                ObjectType = request.ObjectType,
                DataType = request.DataType,
                MonitorId = request.MonitorId,
                IsActive = request.IsActive,
                HasReference = request.HasReference,
                IsRootModel = request.IsRootModel,
            };
        }

        public Task UnsubscribeItems(IReadOnlyList<RuntimeDataRequest<T>> runtimeDataRequestCollection)
        {
            var requests = runtimeDataRequestCollection ?? Array.Empty<RuntimeDataRequest<T>>();
            // An entry matches if it is one of the requests, or if it has the same key, attribute
            // and element and the very same object reference. A null list removes nothing.
            return this.Remove(e => requests.Any(r => ReferenceEquals(r, e) || (r.ObjectKey == e.ObjectKey && r.AttributeKey == e.AttributeKey && r.ElementKey == e.ElementKey && ReferenceEquals(r.ObjectReference, e.ObjectReference))));
        }

        public Task UnsubscribeKeywordItems()
        {
            return this.Remove(e => e.IsKeyword);
        }

        public Task UnsubscribeDeletedSimObjectItems(long objectId)
        {
            return this.Remove(e => e.ObjectKey == objectId);
        }

        public Task UnsubscribeDeletedSimObjectItemsById(long objectId, string elementKey, IPublishable publishedObject)
        {
            // A null publishedObject matches entries of any owner.
            return this.Remove(e => e.ObjectKey == objectId && e.ElementKey == elementKey && (publishedObject == null || ReferenceEquals(e.ObjectReference, publishedObject)));
        }

        public Task UnsubscribeDeletedSimObjectItemsByName(string objectName, IPublishable publishedObject)
        {
            // A null publishedObject matches only entries whose reference is also null.
            return this.Remove(e => ReferenceEquals(e.ObjectReference, publishedObject) && NameMatches(e, objectName));
        }

        public Task UnsubscribeDeletedSimObjectItemsByName(string objectName, string elementKey, IPublishable publishedObject)
        {
            return this.Remove(e => ReferenceEquals(e.ObjectReference, publishedObject) && e.ElementKey == elementKey && NameMatches(e, objectName));
        }

        public void UnsubscribeAllItemsBasedOnParentMonitor(int monitorId)
        {
            // The server delete runs in the background, and this method does not wait for it.
            this.Remove(e => e.MonitorId == monitorId);
        }

        private static bool NameMatches(RuntimeData<T> entry, string objectName)
        {
            // A case-insensitive substring search over the full item name: "Pump1" also matches
            // "Sim::3.Pump12:VALUE". A null name matches every entry.
            return objectName == null || (entry.ObjectName != null && entry.ObjectName.IndexOf(objectName, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Drops the entries that match and asks the server to stop monitoring them.
        /// </summary>
        private Task Remove(Func<RuntimeData<T>, bool> match)
        {
            // The matches are snapshotted first because the loop below removes from the same
            // dictionary.
            var removed = this.MonitoredItemValues.Entries.Values.Where(match).ToList();
            if (removed.Count == 0)
            {
                return Task.CompletedTask;
            }

            var items = new MonitoredItemCollection();
            foreach (var entry in removed)
            {
                // Local removal happens at once, before the server call, so values that still
                // arrive for these ids are skipped by Publish.
                this.MonitoredItemValues.Entries.Remove(entry.Id);
                this.monitoredList.Remove(entry);
                entry.IsSubscribed = false;
                // Deletion names the item by id, unlike registration, which names it by name.
                items.Add(new MonitoredItem { Item = new ItemIdentity { Type = (ushort)ItemType.Id, Id = entry.Id, Name = entry.ObjectName, ContextName = string.Empty } });
            }

            // Any failure of the delete surfaces only on the returned task.
            return Task.Run(() => this.DataClientV2.DeleteMonitoredItems(this.SubscriptionId, items, out _));
        }

        /// <summary>
        /// Reads values once through the data client (registering the names when no ids are
        /// given), a byte array's as its bytes, others' as their text; values the client cannot
        /// read come back empty.
        /// </summary>
        public Task<RuntimeDataCollection<TIn>> ReadAsync<TIn>(IReadOnlyList<string> objectSyntaxCollection, ulong[] itemIds)
        {
            return Task.Run(() =>
            {
                var result = new RuntimeDataCollection<TIn>();
                // Returns an empty collection when the data client lacks the read calls.
                if (!(this.DataClientV2 is IDataClientV2 client))
                {
                    return result;
                }

                var ids = itemIds;
                // Without ids, the names are registered first so the server fills an array of the
                // same length.
                if (ids == null || ids.Length == 0)
                {
                    ids = new ulong[objectSyntaxCollection?.Count ?? 0];
                    client.RegisterItems(objectSyntaxCollection ?? Array.Empty<string>(), ref ids);
                }

                client.ReadItems(ids, out RuntimeValueCollection values);
                // Values pair with ids by index, up to the shorter of the two.
                for (int i = 0; values != null && i < values.Count && i < ids.Length; i++)
                {
                    var data = new RuntimeData<TIn> { Id = ids[i], ObjectName = objectSyntaxCollection != null && i < objectSyntaxCollection.Count ? objectSyntaxCollection[i] : null };
                    if (values[i]?.Value != null)
                    {
                        var reader = new VariantReader(values[i].Value);
                        object text = typeof(TIn) == typeof(byte[]) ? reader.GetAsByteArray() : reader.GetAsString();
                        // If the text or bytes are not a TIn (for example TIn int), Value stays
                        // default while the entry is still added.
                        if (text is TIn typed)
                        {
                            data.Value = typed;
                        }
                    }

                    result.Add(data);
                }

                return result;
            });
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only local state is cleared; no call reaches the server to delete the
                // subscription or its items.
                this.polling?.Cancel();
                this.polling = null;
                this.MonitoredItemValues.Entries.Clear();
                this.monitoredList.Clear();
            }
        }
    }
}
