using Ixvoto.Utilities;
using Ixvoto.Utilities.Memory;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// One pooled batch from a single MonitorObjectValues call, carrying the sub-model flag that
    /// the timer uses to split batches.
    /// </summary>
    internal class SubscribeRuntimeDataRequest<T>
    {
        internal bool IncludeSubModel = false;

        internal Collection<RuntimeDataRequest<T>> Request = new Collection<RuntimeDataRequest<T>>();
    }

    /// <summary>
    /// Data item attributes class used for IData monitoring
    /// </summary>
    public class DataItemAttributes : Disposable, IDataItemAttributes
    {
        /// <summary>
        /// Subscription manager is used to request subscriptions to the server
        /// </summary>
        private IInternalSubscriptionManager<object> subscriptionManager;

        /// <summary>
        /// Subscription manager is used to request subscriptions to the server for The initialized data of csv attribute
        /// </summary>
        private readonly IInternalSubscriptionManager<byte[]> subscriptionManagerDataPoint;

        /// <summary>
        /// Timer used to queue the subscriptions requests to ensure only one request is going
        /// </summary>
        private readonly Timer subscriptionRequestTimer;

        /// <summary>
        /// Id of the simulation object the subscriptions belong to.
        /// </summary>
        private readonly long simulationObjectId;

        private readonly static Lazy<SubscriptionManagerFactory> SubscriptionManagerFactory = new Lazy<SubscriptionManagerFactory>();

        private readonly IClientDataModel clientDataModel;

        private readonly object locker = new object();
        /// <summary>
        /// Guarded by locker; batches wait here until the next timer tick sends them.
        /// </summary>
        private readonly List<SubscribeRuntimeDataRequest<object>> pooledRequest = new List<SubscribeRuntimeDataRequest<object>>();
        private readonly List<RuntimeDataRequest<object>> iDataObjectValuesCollection = new List<RuntimeDataRequest<object>>();
        /// <summary>
        /// Not guarded by locker, unlike the other request list; keyword requests are sent
        /// synchronously by MonitorKeywordObjectValues.
        /// </summary>
        private readonly Collection<RuntimeDataRequest<object>> keywordIDataObjectValuesCollection = new Collection<RuntimeDataRequest<object>>();

        /// <summary>
        /// Replaced on every timer tick, so each awaiter of NextSubscriptionRequestCompleted sees
        /// only the tick that follows its read.
        /// </summary>
        private TaskCompletionSource<bool> nextSubscriptionRequest;

        public DataItemAttributes(long simulationObjectId) : this(simulationObjectId, ServerFactory.ClientDataModel, SubscriptionManagerFactory.Value)
        {

        }

        /// <summary>
        /// Constructor for the DataItem Attributes. In addition to the requested IData value, the initial
        /// value from the server and the engineering units are obtained.
        /// </summary>
        /// <param name="simulationObjectId">Simulation Object ID</param>
        /// <param name="clientDataModel">DataModel to use</param>
        /// <param name="factory">SubscriptionManager Factory</param>
        public DataItemAttributes(long simulationObjectId, IClientDataModel clientDataModel, ISubscriptionManagerFactory factory)
        {
            // The timer throttles subscription requests so they are not rapid-fire: pooled requests
            // are sent to the server together on each tick.
            subscriptionRequestTimer = new Timer(SubscribeTimerPeriod) { Enabled = true };
            subscriptionRequestTimer.Elapsed += SubscribeItemsRequestTimerElapsed;

            nextSubscriptionRequest = new TaskCompletionSource<bool>();

            this.clientDataModel = clientDataModel;
            this.simulationObjectId = simulationObjectId;

            // Only setup the subscription manager if there is a simulation object available.
            if (simulationObjectId <= 0) return;
            var subscriptionParameters = clientDataModel.SubscriptionParameters;
            int transmissionBufferSize = subscriptionParameters.TransmissionBufferSize;
            ulong sampleInterval = subscriptionParameters.SampleInterval;
            double pollingPeriod = subscriptionParameters.PollingPeriod;

            int transmissionBufferSizeDataPoint = subscriptionParameters.TrendTransmissionBufferSize;
            ulong sampleIntervalDataPoint = subscriptionParameters.TrendSampleInterval;
            double pollingPeriodDataPoint = subscriptionParameters.TrendPollingPeriod;

            subscriptionManager = factory.CreateSubscriptionManager<object>(transmissionBufferSize, sampleInterval, pollingPeriod);

            subscriptionManagerDataPoint = factory.CreateDataSubscriptionManager<byte[]>(transmissionBufferSizeDataPoint, sampleIntervalDataPoint, pollingPeriodDataPoint);

            // The data-point manager is created above before its setup, which returns early if the
            // factory gave null.
            SetupSubscriptionManager();
            SetupSubscriptionDataPointManager();
        }

        /// <summary>
        /// Task handling the monitor event for the next data monitoring request
        /// </summary>
        public Task<bool> NextSubscriptionRequestCompleted
        {
            get { return nextSubscriptionRequest.Task; }
        }
        /// <summary>
        /// Each PendingUpdatesCount change consumes one pending model delta; if more than one is
        /// still outstanding it is logged and reset to 0, so the counter cannot stay above zero.
        /// </summary>
        internal void SubscriptionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "PendingUpdatesCount") return;
            if (clientDataModel.DataModelDelta>0)
            {
                clientDataModel.DataModelDelta--;
                if (clientDataModel.DataModelDelta > 0)
                {
                    // Example: with a delta of 3 it drops to 2, is logged, then set to 0.
                    Ixvoto.Utilities.Logging.LogUtilities.LogInfo("DataModelDelta = {0} > 0 at PendingUpdatesCount = 0", clientDataModel.DataModelDelta);
                    clientDataModel.DataModelDelta = 0;
                }
            }
            // Raised on every PendingUpdatesCount change, even when the delta was already 0.
            clientDataModel.ClientDataAccess.OnPropertyChanged("MsgQueueLen");  
        }

        /// <summary>
        /// SubscriptionManager subscription
        /// </summary>
        public ISubscriptionManager<object> SubscriptionManager
        {
            get { return subscriptionManager; }
        }

        /// <summary>
        /// Set the SubscriptionManager for Unit Test
        /// </summary>
        /// <param name="manager">SubscriptionManager for Unit Test</param>
        public void SetSubcriptionManagerForUnitTest(IInternalSubscriptionManager<object> manager)
        {
            // Replaces the manager without moving the PropertyChanged handler attached in the
            // constructor.
            subscriptionManager = manager;
        }

        /// <summary>
        /// SubscriptionManager subscription for The initialized data of csv attribute
        /// </summary>
        public virtual ISubscriptionManager<byte[]> SubscriptionManagerDataPoint
        {
            get { return subscriptionManagerDataPoint; }
        }

        /// <summary>
        /// Subscribe to an IData value or a list of values. Subscription is to be used for IData objects and IData parameters in flowsheets and options
        /// sets. Flowsheet Parameters should use ParameterAttributes.SubscribeParameterValueRange(ParameterRuntimeDataRequest<T>[]). 
        /// The user will be subscribed to all IData values once Subscribe() is called.
        /// </summary>
        /// <param name="values">List of values to subscribe to.</param>
        public virtual void SubscribeObjectValueRange(params RuntimeDataRequest<object>[] values)
        {
            lock (locker)
            {
                // Only queued here; nothing reaches the server until MonitorObjectValues pools the
                // items and the timer fires.
                iDataObjectValuesCollection.AddRange(values);
            }
        }

        /// <summary>
        /// Subscribe to single IData value. Subscription is to be used for IData objects and IData parameters in flowsheets and options sets.
        /// Flowsheet Parameters should use ParameterAttributes.SubscribeParameterValueRange(ParameterRuntimeDataRequest<T>[]). Calling this will subscribe
        /// only this item. If subscribing to multiple IData values, use SubscribeObjectValueRange(params RuntimeDataRequest<T>[] values) to subscribe to a
        /// list of signals.
        /// </summary>
        /// <param name="objectKey">Object in the Simulation to retrieve the IData value for. Not the object in the server.</param>
        /// <param name="objectReference">Object in the Simulation. Not the object in the server.</param>
        /// <param name="objectType">WellSimEngineeringType enumeration</param>
        /// <param name="attributeKey">WellSimDataKey enumeration</param>
        /// <param name="isRootModel">Boolean: indicates flowsheet</param>
        public virtual void SubscribeObjectValues(long objectKey, IPublishable objectReference, EngineeringType objectType, IDataKey attributeKey, bool isRootModel = false)
        {
            lock (locker)
            {
                iDataObjectValuesCollection.Add(new RuntimeDataRequest<object>
                {
                    ObjectKey = objectKey,
                    ObjectReference = objectReference,
                    ObjectType = objectType,
                    AttributeKey = attributeKey,
                    IsRootModel = isRootModel
                });
            }
        }

        /// <summary>
        /// Subscribe to keyword IData value.
        /// </summary>
        /// <param name="objectKey">Flowsheet Key</param>
        /// <param name="objectReference">Object in the Simulation.</param>
        /// <param name="objectType">WellSimEngineeringType enumeration</param>
        /// <param name="attributeKey">WellSimDataKey enumeration</param>
        public void SubscribeKeywordObjectValues(long objectKey, IPublishable objectReference, EngineeringType objectType, IDataKey attributeKey)
        {
            // Queued without taking locker, so keyword subscribe calls must not race
            // MonitorKeywordObjectValues.
            keywordIDataObjectValuesCollection.Add(new RuntimeDataRequest<object>
            {
                ObjectKey = objectKey,
                ObjectReference = objectReference,
                ObjectType = objectType,
                AttributeKey = attributeKey
            });
        }

        /// <summary>
        /// Subscribe to an IData value for symbology.
        /// </summary>
        /// <param name="objectName">Name of the object used to retrieve the IData value.</param>
        /// <param name="component">Component used for arrays.</param>
        /// <param name="objectReference">Object in the Simulation to subscribe to.</param>
        /// <param name="objectType">WellSimEngineeringType enumeration</param>
        /// <param name="attributeKey">WellSimDataKey enumeration</param>
        public void SubscribeObjectValuesWithObjectName(string objectName, IPublishable objectReference, EngineeringType objectType, string component,
            IDataKey attributeKey)
        {
            lock (locker)
            {
                iDataObjectValuesCollection.Add(new RuntimeDataRequest<object>
                {
                    ObjectName = objectName,
                    ObjectReference = objectReference,
                    ObjectType = objectType,
                    ElementKey = component,
                    AttributeKey = attributeKey
                });
            }
        }

        /// <summary>
        /// Subscribes to IData values of parameters associated with flowsheets or option sets. The parameterType is passed down the subscribe request to be
        /// handled for a number of different data types.
        /// </summary>
        /// <param name="objectKey">Parameter key</param>
        /// <param name="objectReference">Parameter in the Simulation.</param>
        /// <param name="objectType">WellSimEngineeringType enumeration</param>
        /// <param name="serverParameterType">Server Parameter type</param>
        /// <param name="attributeKey">WellSimDataKey enumeration</param>
        /// <param name="isRootModel">Boolean: indicates flowsheet</param>
        public void SubscribeObjectValuesForParameter(long objectKey, IPublishable objectReference, EngineeringType objectType,
            string serverParameterType, IDataKey attributeKey, bool isRootModel = false)
        {
            lock (locker)
            {
                iDataObjectValuesCollection.Add(new RuntimeDataRequest<object>
                {
                    ObjectKey = objectKey,
                    ObjectReference = objectReference,
                    ObjectType = objectType,
                    DataType = serverParameterType,
                    AttributeKey = attributeKey,
                    IsRootModel = isRootModel
                });
            }
        }

        /// <summary>
        /// Subscribe to array item IData attribute. Method is used to subscribe to objects containing arrays or lists.
        /// </summary>
        /// <param name="objectKey">Object Key</param>
        /// <param name="objectReference">Object in the Simulation.</param>
        /// <param name="objectType">WellSimEngineeringType enumeration</param>
        /// <param name="component">Component</param>
        /// <param name="attributeKey">WellSimDataKey enumeration</param>
        /// <param name="isRootModel">Boolean: indicates flowsheet</param>
        public void SubscribeObjectValuesForArrays(long objectKey, IPublishable objectReference, EngineeringType objectType, string component,
            IDataKey attributeKey, bool isRootModel = false)
        {
            lock (locker)
            {
                iDataObjectValuesCollection.Add(new RuntimeDataRequest<object>
                {
                    ObjectKey = objectKey,
                    ObjectReference = objectReference,
                    ObjectType = objectType,
                    ElementKey = component,
                    AttributeKey = attributeKey,
                    IsRootModel = isRootModel
                });
            }
        }

        /// <summary>
        /// Subscribe to keyword array item IData attribute.
        /// </summary>
        /// <param name="objectKey">Object Key</param>
        /// <param name="objectReference">Object in the Simulation.</param>
        /// <param name="objectType">WellSimEngineeringType enumeration</param>
        /// <param name="component">Component</param>
        /// <param name="attributeKey">WellSimDataKey enumeration</param>
        public void SubscribeKeywordObjectValuesForArrays(long objectKey, IPublishable objectReference, EngineeringType objectType, string component,
            IDataKey attributeKey)
        {
            keywordIDataObjectValuesCollection.Add(new RuntimeDataRequest<object>
            {
                ObjectKey = objectKey,
                ObjectReference = objectReference,
                ObjectType = objectType,
                ElementKey = component,
                AttributeKey = attributeKey
            });
        }

        /// <summary>
        /// Method checks to see if a parent subscrition exists for the object id and attribute key or the IData id (only one of these
        /// 2 parameters should be defined and it should always be the object id and attribute. If the object id is not located, then 
        /// the location of an IData is performed and used for the operation.
        /// </summary>
        /// <param name="objectId">Object Id of object we are looking up.</param>
        /// <param name="attributeDataKey"> attribute key for the object we are looking up</param>
        public bool IsParentObjectSubscriptionExists(long objectId, IDataKey attributeDataKey)
        {
            bool foundMonitoredIItem = false;

            // False when no simulation object was given at construction, because no manager
            // exists.
            if (SubscriptionManager == null)
            {
                return false;
            }

            // Only need to lock when interrogating the ObjectKeyEntries collection.
            lock (SubscriptionManager.IndexedMonitoredItems.ObjectKeyEntries)
            {
                // ReSharper disable once InconsistentlySynchronizedField
                Collection<RuntimeData<object>> monitoredItems;
                if (SubscriptionManager.IndexedMonitoredItems.ObjectKeyEntries.TryGetValue(objectId, out monitoredItems))
                {
                    // Only whole-object entries count: array elements, which have an ElementKey,
                    // never match.
                    foundMonitoredIItem = monitoredItems.Any(m => String.IsNullOrEmpty(m.ElementKey) &&
                                                                  (m.AttributeKey == attributeDataKey));
                }
            }

            return foundMonitoredIItem;
        }

        /// <summary>
        /// Subscribe to keyword IData values. Once all of the IData values have been set, the subscription is called, the user
        /// will then be subscribed to all of the IData values and registered to be notified when there are any updates.
        /// </summary>
        public virtual void MonitorKeywordObjectValues(int monitorId = 0)
        {
            if (keywordIDataObjectValuesCollection.Count == 0 || SubscriptionManager == null)
            {
                return;
            }

            // Monitor id and active flag must be set before subscribing so the manager records
            // them.
            foreach (var iDataRuntimeDataRequest in keywordIDataObjectValuesCollection)
            {
                iDataRuntimeDataRequest.MonitorId = monitorId;
                iDataRuntimeDataRequest.IsActive = true;
            }

            SubscriptionManager.SubscribeKeywordItems(simulationObjectId, keywordIDataObjectValuesCollection);
            foreach (var iDataRuntimeDataRequest in keywordIDataObjectValuesCollection)
            {
                // Object references are released after the send and the list cleared, so each
                // keyword request is sent once.
                iDataRuntimeDataRequest.ObjectReference = null;
            }

            keywordIDataObjectValuesCollection.Clear();
        }

        /// <summary>
        /// Requests subscription once all of the IData values have been set, the subscription is called, the user will then be subscribed
        /// to all of the IData values and registered to be notified when there are any updates.
        /// </summary>
        public virtual void MonitorObjectValues(int monitorId = 0, bool includeSubModel = true)
        {
            lock (locker)
            {
                if (iDataObjectValuesCollection.Count == 0 || SubscriptionManager == null)
                {
                    return;
                }

                // Only items not yet flagged IsSubscribed are pooled, so repeated calls before a
                // tick do not pool an item twice; the flag is set here, before the server call.
                var items = new Collection<RuntimeDataRequest<object>>(iDataObjectValuesCollection.Where(a => !a.IsSubscribed).DoForEach(a =>
                {
                    a.IsSubscribed = true;
                    a.MonitorId = monitorId;
                    a.IsActive = true;
                }).ToArray());

                // Each call adds one batch even if it has no new items; the tick then sends
                // nothing for it.
                pooledRequest.Add(new SubscribeRuntimeDataRequest<object> { IncludeSubModel = includeSubModel, Request = items });
            }
        }

        /// <summary>
        /// Milliseconds; pooled requests are sent at most once per 400 ms tick.
        /// </summary>
        private const int SubscribeTimerPeriod = 400;

        internal void SubscribeItemsRequestTimerElapsed(object sender, ElapsedEventArgs e)
        {

            // The source is swapped before the empty check, so every tick completes exactly one
            // waiting task: false when nothing was pooled, true after a send.
            TaskCompletionSource<bool> currentSubscriptionRequest;
            lock (locker)
            {
                currentSubscriptionRequest = nextSubscriptionRequest;
                nextSubscriptionRequest = new TaskCompletionSource<bool>();
            }

            // Read outside locker as a quick check; the real drain happens under the lock.
            if (pooledRequest.Count <= 0)
            {
                currentSubscriptionRequest.SetResult(false);
                return;
            }

            lock (locker)
            {
                var modelItemsIncludingSubModel = new List<RuntimeDataRequest<object>>();
                var modelItemsExcludingSubModel = new List<RuntimeDataRequest<object>>();
                // Batches are merged by flag, so one tick makes at most two server calls, however
                // many MonitorObjectValues calls it covers.
                pooledRequest.ForEach(a =>
                {
                    if (a.IncludeSubModel)
                    {
                        modelItemsIncludingSubModel.AddRange(a.Request);
                    }
                    else
                    {
                        modelItemsExcludingSubModel.AddRange(a.Request);
                    }
                });

                try
                {
                    if (modelItemsIncludingSubModel.Count > 0)
                    {
                        // Subscribe to the list of monitored items
                        SubscriptionManager.SubscribeItems(simulationObjectId, modelItemsIncludingSubModel, true);

                        // Sent items leave the pending list, so UnsubscribeObjectValues only covers
                        // items not yet sent.
                        iDataObjectValuesCollection.ListRemoveRange(modelItemsIncludingSubModel);
                    }

                    if (modelItemsExcludingSubModel.Count > 0)
                    {
                        // Subscribe to the list of monitored items
                        SubscriptionManager.SubscribeItems(simulationObjectId, modelItemsExcludingSubModel, false);

                        iDataObjectValuesCollection.ListRemoveRange(modelItemsExcludingSubModel);
                    }

                    // Cleared while locker is held, so batches pooled during the send are not lost.
                    pooledRequest.Clear();
                    currentSubscriptionRequest.SetResult(true);
                }
                catch (Exception ex)
                {
                    currentSubscriptionRequest.SetException(ex);
                }
            }
        }

        /// <summary>
        /// Read without locker.
        /// </summary>
        internal int PooledRequestCount()
        {
            return pooledRequest.Count;
        }

        public void PublishStarts()
        {
            // Starts the manager only once; the data-point manager is switched to array mode on
            // every call.
            if (!SubscriptionManager.IsStarted)
            {
                subscriptionManager.IsStarted = true;
                SubscriptionManager.Start();
            }

            SubscriptionManagerDataPoint.IsArrayType = true;
        }

        /// <summary>
        /// Setup the subscription manager to handle setting of values for documents binded to this datamodel
        /// </summary>
        private void SetupSubscriptionDataPointManager()
        {
            if (subscriptionManagerDataPoint == null)
                return;

            // Setup the simulation object id.
            subscriptionManagerDataPoint.SetSimulationId(simulationObjectId);
            // Setup the subscription manager to monitor for changes in the IData value
            subscriptionManagerDataPoint.MonitoredItemValues.CollectionChanged += MonitoredItemValuesOnCollectionChanged;
        }

        /// <summary>
        /// Setup the subscription manager to handle setting of values for documents binded to this datamodel
        /// </summary>
        private void SetupSubscriptionManager()
        {
            // Setup the simulation object id.
            subscriptionManager.SetSimulationId(simulationObjectId);
            // Feeds the PendingUpdatesCount handler that keeps the data model's delta count.
            subscriptionManager.PropertyChanged += SubscriptionManagerPropertyChanged;
        }
        
        /// <summary>
        /// Only Replace actions carry new values; Add and Remove changes to the monitored
        /// collection are ignored.
        /// </summary>
        private static void MonitoredItemValuesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Replace)
            {
                return;
            }
            var monitoredItemValues = e.NewItems.Cast<RuntimeData<byte[]>>().ToList();
            foreach (var runtimeDataRequest in monitoredItemValues)
            {
                IPublishable obr = runtimeDataRequest.ObjectReference;
                // Items whose object reference was cleared are skipped rather than updated.
                if (obr == null) continue;
                obr.ProcessIDataUpdate(runtimeDataRequest);
            }
        }
        
        /// <summary>
        /// Unsubscribe all currently subscribed IData items.
        /// </summary>
        public virtual void UnsubscribeObjectValues()
        {
            lock (locker)
            {
                if (iDataObjectValuesCollection.Count <= 0 || subscriptionManager == null)
                {
                    return;
                }

                // A snapshot is taken first so the same items can be removed after the manager has
                // been given the list.
                var currentItems = iDataObjectValuesCollection.ToList();
                // Only requests still pending locally are passed; items already sent and removed
                // by the timer are not included.
                subscriptionManager.UnsubscribeItems(iDataObjectValuesCollection);

                iDataObjectValuesCollection.ListRemoveRange(currentItems);
            }
        }

        /// <summary>
        /// Unsubscribes simulation objects that have been deleted since the last Model Compare.
        /// </summary>
        /// <param name="objectName">Name of the object we want to unsubscribe.</param>
        /// <param name="publishedObject">Object in the Simulation.</param>
        public virtual void UnsubscribeDeletedSimObjectItemsByName(string objectName, IPublishable publishedObject)
        {
            // These calls only forward to the manager; locker keeps them from overlapping a timer
            // send.
            lock (locker)
            {
                subscriptionManager.UnsubscribeDeletedSimObjectItemsByName(objectName, publishedObject);
            }
        }

        /// <summary>
        /// Unsubscribes deleted simulation objects that have been deleted since the last Model Compare with the elementkey
        /// </summary>
        /// <param name="objectName">Name of the object we want to unsubscribe.</param>
        /// <param name="elementKey">Element key regarding to the array</param>
        /// <param name="publishedObject">Object in the Simulation.</param>
        public virtual void UnsubscribeDeletedSimObjectItemsByName(string objectName, string elementKey, IPublishable publishedObject)
        {
            lock (locker)
            {
                subscriptionManager.UnsubscribeDeletedSimObjectItemsByName(objectName, elementKey, publishedObject);
            }
        }

        /// <summary>
        /// Unsubscribes deleted simulation objects that have been deleted since the last Model Compare with the elementkey
        /// </summary>
        /// <param name="objectId">Object key used for the subscription.</param>
        /// <param name="elementKey">Element key regarding to the array</param>
        /// <param name="publishedObject">Object in the Simulation.</param>
        public virtual void UnsubscribeDeletedSimObjectItemsById(long objectId, string elementKey, IPublishable publishedObject)
        {
            lock (locker)
            {
                subscriptionManager.UnsubscribeDeletedSimObjectItemsById(objectId, elementKey, publishedObject);
            }
        }

        /// <summary>
        /// Unsubscribes simulation objects that have been deleted since the last Model Compare.
        /// </summary>
        /// <param name="objectId">Object key used for the subscription.</param>
        public virtual void UnsubscribeDeletedSimObjectItems(long objectId)
        {
            lock (locker)
            {
                subscriptionManager.UnsubscribeDeletedSimObjectItems(objectId);
            }
        }

        /// <summary>
        /// Same as UnsubscribeKeyword.
        /// </summary>
        public virtual void UnsubscribeDeletedKeywordItems()
        {
            subscriptionManager.UnsubscribeKeywordItems();
        }

        public virtual void UnsubscribeClosedSimObjectItems(int monitorId)
        {
            lock (locker)
            {
                // Drops every item subscribed under the given monitor id, as set by
                // MonitorObjectValues or MonitorKeywordObjectValues.
                subscriptionManager.UnsubscribeAllItemsBasedOnParentMonitor(monitorId);
            }
        }

        public virtual void UnsubscribeKeyword()
        {
            subscriptionManager.UnsubscribeKeywordItems();
        }

        public virtual void Unsubscribe()
        {
            // The server subscription is deleted before the local manager is disposed; the pending
            // count is reset and the handler detached so disposal does not fire a final delta
            // update.
            clientDataModel.ClientDataAccess.IDataClient.DeleteSubscription(subscriptionManager.SubscriptionId);
            if (subscriptionManager.PendingUpdatesCount > 0)
            {
                subscriptionManager.PendingUpdatesCount = 0;
            }
            subscriptionManager.PropertyChanged -= SubscriptionManagerPropertyChanged;
            subscriptionManager.Dispose();

            // The data-point manager gets the same teardown, also detaching the collection
            // handler.
            clientDataModel.ClientDataAccess.IDataClient.DeleteSubscription(subscriptionManagerDataPoint.SubscriptionId);
            SubscriptionManagerDataPoint.MonitoredItemValues.CollectionChanged -= MonitoredItemValuesOnCollectionChanged;
            subscriptionManagerDataPoint.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing) return;
            // Stopping the timer first keeps a tick from starting on a disposed instance; the
            // managers are not disposed here and need Unsubscribe.
            subscriptionRequestTimer.Enabled = false;
            subscriptionRequestTimer.Dispose();

            base.Dispose(disposing);
        }
    }
}
