namespace SimCentral.Client.DataServices.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Abstract;
    using Interfaces;
    using Ixvoto.Utilities.NotificationObjects;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// The client's copy of a server object. It is keyed by its owner's key and its name, takes
    /// the server's units of work (new, dirty, clean and removed items) and sends its own changes
    /// back as units of work: one dirty item named after the object carrying the changed values.
    /// </summary>
    public abstract class SimObject : NotificationObjectMapper, ISimObject
    {
        private readonly ILazyMonitorProvider monitoring;
        private string name;
        private string description;
        private string fullModelType;
        private string modelType;
        private PrimaryKey primaryKeyInfo;

        protected SimObject(ISimObject owner, string name, string className, ItemMsg item = null, Type monitorType = null)
        {
            this.Owner = owner;
            this.name = name;
            this.EOType = className;
            if (item != null)
            {
                this.ObjectId = item.ObjectId;
                this.modelType = item.ModelType;
            }

            // A monitor type given by the caller must have a constructor taking this object; the
            // default monitor is made on first use.
            this.monitoring = monitorType != null
                ? new LazyMonitorProvider((IMonitoredObject)Activator.CreateInstance(monitorType, this))
                : new LazyMonitorProvider(() => new MonitorOwner(this));
        }

        public event EventHandler CleanupCalled;

        public virtual string Name
        {
            get => this.name;
            set
            {
                if (this.SetProperty(ref this.name, value))
                {
                    this.primaryKeyInfo = null;
                }
            }
        }

        public string Description
        {
            get => this.description;
            set => this.SetProperty(ref this.description, value);
        }

        /// <summary>The simulation the object belongs to (the object itself for a simulation).</summary>
        public ISimulation Sim
        {
            get
            {
                for (ISimObject current = this; current != null; current = current.Owner)
                {
                    if (current is ISimulation simulation)
                    {
                        return simulation;
                    }
                }

                return null;
            }
        }

        public string SimName => this.Sim?.Name;

        /// <summary>The server's item type of the object.</summary>
        public string EOType { get; set; }

        public EngineeringType EngType => Enum.TryParse(this.EOType, out EngineeringType type) ? type : default(EngineeringType);

        public string ModelType => this.modelType ?? this.FullModelType;

        public string FullModelType
        {
            get => this.fullModelType;
            set => this.SetProperty(ref this.fullModelType, value);
        }

        public long TopObjectId => this.Sim?.ObjectId ?? this.Owner?.TopObjectId ?? this.ObjectId;

        public long ObjectId { get; set; }

        /// <summary>
        /// The object's key: its owner's key and its name, or its name in the simulation namespace
        /// for an object without owner (the library namespace for a library).
        /// </summary>
        public PrimaryKey PrimaryKeyInfo
        {
            get
            {
                if (this.primaryKeyInfo == null)
                {
                    this.primaryKeyInfo = this.CreatePrimaryKey();
                }

                return this.primaryKeyInfo;
            }
        }

        public string PrimaryKey => this.PrimaryKeyInfo.FullName;

        public int ItemId { get; set; }

        public int SequenceId { get; set; }

        public ISimObject Owner { get; }

        public long UnitOfWorkId { get; set; }

        public virtual bool Editable => this.Owner?.Editable ?? true;

        public virtual ISimObjectCollection OwnerCollection => null;

        public IMonitoredObject Monitoring => this.monitoring.Resolve();

        public virtual Abstract.IContainer Container => this.Sim;

        public bool IsMonitoringSet() => this.monitoring.IsInstantiated;

        /// <summary>
        /// Makes the key anew from the owner's key and the current name (after a rename).
        /// </summary>
        public virtual void UpdatePrimaryKey()
        {
            this.primaryKeyInfo = this.CreatePrimaryKey();
        }

        public virtual void CleanReferences()
        {
            this.OnCleanupCalled();
            this.monitoring.CleanReferences(this.Sim);
        }

        /// <summary>
        /// Tells the object's listeners that it is being cleaned up (removed from the client).
        /// </summary>
        public void OnCleanupCalled()
        {
            this.CleanupCalled?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called after the server renamed the object.
        /// </summary>
        public virtual void RenamePostProcess(string oldName, string newName)
        {
            this.Name = newName;
            this.UpdatePrimaryKey();
        }

        #region Units of work from the server

        /// <summary>
        /// A unit of work of this object itself (its namespace and name key) gives its items; one of an object
        /// below it is left to the overrides, which hand it on.
        /// </summary>
        public virtual void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            if (!this.PrimaryKeyInfo.ExactMatchMessage(work))
            {
                return;
            }

            // An object fetched by its name (it had no id yet) learns its id from the server's answer.
            if (this.ObjectId == 0 && work.ObjectId > 0)
            {
                this.ObjectId = work.ObjectId;
            }

            if (work.CleanItems != null && work.CleanItems.Length > 0)
            {
                this.ProcessUnitOfWorkCleanItems(work.CleanItems);
            }

            if (work.NewItems != null && work.NewItems.Length > 0)
            {
                this.ProcessUnitOfWorkNewItems(work.NewItems);
            }

            if (work.DirtyItems != null && work.DirtyItems.Length > 0)
            {
                this.ProcessUnitOfWorkDirtyItems(work.DirtyItems);
            }

            if (work.RemovedItems != null && work.RemovedItems.Length > 0)
            {
                this.ProcessUnitOfWorkRemovedItems(work.RemovedItems);
            }
        }

        /// <summary>
        /// A clean unit of work carries the whole object: its own item sets its values.
        /// </summary>
        public virtual void ProcessUnitOfWorkCleanItems(ItemMsg[] items)
        {
            foreach (var item in items.Where(this.IsOwnItem))
            {
                this.ProcessDirtyItemMsg(item);
            }
        }

        public virtual void ProcessUnitOfWorkNewItems(ItemMsg[] items)
        {
        }

        public virtual void ProcessUnitOfWorkDirtyItems(ItemMsg[] items)
        {
            foreach (var item in items.Where(this.IsOwnItem))
            {
                this.ProcessDirtyItemMsg(item);
            }
        }

        public virtual void ProcessUnitOfWorkRemovedItems(ItemMsg[] items)
        {
        }

        /// <summary>
        /// Takes the values of an item message of this object, each kind that the message carries.
        /// </summary>
        public void ProcessDirtyItemMsg(ItemMsg itemMsg)
        {
            if (itemMsg.ObjectId > 0 && this.ObjectId == 0)
            {
                this.ObjectId = itemMsg.ObjectId;
            }

            if (itemMsg.Bools != null)
            {
                this.ProcessDirtyItemMsgBooleans(itemMsg);
            }

            if (itemMsg.Doubles != null)
            {
                this.ProcessDirtyItemMsgDoubles(itemMsg);
            }

            if (itemMsg.Ints != null)
            {
                this.ProcessDirtyItemMsgInts(itemMsg);
            }

            if (itemMsg.Strings != null)
            {
                this.ProcessDirtyItemMsgStrings(itemMsg);
            }
        }

        public virtual void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
        }

        public virtual void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
        }

        public virtual void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
        }

        /// <summary>
        /// The strings every object has: its description and model type.
        /// </summary>
        public virtual void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            if (itemMsg.Strings.TryGetValue("Description", out var newDescription))
            {
                this.Description = newDescription;
            }

            if (itemMsg.Strings.TryGetValue("FullModelType", out var newFullModelType))
            {
                this.FullModelType = newFullModelType;
            }
        }

        #endregion

        #region Units of work to the server

        public virtual UnitOfWorkMsg CreateUowMsg() => CreateUowMsg(this);

        /// <summary>
        /// An empty unit of work of the object: its key, ids, type and unit of work id.
        /// </summary>
        public static UnitOfWorkMsg CreateUowMsg(ISimObject simObject)
        {
            var key = simObject.PrimaryKeyInfo;
            return new UnitOfWorkMsg
            {
                Namespace = key.Namespace,
                NameKey = key.OriginalKey,
                TopObjectId = simObject.TopObjectId,
                ObjectId = simObject.ObjectId,
                ItemType = simObject.EOType,
                MessageId = simObject.UnitOfWorkId
            };
        }

        public virtual UnitOfWorkMsg CreateUow(IEnumerable<ItemMsg> dirtyItems)
        {
            var work = this.CreateUowMsg();
            work.DirtyItems = dirtyItems.ToArray();
            return work;
        }

        public UnitOfWorkMsg GenerateUowForUpdates<TV>(IReadOnlyDictionary<string, TV> updates)
        {
            return this.CreateUow(this.GenerateDirtyItemsForUpdate(updates));
        }

        /// <summary>
        /// One dirty item of this object with the values in the dictionary of their type.
        /// </summary>
        public ItemMsg[] GenerateDirtyItemsForUpdate<TV>(IReadOnlyDictionary<string, TV> updates)
        {
            var item = this.CreateItemMsg();
            foreach (var update in updates)
            {
                SetItemValue(item, update.Key, update.Value);
            }

            return new[] { item };
        }

        /// <summary>
        /// A new item of the given type (not yet known to the server) with its graphics, filled as
        /// <see cref="ItemMsgGenerator"/> fills items of that type (a model's graphics go as
        /// parent-canvas keys, "GD:ParentCanvas:X").
        /// </summary>
        public static ItemMsg GenerateItemMsgForCreate(
            string newObjectType,
            string newModelType,
            IReadOnlyDictionary<string, double> doubles,
            IReadOnlyDictionary<string, string> strings)
        {
            var generator = ItemMsgGenerator.GetGenerator(newObjectType, doubles);
            if (generator == null)
            {
                return GenerateItemMsgForCreate(newObjectType, newModelType, doubles, null, strings);
            }

            var item = GenerateItemMsgForCreate(newObjectType, newModelType, null, null, null);
            generator(doubles, strings, item);
            return item;
        }

        public static ItemMsg GenerateItemMsgForCreate(
            string newObjectType,
            string newModelType,
            IReadOnlyDictionary<string, double> doubles,
            IReadOnlyDictionary<string, int> ints,
            IReadOnlyDictionary<string, string> strings,
            IReadOnlyDictionary<string, bool> bools = null,
            string name = null)
        {
            return new ItemMsg
            {
                Name = name,
                ItemType = newObjectType,
                ModelType = newModelType,
                ObjectRevision = -1,
                Doubles = doubles?.ToDictionary(kv => kv.Key, kv => kv.Value),
                Ints = ints?.ToDictionary(kv => kv.Key, kv => kv.Value),
                Strings = strings?.ToDictionary(kv => kv.Key, kv => kv.Value),
                Bools = bools?.ToDictionary(kv => kv.Key, kv => kv.Value)
            };
        }

        /// <summary>
        /// A unit of work of this object that creates the item.
        /// </summary>
        public UnitOfWorkMsg GetUnitOfWorkForItemMsg(ItemMsg newItem)
        {
            var work = this.CreateUowMsg();
            work.NewItems = new[] { newItem };
            return work;
        }

        /// <summary>
        /// A unit of work of this object that creates a reference to it (a graphical object of the
        /// given type with its graphics).
        /// </summary>
        public UnitOfWorkMsg GenerateUowForCreatingReference(string objType, IReadOnlyDictionary<string, double> graphicDoubles, IReadOnlyDictionary<string, string> strings, IReadOnlyDictionary<string, bool> boolData)
        {
            return this.GetUnitOfWorkForItemMsg(GenerateItemMsgForCreate(objType, null, graphicDoubles, null, strings, boolData));
        }

        /// <summary>
        /// A unit of work that sets one value of this object.
        /// </summary>
        public UnitOfWorkMsg GenerateUowForPropertyChange<TV>(string key, TV value)
        {
            var item = this.CreateItemMsg();
            SetItemValue(item, key, value);
            return this.CreateUow(new[] { item });
        }

        /// <summary>
        /// A unit of work that sets one value of this object and marks whether the user set it.
        /// </summary>
        public UnitOfWorkMsg GenerateUowForPropertyChange<TV>(string key, TV value, bool isSetByUser)
        {
            var item = this.CreateItemMsg();
            SetItemValue(item, key, value);
            SetItemValue(item, "IsSetByUser", isSetByUser);
            return this.CreateUow(new[] { item });
        }

        public UnitOfWorkMsg GenerateUowForUpdate<TV>(string key, TV value) => this.GenerateUowForPropertyChange(key, value);

        /// <summary>
        /// A unit of work of this object that removes it.
        /// </summary>
        public UnitOfWorkMsg GenerateUowForDelete()
        {
            var work = this.CreateUowMsg();
            work.RemovedItems = new[] { this.GenerateItemMsgForDelete() };
            return work;
        }

        /// <summary>
        /// A unit of work of this object that removes its children.
        /// </summary>
        public UnitOfWorkMsg GenerateUowForDelete(IEnumerable<ISimObject> children)
        {
            var work = this.CreateUowMsg();
            work.RemovedItems = children.Select(child => child is SimObject own ? own.GenerateItemMsgForDelete() : DataMarshaling.UowUtilities.CreateItemMsg(child)).ToArray();
            return work;
        }

        /// <summary>
        /// Sends string values of this object.
        /// </summary>
        public Task<bool> UpdateStringsOnServer(IReadOnlyDictionary<string, string> values)
        {
            return this.RequestServerUpdate(this.GenerateUowForUpdates(values));
        }

        public UnitOfWorkMsg GenerateUowForCreate(
            string newObjectType,
            string newModelType,
            IReadOnlyDictionary<string, double> graphicDoubles,
            IReadOnlyDictionary<string, string> graphicStrings,
            IReadOnlyDictionary<string, bool> bools,
            string name = null)
        {
            var work = this.CreateUowMsg();
            work.NewItems = new[] { GenerateItemMsgForCreate(newObjectType, newModelType, graphicDoubles, null, graphicStrings, bools, name) };
            return work;
        }

        public async Task<bool> RequestServerUpdate(UnitOfWorkMsg uow)
        {
            if (uow == null || ServerFactory.ClientDataAccess == null)
            {
                return false;
            }

            await ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
            return true;
        }

        public Task<bool> UpdateValueOnServer(string key, string value) => this.UpdateValueOnServer(key, value, null);

        public Task<bool> UpdateValueOnServer(string key, string value, string clientId)
        {
            var item = this.CreateItemMsg(clientId);
            item.Strings[key] = value;
            if (key == "Rename" && this.Owner is ILibrary library)
            {
                // The server renames a library's item (a fluid or model type) in its library's unit of work.
                return this.RequestServerUpdate(library.CreateUow(new[] { item }));
            }

            return this.RequestServerUpdate(this.CreateUow(new[] { item }));
        }

        public Task<bool> UpdateValueOnServer(string key, double? value, string clientId = null)
        {
            var item = this.CreateItemMsg(clientId);
            item.Doubles = new Dictionary<string, double> { { key, value ?? double.NaN } };
            return this.RequestServerUpdate(this.CreateUow(new[] { item }));
        }

        /// <summary>
        /// Sends a value and whether the user set it (the server's "IsSetByUser").
        /// </summary>
        public Task<bool> UpdateValueOnServer(string key, double? value, bool isSetByUser)
        {
            var item = this.CreateItemMsg();
            item.Doubles = new Dictionary<string, double> { { key, value ?? double.NaN } };
            item.Bools = new Dictionary<string, bool> { { "IsSetByUser", isSetByUser } };
            return this.RequestServerUpdate(this.CreateUow(new[] { item }));
        }

        public Task<bool> UpdateValueOnServer(string key, int? value, string clientId = null)
        {
            if (!value.HasValue)
            {
                return Task.FromResult(false);
            }

            var item = this.CreateItemMsg(clientId);
            item.Ints = new Dictionary<string, int> { { key, value.Value } };
            return this.RequestServerUpdate(this.CreateUow(new[] { item }));
        }

        public Task<bool> UpdateValueOnServer(string key, bool value)
        {
            return this.UpdateValueOnServer(new Dictionary<string, bool> { { key, value } });
        }

        public Task<bool> UpdateValueOnServer(Dictionary<string, bool> boolDictionary)
        {
            return this.RequestServerUpdate(this.GenerateUowForUpdates(boolDictionary));
        }

        public Task<bool> UpdateDoublesOnServer(Dictionary<string, double> workUpdates)
        {
            return this.RequestServerUpdate(this.GenerateUowForUpdates(workUpdates));
        }

        /// <summary>
        /// Asks the server to delete the object: a unit of work of its owner with the object as
        /// removed item.
        /// </summary>
        public virtual Task<bool> RequestDelete()
        {
            var owner = this.Owner as SimObject;
            var work = owner != null ? owner.CreateUowMsg() : this.CreateUowMsg();
            work.RemovedItems = new[] { this.GenerateItemMsgForDelete() };
            return this.RequestServerUpdate(work);
        }

        /// <summary>
        /// Deletes the objects in one unit of work of this object (their owner); the work in
        /// progress goes with it as strings of this object's item.
        /// </summary>
        public Task<bool> RequestDeleteCollection(IEnumerable<ISimObject> simObjects, Dictionary<string, string> workInProgress)
        {
            var work = this.CreateUowMsg();
            work.RemovedItems = simObjects
                .Select(simObject => simObject is SimObject own ? own.GenerateItemMsgForDelete() : new ItemMsg { Name = simObject.Name, ObjectId = simObject.ObjectId, ItemType = simObject.EOType })
                .ToArray();
            if (workInProgress != null && workInProgress.Count > 0)
            {
                var item = this.CreateItemMsg();
                foreach (var entry in workInProgress)
                {
                    item.Strings[entry.Key] = entry.Value;
                }

                work.DirtyItems = new[] { item };
            }

            return this.RequestServerUpdate(work);
        }

        /// <summary>
        /// Sends the dirty items in a unit of work of this object; the work in progress goes with
        /// them as strings of this object's item.
        /// </summary>
        public Task<bool> RequestUpdate(Dictionary<string, string> workInProgress, IEnumerable<ItemMsg> dirtyItems)
        {
            var items = dirtyItems.ToList();
            if (workInProgress != null && workInProgress.Count > 0)
            {
                var item = this.CreateItemMsg();
                foreach (var entry in workInProgress)
                {
                    item.Strings[entry.Key] = entry.Value;
                }

                items.Add(item);
            }

            return this.RequestServerUpdate(this.CreateUow(items));
        }

        public Task<bool> RequestDeleteFromCollection()
        {
            return this.OwnerCollection != null ? this.OwnerCollection.RequestDeleteItem(this) : this.RequestDelete();
        }

        /// <summary>
        /// This object's item with one flag.
        /// </summary>
        public ItemMsg GenerateItemMsg(string key, bool value)
        {
            var item = this.CreateItemMsg();
            item.Bools = new Dictionary<string, bool> { { key, value } };
            return item;
        }

        /// <summary>
        /// A unit of work that sets an element's value and its set-by-user flag together.
        /// </summary>
        public UnitOfWorkMsg GenerateUowForParameterElementChange(string valueKey, string setByUserKey, string value, bool isSet)
        {
            var item = this.CreateItemMsg();
            item.Strings[valueKey] = value;
            item.Bools = new Dictionary<string, bool> { { setByUserKey, isSet } };
            return this.CreateUow(new[] { item });
        }

        /// <summary>
        /// Sends one property of an entity object through the server's entity service.
        /// </summary>
        public void SetEntityData(string propertyNameField, string propertyValueField)
        {
            var entity = this.GetUpdatedEntity(propertyNameField, propertyValueField);
            if (entity == null)
            {
                throw new NotSupportedException($"{this.EOType} {this.Name} is not an entity");
            }

            var entityList = new SimSessionService.EntityList { entitiesField = new[] { entity } };
            ServerFactory.ClientDataAccess.SetEntityDataOnServer(new[]
            {
                new SimSessionService.EntityData
                {
                    dataFormatField = SimSessionService.EntityDataFormat.Legacy,
                    itemFieldEntityList = entityList,
                    operationResultField = new SimSessionService.ArchestrAResult(),
                    stateField = SimSessionService.OperationState.Initial,
                    numberRemainingField = entityList.entitiesField.Length
                }
            });
        }

        /// <summary>
        /// The entity that carries a changed property, for objects the server keeps as entities.
        /// </summary>
        protected virtual SimSessionService.Entity GetUpdatedEntity(string propertyNameField, string propertyValueField)
        {
            return null;
        }

        protected virtual ItemMsg GenerateItemMsgForDelete()
        {
            return new ItemMsg
            {
                Name = this.Name,
                ObjectId = this.ObjectId,
                ItemType = this.EOType,
                ModelType = this.ModelType
            };
        }

        #endregion

        #region IData values

        public virtual void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
        }

        public virtual void ProcessIDataUpdate(RuntimeData<byte[]> runtimeData)
        {
        }

        #endregion

        private bool IsOwnItem(ItemMsg item)
        {
            return (item.ObjectId != 0 && item.ObjectId == this.ObjectId)
                || (string.Equals(item.Name, this.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(item.ItemType, this.EOType, StringComparison.Ordinal));
        }

        /// <summary>
        /// This object's item (named, typed and revised as UowUtilities gives it) with an empty
        /// string map, stamped with the client id when one is given: the server puts it before the
        /// message of a change it refuses, which comes back under it (ErrorMessageReceived).
        /// </summary>
        private ItemMsg CreateItemMsg(string clientId = null)
        {
            var item = DataMarshaling.UowUtilities.CreateItemMsg(this);
            item.Strings = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(clientId))
            {
                item.Strings["ClientID"] = clientId;
            }

            return item;
        }

        private static void SetItemValue<TV>(ItemMsg item, string key, TV value)
        {
            switch (value)
            {
                case bool boolValue:
                    (item.Bools ?? (item.Bools = new Dictionary<string, bool>()))[key] = boolValue;
                    break;
                case double doubleValue:
                    (item.Doubles ?? (item.Doubles = new Dictionary<string, double>()))[key] = doubleValue;
                    break;
                case int intValue:
                    (item.Ints ?? (item.Ints = new Dictionary<string, int>()))[key] = intValue;
                    break;
                default:
                    item.Strings[key] = value?.ToString();
                    break;
            }
        }

        private PrimaryKey CreatePrimaryKey()
        {
            return this.Owner != null
                ? new PrimaryKey(this.Owner.PrimaryKeyInfo, this.Name)
                : new PrimaryKey(this is Interfaces.ILibrary ? DataModel.PrimaryKey.KeyNamespace.Lib : DataModel.PrimaryKey.KeyNamespace.Sim, this.Name);
        }
    }
}
