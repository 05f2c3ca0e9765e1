/*
 * Exercises a data subscription built over an item registry whose only data source is an in-memory
 * table of named doubles. Each test registers the source with the registry and opens a
 * subscription from the factory with 10 and 10 as its numeric arguments. It then adds monitored
 * items by name and polls Publish, sleeping 10 ms between calls, until the expected value comes
 * out. The second test also raises a dynamic revert through the global events and checks the
 * revision that reaches the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using IDataFramework.Common;
using IDataFramework.Factory;
using IDataFramework.Implementation;
using IDataFramework.Interfaces;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using Xunit;

namespace IDataFramework.Tests
{
    /// <summary>
    /// Both tests share one pattern: a fresh source, a fresh registry and a fresh subscription, so
    /// no state carries over between them.
    /// </summary>
    public class DataSubscriptionTests
    {
        [Fact]
        public void SubscriptionRegistersItemsPublishesChangedValuesAndReportsBadItem()
        {
            var source = new VariableSource();
            // The value must be in the table before the items are added, because Register rejects
            // names the table does not hold.
            source.Values["Sim1.T1"] = 300.0;
            var registry = new ItemRegistryV2(new RegisteredItemFactoryV2());
            registry.AddDataSource(source);
            // The using block disposes the subscription even when an assertion fails.
            using (IDataSubscription subscription = new DataSubscriptionFactory().CreateSubscription(registry, 10, 10))
            {
                // Sets the subscription state from a long variant before any item is added, and
                // requires the call to report success.
                Assert.True(subscription.SetSubscriptionState(VariantFactory.MakeVariantValue(7L), 4).Success);
                var items = new MonitoredItemCollection
                {
                    new MonitoredItem { Item = new ItemIdentity { Name = "Sim1.T1", Type = (ushort)ItemIdentityType.NameOnly }, Active = true },
                    new MonitoredItem { Item = new ItemIdentity { Name = "Sim1.Missing", Type = (ushort)ItemIdentityType.NameOnly }, Active = true },
                };

                // Both items go in one call. The status and capability collections are read by
                // index in input order, so index 0 is Sim1.T1 and index 1 is Sim1.Missing.
                ArchestrAResult added = subscription.AddMonitoredItems(items, false, out ItemStatusCollection status, out ItemRegistrationCollection capabilities);

                Assert.True(added.Success);
                // The known name gets error code 0. The unknown one is reported as an internal HDA
                // error, although the source answered NOT_FOUND. The overall result still succeeds
                // and carries a single message naming the item.
                Assert.Equal(0, status[0].ErrorCode);
                Assert.Equal(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.HDA_INTERNAL_ERROR), status[1].ErrorCode);
                Assert.Contains("Sim1.Missing", Assert.Single(added.ErrorMessages));
                // The capability id returned for the good item resolves back to its registered
                // item in the registry.
                Assert.NotNull(registry.GetRegisteredItem(capabilities[0].Id));

                // Change raises the source revision, and IsSourceChanged compares that revision,
                // so later publishes can pick up 310.
                source.Change("Sim1.T1", 310.0);
                double published = double.NaN;
                // At most 200 polls 10 ms apart, about 2 s, stopping as soon as 310 is read. If
                // Sim1.T1 never appears in a publish, published stays NaN and the assertion fails.
                for (int attempt = 0; attempt < 200 && published != 310.0; attempt++)
                {
                    Thread.Sleep(10);
                    subscription.Publish(out ItemStatusCollection _, out MonitoredItemValueCollection values);
                    // Only values for Sim1.T1 are read; a publish may hold no values when nothing
                    // changed.
                    foreach (MonitoredItemValue value in values.Where(v => v.Item.Name == "Sim1.T1"))
                    {
                        published = (double)new VariantReader(value.Value.Value).GetAsDouble();
                    }
                }

                Assert.Equal(310.0, published);
            }
        }

        [Fact]
        public void RevertPendingOverAPublishWithNothingNewIsSentWithTheNextValues()
        {
            var source = new VariableSource();
            source.Values["Sim1.T1"] = 300.0;
            var registry = new ItemRegistryV2(new RegisteredItemFactoryV2());
            registry.AddDataSource(source);
            using (IDataSubscription subscription = new DataSubscriptionFactory().CreateSubscription(registry, 10, 10))
            {
                var items = new MonitoredItemCollection { new MonitoredItem { Item = new ItemIdentity { Name = "Sim1.T1", Type = (ushort)ItemIdentityType.NameOnly }, Active = true } };
                subscription.AddMonitoredItems(items, false, out ItemStatusCollection _, out ItemRegistrationCollection _);
                Assert.True(PublishUntil(subscription, 300.0));

                // Raises a dynamic revert carrying revision 5, with no sender.
                Ixvoto.Utilities.GlobalEvents.OnDynamicRevert(null, 5);
                // The publish right after the revert, with no source change, must return no
                // values.
                subscription.Publish(out ItemStatusCollection _, out MonitoredItemValueCollection nothing);
                Assert.Empty(nothing);
                source.Change("Sim1.T1", 310.0);

                // Once 310 is published, the revert's revision 5 has been handed to the source,
                // replacing its starting value of -1.
                Assert.True(PublishUntil(subscription, 310.0));
                Assert.Equal(5, source.ResetPulledRevision);
            }
        }

        /// <summary>
        /// Returns true as soon as any value in one publish equals expected exactly, and false
        /// after 200 polls 10 ms apart. Exact comparison works because the source hands back the
        /// very doubles it was given.
        /// </summary>
        private static bool PublishUntil(IDataSubscription subscription, double expected)
        {
            for (int attempt = 0; attempt < 200; attempt++)
            {
                Thread.Sleep(10);
                subscription.Publish(out ItemStatusCollection _, out MonitoredItemValueCollection values);
                if (values.Any(v => (double)new VariantReader(v.Value.Value).GetAsDouble() == expected))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A data source of named double values, as the session's simulation source serves
        /// variables: registering names a value, and each change raises the source revision.
        /// </summary>
        private sealed class VariableSource : IDataSourceV2
        {
            /// <summary>
            /// A registered name's handle is its index in this list. Registering the same name
            /// twice therefore gives two handles that read the same value.
            /// </summary>
            private readonly List<string> handles = new List<string>();

            /// <summary>
            /// Raised by Change and IncrementRevisionOfSimulation; IsSourceChanged compares each
            /// caller's last seen revision with it.
            /// </summary>
            private long revision;

            public Dictionary<string, double> Values { get; } = new Dictionary<string, double>();

            /// <summary>
            /// The event keeps no handlers, so a change can only be found by polling
            /// IsSourceChanged.
            /// </summary>
            public event HandleOnPublishAvailable OnPublishAvailableEvent { add { } remove { } }

            public ICollection<PublishItemValue> UpdateValues { get; } = new List<PublishItemValue>();

            /// <summary>
            /// Value and revision change together under the lock, so Get never reads the new
            /// revision's value half-written.
            /// </summary>
            public void Change(string name, double value)
            {
                lock (this.Values)
                {
                    this.Values[name] = value;
                    this.revision++;
                }
            }

            /// <summary>
            /// Unknown names fail with NOT_FOUND and a message naming the item. Known names get the
            /// next handle, starting at 0, written into the item.
            /// </summary>
            public ArchestrAResult Register(string itemName, ref IRegisteredItemV2 item, ushort referenceType = 0)
            {
                if (!this.Values.ContainsKey(itemName))
                {
                    ArchestrAResult unknown = ResultFactory.MakeResult(EnumASBFactory.ArchestrAErrorToInt(ArchestrAError.NOT_FOUND));
                    unknown.AddErrorMessage("Unknown item {0}", itemName);
                    return unknown;
                }

                this.handles.Add(itemName);
                item.DataSourceHandle = (ulong)(this.handles.Count - 1);
                return ResultFactory.MakeGoodResult();
            }

            /// <summary>
            /// The query overload ignores the query id and the busy flag.
            /// </summary>
            public ArchestrAResult Get(long queryId, ulong dataSourceHandle, out RuntimeValue runtimeValue, bool isBusy) => this.Get(dataSourceHandle, out runtimeValue);

            /// <summary>
            /// The handle is used as an index into the handle list; a handle not issued by Register
            /// throws an out-of-range exception.
            /// </summary>
            public ArchestrAResult Get(ulong dataSourceHandle, out RuntimeValue runtimeValue)
            {
                lock (this.Values)
                {
                    runtimeValue = new RuntimeValue { Value = VariantFactory.MakeVariantValue(this.Values[this.handles[(int)dataSourceHandle]]) };
                }

                return ResultFactory.MakeGoodResult();
            }

            /// <summary>
            /// Reports a change only when the revision is above the caller's last seen one, and
            /// always writes the current revision back. Example: revision 3 with last 2 returns
            /// true and sets last to 3, and a repeat call returns false. lockAcquired is left
            /// untouched.
            /// </summary>
            public bool IsSourceChanged(long queryId, ref long lastRevisionNumber, ref bool lockAcquired, bool attemptUpdateOnBusy)
            {
                lock (this.Values)
                {
                    bool changed = this.revision > lastRevisionNumber;
                    lastRevisionNumber = this.revision;
                    return changed;
                }
            }

            /// <summary>
            /// No real lock is taken; the returned object's Dispose does nothing.
            /// </summary>
            public IDisposable GetReadLock(long queryId) => new NoLock();

            /// <summary>
            /// The source id is ignored, and the increment is atomic rather than taken under the
            /// dictionary lock.
            /// </summary>
            public void IncrementRevisionOfSimulation(long sourceId) => Interlocked.Increment(ref this.revision);

            public ArchestrAResult Initialize(XElement configuration) => ResultFactory.MakeGoodResult();

            public void Unregister(ref IRegisteredItemV2 item)
            {
            }

            /// <summary>
            /// Writes are not supported by this source.
            /// </summary>
            public ArchestrAResult Set(ulong dataSourceHandle, WriteValue value, ref ItemStatus response) => throw new NotSupportedException();

            public ArchestrAResult Set(ulong[] dataSourceHandles, WriteValue[] values, int[] arrayIndexes, ref ItemStatus[] responses) => throw new NotSupportedException();

            public ArchestrAResult Uninitialize() => ResultFactory.MakeGoodResult();

            public void RegisterSource(long sourceId)
            {
            }

            public bool IsBusy(long queryId) => false;

            public void Reset(long queryId)
            {
            }

            public void Close(long queryId)
            {
            }

            public object GetSimulation(ulong dataSourceHandle) => null;

            /// <summary>
            /// Stays -1 until a revert revision is handed over; the revert test expects 5.
            /// </summary>
            public long ResetPulledRevision { get; private set; } = -1;

            /// <summary>
            /// Stores the revision whatever the source id.
            /// </summary>
            public void SetResetPulledRevisionOfSimulation(long sourceId, long revision) => this.ResetPulledRevision = revision;

            private sealed class NoLock : IDisposable
            {
                public void Dispose()
                {
                }
            }
        }
    }
}
