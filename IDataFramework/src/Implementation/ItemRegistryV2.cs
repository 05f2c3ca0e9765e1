namespace IDataFramework.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using IDataFramework.Interfaces;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

    /// <summary>
    /// The item registry is responsible for associating user requested items with the real data source
    /// </summary>
    public class ItemRegistryV2 : IItemRegistryV2
    {
        /// <summary>
        /// Item ID counter used internally to generate unique IDs for items.
        /// </summary>
        private static long nextIdField;

        /// <summary>
        /// Cache of item objects by ID.
        /// </summary>
        private readonly Dictionary<ulong, IRegisteredItemV2> itemsById;

        /// <summary>
        /// Lock to protect items dictionary since the Values and the Item is object indexers are not thread safe.
        /// </summary>
        private readonly object itemsCacheLock = new object();

        /// <summary>
        /// Lock to protect the data source collections
        /// </summary>
        private readonly object dataSourceLock = new object();

        /// <summary>
        /// Lock to protect the registered items collections
        /// </summary>
        private readonly object registeredItemsLock = new object();

        /// <summary>
        /// Keeps track of any data sources we have registered
        /// </summary>
        private readonly List<IDataSourceV2> dataSources = new List<IDataSourceV2>();

        /// <summary>
        /// Keeps the mapping between the subscription objects returned by the data source and the items we have registered with them.
        /// Primarily used for cleanup, but this could but used to track all items in a data source as well.
        /// </summary>
        private readonly Dictionary<IDataSourceV2, Dictionary<ulong, IRegisteredItemV2>> registeredItems =
            new Dictionary<IDataSourceV2, Dictionary<ulong, IRegisteredItemV2>>();

        /// <summary>
        /// flag indicating if object has been disposed.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemRegistryV2"/> class.
        /// </summary>
        /// <param name="itemFactory">An item factory.</param>
        public ItemRegistryV2(IRegisteredItemFactoryV2 itemFactory)
        {
            this.ItemFactory = itemFactory;

            this.itemsById = new Dictionary<ulong, IRegisteredItemV2>();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ItemRegistryV2"/> class.
        /// </summary>
        ~ItemRegistryV2()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            this.Dispose(false);
        }

        /// <summary>
        /// Gets the current value of the item ID counter.
        /// </summary>
        public static ulong CurrentId
        {
            get
            {
                // Reports the last ID handed out by NextId, not the next one, and is 0 before any
                // ID is issued. The long is reinterpreted as ulong.
                return (ulong)Interlocked.Read(ref nextIdField);
            }
        }

        /// <inheritdoc/>
        public ICollection<IDataSourceV2> DataSources
        {
            get
            {
                lock (this.dataSourceLock)
                {
                    return this.dataSources;
                }
            }
        }

        /// <inheritdoc/>
        public ICollection<IRegisteredItemV2> RegisteredItems
        {
            get
            {
                // for thread safety we wrap the return of an internal collection.
                // the internal cache is written with a lock so lock here also.
                lock (this.itemsCacheLock)
                {
                    return this.itemsById.Values;
                }
            }
        }

        /// <summary>
        /// Gets or sets the item factory.
        /// </summary>
        /// <value>
        /// The item factory.
        /// </value>
        public IRegisteredItemFactoryV2 ItemFactory { get; private set; }

        /// <summary>
        /// Gets the static counter of the next available ID.
        /// </summary>
        private static ulong NextId
        {
            get
            {
                // The counter is static, so IDs are unique across every registry in the process,
                // not per instance. Increment returns the new value, so the first ID issued is 1.
                return (ulong)Interlocked.Increment(ref nextIdField);
            }
        }

        /// <inheritdoc/>
        public ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities)
        {
            status = new ItemStatusCollection();
            itemCapabilities = new ItemRegistrationCollection();

            bool anySucceeded = false;

            var errorMessages = new StringCollection();

            // Loop through all of the items in the request, and match them with new or existing items
            for (int i = 0; i < items.Count; i++)
            {
                var itemStatus = new ItemStatus();
                var itemCapability = new ItemRegistration();

                // Process the item
                bool itemSucceeded = this.InnerRegisterItems(items[i], requireId, ref errorMessages, ref itemStatus, ref itemCapability);

                if (itemSucceeded)
                {
                    anySucceeded = true;
                }

                // Add the result to the collection
                status.Add(itemStatus);

                // Populate returned item capabilities
                itemCapabilities.Add(itemCapability);
            }

            // The overall result is good if at least one item registered. If every item fails, or
            // the request is empty, the result is HDA_INTERNAL_ERROR; per-item codes are in
            // status.
            ArchestrAResult result = anySucceeded ? ResultFactory.MakeGoodResult() : ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.HDA_INTERNAL_ERROR));
            if (errorMessages.Count != 0)
            {
                result.ErrorMessages = errorMessages;
            }

            return result;
        }

        /// <summary>
        /// Register a set of items
        /// </summary>
        /// <param name="items">Collection of items</param>
        /// <param name="requireId">require an Id to be specified by the Caller when registering an item(s).  Unity=false, Mainstream=true</param>
        /// <param name="status">Output error status for each reference that was not successfully registered.</param>
        /// <param name="itemCapabilities">Out param for the ItemCapabilities. Contains all the ItemCapability for each item processed. </param>
        /// <returns>Result of the operation for all the items</returns>
        [ExcludeFromCodeCoverage]
        public ArchestrAResult RegisterItems(MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities)
        {
            var namesItems = new ItemIdentityCollection();
            // Identities keep the input order so that status entries line up with the monitored
            // items.
            foreach (MonitoredItem item in new List<MonitoredItem>(items))
            {
                namesItems.Add(item.Item);
            }

            return this.RegisterItems(namesItems, requireId, out status, out itemCapabilities);
        }

        /// <inheritdoc/>
        public ArchestrAResult UnregisterItems(IEnumerable<ItemIdentity> items, out ItemStatusCollection status)
        {
            status = new ItemStatusCollection();

            bool anySucceeded = false;

            var errorMessages = new StringCollection();

            foreach (ItemIdentity item in items)
            {
                // Create the return value for this item
                var itemStatus = new ItemStatus();

                // Do the real work
                bool itemSucceeded = this.InnerUnregisterItems(item, ref errorMessages, ref itemStatus);

                if (itemSucceeded)
                {
                    anySucceeded = true;
                }

                status.Add(itemStatus);
            }

            // Same rule as registration: good if any item was found, otherwise HDA_INTERNAL_ERROR,
            // including for an empty sequence.
            var result = anySucceeded ? ResultFactory.MakeGoodResult() : ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.HDA_INTERNAL_ERROR));
            if (errorMessages.Count != 0)
            {
                result.ErrorMessages = errorMessages;
            }

            return result;
        }

        /// <summary>
        /// Unregister a set of items
        /// </summary>
        /// <param name="items">Items to unregister</param>
        /// <param name="status">Output error status for each reference that was not successfully registered.</param>
        /// <returns>Result of the operation for all the items</returns>
        public ArchestrAResult UnregisterItems(MonitoredItemCollection items, out ItemStatusCollection status)
        {
            // Select is lazy, so the identities are produced while UnregisterItems iterates.
            IEnumerable<ItemIdentity> namedItems = items.Select(item => item.Item);
            return this.UnregisterItems(namedItems, out status);
        }

        /// <inheritdoc/>
        public void AddDataSource(IDataSourceV2 source)
        {
            lock (this.dataSourceLock)
            {
                // Adding the same source twice keeps a single entry, so its place in the priority
                // order does not change.
                if (!this.dataSources.Contains(source))
                {
                    this.dataSources.Add(source);
                }
            }
        }

        /// <inheritdoc/>
        public void RemoveDataSource(IDataSourceV2 source)
        {
            lock (this.dataSourceLock)
            {
                // Items already registered with this source stay in itemsById and in the handle
                // map for the source.
                this.dataSources.Remove(source);
            }
        }

        /// <inheritdoc/>
        public IRegisteredItemV2 GetRegisteredItem(ulong itemId)
        {
            IRegisteredItemV2 registeredItem = null;

            lock (this.itemsCacheLock)
            {
                // result may be null.
                this.itemsById.TryGetValue(itemId, out registeredItem);
            }

            // null when the ID is unknown or already unregistered.
            return registeredItem;
        }

        /// <inheritdoc/>
        public IRegisteredItemV2 GetRegisteredItem(IDataSourceV2 source, ulong dataSourceHandle)
        {
            IRegisteredItemV2 registeredItem = null;

            lock (this.registeredItemsLock)
            {
                // null when the source has never had an item registered or the handle is unknown.
                if (this.registeredItems.TryGetValue(source, out Dictionary<ulong, IRegisteredItemV2> items))
                {
                    items.TryGetValue(dataSourceHandle, out registeredItem);
                }
            }

            return registeredItem;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Does actual cleanup of the object.
        /// </summary>
        /// <param name="isDisposing">flag indicating direct call attempt to dispose the class.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            try
            {
                // isDisposed is set in finally, so later calls do nothing. The finalizer path
                // (false) clears nothing.
                if (!this.isDisposed)
                {
                    if (isDisposing)
                    {
                        this.itemsById.Clear();

                        lock (this.dataSourceLock)
                        {
                            this.dataSources.Clear();
                        }

                        lock (this.registeredItemsLock)
                        {
                            this.registeredItems.Clear();
                        }
                    }
                }
            }
            finally
            {
                // isdisposed has to be set true here to avoid infinite loop.
                // since we call dispose from base also.
                this.isDisposed = true;
            }
        }

        /// <summary>
        /// Processes barebones item identity to get it into a state that can be registered with the IRegisterable and IDataSourceItem implementations
        /// </summary>
        /// <param name="item">Object to process</param>
        /// <param name="status">Object of the status of the operation to return to the client for this item</param>
        /// <param name="requireId">Server-side knowledge of whether all items require an ID to be specified by the client.  This affects the logic of the Item Registration.  Unity = false, Mainstream = true</param>
        /// <param name="itemName">Out variable returning the name of the item, or empty string on failure</param>
        /// <returns>ItemId from the item</returns>
        private static ulong ProcessItemIdentity(ItemIdentity item, ItemStatus status, bool requireId, out string itemName)
        {
            itemName = string.Empty;
            ulong itemId;

            if (item.Type == (ushort)ItemIdentityType.NameOnly || item.Type == (ushort)ItemIdentityType.NameId)
            {
                // The identity carries a name, so take it
                itemName = item.Name;
            }

            // Determine whether we can continue at all
            if (item.Type == (ushort)ItemIdentityType.IdOnly || item.Type == (ushort)ItemIdentityType.NameId)
            {
                // With requireId the caller's ID is not used; a fresh counter value replaces it.
                // status.Item keeps the caller's identity, so the stored ID reaches the caller
                // only through itemCapability.Id.
                if (requireId)
                {
                    // Id is required, so a new ID is generated from the counter.
                    itemId = NextId;
                }
                else
                {
                    // The ID supplied by the caller is used as it is, even when it is 0
                    itemId = item.Id;
                }

                if (item.Type == (ushort)ItemIdentityType.IdOnly)
                {
                    // Even IdOnly identities take their name from item.Name. Registration skips
                    // null or empty names, so an IdOnly identity without a name fails.
                    itemName = item.Name;
                }
            }
            else
            {
                // We have to generate an ID.
                itemId = NextId;
                itemName = item.Name;

                // Also update what we send returned to the caller to show we modified the item including its ID
                ItemIdentity returnItem = item;
                // Any type other than IdOnly or NameId lands here, NameOnly included. The returned
                // identity becomes NameId carrying the generated ID, which the caller needs later
                // to unregister.
                returnItem.Id = itemId;
                returnItem.Type = (ushort)ItemIdentityType.NameId;
                status.Item = returnItem;
            }

            return itemId;
        }

        /// <summary>
        /// Inner method for registering items which can return a boolean value for whether any of the items passed was successful
        /// Useful for partial failure
        /// </summary>
        /// <param name="item">The item object to Register</param>
        /// <param name="requireId">server-side knowledge of whether all items require an ID to be specified by the client.  This affects the logic of the Item Registration.  Unity = false, Mainstream = true</param>
        /// <param name="errorMessages">Collection to add internal errors during item processing</param>
        /// <param name="status">Object of the status of the operation to return to the client for this item</param>
        /// <param name="itemCapability">Object of the ItemCapability of the operation to return to the client for this item</param>
        /// <returns>True if any item is successfully registered</returns>
        private bool InnerRegisterItems(ItemIdentity item, bool requireId, ref StringCollection errorMessages, ref ItemStatus status, ref ItemRegistration itemCapability)
        {
            // Set the ItemIdentity into the status because we may change it over the course of this method
            status.Item = item;

            ulong itemId;

            // Process the item (this may set the item in status if we are _supposed to_ auto-generate an item ID for it)
            string itemName;
            // status.Item was set just before this so ProcessItemIdentity can overwrite it when it
            // generates an ID; swapping the two steps would discard the generated ID.
            itemId = ProcessItemIdentity(item, status, requireId, out itemName);

            // We will attempt to create an IRegisteredItem only once, even if there are multiple IDataSources.
            // This is because this object serves as the Data Source Handle similar to a data client
            IRegisteredItemV2 registeredItem = null;
            bool anyItemSucceeded = this.TryRegisteringItem(errorMessages, ref registeredItem, ref itemCapability, itemName, itemId, item.ReferenceType);

            // Update the status flag.
            if (!anyItemSucceeded)
            {
                // On success ErrorCode keeps the ItemStatus default. An ID drawn from the counter
                // is spent even when no source accepts the item.
                status.ErrorCode = EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.HDA_INTERNAL_ERROR);
            }

            return anyItemSucceeded;
        }

        private bool TryRegisteringItem(StringCollection errorMessages, ref IRegisteredItemV2 registeredItem, ref ItemRegistration itemCapability, string itemName, ulong itemId, ushort referenceType = 0)
        {
            bool anyItemSucceeded = false;

            // Protect the list from being cleared while iterating through it
            if (registeredItem == null && this.dataSources != null && !string.IsNullOrEmpty(itemName))
            {
                registeredItem = this.ItemFactory.CreateRegisteredItem(itemName);
                List<IDataSourceV2> copiedSources;
                lock (this.dataSourceLock)
                {
                    // Sources are copied under the lock so that Register runs without holding
                    // dataSourceLock. Sources added or removed during this pass do not affect it.
                    copiedSources = new List<IDataSourceV2>(this.dataSources);
                }

                for (int i = 0; i < copiedSources.Count; i++)
                {
                    // The same registeredItem is passed by ref to each source in list order, and a
                    // source may replace it. The first source whose result is Success owns the
                    // item, so sources added earlier take priority.
                    ArchestrAResult registerResult = copiedSources[i].Register(itemName, ref registeredItem, referenceType);

                    if (registerResult.Success)
                    {
                        // DataSource must be set before RegisterItem, which uses it as the key of
                        // the per-source handle map.
                        registeredItem.DataSource = copiedSources[i];

                        this.RegisterItem(registerResult, registeredItem, itemId);

                        itemCapability.Id = itemId;

                        anyItemSucceeded = true;

                        // We only break on the first success, we don't try and read/write to all data sources
                        break;
                    }

                    // Only messages from sources that refused the item are collected; the loop
                    // breaks before this point for the source that accepted it.
                    if (registerResult.ErrorMessages != null)
                    {
                        foreach (string message in registerResult.ErrorMessages)
                        {
                            errorMessages.Add(message);
                        }
                    }
                }
            }

            return anyItemSucceeded;
        }

        private void RegisterItem(ArchestrAResult registerResult, IRegisteredItemV2 registeredItem, ulong itemId)
        {
            // Only successful registrations are recorded, and AddItemId runs before the item is
            // visible through either lookup.
            if (registerResult.Success && registeredItem != null)
            {
                // Add the item identities to registeredItem, this will create a cache of the faster Id and Name dictionaries
                //  at this point we are guaranteed to have no duplicates
                registeredItem.AddItemId(itemId);

                // The two locks are taken one after the other and never nested. The item appears
                // in itemsById only after its handle mapping exists.
                lock (this.registeredItemsLock)
                {
                    // Increase the scope for a lock on the _registeredItems collection of type Dictionary<IDataSourceItem, Dictionary<ulong, IRegisteredItem>>
                    // Check if data source exists in the _registeredItems collection and if not create the required collections
                    if (!this.registeredItems.TryGetValue(registeredItem.DataSource, out Dictionary<ulong, IRegisteredItemV2> items))
                    {
                        // Note: here is the first and only place where the inner Dictionary _registeredItems gets instantiated.
                        items = new Dictionary<ulong, IRegisteredItemV2>();
                        this.registeredItems[registeredItem.DataSource] = items;
                    }

                    // Add throws ArgumentException if this source already has an entry for the
                    // same DataSourceHandle.
                    items.Add(registeredItem.DataSourceHandle, registeredItem);
                }

                lock (this.itemsCacheLock)
                {
                    // Indexer assignment, so a caller-supplied ID that is already present replaces
                    // the earlier entry instead of throwing.
                    this.itemsById[itemId] = registeredItem;
                }
            }
        }

        /// <summary>
        /// Inner, generic way of handling the processing of unregistering an Item at a time, allowing us to write
        /// custom logic that unregisters items...all while handling the bookkeeping above.
        /// </summary>
        /// <param name="item">Identity of the item to unregister</param>
        /// <param name="errorMessages">List of error messages for any data sources that had internal issues and failed to unregister, empty if there were none</param>
        /// <param name="status">Object of the status of the operation to return to the client for this item</param>
        /// <returns>True if the item is successfully unregistered</returns>
        private bool InnerUnregisterItems(ItemIdentity item, ref StringCollection errorMessages, ref ItemStatus status)
        {
            // Need to set the item in the status.  We will refine it later if we find we earlier accepted a NameOnly item via configuration
            status.Item = item;
            bool anyDataSourceUnregistered = false;
            IRegisteredItemV2 registeredItem = null;

            if (item.Type == (ushort)ItemIdentityType.IdOnly || item.Type == (ushort)ItemIdentityType.NameId)
            {
                bool cacheItemExisted = false;

                lock (this.itemsCacheLock)
                {
                    // Fetch and remove happen under one lock, so the item looked up is the one
                    // removed and concurrent unregisters of the same ID succeed only once.
                    this.itemsById.TryGetValue(item.Id, out registeredItem);
                    cacheItemExisted = this.itemsById.Remove(item.Id);
                }

                // Success depends only on removal from itemsById; what the data sources do
                // afterwards does not change the status.
                if (cacheItemExisted)
                {
                    // The result is to assume success
                    status.ErrorCode = EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.HDA_NO_ERROR);

                    // We don't guarantee that every item is successful, just that we found it in the cache and that's good enough for now
                    anyDataSourceUnregistered = true;

                    lock (this.registeredItemsLock)
                    {
                        // A source with no handle map has nothing to remove here.
                        if (this.registeredItems.TryGetValue(registeredItem.DataSource, out Dictionary<ulong, IRegisteredItemV2> datasourceItems))
                        {
                            datasourceItems.Remove(registeredItem.DataSourceHandle);
                        }
                    }
                }
                else
                {
                    // false is returned, so nothing is sent to the data sources.
                    status.ErrorCode = EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.HDA_UNKNOWN_ITEM_ID);
                }
            }
            else
            {
                // The caller passed an identity without an ID, and this framework doesn't ship with any built-in support for that case.
                status.ErrorCode = EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.ASTATUS_InvalidItemIdentityUsedInStreaming);

                // Identities without an ID are never looked up by name. An empty name is printed
                // as <Unknown>.
                errorMessages.Add(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Item {0}, cannot be unregistered because no id was supplied",
                        string.IsNullOrEmpty(item.Name) ? "<Unknown>" : item.Name));
            }

            // Reaches the sources only when the ID was found and removed from itemsById.
            this.UnregsiterItem(anyDataSourceUnregistered, registeredItem);

            return anyDataSourceUnregistered;
        }

        private void UnregsiterItem(bool isItemSucceeded, IRegisteredItemV2 registeredItem)
        {
            // Tell all of the data sources to unregister the item
            if (isItemSucceeded && registeredItem != null)
            {
                if (this.DataSources != null)
                {
                    List<IDataSourceV2> copiedSources;
                    lock (this.dataSourceLock)
                    {
                        copiedSources = new List<IDataSourceV2>(this.dataSources);
                    }

                    // Unregister goes to every currently added source, not only the one recorded
                    // in DataSource. Because the item is passed by ref, a replacement made by one
                    // source is what the next source receives.
                    foreach (IDataSourceV2 source in copiedSources)
                    {
                        source.Unregister(ref registeredItem);
                    }
                }
            }
        }
    }
}
