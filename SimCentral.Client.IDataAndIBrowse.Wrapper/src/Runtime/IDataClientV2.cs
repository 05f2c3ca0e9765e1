namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.ServiceModel;
    using Ixvoto.Utilities;
    using NuGet.ASB.Consumers.Base.V1a.Contracts;
    using NuGet.ASB.Consumers.Runtime.V2.Contracts;

    /// <summary>
    /// A wrapper around the IData proxy object that will provide all
    /// convenience methods to the rest of the application to make code easier to
    /// read by internal framework.
    /// </summary>
    public class IDataClientV2 : IDataClientV2Operation, KeepAlive.IProxyWrapper
    {
        /// <summary>
        /// Reference to the proxy wrapper 
        /// </summary>
        private readonly IASBDataProxyV2Wrapper proxyWrapper;

        /// <summary>
        /// The subscription manager.
        /// </summary>
        private SubscriptionManager<string> subscriptionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="IDataClientV2"/> class.
        /// </summary>
        /// <param name="proxyWrapper">The ASB proxy wrapper to use for IData communication.</param>
        public IDataClientV2(IASBDataProxyV2Wrapper proxyWrapper)
        {
            // Null is accepted here, but IsConnected is the only member that checks for it; every
            // other call goes through the proxy wrapper.
            this.proxyWrapper = proxyWrapper;
        }

        /// <summary>
        /// Gets a value indicating whether there is an active connection to the IData service.
        /// </summary>
        /// <value>True if there is an active connection, false otherwise.</value>
        public bool IsConnected
        {
            get
            {
                return this.proxyWrapper != null && this.proxyWrapper.IsConnected;
            }
        }

        /// <summary>
        /// This method will create the <see cref="ChannelFactory"/> needed to make a connection to
        /// the IData service.
        /// </summary>
        public void Connect()
        {
            // create the proxy
            this.proxyWrapper.Connect();
            // Connect has to precede KeepAlive, because KeepAlive creates a subscription on the
            // server and that needs a live proxy.
            this.KeepAlive(); // Make sure the connection is kept alive
        }

        /// <summary>
        /// Registers items with the Gateway Item Manager.
        /// </summary>
        /// <param name="itemNames">Item Names</param>
        /// <param name="itemIds">Item Ids</param>
        /// <returns>Result code for the registration command (0 = success)</returns>
        public ArchestrAResult RegisterItems(IReadOnlyList<string> itemNames, ref ulong[] itemIds)
        {
            // The existing ids go into the request, so itemIds must be at least as long as
            // itemNames or the indexer throws.
            ItemIdentityCollection items = CreateItemIdentityCollection(itemNames, itemIds);

            ItemRegistrationCollection itemRegistrations;
            ItemStatusCollection itemStatuses;

            ArchestrAResult result = this.proxyWrapper.RegisterItems(items, true, true, out itemStatuses, out itemRegistrations);
            // When no registrations come back, itemIds is left unchanged and only the result code
            // reports the failure.
            if (itemRegistrations == null)
            {
                return result;
            }
            // Ids are copied by position, so registration i must match itemNames[i]. If the
            // service returns more registrations than itemIds can hold, this throws
            // IndexOutOfRangeException.
            for (int i = 0; i < itemRegistrations.Count; i++)
            {
                //// By assuming the order of the arrays, we avoid using a dictionary which can get expensive since this is called every time we get new elements/attributes that need to be subscribed
                itemIds[i] = itemRegistrations[i].Id;
            }

            return result;
        }

        //// -------------------------------------------------------------------
        //// RegisterItems V2
        //// -------------------------------------------------------------------

        /// <summary>
        /// Registers items with the Gateway Item Manager.
        /// </summary>
        /// <param name="itemNames">Item Names</param>
        /// <param name="itemIds">Item Ids</param>
        /// <param name="status">Item Status</param>
        /// <returns>>Result code for the registration command (0 = success)</returns>
        public ArchestrAResult RegisterItems(IReadOnlyList<string> itemNames, ref ulong[] itemIds, ref ItemStatus[] status)
        {
            // Both arrays passed by ref are filled in place and never replaced, so each must
            // already be allocated to at least the length of itemNames.
            ItemIdentityCollection items = CreateItemIdentityCollection(itemNames, itemIds);

            ItemStatusCollection itemCapabilities;
            ItemRegistrationCollection itemRegistrations;

            // In this overload the statuses are copied out to the caller, while the first overload
            // discards them.
            ArchestrAResult result = this.proxyWrapper.RegisterItems(items, true, true, out itemCapabilities, out itemRegistrations);
            // This only checks the registrations for null. Statuses are still read unchecked
            // further down, and itemIds may already hold new ids when the status copy fails.
            if (itemRegistrations == null)
            {
                return result;
            }

            for (int i = 0; i < itemRegistrations.Count; i++)
            {
                //// By assuming the order of the arrays, we avoid using a dictionary which can get expensive since this is called every time we get new elements/attributes that need to be subscribed
                itemIds[i] = itemRegistrations[i].Id;
            }

            // Statuses are copied by the same positional rule: status i belongs to itemNames[i].
            for (int i = 0; i < itemCapabilities.Count; i++)
            {
                //// By assuming the order of the arrays, we avoid using a dictionary which can get expensive since this is called every time we get new elements/attributes that need to be subscribed
                status[i] = itemCapabilities[i];
            }

            return result;
        }

        /// <summary>
        /// Unregisters items with the Gateway Item Manager.
        /// </summary>
        /// <param name="itemIds">List of itemIds to unregister</param>
        /// <returns>Result code for the registration command (0 = success)</returns>
        public ArchestrAResult UnregisterItems(ulong[] itemIds)
        {
            // Only the id identifies each item. Name and context are empty strings, so an empty
            // itemIds array sends an empty request.
            ItemIdentityCollection items = new ItemIdentityCollection(); // I want the collection to always be initialized

            for (int i = 0; i < itemIds.Length; i++)
            {
                items.Add(new ItemIdentity
                {
                    ContextName = string.Empty,
                    Name = string.Empty,
                    Type = (ushort)ItemType.Registration,
                    ReferenceType = (ushort)ItemType.Registration,
                    Id = itemIds[i]
                });
            }

            ItemStatusCollection itemStatuses;
            // Per-item statuses are dropped, so a partial failure is visible only through the
            // overall result code.
            ArchestrAResult result = this.proxyWrapper.UnregisterItems(items, out itemStatuses);
            return result;
        }

        //// -------------------------------------------------------------------
        ///         Value methods
        //// -------------------------------------------------------------------

        /// <summary>
        /// This method reads values from IData using only item Ids
        /// </summary>
        /// <param name="itemIds">array of ulong item Ids to read</param>
        /// <param name="values">Rteurn values</param>
        /// <returns>IData ReadItemStatus value</returns>
        public ArchestrAResult ReadItems(IReadOnlyList<ulong> itemIds, out RuntimeValueCollection values)
        {
            // Ids are wrapped as Id-type identities with no name, so they must come from an
            // earlier RegisterItems call.
            int numItems = itemIds.Count;
            ItemIdentityCollection items = new ItemIdentityCollection();

            for (int i = 0; i < numItems; i++)
            {
                ItemIdentity itemIdentity = new ItemIdentity
                {
                    Type = (ushort)ItemType.Id,
                    Id = itemIds[i]
                };
                items.Add(itemIdentity);
            }

            ItemStatusCollection status;
            // Per-item statuses are dropped; values comes straight from the proxy and can be null
            // when the call fails.
            ArchestrAResult result = this.proxyWrapper.Read(items, out status, out values);
            return result;
        }

        /// <summary>
        /// This method will add data items to a subscription.
        /// </summary>
        /// <param name="subscriptionId">Valid Subscription Id.</param>
        /// <param name="items">List of Monitored imems to add to the Subscription.</param>
        /// <param name="requireId">Either use the unique Id, or use the name property.</param>
        /// <param name="status">Response statuses for each monitored item in subscription.</param>
        /// <param name="itemCapabilities">List of Monitored Item Capabilities.</param>
        /// <returns><see cref="ArchestrAResult"/></returns>
        public ArchestrAResult AddMonitoredItems(
            long subscriptionId,
            MonitoredItemCollection items,
            bool requireId,
            out ItemStatusCollection status,
            out ItemRegistrationCollection itemCapabilities)
        {
            ArchestrAResult result = this.proxyWrapper.AddMonitoredItems(subscriptionId, items, requireId, out status, out itemCapabilities);
            return result;
        }

        /// <summary>
        /// This function will manually request a subscription to check for the latest values.
        /// </summary>
        /// <param name="subscriptionId">The subscription to check.</param>
        /// <param name="status">The subscription status.</param>
        /// <param name="values">List of data properties.</param>
        /// <returns>IData ArchestrAResult value</returns>
        public ArchestrAResult Publish(long subscriptionId,  out ItemStatusCollection status, out MonitoredItemValueCollection values)
        {
            ArchestrAResult result = this.proxyWrapper.Publish(subscriptionId, out status, out values);
            return result;
        }

        /// <summary>
        /// This function will create a subscription with additional capabilities.
        /// </summary>
        /// <param name="maxQueueSize">The maximum number of items in the subscription's data queue.</param>
        /// <param name="sampleInterval">The minimum sampling interval for this subscription.</param>
        /// <param name="subscriptionId"><see cref="subscriptionId"/>.</param>
        /// <returns>IData ArchestrAResult value</returns>
        public ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId)
        {
            ArchestrAResult result = this.proxyWrapper.CreateSubscription(maxQueueSize, sampleInterval, out subscriptionId);
            return result;
        }

        /// <summary>
        /// This function will delete a subscription.
        /// </summary>
        /// <param name="subscriptionId">The integer subscription Id to remove.</param>
        /// <returns>IData ArchestrAResult value</returns>
        public ArchestrAResult DeleteSubscription(long subscriptionId)
        {
            ArchestrAResult result = this.proxyWrapper.DeleteSubscription(subscriptionId);
            return result;
        }

        /// <summary>
        /// This function will change the state of a subscription.
        /// </summary>
        /// <param name="subscriptionId">The subscription Id.</param>
        /// <param name="newState">The new state to write.</param>
        /// <param name="stateToChange">The state to write.</param>
        public void SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange)
        {
            this.proxyWrapper.SetSubscriptionState(subscriptionId, newState, stateToChange);
        }

        /// <summary>
        /// This function will remove monitored items from the subscription.
        /// </summary>
        /// <param name="subscriptionId">Subscription Id.</param>
        /// <param name="items">List of items to delete.</param>
        /// <param name="status">List of status's to return.</param>
        /// <returns>IData ArchestrA Result value</returns>
        public ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, out ItemStatusCollection status)
        {
            ArchestrAResult result = this.proxyWrapper.DeleteMonitoredItems(subscriptionId, items, out status);
            return result;
        }

        /// <summary>
        /// This function will get the list of monitored items in the subscription.
        /// </summary>
        /// <param name="subscriptionId">Subscription Id.</param>
        /// <param name="items">List of items to return.</param>
        /// <returns>IData ArchestrAResult value</returns>
        public ArchestrAResult GetMonitoredItems(long subscriptionId, out MonitoredItemCollection items)
        {
            ArchestrAResult result = this.proxyWrapper.GetMonitoredItems(subscriptionId, out items);
            return result;
        }

        /// <summary>
        /// Makes a write request to the database engine using only item Ids.
        /// </summary>
        /// <param name="itemIds">Array of ulong item Ids to write to.</param>
        /// <param name="values">Values to write for each item.</param>
        /// <param name="writeHandle">Write handle for the request.</param>
        /// <returns>IData ArchestrA Result value</returns>
        public ArchestrAResult WriteItems(ulong[] itemIds, WriteValueCollection values, uint writeHandle)
        {
            // The values collection is not checked against itemIds; pairing values to items by
            // position is left to the service.
            int numItems = itemIds.Length;
            ItemIdentityCollection items = new ItemIdentityCollection();

            for (int i = 0; i < numItems; i++)
            {
                ItemIdentity itemIdentity = new ItemIdentity
                {
                    Type = (ushort)ItemType.Id,
                    Id = itemIds[i]
                };
                items.Add(itemIdentity);
            }

            ItemStatusCollection status;
            ArchestrAResult result = this.proxyWrapper.Write(items, values, writeHandle, out status);
            return result;
        }

        /// <summary>
        /// Gets the write verification for a previous write.
        /// </summary>
        /// <param name="writeHandle">Previous writeHandle to check verification of.</param>
        /// <param name="status">Status of the write request.</param>
        /// <returns>IData ArchestrA Result value</returns>
        public ArchestrAResult GetWriteStatus(uint writeHandle, out ItemStatusCollection status)
        {
            // Only the write handle is sent; all other arguments are null, so the status lookup
            // relies on the handle alone.
            ArchestrAResult result = this.proxyWrapper.WriteVerified(null, null, null, null, writeHandle, out status);
            return result;
        }

        /// <summary>
        /// This function will cleanup the resources needed to make a connection to
        /// the IData service.
        /// </summary>
        public void Disconnect()
        {
            //// unregister all items with server
            this.DeleteSubscription();

            // The subscription is deleted before the proxy disconnects, because deletion needs the
            // channel to still be open.
            this.proxyWrapper.Disconnect();
        }

        /// <summary>
        /// Method used to create the data Subscription on IData.
        /// </summary>
        public void CreateSubscription()
        {
            // The null check makes repeated KeepAlive calls harmless, since a subscription is only
            // created when none exists yet. After DeleteSubscription clears the field, the next
            // call builds a new one.
            if (this.subscriptionManager == null)
            {
                // populate subscription list and synchronously read data
                this.subscriptionManager = new SubscriptionManager<string>(this);

                // don't start doing anything until the subscription has been created
                this.subscriptionManager.Create(100, 100, 100);

                // setup the subscription values
                this.subscriptionManager.SubscribeItems(0, new Collection<long> { 0 }, new Collection<IDataKey> { IDataKey.VALUE }, new Collection<EngineeringType> { EngineeringType.None });

                // start data flowing
                if (this.subscriptionManager.IsStarted == false)
                {
                    // The flag is set before Start so that a re-entrant call does not start the
                    // manager twice.
                    this.subscriptionManager.IsStarted = true;

                    // start data flowing
                    this.subscriptionManager.Start();
                }
            }
        }

        /// <summary>
        /// Method used to remove active subscriptions from IData.
        /// </summary>
        public void DeleteSubscription()
        {
            // A CommunicationException is swallowed so Disconnect can still reach
            // proxyWrapper.Disconnect on a broken link. In that case subscriptionManager is
            // cleared as well, so CreateSubscription will recreate it.
            try
            {
                if (this.proxyWrapper != null)
                {
                    //// unregister all items with server
                    if (this.subscriptionManager != null)
                    {
                        // The subscription id is cast to long, which is the type the proxy's
                        // DeleteSubscription takes.
                        this.proxyWrapper.DeleteSubscription((long)this.subscriptionManager.SubscriptionId);

                        // The field is cleared after the server call succeeds, or in the
                        // handler below when the link is broken.
                        this.subscriptionManager = null;
                    }
                }
            }
            catch (CommunicationException)
            {
                this.subscriptionManager = null;
            }
        }

        /// <summary>
        /// Function will be called to keep the connection alive.
        /// </summary>
        public void KeepAlive()
        {
            // Keeping the link alive here means making sure the single keep-alive subscription
            // exists. On an established subscription this does nothing.
            this.CreateSubscription(); // Make sure that we are connected
        }

        /// <summary>
        /// Utility function to convert a collection of item names and item ids into the IData protocol message format.
        /// </summary>
        /// <param name="itemNames">Collection of fully qualified item names.</param>
        /// <param name="itemIds">Collections of item ids that correspond to the item names.</param>
        /// <returns>IData formatted <see cref="ItemIdentityCollection"/>.</returns>
        private static ItemIdentityCollection CreateItemIdentityCollection(IReadOnlyList<string> itemNames, IReadOnlyList<ulong> itemIds)
        {
            // itemIds is indexed by the position of each name, so it must be at least as long as
            // itemNames. An empty itemNames produces an empty collection.
            ItemIdentityCollection items = new ItemIdentityCollection();

            for (int i = 0; i < itemNames.Count; i++)
            {
                items.Add(new ItemIdentity
                {
                    ContextName = string.Empty,
                    Name = itemNames[i],
                    Type = (ushort)ItemType.Registration,
                    ReferenceType = (ushort)ItemType.Registration,
                    Id = itemIds[i]
                });
            }

            return items;
        }
    }
}
