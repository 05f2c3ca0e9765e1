/*
 * Declares a disposable subscription contract. Monitored items are added, listed and deleted,
 * state is read and written under a ushort selector, and Publish hands back item statuses and
 * values. Each call reports through an ArchestrAResult, with its outputs in out parameters.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace IDataFramework.Interfaces
{
    /// <summary>
    /// A subscription: it samples its monitored items from their data source and publishes the
    /// values that changed. Implemented by DataSubscription.
    /// </summary>
    public interface IDataSubscription : IDisposable
    {
        long SubscriptionId { get; }

        bool IsQueuedSubscription { get; set; }

        void Clear();

        ArchestrAResult SetSubscriptionState(Variant newState, ushort stateToChange);

        ArchestrAResult GetSubscriptionState(ushort stateToGet, out Variant state);

        ArchestrAResult Publish(out ItemStatusCollection status, out MonitoredItemValueCollection values);

        /// <summary>
        /// Takes the same arguments and outputs as the registry's RegisterItems overload for a
        /// MonitoredItemCollection.
        /// </summary>
        ArchestrAResult AddMonitoredItems(MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

        ArchestrAResult GetMonitoredItems(out MonitoredItem[] items);

        ArchestrAResult DeleteMonitoredItems(MonitoredItemCollection items, out ItemStatusCollection status);

        IItemRegistryV2 GetItemRegistry(ulong id);
    }
}
