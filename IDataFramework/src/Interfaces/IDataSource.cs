using IDataFramework.Common;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;


namespace IDataFramework.Interfaces
{
    /// <summary>
    /// Subscribers receive this when a source has values ready; they should then read UpdateValues
    /// before the collection is replaced.
    /// </summary>
    public delegate void HandleOnPublishAvailable(object sender, OnPublishAvailableEventArgs eventArgs);

    /// <summary>
    /// Interface for a Data Source
    /// </summary>
    public interface IDataSourceV2
    {
        /// <summary>
        /// Event that lets the caller know that they should invoke the UpdateValues function
        /// </summary>
        event HandleOnPublishAvailable OnPublishAvailableEvent;

        /// <summary>
        /// Attribute registrations within a Registration period will be collected here.  After the Registration
        /// period has ended the collection will be lost.  Calling Registrar must perform a copy of the 
        /// valuesFields collection to get future values.
        /// </summary>
        ICollection<PublishItemValue> UpdateValues { get; }

        /// <summary>
        /// Initialize Operations that Data Framework expects to occur only once
        /// </summary>
        /// <param name="configuration">XElement with the configuration XML</param>
        /// <returns><see cref="ArchestrAResult"/></returns>
        ArchestrAResult Initialize(XElement configuration);

        /// <summary>
        /// Attempts to register an Item Name with the Data Source.  If the Data Source 
        /// successfully finds the item will return STATUS_OK.  
        /// </summary>
        /// <param name="itemName">String Name of the Item.  Namespace.Branch.</param>
        /// <param name="item">Reference to the registered item whose handle uniquely identifies the Item inside the
        /// controlling Data Source.</param>
        /// <param name="referenceType">Unsigned 16 bit Integer that the Data Framework will
        /// use to identify the Call back function type to use.  First 4 bits are cached, last
        /// 12 bits are ad hoc.</param>
        /// <returns><see cref="ArchestrAResult"/></returns>
        ArchestrAResult Register(string itemName, ref IRegisteredItemV2 item, 
            ushort referenceType = 0x0000);

        /// <summary>
        /// Attempts to Unregister the given Item.
        /// </summary>
        /// <param name="item">Reference to the registered item whose handle uniquely identifies the Item inside the
        /// controlling Data Source.</param>
        void Unregister(ref IRegisteredItemV2 item);

        /// <summary>
        /// Will attempt to get the Common Item with the given Data Source Handle and return the value and status of 
        /// that item.  If the item is registered and the Read successful will return STATUS_OK.
        /// </summary>
        /// <param name="dataSourceHandle">ulong Handle that uniquely identifies the Item inside the
        /// controlling Data Source.</param>
        /// <param name="runtimeValue">RuntimeValue containing VTQ of the OPC Item Value.</param>
        /// <returns><see cref="ArchestrAResult"/></returns>
        ArchestrAResult Get(ulong dataSourceHandle, out RuntimeValue runtimeValue);

        /// <summary>
        /// This overload carries a query id and busy flag, so reads can be tied to a query's
        /// revision tracking and lock state.
        /// </summary>
        ArchestrAResult Get(long queryId, ulong dataSourceHandle, out RuntimeValue runtimeValue, bool isBusy);
        /// <summary>
        /// Single-item write; the per-item outcome is returned through response, separately from
        /// the overall result.
        /// </summary>
        ArchestrAResult Set(ulong dataSourceHandle, WriteValue value, ref ItemStatus response);

        /// <summary>
        /// Will attempt to set the Common Items listed by their Data Source Handles with the given array of
        /// Values.  Requires that the arrays be of equal Length.  Writes the associated responses into the provided
        /// output array.  If the Write is successful will return STATUS_OK
        /// </summary>
        /// <param name="dataSourceHandles">Array of ulong Handle that uniquely identifies the Item inside the
        /// controlling Data Source.</param>
        /// <param name="values">Array of <see cref="WriteValue"/> containing SCIV Timestamp, Value, and Quality
        /// Status to write to the item.</param>
        /// <param name="responses">Array of <see cref="ItemStatus"/> read.</param>
        /// <returns><see cref="ArchestrAResult"/></returns>
        ArchestrAResult Set(ulong[] dataSourceHandles, WriteValue[] values, int[] arrayIndexes, ref ItemStatus[] responses);

        /// <summary>
        /// Counterpart of Initialize; after this the source should not be expected to serve Get or
        /// Set calls.
        /// </summary>
        ArchestrAResult Uninitialize();

        void RegisterSource(long sourceId);
        /// <summary>
        /// The revision and lock flags are passed by reference, so the caller's copies are updated
        /// in place; the caller should keep its last revision between calls.
        /// </summary>
        bool IsSourceChanged(long queryId, ref long lastRevisionNumber, ref bool lockAcquired, 
            bool attemptUpdateOnBusy);
        /// <summary>
        /// Queries for which this is true are the ones the isBusy overload of Get is meant for.
        /// </summary>
        bool IsBusy(long queryId);
        void Reset(long queryId);
        void Close(long queryId);
        object GetSimulation(ulong dataSourceHandle);
        void IncrementRevisionOfSimulation(long sourceId);
        /// <summary>
        /// Revision bookkeeping is per source id, matching the ids given to RegisterSource.
        /// </summary>
        void SetResetPulledRevisionOfSimulation(long sourceId, long revision);
        /// <summary>
        /// The returned lock is IDisposable, so callers should hold it in a using block so it is
        /// released even on an exception.
        /// </summary>
        IDisposable GetReadLock(long queryId);
    }
}
