using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    /// <summary>
    /// Defines the <see cref="ASBDataProxyV2Wrapper" />
    /// </summary>
    public class ASBDataProxyV2Wrapper : IASBDataProxyV2Wrapper, IDisposable
    {
        #region Constants

        /// <summary>
        /// Defines the BatchCount
        /// </summary>
        private const int BatchCount = 100000;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Defines the dataClientProxy
        /// </summary>
        private ASBIDataV2Proxy dataClientProxy;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ASBDataProxyV2Wrapper"/> class.
        /// </summary>
        /// <param name="binding">The binding<see cref="Binding"/></param>
        /// <param name="endPointAddress">The endPointAddress<see cref="EndpointAddress"/></param>
        public ASBDataProxyV2Wrapper(Binding binding, EndpointAddress endPointAddress)
        {
            // The proxy exists from construction onward. Connect does nothing, so no separate step
            // is needed before the forwarding methods can be used.
            var dataClient = new OneCallAtATimeIDataChannelProxy(binding, endPointAddress);
            dataClientProxy = new ASBIDataV2Proxy(dataClient);
            LogUtilities.LogInfo("iData proxy created.");
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ASBDataProxyV2Wrapper"/> class.
        /// </summary>
        ~ASBDataProxyV2Wrapper()
        {
            // Passes false so the finalizer never touches the managed proxy, which may already
            // have been finalized itself.
            Dispose(false);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets a value indicating whether IsConnected
        /// </summary>
        public bool IsConnected
        {
            // True only while the proxy reference exists and it reports a non-empty connection id.
            // After Disconnect this is always false.
            get { return dataClientProxy != null && this.dataClientProxy.ConnectionId != Guid.Empty; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Disposed
        /// </summary>
        public bool Disposed { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Explicit disposal has already released the proxy. Suppressing the finalizer also
            // stops a later Dispose(false) from resetting Disposed to false.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The RegisterItems
        /// </summary>
        /// <param name="items">The items<see cref="ItemIdentityCollection"/></param>
        /// <param name="requireId">The requireId<see cref="bool"/></param>
        /// <param name="registerOnly">The registerOnly<see cref="bool"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <param name="itemCapabilities">The itemCapabilities<see cref="ItemRegistrationCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, bool registerOnly, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities)
        {
            return dataClientProxy.RegisterItems(items, requireId, registerOnly, out status, out itemCapabilities);
        }

        /// <summary>
        /// The UnregisterItems
        /// </summary>
        /// <param name="items">The items<see cref="ItemIdentityCollection"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult UnregisterItems(ItemIdentityCollection items, out ItemStatusCollection status)
        {
            return dataClientProxy.UnregisterItems(items, out status);
        }

        /// <summary>
        /// The Read
        /// </summary>
        /// <param name="items">The items<see cref="ItemIdentityCollection"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <param name="values">The values<see cref="RuntimeValueCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult Read(ItemIdentityCollection items, out ItemStatusCollection status, out RuntimeValueCollection values)
        {
            return dataClientProxy.Read(items, out status, out values);
        }

        /// <summary>
        /// The AddMonitoredItems
        /// </summary>
        /// <param name="subscriptionId">The subscriptionId<see cref="long"/></param>
        /// <param name="items">The items<see cref="MonitoredItemCollection"/></param>
        /// <param name="requireId">The requireId<see cref="bool"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <param name="itemCapabilities">The itemCapabilities<see cref="ItemRegistrationCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult AddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities)
        {
            // Items must not be null. The threshold is inclusive: exactly 100000 items still takes
            // the batched path, as a single batch.
            if (items.Count >= BatchCount)
            {
                // For example, 250000 items become three calls of 100000, 100000 and 50000.
                return AddMonitoredItemsInBatches(subscriptionId, items, requireId, out status, out itemCapabilities);
            }

            return dataClientProxy.AddMonitoredItems(subscriptionId, items, requireId, out status, out itemCapabilities);
        }

        /// <summary>
        /// The Publish
        /// </summary>
        /// <param name="subscriptionId">The subscriptionId<see cref="long"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <param name="values">The values<see cref="MonitoredItemValueCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult Publish(long subscriptionId, out ItemStatusCollection status, out MonitoredItemValueCollection values)
        {
            return dataClientProxy.Publish(subscriptionId, out status, out values);
        }

        /// <summary>
        /// The CreateSubscription
        /// </summary>
        /// <param name="maxQueueSize">The maxQueueSize<see cref="long"/></param>
        /// <param name="sampleInterval">The sampleInterval<see cref="ulong"/></param>
        /// <param name="subscriptionId">The subscriptionId<see cref="long"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId)
        {
            return dataClientProxy.CreateSubscription(maxQueueSize, sampleInterval, out subscriptionId);
        }

        /// <summary>
        /// The DeleteSubscription
        /// </summary>
        /// <param name="subscriptionId">The subscriptionId<see cref="long"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult DeleteSubscription(long subscriptionId)
        {
            return dataClientProxy.DeleteSubscription(subscriptionId);
        }

        /// <summary>
        /// The DeleteMonitoredItems
        /// </summary>
        /// <param name="subscriptionId">The subscriptionId<see cref="long"/></param>
        /// <param name="items">The items<see cref="MonitoredItemCollection"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, out ItemStatusCollection status)
        {
            // Same inclusive threshold as AddMonitoredItems. Items must not be null.
            if (items.Count >= BatchCount)
            {
                // Each group holds up to BatchCount items. ToList lets the loop walk the groups by
                // index.
                var batchItemIds = items.Batch(BatchCount).ToList();

                // The out parameter must be assigned before the loop. It collects statuses from
                // every batch in batch order.
                status = new ItemStatusCollection();

                // Gathers the results of every batch call, so a failed batch fails the whole
                // delete.
                ArchestrAResult result = ArchestrAResult.Create();

                for (int i = 0; i < batchItemIds.Count; i++)
                {
                    var batchedMonitoredItems = batchItemIds[i];

                    // The proxy takes a MonitoredItemCollection, so each group is copied into a
                    // fresh collection of that type.
                    var batchedIds = new MonitoredItemCollection();

                    // This initial value is replaced by the out argument of the call below.
                    ItemStatusCollection scopedStatus = new ItemStatusCollection();

                    foreach (var identity in batchedMonitoredItems)
                    {
                        batchedIds.Add(identity);
                    }

                    // Each batch is sent as its own call, one after another. No batch starts until
                    // the previous call has returned.
                    result.Concatenate(this.dataClientProxy.DeleteMonitoredItems(subscriptionId, batchedIds, out scopedStatus));

                    // Appending keeps the statuses in the same order as the batches were sent.
                    foreach (var stat in scopedStatus)
                    {
                        status.Add(stat);
                    }
                }

                return result;
            }

            return dataClientProxy.DeleteMonitoredItems(subscriptionId, items, out status);
        }

        /// <summary>
        /// The SetSubscriptionState
        /// </summary>
        /// <param name="subscriptionId">The subscriptionId<see cref="long"/></param>
        /// <param name="newState">The newState<see cref="Variant"/></param>
        /// <param name="stateToChange">The stateToChange<see cref="ushort"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange)
        {
            return dataClientProxy.SetSubscriptionState(subscriptionId, newState, stateToChange);
        }

        /// <summary>
        /// The GetMonitoredItems
        /// </summary>
        /// <param name="subscriptionId">The subscriptionId<see cref="long"/></param>
        /// <param name="items">The items<see cref="MonitoredItemCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult GetMonitoredItems(long subscriptionId, out MonitoredItemCollection items)
        {
            return dataClientProxy.GetMonitoredItems(subscriptionId, out items);
        }

        /// <summary>
        /// The Write
        /// </summary>
        /// <param name="items">The items<see cref="ItemIdentityCollection"/></param>
        /// <param name="values">The values<see cref="WriteValueCollection"/></param>
        /// <param name="writeHandle">The writeHandle<see cref="uint"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult Write(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, out ItemStatusCollection status)
        {
            return dataClientProxy.Write(items, values, writeHandle, out status);
        }

        /// <summary>
        /// The WriteVerified
        /// </summary>
        /// <param name="items">The items<see cref="ItemIdentityCollection"/></param>
        /// <param name="values">The values<see cref="WriteValueCollection"/></param>
        /// <param name="user">The user<see cref="UserToken"/></param>
        /// <param name="supervisor">The supervisor<see cref="UserToken"/></param>
        /// <param name="writeHandle">The writeHandle<see cref="uint"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        public ArchestrAResult WriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle, out ItemStatusCollection status)
        {
            return dataClientProxy.WriteVerified(items, values, user, supervisor, writeHandle, out status);
        }

        /// <summary>
        /// The Connect
        /// </summary>
        public void Connect()
        {
        }

        /// <summary>
        /// The Disconnect
        /// </summary>
        public void Disconnect()
        {
            if (dataClientProxy == null)
            {
                return;
            }

            // The proxy is disposed and the reference dropped. After this, IsConnected is false, and the forwarding
            // methods must not be called because they use the proxy without a null check.
            dataClientProxy.Dispose();
            dataClientProxy = null;
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected virtual void Dispose(bool disposing)
        {
            // The managed proxy is released only on the explicit Dispose path. From the finalizer
            // it may already have been collected.
            if (disposing && dataClientProxy != null)
            {
                dataClientProxy.Dispose();
                LogUtilities.LogInfo("iData proxy disposed.");
            }

            // Disposed mirrors the flag. It is true after Dispose() and false when reached from
            // the finalizer.
            this.Disposed = disposing;
        }

        /// <summary>
        /// The AddMonitoredItemsInBatches
        /// </summary>
        /// <param name="subscriptionId">The subscriptionId<see cref="long"/></param>
        /// <param name="items">The items<see cref="MonitoredItemCollection"/></param>
        /// <param name="requireId">The requireId<see cref="bool"/></param>
        /// <param name="status">The status<see cref="ItemStatusCollection"/></param>
        /// <param name="itemCapabilities">The itemCapabilities<see cref="ItemRegistrationCollection"/></param>
        /// <returns>The <see cref="ArchestrAResult"/></returns>
        private ArchestrAResult AddMonitoredItemsInBatches(long subscriptionId, MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities)
        {
            // Each group holds up to BatchCount items. For example, 100000 items give one group,
            // and 100001 give two (100000 and 1).
            var batchItemIds = items.Batch(BatchCount).ToList();

            status = new ItemStatusCollection();

            // Both out parameters must be assigned before the loop. Each gathers its entries
            // across all batches.
            itemCapabilities = new ItemRegistrationCollection();

            ArchestrAResult result = ArchestrAResult.Create();

            for (int i = 0; i < batchItemIds.Count; i++)
            {
                var batchedMonitoredItems = batchItemIds[i];

                var batchedIds = new MonitoredItemCollection();

                ItemStatusCollection scopedStatus = new ItemStatusCollection();

                // Per-batch outputs are kept separate so every call starts from its own
                // collections. Their contents are then appended to the totals.
                ItemRegistrationCollection scopedCapabilites = new ItemRegistrationCollection();

                foreach (var identity in batchedMonitoredItems)
                {
                    batchedIds.Add(identity);
                }

                // Every batch's result is gathered into the one returned, as are the statuses and
                // capabilities from every batch.
                result.Concatenate(dataClientProxy.AddMonitoredItems(subscriptionId, batchedIds, requireId, out scopedStatus, out scopedCapabilites));

                foreach (var stat in scopedStatus)
                {
                    status.Add(stat);
                }

                // Capabilities are appended in batch order, matching the order in which the
                // statuses were gathered.
                foreach (var cap in scopedCapabilites)
                {
                    itemCapabilities.Add(cap);
                }
            }

            return result;
        }

        #endregion Methods
    }
}
