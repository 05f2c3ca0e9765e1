namespace SimCentral.Server.FrontEnd.IDataImplementation
{
    using System;
    using System.Threading.Tasks;
    using IDataFramework.Interfaces;
    using Ixvoto.Utilities.Saving;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    /// <summary>
    /// The runtime data (IData V2) operations of a session, as the service wrapper forwards them
    /// (see <see cref="SimSessionASBIDataV2Implementation"/>).
    /// </summary>
    [CLSCompliant(false)]
    public interface ISimData
    {
        ArchestrAResult Read(ItemIdentityCollection items, out ItemStatusCollection status, out RuntimeValueCollection values);

        ArchestrAResult WriteUser(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, out ItemStatusCollection status);

        ArchestrAResult WriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle, out ItemStatusCollection status);

        ArchestrAResult WriteSecured(ItemIdentityCollection items, WriteValueCollection values, UserToken user, uint writeHandle, out ItemStatusCollection status);

        ArchestrAResult WriteConfirmed(ItemIdentity item, WriteValue value, UserToken user, UserToken supervisor, out WriteValue valueReceived, out long writeToken);

        ArchestrAResult ConfirmWrite(ItemIdentity item, long writeToken, WriteValue value, UserToken user, UserToken supervisor, uint writeHandle);

        ArchestrAResult PublishWriteComplete(out ItemWriteCompleteCollection completeWrites);

        ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId);

        ArchestrAResult SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange);

        ArchestrAResult GetSubscriptionState(long subscriptionId, ushort stateToGet, out Variant state);

        ArchestrAResult DeleteSubscription(long subscriptionId);

        ArchestrAResult AddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

        ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, out ItemStatusCollection status);

        ArchestrAResult GetMonitoredItems(long subscriptionId, out MonitoredItemCollection items);

        ArchestrAResult Publish(long subscriptionId, out ItemStatusCollection status, out MonitoredItemValueCollection values);

        ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, bool registerOnly, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

        ArchestrAResult UnregisterItems(ItemIdentityCollection items, out ItemStatusCollection status);

        ArchestrAResult Write(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, out ItemStatusCollection status);

        ArchestrAResult ActivateUser(UserToken userToken);

        ArchestrAResult ExchangeCapabilities(string clientCapabilities, out string serviceCapabilities);

        void KeepAlive(KeepAliveRequest request);
    }

    /// <summary>
    /// What the server itself reaches of a session's runtime data service: its item registry, its writer and the
    /// write that reports when the values are saved.
    /// </summary>
    [CLSCompliant(false)]
    public interface ISimDataInternal
    {
        IItemRegistryV2 ItemRegistry { get; }

        IDataWriter DataWriter { get; }

        Task<Saved> WriteAsync(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, out ItemStatusCollection status, out ArchestrAResult archestrAResult);
    }

    /// <summary>
    /// Makes the item registry over the open simulations (see <see cref="SimSessionASBIDataV2SimulationImplementation"/>).
    /// </summary>
    [CLSCompliant(false)]
    public interface ISimSessionASBIDataV2SimulationImplementationFactory
    {
        IItemRegistryV2 SimulationItemRegistry { get; }
    }

    /// <summary>
    /// Writes values to registered items and reports their status per write handle (see <see cref="DataWriter"/>).
    /// </summary>
    [CLSCompliant(false)]
    public interface IDataWriter
    {
        Task<Task<Saved>> WriteValues(uint writeHandle, ItemIdentityCollection items, WriteValueCollection values, IItemRegistryV2 itemRegistryField);

        ItemStatusCollection ReadStatus(uint writeHandle);
    }

    /// <summary>
    /// A queue of one write request's item results (see <see cref="DataWriteRegistry{T}"/>).
    /// </summary>
    public interface IDataWriteRegistry<T>
    {
        int RequestCount { get; }

        int ProcessedDataCount { get; }

        bool HasData { get; }

        bool IsWriteFinished { get; set; }

        bool IsProcessingFinished { get; }

        void Enqueue(T writeDescription);

        bool TryDequeue(out T writeDescription);
    }

    /// <summary>
    /// The simulation a runtime value is read from, handed to the strategies as their lock value.
    /// </summary>
    public interface IVariantSourceInfo
    {
        ISimulation Simulation { get; set; }
    }

    /// <summary>
    /// Resolves a variable's type and the unit a slate gives it (see <see cref="VarTypeUtils"/>).
    /// </summary>
    [CLSCompliant(false)]
    public interface IVarTypeUtils
    {
        void UpdateUomBasedOnSlate(ItemDescriptionV2 itemDescription, ISimObject simObject);

        VariableType GetVariableTypeObject(ItemDescriptionV2 itemDescription, ISimObject simObject);
    }
}

namespace SimCentral.Server.FrontEnd.IDataImplementation.VariantStrategies
{
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

    /// <summary>
    /// Gives a runtime value (a variant) of one property of an object, as the item description asks for it.
    /// </summary>
    [System.CLSCompliant(false)]
    public interface IVariantStrategyV2<in T>
    {
        Variant GetVariant(T simObject, ItemDescriptionV2 itemDescription, object lockValue);

        string GetObjectType(T simObject);
    }
}
