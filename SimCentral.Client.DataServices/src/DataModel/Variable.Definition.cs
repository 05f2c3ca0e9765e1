namespace SimCentral.Client.DataServices.DataModel
{
    using System.Linq;
    using System.Threading.Tasks;
    using DataMarshaling;
    using Helpers;
    using Interfaces;

    /// <summary>
    /// The rest of a variable as the client's editors and grids read it. Its definition (dimension,
    /// modes it is used in, specification locks, limits, fluid-type links, condition, favourite)
    /// comes from its item; the state of its value (badge, error, fixed or free, solved status,
    /// set by the user, specification set) is its element's for a scalar variable, or its own
    /// where the server sends it for the whole variable. Changes the user makes are sent to the
    /// server under the attribute's name.
    /// </summary>
    public partial class Variable
    {
        private readonly ErrorInfoCollection variableErrors = new ErrorInfoCollection();
        private string actualVariableKey;
        private string conditionName;
        private bool connectToTopLevel;
        private string dimension;
        private string dimensionChoices;
        private int processSpecificationLocked;
        private int dynamicsSpecificationLocked;
        private int fluidFlowSpecificationLocked;
        private string fluidLinkVariableChoices;
        private string fluidTypeLinkVariable;
        private string fluidTypeLinkVariableMax;
        private string fluidTypeLinkVariableMin;
        private string guiPrecision;
        private bool guiIsSetByUser;
        private string invalidMinMaxTooltip;
        private bool isMinMaxInvalid;
        private bool isFavorite;
        private bool isFavoriteOverridden;
        private bool isFixedInDeterministic;
        private bool isGlobal;
        private bool isSpecifiedOverriddenDirectly;
        private bool isUomSetByUser;
        private bool serverProcess;
        private bool serverDynamics;
        private bool serverFluidFlow;
        private bool serverFixed;
        private string solvedStatus;
        private CommonConstants.SolvedStatusReason? solvedStatusReason;
        private bool totalizedVariable;
        private bool varTypeError;
        private string varTypeStatusToolTip;

        /// <summary>The element that holds a scalar variable's value, or null.</summary>
        private VariableElement ScalarElement => this.IsScalar ? this.VariableElements.FirstOrDefault() : null;

        [MarshalKey]
        public string ActualVariableKey { get => this.actualVariableKey; set => this.SetProperty(ref this.actualVariableKey, value); }

        [MarshalKey]
        public string ConditionName { get => this.conditionName; set => this.SetProperty(ref this.conditionName, value); }

        [MarshalKey]
        public bool ConnectToTopLevel { get => this.connectToTopLevel; set => this.SetProperty(ref this.connectToTopLevel, value); }

        [MarshalKey]
        public string Dimension { get => this.dimension; set => this.SetProperty(ref this.dimension, value); }

        /// <summary>The dimensions the variable may take, comma separated.</summary>
        [MarshalKey]
        public string DimensionChoices { get => this.dimensionChoices; set => this.SetProperty(ref this.dimensionChoices, value); }

        [MarshalKey("ProcessSpecificationLocked")]
        public int ProcessSpecificationLockedValue { get => this.processSpecificationLocked; set => this.SetProperty(ref this.processSpecificationLocked, value, nameof(this.ProcessSpecificationLocked)); }

        [MarshalKey("DynamicsSpecificationLocked")]
        public int DynamicsSpecificationLockedValue { get => this.dynamicsSpecificationLocked; set => this.SetProperty(ref this.dynamicsSpecificationLocked, value, nameof(this.DynamicsSpecificationLocked)); }

        [MarshalKey("FluidFlowSpecificationLocked")]
        public int FluidFlowSpecificationLockedValue { get => this.fluidFlowSpecificationLocked; set => this.SetProperty(ref this.fluidFlowSpecificationLocked, value, nameof(this.FluidFlowSpecificationLocked)); }

        public CommonConstants.SpecificationLockOptions ProcessSpecificationLocked => (CommonConstants.SpecificationLockOptions)this.processSpecificationLocked;

        public CommonConstants.SpecificationLockOptions DynamicsSpecificationLocked => (CommonConstants.SpecificationLockOptions)this.dynamicsSpecificationLocked;

        public CommonConstants.SpecificationLockOptions FluidFlowSpecificationLocked => (CommonConstants.SpecificationLockOptions)this.fluidFlowSpecificationLocked;

        [MarshalKey]
        public string FluidLinkVariableChoices { get => this.fluidLinkVariableChoices; set => this.SetProperty(ref this.fluidLinkVariableChoices, value); }

        [MarshalKey]
        public string FluidTypeLinkVariable { get => this.fluidTypeLinkVariable; set => this.SetProperty(ref this.fluidTypeLinkVariable, value); }

        [MarshalKey]
        public string FluidTypeLinkVariableMax { get => this.fluidTypeLinkVariableMax; set => this.SetProperty(ref this.fluidTypeLinkVariableMax, value); }

        [MarshalKey]
        public string FluidTypeLinkVariableMin { get => this.fluidTypeLinkVariableMin; set => this.SetProperty(ref this.fluidTypeLinkVariableMin, value); }

        /// <summary>The number of decimals the variable's values are shown with (null: the preference's).</summary>
        [MarshalKey]
        public string GuiPrecision { get => this.guiPrecision; set => this.SetProperty(ref this.guiPrecision, value); }

        /// <summary>Whether the user set the variable's value; setting it sends the change.</summary>
        public bool GuiIsSetByUser
        {
            get => this.guiIsSetByUser;
            set
            {
                if (this.SetProperty(ref this.guiIsSetByUser, value))
                {
                    this.UpdateValueOnServer("IsSetByUser", value);
                }
            }
        }

        [MarshalKey]
        public string InvalidMinMaxTooltip { get => this.invalidMinMaxTooltip; set => this.SetProperty(ref this.invalidMinMaxTooltip, value); }

        [MarshalKey]
        public bool IsMinMaxInvalid { get => this.isMinMaxInvalid; set => this.SetProperty(ref this.isMinMaxInvalid, value); }

        [MarshalKey]
        public bool IsFavorite { get => this.isFavorite; set => this.SetProperty(ref this.isFavorite, value); }

        [MarshalKey]
        public bool IsFavoriteOverridden { get => this.isFavoriteOverridden; set => this.SetProperty(ref this.isFavoriteOverridden, value); }

        [MarshalKey]
        public bool IsFixedInDeterministic { get => this.isFixedInDeterministic; set => this.SetProperty(ref this.isFixedInDeterministic, value); }

        [MarshalKey]
        public bool IsGlobal { get => this.isGlobal; set => this.SetProperty(ref this.isGlobal, value); }

        [MarshalKey]
        public bool IsSpecifiedOverriddenDirectly { get => this.isSpecifiedOverriddenDirectly; set => this.SetProperty(ref this.isSpecifiedOverriddenDirectly, value); }

        [MarshalKey]
        public bool IsUomSetByUser { get => this.isUomSetByUser; set => this.SetProperty(ref this.isUomSetByUser, value); }

        /// <summary>Whether the variable is used in steady-state process mode.</summary>
        [MarshalKey]
        public bool ServerProcess { get => this.serverProcess; set => this.SetProperty(ref this.serverProcess, value); }

        [MarshalKey]
        public bool ServerDynamics { get => this.serverDynamics; set => this.SetProperty(ref this.serverDynamics, value); }

        [MarshalKey]
        public bool ServerFluidFlow { get => this.serverFluidFlow; set => this.SetProperty(ref this.serverFluidFlow, value); }

        /// <summary>The server's solved status of the variable ("Solved" when it is).</summary>
        [MarshalKey]
        public string SolvedStatus { get => this.solvedStatus; set => this.SetProperty(ref this.solvedStatus, value); }

        [MarshalKey]
        public bool TotalizedVariable { get => this.totalizedVariable; set => this.SetProperty(ref this.totalizedVariable, value); }

        [MarshalKey]
        public bool VarTypeError { get => this.varTypeError; set => this.SetProperty(ref this.varTypeError, value); }

        [MarshalKey]
        public string VarTypeStatusToolTip { get => this.varTypeStatusToolTip; set => this.SetProperty(ref this.varTypeStatusToolTip, value); }

        /// <summary>The group of the owner model this variable belongs to, if any.</summary>
        public IGroup GroupObject =>
            string.IsNullOrEmpty(this.Group) ? null : (this.Owner as IModel)?.Groups.GetSimObject(this.Group);

        public BadgeColor BadgeColor => this.ScalarElement?.BadgeColor ?? BadgeColor.Transparent;

        public string BadgeTooltip => this.ScalarElement?.BadgeTooltip ?? string.Empty;

        public IErrorInfoCollection ErrorList => this.ScalarElement?.ErrorList ?? this.variableErrors;

        public bool IsSetByUser => this.ScalarElement?.IsSetByUser ?? false;

        public bool IsTrackingDefault => this.ScalarElement?.IsTrackingDefault ?? false;

        public bool IsValueConfirmationRequired => this.ScalarElement?.IsValueConfirmationRequired ?? false;

        public bool IsValueOutOfRange => this.ScalarElement?.IsValueOutOfRange ?? false;

        public bool IsOrphan => this.ScalarElement?.IsOrphan ?? false;

        public bool IsSpecifiedOverridden => this.ScalarElement?.IsSpecifiedOverridden ?? false;

        /// <summary>The specification set of a scalar variable's value (int.MinValue when none).</summary>
        public int SpecSet => this.ScalarElement?.SpecSet ?? int.MinValue;

        /// <summary>Whether the variable is specified (a scalar with no element: as the server's specification gives it).</summary>
        public bool ServerFixed => this.ScalarElement?.Fixed ?? this.serverFixed;

        public bool ServerError => this.ScalarElement?.ServerError ?? false;

        public string ServerFixFreeToolTip => this.ScalarElement?.ServerFixFreeToolTip;

        /// <summary>The value of a scalar variable as the server holds it (set from the server's value, shown as GuiValue).</summary>
        [MarshalKey("Value")]
        public double ServerValue { get => this.ScalarElement?.GuiValue ?? this.GuiValue; set => this.SetProperty(ref this.guiValue, value, nameof(this.GuiValue)); }

        /// <summary>The units the variable's values may be shown in (those of its variable type).</summary>
        public System.Collections.ObjectModel.ObservableCollection<string> Units =>
            ServerFactory.ClientDataModel?.GetUnits(this.ServerVarType) ?? new System.Collections.ObjectModel.ObservableCollection<string>();

        public IVariableType GetVariableType()
        {
            return (ServerFactory.ClientDataModel as ClientDataModel)?.GetVariableType(this.ServerVarType);
        }

        /// <summary>Confirms a scalar variable's value as the user's, so it stops asking for it.</summary>
        public void AcceptCurrentValue()
        {
            this.ScalarElement?.AcceptCurrentValue();
        }

        /// <summary>Sets the value of a scalar variable (the user's value; none resets it).</summary>
        public Task<bool> GuiSetValue(double? value)
        {
            return this.UpdateValueOnServer("Value", value, true);
        }

        /// <summary>
        /// Sets the value of a scalar variable as the table's cell does: the value entered (isSetByUser) or,
        /// for an empty entry, its default value (isDefault, which the value itself already carries).
        /// </summary>
        public Task<bool> SetGuiValue(double value, bool isDefault, bool isSetByUser)
        {
            return this.UpdateValueOnServer("Value", value, isSetByUser);
        }

        public Task<bool> GuiSetMinValue(double? value)
        {
            return this.UpdateValueOnServer("MinValue", value);
        }

        public Task<bool> GuiSetMaxValue(double? value)
        {
            return this.UpdateValueOnServer("MaxValue", value);
        }

        public Task<bool> GuiSetDefaultValue(double? value)
        {
            return this.UpdateValueOnServer("DefaultValue", value);
        }

        public Task<bool> GuiSetArraySize(int size)
        {
            return this.UpdateValueOnServer("ArraySize", size);
        }

        /// <summary>Fixes or frees the named element ("Fixed" or "Fixed[element]").</summary>
        public Task<bool> VariableElementSetFixed(bool value, string elementName)
        {
            return this.UpdateValueOnServer(this.IsScalar ? "Fixed" : $"Fixed[{elementName}]", value);
        }

        /// <summary>Fixes or frees the element at a one-based index (see the overload by name).</summary>
        public Task<bool> VariableElementSetFixed(bool value, int index)
        {
            return this.VariableElementSetFixed(value, index.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
