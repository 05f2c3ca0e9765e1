using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.Parameters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.SimManager
{
    public class ParameterViewModel : VariableAndParameterBase, IEditSimObject, ISimulationManagerSelectedItem, ISimulationManagerViewModelBase
    {
        #region Class Variables
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;
        private readonly IMonitoringService monitoringService;
        private string name;
        private bool isExpanded;
        private readonly IObjectPropertiesService objectPropertiesService;
        private readonly string uniqueId;
        private bool isItemSelected;
        private bool isInEditMode;
        private string fluidTypeFullName;
        private string curveTypeFullName;
        private string modelTypeFullName;
        private readonly ObservableCollection<MenuItemViewModel> fluidTypesMenu = new ObservableCollection<MenuItemViewModel>();
        private readonly ObservableCollection<MenuItemViewModel> curveTypesMenu = new ObservableCollection<MenuItemViewModel>();
        private readonly ObservableCollection<MenuItemViewModel> modelTypesMenu = new ObservableCollection<MenuItemViewModel>();
        private IFilterService filterService;
        private bool isFiltered = true;
        #endregion

        static ParameterViewModel()
        {
            // The mappings are built once for the type and shared by all instances, linking
            // parameter property names to the properties and methods of this view model that
            // depend on them.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ParameterViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ParameterViewModel>();
        }

        #region Properties
        public ICommand SetFluidOrCurveOrModelType { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="ParameterViewModel" /> class.
        /// </summary>
        /// <param name="monitoringService">monitoring service</param>
        /// <param name="parameter">Target Parameter</param>
        /// <param name="clientDataModel">Instance of <see cref="IClientDataModel" /></param>
        /// <param name="objectPropertiesService">Instance of <see cref="IObjectPropertiesService" /></param>
        /// <param name="filterService">Instance of <see cref="IFilterService" /></param>
        public ParameterViewModel(IMonitoringService monitoringService, IParameter parameter, IClientDataModel clientDataModel, IFilterService filterService, IObjectPropertiesService objectPropertiesService = null)
            : base(clientDataModel)
        {
            ParameterChildren = new ObservableRangeCollection<ParameterElementViewModel>();
            this.monitoringService = monitoringService;
            AssertUtilities.IsNotNull(parameter);
            // A new id is made for each instance, so two view models of the same parameter never
            // share one.
            uniqueId = Guid.NewGuid().ToString();
            InitializeClassVariables(parameter);
            InitializeCommands();
            this.filterService = filterService;
            // The filter service holds this handler until RemoveHandlers runs, so the filter
            // service must be set before RefreshFilter is called.
            this.filterService.PropertyChanged += FilterServicePropertyChanged;
            // Runs after InitializeClassVariables because the filter reads the parameter's primary
            // key levels.
            RefreshFilter();
            this.objectPropertiesService = objectPropertiesService;
        }

        void FilterServicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only parameter filter changes affect visibility; other filter service properties are
            // ignored.
            if (e.PropertyName == "ParameterFilter")
            {
                RefreshFilter();
            }
        }
        
		/// <summary>
        /// Gets the Rename Command
        /// </summary>
        public ICommand RenameCommand { get; private set; }

        /// <summary>
        /// Gets the SetEditMode Command
        /// </summary>
        public ICommand EditModeCommand { get; private set; }

        /// <summary>
        /// Gets the SetReadOnlyMode Command
        /// </summary>
        public ICommand ReadOnlyModeCommand { get; private set; }

        /// <summary>
        /// Gets the Delete Command
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Command to navigate to <see cref="ISimObject" /> properties page.
        /// </summary>
        public ICommand ParameterPropertiesCommand { get; private set; }

		/// <summary>
        /// Gets a value indicating whether this instance is hidden.
        /// </summary>
        /// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
        public bool IsHidden
        {
            // Parameters are never hidden in the tree.
            get { return false; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value><c>true</c> if this instance is expanded; otherwise, <c>false</c>.</value>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { SetProperty(ref isExpanded, value); }
        }

        

        /// <summary>
        /// Gets the underlying Parameter.
        /// </summary>
        public IParameter Parameter { get; private set; }

        /// <summary>
        /// Gets the Parameter children.
        /// </summary>
        public ObservableRangeCollection<ParameterElementViewModel> ParameterChildren { get; }

        /// <summary>
        /// Gets if the underlying <see cref="IParameter" /> is a scalar value or a vector.
        /// </summary>
        [DependsOn("IsScalar")]
        public bool IsScalar
        {
            get { return Parameter.IsScalar; }
        }

        /// <summary>
        /// Gets or sets if the ViewModel is in edit mode.
        /// </summary>
        public bool IsInEditMode
        {
            get { return isInEditMode; }
            // Edit mode can be turned on only for scalar parameters; for vectors it always stays
            // false.
            set { SetProperty(ref isInEditMode, value && IsScalar); }
        }

        /// <summary>
        /// Gets the unique Id.
        /// </summary>
        public string UniqueId
        {
            get { return uniqueId; }
        }

        /// <summary>
        /// Gets or sets the name of the underlying Parameter.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        /// <summary>
        /// Gets or sets Description of the underlying Parameter.
        /// </summary>
        public string Description
        {
            get { return Parameter.Description; }
            set { Parameter.UpdateValueOnServer("Description", value); }
        }

        /// <summary>
        /// Gets or sets server parameter type.
        /// </summary>
        public string ParameterType
        {
            get { return Parameter.ServerParameterType; }
            set { Parameter.UpdateValueOnServer("ServerParameterType", value); }
        }

        /// <summary>
        /// Gets Type of the underlying Parameter.
        /// </summary>
        public string ParameterTypeValue
        {
            // Falls back to the server type when the GUI type has no display name.
            get { return GetVariableDisplayName(Parameter.GuiParameterType) ?? Parameter.ServerParameterType; }
        }

        /// <summary>
        /// Gets the Second Precedence error info for the underlying Parameter.
        /// </summary>
        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo
        {
            get { return Parameter.SecondPrecedenceErrorInfo; }
        }

        /// <summary>
        /// Gets if parameter's subsystem is not found in the given filter.
        /// </summary>
        public bool IsFiltered
        {
            get { return isFiltered; }
            private set { SetProperty(ref isFiltered, value); }
        }
       
        [DependsOn("DefaultUnit")]
        public string DefaultUnit
        {
            get { return Parameter.DefaultUnit; }
        }

        [DependsOn("IsSetByUser")]
        public bool IsUomSetByUser
        {
            get { return Parameter.IsSetByUser; }
        }
       
        [DependsOn("DisplayUnits")]
        public override string DisplayUnits
        {
            get { return Parameter.DisplayUnits; }
            set
            {

                // An empty choice is ignored, and so is any choice while the parameter has no
                // display units, which keeps unitless parameters unitless.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(Parameter.DisplayUnits))
                {
                    // The update is sent when the unit changes, or when the same unit is chosen
                    // while the current one is not user-set, so picking the default unit
                    // explicitly still marks it as set by the user.
                    if ((Parameter.DisplayUnits == value && !IsUomSetByUser) || Parameter.DisplayUnits != value)
                    {
                        Parameter.UpdateDisplayUnits(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets value of the underlying Parameter.
        /// </summary>
        [DependsOn("DisplayUnits", "Value", "InternalUnit", "ServerParameterType")]
        public string Value
        {
            get
            {
                string fullName;
                // Without display units the value has no unit and is shown as text; model types
                // also refresh their tooltip with the full name.
                if (string.IsNullOrEmpty(Parameter.DisplayUnits))
                {
                    if (Parameter.ServerParameterType == "Model Type")
                    {
                        string valueString = GetParameterValue(out fullName);
                        ModelTypeToolTip = fullName;
                        return valueString;
                    }
                    return CommonUtilities.ConvertType<string>(Parameter.Value);
                }

                // A value that is null or not numeric shows as 0 in the chosen units, not as blank
                // text.
                double valueAsDouble = 0;
                if (Parameter.Value != null && double.TryParse(Parameter.Value.ToString(), out valueAsDouble))
                {
                    // The stored value is converted between the internal unit and the display unit
                    // before being shown, so the same number reads differently as the chosen units
                    // change.
                    valueAsDouble = Parameter.UomConverter().Convert(Parameter.DisplayUnits, Parameter.InternalUnit, Parameter.ServerParameterType, valueAsDouble);
                }

                return CommonUtilities.ConvertType<string>(valueAsDouble);
            }
            set
            {
                // Only entries the helper accepts for this server parameter type are sent;
                // anything else is dropped without touching the parameter.
                if (ParameterHelper.CanSendParameterValueToServer(value, Parameter.ServerParameterType))
                {
                    var newValue = value;
                    if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(Parameter.InternalUnit) && !string.IsNullOrEmpty(Parameter.DisplayUnits))
                    {
                        // The valuees that takes input from textbox should be in displayUnit so the converter converts it to display unit
                        // but as the display unit itself is same, value should not be with display units, it should be with internal unit.
                        // Hence we are reversing whatever is happening in the property getter.
                        newValue = Parameter.UomConverter().Convert(Parameter.InternalUnit, Parameter.DisplayUnits, Parameter.ServerParameterType, CommonUtilities.ConvertType<double>(value)).ToString(CultureInfo.InvariantCulture);
                    }

                    // With no current value nothing is written, even if the entry passed the check
                    // above.
                    if (Parameter.Value != null)
                    {
                        // The value is written when the compared text differs, or when the current
                        // value was not set by the user, so that re-entering the same text still
                        // marks a default value as user-set.
                        if (Parameter.Value.ToString() != newValue || !Parameter.IsSetByUser)
                        {
                            Parameter.Value = newValue;
                        }
                    }
                }
            }
        }

        [DependsOn("ServerParameterType", "DefaultUnit")]
        public override ObservableCollection<string> Units
        {
            get 
            {
                // The units list may be null for a type with no units; callers must handle that.
                ObservableCollection<string> units = ClientDataModel.GetUnits(Parameter.ServerParameterType);
                if (Parameter.DefaultUnit != null && units != null)
                {
                    // The default entry is inserted at index 0, so this list is one longer than
                    // the server's unit list. With a default unit of K, the first item reads
                    // "Default (" plus the display name of K plus ")".
                    units.Insert(0, string.Format(CultureInfo.CurrentCulture, "Default ({0})", DataServices.Helpers.BaseUomConverter.GetUOMDisplayName(Parameter.ServerParameterType, DefaultUnit)));
                }
                return units;
            }
        }

        [DependsOn("ServerParameterEnumValues")]
        public IEnumerable<string> ParameterEnumValues
        {
            get
            {
                // An empty or null list yields no choices instead of one blank entry; "A,B" yields
                // "A" and "B" with no trimming of spaces.
                return string.IsNullOrEmpty(Parameter.ServerParameterEnumValues) ? Array.Empty<string>() : Parameter.ServerParameterEnumValues.Split(',');
            }
        }

        /// <summary>
        /// Gets the Badge Color assigned to the underlying Parameter.
        /// </summary>
        [DependsOn("BadgeColor")]
        public BadgeColor BadgeColor
        {
            get { return Parameter.BadgeColor; }
        }

        /// <summary>
        /// Gets the ErrorType for the underlying Parameter.
        /// </summary>
        [DependsOn("ErrorList")]
        public override ModelErrorType ErrorType
        {
            get
            {
                AssertUtilities.IsNotNull(Parameter);
                AssertUtilities.IsNotNull(Parameter.ErrorList);
                return Parameter.ErrorList.CalculatePrecedenceError();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter can be edited.
        /// </summary>
        [DependsOn("AllowUomEdit", "IsScalar")]
        public bool AllowUomEdit
        {
            // Unit editing is offered only for scalars, whatever the parameter itself allows.
            get { return Parameter.AllowUomEdit && Parameter.IsScalar; }
            set
            {
                Parameter.AllowUomEdit = value;
            }
        }

        /// <summary>
        /// Gets if a tool tip for the badge indicating that the return is required.
        /// </summary>
        [DependsOn("InvariantType")]
        public string RequiredBadgeToolTip
        {
            get { return ParameterHelper.GetInvariantTooltip(Parameter.InvariantType); }
        }

        /// <summary>
        /// Gets if a tool tip for the badge indicating that the return is out of range should be visible.
        /// </summary>
        public static string RangeBadgeToolTip
        {
            get { return StringResources.RangeBadgeToolTipMessage; }
        }

        [DependsOn("BadgeColor", "ErrorList")]
        public string BadgeTooltip
        {
            get
            {
                var errorType = this.Parameter.ErrorList?.CalculatePrecedenceError();
                // No errors, or only warnings, fall back to the badge colour tooltip; errors above
                // warning show the tooltip of the highest-precedence error instead.
                if (errorType == null || errorType == ModelErrorType.None || errorType == ModelErrorType.Warning)
                {
                    return TooltipHelper.BadgeToolTip(Parameter.BadgeColor);
                }

                return Parameter.ErrorList.GetErrorInfoAndToolTip(errorType.Value).Tooltip;
            }
        }

        /// <summary>
        /// Gets if the Parameter is of Enumeration type or not.
        /// </summary>
        [DependsOn("IsParameterEnumerationType", "IsScalar")]
        public bool IsParameterEnumerationType
        {
            // Vectors never count as enumerations here, even when the parameter type is one.
            get { return Parameter.IsParameterEnumerationType && Parameter.IsScalar; }
        }

        /// <summary>
        /// Gets if the Parameter is read only or Not.
        /// </summary>
        [DependsOn("IsParameterReadOnly")]
        public bool IsParameterReadOnly
        {
            get { return Parameter.IsParameterReadOnly; }
        }

        /// <summary>
        /// Gets if the Parameter is of Fluid type or not.
        /// </summary>
        [DependsOn("GuiParameterType", "IsScalar")]
        public bool IsParameterFluidType
        {
            get { return Parameter.IsScalar && string.Equals(Parameter.GuiParameterType, "Fluid Type", StringComparison.Ordinal); }
        }

        /// <summary>
        /// Gets if the Parameter is of Curve type or not.
        /// </summary>
        [DependsOn("GuiParameterType", "IsScalar")]
        public bool IsParameterCurveType
        {
            get { return Parameter.IsScalar && string.Equals(Parameter.GuiParameterType, "Curve Type", StringComparison.Ordinal); }
        }

        /// <summary>
        /// Gets if the Parameter is of Model type or not.
        /// </summary>
        [DependsOn("GuiParameterType", "IsScalar")]
        public bool IsParameterModelType
        {
            // Unlike the other type flags, this does not require a scalar parameter.
            get { return string.Equals(Parameter.GuiParameterType, "Model Type", StringComparison.Ordinal); }
        }

        /// <summary>
        /// Gets if the Parameter is of String type or not.
        /// </summary>
        [DependsOn("GuiParameterType", "IsScalar")]
        public bool IsParameterStringType
        {
            get { return IsScalar && string.Equals(Parameter.GuiParameterType, "String", StringComparison.Ordinal); }
        }

        /// <summary>
        /// Gets the SequenceId for this object.
        /// </summary>
        [DependsOn("SequenceId")]
        public override int SequenceId
        {
            get { return Parameter.SequenceId; }
        }

        /// <summary>
        /// Gets if the Parameter is other then Fluid, Enumeration, Curve, Model or String type or not.
        /// </summary>
        [DependsOn("GuiParameterType", "IsScalar")]
        public bool IsParameterOtherType
        {
            get
            {
                // True only for scalars whose GUI type is none of the five named types; exactly
                // one of these flags is true for a scalar, counting the enumeration flag.
                return Parameter.IsScalar
                       && !string.Equals(Parameter.GuiParameterType, "Fluid Type", StringComparison.Ordinal)
                       && !string.Equals(Parameter.GuiParameterType, "Enumeration", StringComparison.Ordinal)
                       && !string.Equals(Parameter.GuiParameterType, "Curve Type", StringComparison.Ordinal)
                       && !string.Equals(Parameter.GuiParameterType, "Model Type", StringComparison.Ordinal)
                       && !string.Equals(Parameter.GuiParameterType, "String", StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// Gets or sets if the item is selected.
        /// </summary>
        public bool IsItemSelected
        {
            get { return isItemSelected; }
            set { SetProperty(ref isItemSelected, value); }
        }

        /// <summary>
        /// Gets if the underlying parameter still exists and can be edited.
        /// </summary>
        [DependsOn("Editable")]
        public bool Editable
        {
            get { return Parameter.Editable; }
        }

        public string FluidTypeToolTip
        {
            get
            {
                return fluidTypeFullName;
            }
            set
            {
                SetProperty(ref fluidTypeFullName, value);
            }
        }

        public string CurveTypeToolTip
        {
            get
            {
                return curveTypeFullName;
            }
            set
            {
                SetProperty(ref curveTypeFullName, value);
            }
        }

        public string ModelTypeToolTip
        {
            get
            {
                return modelTypeFullName;
            }
            set
            {
                SetProperty(ref modelTypeFullName, value);
            }
        }

        /// <summary>
        /// Reading this also refreshes the fluid type tooltip, so the tooltip follows the value
        /// each time it is re-evaluated.
        /// </summary>
        [DependsOn("Value")]
        public string FluidType
        {
            get
            {
                string fullName;
                string fluid = GetParameterValue(out fullName);
                this.FluidTypeToolTip = fullName;
                return fluid;
            }
        }

        [DependsOn("Value")]
        public string CurveType
        {
            get
            {
                string fullName;
                string curve = GetParameterValue(out fullName);
                this.CurveTypeToolTip = fullName;
                return curve;
            }
        }

        /// <summary>
        /// Model type parameters show their own value; any other parameter shows its owner's model
        /// type.
        /// </summary>
        [DependsOn("Value", "ServerParameterType")]
        public string ModelType
        {
            get
            {
                string fullName;
                if (Parameter.ServerParameterType == "Model Type")
                {
                    string model = GetParameterValue(out fullName);
                    this.ModelTypeToolTip = fullName;
                    return model;
                }

                return Parameter.GetModelType();
            }
        }

        private string GetParameterValue(out string fullName)
        {
            var acutalValue = CommonUtilities.ConvertType<string>(Parameter.Value);
            // Fails if the parameter has no owner, since the owner's sim name is read directly.
            return ParameterHelper.GetParameterValue(out fullName, acutalValue, Parameter.Owner.SimName);
        }

        [DependsOn("IsScalar")]
        public bool HasChildren
        {
            get { return !IsScalar; }
        }

        /// <summary>
        /// Gets the Fluid Types Menu.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> FluidTypesMenu
        {
            get
            {
                // The menu is rebuilt from the global and sim libraries each time it is read, so
                // library changes appear the next time it opens.
                ParameterHelper.UpdateFluidTypesCollection(fluidTypesMenu, ClientDataModel.LibraryManager.Libraries, Parameter.Sim.Libraries, SetFluidOrCurveOrModelType);
                return fluidTypesMenu;
            }
        }

        /// <summary>
        /// Gets the Curve Types Menu.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> CurveTypesMenu
        {
            get
            {
                ParameterHelper.UpdateCurveTypesCollection(curveTypesMenu, ClientDataModel.LibraryManager.Libraries, Parameter.Sim.Libraries, SetFluidOrCurveOrModelType);
                return curveTypesMenu;
            }
        }

        /// <summary>
        /// Gets the Model Types Menu.
        /// </summary>
        public ObservableCollection<MenuItemViewModel> ModelTypesMenu
        {
            get
            {
                // The owner's own model is passed so the helper can take it into account when
                // building the list; with no owner, null is passed.
                string pmcFullName = ExtractInformation.ExtractFields(Parameter.Owner?.FullModelType, ExtractInformation.Field.Model);
                ParameterHelper.UpdateModelTypesCollection(modelTypesMenu, ClientDataModel.LibraryManager.Libraries, Parameter.Sim.Libraries, SetFluidOrCurveOrModelType, pmcFullName);
                return modelTypesMenu;
            }
        }

        public long ObjectKey
        {
            get;
            set;
        }

        #endregion
        #region Methods

        public override void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
        {
            base.ProcessPreferenceChanged(args);

            // We need to process preferences for parameter children only for the Vector parameters.
            if (!IsScalar)
            {
                foreach (var parameterChild in ParameterChildren)
                {
                    parameterChild.ProcessPreferenceChanged(args);
                }
            }
        }

        /// <summary>
        /// Set up Ibrowse monitoring
        /// </summary>
        public override void SetupIBrowseMonitor()
        {
            monitoringService.GenericSetupMonitorForObject(Parameter, IBrowseMonitors.Value);
        }

        /// <summary>
        /// Method to initialize overridable variables
        /// </summary>
        /// <param name="parameterInstance">Parameter that needs to be associated with View-Model</param>
        private void InitializeClassVariables(IParameter parameterInstance)
        {
            Parameter = parameterInstance;
            Name = Parameter.Name;

            Parameter.PropertyChanged += ParameterPropertyChanged;
        }

        /// <summary>
        /// Removes the handlers attached to the parameter, its children
        /// and the filter service after the base handlers are removed.
        /// </summary>
        public override void RemoveHandlers()
        {
            // The base handlers are removed first; the parameter is cleared last because the steps
            // above still use it.
            base.RemoveHandlers();

            RemoveEventHandlers();
            RemoveHandlersForParameterChildren();
            filterService.PropertyChanged -= FilterServicePropertyChanged;
            if (ClientDataModel?.ClientDataAccess != null)
            {
                ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            }

            // After this, any member that reads the parameter will fail, so no bindings should
            // still be evaluated.
            Parameter = null;
        }

        private void RemoveHandlersForParameterChildren()
        {
            foreach (ParameterElementViewModel parameterChild in ParameterChildren)
            {
                parameterChild.RemoveHandlers();
            }
        }

        public override void CleanUp()
        {
            // Must run before RemoveHandlers clears the parameter, otherwise the monitor cannot be
            // unsubscribed for this object.
            monitoringService.GenericUnsubscribeMonitorForObject(Parameter, IBrowseMonitors.Value);

            base.CleanUp();
        }

        private void RemoveEventHandlers()
        {
            if (Parameter != null)
            {
                Parameter.PropertyChanged -= ParameterPropertyChanged;
            }
        }

        /// <summary>
        /// Initialize Commands
        /// </summary>
        private void InitializeCommands()
        {
            EditModeCommand = new DelegateCommand(EditModeExecute);
            ParameterPropertiesCommand = new DelegateCommand(ShowParameterProperties);

            ReadOnlyModeCommand = new DelegateCommand(_ => SetReadOnlyMode());
            RenameCommand = new DelegateCommand(RenameExecute);
            DeleteCommand = new DelegateCommand(Delete);
            SetFluidOrCurveOrModelType = new DelegateCommand(ExecuteSetFluidOrCurveOrModelType);
        }

        /// <summary>
        /// Set the Parameter type
        /// </summary>
        /// <param name="value">Parameter type</param>
        public void ExecuteSetFluidOrCurveOrModelType(object value)
        {
            ParameterValueValidationRule validation = new ParameterValueValidationRule() { ParameterType = Parameter.ServerParameterType };
            System.Windows.Controls.ValidationResult result = validation.Validate(value, null);
            // A value is written only if it passes validation for this server parameter type and
            // either differs from the current value or the current value was not set by the user.
            if (result.IsValid && (!Parameter.Value.Equals(value) || !Parameter.IsSetByUser))
            {
                Parameter.Value = CommonUtilities.ConvertType<string>(value);
            }
        }

        /// <summary>
        /// Execute EditMode
        /// </summary>
        /// <param name="value">New mode</param>
        public void EditModeExecute(object value)
        {
            // Parameters that are no longer editable ignore the request.
            if (Parameter.Editable)
            {
                IsInEditMode = true;
            }
        }

        /// <summary>
        /// Execute Rename command and checks for Exceptions.
        /// </summary>
        /// <param name="value">Name</param>
        public void RenameExecute(object value)
        {
            string name = value as string;
            Rename(name, Parameter);
        }

        /// <summary>
        /// Rename the model by sending SimObject
        /// </summary>
        /// <param name="newName">New name</param>
        /// <param name="simObject">SimObject request for rename.</param>
        public void Rename(string newName, ISimObject simObject)
        {
            if ((simObject != null) && NameCanBeChanged(newName, simObject.Name))
            {
                // The handler detaches itself on the first error message; any earlier copy is
                // detached first, so only one copy is ever attached.
                ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
                ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;
                SimObjectRename(newName, Parameter, "Rename");
            }
        }

        /// <summary>
        /// Request to delete this model
        /// </summary>
        /// <param name="value">Parameter to be deleted</param>
        public void Delete(object value)
        {
            Parameter.RequestDeleteFromCollection();
        }

        /// <summary>
        /// Executes an action to show the parameter properties.
        /// </summary>
        /// <param name="value">Parameter to be shown</param>
        public void ShowParameterProperties(object value)
        {
            // Does nothing when no properties service was given to the constructor.
            objectPropertiesService?.OpenPopupOnClick(Parameter);
        }

        /// <summary>
        /// On Enter key Press Set the model into readOnly mode
        /// </summary>
        public void SetReadOnlyMode()
        {
            IsInEditMode = false;
        }

        private void RefreshFilter()
        {
            // Shown when no filter is set, when the flowsheet filter selects all subsystems and
            // the key has exactly 3 original levels, or when the model filter selects all models
            // and the key has 3 or more levels. Anything else is filtered out.
            if (filterService.ParameterFilter.Count == 0
                || (filterService.ParameterFilter.TryGetValue("Flowsheet", out bool isSelectedAllSubSystems)
                    && this.Parameter.PrimaryKeyInfo.OriginalLevels.Count == 3 && isSelectedAllSubSystems)
                || (filterService.ParameterFilter.TryGetValue("Model", out bool isSelectedAllModels)
                    && Parameter.PrimaryKeyInfo.OriginalLevels.Count >= 3 && isSelectedAllModels))
            {
                IsFiltered = true;
            }
            else
            {
                IsFiltered = false;
            }

        }

        /// <summary>
        /// Used to monitor the model's property changed event
        /// </summary>
        /// <param name="sender">Sender instance</param>
        /// <param name="e"><see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance.</param>
        private void ParameterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                Name = Parameter.Name;
            }

            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// If the name change cannot happen, whether if it's a duplicate name, or, if it's an empty string,
        /// the the <see cref="IClientDataAccess.ErrorMessageReceived" /> event is triggered and this function
        /// is intended to then undo the name change on the client and revert it back to its original name as it
        /// will not be changed on the server.
        /// </summary>
        /// <param name="key">Key indicating which object triggered the name change request.</param>
        /// <param name="message">Error message received from server.</param>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            // Detached first, so one error message is handled only once, even when it is empty.
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;

            if (!string.IsNullOrWhiteSpace(message))
            {
                //Start RenameBox editing if an error is received.
                IsInEditMode = true;
                ProcessErrorMessage(key, message);
            }
        }

        private void ProcessErrorMessage(string key, string message)
        {
            // Only objects recorded as renamed are reverted; an unknown key leaves the name as it
            // is.
            if (RenamedSimObjects.TryGetValue(key, out string oldName))
            {
                // The error is set and then cleared around the name reset so the message is raised
                // once and does not stay on the item.
                Error = message;
                Name = oldName;
                // Raised again explicitly so bindings pick up the restored name even when the
                // field already held it.
                OnPropertyChanged("Name");
                Error = null;
                RenamedSimObjects.Remove(key);
            }
        }
        public object GetBindedObject()
        {
            return Parameter;
        }
        #endregion
    }
}
