using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading.Tasks;
using IDataFramework.Factory;
using IDataFramework.Interfaces;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace SimCentral.Server.FrontEnd.IDataImplementation
{
    // This class is an implementation of the IData service expressed with ASB V2 constructs. The implementation
    // is slightly runtime specific and would need to be overidden on other runtimes.

    /// <summary>
    /// Summary description for IData.
    /// </summary>

    [Guid("B7C3BB6B-DDB6-4BC9-9244-CADF25C3C75F")]
    [CLSCompliant(false)]
    public class SimSessionASBIDataV2Implementation : ISimDataInternal, ISimData
    {
        private readonly IItemRegistryV2 itemRegistryField;
        private readonly IDataSubscriptionFactory subscriptionFactoryField;
        private readonly Dictionary<long, IDataSubscription> subscriptionsField;
        private readonly object subscriptionsLock;
        private readonly IDataWriter dataWriter;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SimSessionASBIDataV2Implementation()
            : this(new SimSessionASBIDataV2SimulationImplementation())
        {
            // EnterGate runs only on this parameterless path, after the chained constructor has
            // finished, so the constructor that takes a factory never enters the gate.
            SimSession.EnterGate();
        }

        /// <summary>
        /// Constructor for unit tests
        /// </summary>
        /// <param name="itemRegistryField"></param>
        public SimSessionASBIDataV2Implementation(ISimSessionASBIDataV2SimulationImplementationFactory itemRegistryField)
        {
            this.dataWriter = new DataWriter();

            // Only the factory's item registry is kept, and the factory itself is not stored.
            // Read, RegisterItems, UnregisterItems and Write all use this registry.
            this.itemRegistryField = itemRegistryField.SimulationItemRegistry;
            this.subscriptionFactoryField = new DataSubscriptionFactory();
            this.subscriptionsField = new Dictionary<long, IDataSubscription>();
            // This one lock guards every access to subscriptionsField, because Dictionary is not
            // safe for concurrent use and calls may arrive on several threads.
            this.subscriptionsLock = new object();
        }

        public IItemRegistryV2 ItemRegistry => this.itemRegistryField;

        public IDataWriter DataWriter => this.dataWriter;

        /*
         * IData implementation
         */
        /// <summary>
        /// Read the values, status and timestamp of a set of items.
        /// </summary>
        /// <param name="items">An array of items to be read</param>
        /// <param name="status">The status for each item</param>
        /// <param name="values">The value for each item (If status indicates an error, then the Value is invalid)</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult Read(ItemIdentityCollection items, out ItemStatusCollection status, out RuntimeValueCollection values)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(null, "IData.Read"))
            {
                try
                {
                    var result = ResultFactory.MakeGoodResult();

                    status = new ItemStatusCollection();
                    values = new RuntimeValueCollection();

                    // Find itemRegistry.
                    IItemRegistryV2 itemRegistry = this.GetItemRegistry(items);
                    if (itemRegistry == null)
                    {
                        // When no registry knows the first item, every item is marked with a
                        // configuration error and no values are returned.
                        return GetArchestrAResultError(items, status);
                    }

                    // Status and values are filled in request order. Unknown items get a status
                    // entry but no value entry, so values can only be matched to items through
                    // ItemStatus.Item, never by position.
                    for (int i = 0; i < items.Count; i++)
                    {
                        IRegisteredItemV2 itemData = itemRegistry.GetRegisteredItem(items[i].Id);
                        if (itemData != null)
                        {
                            if (itemData.DataSource != null)
                            {
                                var stats = new ItemStatus();
                                RuntimeValue value;
                                // A failed Get sets the item's error code and becomes the
                                // returned result, and a later success does not replace it.
                                // Items with a registry entry but no data source add
                                // nothing to status or values, so the two output collections can
                                // be shorter than the request and their positions need not match
                                // the request.
                                ArchestrAResult getResult = itemData.DataSource.Get(itemData.DataSourceHandle, out value);
                                if (!getResult.Success)
                                {
                                    stats.ErrorCode = (ushort)getResult.ResultCode;
                                    result = getResult;
                                }

                                stats.Item = items[i];
                                status.Add(stats);
                                values.Add(value);
                            }
                        }
                        else
                        {
                            // An item the chosen registry does not know is reported as a wrongly
                            // specified name or path, while the call result stays good unless
                            // another item's Get failed.
                            ItemStatus stat = new ItemStatus();
                            stat.ErrorCode = EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.WronglySpecifiedItemNameOrPath);
                            stat.Item = items[i];
                            status.Add(stat);
                        }
                    }

                    return result;
                }
                catch (Exception err)
                {
                    LogUtilities.LogError(err);
                    throw;
                }
            }
        }


        /// <summary>
        /// This method checks whether there are any relevant ItemRegistry object to read the items list provided, by checking the first
        /// item in the list. It will first check to see whether itemRegistryField can service the request, and then all targets in the
        /// subscription; if none are there convenient to read the list, it will returns a null ItemRegistry.
        /// </summary>
        /// <param name="items">From Read, this is the array of items to be read.</param>
        /// <returns>A type IItemRegistry reference. </returns>
        internal IItemRegistryV2 GetItemRegistry(ItemIdentityCollection items)
        {
            IItemRegistryV2 itemRegistry = null;

            // An empty batch yields null here, and Read then answers with a configuration error
            // result even though there are no items to report on.
            if (items.Count == 0)
            {
                return null;
            }

            ItemIdentity item = items[0];
            if (this.itemRegistryField != null && this.itemRegistryField.GetRegisteredItem(item.Id) != null)
            {
                return this.itemRegistryField;
            }

            // Only the first item decides which registry serves the whole batch, so a mixed batch
            // whose later items live in another registry will miss them. The owned registry is
            // tried first, and subscription registries only when it does not know the item.
            lock (this.subscriptionsLock)
            {
                // The lock is held for the whole scan so CreateSubscription and DeleteSubscription
                // cannot change the dictionary while it is being enumerated. Dictionary key order
                // is not defined, so when several subscriptions know the item, any one of them may
                // answer.
                foreach (long i in this.subscriptionsField.Keys)
                {
                    itemRegistry = this.subscriptionsField[i].GetItemRegistry(item.Id);
                    if (itemRegistry != null)
                    {
                        break;
                    }
                }
            }

            return itemRegistry;
        }

        // Helper method that builds a returns an ArchestrAResult in error (and status)
        private static ArchestrAResult GetArchestrAResultError(ItemIdentityCollection items, ItemStatusCollection status)
        {
            // One status entry is added per requested item, in request order, each with the same
            // configuration error.
            for (int i = 0; i < items.Count; i++)
            {
                ItemStatus stat = new ItemStatus();
                stat.ErrorCode = EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.ConfigurationError);
                stat.Item = items[i];
                status.Add(stat);
            }
            ArchestrAResult result = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.ConfigurationError));
            result.ErrorMessages = new StringCollection { "Internal error during Read: No ItemRegistry object is available" };
            return result;
        }

        /// <summary>
        /// Write the value and status of a set of items.
        /// </summary>
        /// <param name="items">An array of items to be written</param>
        /// <param name="values">The value and status for each item</param>
        /// <param name="user">The UserToken of the user accessing the item (Routing info optional)</param>
        /// <param name="writeHandle">A Handle identifying the calling application</param>
        /// <param name="status">The status for each item</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult WriteUser(
            ItemIdentityCollection items, 
            WriteValueCollection values, 
            UserToken user, 
            uint writeHandle, 
            out ItemStatusCollection status)
        {
            try
            {
                status = new ItemStatusCollection();

                return ResultFactory.MakeGoodResult();
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Write with verification of a set of items.
        /// </summary>
        /// <param name="items">An array of items to be written</param>
        /// <param name="values">The value and status for each item</param>
        /// <param name="user">The UserToken of the user accessing the item (Routing info optional)</param>
        /// <param name="supervisor">The UserToken of the supervisor accessing the item (Routing info optional)</param>
        /// <param name="writeHandle">A Handle identifying the calling application</param>
        /// <param name="status">The status for each item</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult WriteVerified(
            ItemIdentityCollection items, 
            WriteValueCollection values, 
            UserToken user, 
            UserToken supervisor, 
            uint writeHandle, 
            out ItemStatusCollection status)
        {
            try
            {
                // The status returned comes from earlier writes recorded for this handle in the
                // data writer. The items and values passed to this call are never written here.
                status = this.DataWriter.ReadStatus(writeHandle);

                return ResultFactory.MakeGoodResult();
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Write with verification and operator logging of a set of items.
        /// </summary>
        /// <param name="items">An array of items to be written</param>
        /// <param name="values">The value and status for each item</param>
        /// <param name="user">The UserToken of the user accessing the item (Routing info optional)</param>
        /// <param name="writeHandle">A Handle identifying the calling application</param>
        /// <param name="status">The status for each item</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult WriteSecured(
            ItemIdentityCollection items, 
            WriteValueCollection values, 
            UserToken user, 
            uint writeHandle, 
            out ItemStatusCollection status)
        {
            try
            {
                status = new ItemStatusCollection();

                return ResultFactory.MakeGoodResult();
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Write with client confirmation of one item.
        /// </summary>
        /// <param name="item">The item to be written.</param>
        /// <param name="value">The value and status for the item</param>
        /// <param name="user">The UserToken of the user accessing the item (Routing info optional)</param>
        /// <param name="supervisor">The UserToken of the supervisor accessing the item (Routing info optional)</param>
        /// <param name="valueReceived">The write value and status received by the service</param>
        /// <param name="writeToken">the token to confirm or abort the write</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult WriteConfirmed(
            ItemIdentity item, 
            WriteValue value, 
            UserToken user, 
            UserToken supervisor, 
            out WriteValue valueReceived, 
            out long writeToken)
        {
            try
            {
                valueReceived = new WriteValue();
                writeToken = 0;

                return ResultFactory.MakeGoodResult();
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Confirm or abort the result of a buffered write
        /// </summary>
        /// <param name="item">The item to be written.</param>
        /// <param name="writeToken">the token to confirm or abort the write</param>
        /// <param name="value">The final value and status to be used for the write (use status BAD to abort the write)</param>
        /// <param name="user">The UserToken of the user accessing the item (Routing info optional)</param>
        /// <param name="supervisor">The UserToken of the supervisor accessing the item (Routing info optional)</param>
        /// <param name="writeHandle">A Handle identifying the calling application</param>
        /// <returns>The result of the operation.></returns>
        public ArchestrAResult ConfirmWrite(
            ItemIdentity item, 
            long writeToken, 
            WriteValue value, 
            UserToken user, 
            UserToken supervisor, 
            uint writeHandle)
        {
            try
            {
                return ResultFactory.MakeGoodResult();
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Waits for and publishes the result for completed buffered writes (blocking)
        /// </summary>
        /// <param name="completeWrites">The collection of writes that were completed. An empty collection indicates the timeout expired and no writes completed</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult PublishWriteComplete(out ItemWriteCompleteCollection completeWrites)
        {
            try
            {
                completeWrites = new ItemWriteCompleteCollection();

                return ResultFactory.MakeGoodResult();
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Create a Subscription.
        /// </summary>
        /// <param name="maxQueueSize">The maximum queue size. (0 for NONE or 1 for LastValue)</param>
        /// <param name="sampleInterval">The sampling interval in milliseconds. (0 for FASTEST)</param>
        /// <param name="subscriptionId">The identifier of the subscription created</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId)
        {
            try
            {
                // Every subscription gets a registry from a new simulation implementation instead
                // of itemRegistryField. This is why GetItemRegistry also has to search the
                // subscriptions to find items registered through one of them.
                ISimSessionASBIDataV2SimulationImplementationFactory simulationFactory = new SimSessionASBIDataV2SimulationImplementation();
                var itemRegistry = simulationFactory.SimulationItemRegistry;
                IDataSubscription subscription = this.subscriptionFactoryField.CreateSubscription(itemRegistry, maxQueueSize, sampleInterval);
                lock (this.subscriptionsLock)
                {
                    // Add throws if the factory ever hands back an id that is already present. The
                    // exception is logged and rethrown, and the new subscription is then never
                    // stored.
                    this.subscriptionsField.Add(subscription.SubscriptionId, subscription);
                }

                // The id is read from the subscription after it has been stored, so the caller
                // only receives an id that lookups can already find.
                subscriptionId = subscription.SubscriptionId;
                return ResultFactory.MakeGoodResult();
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Changes a state of subscription.
        /// </summary>
        /// <param name="subscriptionId">The identifier of the subscription</param>
        /// <param name="newState">The new state to be set</param>
        /// <param name="stateToChange">The state of the subscription to be changed</param>
        /// <returns></returns>
        public ArchestrAResult SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange)
        {
            try
            {
                IDataSubscription dataSubscription;
                lock (this.subscriptionsLock)
                {
                    this.subscriptionsField.TryGetValue(subscriptionId, out dataSubscription);
                }

                // The error result is the default, and the subscription's own result replaces it
                // only when the id is found. Every subscription method in this class follows this
                // pattern.
                ArchestrAResult result = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.SubscriptionError));
                if (dataSubscription != null)
                {
                    result = dataSubscription.SetSubscriptionState(newState, stateToChange);
                }

                return result;
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Gets a state of subscription.
        /// </summary>
        /// <param name="subscriptionId">The identifier of the subscription</param>
        /// <param name="stateToGet">Specific subscription state to get</param>
        /// <param name="state">A subscription state parameter identified by PropertyID.</param>
        /// <returns></returns>
        public ArchestrAResult GetSubscriptionState(long subscriptionId, ushort stateToGet, out Variant state)
        {
            try
            {
                IDataSubscription dataSubscription;
                lock (this.subscriptionsLock)
                {
                    this.subscriptionsField.TryGetValue(subscriptionId, out dataSubscription);
                }

                // state is given an empty Variant first because an out parameter must be assigned
                // even when the id is unknown.
                ArchestrAResult result = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.SubscriptionError));
                state = new Variant();
                if (dataSubscription != null)
                {
                    result = dataSubscription.GetSubscriptionState(stateToGet, out state);
                }

                return result;
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Delete a Subscription.
        /// </summary>
        /// <param name="subscriptionId">The identifier of the subscription</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult DeleteSubscription(long subscriptionId)
        {
            try
            {
                IDataSubscription dataSubscription;
                lock (this.subscriptionsLock)
                {
                    // Lookup and removal happen under one lock, so two concurrent deletes of the
                    // same id cannot both remove it, and a concurrent Publish either sees the
                    // subscription or gets a subscription error.
                    if (this.subscriptionsField.TryGetValue(subscriptionId, out dataSubscription))
                    {
                        dataSubscription.Dispose();
                        this.subscriptionsField.Remove(subscriptionId);
                    }
                }

                // dataSubscription still refers to the removed subscription here, so Dispose runs
                // a second time outside the lock. Disposal must therefore tolerate being called
                // twice. An unknown id still returns a good result.
                dataSubscription?.Dispose();
                
                return ResultFactory.MakeGoodResult();
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Add Monitored Items to a Subscription.
        /// </summary>
        /// <param name="subscriptionId">The identifier of the subscription</param>
        /// <param name="items">The Items to be added for monitoring purposes to the Subscription</param>
        /// <param name="requireId">A flag indicating if an ID shall be generated</param>
        /// <param name="status">The status of all the Items added to the Subscription</param>
        /// <param name="itemCapabilities">The capabilities of all the registered Items added to the Subscription</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult AddMonitoredItems(
            long subscriptionId, 
            MonitoredItemCollection items, 
            bool requireId, 
            out ItemStatusCollection status,
            out ItemRegistrationCollection itemCapabilities)
        {
            try
            {
                IDataSubscription dataSubscription;
                lock (this.subscriptionsLock)
                {
                    this.subscriptionsField.TryGetValue(subscriptionId, out dataSubscription);
                }

                ArchestrAResult result = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.SubscriptionError));
                // The empty collections ensure callers never receive null for an unknown id. When
                // the id is found, the subscription's out values replace them.
                status = new ItemStatusCollection();
                itemCapabilities = new ItemRegistrationCollection();
                if (dataSubscription != null)
                {
                    result = dataSubscription.AddMonitoredItems(items, requireId, out status, out itemCapabilities);
                }

                return result;
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Delete Monitored Items of a Subscription.
        /// </summary>
        /// <param name="subscriptionId">The identifier of the subscription</param>
        /// <param name="items">The items to be deleted from the subscription</param>
        /// <param name="status">The status of all the Items removed from the subscription</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult DeleteMonitoredItems(
            long subscriptionId, 
            MonitoredItemCollection items, 
            out ItemStatusCollection status)
        {
            try
            {
                ArchestrAResult result = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.SubscriptionError));
                status = new ItemStatusCollection();

                IDataSubscription dataSubscription;
                lock (this.subscriptionsLock)
                {
                    this.subscriptionsField.TryGetValue(subscriptionId, out dataSubscription);
                }
                if (dataSubscription != null)
                {
                    result = dataSubscription.DeleteMonitoredItems(items, out status);
                }

                return result;
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Get Monitored Items of a Subscription.
        /// </summary>
        /// <param name="subscriptionId">The identifier of the subscription</param>
        /// <param name="items">The monitored items of the subscription</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult GetMonitoredItems(
            long subscriptionId, 
            out MonitoredItemCollection items)
        {
            try
            {
                ArchestrAResult result = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.SubscriptionError));
                items = new MonitoredItemCollection();

                IDataSubscription dataSubscription;
                lock (this.subscriptionsLock)
                {
                    this.subscriptionsField.TryGetValue(subscriptionId, out dataSubscription);
                }
                if (dataSubscription != null)
                {
                    MonitoredItem[] itemsTemp;
                    result = dataSubscription.GetMonitoredItems(out itemsTemp);
                    // itemsTemp comes straight from the subscription, so a null array here would
                    // throw. The exception is logged and rethrown.
                    foreach (MonitoredItem item in itemsTemp)
                    {
                        items.Add(item);
                    }
                }

                return result;
            }
            catch (Exception err)
            {
                LogUtilities.LogError(err);
                throw;
            }
        }

        /// <summary>
        /// Publish the last events available for a subscription.
        /// </summary>
        /// <param name="subscriptionId">The identifier of the subscription</param>
        /// <param name="status">The status for each item of the subscription</param>
        /// <param name="values">The monitored item values of the subscription</param>
        /// <returns>The result of the operation.</returns>
        public ArchestrAResult Publish(
            long subscriptionId, 
            out ItemStatusCollection status, 
            out MonitoredItemValueCollection values)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(null, "IData.Publish"))
            {
                try
                {
                    IDataSubscription subscription;
                    // The lock only covers the lookup. Publishing runs outside it, so a slow
                    // publish does not block other subscription calls, but a concurrent delete can
                    // dispose the subscription while it is being published.
                    lock (this.subscriptionsLock)
                    {
                        this.subscriptionsField.TryGetValue(subscriptionId, out subscription);
                    }

                    ArchestrAResult result = ArchestrAResultPublish(out status, out values, subscription);

                    // Per-value logging runs only while the diagnostic flag is on, and its
                    // failures are caught and written to the diagnostic log, so a value that
                    // cannot be formatted never fails the Publish itself.
                    if (LogUtilities.DiagServerCmdLogging.IsDiagnosticFlagsOn)
                    {
                        try
                        {
                            // The subscription's Publish may leave status or values null, and the
                            // logging loop must not dereference them.
                            if (status != null && values != null)
                            {
                                foreach (MonitoredItemValue monitoredItemValue in values)
                                {
                                    VariantReader valueReader = new VariantReader(monitoredItemValue.Value.Value);
                                    DataType dataType = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common.EnumFactory.IntToDataType(monitoredItemValue.Value.Value.Type);
                                    LogUtilities.DiagServerCmdLogging.LogInfo<string, object>("Item Name : {0} = {1}", monitoredItemValue.Item.Name, valueReader.GetScalarValue(dataType));
                                }
                            }
                        }
                        catch (Exception err)
                        {
                            LogUtilities.DiagServerCmdLogging.WriteLine(err);
                        }

                    }

                    return result;
                }
                catch (Exception err)
                {
                    LogUtilities.LogError(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Register the value and status of a set of items.
        /// </summary>
        /// <param name="items">An array of items to be registered</param>
        /// <param name="requireId">A flag indicating if an ID shall be generated</param>
        /// <param name="registerOnly">Allow security to decide whether to allow Read/Write or just Registration of the item, based on per item authorization</param>
        /// <param name="status">The status for each item</param>
        /// <param name="itemCapabilities">The capabilities of the registered items</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult RegisterItems(
            ItemIdentityCollection items, 
            bool requireId, 
            bool registerOnly, 
            out ItemStatusCollection status, 
            out ItemRegistrationCollection itemCapabilities)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(null, "IData.Register"))
            {
                try
                {
                    // Registration always goes to the owned registry, never to a subscription's
                    // registry. A null itemRegistryField would throw here, while GetItemRegistry
                    // checks it for null.
                    var result = this.itemRegistryField.RegisterItems(items, requireId, out status, out itemCapabilities);
                    return result;
                }
                catch (Exception err)
                {
                    LogUtilities.LogError(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Unregister a set of items.
        /// </summary>
        /// <param name="items">An array of items to be unregistered</param>
        /// <param name="status">The status of the unregister</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult UnregisterItems(ItemIdentityCollection items, out ItemStatusCollection status)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(null, "IData.Unregister"))
            {
                try
                {
                    var result = this.itemRegistryField.UnregisterItems(items, out status);
                    return result;
                }
                catch (Exception err)
                {
                    LogUtilities.LogError(err);
                    throw;
                }
            }
        }

        /// <summary>
        /// Write a value and status of a set of items.
        /// </summary>
        /// <param name="items">An array of items to be written</param>
        /// <param name="values">The value and status for each item</param>
        /// <param name="writeHandle">A Handle identifying the calling application</param>
        /// <param name="status">The status for each item</param>
        /// <returns>The result of the operation.></returns>
        public ArchestrAResult Write(
            ItemIdentityCollection items, 
            WriteValueCollection values, 
            uint writeHandle, 
            out ItemStatusCollection status)
        {
            using (LogUtilities.DiagCommunication.Measure.Block(null, "IData.Write"))
            {
                // WriteAsync starts the write and returns its task, which is dropped here. Write
                // therefore reports success and an empty status before the values reach the
                // simulation, and any fault in that task never reaches this caller.
                this.WriteAsync(items, values, writeHandle, out status, out ArchestrAResult archestrAResult);
                return archestrAResult;
            }
        }

        /// <summary>
        /// Write a value and status of a set of items.
        /// </summary>
        /// <param name="items">An array of items to be written</param>
        /// <param name="values">The value and status for each item</param>
        /// <param name="writeHandle">A Handle identifying the calling application</param>
        /// <param name="status">The status for each item</param>
        /// <param name="archestrAResult">The result of the operation</param>
        /// <returns>A asynchronous write operation to the simulation</returns>
        [MustUseReturnValue]
        public Task<Saved> WriteAsync(ItemIdentityCollection items,
            WriteValueCollection values,
            uint writeHandle,
            out ItemStatusCollection status,
            out ArchestrAResult archestrAResult)
        {
            // Unwrap flattens the nested task from WriteValues, so the returned task finishes only
            // when the inner save finishes. Writes always target itemRegistryField, never the
            // registries of subscriptions.
            Task<Saved> dataWriterTask = this.DataWriter.WriteValues(writeHandle, items, values, this.itemRegistryField).Unwrap();

            status = new ItemStatusCollection();
            // The result is always Success with an empty status, whatever the write later does.
            // Callers that need the outcome have to await the returned Saved task, which the
            // MustUseReturnValue attribute points out.
            archestrAResult = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.Success));

            return dataWriterTask;
        }

        /// <summary>
        /// Activate the use of a user token.
        /// </summary>
        /// <param name="userToken">The user token that needs to be activated</param>
        /// <returns>The result of the operation</returns>
        public ArchestrAResult ActivateUser(UserToken userToken)
        {
            return ResultFactory.MakeGoodResult();
        }

        /// <summary>
        /// Invoked to note that the connection is still alive.
        /// </summary>
        /// <param name="request">The coded request.</param>
        public void KeepAlive(KeepAliveRequest request)
        {
            // Do nothing, as no action is required
        }

        /// <summary>
        /// The service announces no optional capabilities; the client's are accepted as they are.
        /// </summary>
        public ArchestrAResult ExchangeCapabilities(string clientCapabilities, out string serviceCapabilities)
        {
            serviceCapabilities = string.Empty;
            return ResultFactory.MakeGoodResult();
        }


        /*
        * Private methods
        */

        private static ArchestrAResult ArchestrAResultPublish(
            out ItemStatusCollection status, 
            out MonitoredItemValueCollection values, 
            IDataSubscription subscription)
        {
            ArchestrAResult result = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.SubscriptionError));
            // For an unknown id the outputs are empty collections instead of null, and the result
            // stays a subscription error.
            if (subscription != null)
            {
                result = subscription.Publish(out status, out values);
            }
            else
            {
                status = new ItemStatusCollection();
                values = new MonitoredItemValueCollection();
            }

            return result;
        }
    }
}
