/*
 * Keeps the latest, or queued, values of a set of monitored items for one data source and hands
 * updated values out in batches when Publish is called. A poll thread, started in the constructor
 * unless told otherwise, asks the source whether its revision changed every sampleInterval
 * milliseconds. When it has, the thread reads each monitored item into its Sample in SampleBuffer.
 * Publish walks updated samples past a cursor, at most transmissionBufferSize per call, clears
 * their flags and resets the cursor once everything is sent. Adding or deleting items holds the
 * source's read lock and waits for pollingInProgress to drop; where both dictionary locks are held
 * together, monitoredItemsLock is taken first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using IDataFramework.Interfaces;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using VariantFactory = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common.VariantFactory;

namespace IDataFramework.Implementation
{
    public class DataSubscription : IDataSubscription, IDisposable
    {
        /// <summary>
        /// Value of stateToChange that routes SetSubscriptionState to
        /// SetSubscriptionParameterOrSourceId; the value 2 sets the sample interval instead.
        /// </summary>
        private const ushort SourceId = 4;

        /// <summary>
        /// Shared by all instances and only advanced through Interlocked.Increment in
        /// NextSubscriptionId, so the first subscription gets 1.
        /// </summary>
        private static long nextSubscriptionIdField;

        /// <summary>
        /// Queue capacity given to every Sample built by CreateMonitoredItems; the constructor's
        /// maxQueueSize does not affect it and instead caps how many samples one Publish call
        /// sends.
        /// </summary>
        private const int DefaultMaxQueueSize = 10;
        private readonly IItemRegistryV2 itemRegistry;
        private readonly object monitoredItemsLock;
        private readonly SortedDictionary<ulong, IRegisteredItemV2> monitoredItems;
        

        /// <summary>
        /// Set in SubscribePublishEvents to the registry's first data source, or null when it has
        /// none; DoOnePoll checks for null, the other callers dereference it directly.
        /// </summary>
        private IDataSourceV2 source;
        /// <summary>
        /// Stays 0 until SetSubscriptionState with state 4 supplies a value other than -999.
        /// </summary>
        private long sourceId;

        /// <summary>
        /// Keyed by item id and sorted, so Publish visits samples in ascending id order and can
        /// resume from publishCursor with a simple greater-than test.
        /// </summary>
        internal SortedDictionary<ulong, Sample> SampleBuffer { get; } = new SortedDictionary<ulong, Sample>();

        private readonly object sampleBufferLock = new object();
        /// <summary>
        /// Milliseconds slept between polls; a change through SetSubscriptionState takes effect at
        /// the next sleep.
        /// </summary>
        private ulong sampleInterval;
        private readonly int transmissionBufferSize;


        private Thread subscriptionPollTimerThread;
        private readonly CancellationTokenSource subscriptionPollCancellationTokenSource;
        /// <summary>
        /// True while DoOnePoll reads items; AddMonitoredItems and DeleteMonitoredItems spin on it
        /// in 50 ms steps before changing the item set.
        /// </summary>
        private bool pollingInProgress;
        /// <summary>
        /// Passed by ref to IsSourceChanged, which updates it; DoOnePoll puts the old value back
        /// when the poll throws.
        /// </summary>
        private long lastRevisionNumber;
        /// <summary>
        /// Last key sent in the current pass; Publish only considers keys strictly greater, and it
        /// returns to 0 when a pass completes.
        /// </summary>
        private ulong publishCursor;


        /// <summary>
        /// Chosen by SetSubscriptionState with the value -999; Publish and EnqueueSampleFromSource
        /// then use each sample's Values queue instead of its single Value.
        /// </summary>
        public bool IsQueuedSubscription { get; set; } = false;
        /// <summary>
        /// When startSamplingImmediately is false, neither the thread nor the cancellation source
        /// is created. Handlers are added to the static GlobalEvents.DynamicRevert, so the instance
        /// stays reachable from that event until Dispose removes the handler.
        /// </summary>
        internal DataSubscription(IItemRegistryV2 registry, long maxQueueSize, ulong sampleInterval,bool startSamplingImmediately = true)
        {
            //Below is required since while defining multiple subscriptions, while polling and calling "GetSubscriptionState" will be returning the same values of properties.
            //And since multiple subscriptions will there in our service we need unique SubscriptionId.
            itemRegistry = registry;
            this.sampleInterval = sampleInterval;
            // Convert.ToInt32 throws OverflowException if maxQueueSize is outside the int range.
            transmissionBufferSize = Convert.ToInt32(maxQueueSize);
            monitoredItems = new SortedDictionary<ulong, IRegisteredItemV2>();
            monitoredItemsLock = new object();

            if (startSamplingImmediately)
            {
                subscriptionPollCancellationTokenSource = new CancellationTokenSource();
                // New threads are foreground by default, so this loop keeps the process alive
                // until Dispose cancels the token.
                subscriptionPollTimerThread = new Thread(() => DoPoll(subscriptionPollCancellationTokenSource.Token));

                subscriptionPollTimerThread.Start();
            }

            pollingInProgress = false;

            SubscriptionId = NextSubscriptionId;

            GlobalEvents.DynamicRevert += GlobalEventsDynamicRevert;
            // The poll thread is already running when this sets source, which is why DoOnePoll
            // tests source for null.
            SubscribePublishEvents();
            
        }

        /// <summary>
        /// -1 means no reset is pending; otherwise it holds the revision from the last
        /// DynamicRevert, which Publish passes to SetResetPulledRevisionOfSimulation.
        /// </summary>
        long revision = -1;
        void GlobalEventsDynamicRevert(object sender, DynamicResetRevisionEventArg e)
        {
            revision = e.Revision;
            // clear the samples in transit
            try
            {
                // Runs without sampleBufferLock, so a concurrent add or remove can make the
                // enumeration throw InvalidOperationException, which the catch below absorbs. Only
                // the queues are drained; each sample's Value and IsUpdated flag are left as they
                // are.
                foreach (var sample in SampleBuffer.Values)
                {
                    while (!sample.Values.IsEmpty)
                    {
                        sample.Values.TryDequeue(out MonitoredItemValue dequeued);
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // This can happen, but in that case we don't need to clear it either, so let it happen.
            }
        }

        //Destructor to release any resources not released using Dispose.
        ~DataSubscription()
        {
            // Passing false means the finalizer only marks the object disposed; the thread, event
            // handlers and dictionaries are left as they are.
            Dispose(false);
        }

        //Public properties

        public long SubscriptionId { get; private set; }
        /// <summary>
        /// Interlocked.Increment returns the incremented value, so every read of this property uses
        /// up a new, unique id, even across threads.
        /// </summary>
        private static long NextSubscriptionId =>  Interlocked.Increment(ref nextSubscriptionIdField);

        private bool IsDisposed { get; set; }


        /// <summary>
        /// Only the samples are removed; monitoredItems is kept, and since EnqueueSampleFromSource
        /// ignores ids without a sample, polling writes nothing until items are added again.
        /// </summary>
        public void Clear()
        {
            lock (sampleBufferLock)
            {
                SampleBuffer.Clear();
            }
        }

        /// <summary>
        /// State 2 reads a UInt64 interval and state 4 reads a source id or the queued marker; both
        /// return a good result, and every other state returns NotSupported without changing
        /// anything.
        /// </summary>
        public ArchestrAResult SetSubscriptionState(Variant newState, ushort stateToChange)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            var variantReader = new VariantReader(newState);
            switch (stateToChange)
            {
                case 2:
                    {
                        var value = variantReader.GetAsUInt64();
                        // ReSharper disable once RedundantCast
                        sampleInterval = (ulong)value;
                    }
                    break;
                case SourceId:
                    SetSubscriptionParameterOrSourceId(variantReader);
                    break;
                default:
                    return ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.NotSupported));
            }
            return ResultFactory.MakeGoodResult();
        }
        

        /// <summary>
        /// -999 only switches on queued mode and leaves sourceId unchanged; any other value becomes
        /// the new sourceId and is registered with source, which must be non-null here.
        /// </summary>
        private void SetSubscriptionParameterOrSourceId(VariantReader variantReader)
        {
            var valueAsInt64 = (long)variantReader.GetAsInt64();
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (valueAsInt64)
            {
                case -999:
                    IsQueuedSubscription = true;
                    break;
                default:
                    sourceId = valueAsInt64;
                    source.RegisterSource(sourceId);
                    break;
            }
        }

        /// <summary>
        /// stateToGet is not consulted: every call returns a good result with a Variant holding the
        /// boolean false, built from the factory's variant. The null check throws ArgumentException
        /// if the factory yields null.
        /// </summary>
        public ArchestrAResult GetSubscriptionState(ushort stateToGet,out Variant state)
        {
            var defaultVariant = VariantFactory.MakeVariantValue(false) ?? throw new ArgumentException("The Variant value can't be null");
            state = new Variant
            {
                Length = defaultVariant.Length,
                Payload = defaultVariant.Payload,
                Type = defaultVariant.Type
            };
            return ResultFactory.MakeGoodResult();
        }

            void HandleOnPublishAvailable(object sender, OnPublishAvailableEventArgs eventArgs)
            {
            }

            /// <summary>
            /// Returns Good only when a pass finishes, meaning every remaining updated sample fit
            /// in this call; otherwise it returns DataNotYetAvailable. Example with
            /// transmissionBufferSize 10 and 25 updated keys: call one sends keys 1 to 10 and stops
            /// with the cursor on the tenth, call two sends the next 10, and call three sends the
            /// last 5; since 5 equals 5, the cursor resets and the result is Good. A call with
            /// nothing updated also returns Good, because 0 equals 0.
            /// </summary>
            public ArchestrAResult Publish(out ItemStatusCollection status, out MonitoredItemValueCollection values)
            {
                bool updated = false;
                status = new ItemStatusCollection();
                values = new MonitoredItemValueCollection();
                lock (sampleBufferLock)
                {
                    SampleBuffer.Keys.FirstOrDefault(k => SampleBuffer[k].IsUpdated);
                    // The poll writes samples only while holding sampleBufferLock, so no flag
                    // changes while this list is built and walked.
                    var updatedKeys = SampleBuffer.Keys.Where(k => k > publishCursor && SampleBuffer[k].IsUpdated).ToList();
                    var fullUpdatedCount = updatedKeys.Count;
                    var updatedCount = Math.Min(transmissionBufferSize, fullUpdatedCount);
                    for (int i = 0; i < updatedCount; i++)
                    {
                        var key = updatedKeys[i];
                        if (IsQueuedSubscription)
                        {
                            // In queued mode the sample's whole queue is drained, and each
                            // dequeued value is paired with the sample's Status.
                            while (SampleBuffer[key] is {} item && item.Values.TryDequeue(out MonitoredItemValue dequeued))
                            {
                                status.Add(item.Status);
                                values.Add(dequeued);
                            }
                        }
                        else if (SampleBuffer[key].Value != null && SampleBuffer[key].Value.Value != null)
                        {
                            status.Add(SampleBuffer[key].Status);
                            values.Add(SampleBuffer[key].Value);
                        }                        
                        SampleBuffer[key].IsUpdated = false;
                        publishCursor = key;
                    }
                    // Equal counts mean no updated keys remain beyond this batch, so the pass is
                    // complete.
                    if (updatedCount == fullUpdatedCount)
                    {
                        // if we've pushed out all of the updates, then we need to trigger a data refresh
                        if (revision != -1)
                        {
                            // The revision reset is sent only if this call actually sent
                            // something; until then the pending revision is kept.
                            if (updatedCount > 0)
                            {
                                source.SetResetPulledRevisionOfSimulation(sourceId, revision);
                                // Cleared right after sending, so each pending revision is
                                // reported once; a later DynamicRevert before that overwrites the
                                // pending value.
                                revision = -1;
                            }
                        }

                        updated = true;
                        // start over at zero
                        publishCursor = 0;
                }
                }
                return updated ?
                ResultFactory.MakeGoodResult() :
                    ResultFactory.MakeResult(
                        EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.DataNotYetAvailable));
            }

            /// <summary>
            /// Everything runs under the source's read lock for sourceId. Items are registered
            /// first, the method waits for any running poll, and samples are then created from the
            /// returned capabilities. Finally the source's revision for sourceId is incremented;
            /// DoOnePoll checks that revision through IsSourceChanged.
            /// </summary>
            public ArchestrAResult AddMonitoredItems(MonitoredItemCollection items, bool requireId, out ItemStatusCollection status,
                out ItemRegistrationCollection itemCapabilities)
            {
                using (source.GetReadLock(sourceId))
                {
                    var result = itemRegistry.RegisterItems(items,
                        requireId, out status, out itemCapabilities);
                    // There is no timeout: if pollingInProgress stays true, this loop keeps
                    // sleeping.
                    while (pollingInProgress) // allow the current polling cycle to finish before adding new items to monitor
                    {
                        Thread.Sleep(50);
                    }

                    CreateMonitoredItems(itemCapabilities);
                    source.IncrementRevisionOfSimulation(sourceId);
                    return result;
                }
            }

            /// <summary>
            /// The dictionary is copied under the lock and the result array is built from the copy
            /// outside it, keeping the lock short.
            /// </summary>
            public ArchestrAResult GetMonitoredItems(out MonitoredItem[] items)
            {
                List<KeyValuePair<ulong, IRegisteredItemV2>> listOfMonitoredItems;
                lock (monitoredItemsLock)
                {
                    listOfMonitoredItems = monitoredItems.ToList();
                }

                items = new MonitoredItem[listOfMonitoredItems.Count];
                AddRegisteredItems(items, listOfMonitoredItems);

                return ResultFactory.MakeGoodResult();
            }

            /// <summary>
            /// After any running poll ends, the items are dropped from the local dictionaries
            /// before they are unregistered, so the next poll no longer reads them.
            /// </summary>
            public ArchestrAResult DeleteMonitoredItems(MonitoredItemCollection items, out ItemStatusCollection status)
            {
                using (source.GetReadLock(sourceId))
                {
                    while (pollingInProgress) // allow the current polling cycle to finish before deleting items being monitored
                    {
                        Thread.Sleep(50);
                    }

                    RemoveMonitoredItems(items);
                    return itemRegistry.UnregisterItems(items, out status);
                }
            }

            public long GetSourceId()
            {
                return sourceId;
            }
            
            /// <summary>
            /// Returns the registry itself when the id is registered in it, otherwise null.
            /// </summary>
            public IItemRegistryV2 GetItemRegistry(ulong id)
            {
                return itemRegistry.GetRegisteredItem(id) != null ?
                    itemRegistry : null;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Cancel only signals the token and does not wait, so a poll already running can still
            /// finish after this returns. The finally block marks the object disposed even if a
            /// step throws, so a second call does nothing.
            /// </summary>
            protected virtual void Dispose(bool isDisposing)
            {
                try
                {
                    if (!IsDisposed && isDisposing)
                    {
                        if (subscriptionPollTimerThread != null)
                        {
                            subscriptionPollCancellationTokenSource.Cancel();
                            subscriptionPollTimerThread = null;
                        }

                        (itemRegistry as IDisposable)?.Dispose();

                        lock (monitoredItemsLock)
                        {
                            monitoredItems.Clear();
                        }

                        GlobalEvents.DynamicRevert -= GlobalEventsDynamicRevert;
                        Clear();
                        UnSubscribePublishEvents();
                    }
                }
                finally
                {
                    IsDisposed = true;
                }
            }

            /// <summary>
            /// items must have at least as many slots as registeredItems has entries. A named item
            /// gets identity Type 2, and an item with only an id gets Type 1.
            /// </summary>
            private static void AddRegisteredItems(MonitoredItem[] items,
                IEnumerable<KeyValuePair<ulong, IRegisteredItemV2>> registeredItems)
            {
                var i = 0;
                foreach (var registeredItem in registeredItems)
                {
                    var itemIdentity = new ItemIdentity
                    {
                        Id = registeredItem.Key,
                    };

                    if (!string.IsNullOrEmpty(registeredItem.Value.Name))
                    {
                        itemIdentity.Name = registeredItem.Value.Name;
                        itemIdentity.Type = 2;
                    }
                    else
                    {
                        itemIdentity.Type = 1;
                    }

                    items[i++] = new MonitoredItem
                    {
                        Item = itemIdentity,
                        Active = true
                    };
                }
            }

            

            /// <summary>
            /// Ids the registry does not know are skipped. A new Sample replaces any existing one
            /// for the same id, which discards its queued values. Samples are gathered under
            /// monitoredItemsLock and stored under sampleBufferLock, so the two locks are never
            /// held together here.
            /// </summary>
            private void CreateMonitoredItems(IEnumerable<ItemRegistration> itemCapabilities)
            {
                if (itemCapabilities == null)
                {
                    return;
                }

                var samples = new List<Sample>();
                lock (monitoredItemsLock)
                {
                    foreach (var itemCapability in itemCapabilities)
                    {
                        var registeredItem = itemRegistry.GetRegisteredItem(itemCapability.Id);
                        if (registeredItem != null)
                        {
                            monitoredItems[itemCapability.Id] = registeredItem;

                            var sample = CreateSampleFromSource(itemCapability.Id,
                                registeredItem, DefaultMaxQueueSize);

                            if (sample != null)
                            {
                                samples.Add(sample);
                            }
                        }
                    }
                }

                lock (sampleBufferLock)
                {
                    samples.ForEach(s => SampleBuffer[s.Id] = s);
                }
            }

            /// <summary>
            /// Takes both locks in the same order as elsewhere; ids that are not present are
            /// ignored by Remove.
            /// </summary>
            private void RemoveMonitoredItems(IEnumerable<MonitoredItem> items)
            {
                if (items == null)
                {
                    return;
                }

                lock (monitoredItemsLock)
                {
                    lock (sampleBufferLock)
                    {
                        foreach (var item in items)
                        {
                            monitoredItems.Remove(item.Item.Id);
                            SampleBuffer.Remove(item.Item.Id);
                        }
                    }
                }
            }

            /// <summary>
            /// Only the first data source of the registry is used, for both events and all reads.
            /// </summary>
            private void SubscribePublishEvents()
            {
                source = itemRegistry.DataSources.FirstOrDefault();
                if (source != null)
                {
                    source.OnPublishAvailableEvent += HandleOnPublishAvailable;
                }
            }

            private void UnSubscribePublishEvents()
            {
                if (source != null)
                {
                    source.OnPublishAvailableEvent -= HandleOnPublishAvailable;
                }
            }

            /// <summary>
            /// Each pass is timed by the counter, even when the source has not changed.
            /// Cancellation is checked before and after each poll, so Dispose ends the loop within
            /// one poll plus one sleep; an interval of 0 turns the sleep into a yield.
            /// </summary>
            private void DoPoll(CancellationToken token)
            {
                var counter = new PerformanceCounterMeasure("IDataProcessingTime");
                while (!token.IsCancellationRequested)
                {
                    try
                    {
                        counter.Start();
                        DoOnePoll();
                    }
                    finally
                    {
                        counter.Stop();
                    }

                    if (!token.IsCancellationRequested)
                    {
                        Thread.Sleep(TimeSpan.FromMilliseconds(sampleInterval));
                    }
                }
            }

            /// <summary>
            /// Work happens only when IsSourceChanged reports a new revision for sourceId. The
            /// saved revision is put back after an exception so the next pass tries again, and a
            /// reset requested by the source is applied in the finally block after
            /// pollingInProgress drops. Example: if the revision moved from 7 to 8 and an item read
            /// throws, lastRevisionNumber returns to 7.
            /// </summary>
            private void DoOnePoll()
            {
                long savedLastRevisionNumber = lastRevisionNumber;
                var reset = false;
                if (!pollingInProgress && source != null && source.IsSourceChanged(sourceId, ref lastRevisionNumber, ref reset, true))
                {
                    try
                    {
                        pollingInProgress = true;
                        List<KeyValuePair<ulong, IRegisteredItemV2>> monitoredItemsClone;
                        lock (monitoredItemsLock)
                        {
                            // Copying the items lets the source be read without
                            // monitoredItemsLock, so AddMonitoredItems and DeleteMonitoredItems
                            // never block on the monitored items lock during reads.
                            monitoredItemsClone = new List<KeyValuePair<ulong, IRegisteredItemV2>>(monitoredItems);
                        }

                        AppSettingsManager.PerformanceCounters?.SetCounterRawValue("IDataPendingObjectCount", monitoredItemsClone.Count);

                        if (monitoredItemsClone.Any())
                        {
                            // The busy state is read once per poll and passed to every item read
                            // in it.
                            var isBusy = source.IsBusy(sourceId);
                            // Holding the buffer lock for the whole loop means Publish sees either
                            // none or all of one poll's updates.
                            lock (sampleBufferLock)
                            {
                                foreach (var monitoredItem in monitoredItemsClone)
                                {
                                    EnqueueSampleFromSource(monitoredItem.Key,
                                        monitoredItem.Value, isBusy);
                                }
                            }
                        }
                    }
                    catch (InvalidOperationException e)
                    {
                        LogUtilities.LogDebug("InvalidOperationException handling.  Inner: {0}", e.InnerException != null);
                        LogUtilities.LogDebug(e);
                        if (e.InnerException != null)
                        {
                            LogUtilities.LogDebug("InvalidOperationException: Inner");
                            LogUtilities.LogDebug(e.InnerException);
                        }
                        // revert the cached revision number so that the next time around we'll try again
                        if (savedLastRevisionNumber < lastRevisionNumber)
                        {
                            lastRevisionNumber = savedLastRevisionNumber;
                        }
                    }
                    catch (Exception e)
                    {
                        LogUtilities.LogDebug(e, "Unhandled Exception generated");
                        // revert the cached revision number so that the next time around we'll try again
                        if (savedLastRevisionNumber < lastRevisionNumber)
                        {
                            lastRevisionNumber = savedLastRevisionNumber;
                        }
                    }
                    finally
                    {
                        pollingInProgress = false;
                        if (reset)
                        {
                            source.Reset(sourceId);
                        }
                    }
                }
                else
                {
                    // Reports zero pending objects on every pass that does no reading.
                    AppSettingsManager.PerformanceCounters?.SetCounterRawValue("IDataPendingObjectCount", 0);
                }
            }

            /// <summary>
            /// The same MonitoredItemValue is both the first queue entry and Value, and its
            /// RuntimeValue starts empty. IsUpdated starts false, so nothing is published until a
            /// poll sets it; in queued mode that first Publish also dequeues this initial entry.
            /// </summary>
            private static Sample CreateSampleFromSource(ulong itemId,IRegisteredItemV2 item,
                int maxQueueSize)
            {
                var itemIdentity = new ItemIdentity
                {
                    Id = itemId,
                    Type = 1,
                    Name = item.Name
                };

                var runtimeValue = new RuntimeValue();
                var monitoredItemValue = new MonitoredItemValue
                {
                    Item = itemIdentity,
                    Value = runtimeValue,
                };

                var itemStatus = new ItemStatus
                {
                    ErrorCode = 0,
                    Item = itemIdentity
                };

                var sample = new Sample(maxQueueSize)
                {
                    Id = itemIdentity.Id,
                    IsUpdated = false,
                    Status = itemStatus
                };
                sample.Values.Enqueue(monitoredItemValue);
                sample.Value = monitoredItemValue;
                return sample;
            }

            private void EnqueueSampleFromSource(ulong itemId, IRegisteredItemV2 item, bool isBusy)
            {
                var runtimeValue = new RuntimeValue();
                // If the item has no DataSource, the freshly created RuntimeValue is kept; any
                // read that leaves Value null returns below and changes nothing.
                item.DataSource?.Get(sourceId, item.DataSourceHandle, out runtimeValue, isBusy);

                if (runtimeValue.Value == null)
                {
                    return;
                }

                try
                {
                    // Items whose sample was removed, for example by Clear, are skipped even
                    // though they are still polled.
                    if (SampleBuffer.TryGetValue(itemId, out var sample))
                    {
                        if (IsQueuedSubscription)
                        {
                            // In queued mode each poll adds a new entry with its own identity,
                            // keeping every read until Publish drains the queue.
                            sample.Values.Enqueue(new MonitoredItemValue()
                            {
                                Item = new ItemIdentity()
                                    {Id = itemId, Type = 1, Name = item.Name},
                                Value = runtimeValue
                            });
                        }
                        else
                        {
                            // Only the RuntimeValue inside the existing MonitoredItemValue is
                            // replaced, so Publish sends that same object each time.
                            sample.Value.Value = runtimeValue;
                        }
                        sample.IsUpdated = true;
                    }

                }
                catch (NullReferenceException)
                {

                }
            }
            /// <summary>
            /// Per-item state shared by the poll thread and Publish: IsUpdated is set by a poll and
            /// cleared by Publish, Value serves latest-value mode, and Values holds the reads in
            /// queued mode.
            /// </summary>
            internal class Sample
            {
                public Sample(int maxQueueSize)
                {
                    Values = new BoundedConcurrentQueue<MonitoredItemValue>(maxQueueSize);
                }

                public ulong Id { get; set; }

                public bool IsUpdated { get; set; }

                public ItemStatus Status { get; set; }

                public MonitoredItemValue Value { get; set; }

                public BoundedConcurrentQueue<MonitoredItemValue> Values { get; }
            }
    }
}
