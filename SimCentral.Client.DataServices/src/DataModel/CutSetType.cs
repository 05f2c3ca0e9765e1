using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;


namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Initiates a cut
    /// </summary>
    public class CutSetType : GraphicalContainer, ICutSetType
    {
        /// <summary>
        /// One marshaler per type, shared by all instances, maps message keys onto the [MarshalKey]
        /// properties of this class.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(CutSetType));

        /// <summary>
        /// Sent as the boolean payload of a create request; when the server echoes the flag back on
        /// the first new item, the existing cut items are cleared before the new ones are added.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, bool> SetDefaultCutsPayload =
            new Dictionary<string, bool>
            {
                {"SetDefaultCuts", true}
            };


        /// <summary>
        /// Holds the data set extenstion for this object.
        /// </summary> 
        private readonly DataExtension dataExtension = new DataExtension();

        /// <summary>
        /// Holds the private value for the "IsError" property.
        /// </summary>
        private bool isError;

        /// <summary>
        /// Holds the private value for the "TemperatureCutType" property.
        /// </summary>
        private TemperatureCutTypes temperaturecutType;

        /// <summary>
        /// Child temperature cut items; filled from new-item messages and pruned by removed-item
        /// messages, never directly by callers.
        /// </summary>
        public SimObjectCollection<CutSetTypeTemperature> TemperatureCutItems { get; } =
            new SimObjectCollection<CutSetTypeTemperature>();

        /// <summary>
        /// Holds the private value for the "InitialTemperature" property.
        /// </summary>
        private double initialTemperature;

        /// <summary>
        /// Holds the private value for the "NamePrefix" property.
        /// </summary>
        private string namePrefix;

        /// <summary>
        /// Holds the private value for the "ComponentNamesJsonString" property.
        /// </summary>
        private string componentNamesJsonString;

        /// <summary>
        /// Derived from ComponentNamesJsonString and rebuilt whenever that string changes; setting
        /// it directly is overwritten on the next string change.
        /// </summary>
        private TableAggregateData componentNamesAggregateData;

        /// <summary>
        /// Holds the private value for the "TemperatureUnit" property.
        /// </summary>
        private string temperatureUnit;

        /// <summary>
        /// Constructs the CutSetType object on the client-side.
        /// </summary> 
        /// <param name="owner">
        /// The owner of this CutSetType.
        /// </param>
        /// <param name="name">
        /// The name of the CutSetType.
        /// </param>
        public CutSetType(ISimObject owner, string name)
            : base(owner, name, "CutSetType")
        {
        }

        /// <summary>
        /// Constructs the CutSetType object on the client-side from the server.
        /// </summary> 
        /// <param name="owner">
        /// The owner of this CutSetType.
        /// </param>
        /// <param name="item">
        /// The server side representation of the CutSetType.
        /// </param>
        public CutSetType(ISimObject owner, ItemMsg item)
            : base(owner, "CutSetType", item)
        {
        }
        /// <summary>
        /// Gets or sets if this object is in an error state or not.
        /// </summary>
        [MarshalKey]
        public bool IsError
        {
            get
            {
                return this.isError;
            }
            set
            {
                this.SetProperty(ref this.isError, value, "IsError");
            }
        }

        /// <summary>
        /// Gets the user friendly name of CutSet .
        /// </summary>
        /// <returns>
        /// Returns the user friendly name
        /// </returns>
        public override string UserFriendlyName
        {
            get
            {
                return "CutSet";
            }
        }
        

        /// <summary>
        /// Gets or sets the TemperatureUnit for Temperature Cut.
        /// </summary>
        [MarshalKey]
        public string TemperatureUnit
        {
            get
            {
                return this.temperatureUnit;
            }
            set
            {

                this.SetProperty(ref this.temperatureUnit, value, "TemperatureUnit");
            }
        }

        /// <summary>
        /// Gets or sets CutSetType value .
        /// </summary>
        public TemperatureCutTypes TemperatureCutType
        {
            get
            {
                return this.temperaturecutType;
            }
            set
            {
                this.SetProperty(ref this.temperaturecutType, value, "TemperatureCutType");
            }
        }

        /// <summary>
        /// Marshaled from the doubles of a dirty CutSetType message.
        /// </summary>
        [MarshalKey]
        public double InitialTemperature
        {
            get
            {
                return this.initialTemperature;
            }
            set
            {
                this.SetProperty(ref this.initialTemperature, value, "InitialTemperature");
            }
        }

        /// <summary>
        /// Marshaled from the strings of a dirty CutSetType message.
        /// </summary>
        [MarshalKey]
        public string NamePrefix
        {
            get
            {
                return this.namePrefix;
            }
            set
            {
                this.SetProperty(ref this.namePrefix, value, "NamePrefix");
            }
        }

        /// <summary>
        /// Setting this to a new value rebuilds ComponentNamesAggregateData; setting the same value
        /// leaves it untouched because SetProperty reports no change.
        /// </summary>
        [MarshalKey]
        public string ComponentNamesJsonString
        {
            get
            {
                return this.componentNamesJsonString;
            }
            set
            {
                // The rebuild runs only when SetProperty reports a change, so repeated identical
                // messages do not deserialize again.
                if (this.SetProperty(ref this.componentNamesJsonString, value, "ComponentNamesJsonString"))
                {
                    this.SetupCutSetComponentNamesData();
                }
            }
        }

        
        public TableAggregateData ComponentNamesAggregateData
        {
            get
            {
                return this.componentNamesAggregateData;
            }
            set
            {
                this.SetProperty(ref this.componentNamesAggregateData, value, "ComponentNamesAggregateData");
            }
        }

        /// <summary>
        /// Gets the data modeling extension for this object.
        /// </summary> 
        /// <returns>
        /// The data modeling extension for this object.
        /// </returns>
        public IReadOnlyDictionary<System.Type, object> DataExtensions
        {
            get
            {
                return this.dataExtension.DataExtensions;
            }
        }

        /// <summary>
        /// Gets the named data modeling extension for this object.
        /// </summary> 
        /// <returns>
        /// The named data modeling extension for this object.
        /// </returns>
        public IReadOnlyDictionary<string, object> NamedDataExtensions
        {
            get
            {
                return this.dataExtension.NamedDataExtensions;
            }
        }

        /// <summary>
        /// Add a CutSetType item
        /// This is a convience method.
        /// </summary>
        /// <returns>
        /// async Task
        /// </returns>
        public Task<bool> AddTemperatureCutItemType()
        {
            // Requests a cut item with no graphic values; the item itself arrives later through a
            // new-items message.
            return this.CreateObject("CutSetTypeTemperature", null, null, null, null);
        }

        /// <summary>
        /// This is a convenience method.
        /// </summary>
        public Task<bool> AddDefaultCutSetTypeTemperature()
        {
            // Same request as above but flagged so the server replaces the current cuts with its
            // defaults.
            return this.CreateObject("CutSetTypeTemperature", null, null, null,
                SetDefaultCutsPayload);
        }


        /// <summary>
        /// A null or empty string yields an empty table rather than null, so readers of
        /// ComponentNamesAggregateData can rely on a non-null value for that case; malformed JSON
        /// throws from the deserializer.
        /// </summary>
        private void SetupCutSetComponentNamesData()
        {
            this.ComponentNamesAggregateData = string.IsNullOrEmpty(this.ComponentNamesJsonString)
                ? new TableAggregateData()
                : JsonConvert.DeserializeObject<TableAggregateData>(this.ComponentNamesJsonString);
        }


        /// <summary>
        /// Overrides the create object call to allow us to insure serverside defaults.
        /// </summary>
        public new async Task<bool> CreateObject(string objType, string modelType,
            IReadOnlyDictionary<string, double> graphicDoubles,
            IReadOnlyDictionary<string, string> graphicStrings,
            IReadOnlyDictionary<string, bool> graphicBooleans)
        {
            // Without a client data model no request is sent and the method reports false.
            if (ServerFactory.ClientDataModel != null)
            {
                var work = this.GenerateUowForCreate(objType, modelType, graphicDoubles, graphicStrings, graphicBooleans, null);
                // A null unit of work means nothing could be built, which is reported as false
                // rather than an error.
                if (work != null)
                {
                    await ServerFactory.ClientDataAccess.UpdateUnitOfWork(work);
                    // True means the request was sent, not that the item exists yet; it appears
                    // once the server replies with a new item.
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Processes the unit of work.
        /// </summary> 
        /// <param name="work">
        /// The unit of work message.
        /// </param>
        public override void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            base.ProcessUnitOfWork(work);
        }

        /// <summary>
        /// Processes the dirty boolean items in the message for this CutSetType
        /// </summary> 
        /// <param name="itemMsg">
        /// The itemMsg object for this CutSetType.
        /// </param>
        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgBooleans(itemMsg);

            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        /// <summary>
        /// Processes the Items in the incoming Unit of Work Message
        /// </summary>
        /// <param name="items">
        /// The array of items to be processed.
        /// </param>
        public override void ProcessUnitOfWorkNewItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkNewItems(items);


            // Only the first item is checked for the flag, and items must not be empty or this
            // indexing throws.
            if (items[0].Bools != null)
            {
                if (items[0].Bools.ContainsKey("SetDefaultCuts"))
                {
                    // Clearing before the loop below lets the default cuts replace, not append to,
                    // the existing ones.
                    this.TemperatureCutItems.Clear();
                }
            }

            foreach (var item in items)
            {
                switch (item.ItemType)
                {
                    case "GraphicalObject":
                        // An unnamed graphical object gets a fixed name before being constructed
                        // or looked up.
                        item.Name = item.Name ?? "MyCanvas";
                        var go = this.GetGraphicalObject(item.ObjectId);
                        // Reuses an existing graphical object with the same id so repeated
                        // messages update it instead of duplicating it.
                        if (go == null)
                        {
                            go = new GraphicalObject(this, item);
                            this.GraphicalObjects.Add(go);
                        }

                        go.ProcessDirtyItemMsg(item);
                        break;
                    case "CutSetTypeTemperature":
                        // A cut item already listed under the same id (a clean reload) is not
                        // added again.
                        if (this.TemperatureCutItems.GetSimObject(item.ObjectId) == null)
                        {
                            this.AddNewTemperatureCutItemType(item);
                        }
                        break;
                }
            }
        }

        private void AddNewTemperatureCutItemType(ItemMsg item)
        {
            var cutSetTypeTemperature = new CutSetTypeTemperature(this, item, "CutSetTypeTemperature");
            // Ints are applied before doubles, and strings and booleans are not applied for new
            // cut items.
            cutSetTypeTemperature.ProcessDirtyItemMsgInts(item);
            cutSetTypeTemperature.ProcessDirtyItemMsgDoubles(item);
            this.TemperatureCutItems.Add(cutSetTypeTemperature);

        }

        /// <summary>
        /// Processes the Items in the incoming Unit of Work Message
        /// </summary>
        /// <param name="items">
        /// The array of items to be processed.
        /// </param>
        public override void ProcessUnitOfWorkCleanItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkCleanItems(items);
            // Clean items are handled as new items, so the default-cut flag and the duplicate
            // rules above apply to them too.
            this.ProcessUnitOfWorkNewItems(items);
        }


        /// <summary>
        /// Processes the dirty int items in the message for this CutSetType
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this CutSetType.
        /// </param>
        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            int temperatureCutTypeValue;

            // Unknown enum values are ignored so an out-of-range int from the server leaves the
            // current cut type unchanged; a null Ints dictionary throws.
            if (itemMsg.Ints.TryGetValue("TemperatureCutType", out temperatureCutTypeValue) &&
                System.Enum.IsDefined(typeof(TemperatureCutTypes), temperatureCutTypeValue))
            {
                this.TemperatureCutType = (TemperatureCutTypes) temperatureCutTypeValue;
            }
        }

        /// <summary>
        /// Processes the dirty double items in the message for this CutSetType
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this CutSetType.
        /// </param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgDoubles(itemMsg);

            Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }

        /// <summary>
        /// Processes the dirty string items in the message for this CutSetType
        /// </summary>
        /// <param name="itemMsg">
        /// The itemMsg object for this CutSetType.
        /// </param>
        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);

            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        /// <summary>
        /// Processes the Items in the incoming Unit of Work Message
        /// </summary>
        /// <param name="items">
        /// The array of items to be processed.
        /// </param>
        public override void ProcessUnitOfWorkRemovedItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkRemovedItems(items);


            foreach (var item in items)
            {
                switch (item.ItemType)
                {
                    case "CutSetTypeTemperature":
                        this.TemperatureCutItems.ProcessRemovedItems(item);
                        break;
                }
            }
        }

        /// <summary>
        /// Processes the Items in the incoming Unit of Work Message
        /// </summary>
        /// <param name="items">
        /// The array of items to be processed.
        /// </param>
        public override void ProcessUnitOfWorkDirtyItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkDirtyItems(items);

            foreach (var item in items)
            {
                switch (item.ItemType)
                {
                    // Dirty messages for this object update only doubles and strings; ints and
                    // booleans are not reapplied here.
                    case "CutSetType":
                        this.ProcessDirtyItemMsgDoubles(item);
                        this.ProcessDirtyItemMsgStrings(item);
                        break;
                    case "CutSetTypeTemperature":
                        // Dirty cut items are routed to the collection, which locates the matching
                        // item.
                        this.TemperatureCutItems.ProcessUnitOfWorkDirtyItems(item);
                        break;
                }
            }
        }

        public void AddExtension<T>(T dataExtension)
            where T : class
        {
            this.dataExtension.AddExtension(dataExtension);
        }

        public T GetExtension<T>()
            where T : class
        {
            return this.dataExtension.GetExtension<T>();
        }
    }
}
