namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System;
    using System.Collections.Generic;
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
    public class SubscriptionManager<T>
    {
        private CancellationTokenSource polling;
        private TimeSpan pollingPeriod;

        public SubscriptionManager(IDataClientV2Operation dataClientV2)
        {
            this.DataClientV2 = dataClientV2;
        }

        public long SubscriptionId { get; private set; }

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
            this.SubscriptionId = subscriptionId;
            this.pollingPeriod = TimeSpan.FromMilliseconds(requestedPollingPeriod);
            if (result.Success)
            {
                this.SetSubscriptionParameter();
            }

            return result;
        }

        public ArchestrAResult SubscribeItems(long simObjectKey, IReadOnlyList<long> keyCollection, IReadOnlyList<IDataKey> attributeKeyCollection, IReadOnlyList<EngineeringType> objectTypeCollection)
        {
            var requests = new List<RuntimeData<T>>();
            var items = new MonitoredItemCollection();
            for (int i = 0; i < keyCollection.Count; i++)
            {
                var request = new RuntimeData<T> { ObjectKey = keyCollection[i], AttributeKey = attributeKeyCollection[i], ObjectType = objectTypeCollection[i] };
                request.ObjectName = string.Format("{0}.{1}:{2}", simObjectKey, request.ObjectKey, request.AttributeKey);
                requests.Add(request);
                items.Add(new MonitoredItem { Item = new ItemIdentity { Type = (ushort)ItemType.Registration, Name = request.ObjectName, ContextName = string.Empty }, Active = true, ActiveSpecified = true });
            }

            ItemStatusCollection status;
            ItemRegistrationCollection registrations;
            ArchestrAResult result = this.DataClientV2.AddMonitoredItems(this.SubscriptionId, items, false, out status, out registrations);
            for (int i = 0; registrations != null && i < registrations.Count && i < requests.Count; i++)
            {
                requests[i].Id = registrations[i].Id;
                requests[i].IsSubscribed = true;
                this.MonitoredItemValues.Entries[requests[i].Id] = requests[i];
            }

            return result;
        }

        public Task Start()
        {
            this.polling = new CancellationTokenSource();
            CancellationToken token = this.polling.Token;
            return Task.Run(
                async () =>
                {
                    while (!token.IsCancellationRequested)
                    {
                        this.Publish();
                        await Task.Delay(this.pollingPeriod, token).ContinueWith(t => { });
                    }
                },
                token);
        }

        public void Stop()
        {
            if (this.polling != null)
            {
                this.polling.Cancel();
                this.polling = null;
            }

            this.IsStarted = false;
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
            foreach (MonitoredItemValue value in values ?? new MonitoredItemValueCollection())
            {
                RuntimeData<T> item;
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
            monitoredItemValue.Value = (T)reader.GetAsString();
            monitoredItemValue.IsStale = false;
            var objectItem = monitoredItemValue as RuntimeData<object>;
            if (objectItem != null && objectItem.ObjectReference != null)
            {
                objectItem.ObjectReference.ProcessIDataUpdate(objectItem);
            }
        }

        protected virtual void SetSubscriptionParameter()
        {
        }
    }
}
