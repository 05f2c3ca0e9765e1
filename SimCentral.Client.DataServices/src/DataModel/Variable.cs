namespace SimCentral.Client.DataServices.DataModel
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using DataMarshaling;
    using Helpers;
    using IDataAndIBrowseAttributes;
    using Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.IData;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// A variable of a model or equation, with its elements (one for a scalar, one per index or
    /// component for an array). Its attributes come from its item and browse entity.
    /// </summary>
    public partial class Variable : SimObject, IInternalVariable
    {
        private static readonly Marshaler VariableMarshaler = new Marshaler(typeof(Variable));

        private bool isCompList;
        private bool isConnectorVariable;
        private bool specificationFromTypeInCurrentMode;
        private CommonConstants.SpecificationLockOptions specificationLockInCurrentMode;
        private string varTypeAttribute;
        private string compList;
        private bool isScalar = true;
        private int arraySize;
        private string serverVarType;
        private string internalUnit;
        private double defaultValue;
        private bool isTrackingGlobal;
        private string group;

        public Variable(ISimObject owner, ItemMsg item)
            : base(owner, item.Name, "Variable", item)
        {
        }

        public Variable(ISimObject owner, string name)
            : base(owner, name, "Variable")
        {
        }

        protected Variable(ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
        }

        protected Variable(ISimObject owner, string type, ItemMsg item)
            : base(owner, item.Name, type, item)
        {
        }

        public bool IsLoading { get; set; }

        public ObservableRangeCollection<VariableElement> VariableElements { get; } = new ObservableRangeCollection<VariableElement>();

        [MarshalKey]
        public bool IsCompList { get => this.isCompList; set => this.SetProperty(ref this.isCompList, value); }

        /// <summary>The names of the elements of a component-list variable, comma separated.</summary>
        [MarshalKey]
        public string CompList
        {
            get => this.compList;
            set
            {
                if (this.SetProperty(ref this.compList, value))
                {
                    this.IsCompList = !string.IsNullOrEmpty(value);
                }
            }
        }

        public System.Collections.Generic.List<string> GetComponents =>
            string.IsNullOrEmpty(this.CompList) ? new System.Collections.Generic.List<string>() : this.CompList.Split(',').ToList();

        [MarshalKey]
        public bool IsScalar { get => this.isScalar; set => this.SetProperty(ref this.isScalar, value); }

        [MarshalKey]
        public int ArraySize { get => this.arraySize; set => this.SetProperty(ref this.arraySize, value); }

        /// <summary>The variable type the server gives it (its units' kind).</summary>
        [MarshalKey]
        public string ServerVarType { get => this.serverVarType; set => this.SetProperty(ref this.serverVarType, value); }

        /// <summary>
        /// The variable type the client converts the values' units by; the type the user picks is
        /// sent to the server.
        /// </summary>
        public string GuiVarType
        {
            get => this.ServerVarType;
            set
            {
                if (this.ServerVarType != value)
                {
                    this.ServerVarType = value;
                    this.UpdateValueOnServer("ServerVarType", value);
                }
            }
        }

        [MarshalKey]
        public string InternalUnit { get => this.internalUnit; set => this.SetProperty(ref this.internalUnit, value); }

        [MarshalKey]
        public double DefaultValue { get => this.defaultValue; set => this.SetProperty(ref this.defaultValue, value); }

        [MarshalKey]
        public bool IsTrackingGlobal { get => this.isTrackingGlobal; set => this.SetProperty(ref this.isTrackingGlobal, value); }

        [MarshalKey]
        public string Group { get => this.group; set => this.SetProperty(ref this.group, value); }

        [MarshalKey]
        public bool IsConnectorVariable { get => this.isConnectorVariable; set => this.SetProperty(ref this.isConnectorVariable, value); }

        [MarshalKey]
        public bool SpecificationFromTypeInCurrentMode { get => this.specificationFromTypeInCurrentMode; set => this.SetProperty(ref this.specificationFromTypeInCurrentMode, value); }

        public CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode
        {
            get => this.specificationLockInCurrentMode;
            set
            {
                if (this.SetProperty(ref this.specificationLockInCurrentMode, value))
                {
                    this.UpdateAllVariableElementsLockStatus();
                }
            }
        }

        [MarshalKey]
        public string VarTypeAttribute { get => this.varTypeAttribute; set => this.SetProperty(ref this.varTypeAttribute, value); }

        /// <summary>
        /// Tells the elements that which of them is the last one the specification lock keeps may
        /// have changed.
        /// </summary>
        public void UpdateAllVariableElementsLockStatus()
        {
            foreach (var element in this.VariableElements.OfType<VariableElement>())
            {
                element.OnPropertyChanged(nameof(VariableElement.IsSpecificationLockedAsLastOneInArray));
            }
        }

        /// <summary>
        /// Sets the value of an element the user entered (or reset): for a scalar the server's
        /// "Value", for an element of an array or component list "Value[element]", with whether
        /// the user set it.
        /// </summary>
        public Task<bool> VariableElementGuiSetValue(double value, string elementName, bool isSetByUser)
        {
            return this.UpdateValueOnServer(this.IsScalar ? "Value" : $"Value[{elementName}]", value, isSetByUser);
        }

        /// <summary>
        /// Sets the value of the element at a one-based index (see the overload by name).
        /// </summary>
        public Task<bool> VariableElementGuiSetValue(double value, int index, bool isSetByUser)
        {
            return this.VariableElementGuiSetValue(value, index.ToString(System.Globalization.CultureInfo.InvariantCulture), isSetByUser);
        }

        /// <summary>
        /// Takes the properties of the variable's IBrowse entity.
        /// </summary>
        public void ProcessEntity(SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel.EntityParser entityParser)
        {
            VariableMarshaler.UnmarshalIDataProperties(entityParser, this);
        }

        /// <summary>
        /// Before the variable is removed: its elements let go of their subscriptions.
        /// </summary>
        public void PreDelete()
        {
            foreach (var element in this.VariableElements.OfType<VariableElement>())
            {
                element.PreDelete();
            }
        }

        /// <summary>
        /// The server reads a variable's change in its owner's unit of work, the variable being its dirty item.
        /// </summary>
        public override UnitOfWorkMsg CreateUowMsg() => this.Owner != null ? CreateUowMsg(this.Owner) : base.CreateUowMsg();

        /// <summary>
        /// Subscribes a scalar variable's specification, solved status, errors and value (an array's come
        /// through its elements, which subscribe under their variable).
        /// </summary>
        public virtual void SubscribeIDataPoints()
        {
            if (this.IsScalar && this.Sim?.ContainerMonitoring.DataModelAttributes is IDataItemAttributes data)
            {
                data.SubscribeObjectValues(this.ObjectId, this, this.EngType, IDataKey.Specification);
                data.SubscribeObjectValues(this.ObjectId, this, this.EngType, IDataKey.Status);
                data.SubscribeObjectValues(this.ObjectId, this, this.EngType, IDataKey.ModelErrors);
                data.SubscribeObjectValues(this.ObjectId, this, this.EngType, IDataKey.Value, preFetch: true);
            }
        }

        public virtual void UnSubscribeIDataPoints()
        {
            this.Sim?.ContainerMonitoring.DataModelAttributes?.UnsubscribeDeletedSimObjectItemsById(this.ObjectId, null, this);
        }

        /// <summary>
        /// A runtime value: a scalar variable's own, or an element's (named by its element key); a
        /// scalar variable's specification ("True" or "False"); the solved status (a SolvedStatusReason
        /// name), errors (their JSON list) and fix/free error of the variable or of an element.
        /// </summary>
        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            base.ProcessIDataUpdate(runtimeData);
            var text = Convert.ToString(runtimeData?.Value, CultureInfo.InvariantCulture);
            var element = string.IsNullOrEmpty(runtimeData?.ElementKey) ? null : this.VariableElements.FirstOrDefault(e => e.Name == runtimeData.ElementKey);
            if (runtimeData?.AttributeKey == IDataKey.Specification && string.IsNullOrEmpty(runtimeData.ElementKey)
                && bool.TryParse(text, out var isFixed))
            {
                this.SetProperty(ref this.serverFixed, isFixed, nameof(this.ServerFixed));
                this.UpdateSolvedStatus();
                return;
            }

            if (runtimeData?.AttributeKey == IDataKey.Status && Enum.TryParse(text, out CommonConstants.SolvedStatusReason reason))
            {
                if (element != null)
                {
                    element.SolvedStatus = reason;
                }
                else
                {
                    this.solvedStatusReason = reason;
                    this.UpdateSolvedStatus();
                }

                return;
            }

            if (runtimeData?.AttributeKey == IDataKey.ModelErrors && !string.IsNullOrWhiteSpace(text))
            {
                var errors = EntityParser.GetErrorList<ModelErrorType>(text);
                if (element != null)
                {
                    element.UpdateErrors(errors);
                }
                else if (this.variableErrors.ProcessUpdate(errors))
                {
                    this.OnPropertyChanged("ErrorType");
                }

                return;
            }

            if (runtimeData?.AttributeKey == IDataKey.SpecificationError && element != null && bool.TryParse(text, out var isWrong))
            {
                element.ServerError = isWrong;
                return;
            }

            if (runtimeData?.Value == null || ItemNames.Keyword(runtimeData.AttributeKey) != SupportedKeywords.VALUE
                || !double.TryParse(Convert.ToString(runtimeData.Value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                return;
            }

            if (string.IsNullOrEmpty(runtimeData.ElementKey))
            {
                this.ServerValue = value;
            }
            else if (element != null)
            {
                element.GuiValue = value;
            }
        }

        /// <summary>
        /// A scalar variable's solved status as its row shows it, from the server's reason (as an
        /// element's row reads it): Solved when specified or the reason is None, Orphan, Stale for a
        /// tear, otherwise NotSolved.
        /// </summary>
        private void UpdateSolvedStatus()
        {
            if (this.solvedStatusReason is CommonConstants.SolvedStatusReason reason)
            {
                this.SolvedStatus = this.ServerFixed || reason == CommonConstants.SolvedStatusReason.None ? "Solved"
                    : reason == CommonConstants.SolvedStatusReason.Orphan ? "Orphan"
                    : reason == CommonConstants.SolvedStatusReason.Both || reason == CommonConstants.SolvedStatusReason.StrongTear ? "Stale" : "NotSolved";
            }
        }

        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgBooleans(itemMsg);
            VariableMarshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgDoubles(itemMsg);
            VariableMarshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }

        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            VariableMarshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            VariableMarshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);

            // The server renames the variable in its owner's unit of work, the new name under "Rename".
            if (itemMsg.Strings.TryGetValue("Rename", out var newName) && newName != this.Name)
            {
                this.RenamePostProcess(this.Name, newName);
            }
        }
    }
}
