namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using NuGet.ASB.Consumers.Base.V1a.Contracts;
    using NuGet.ASB.Consumers.Runtime.V2.Contracts;

    /// <summary>
    /// The IData values of one kind of request, in the order they were added.
    /// </summary>
    public interface IRuntimeDataCollection<T> : IList<RuntimeData<T>>, INotifyCollectionChanged
    {
    }

    /// <summary>
    /// The IData values indexed by their item id and grouped by the object they belong to.
    /// </summary>
    public interface IIndexedRuntimeDataCollection<T, TKey> : IEnumerable<RuntimeData<T>>, INotifyCollectionChanged
    {
        IReadOnlyDictionary<TKey, RuntimeData<T>> Entries { get; }

        IReadOnlyDictionary<long, Collection<RuntimeData<T>>> ObjectKeyEntries { get; }

        int Count { get; }

        void UnRegisterAllCollectionChangedEventHandler();

        void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e);
    }

    /// <summary>
    /// The monitored IData values and the keyword values of a subscription.
    /// </summary>
    public interface IMonitoredRuntimeData<T> : IDisposable
    {
        IIndexedRuntimeDataCollection<T, ulong> MonitoredItemValues { get; }

        void AddItem(RuntimeData<T> runtimeData);
    }

    /// <summary>
    /// An object that takes the IData values it subscribed to.
    /// </summary>
    public interface IPublishable
    {
        void ProcessIDataUpdate(RuntimeData<object> runtimeData);

        void ProcessIDataUpdate(RuntimeData<byte[]> runtimeData);
    }

    /// <summary>
    /// The attribute of an object an IData item carries.
    /// </summary>
    public enum IDataKey
    {
        VALUE,
        Value,
        ValueBool,
        ValueEng,
        ValueStr,
        StaticValue,
        Status,
        Specification,
        SpecSet,
        SpecificationError,
        SolvedStatusReason,
        VariableToSpecify,
        Error,
        Errors,
        ErrorAlert,
        ErrorMessages,
        ModelErrors,
        SimulationError,
        OptimizationSet_ErrorList,
        OptimizationSetVariableData_ErrorList,
        BadgeColor,
        BackgroundColor,
        IsTrackingGlobalOff,
        TrackingDefault,
        SolutionChangedTicks,

        /// <summary>A profile's values (the server's keyword of that name).</summary>
        VALUEPROFILE,

        /// <summary>An object's error information.</summary>
        AttributeERRORINFO,

        /// <summary>A trend's history (the server's keyword of that name).</summary>
        HISTORYVALUE,

        /// <summary>A one-off read of a trend's values over its time span (the server's keyword).</summary>
        VALUETSREAD,

        /// <summary>A simulation's compiling, solving and revision (the server's keyword of that name).</summary>
        SIMULATIONACTIVITIES,
    }

    /// <summary>
    /// How an item identity names its item (the IData ItemIdentity type): by name with its id
    /// once registered, or by id alone.
    /// </summary>
    public enum ItemType : ushort
    {
        Id = 1,
        Registration = 2,
    }

    /// <summary>
    /// The IData V2 calls the wrapper makes on its proxy.
    /// </summary>
    public interface IASBDataProxyV2Wrapper
    {
        bool IsConnected { get; }

        void Connect();

        void Disconnect();

        ArchestrAResult RegisterItems(ItemIdentityCollection items, bool requireId, bool registerOnly, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

        ArchestrAResult UnregisterItems(ItemIdentityCollection items, out ItemStatusCollection status);

        ArchestrAResult Read(ItemIdentityCollection items, out ItemStatusCollection status, out RuntimeValueCollection values);

        ArchestrAResult AddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

        ArchestrAResult Publish(long subscriptionId, out ItemStatusCollection status, out MonitoredItemValueCollection values);

        ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId);

        ArchestrAResult DeleteSubscription(long subscriptionId);

        ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, out ItemStatusCollection status);

        ArchestrAResult SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange);

        ArchestrAResult GetMonitoredItems(long subscriptionId, out MonitoredItemCollection items);

        ArchestrAResult Write(ItemIdentityCollection items, WriteValueCollection values, uint writeHandle, out ItemStatusCollection status);

        ArchestrAResult WriteVerified(ItemIdentityCollection items, WriteValueCollection values, UserToken user, UserToken supervisor, uint writeHandle, out ItemStatusCollection status);
    }

    /// <summary>
    /// The subscription calls of the IData client a subscription manager makes.
    /// </summary>
    public interface IDataClientV2Operation
    {
        ArchestrAResult CreateSubscription(long maxQueueSize, ulong sampleInterval, out long subscriptionId);

        ArchestrAResult DeleteSubscription(long subscriptionId);

        ArchestrAResult AddMonitoredItems(long subscriptionId, MonitoredItemCollection items, bool requireId, out ItemStatusCollection status, out ItemRegistrationCollection itemCapabilities);

        ArchestrAResult Publish(long subscriptionId, out ItemStatusCollection status, out MonitoredItemValueCollection values);

        void SetSubscriptionState(long subscriptionId, Variant newState, ushort stateToChange);

        ArchestrAResult DeleteMonitoredItems(long subscriptionId, MonitoredItemCollection items, out ItemStatusCollection status);
    }
}
