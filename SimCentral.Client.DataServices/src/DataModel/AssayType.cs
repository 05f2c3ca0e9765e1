/*
 * Client-side model of an assay fluid component, kept in step with the server through unit-of-work
 * messages. The ProcessUnitOfWork* overrides take server batches: new and clean items build
 * graphical objects and three kinds of distillation rows into collections, dirty items update this
 * object or an existing row, and removed items are dropped from the row collections. This object's
 * own values come from the message's bool, string and double dictionaries through a shared
 * Marshaler that fills [MarshalKey] properties, while three enum values are read from the ints by
 * hand. Outgoing requests (adding a row, pasting records, sorting a list) are built as
 * unit-of-work messages and sent through ServerFactory.ClientDataAccess. Preview table and plot
 * JSON strings are parsed into object form as soon as their text changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// Setters go through SetProperty, whose return value several setters below use as a changed
    /// flag, so follow-up work runs only when the stored value really differs. IDataExtension is
    /// met by forwarding to a private DataExtension store.
    /// </summary>
    public class AssayType : FluidComponentBase, IAssayType, IDataExtension
    {
        private bool isError;
        private LightEndsBasisTypes lightEndsBasisTypes;
        private DistillationBasisTypes distillationBasisTypes;
        /// <summary>
        /// Backing store for LightEndsFractionType; it holds the string received under that key.
        /// </summary>
        private string lightEndsAmount;
        private double lightEndsAmountPercentValue;

        /// <summary>
        /// Holds extensions added through AddExtension; callers read them through the read-only
        /// DataExtensions and NamedDataExtensions views.
        /// </summary>
        private readonly DataExtension dataExtension = new DataExtension();

        /// <summary>
        /// The three row lists are filled only by ProcessUnitOfWorkNewItems, updated through their
        /// own ProcessUnitOfWorkDirtyItems and emptied through ProcessRemovedItems, each routed by
        /// the message's ItemType.
        /// </summary>
        public SimObjectCollection<DistillationTemperature> DistillationTemperatures { get; } = new SimObjectCollection<DistillationTemperature>();
        public SimObjectCollection<DistillationGravity> DistillationGravities { get; } = new SimObjectCollection<DistillationGravity>();
        public SimObjectCollection<DistillationMolecularWeight> DistillationMolecularWeights { get; } = new SimObjectCollection<DistillationMolecularWeight>();

        private double distillationPressure;
        private string distillationPressureUOM;
        private string distillationTemperatureUOM;
        private string distillationGravityUOM;
        private string distillationType;
        /// <summary>
        /// Starts as "Distillation" and keeps that value until a server string under the
        /// DistillationOption key replaces it.
        /// </summary>
        private string distillationOption = "Distillation";
        /// <summary>
        /// Nullable, so these averages can be unset, unlike the maximum values below, which read 0
        /// until the server sends them.
        /// </summary>
        private double? gravityAverageValue;
        private double? molecularWeightAverageValue;
        private bool hasDistillationError;
        private bool hasGravityError;
        private bool hasMolecularWeightError;
        private string molecularWeightError;
        private string gravityError;
        private string distillationError;
        private DistillationGravityOptions gravityOptions;
        private double maximumTemperatureValue;
        private double maximumGravityValue;
        private double maximumMolecularWeightValue;
        private bool hasDistillationSectionError;
        private string gravityWarning;
        private bool hasGravityWarning;
        private string assayPreviewTableJsonString;
        private TableAggregateData assayPreviewTableAggregateData;

        /// <summary>
        /// One instance shared by every AssayType; built from typeof(AssayType), it lets the
        /// ProcessDirtyItemMsg* overrides copy message values onto the properties marked
        /// [MarshalKey].
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(AssayType));

        /// <summary>
        /// The four plot-series flags start true and carry no [MarshalKey], so server messages
        /// never set them; only callers change them.
        /// </summary>
        private bool canShowInputDataSeries = true;
        private bool canShowSimulatedAssaySeries = true;
        private bool canShowComponentCutsSeries = true;
        private bool canShowIncludeLightEndsSeries = true;
        private string assayPreviewPlotJsonString;
        private JObject assayPreviewPlotData;
        private string previewError;
        private bool hasPreviewError;
        private bool isCutSetTypeMissing;
        private bool hasProcessingError;
        private string assayProcessingError;
        /// <summary>
        /// Raw value received under the "CutSetTypeStr" key; CutSetTypeStr exposes it after
        /// conversion by FluidTypeMethodDataHelper.
        /// </summary>
        private string cutSetTypeStrRaw;

        /// <summary>
        /// Passes "AssayType" as the type name to the base and turns on the sections an assay
        /// needs.
        /// </summary>
        public AssayType(ISimObject owner, string name) : base(owner, name, "AssayType")
        {
            SetVisibilityForRequiredSections();
        }

        /// <summary>
        /// Built from a server ItemMsg; turns on the same sections as the named constructor.
        /// </summary>
        public AssayType(ISimObject owner, ItemMsg item) : base(owner, "AssayType", item)
        {
            SetVisibilityForRequiredSections();
        }

        [MarshalKey]
        public bool IsError
        {
            get
            {
                return isError;
            }
            set
            {
                SetProperty(ref isError, value);
            }
        }

        /// <summary>
        /// Carries no [MarshalKey]; it is set only from the "LightEndsBasisTypes" int in
        /// ProcessDirtyItemMsgInts.
        /// </summary>
        public LightEndsBasisTypes LightEndsBasisTypes
        {
            get
            {
                return lightEndsBasisTypes;
            }
            set
            {
                SetProperty(ref lightEndsBasisTypes, value);
            }
        }

        [MarshalKey]
        public string LightEndsFractionType
        {
            get
            {
                return lightEndsAmount;
            }
            set
            {
                SetProperty(ref lightEndsAmount, value);
            }
        }

        [MarshalKey]
        public double LightEndsPercentInAssayValue
        {
            get
            {
                return lightEndsAmountPercentValue;
            }
            set
            {
                SetProperty(ref lightEndsAmountPercentValue, value);
            }
        }

        public override string UserFriendlyName => "Assay Type";

        public IReadOnlyDictionary<Type, object> DataExtensions => dataExtension.DataExtensions;

        public IReadOnlyDictionary<string, object> NamedDataExtensions => dataExtension.NamedDataExtensions;

        /// <summary>
        /// Returns false without sending anything when no ClientDataModel exists or
        /// GenerateUowForCreate yields null. Otherwise it awaits the server update and returns
        /// true; an update that fails surfaces as the task's exception, not as false. The created
        /// item itself arrives later through the new-items path.
        /// </summary>
        public async Task<bool> CreateObject(string objType, string modelType, IReadOnlyDictionary<string, double> graphicDoubles, IReadOnlyDictionary<string, string> graphicStrings, IReadOnlyDictionary<string, bool> graphicBooleans)
        {
            if (ServerFactory.ClientDataModel != null)
            {
                var uow = GenerateUowForCreate(objType, modelType, graphicDoubles, graphicStrings, graphicBooleans);
                if (uow != null)
                {
                    await ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
                    return true;
                }
            }
            return false;
        }

        public override void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            base.ProcessUnitOfWork(work);
        }

        /// <summary>
        /// When we get new items (inserted), we need to add them to our collections
        /// </summary>
        /// <param name="items">New child items</param>
        public override void ProcessUnitOfWorkNewItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkNewItems(items);
            // Item types not named in the switch are ignored here, after the base has had them.
            foreach (var item in items)
            {
                switch (item.ItemType)
                {
                    case "GraphicalObject":
                        // A graphical object arriving without a name is given "MyCanvas"; this
                        // writes into the incoming message itself, before the lookup and before
                        // the message is applied.
                        if (item.Name == null)
                            item.Name = "MyCanvas";
                        var graphicalObject = GetGraphicalObject(item.ObjectId);
                        // Graphical objects are reused by object id. Distillation rows below are
                        // built only for an id not already listed, so an item delivered twice (a
                        // clean reload) gives no duplicate row.
                        if (graphicalObject == null)
                        {
                            graphicalObject = new GraphicalObject(this, item);
                            GraphicalObjects.Add(graphicalObject);
                        }
                        // Runs for a found object as well as a new one, so a repeated id refreshes
                        // the existing object's values.
                        graphicalObject.ProcessDirtyItemMsg(item);
                        break;
                    case "DistillationTemperature":
                        if (DistillationTemperatures.GetSimObject(item.ObjectId) != null)
                            break;
                        // Each row is filled with doubles first, then ints, booleans and strings,
                        // and is added to its collection only after all of them are applied.
                        var distillationTemperature = new DistillationTemperature(this, item);
                        distillationTemperature.ProcessDirtyItemMsgDoubles(item);
                        ProcessDirtyItemMessages(item, distillationTemperature);
                        DistillationTemperatures.Add(distillationTemperature);
                        break;
                    case "DistillationGravity":
                        if (DistillationGravities.GetSimObject(item.ObjectId) != null)
                            break;
                        var distillationGravity = new DistillationGravity(this, item);
                        distillationGravity.ProcessDirtyItemMsgDoubles(item);
                        ProcessDirtyItemMessages(item, distillationGravity);
                        DistillationGravities.Add(distillationGravity);
                        break;
                    case "DistillationMolecularWeight":
                        if (DistillationMolecularWeights.GetSimObject(item.ObjectId) != null)
                            break;
                        var distillationMolecularWeight = new DistillationMolecularWeight(this, item);
                        distillationMolecularWeight.ProcessDirtyItemMsgDoubles(item);
                        ProcessDirtyItemMessages(item, distillationMolecularWeight);
                        DistillationMolecularWeights.Add(distillationMolecularWeight);
                        break;
                }
            }
        }

        /// <summary>
        /// Shared by all three row kinds, each passed as Distillation; despite the parameter name
        /// it serves gravity and molecular weight rows too. Doubles are applied by the caller
        /// before this.
        /// </summary>
        private static void ProcessDirtyItemMessages(ItemMsg item, Distillation distillationTemperature)
        {
            distillationTemperature.ProcessDirtyItemMsgInts(item);
            distillationTemperature.ProcessDirtyItemMsgBooleans(item);
            distillationTemperature.ProcessDirtyItemMsgStrings(item);
        }

        /// <summary>
        /// This is called when we get an updated item from the server.
        /// It makes sense that the array is called dirty items because dirty implies that the item has changed.
        /// </summary>
        /// <param name="items">List of dirty items from the server</param>
        public override void ProcessUnitOfWorkDirtyItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkDirtyItems(items);
            foreach (var item in items)
            {
                // Every "AssayType" item in the batch is applied to this object; no object id
                // check is made here, so the batch is expected to carry only this assay's own
                // item.
                switch (item.ItemType)
                {
                    // Booleans, strings, doubles and ints are applied here. The ints carry the
                    // basis types and gravity option, applied through ProcessDirtyItemMsgInts.
                    case "AssayType":
                        ProcessDirtyItemMsgBooleans(item);
                        ProcessDirtyItemMsgInts(item);
                        ProcessDirtyItemMsgStrings(item);
                        ProcessDirtyItemMsgDoubles(item);
                        break;
                    case "DistillationTemperature":
                        // The collection matches the row by its item; afterwards a change notice
                        // is raised for the whole collection property, not just the row.
                        DistillationTemperatures.ProcessUnitOfWorkDirtyItems(item);
                        OnPropertyChanged(nameof(DistillationTemperatures));
                        break;
                    case "DistillationGravity":
                        DistillationGravities.ProcessUnitOfWorkDirtyItems(item);
                        OnPropertyChanged(nameof(DistillationGravities));
                        break;
                    case "DistillationMolecularWeight":
                        DistillationMolecularWeights.ProcessUnitOfWorkDirtyItems(item);
                        OnPropertyChanged(nameof(DistillationMolecularWeights));
                        break;
                }
            }
        }

        /// <summary>
        /// Removed child items.
        /// </summary>
        /// <param name="items"></param>
        public override void ProcessUnitOfWorkRemovedItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkRemovedItems(items);
            foreach (var item in items)
            {
                // Graphical objects and this object's own item are left to the base; only the
                // three row kinds are removed here.
                switch (item.ItemType)
                {
                    case "DistillationTemperature":
                        DistillationTemperatures.ProcessRemovedItems(item);
                        break;
                    case "DistillationGravity":
                        DistillationGravities.ProcessRemovedItems(item);
                        break;
                    case "DistillationMolecularWeight":
                        DistillationMolecularWeights.ProcessRemovedItems(item);
                        break;
                }
            }
        }

        /// <summary>
        /// Process Clean Items, handled the same way as new items
        /// </summary>
        /// <param name="items"></param>
        public override void ProcessUnitOfWorkCleanItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkCleanItems(items);
            // Clean items go through the same path as new items, so they create rows in the same
            // way; a row already listed under the same id is kept.
            ProcessUnitOfWorkNewItems(items);
        }

        /// <summary>
        /// Fills bool properties such as IsError, the error and warning flags and
        /// IsCutSetTypeMissing, after the base has processed the same message.
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgBooleans(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }
        
        /// <summary>
        /// Process the int values
        /// </summary>
        /// <param name="itemMsg"></param>
        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            // Each enum is set only when its key is present and the int names a defined member;
            // otherwise the current value stays. For example, an int of 99 that no
            // DistillationBasisTypes member carries leaves DistillationBasisTypes as it was. A key
            // missing from the message is skipped the same way.
            base.ProcessDirtyItemMsgInts(itemMsg);

            if (itemMsg.Ints.TryGetValue("LightEndsBasisTypes", out var lightEndsBasisValue)
                && System.Enum.IsDefined(typeof(LightEndsBasisTypes), lightEndsBasisValue))
                LightEndsBasisTypes = (LightEndsBasisTypes)lightEndsBasisValue;

            if (itemMsg.Ints.TryGetValue("DistillationBasisTypes", out var distillationBasisValues)
                && System.Enum.IsDefined(typeof(DistillationBasisTypes), distillationBasisValues))
                DistillationBasisTypes = (DistillationBasisTypes)distillationBasisValues;

            if (itemMsg.Ints.TryGetValue("GravityOptions", out var gravityOptionsValues)
                && System.Enum.IsDefined(typeof(DistillationGravityOptions), gravityOptionsValues))
                GravityOptions = (DistillationGravityOptions)gravityOptionsValues;
        }
        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            // Setting string properties here can trigger more work: a changed
            // AssayPreviewTableJsonString or AssayPreviewPlotDataJsonString is parsed at once, a
            // changed CutSetTypeStrRaw notifies CutSetTypeStr, and a changed PreviewError
            // recomputes HasPreviewError.
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        /// <summary>
        /// Process the double values
        /// </summary>
        /// <param name="itemMsg">Dirty item message from the server</param>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgDoubles(itemMsg);
            // Fills the pressure, light-ends percent, the maximum values and the nullable
            // averages.
            Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }

        /// <summary>
        /// Sends the given strings as one item on this object through PasteRecords rather than
        /// UpdateUnitOfWork. Returns false only when no ClientDataModel exists; a failing send
        /// comes back as the task's exception.
        /// </summary>
        public async Task<bool> PasteRecords(Dictionary<string, string> stringMsg)
        {
            if (ServerFactory.ClientDataModel != null)
            {
                var item = UowUtilities.CreateItemMsgWithStrings(this, stringMsg);
                var uow = CreateUow(new[] {item});
                await ServerFactory.ClientDataAccess.PasteRecords(uow);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks the server to sort one row list by sending a dirty item for this object with a
        /// single sort flag set. Unlike CreateObject and PasteRecords it does not check
        /// ClientDataModel. An itemType outside the three known names leaves Bools as CreateItemMsg
        /// built it.
        /// </summary>
        public Task SortDistillationItems(string itemType)
        {
            var uowMsg = SimObject.CreateUowMsg(this);

            var itemMsg = UowUtilities.CreateItemMsg(this);
            switch (itemType)
            {
                case "DistillationTemperature":
                    // The flag dictionary compares keys without regard to case.
                    itemMsg.Bools = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase)
                    { { "SortDistillationTemperatures", true } };
                    break;
                case "DistillationGravity":
                    itemMsg.Bools = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase)
                    { { "SortDistillationGravities", true } };
                    break;
                case "DistillationMolecularWeight":
                    itemMsg.Bools = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase)
                    { { "SortDistillationMolecularWeights", true } };
                    break;
            }

            // Strings and doubles go out empty, so the message carries no other string or double
            // values next to the sort flag.
            itemMsg.Strings = new Dictionary<string, string>();
            itemMsg.Doubles = new Dictionary<string, double>();

            uowMsg.DirtyItems = new[] { itemMsg };
            return ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
        }

        /// <summary>
        /// Both flags belong to the base class; they are set from both constructors, so an assay
        /// starts with the component and user-added thermo field sections visible.
        /// </summary>
        private void SetVisibilityForRequiredSections()
        {
            componentVisibility = true;
            userAddedThermoFieldVisibility = true;
        }

        public void AddExtension<T>(T dataExtension) where T : class
        {
            // The this. prefix is needed because the parameter shares the field's name; without it
            // the call would go to the argument itself.
            this.dataExtension.AddExtension(dataExtension);
        }

        public T GetExtension<T>() where T : class
        {
            return dataExtension.GetExtension<T>();
        }

        [MarshalKey]
        public double DistillationPressure
        {
            get {return distillationPressure;}
            set {SetProperty(ref distillationPressure, value);}
        }
        [MarshalKey]
        public string DistillationPressureUom
        {
            get {return distillationPressureUOM;}
            set {SetProperty(ref distillationPressureUOM, value);}
        }

        [MarshalKey]
        public string DistillationTemperatureUom
        {
            get { return distillationTemperatureUOM;}
            set {SetProperty(ref distillationTemperatureUOM, value);}
        }

        [MarshalKey]
        public string DistillationGravityUom
        {
            get {return distillationGravityUOM;}
            set {SetProperty(ref distillationGravityUOM, value);}
        }

        [MarshalKey]
        public string DistillationType
        {
            get {return distillationType;}
            set
            {
                SetProperty(ref distillationType, value);
            }
        }

        [MarshalKey]
        public string DistillationOption
        {
            get { return distillationOption; }
            set { SetProperty(ref distillationOption, value); }
        }

        /// <summary>
        /// Also marked [MarshalKey], but in this class it is set from the ints by hand in
        /// ProcessDirtyItemMsgInts, after a range check.
        /// </summary>
        [MarshalKey]
        public DistillationBasisTypes DistillationBasisTypes
        {
            get {return distillationBasisTypes;}
            set {SetProperty(ref distillationBasisTypes, value);}
        }

        /// <summary>
        /// Read by GetGravityValue: WatsonK turns off the conversion to API gravity.
        /// </summary>
        [MarshalKey]
        public DistillationGravityOptions GravityOptions
        {
            get { return gravityOptions; }
            set { SetProperty(ref gravityOptions, value); }
        }

        [MarshalKey]
        public double? GravityAverageValue
        {
            get { return gravityAverageValue; }
            set { SetProperty(ref gravityAverageValue, value); }
        }

        [MarshalKey]
        public double? MolecularWeightAverageValue
        {
            get { return molecularWeightAverageValue; }
            set { SetProperty(ref molecularWeightAverageValue, value); }
        }

        [MarshalKey]
        public bool HasDistillationError
        {
            get
            {
                return hasDistillationError;
            }
            set
            {
                SetProperty(ref hasDistillationError, value);
            }
        }

        [MarshalKey]
        public bool HasDistillationSectionError
        {
            get
            {
                return hasDistillationSectionError;
            }
            set
            {
                SetProperty(ref hasDistillationSectionError, value);
            }
        }

        [MarshalKey]
        public bool HasGravityError
        {
            get
            {
                return hasGravityError;
            }
            set
            {
                SetProperty(ref hasGravityError, value);
            }
        }

        [MarshalKey]
        public bool HasMolecularWeightError
        {
            get
            {
                return hasMolecularWeightError;
            }
            set
            {
                SetProperty(ref hasMolecularWeightError, value);
            }
        }

        [MarshalKey]
        public string MolecularWeightError
        {
            get
            {
                return molecularWeightError;
            }
            set
            {
                SetProperty(ref molecularWeightError, value);
            }
        }

        [MarshalKey]
        public string GravityError
        {
            get
            {
                return gravityError;
            }
            set
            {
                SetProperty(ref gravityError, value);
            }
        }

        [MarshalKey]
        public string GravityWarning
        {
            get
            {
                return gravityWarning;
            }
            set
            {
                SetProperty(ref gravityWarning, value);
            }
        }

        [MarshalKey]
        public bool HasGravityWarning
        {
            get
            {
                return hasGravityWarning;
            }
            set
            {
                SetProperty(ref hasGravityWarning, value);
            }
        }

        [MarshalKey]
        public string DistillationError
        {
            get
            {
                return distillationError;
            }
            set
            {
                SetProperty(ref distillationError, value);
            }
        }

        [MarshalKey]
        public double MaximumTemperatureValue
        {
            get
            {
                return maximumTemperatureValue;
            }
            set
            {
                SetProperty(ref maximumTemperatureValue, value);
            }
        }

        [MarshalKey]
        public double MaximumGravityValue
        {
            get
            {
                return maximumGravityValue;
            }
            set
            {
                SetProperty(ref maximumGravityValue, value);
            }
        }

        [MarshalKey]
        public double MaximumMolecularWeightValue
        {
            get
            {
                return maximumMolecularWeightValue;
            }
            set
            {
                SetProperty(ref maximumMolecularWeightValue, value);
            }
        }

        /// <summary>
        /// Each Add method asks the server to create a row with no graphic values. In this class a
        /// row enters its collection only through ProcessUnitOfWorkNewItems, never here.
        /// </summary>
        public Task<bool> AddDistillationTemperature()
        {
            return CreateObject("DistillationTemperature", null, null, null, null);
        }

        public Task<bool> AddDistillationGravity()
        {
            return CreateObject("DistillationGravity", null, null, null, null);
        }

        public Task<bool> AddDistillationMolecularWeight()
        {
            return CreateObject("DistillationMolecularWeight", null, null, null, null);
        }

        /// <summary>
        /// Null and NaN both give null. A real value is converted from specific gravity to API
        /// gravity only when GravityOptions is not WatsonK and DistillationGravityUom is not
        /// "Specific Gravity" in any letter case; otherwise it comes back unchanged. For example,
        /// 0.85 with unit "specific gravity" returns 0.85, while 0.85 with any other unit and a
        /// non-WatsonK option goes through ConvertFromSpecificGravityToApiGravity.
        /// </summary>
        public double? GetGravityValue(double? gravity)
        {
            var gravityValue = gravity == null || (gravity != null && double.IsNaN(gravity.GetValueOrDefault())) ?
                (double?)null : gravity;
            if (gravityValue != null)
            {
                if (!GravityOptions.Equals(DistillationGravityOptions.WatsonK) && !DistillationGravityUom.Equals("Specific Gravity", StringComparison.OrdinalIgnoreCase))
                {
                    return this.UomConverter().ConvertFromSpecificGravityToApiGravity(gravityValue.Value);
                }
            }
            else
            {
                return gravityValue;
            }

            return gravityValue;
        }

        /// <summary>
        /// Recomputed on every read from the raw value; it has no backing field of its own.
        /// </summary>
        public string CutSetTypeStr => FluidTypeMethodDataHelper.GetSimObjectTypeStr(cutSetTypeStrRaw);
        
        /// <summary>
        /// Marshaled under the key "CutSetTypeStr", so the server value lands in this raw property
        /// and not in the converted property of that name.
        /// </summary>
        [MarshalKey("CutSetTypeStr")]
        public string CutSetTypeStrRaw
        {
            get
            {
                return cutSetTypeStrRaw;
            }
            set
            {
                // Only a real change notifies CutSetTypeStr, since its getter depends on this
                // value.
                if (SetProperty(ref cutSetTypeStrRaw, value))
                {
                    OnPropertyChanged(nameof(CutSetTypeStr));
                }
            }
        }

        [MarshalKey]
        public bool IsCutSetTypeMissing
        {
            get
            {
                return isCutSetTypeMissing;
            }
            set
            {
                SetProperty(ref isCutSetTypeMissing, value);
            }
        }

        [MarshalKey]
        public bool HasProcessingError
        {
            get
            {
                return hasProcessingError;
            }

            set
            {
                SetProperty(ref hasProcessingError, value);
            }
        }

        [MarshalKey]
        public string AssayProcessingError
        {
            get
            {
                return assayProcessingError;
            }
            set
            {
                SetProperty(ref assayProcessingError, value);
            }
        }

        /// <summary>
        /// A changed value is parsed at once into AssayPreviewTableAggregateData; setting the same
        /// text again skips the parse.
        /// </summary>
        [MarshalKey]
        public string AssayPreviewTableJsonString
        {
            get
            {
                return assayPreviewTableJsonString;
            }
            set
            {
                if (SetProperty(ref assayPreviewTableJsonString, value))
                {
                    SetupAssayPreviewTableData();
                }
            }
        }

        public TableAggregateData AssayPreviewTableAggregateData
        {
            get
            {
                return assayPreviewTableAggregateData;
            }
            set
            {
                SetProperty(ref assayPreviewTableAggregateData, value);
            }
        }

        /// <summary>
        /// Marshaled under its own name, AssayPreviewPlotDataJsonString; a changed value is parsed
        /// at once into AssayPreviewPlotData.
        /// </summary>
        [MarshalKey]
        public string AssayPreviewPlotDataJsonString
        {
            get
            {
                return assayPreviewPlotJsonString;
            }
            set
            {
                if (SetProperty(ref assayPreviewPlotJsonString, value))
                {
                    SetupAssayPreviewPlotData();
                }
            }
        }

        public JObject AssayPreviewPlotData
        {
            get
            {
                return assayPreviewPlotData;
            }
            set
            {
                SetProperty(ref assayPreviewPlotData, value);
            }
        }

        public bool CanShowInputDataSeries
        {
            get
            {
                return canShowInputDataSeries;
            }
            set
            {
                SetProperty(ref canShowInputDataSeries, value);
            }
        }

        public bool CanShowSimulatedAssaySeries
        {
            get
            {
                return canShowSimulatedAssaySeries;
            }
            set
            {
                SetProperty(ref canShowSimulatedAssaySeries, value);
            }
        }

        public bool CanShowComponentCutsSeries
        {
            get
            {
                return canShowComponentCutsSeries;
            }
            set
            {
                SetProperty(ref canShowComponentCutsSeries, value);
            }
        }

        public bool CanShowIncludeLightEndsSeries
        {
            get
            {
                return canShowIncludeLightEndsSeries;
            }
            set
            {
                SetProperty(ref canShowIncludeLightEndsSeries, value);
            }
        }

        /// <summary>
        /// Only a real change of text updates the stored flag: non-empty text turns it on, and null
        /// or empty text turns it off.
        /// </summary>
        [MarshalKey]
        public string PreviewError
        {
            get
            {
                return previewError;
            }
            set
            {
                if (SetProperty(ref previewError, value))
                {
                    HasPreviewError = !string.IsNullOrEmpty(value);
                }
            }
        }

        /// <summary>
        /// Reads true while IsCutSetTypeMissing is set, whatever the stored flag holds; setting
        /// false does not make it read false in that case.
        /// </summary>
        public bool HasPreviewError
        {
            get
            {
                return hasPreviewError || IsCutSetTypeMissing;
            }
            set
            {
                SetProperty(ref hasPreviewError, value);
            }
        }

        /// <summary>
        /// Null or empty text gives an empty TableAggregateData rather than null; otherwise the
        /// JSON is deserialized, and malformed text throws out of the string setter that called
        /// this.
        /// </summary>
        private void SetupAssayPreviewTableData()
        {
            AssayPreviewTableAggregateData = string.IsNullOrEmpty(AssayPreviewTableJsonString) ?
                new TableAggregateData() : JsonConvert.DeserializeObject<TableAggregateData>(AssayPreviewTableJsonString);
        }

        /// <summary>
        /// Unlike the table, empty text clears the plot data to null; JObject.Parse throws on text
        /// that is not a JSON object.
        /// </summary>
        private void SetupAssayPreviewPlotData()
        {
            AssayPreviewPlotData = string.IsNullOrEmpty(assayPreviewPlotJsonString)
                ? null
                : JObject.Parse(assayPreviewPlotJsonString);
        }
    }
}
