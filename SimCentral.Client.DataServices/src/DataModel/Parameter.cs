/*
 * Keeps a client copy of one server parameter and sends the user's edits back. Data comes in by
 * three routes: dirty item messages, whose bools, doubles, ints and strings the shared marshaler
 * copies into the [MarshalKey] properties; browse entities through ProcessEntity; and runtime
 * values through ProcessIDataUpdate, which set Value or one element's value. Outgoing edits go
 * through UpdateValueOnServer or UpdateStringsOnServer under keys such as "Value", "Value[name]",
 * "DisplayUnits" and "ServerParameterType". Properties with a Server prefix are filled from the
 * server, while their Gui counterparts are not marshaled and are set only by the client.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using DataMarshaling;
    using Helpers;
    using Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// A parameter of a model: its values come from the model's items and browse entities
    /// (the keyed properties) and from the runtime values (its value); the user's changes go to
    /// the server as values of the parameter's item ("Value", "Value[element]",
    /// "DisplayUnits").
    /// </summary>
    public class Parameter : SimObject, IInternalParameter
    {
        /// <summary>
        /// One marshaler built for the Parameter type is shared by every instance; each message and
        /// entity is unmarshaled through it.
        /// </summary>
        private static readonly Marshaler ParameterMarshaler = new Marshaler(typeof(Parameter));

        /// <summary>
        /// Readonly, so ErrorList hands out this same collection for the life of the parameter.
        /// </summary>
        private readonly IErrorInfoCollection errorList = new ErrorInfoCollection();
        private string compList;
        private bool isCompList;

        private object currentValue;
        private object defaultValue;
        private string internalUnit;
        private object serverMinValue;
        private object guiMinValue;
        private object serverDefaultMinValue;
        private object guiDefaultMinValue;
        private object serverDefaultMaxValue;
        private object guiDefaultMaxValue;
        private object serverMaxValue;
        private int arraySize;
        private string dimension;
        private string dimensionChoices;
        private string fluidLinkVariableChoices;
        /// <summary>
        /// Starts as true, so until the server reports otherwise ParameterElementGuiSetValue writes
        /// the plain "Value" key rather than an element key.
        /// </summary>
        private bool isScalar = true;
        private bool isFavorite;
        private bool isFavoriteOverridden;
        private InvariantType invariantType;
        private bool isGlobal;
        private bool isTrackingGlobal;
        private bool isTrackingGlobalOff;
        private bool connectToTopLevel;
        private object guiMaxValue;
        private string displayUnits;
        private string serverParameterType;
        private string guiParameterType;
        private BadgeColor badgeColor;
        private bool isChangeRequired;
        private bool isSetByUser;
        private bool isMinSetByUser;
        private bool isMaxSetByUser;
        private bool guiIsSetByUser;
        private bool guiIsMinSetByUser;
        private bool guiIsMaxSetByUser;
        private string serverParameterEnumValues;
        private string guiParameterEnumValues;
        private string serverParameterDataTypes;
        private bool allowUomEdit;
        private bool allowMinMaxEdit;
        private bool isParameterEnumerationType;
        private bool isParameterReadOnly;
        private string parameterBadgeTooltip;
        private bool hasError;
        private string invalidMinMaxTooltip;
        private bool isMinMaxInvalid;
        private string parameterErrorMessage;
        private IErrorInfo<ModelErrorType> secondPrecedenceErrorInfo;
        private string defaultUnit;
        private bool isUomSetByUser;
        private bool isLoading;
        private string group;
        private int sequenceId;

        /// <summary>
        /// Not marked [MarshalKey]: it is set by runtime updates and by the explicit "Value" checks
        /// in the double and string message handlers.
        /// </summary>
        public object Value { get => this.currentValue; set => this.SetProperty(ref this.currentValue, value); }

        [MarshalKey]
        public object DefaultValue { get => this.defaultValue; set => this.SetProperty(ref this.defaultValue, value); }

        [MarshalKey]
        public string InternalUnit { get => this.internalUnit; set => this.SetProperty(ref this.internalUnit, value); }

        [MarshalKey]
        public object ServerMinValue { get => this.serverMinValue; set => this.SetProperty(ref this.serverMinValue, value); }

        /// <summary>
        /// The Gui min, max and default values carry no [MarshalKey], so incoming item messages
        /// never overwrite what the client holds in them.
        /// </summary>
        public object GuiMinValue { get => this.guiMinValue; set => this.SetProperty(ref this.guiMinValue, value); }

        [MarshalKey]
        public object ServerDefaultMinValue { get => this.serverDefaultMinValue; set => this.SetProperty(ref this.serverDefaultMinValue, value); }

        public object GuiDefaultMinValue { get => this.guiDefaultMinValue; set => this.SetProperty(ref this.guiDefaultMinValue, value); }

        [MarshalKey]
        public object ServerDefaultMaxValue { get => this.serverDefaultMaxValue; set => this.SetProperty(ref this.serverDefaultMaxValue, value); }

        public object GuiDefaultMaxValue { get => this.guiDefaultMaxValue; set => this.SetProperty(ref this.guiDefaultMaxValue, value); }

        [MarshalKey]
        public object ServerMaxValue { get => this.serverMaxValue; set => this.SetProperty(ref this.serverMaxValue, value); }

        [MarshalKey]
        public int ArraySize { get => this.arraySize; set => this.SetProperty(ref this.arraySize, value); }

        [MarshalKey]
        public string Dimension { get => this.dimension; set => this.SetProperty(ref this.dimension, value); }

        [MarshalKey]
        public string DimensionChoices { get => this.dimensionChoices; set => this.SetProperty(ref this.dimensionChoices, value); }

        [MarshalKey]
        public string FluidLinkVariableChoices { get => this.fluidLinkVariableChoices; set => this.SetProperty(ref this.fluidLinkVariableChoices, value); }

        [MarshalKey]
        public bool IsScalar { get => this.isScalar; set => this.SetProperty(ref this.isScalar, value); }

        [MarshalKey]
        public bool IsFavorite { get => this.isFavorite; set => this.SetProperty(ref this.isFavorite, value); }

        [MarshalKey]
        public bool IsFavoriteOverridden { get => this.isFavoriteOverridden; set => this.SetProperty(ref this.isFavoriteOverridden, value); }

        public InvariantType InvariantType { get => this.invariantType; set => this.SetProperty(ref this.invariantType, value); }

        [MarshalKey]
        public bool IsGlobal { get => this.isGlobal; set => this.SetProperty(ref this.isGlobal, value); }

        [MarshalKey]
        public bool IsTrackingGlobal { get => this.isTrackingGlobal; set => this.SetProperty(ref this.isTrackingGlobal, value); }

        [MarshalKey]
        public bool IsTrackingGlobalOff { get => this.isTrackingGlobalOff; set => this.SetProperty(ref this.isTrackingGlobalOff, value); }

        [MarshalKey]
        public bool ConnectToTopLevel { get => this.connectToTopLevel; set => this.SetProperty(ref this.connectToTopLevel, value); }

        public object GuiMaxValue { get => this.guiMaxValue; set => this.SetProperty(ref this.guiMaxValue, value); }

        [MarshalKey]
        public string DisplayUnits { get => this.displayUnits; set => this.SetProperty(ref this.displayUnits, value); }

        [MarshalKey]
        public string ServerParameterType { get => this.serverParameterType; set => this.SetProperty(ref this.serverParameterType, value); }

        /// <summary>The type the user picks; setting it sends the change (the server's type comes back as <see cref="ServerParameterType"/>).</summary>
        public string GuiParameterType
        {
            get => this.guiParameterType;
            set
            {
                // The change is sent only when SetProperty reports true; the task returned by the
                // send is not awaited here.
                if (this.SetProperty(ref this.guiParameterType, value))
                {
                    // Sent under the server's key, so the server's answer comes back through the
                    // marshaled ServerParameterType, not through this property.
                    this.UpdateValueOnServer("ServerParameterType", value);
                }
            }
        }

        public BadgeColor BadgeColor { get => this.badgeColor; set => this.SetProperty(ref this.badgeColor, value); }

        [MarshalKey]
        public bool IsChangeRequired { get => this.isChangeRequired; set => this.SetProperty(ref this.isChangeRequired, value); }

        [MarshalKey]
        public bool IsSetByUser { get => this.isSetByUser; set => this.SetProperty(ref this.isSetByUser, value); }

        [MarshalKey]
        public bool IsMinSetByUser { get => this.isMinSetByUser; set => this.SetProperty(ref this.isMinSetByUser, value); }

        [MarshalKey]
        public bool IsMaxSetByUser { get => this.isMaxSetByUser; set => this.SetProperty(ref this.isMaxSetByUser, value); }

        public bool GuiIsSetByUser { get => this.guiIsSetByUser; set => this.SetProperty(ref this.guiIsSetByUser, value); }

        public bool GuiIsMinSetByUser { get => this.guiIsMinSetByUser; set => this.SetProperty(ref this.guiIsMinSetByUser, value); }

        public bool GuiIsMaxSetByUser { get => this.guiIsMaxSetByUser; set => this.SetProperty(ref this.guiIsMaxSetByUser, value); }

        [MarshalKey]
        public string ServerParameterEnumValues { get => this.serverParameterEnumValues; set => this.SetProperty(ref this.serverParameterEnumValues, value); }

        public string GuiParameterEnumValues { get => this.guiParameterEnumValues; set => this.SetProperty(ref this.guiParameterEnumValues, value); }

        [MarshalKey]
        public string ServerParameterDataTypes { get => this.serverParameterDataTypes; set => this.SetProperty(ref this.serverParameterDataTypes, value); }

        [MarshalKey]
        public bool AllowUomEdit { get => this.allowUomEdit; set => this.SetProperty(ref this.allowUomEdit, value); }

        [MarshalKey]
        public bool AllowMinMaxEdit { get => this.allowMinMaxEdit; set => this.SetProperty(ref this.allowMinMaxEdit, value); }

        [MarshalKey]
        public bool IsParameterEnumerationType { get => this.isParameterEnumerationType; set => this.SetProperty(ref this.isParameterEnumerationType, value); }

        [MarshalKey]
        public bool IsParameterReadOnly { get => this.isParameterReadOnly; set => this.SetProperty(ref this.isParameterReadOnly, value); }

        public string ParameterBadgeTooltip { get => this.parameterBadgeTooltip; set => this.SetProperty(ref this.parameterBadgeTooltip, value); }

        public bool HasError { get => this.hasError; set => this.SetProperty(ref this.hasError, value); }

        public string InvalidMinMaxTooltip { get => this.invalidMinMaxTooltip; set => this.SetProperty(ref this.invalidMinMaxTooltip, value); }

        public bool IsMinMaxInvalid { get => this.isMinMaxInvalid; set => this.SetProperty(ref this.isMinMaxInvalid, value); }

        public string ParameterErrorMessage { get => this.parameterErrorMessage; set => this.SetProperty(ref this.parameterErrorMessage, value); }

        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo { get => this.secondPrecedenceErrorInfo; set => this.SetProperty(ref this.secondPrecedenceErrorInfo, value); }

        [MarshalKey]
        public string DefaultUnit { get => this.defaultUnit; set => this.SetProperty(ref this.defaultUnit, value); }

        [MarshalKey]
        public bool IsUomSetByUser { get => this.isUomSetByUser; set => this.SetProperty(ref this.isUomSetByUser, value); }

        public bool IsLoading { get => this.isLoading; set => this.SetProperty(ref this.isLoading, value); }

        [MarshalKey]
        public string Group { get => this.group; set => this.SetProperty(ref this.group, value); }

        [MarshalKey]
        public int SequenceId { get => this.sequenceId; set => this.SetProperty(ref this.sequenceId, value); }

        public Parameter(ISimObject owner, ItemMsg item)
            : base(owner, item.Name, "Parameter", item)
        {
        }

        public Parameter(ISimObject owner, string name)
            : base(owner, name, "Parameter")
        {
        }

        public ObservableCollection<string> Units { get; } = new ObservableCollection<string>();

        public ObservableCollection<IParameterElement> ParameterElements { get; } = new ObservableCollection<IParameterElement>();

        public IErrorInfoCollection ErrorList => this.errorList;

        [MarshalKey]
        public string CompList
        {
            get => this.compList;
            set
            {
                // IsCompList is recomputed only inside this branch, so it stays in step with
                // CompList whenever SetProperty reports a change.
                if (this.SetProperty(ref this.compList, value))
                {
                    this.IsCompList = !string.IsNullOrEmpty(value);
                }
            }
        }

        public bool IsCompList { get => this.isCompList; private set => this.SetProperty(ref this.isCompList, value); }

        /// <summary>
        /// Builds a new list on every read by splitting on commas without trimming, so "A,B" gives
        /// "A" and "B", while "A, B" gives "A" and " B"; null or empty gives an empty list.
        /// </summary>
        public List<string> GetComponents =>
            string.IsNullOrEmpty(this.CompList) ? new List<string>() : this.CompList.Split(',').ToList();

        /// <summary>
        /// A parameter's name can be edited only where its owner allows renaming; the model's
        /// own parameters keep theirs.
        /// </summary>
        public bool GuiReadOnlyObjectName => true;

        /// <summary>
        /// The group of the owner model this parameter belongs to, if any.
        /// </summary>
        public IGroup GroupObject =>
            string.IsNullOrEmpty(this.Group) ? null : (this.Owner as IModel)?.Groups.GetSimObject(this.Group);

        /// <summary>
        /// The server reads a parameter's change in its owner's unit of work, the parameter being its dirty item.
        /// </summary>
        public override UnitOfWorkMsg CreateUowMsg() => this.Owner != null ? CreateUowMsg(this.Owner) : base.CreateUowMsg();

        public IVariableType GetParameterType()
        {
            // Null when the factory's data model is not a ClientDataModel; otherwise the variable
            // type is looked up by the server's type string.
            return (ServerFactory.ClientDataModel as ClientDataModel)?.GetVariableType(this.ServerParameterType);
        }

        public Task UpdateDisplayUnits(string unit)
        {
            // The local unit is set before the send, so the new unit shows at once without waiting
            // for the server's reply.
            this.DisplayUnits = unit;
            return this.UpdateValueOnServer("DisplayUnits", unit);
        }

        /// <summary>
        /// Sends the value shown to the server again, so it stops being a suggestion.
        /// </summary>
        public Task AcceptCurrentValue(object value)
        {
            // No source unit is passed, so the value goes out as given, with no unit conversion.
            return this.SetParameterValue(value);
        }

        public void SetValue(object value)
        {
            this.Value = value;
        }

        /// <summary>
        /// Sends a value the user set; a number given in <paramref name="fromunit"/> is sent in
        /// the parameter's internal unit when the two differ.
        /// </summary>
        public Task SetParameterValue(object value, string fromunit = "")
        {
            // Conversion needs all four conditions: a source unit, an internal unit, the two
            // differing, and a value that reads as an invariant-culture number. For example, 12.5
            // given in a unit other than InternalUnit is passed to the converter as 12.5 together
            // with ServerParameterType, and the result replaces value; non-numeric text is sent
            // unchanged.
            if (!string.IsNullOrEmpty(fromunit) && !string.IsNullOrEmpty(this.InternalUnit) && fromunit != this.InternalUnit
                && double.TryParse(System.Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                // The converted number replaces value, so what is sent is expressed in
                // InternalUnit rather than in fromunit.
                value = this.UomConverter().Convert(fromunit, this.InternalUnit, this.ServerParameterType, number);
            }

            return this.ChangeParameterValue("Value", value);
        }

        public Task ChangeParameterValue(string serverKey, object value)
        {
            // Invariant formatting keeps 1.5 as "1.5" whatever the local culture; a null value is
            // sent as an empty string.
            return this.UpdateValueOnServer(serverKey, System.Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public void ParameterElementGuiSetValue(string value, int index, bool isSet)
        {
            // The index is formatted with the invariant culture, so 3 becomes the element name "3"
            // and, for an array, the key "Value[3]".
            this.ParameterElementGuiSetValue(value, index.ToString(CultureInfo.InvariantCulture), isSet);
        }

        public void ParameterElementGuiSetValue(string value, string name, bool isSet)
        {
            // A scalar parameter ignores the element name and always writes "Value".
            var key = this.IsScalar ? "Value" : $"Value[{name}]";
            var strings = new Dictionary<string, string> { [key] = value };
            if (isSet)
            {
                // The user-set flag travels in the same dictionary, so value and flag reach the
                // server in one update.
                strings["IsSetByUser"] = bool.TrueString;
            }

            this.UpdateStringsOnServer(strings);
        }

        public void PreDelete()
        {
            // Iterating over a copy keeps the loop valid if an element's PreDelete changes
            // ParameterElements.
            foreach (var element in this.ParameterElements.ToList())
            {
                element.PreDelete();
            }
        }

        public void ProcessEntity(EntityParser entity)
        {
            // Entities go through the IData path of the marshaler, not the keyed-property path
            // that the item message handlers use.
            ParameterMarshaler.UnmarshalIDataProperties(entity, this);
        }

        /// <summary>
        /// Subscribes the value unless the owner's subscription already brings it.
        /// </summary>
        public void RegisterPropertiesForIDataWithCheckForParentObjectSubscription()
        {
            // Nothing is subscribed when Sim is null or its attributes are not DataItemAttributes;
            // a missing owner is checked under id 0.
            if (this.Sim?.ContainerMonitoring.DataModelAttributes is DataItemAttributes data
                && !data.IsParentObjectSubscriptionExists(this.Owner?.ObjectId ?? 0, IDataKey.VALUE))
            {
                this.SubscribeIDataPoints();
            }
        }

        public virtual void SubscribeIDataPoints()
        {
            if (this.Sim?.ContainerMonitoring.DataModelAttributes is DataItemAttributes data)
            {
                // The server type goes with the VALUE key, so the subscription is made for this
                // parameter's type as it stands when this runs.
                data.SubscribeObjectValuesForParameter(this.ObjectId, this, EngineeringType.Parameter, this.ServerParameterType, IDataKey.VALUE);
            }
        }

        public virtual void UnSubscribeIDataPoints()
        {
            // With no Sim, nothing is unsubscribed.
            this.Sim?.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(this.ObjectId);
        }

        /// <summary>
        /// A runtime value: the parameter's own value, or an element's.
        /// </summary>
        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            // The base class sees every update first; only afterwards are updates other than VALUE
            // filtered out.
            base.ProcessIDataUpdate(runtimeData);
            // The keyword is taken from the attribute key, so only value updates reach the code
            // below; a null update returns here.
            if (runtimeData == null || ItemNames.Keyword(runtimeData.AttributeKey) != Ixvoto.Utilities.IData.SupportedKeywords.VALUE)
            {
                return;
            }

            // No element key means the update is for the whole parameter, so it goes straight to
            // Value.
            if (string.IsNullOrEmpty(runtimeData.ElementKey))
            {
                this.Value = runtimeData.Value;
                return;
            }

            // The element key is first matched against element names; failing that, a numeric key
            // is read as 1-based, so "2" finds the element whose Index is 1. An unmatched key, or
            // an element that is not a ParameterElement, is ignored.
            var element = this.ParameterElements.FirstOrDefault(e => e.Name == runtimeData.ElementKey)
                ?? (int.TryParse(runtimeData.ElementKey, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index) ? this.ParameterElements.FirstOrDefault(e => e.Index + 1 == index) : null);
            (element as ParameterElement)?.SetInternalValue(runtimeData.Value);
        }

        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            // Each message handler runs the base handler first, then copies the matching keyed
            // properties.
            base.ProcessDirtyItemMsgBooleans(itemMsg);
            ParameterMarshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgDoubles(itemMsg);
            // Keyed doubles are copied before Value is set, so Value is taken from this same
            // message.
            ParameterMarshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
            // A library model's parameter has no runtime value: its item carries it (a real's as a
            // number; text as the server's answer gives it back).
            if (itemMsg.Doubles.TryGetValue("Value", out var value))
            {
                // The value is boxed as the message's double.
                this.Value = value;
            }
        }

        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            // Ints feed keyed integer properties such as ArraySize and SequenceId when the message
            // carries them.
            ParameterMarshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            // Keyed strings are applied first, so a CompList in the same message also updates
            // IsCompList before Value is set.
            ParameterMarshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
            if (itemMsg.Strings.TryGetValue("Value", out var value))
            {
                // A string "Value" overrides whatever an earlier double message put in Value.
                this.Value = value;
            }

            // The server renames the parameter in its owner's unit of work, the new name under "Rename".
            if (itemMsg.Strings.TryGetValue("Rename", out var newName) && newName != this.Name)
            {
                // Called only when the name really changes, with the old name first and the new
                // name second.
                this.RenamePostProcess(this.Name, newName);
            }
        }
    }
}
