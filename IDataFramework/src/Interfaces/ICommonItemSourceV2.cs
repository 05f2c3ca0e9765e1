using System;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace IDataFramework.Interfaces
{
    /// <summary>
    /// A collection of Common Items and their associated sources / handles.  Used to keep a centralized collection
    /// of data sources that will be presented as a Data Attribute (the central internal cache of values and attributes)
    /// </summary>
    public interface ICommonItemSourceV2 : IDataSourceV2
    {
        /// <summary>
        /// Attempts to locate the Common Item given its name and update its value.
        /// </summary>
        /// <param name="itemName">String Name of the Item.  Includes Namespace and Branch name.</param>
        /// <param name="itemValue">Variant of the New Value for the Item.  If the item is locatable,
        /// and the value is not equal to the existing value, the item will publish a change.</param>
        /// <returns>True if the item is registered and the update event propagated</returns>
        bool Update(string itemName, Variant itemValue);

        /// <summary>
        /// Attempts to locate the Common Item given its name and set its Value (result of a UI or Run Scrpt action).
        /// </summary>
        /// <param name="itemName">String Name of the Item.  Includes Namespace and Branch name.</param>
        /// <param name="itemValue">Variant of the New Value for the Item.  If the item is locatable,
        /// and the value is not equal to the existing value, the item will publish a change.</param>
        /// <returns>True if the item is registered and the update event propagated</returns>
        bool SetValue(string itemName, Variant itemValue);

        /// <summary>
        /// Attempts to locate the Common Item given its name and returns it.
        /// </summary>
        /// <param name="itemName">String Name of the Item.  Includes Namespace and Branch name.</param>
        /// <returns>The Data Source's Implementation of the Current data.  Will return NULL if it cannot locate the item.</returns>
        IDataCommonItemV2 GetCommonItem(string itemName);

        /// <summary>
        /// Attempts to locate the Common Item given its handle and returns it.
        /// </summary>
        /// <param name="dataSourceHandle">ulong Handle of the Common Item</param>
        /// <returns>The Data Source's Implementation of the Current data.  Will return NULL if it cannot locate the item.</returns>
        IDataCommonItemV2 GetCommonItem(ulong dataSourceHandle);
    }
}
