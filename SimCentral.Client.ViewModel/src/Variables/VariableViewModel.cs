/*
 * Wraps one IVariable for display and editing in a WPF grid. It converts model values into the
 * units the user chose and sends edits either to the variable's Gui* members or to the server
 * through UpdateValueOnServer. The constructor builds one VariableElementViewModel per element of
 * the variable, then hooks PropertyChanged on the variable, its elements, its group, the
 * simulation and the owning model; RemoveHandlers calls UnregisterEvents, which detaches all of
 * these. Model notifications reach the view through VariablePropertyChanged, which re-raises
 * dependent properties using the maps built in the static constructor. An optional filter keeps
 * only element view models whose element is IsSpecifiedOverridden.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.DataModel.Templates;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using Ixvoto.Utilities;
using SimulationMode = SimCentral.Client.DataServices.Helpers.CommonConstants.SimulationMode;
using SpecificationLockOptions = SimCentral.Client.DataServices.Helpers.CommonConstants.SpecificationLockOptions;

namespace SimCentral.Client.ViewModel.Variables
{
    /// <summary>
    ///     The variable view model.
    /// </summary>
    public class VariableViewModel : GroupableVariableAndParameterBase, IGridDataItem, IErrorSummary, PropertyInspector.IAssociatedModelElementProvider
    {
        #region Fields
        /// <summary>
        /// Taken from the variable in the constructor; its PropertyChanged is watched for
        /// CurrentSimulationMode so CanShowFixed follows the mode.
        /// </summary>
        private readonly ISimulation simulation;
        /// <summary>
        /// Null when the variable's owner is not an IModel, in which case the Name and PrimaryKey
        /// change subscriptions are skipped.
        /// </summary>
        private readonly IModel modelOwner;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Backing value computed by CalculateCanShowFixed; the public CanShowFixed also folds in
        /// IsConnectorVariable.
        /// </summary>
        private bool canShowFixed;
        /// <summary>
        /// When true, only elements whose IsSpecifiedOverridden is set get a view model; see
        /// RefreshVariableElementsCollection and AddOrRemoveElement.
        /// </summary>
        private bool isSpecifiedOverriddenEnabled;
        /// <summary>
        /// Result of the latest spec set lookup, written by the continuation in
        /// GetNotifyTaskCompletion.
        /// </summary>
        private string lastSpecSetInfo;
        /// <summary>
        /// The group whose PropertyChanged was hooked, kept so the handler can be removed from that
        /// same object later.
        /// </summary>
        private IGroup subscribedGroup;
        #endregion

        #region Properties

        /// <summary>
        /// Child view models in element Index order, as far as AddVariableElementViewModel can
        /// place them; the filter can leave gaps.
        /// </summary>
        public ObservableCollection<VariableElementViewModel> VariableElement { get; } =
            new ObservableCollection<VariableElementViewModel>();

        public bool AllowUomEdit { get; set; } = true;

        /// <summary>
        /// Built once per type in the static constructor and shared by every instance;
        /// VariablePropertyChanged passes the model's change arguments to it.
        /// </summary>
        private static Dictionary<string, List<string>> PropertiesMapping { get; set; }

        /// <summary>
        /// Built once per type alongside PropertiesMapping and used by MappedMethodInvoke for each
        /// model notification.
        /// </summary>
        private static Dictionary<string, List<MethodInfo>> MethodsMapping { get; set; }

        static VariableViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<VariableViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<VariableViewModel>();
        }

        /// <summary>
        /// One validator per instance, used only by the Value setter to reject text before it
        /// reaches the model.
        /// </summary>
        private readonly VariableValueValidationRule variableValueRule = new VariableValueValidationRule();
        #endregion
        #region Constructor/Destructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableViewModel" /> class.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="clientDataModel">The parameter data model.</param>
        /// <summary>Whether the view the variable is shown in offers undo and redo of its edits (keyword listings do not).</summary>
        public bool UndoRedoOperationsProvided { get; }

        /// <summary>
        /// The order matters: element view models are built and every event is hooked before
        /// AcceptCurrentValueCommand exists and before the monitoring service subscribes the
        /// variable. IsErrorTypeNotificationInProgress starts true and stays so until the model
        /// reports ErrorType or ErrorTypeNotified.
        /// </summary>
        public VariableViewModel(IVariable variable, IClientDataModel clientDataModel, IMonitoringService monitoringService,
            bool isSpecifiedOverriddenFilterEnabled = false, bool undoRedoOperationsProvided = true)
            : base(clientDataModel)
        {
            this.UndoRedoOperationsProvided = undoRedoOperationsProvided;
            this.Variable = variable;
            this.simulation = variable.Sim;
            this.modelOwner = variable.Owner as IModel;
            this.GroupSequenceId = 2;
            this.ElementSequenceId = 0;
            this.isSpecifiedOverriddenEnabled = isSpecifiedOverriddenFilterEnabled;
            this.monitoringService = monitoringService;
            this.AddVariableElementAndSubscribeChangeEvents();
            this.IsErrorTypeNotificationInProgress = true;

            this.AcceptCurrentValueCommand = new DelegateCommand(this.AcceptCurrentValue);

            this.monitoringService.GenericSubscribeIDataPoints(this.Variable);
        }

        

        /// <summary>
        /// Reads the keyboard state when the command runs, so a plain click does nothing and only a
        /// Shift+click accepts the value; the command parameter is ignored.
        /// </summary>
        private void AcceptCurrentValue(object parameter)
        {
            bool isShiftKeyPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            if (isShiftKeyPressed)
            {
                Variable.AcceptCurrentValue();
            }
        }
        #endregion

        #region Commands

        public ICommand AcceptCurrentValueCommand { get; private set; }

        #endregion


        /// <summary>
        /// A scalar variable has no element rows of its own to refresh, so only composite variables
        /// forward the preference change to each element view model.
        /// </summary>
        public override void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
        {
            base.ProcessPreferenceChanged(args);
            if (!this.IsScalar)
            {
                foreach (var varEl in this.VariableElement)
                {
                    varEl.ProcessPreferenceChanged(args);
                }
            }
        }

        public override void RemoveHandlers()
        {
            this.UnregisterEvents();
            base.RemoveHandlers();
        }

        /// <summary>
        /// Also called by RemoveHandlers. Element view models are cleaned up before the model-level
        /// handlers are detached. UnSubscribeChangeEvents then detaches the element handlers again;
        /// removing a handler that is not attached has no effect.
        /// </summary>
        public void UnregisterEvents()
        {
            monitoringService.GenericUnsubscribeIDataPoints(this.Variable);
            this.RemoveAllVariableElement();
            this.UnSubscribeChangeEvents();
        }


         /// <summary>
         /// Edits go to the server and the getter keeps returning the old model value until the
         /// model raises IsFavorite. Connector variables ignore the edit, and an unchanged value
         /// sends nothing.
         /// </summary>
         [DependsOn("IsFavorite")]
        public bool IsFavorite
        {
            get
            {
                return this.Variable.IsFavorite;
            }
            set
            {
                if (Variable.IsConnectorVariable)
                {
                    return;
                }
                if (this.Variable.IsFavorite != value)
                {
                    this.Variable.UpdateValueOnServer(new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase) { { "IsFavorite", value } });
                }
            }
        }

        [DependsOn("GroupObject")]
        protected override IGroup GroupObject => this.Variable.GroupObject;

        /// <summary>
        /// int.MinValue means the variable has no spec set. For example, an overridden variable
        /// with SpecSet 3 shows "Set 3"; one that is not overridden shows an empty string whatever
        /// its SpecSet.
        /// </summary>
        [DependsOn("SpecSet", "IsSpecifiedOverridden")]
        public string SpecSetName
        {
            get
            {
                if (this.Variable.IsSpecifiedOverridden && this.Variable.SpecSet != int.MinValue)
                {
                    return string.Format(CultureInfo.CurrentCulture, "Set {0}", this.Variable.SpecSet);
                }

                return string.Empty;
            }
        }

        [DependsOn("IsScalar")]
        public bool IsScalar => this.Variable.IsScalar;

        public bool IsSpecifiedRequired => this.CanShowFixed;

        [DependsOn("IsInvariant")]
        public bool IsInvariant => this.Variable.IsInvariant;

        [DependsOn("IsTrackingGlobal")]
        public bool IsTrackingGlobal => this.Variable.IsTrackingGlobal;

        /// <summary>
        /// On only when the variable tracks the global value and that tracking is not switched off.
        /// The setter reads the Shift key, so the toggle only takes effect on a Shift+click.
        /// </summary>
        [DependsOn("IsTrackingGlobalOff")]
        public bool IsTrackingGlobalOn
        {
            get { return this.Variable.IsTrackingGlobal && !this.Variable.IsTrackingGlobalOff; }
            [ExcludeFromCodeCoverage]
            set { this.SendTrackingGlobalStateToServer(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift), value); }
        }

        /// <summary>
        /// !IsTrackingGlobalOff is the current on state, and a request is sent only when it differs
        /// from value. For example, with IsTrackingGlobalOff true and value true, false != true
        /// holds and IsTrackingGlobalOff = false is sent. Without Shift nothing is sent.
        /// </summary>
        internal void SendTrackingGlobalStateToServer(bool isShiftKey, bool value)
        {
            if (isShiftKey && !this.Variable.IsTrackingGlobalOff != value)
            {
                this.Variable.UpdateValueOnServer(new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase) { { "IsTrackingGlobalOff", !value } });
            }
        }

        /// <summary>
        /// When tracking is off, the general badge tooltip is shown instead.
        /// </summary>
        public string TrackingGlobalBadgeTooltip => IsTrackingGlobalOn ? StringResources.TrackingGlobalVarBadgeTooltip : BadgeTooltip;

        public string IsTrackingGlobalToolTip => IsTrackingGlobalOn ? StringResources.IsTrackingGlobalOn : StringResources.IsTrackingGlobalOff;

        public bool IsComposite => !this.IsScalar;

        /// <summary>
        ///     Represents a list of Validation Error Name 
        /// </summary>
        public IEnumerable<ModelErrorType> ErrorList => VariableElement.Select(v => v.ErrorType);

        [DependsOn("Editable")]
        public bool IsReadOnly => !this.Variable.Editable;

        [DependsOn("PrimaryKeyInfo")]
        public string TrendVariableName => new PrimaryKey(this.Variable.PrimaryKeyInfo.FullName).GetOriginalPrimaryKeySuffix(2);

        [DependsOn("Name")]
        public string Name => this.Variable.Name;

        [DependsOn("Description")]
        public string Description
        {
            get
            {
                return this.Variable.Description;
            }
            set
            {
                this.Variable.UpdateValueOnServer("Description", value);
            }
        }

        [DependsOn("Group")]
        public override string Group => this.Variable.Group;

        [DependsOn("ServerVarType")]
        public string VarType => this.GetVariableDisplayName(this.Variable.ServerVarType);

        /// <summary>
        /// Writes go to the server only when the value differs. IsSpecifiedOverridden is raised
        /// even when nothing was sent, so the view re-reads it after every edit attempt.
        /// </summary>
        [DependsOn("ServerFixed")]
        public bool Fixed
        {
            get
            {
                return this.Variable.ServerFixed;
            }
            set
            {
                if (this.Variable.ServerFixed != value)
                {
                    this.Variable.UpdateValueOnServer("Fixed", value);
                }

                this.OnPropertyChanged("IsSpecifiedOverridden");
            }
        }

        /// <summary>
        /// All the flags it depends on are read from the variable at the moment of the call, so
        /// SpecificationTooltip is always computed afresh and never cached.
        /// </summary>
        private string GetSpecificationTooltip()
        {
           
            return TooltipHelper.GetSpecificationTooltip(Variable.ServerError, Variable.ServerFixed, 
                Variable.IsSpecifiedOverridden, Variable.IsFixedInDeterministic, Variable.IsOrphan,
                    Variable.SpecificationFromTypeInCurrentMode, Variable.SpecificationLockInCurrentMode);
        }
        public IVariable Variable { get; }

        public IModelElement AssociatedModelElement => Variable;

        [DependsOn("PrimaryKeyInfo")]
        public string FullModelPath => ExtractInformation.GetCompleteModelPath(Variable);

        /// <summary>
        /// An empty new value is ignored, and so is any change while the variable has no display
        /// units yet. The condition lets a unit through when it differs, or when it is equal but
        /// not set by the user. For example, with current "kPa", "KPA" is applied only if
        /// IsUomSetByUser is false, while "bar" is always applied.
        /// </summary>
        [DependsOn("GuiDisplayUnits")]
        public override string DisplayUnits
        {
            get { return this.Variable.GuiDisplayUnits; }

            set
            {
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(this.Variable.GuiDisplayUnits))
                {
                    if ((string.Equals(this.Variable.GuiDisplayUnits, value, StringComparison.OrdinalIgnoreCase) && !this.Variable.IsUomSetByUser)
                        || !string.Equals(this.Variable.GuiDisplayUnits, value, StringComparison.OrdinalIgnoreCase))
                    {
                        this.Variable.GuiDisplayUnits = value;
                    }

                }
            }
        }

        /// <summary>
        /// Units are converted from InternalUnit to GuiDisplayUnits unless the display units are
        /// empty while an internal unit exists. In that case the raw GuiValue is shown.
        /// </summary>
        [DependsOn("GuiDisplayUnits", "InternalUnit", "GuiValue", "GuiVarType")]
        public string Value
        {
            get
            {
                if (!(string.IsNullOrEmpty(this.Variable.GuiDisplayUnits) && !string.IsNullOrEmpty(this.Variable.InternalUnit)))
                {
                    return CommonUtilities.ConvertType(this.Variable.UomConverter().Convert(this.Variable.GuiDisplayUnits, this.Variable.InternalUnit, this.Variable.GuiVarType, this.Variable.GuiValue));
                }
                else
                {
                    return CommonUtilities.ConvertType(this.Variable.GuiValue);
                }
            }

            // Variables owned by a connector instance cannot be edited here. Blank text resets the
            // variable to its default through the main flowsheet, using FullName as the key.
            set
            {
                if (this.Variable.Owner is ConnectorInstance)
                {
                    return;
                }
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.simulation.MainFlowsheet.ResetValuesToDefaultForVarAndParams(new List<string> { this.FullName });
                    return;
                }

                // A null culture is passed, so the rule's own default applies.
                ValidationResult result = this.variableValueRule.Validate(value, null);

                // Only scalar variables take a typed value; text for a composite variable passes
                // validation but is dropped. The text is parsed to double and stored without unit
                // conversion in this view model.
                if (this.Variable.IsScalar && result.IsValid)
                {
                    this.Variable.GuiValue = string.IsNullOrWhiteSpace(value) ?
                        this.Variable.DefaultValue : CommonUtilities.ConvertType<double>(value);
                }
            }
        }

        /// <summary>
        /// Uses the same rule as the Value getter: raw when display units are empty but an internal
        /// unit exists, otherwise converted into the display units.
        /// </summary>
        [DependsOn("GuiDisplayUnits", "InternalUnit", "DefaultValue", "GuiVarType")]
        public double DefaultValue
        {
            get
            {
                if (string.IsNullOrEmpty(this.Variable.GuiDisplayUnits) && !string.IsNullOrEmpty(this.Variable.InternalUnit))
                {
                    return this.Variable.DefaultValue;
                }
                else
                {
                    return this.Variable.UomConverter().Convert(this.Variable.GuiDisplayUnits, this.Variable.InternalUnit, this.Variable.GuiVarType, this.Variable.DefaultValue);
                }
            }
        }

        /// <summary>
        /// The getter converts to display units like DefaultValue. The setter passes the value
        /// straight to GuiSetMinValue, and connector variables ignore edits.
        /// </summary>
        [DependsOn("GuiDisplayUnits", "InternalUnit", "MinValue", "GuiVarType")]
        public double? MinValue
        {
            get
            {
                if (string.IsNullOrEmpty(this.Variable.GuiDisplayUnits) && !string.IsNullOrEmpty(this.Variable.InternalUnit))
                {
                    return this.Variable.MinValue;
                }
                else
                {
                    return this.Variable.UomConverter().Convert(this.Variable.GuiDisplayUnits, this.Variable.InternalUnit, this.Variable.GuiVarType, this.Variable.MinValue);
                }
            }

            // No unit conversion happens in this view model; GuiSetMinValue receives the value
            // exactly as entered.
            set
            {
                if (this.Variable.IsConnectorVariable) return;
                this.Variable.GuiSetMinValue(value);
            }
        }

        /// <summary>
        /// Mirrors MinValue: the getter converts to display units, and the setter passes the value
        /// through to GuiSetMaxValue unless the variable is on a connector.
        /// </summary>
        [DependsOn("GuiDisplayUnits", "InternalUnit", "MaxValue", "GuiVarType")]
        public double? MaxValue
        {
            get
            {
                if (string.IsNullOrEmpty(this.Variable.GuiDisplayUnits) && !string.IsNullOrEmpty(this.Variable.InternalUnit))
                {
                    return this.Variable.MaxValue;
                }
                else
                {
                    return this.Variable.UomConverter().Convert(this.Variable.GuiDisplayUnits, this.Variable.InternalUnit, this.Variable.GuiVarType, this.Variable.MaxValue);
                }
            }

            set
            {
                if (this.Variable.IsConnectorVariable) return;
                this.Variable.GuiSetMaxValue(value);
            }
        }

        [DependsOn("IsChangeRequired")]
        public bool IsChangeRequired => this.Variable.IsChangeRequired;

        [DependsOn("IsSetByUser")]
        public bool IsSetByUser
        {
            get { return this.Variable.IsSetByUser; }
            set { this.Variable.GuiIsSetByUser = value; }
        }

        /// <summary>
        /// The comparison ignores case and treats any other status as not solved, including null or
        /// empty. For example, "solved" and "ORPHAN" give false, while "Failed" gives true.
        /// </summary>
        [DependsOn("SolvedStatus")]
        public bool IsNotSolved => !string.Equals(this.Variable.SolvedStatus, "Solved", StringComparison.OrdinalIgnoreCase) &&
                                   !string.Equals(this.Variable.SolvedStatus, "Orphan", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Gets a value indicating whether this instance is flowsheet variable.
        /// </summary>
        /// <value><c>true</c> if this instance is flowsheet variable; otherwise, <c>false</c>.</value>
        [DependsOn("IsFlowsheetVariable")]
        public bool IsFlowsheetVariable => this.Variable.IsFlowsheetVariable;

        /// <summary>
        /// Only mode changes matter here. Fixability is recomputed and IsSpecifiedOverridden is
        /// raised so dependent bindings refresh together.
        /// </summary>
        private void SimulationModePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "CurrentSimulationMode", StringComparison.OrdinalIgnoreCase))
            {
                this.CanShowFixed = this.CalculateCanShowFixed(this.simulation.CurrentSimulationMode);
                this.OnPropertyChanged("IsSpecifiedOverridden");
            }
        }

        /// <summary>
        /// The setter goes through SetProperty, so CanShowFixed is raised only when the stored
        /// value actually changes.
        /// </summary>
        [DependsOn("IsConnectorVariable")]
        public bool CanShowFixed
        {
            get
            {
                // Derivative variables or the ones exposed on connectors shouldnt allow to set Fixed.
                return this.canShowFixed && !this.Variable.IsConnectorVariable;
            }

            set
            {
                this.SetProperty(ref this.canShowFixed, value, "CanShowFixed");
            }
        }

        [DependsOn("IsConnectorVariable")]
        public bool IsConnectorVariable => this.Variable.IsConnectorVariable;

        /// <summary>
        /// A "State" variable cannot be fixed in Dynamic mode, and a "Derivative" variable cannot
        /// be fixed in any mode; names are compared ignoring case. For example, a State variable
        /// gives false in Dynamic and true in any other mode.
        /// </summary>
        private bool CalculateCanShowFixed(SimulationMode simulationMode)
        {
            if (simulationMode == SimulationMode.Dynamic && string.Equals(this.Variable.VarTypeAttribute, "State", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return !string.Equals(this.Variable.VarTypeAttribute, "Derivative", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Counts the list from Units, which includes the inserted "Default (...)" entry when
        /// DefaultUnit is set.
        /// </summary>
        public Visibility CanShowUnits => this.Units.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Returns an empty string when the variable points to no actual variable key, and
        /// otherwise the key shortened by GetOriginalPrimaryKeySuffix(2).
        /// </summary>
        [DependsOn("ActualVariableKey")]
        public string ActualVariableKey
        {
            get
            {
                var actualVarName = string.Empty;
                if (!string.IsNullOrEmpty(this.Variable.ActualVariableKey))
                {
                    actualVarName = new PrimaryKey(this.Variable.ActualVariableKey).GetOriginalPrimaryKeySuffix(2);
                }
                return actualVarName;
            }
        }

        [DependsOn("GuiPrecision")]
        public string Precision
        {
            get { return this.Variable.GuiPrecision; }
            set { this.Variable.GuiPrecision = value; }
        }

        [DependsOn("PrimaryKeyInfo")]
        public string PrimaryKey => this.Variable.PrimaryKeyInfo.OriginalKey;

        [DependsOn("PrimaryKeyInfo")]
        public string OriginalPrimaryKey => this.Variable.PrimaryKeyInfo.OriginalKey;

        [DependsOn("ServerError")]
        public bool IsError => this.Variable.ServerError;

        /// <summary>
        /// Reports only the first entry of the variable's error list, or None when the list is
        /// empty.
        /// </summary>
        public override ModelErrorType ErrorType => this.Variable.ErrorList.Count > 0 ? this.Variable.ErrorList[0].ErrorType : ModelErrorType.None;

        /// <summary>
        /// Set true by the constructor and cleared by VariablePropertyChanged when ErrorType or
        /// ErrorTypeNotified arrives; each clear raises this property's change.
        /// </summary>
        public bool IsErrorTypeNotificationInProgress { get; set; }

        [DependsOn("IsSpecifiedOverridden")]
        public bool IsSpecifiedOverridden => this.Variable.IsSpecifiedOverridden;

        [DependsOn("SpecificationLockInCurrentMode")]
        public SpecificationLockOptions SpecificationLockInCurrentMode => this.Variable.SpecificationLockInCurrentMode;

        [DependsOn("IsTrackingDefault")]
        public bool IsTrackingDefault => this.Variable.IsTrackingDefault;

        [DependsOn("IsValueOutOfRange")]
        public bool IsValueOutOfRange => this.Variable.IsValueOutOfRange;

        [DependsOn("IsValueConfirmationRequired")]
        public bool IsValueConfirmationRequired => this.Variable.IsValueConfirmationRequired;

        public string SpecificationTooltip => this.GetSpecificationTooltip();

        /// <summary>
        /// Each read starts a new lookup and returns a new NotifyTaskCompletion rather than reusing
        /// an earlier one.
        /// </summary>
        public NotifyTaskCompletion<string> SpecSetInfo => this.GetNotifyTaskCompletion();

        /// <summary>
        /// The continuation is scheduled on the synchronization context that is current when the
        /// property is read, so LastSpecSetInfo is written back on that thread. Reading this
        /// property from a thread without a synchronization context makes
        /// FromCurrentSynchronizationContext throw. If the lookup faults, reading Result rethrows
        /// the error inside the continuation.
        /// </summary>
        private NotifyTaskCompletion<string> GetNotifyTaskCompletion()
        {
            return new NotifyTaskCompletion<string>(
           TooltipHelper.GetSpecSetInfo(this.simulation.MainFlowsheet, this.IsSpecifiedOverridden, this.Variable.SpecSet)
           .ContinueWith((Task<string> setInfoTask) =>
           {
               this.LastSpecSetInfo = setInfoTask.Result;

               return setInfoTask.Result;
           }, TaskScheduler.FromCurrentSynchronizationContext()));

        }
        /// <summary>
        /// The getter puts the current SpecificationTooltip in front of the cached spec set text.
        /// The setter stores only the lookup result and raises LastSpecSetInfo.
        /// </summary>
        public string LastSpecSetInfo
        {
            get { return this.SpecificationTooltip + this.lastSpecSetInfo; }
            set { this.lastSpecSetInfo = value; this.OnPropertyChanged("LastSpecSetInfo"); }
        }

        [DependsOn("BadgeColor")]
        public BadgeColor BadgeColor => this.Variable.BadgeColor;

        /// <summary>
        /// The variable's own badge tooltip wins, and ServerVarTooltip is used only when it is null
        /// or empty.
        /// </summary>
        [DependsOn("BadgeTooltip", "ServerVarTooltip")]
        public virtual string BadgeTooltip
        {
            get
            {
                return string.IsNullOrEmpty(this.Variable.BadgeTooltip)
                           ? this.Variable.ServerVarTooltip
                           : this.Variable.BadgeTooltip;
            }
        }

        [DependsOn("VarTypeAttribute")]
        public string Attribute => this.Variable.VarTypeAttribute;

        [DependsOn("SolvedStatus")]
        public string SolvedStatus => this.Variable.SolvedStatus;

        [DependsOn("IsOrphan")]
        public bool IsOrphan => this.Variable.IsOrphan;

        /// <summary>
        /// The PortTemplate case comes first, so a PortTemplate owner gives its SubmodelName before
        /// the IModel case is tried. Any other owner gives null.
        /// </summary>
        [DependsOn("Owner")]
        public string ModelName
        {
            get
            {
                switch (this.Variable.Owner)
                {
                    case PortTemplate portModel:
                        return portModel.SubmodelName;
                    case IModel unitModel:
                        return unitModel.Name;

                    default:
                        return null;
                }
            }
        }

        [DependsOn("ArraySize")]
        public int ArraySize { get => this.Variable.ArraySize; set => this.Variable.GuiSetArraySize(value); }

        [DependsOn("ServerFixFreeToolTip")]
        public string ServerFixFreeToolTip => this.Variable.ServerFixFreeToolTip;

        /// <summary>
        /// When DefaultUnit is set, a "Default (...)" entry with the unit's display name goes at
        /// index 0 of the list from GetUnits. When GetUnits returns null, null is returned and
        /// nothing is inserted.
        /// </summary>
        [DependsOn("ServerVarType", "DefaultUnit")]
        public override ObservableCollection<string> Units
        {
            get
            {
                var result = this.ClientDataModel.GetUnits(this.Variable.ServerVarType);
                if (this.DefaultUnit != null)
                {
                    result?.Insert(0, string.Format(CultureInfo.CurrentCulture, "Default ({0})", this.Variable.ServerVarType.GetUOMDisplayName(this.DefaultUnit)));
                }
                return result;
            }
        }

        /// <summary>
        /// Chooses among four messages by scalar/array and invariant, then always adds the
        /// Shift+click hint on a new line, matching the Shift check in AcceptCurrentValue.
        /// </summary>
        [DependsOn("IsScalar", "IsInvariant")]
        public string RequiredBadgeToolTip => ((this.Variable.IsScalar ?
                                               (this.Variable.IsInvariant ?
                                               StringResources.RequiredBadgeToolTipForInvariant :
                                               StringResources.RequiredBadgeToolTip) :
                                               (this.Variable.IsInvariant ?
                                               StringResources.RequiredBadgeToolTipForInvariantArrayVar :
                                                StringResources.RequiredBadgeArrayToolTipMessage))
                                               + Environment.NewLine + StringResources.ShiftClickToConfirm);


        /// <summary>
        /// Array variables always get the array message; scalars prefer ServerVarTooltip and fall
        /// back to the generic range text.
        /// </summary>
        [DependsOn("IsScalar", "ServerVarTooltip")]
        public string RangeBadgeToolTip => !this.Variable.IsScalar ? StringResources.RangeBadgeArrayToolTipMessage :
                                                                      (!string.IsNullOrEmpty(this.Variable.ServerVarTooltip) ? this.Variable.ServerVarTooltip : StringResources.RangeBadgeToolTip);

        [DependsOn("DefaultUnit")]
        public string DefaultUnit => this.Variable.DefaultUnit;

        [DependsOn("IsUomSetByUser")]
        public bool IsUomSetByUser => this.Variable.IsUomSetByUser;

        public static string DefaultBadgeToolTip => StringResources.DefaultBadgeToolTip;

        public static string SetByUserBadgeToolTip => StringResources.SetByUserToolTip;

        [DependsOn("IsScalar")]
        public string SolvedBadgeToolTip => this.Variable.IsScalar ? StringResources.SolvedBadgeToolTipMessage :
                                                                     StringResources.SolvedBadgeArrayToolTipMessage;

        /// <summary>
        /// Without a server variable type no tooltip is offered, whatever the variable holds.
        /// </summary>
        [DependsOn("ServerVarType", "InvalidMinMaxTooltip")]
        public string InvalidMinMaxTooltip
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Variable.ServerVarType))
                {
                    return null;
                }
                return this.Variable.InvalidMinMaxTooltip;
            }
        }

        /// <summary>
        /// Reads false without a server variable type, but the setter writes to the variable
        /// unconditionally.
        /// </summary>
        [DependsOn("ServerVarType", "IsMinMaxInvalid")]
        public bool IsMinMaxInvalid
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Variable.ServerVarType))
                {
                    return false;
                }
                return this.Variable.IsMinMaxInvalid;
            }

            set
            {
                this.Variable.IsMinMaxInvalid = value;
            }
        }

        [DependsOn("SequenceId")]
        public override int SequenceId => this.Variable.SequenceId;

        public int GroupSequenceId { get; set; }

        public int ElementSequenceId { get; set; }

        [DependsOn("IsFavoriteOverridden")]
        public bool IsFavoriteOverridden => this.Variable.IsFavoriteOverridden;

        public static bool IsArrayVariableElement => false;

        public string ModelType => ExtractInformation.GetModelType(this.Variable);

        /// <summary>
        /// Some notifications need extra work first: ErrorType and ErrorTypeNotified end the
        /// loading state, and tracking changes are forwarded to every element view model because
        /// their tracking properties depend on this variable. Every notification, including those,
        /// then runs through the property and method maps.
        /// </summary>
        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                // GroupIsExpandedByDefault is raised when the value is out of range or the error
                // is ErrorWithVariable or None, so the view can re-evaluate whether the group
                // starts expanded.
                case "ErrorType":
                    this.IsErrorTypeNotificationInProgress = false;
                    this.OnPropertyChanged("IsErrorTypeNotificationInProgress");
                    if (this.IsValueOutOfRange || this.ErrorType == ModelErrorType.ErrorWithVariable ||
                        this.ErrorType == ModelErrorType.None)
                    {
                        this.OnPropertyChanged("GroupIsExpandedByDefault");   ////Expand variables if it was out of range while loading
                    }

                    break;

                case "ErrorTypeNotified":
                    this.IsErrorTypeNotificationInProgress = false;
                    this.OnPropertyChanged("IsErrorTypeNotificationInProgress");
                    break;

                case "IsTrackingGlobalOff":
                case "IsTrackingGlobal":
                    this.OnPropertyChanged("IsTrackingGlobalOn");
                    this.OnPropertyChanged("IsTrackingGlobalToolTip");
                    foreach (var varElementViewModel in this.VariableElement)
                    {
                        varElementViewModel.OnPropertyChanged("IsTrackingGlobalToolTip");
                        varElementViewModel.OnPropertyChanged("IsTrackingGlobalOn");
                    }

                    break;
            }

            // Re-raises each property of this class whose DependsOn names the changed model
            // property; for example, a ServerFixed change re-raises Fixed.
            this.MappedPropertyChanged(PropertiesMapping, e);

            this.MappedMethodInvoke(MethodsMapping, e);
           
        }

        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset actions on the model collection
        /// leave the element view models as they are.
        /// </summary>
        private void VariableElementsCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.AddVariableElement(e.NewItems.Cast<VariableElement>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveVariableElement(e.OldItems.Cast<VariableElement>());
                    break;
            }
        }

        /// <summary>
        /// Every new element is hooked so a later IsSpecifiedOverridden change can still add it,
        /// even if the filter keeps it out now. The existence check used by Refresh is not made
        /// here.
        /// </summary>
        private void AddVariableElement(IEnumerable<VariableElement> newItems)
        {
            foreach (VariableElement element in newItems)
            {
                element.PropertyChanged += this.VariableElementPropertyChanged;
                if (this.CanAddElement(element))
                {
                    this.AddVariableElementViewModel(element);
                }
            }
        }

        /// <summary>
        /// Insert places the view model at the element's own Index. When the filter has left gaps,
        /// Index can exceed the count; Insert then throws and the view model is appended instead.
        /// For example, with two rows shown, an element with Index 5 lands at position 2.
        /// </summary>
        private void AddVariableElementViewModel(VariableElement varElement)
        {
            var viewModel = new VariableElementViewModel(varElement, this.ClientDataModel, monitoringService);
            try
            {
                VariableElement.Insert(varElement.Index, viewModel);
            }
            catch (Exception)
            {
                // If the insertion index is out of bounds, put the element on the end of the set.
                VariableElement.Add(viewModel);
            }
        }

        /// <summary>
        /// Matches view models by element Name, ignoring case, and cleans up the first match before
        /// removing it; an element with no view model is only unhooked.
        /// </summary>
        private void RemoveVariableElement(IEnumerable<VariableElement> removedItems)
        {
            foreach (VariableElement element in removedItems)
            {
                element.PropertyChanged -= this.VariableElementPropertyChanged;
                VariableElementViewModel viewModel =
                    this.VariableElement.FirstOrDefault(item => string.Equals(item.VariableElement.Name, element.Name, StringComparison.OrdinalIgnoreCase));
                if (viewModel != null)
                {
                    viewModel.CleanUp();
                    this.VariableElement.Remove(viewModel);
                }
            }
        }

        /// <summary>
        /// Unhooks and cleans up every child before clearing, so no element keeps a handler
        /// pointing back at this view model.
        /// </summary>
        private void RemoveAllVariableElement()
        {
            foreach (var viewModel in VariableElement)
            {
                viewModel.VariableElement.PropertyChanged -= this.VariableElementPropertyChanged;
                viewModel.CleanUp();
            }

            VariableElement.Clear();
        }

        private void RegisterModelPropertyChangedEvent()
        {
            if (this.modelOwner != null)
            {
                this.modelOwner.PropertyChanged += this.VarModelOnPropertyChanged;
            }
        }

        private void UnregisterModelPropertyChangedEvent()
        {
            if (this.modelOwner != null)
            {
                this.modelOwner.PropertyChanged -= this.VarModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// The owning model's rename or key change is passed on to ModelName and FullModelPath,
        /// including each element's FullModelPath.
        /// </summary>
        private void VarModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    this.OnPropertyChanged("ModelName");
                    break;
                case "PrimaryKey":
                    this.OnPropertyChanged("FullModelPath");
                    foreach (VariableElementViewModel variableElementViewModel in this.VariableElement)
                    {
                        variableElementViewModel.OnPropertyChanged("FullModelPath");
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The collection is filled before any handler is hooked, so building the initial rows
        /// raises no element notifications here.
        /// </summary>
        private void AddVariableElementAndSubscribeChangeEvents()
        {
            this.RefreshVariableElementsCollection();
            this.SubscribeChangeEvents();
        }

        /// <summary>
        /// canShowFixed is written to the field directly, so no CanShowFixed change is raised
        /// during construction.
        /// </summary>
        private void SubscribeChangeEvents()
        {
            this.Variable.PropertyChanged += this.VariablePropertyChanged;
            this.SubscribeVariableElementEvents();
            this.SubscribeGroupPropertyChangedEvent();
            this.canShowFixed = this.CalculateCanShowFixed(this.simulation.CurrentSimulationMode);

            // We are more interested in whether it's dynamic or steady state now.
            this.simulation.PropertyChanged += this.SimulationModePropertyChanged;
            this.RegisterModelPropertyChangedEvent();
        }

        /// <summary>
        /// The exact counterpart of SubscribeChangeEvents; public so a caller can detach the model
        /// handlers without also clearing the element view models as UnregisterEvents does.
        /// </summary>
        public void UnSubscribeChangeEvents()
        {
            this.Variable.PropertyChanged -= this.VariablePropertyChanged;
            this.UnSubscribeVariableElementEvents();
            this.UnSubscribeGroupPropertyChangedEvent();
            this.simulation.PropertyChanged -= this.SimulationModePropertyChanged;
            this.UnregisterModelPropertyChangedEvent();
        }

        /// <summary>
        /// Hooks the collection first and then each existing element. Elements added later are
        /// hooked in AddVariableElement.
        /// </summary>
        private void SubscribeVariableElementEvents()
        {
            this.Variable.VariableElements.CollectionChanged += this.VariableElementsCollectionChanged;
            foreach (VariableElement element in this.Variable.VariableElements)
            {
                element.PropertyChanged += this.VariableElementPropertyChanged;
            }
        }

        /// <summary>
        /// The elements currently in the collection are unhooked. An element removed from the
        /// collection earlier was already unhooked in RemoveVariableElement.
        /// </summary>
        private void UnSubscribeVariableElementEvents()
        {
            foreach (VariableElement element in this.Variable.VariableElements)
            {
                element.PropertyChanged -= this.VariableElementPropertyChanged;
            }

            this.Variable.VariableElements.CollectionChanged -= this.VariableElementsCollectionChanged;
        }

        /// <summary>
        /// Stores the group it hooked, null included, so unsubscribing later targets this exact
        /// object.
        /// </summary>
        private void SubscribeGroupPropertyChangedEvent()
        {
            var grp = Variable.GroupObject;
            this.subscribedGroup = grp;
            if (grp != null)
                grp.PropertyChanged += this.GroupPropertyChanged;
        }

        private void UnSubscribeGroupPropertyChangedEvent()
        {
            // The group stored at subscribe time is used, so its handler is removed even if
            // GroupObject has changed since subscribing.
            var grp = this.subscribedGroup;
            this.subscribedGroup = null;
            if (grp != null)
                grp.PropertyChanged -= this.GroupPropertyChanged;
        }

        #region IGridDataItem

        public bool IsParameterEnumerationType => false;

        [DependsOn("Owner")]
        public bool IsPortInstanceParameter => this.Variable.Owner is PortInstance;
        #endregion

        #region IGridDataItem

        public bool IsRemoved { get; set; }

        /// <summary>
        /// A change rebuilds the rows. Switching on removes rows whose element is not overridden;
        /// switching off adds the missing rows back at their Index positions.
        /// </summary>
        public bool IsSpecifiedOverriddenEnabled
        {
            get
            {
                return this.isSpecifiedOverriddenEnabled;
            }

            set
            {
                if (this.IsSpecifiedOverriddenEnabled != value)
                {
                    this.isSpecifiedOverriddenEnabled = value;
                    this.RefreshVariableElementsCollection();
                }
            }
        }

        /// <summary>
        /// Elements are visited in ascending Index so inserts fill gaps in order. For example, with
        /// filtered rows for elements 1 and 3, switching the filter off inserts element 0 at 0 and
        /// element 2 at 2, giving 0, 1, 2, 3. Elements that already have a row are skipped.
        /// </summary>
        private void RefreshVariableElementsCollection()
        {
            foreach (VariableElement element in
                this.Variable.VariableElements.OrderBy(item => item.Index))
            {
                if (this.IsSpecifiedOverriddenEnabled)
                {
                    this.AddOrRemoveElement(element);
                }
                else
                {
                    this.AddVariableElementViewModelIfNotExist(element);
                }
            }
        }

        /// <summary>
        /// With the filter off every element qualifies; with it on, only elements whose
        /// IsSpecifiedOverridden is true.
        /// </summary>
        private bool CanAddElement(IVariableElement element)
        {
            return this.IsSpecifiedOverriddenEnabled == false || element.IsSpecifiedOverridden == true;
        }

        /// <summary>
        /// Looks up by element PrimaryKey, ignoring case, and returns the first match or null.
        /// </summary>
        private VariableElementViewModel GetVariableElementViewModel(IVariableElement element)
        {
            return this.VariableElement.FirstOrDefault(item => item.VariableElement.PrimaryKey.Equals(element.PrimaryKey, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Only IsSpecifiedOverridden changes matter, and only while the filter is on; with the
        /// filter off the row stays whatever the flag.
        /// </summary>
        private void VariableElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Equals(e.PropertyName, "IsSpecifiedOverridden", StringComparison.OrdinalIgnoreCase))
            {
                VariableElement element = (VariableElement)sender;
                if (this.IsSpecifiedOverriddenEnabled)
                {
                    this.AddOrRemoveElement(element);
                }
            }
        }

        /// <summary>
        /// Makes the row set follow the element flag: add when overridden and no row exists, and
        /// remove when not overridden.
        /// </summary>
        private void AddOrRemoveElement(VariableElement element)
        {
            if (element.IsSpecifiedOverridden)
            {
                this.AddVariableElementViewModelIfNotExist(element);
            }
            else
            {
                this.RemoveElementViewModel(element);
            }
        }

        private void AddVariableElementViewModelIfNotExist(VariableElement element)
        {
            if (this.GetVariableElementViewModel(element) == null)
            {
                this.AddVariableElementViewModel(element);
            }
        }

        /// <summary>
        /// IsRemoved is set before CleanUp so the row is marked removed by the time it is cleaned
        /// up and taken out of the collection.
        /// </summary>
        private void RemoveElementViewModel(IVariableElement element)
        {
            VariableElementViewModel viewModel = this.GetVariableElementViewModel(element);
            if (viewModel != null)
            {
                viewModel.IsRemoved = true;
                viewModel.CleanUp();
                this.VariableElement.Remove(viewModel);
            }
        }

        /// <summary>
        /// The same key that the Value setter passes to ResetValuesToDefaultForVarAndParams when
        /// the text is blank.
        /// </summary>
        public string FullName => this.PrimaryKey;

        public bool HasChildElements => !this.IsScalar;

        #endregion

    }
}
