/*
 * Declares the registry contract. Items register and unregister either as item identities or as
 * monitored items, and each call returns per-item statuses through out parameters. A registered
 * item is found either by its item id or by its data source together with that source's handle.
 */
using System.Collections.Generic;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace IDataFramework.Interfaces
{
    /// <summary>
    /// The registry of the items a client registered, and of the data sources that serve them.
    /// Implemented by ItemRegistryV2.
    /// </summary>
    public interface IItemRegistryV2
    {
        ICollection<IDataSourceV2> DataSources { get; }

        IRegisteredItemFactoryV2 ItemFactory { get; }

        ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

        ArchestrAResult RegisterItems(MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

        ArchestrAResult UnregisterItems(IEnumerable<ItemIdentity> items, out ItemStatusCollection status);

        ArchestrAResult UnregisterItems(MonitoredItemCollection items, out ItemStatusCollection status);

        void AddDataSource(IDataSourceV2 source);

        IRegisteredItemV2 GetRegisteredItem(ulong itemId);

        /// <summary>
        /// The handle is looked up together with its source, so the pair, not the handle alone,
        /// names an item.
        /// </summary>
        IRegisteredItemV2 GetRegisteredItem(IDataSourceV2 source, ulong dataSourceHandle);
    }
}
