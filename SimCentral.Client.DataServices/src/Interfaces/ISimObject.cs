namespace SimCentral.Client.DataServices.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using DataModel;
    using DataModel.Abstract;
    using Helpers;
    using Ixvoto.Utilities.NotificationObjects;
    using ModelVisitors;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Newtonsoft.Json;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using System.Collections.Generic;

    /// <summary>
    /// The ISimObject interface.
    /// </summary>
    public interface ISimObject : INotificationObject, IPublishable, ISequencible, IContainerObject
    {
        /// <summary>
        /// Updates the primary key's object id and name parts.
        /// </summary>
        void UpdatePrimaryKey();

        /// <summary>
        /// Cleans the references of the object.
        /// </summary>
        void CleanReferences();

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets Sim.
        /// </summary>
        ISimulation Sim { get; }

        /// <summary>
        /// Gets SimName.
        /// </summary>
        string SimName { get; }

        /// <summary>
        /// Gets or sets the EqptObjectType.
        /// </summary>
        string EOType { get; set; }

        /// <summary>
        /// Gets the Engineering Type.
        /// </summary>
        EngineeringType EngType { get; }

        /// <summary>
        /// Gets the ModelType.
        /// </summary>
        string ModelType { get; }

        /// <summary>
        /// Gets or sets the FullModelType (i.e. SimModels.SimWaterShape) when it is set
        /// rather the ModelType in which case ModelType stores the value of FullModelType
        /// with SimModels. stripped from it.
        /// </summary>
        string FullModelType { get; set; }

        /// <summary>
        /// Gets the unit of work's top object Id.
        /// </summary>
        long TopObjectId { get; }

        /// <summary>
        /// Gets or sets the ObjectId.
        /// </summary>
        [JsonProperty]
        long ObjectId { get; set; }

        /// <summary>
        /// Gets the PrimaryKey.
        /// </summary>
        PrimaryKey PrimaryKeyInfo { get; }

        /// <summary>
        /// Gets the primary key.
        /// </summary>
        /// <remarks>Workaround for Json.NET serialization. Json.NET would not serialize PrimaryKeyInfo.</remarks>
        string PrimaryKey { get; }

        /// <summary>
        /// Gets or sets the item id on the server (may be different from the collection sequence id due the events being delayed).
        /// </summary>
        int ItemId { get; set; }

        /// <summary>
        /// Gets the Owner.
        /// </summary>
        ISimObject Owner { get; }

        /// <summary>
        /// Gets or sets the UnitOfWorkId.
        /// </summary>
        long UnitOfWorkId { get; set; }
    
        /// <summary>
        /// Gets a value indicating whether Whether or not the object is editable based on the current simulation mode.
        /// </summary>
        bool Editable { get; }

        /// <summary>
        /// Gets the owner SimObject Collection.
        /// </summary>
        ISimObjectCollection OwnerCollection { get; }

        /// <summary>
        /// Event is fired when cleanup has be called on the object.
        /// </summary>
        event EventHandler CleanupCalled;

        /// <summary>
        /// The method to apply dirty updated unit of work messages on this simulation object.
        /// </summary>
        /// <param name="work">The unit of work responsible for the dirty item message to that contains the item message for this simulation object.</param>
        void ProcessUnitOfWork(UnitOfWorkMsg work);

        /// <summary>
        /// Asynchronously makes a request to delete itself.
        /// </summary>
        /// <returns><![CDATA[A task that returns a boolean flag indicating result of the delete.]]></returns>
        Task<bool> RequestDelete();

        /// <summary>
        /// Asynchronously requests a deletion of requested collection
        /// </summary>
        /// <param name="simObjects">The collection of simObjects for deletion</param>
        /// <param name="workInProgress">The work in progress dictionary for getting the next available unique object Ids</param>
        ///<returns><![CDATA[A task that returns a boolean flag indicating result of the delete.]]></returns>
        Task<bool> RequestDeleteCollection(IEnumerable<ISimObject> simObjects, Dictionary<string, string> workInProgress);

        /// <summary>
        /// Asynchronously updates a value on the server.
        /// </summary>
        /// <param name="key">The key for the item.</param>
        /// <param name="value">The new value of the item.</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> UpdateValueOnServer(string key, string value);

        /// <summary>
        /// Asynchronously updates a value on the server.
        /// </summary>
        /// <param name="key">The key for the item.</param>
        /// <param name="value">The new value of the item.</param>
        /// <param name="clientId">The GUID of the slate for which the value will be updated, or null if the update does not apply to slates; or null if it applies to 'Standard' slate.</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> UpdateValueOnServer(string key, double? value, string clientId = null);
        
        /// <summary>
        /// Asynchronously updates a value on the server.
        /// </summary>
        /// <param name="key">The key for the item.</param>
        /// <param name="value">The new value of the item.</param>
        /// <param name="clientId">The GUID of the slate for which the value will be updated, or null if the update does not apply to slates; or null if it applies to 'Standard' slate.</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> UpdateValueOnServer(string key, int? value, string clientId = null);

        /// <summary>
        /// Asynchronously updates a value on the server.
        /// </summary>
        /// <param name="key">The key for the item.</param>
        /// <param name="value">The new value of the item.</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> UpdateValueOnServer(string key, bool value);

        /// <summary>
        /// Asynchronously updates bool values on the server.
        /// </summary>
        /// <param name="boolDictionary">The dictionary key is the UOW Property</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> UpdateValueOnServer(Dictionary<string, bool> boolDictionary);

        /// <summary>
        /// Asynchronously updates a value on the server.
        /// </summary>
        /// <param name="key">The key for the item.</param>
        /// <param name="value">The new value of the item.</param>
        /// <param name="clientId">The GUID of the slate for which the value will be updated, or null if the update does not apply to slates; or null if it applies to 'Standard' slate.</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> UpdateValueOnServer(string key, string value, string clientId);

        /// <summary>
        /// Asynchronously updates a value on the server.
        /// </summary>
        /// <param name="key">The key for the item.</param>
        /// <param name="value">The new value of the item.</param>
        /// <param name="isSetByUser">The IsSetByUser of the item.</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> UpdateValueOnServer(string key, double? value, bool isSetByUser);

        /// <summary>
        /// Asynchronously updates the value(s) on the server
        /// </summary>
        /// <param name="workUpdates">key value pair our for working with dictionary of double items in the pair represent the item key (Item::MemberName) and its modified vale</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the update.]]></returns>
        Task<bool> UpdateDoublesOnServer(Dictionary<string, double> workUpdates);

        /// <summary>
        /// Applies a dirty item update from the server and verifies the engineerings of the object which received the for being up to date and applies the update if it is outdated from the server.
        /// </summary>
        /// <param name="itemMsg">The dirty item message received from the server to update this object.</param>
        void ProcessDirtyItemMsg(ItemMsg itemMsg);

        /// <summary>
        /// Generates unit of work for Create object on the server.
        /// </summary>
        /// <param name="newObjectType">New object type</param>
        /// <param name="newModelType">New object model type</param>
        /// <param name="graphicDoubles">Key and Double values to be created with new object on the server</param>
        /// <param name="graphicStrings">Key and String Values to be created with the new object on the server</param>
        /// <param name="bools">Key and Bool Values to be created with the new object on the server</param>
        /// <param name="name">If not null, it is used to set the object name</param>
        /// <returns>A created unit of work to be sent to the server</returns>
        UnitOfWorkMsg GenerateUowForCreate(
            string newObjectType, 
            string newModelType,
            IReadOnlyDictionary<string,double> graphicDoubles, 
            IReadOnlyDictionary<string, string> graphicStrings,
            IReadOnlyDictionary<string, bool> bools,
            string name = null);

        /// <summary>
        /// Asynchronously makes a request to delete from collection.
        /// </summary>
        /// <returns><![CDATA[A task that returns a boolean flag indicating result of the delete.]]></returns>
        Task<bool> RequestDeleteFromCollection();

        /// <summary>
        /// Asynchronously makes a request to update unit of work on the server.
        /// </summary>
        /// <param name="uow">The unit of work to be applied on the server.</param>
        /// <returns><![CDATA[A task that returns an boolean flag indicating result of the create.]]></returns>
        Task<bool> RequestServerUpdate(UnitOfWorkMsg uow);

        /// <summary>
        /// Create a unit unit of work from the parameter dirty item messages.
        /// </summary>
        /// <param name="dirtyItems">The array of item messages to contain in the unit of work.</param>
        /// <returns>An unit of work message containing the item messages passed to the method.</returns>
        UnitOfWorkMsg CreateUow(IEnumerable<ItemMsg> dirtyItems);

        /// <summary>
        /// Generates the unit of work message for update actions of this ISimObject.
        /// </summary>
        /// <remarks>
        /// The objects keys passed in must map to a property of IItem otherwise the method will log an error and skip that property.
        /// This object.owner is filled in automatically and creation time is not set but can be passed in as pair.
        /// </remarks>
        /// <typeparam name="TV">The generic type for the unit of work values</typeparam>
        /// <param name="updates">The update values to create the unit of work with.</param>
        /// <returns>An unit of work message containing the passed parameter as item messages.</returns>
        UnitOfWorkMsg GenerateUowForUpdates<TV>(IReadOnlyDictionary<string, TV> updates);

        /// <summary>
        /// Generates the dirty items for update actions of this ISimObject.
        /// </summary>
        /// <remarks>
        /// The objects keys passed in must map to a property of ISimObject otherwise the method will log an error and skip that property.
        /// This object.owner is filled in automatically and creation time is not set but can be passed in as pair.
        /// </remarks>
        /// <typeparam name="TV">The generic type for the unit of work values</typeparam>
        /// <param name="updates">The update values to create the unit of work with.</param>
        /// <returns>An unit of work message containing the passed parameter as item messages.</returns>
        ItemMsg[] GenerateDirtyItemsForUpdate<TV>(IReadOnlyDictionary<string, TV> updates);

        /// <summary>
        /// Creates a unit of work message for this simulation object.
        /// </summary>
        /// <returns>An unit of work message for this simulation object.</returns>
        UnitOfWorkMsg CreateUowMsg();
        
        /// <summary>
        /// Sets the entity data.
        /// </summary>
        /// <param name="propertyNameField">The property name.</param>
        /// <param name="propertyValueField">The property value.</param>
        void SetEntityData(string propertyNameField, string propertyValueField);
    }
}
