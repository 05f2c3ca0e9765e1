using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.Parameters
{
    /// <summary>
    /// View model for a parameter and its parameter elements
    /// </summary>
    public class ParameterViewModel : ParameterTypeBase, IGridDataItem, PropertyInspector.IAssociatedModelElementProvider
    {
        /// <summary>
        /// The backing IParameter for this view model.
        /// </summary>
        private readonly IParameter parameter;

        /// <summary>
        /// The monitoring service to enable generic subscription.
        /// </summary>
        private readonly IMonitoringService monitoringService;

        /// <summary>
        /// The collection of ParameterElements associated for this Parameter.
        /// For example, if Parameter is a scalar, there will be one ParameterElement.
        /// </summary>
        private readonly ObservableCollection<ParameterElementViewModel> parameterElements = new ObservableCollection<ParameterElementViewModel>();

        /// <summary>
        /// The following Mapping variables are used to notify the view model when one
        /// of its dependencies were updated.  Updates happen for events such as:
        /// - During view model creation (INotifyPropertyChanged is triggered as a result of setting the properties)
        /// - Model property updated (NotifyPropertyChanged is triggered when a view model property is dependent on the
        /// mapping observed property).
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        private static readonly Dictionary<string, List<System.Reflection.MethodInfo>> MethodsMapping;

        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping;

        public static readonly Dictionary<string, List<System.Reflection.MethodInfo>> CalculatedMethodsMapping;
        private readonly Visibility canShowFixed = Visibility.Collapsed;

        static ParameterViewModel()
        {
            // The mappings are built once per type from the DependsOn and CalculatedUsing
            // attributes. Renaming a property or attribute argument changes which notifications
            // fire.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ParameterViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ParameterViewModel>();
            CalculatedPropertiesMapping = NotificationObjectMapper.GetCalculatedPropertiesMapping<ParameterViewModel>();
            CalculatedMethodsMapping = NotificationObjectMapper.GetCalculatedMethodsMapping<ParameterViewModel>();
        }

        /// <summary>
        /// Creates a ParameterViewModel that uses the given parameter as its backing model.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="clientDataModel"></param>
        /// <param name="monitoringService"></param>
        public ParameterViewModel(IParameter parameter,IClientDataModel clientDataModel, IMonitoringService monitoringService) : base(clientDataModel)
        {
            AssertUtilities.IsNotNull(parameter);

            // Set the parameter
            this.parameter = parameter;
            // Parameters use group sequence 1 and element sequence 0, so each parameter sorts
            // ahead of its own element rows.
            GroupSequenceId = 1;

            // Set the monitoring service
            this.monitoringService = monitoringService;

            ElementSequenceId = 0;
            
            // Add the parameter elements and subscribe to element changes.
            AddParameterElementsAndSubscribeToChangeEvents();

            AcceptCurrentValueCommand = new DelegateCommand(AcceptCurrentValue);
            
            // Generically subscribe to Parameter when it is created.
            this.monitoringService.GenericSubscribeIDataPoints(parameter);
        }

        #region PARAMETER ELEMENT HANDLING

        /// <summary>
        /// Subscribes to handle collection changed event on the parameter.ParameterElements.
        /// </summary>
        private void AddParameterElementsAndSubscribeToChangeEvents()
        {
            // Add the ParameterElements
            RefreshParameterElementsCollection();

            SubscribeChangeEvents();
        }

        private void SubscribeChangeEvents()
        {
            parameter.ParameterElements.CollectionChanged += ParameterElementsCollectionChanged;
            SubscribeGroupPropertyChangedEvent();
            RegisterModelPropertyChangedEvent();
        }

        /// <summary>
        /// Subscribes to GroupPropertyChanged event.
        /// </summary>
        private void SubscribeGroupPropertyChangedEvent()
        {
            var group = parameter.GroupObject;
            if (group != null)
            {
                group.PropertyChanged += GroupPropertyChanged;
            }
        }

        /// <summary>
        /// Unsubscribes to GroupPropertyChanged event.
        /// </summary>
        private void UnSubscribeGroupPropertyChangedEvent()
        {
            var group = parameter.GroupObject;
            if (group != null)
            {
                group.PropertyChanged -= GroupPropertyChanged;
            }
        }

        /// <summary>
        /// Refreshes the ParameterElements collection by adding the parameter elements that are not yet present.
        /// </summary>
        private void RefreshParameterElementsCollection()
        {
            // Create a hash set of the parameter element unique names already present.
            HashSet<string> parameterElementUniqueNamesHashSet = ParameterElements.Select(a => a.PrimaryKey).ToHashSet(StringComparer.OrdinalIgnoreCase);

            // Add any new parameter elements.
            foreach (var parameterElement in parameter.ParameterElements.OrderBy(item => item.Index))
            {
                // HashSet.Add returns false for a key already present (compared ignoring case), so
                // a refresh never adds a second row for an existing element.
                if (parameterElementUniqueNamesHashSet.Add(parameterElement.PrimaryKey))
                {
                    AddElement(parameterElement);
                }
            }
        }

        public override void RemoveHandlers()
        {
            UnregisterEvents();
            base.RemoveHandlers();
        }
        /// <summary>
        /// The monitoring subscription goes first and the event handlers last. Element view models
        /// are cleaned up before the collection is cleared so that each releases its own
        /// subscriptions.
        /// </summary>
        public void UnregisterEvents()
        {
            monitoringService.GenericUnsubscribeIDataPoints(Parameter);
            RemoveAllParameterElement();
            UnsubscribeChangeEvents();
        }

        /// <summary>
        /// Unsubscribes from notifications when the model property has changed.
        /// </summary>
        public void UnsubscribeChangeEvents()
        {
            parameter.ParameterElements.CollectionChanged -= ParameterElementsCollectionChanged;
            UnSubscribeGroupPropertyChangedEvent();
            UnregisterModelPropertyChangedEvent();
        }

        /// <summary>
        /// Registers the model (IParameter) and the Owner (IModel) property changed events.  This method
        /// will invoke the 'GenericModelPropertyChanged' callback method.
        /// </summary>
        private void RegisterModelPropertyChangedEvent()
        {
            // Since IParameter.PropertyChanged will only notify when Value is set by the user (model API), need to
            // subscribe to the IModel.PropertyChanged as well.  This will be used to notify GUI when model has changed
            // the parameter's value due to some other external even (i.e., deserialization).  
            parameter.PropertyChanged += GenericModelPropertyChanged;
            // The owning model is also observed because it can change the value without the
            // parameter raising its own event. Unsubscribing must check the same Owner, so Owner
            // has to stay the same between subscribe and unsubscribe.
            if (parameter.Owner is IModel model)
            {
                model.PropertyChanged += GenericModelPropertyChanged;
            }
        }

        /// <summary>
        /// Unregisters the model (IParameter) and the Owner (IModel) property changed events.
        /// </summary>
        private void UnregisterModelPropertyChangedEvent()
        {
            if (parameter.Owner is IModel model)
            {
                model.PropertyChanged -= GenericModelPropertyChanged;
            }
            parameter.PropertyChanged -= GenericModelPropertyChanged;
        }

        /// <summary>
        /// Event handler for handling model property changed events.  When a property on the model
        /// is changed, the corresponding entries of PropertiesMapping and MethodsMapping are used.
        /// These mappings contain lists of GUI properties/methods
        /// that are being updated when the model's property changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            MappedPropertyChanged(PropertiesMapping, args);
            MappedMethodInvoke(MethodsMapping, args);
        }

        /// <summary>
        /// Notification handler for each calculated properties.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void CalculatedFrom(string propertyName)
        {
            CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        }

        /// <summary>
        /// Notifies when the Parameter is Fluid/Curve/Model type get set
        /// </summary>
        [DependsOn(nameof(Value), nameof(IParameter.ServerParameterType))]
        public void NotifyParameterType()
        {
            // If parmType has actual value
            if (!string.IsNullOrWhiteSpace(parameter.ServerParameterType))
            {
                // Inform parameter is set as fluid type
                if (parameter.ServerParameterType.Equals("Fluid Type", StringComparison.Ordinal))
                {
                    OnPropertyChanged(nameof(FluidType));   
                }
                // Inform parameter is set as CurveType
                else if (parameter.ServerParameterType.Equals("Curve Type", StringComparison.Ordinal))
                {
                    OnPropertyChanged(nameof(CurveType));
                }
                // Inform parameter as type Model
                else if (parameter.ServerParameterType.Equals("Model Type", StringComparison.Ordinal))
                {
                    OnPropertyChanged(nameof(ModelType));
                }
            }
        }

        /// <summary>
        /// Notifies the model state changed on model when the error/warning list changes
        /// </summary>
        [DependsOn(nameof(IParameter.ErrorList))]
        public void SendNotificationToExpand()
        {
            // Expansion is re-evaluated only for out-of-range values, empty parameters or a
            // cleared error list. Other error types leave the current expansion notice alone.
            if (IsValueOutOfRange || ErrorType == ModelErrorType.EmptyParameter || ErrorType == ModelErrorType.NoError)
            {
                OnPropertyChanged(nameof(GroupIsExpandedByDefault));
            }
        }

        /// <summary>
        /// Notify for Fixed and Non-fixed properties
        /// </summary>
        [DependsOn(nameof(IParameter.IsTrackingGlobalOff), nameof(IsTrackingGlobal))]
        public void HandleIsTrackingGlobalOff()
        {
            OnPropertyChanged(nameof(IsTrackingGlobalOn));
            OnPropertyChanged(nameof(IsTrackingGlobalToolTip));
            // Element rows show the same tracking state, so they are notified too. Otherwise their
            // toggles would go stale.
            foreach (var item in parameterElements)
            {
                item.OnPropertyChanged(nameof(IsTrackingGlobalOn));
                item.OnPropertyChanged(nameof(IsTrackingGlobalToolTip));
            }
        }

        #endregion

        #region SET PARAMETER METHODS

        public ICommand AcceptCurrentValueCommand { get; private set; }

        /// <summary>
        /// Accepts the current value of the parameter when the shift key is pressed.
        /// </summary>
        /// <param name="param"></param>
        private void AcceptCurrentValue(object param)
        {
            // The command accepts the value only on Shift-click, so a plain click cannot confirm a
            // value by accident.
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                Parameter.AcceptCurrentValue(Value);
            }
        }

        [DependsOn(nameof(ISimObject.PrimaryKey))]
        public string PrimaryKey => parameter.PrimaryKey;

        /// <summary>
        /// Indicate the Model is IReadOnly
        /// </summary>
        [DependsOn(nameof(ISimObject.Editable))]
        public bool IsReadOnly => !parameter.Editable;

        /// <summary>
        /// Gets the InvariantType.
        /// </summary>
        [DependsOn(nameof(IParameter.InvariantType))]
        public InvariantType InvariantType => parameter.InvariantType;

        /// <summary>
        /// Indicates if this parameter is a track global parameter.
        /// </summary>
        [DependsOn(nameof(IParameter.IsTrackingGlobal))]
        public bool IsTrackingGlobal => parameter.IsTrackingGlobal;

        /// <summary>
        /// True if the parameter is a tracking global and is not switched off.
        /// </summary>
        [DependsOn(nameof(IParameter.IsTrackingGlobal), nameof(IParameter.IsTrackingGlobalOff))]
        public bool IsTrackingGlobalOn
        {
            get => parameter.IsTrackingGlobal && !(parameter.IsTrackingGlobalOff);

            [ExcludeFromCodeCoverage]
            set => SendTrackingGlobalStateToServer(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift), value);
        }

        internal void SendTrackingGlobalStateToServer(bool isShiftKey, bool value)
        {
            // The server is sent IsTrackingGlobalOff = !value only with Shift held, and only when
            // the requested state differs from the current one. For example, Off = true and value
            // = true means switch on, which sends Off = false. Without Shift the toggle is ignored
            // and the binding reads back the model state.
            if (isShiftKey && parameter.IsTrackingGlobalOff == value)
            {
                parameter.UpdateValueOnServer(new Dictionary<string, bool>() { { "IsTrackingGlobalOff", !value } });
            }
        }

        /// <summary>
        /// Gets the tooltip for the badge used to indicate the parameter's Tracking Global status.
        /// </summary>
        [CalculatedUsing(nameof(IsTrackingGlobalOn))]
        public string TrackingGlobalBadgeTooltip => IsTrackingGlobalOn ? StringResources.TrackingGlobalParamBadgeTooltip : BadgeTooltip;

        /// <summary>
        /// Gets the tooltip for the toggle switch that controls changing the parameter's IsTrackingGlobalOff state
        /// </summary>
        [CalculatedUsing(nameof(IsTrackingGlobalOn))]
        public string IsTrackingGlobalToolTip => IsTrackingGlobalOn ? $"{StringResources.IsTrackingGlobalOn}" : $"{StringResources.IsTrackingGlobalOff}";

        /// <summary>
        /// Method to get the parameter value
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public override string GetParameterValue(out string fullName)
        {
            var paramValue = parameter.Value.ConvertType<string>();
            // Owner must be non-null here, because SimName is read from it without a null check.
            return ParameterHelper.GetParameterValue(out fullName, paramValue, parameter.Owner.SimName);
        }

        /// <summary>
        /// Process when global preference changed
        /// </summary>
        /// <param name="args"></param>
        public override void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
        {
            base.ProcessPreferenceChanged(args);
            // If its not scalar set each parameter element as well
            if (!IsScalar)
            {
                foreach (var item in ParameterElements)
                {
                    item.ProcessPreferenceChanged(args);
                }
            }
        }

        /// <summary>
        ///  Returns the full model type from parameter
        /// </summary>
        /// <returns></returns>
        public override string GetFullModelType()
        {
            return parameter.Owner?.FullModelType;
        }

        #endregion

        #region GET/SET PARAMETERS

        /// <summary>
        /// Gets the name for the parameter
        /// </summary>
        [DependsOn(nameof(IParameter.Name))]
        public string Name => parameter.Name;

        private string modelTypeToolTip;

        /// <summary>The full name of the model type a model-type parameter names (set when its value is read).</summary>
        public string ModelTypeToolTip
        {
            get => modelTypeToolTip;
            set => SetProperty(ref modelTypeToolTip, value);
        }

        /// <summary>
        /// Gets the Model name on which the parameter is mapped
        /// </summary>
        [DependsOn(nameof(IParameter.Name))]
        public string ModelName => (parameter.Owner as IModel)?.Name;

        /// <summary>
        /// Gets/set the modelType from parameter
        /// </summary>
        [DependsOn(nameof(IParameter.Value))]
        public override string ModelType
        {
            get
            {
                // For model-type parameters the getter also sets ModelTypeToolTip as a side
                // effect, using the full name that GetParameterValue resolves.
                if(Parameter.ServerParameterType == "Model Type")
                {
                    string fullName;
                    var value = this.GetParameterValue(out fullName);
                    ModelTypeToolTip = fullName;
                    return value;
                }
                else
                {
                    return ExtractInformation.GetModelType(Parameter);
                }
            }
            set => ExecuteSetFluidOrCurveTypeOrModelType(value);
        }

        /// <summary>
        /// Gets the parameter's group
        /// </summary>
        [DependsOn(nameof(IParameter.GroupObject))]
        protected override IGroup GroupObject => parameter.GroupObject;

        /// <summary>
        /// Variable name from the parameter
        /// </summary>
        [DependsOn(nameof(ISimObject.PrimaryKeyInfo))]
        public string TrendVariableName => new PrimaryKey(parameter.PrimaryKeyInfo.FullName).GetOriginalPrimaryKeySuffix(2);

        /// <summary>
        /// Gets and sets the sequence number for all parameters.
        /// </summary>
        public int GroupSequenceId { get; set; }
        /// <summary>
        /// Gets and sets the sequence number for parameter elements and child parameter elements.
        /// </summary>
        public int ElementSequenceId { get; set; }

        /// <summary>
        /// Gets/sets the description of the Parameter
        /// </summary>
        [DependsOn(nameof(ISimObject.Description))]
        public string Description
        {
            get => parameter.Description;
            set => parameter.UpdateValueOnServer(nameof(ISimObject.Description), value);
        }

        /// <summary>
        /// Get the group from the parameter
        /// </summary>
        [DependsOn(nameof(Group))]
        public override string Group => parameter.Group;

        /// <summary>
        /// Gets the full model path name
        /// </summary>
        [DependsOn(nameof(ISimObject.PrimaryKey))]
        public string FullModelPath => ExtractInformation.GetCompleteModelPath(parameter);

        /// <summary>
        /// Gets/sets the Default Unit from parameter
        /// </summary>
        [DependsOn(nameof(IParameter.DefaultUnit))]
        public string DefaultUnit
        {
            get => parameter.DefaultUnit;
            // Assigning this only raises a notice for Units. The model's default unit is never
            // changed here.
            set => OnPropertyChanged(nameof(Units));
        }

        /// <summary>
        /// Gets the unit is ChangedByuser currently not used, for future purpose.
        /// </summary>
        [DependsOn(nameof(IParameter.IsUomSetByUser))]
        public bool IsUomSetByUser
        {
            get => parameter.IsUomSetByUser;
            set => parameter.IsUomSetByUser = value;
        }

        /// <summary>
        /// Gets/sets the display unit from the parameter
        /// </summary>
        [DependsOn(nameof(IParameter.DisplayUnits))]
        public override string DisplayUnits
        {
            get => parameter.DisplayUnits;
            set
            {
                // Set Alias display units and only update if the new Display Unit is different from the current one
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(parameter.DisplayUnits) &&
                    (((parameter.DisplayUnits == value) && !IsUomSetByUser) ||
                     (parameter.DisplayUnits != value)))
                {
                    parameter.UpdateDisplayUnits(value);
                }
            }
        }
         
        /// <summary>
        /// First unit conversion
        /// Gets the default value and convert it to display units
        /// </summary>
        [DependsOn(nameof(IParameter.DefaultUnit), nameof(IParameter.DefaultValue), nameof(IParameter.DisplayUnits), nameof(IParameter.ServerParameterType))]
        public string DefaultValue
        {
            get
            {
                if (string.IsNullOrEmpty(parameter.DisplayUnits))
                {
                    // With no display units, the raw default value is shown as a string, and a
                    // null default becomes empty.
                    return parameter.DefaultValue != null ? parameter.DefaultValue.ConvertType<string>() : string.Empty;
                }
                else
                {
                    // The default value is shown in display units. A null DefaultValue still goes
                    // through ConvertType<double> on this branch.
                    return parameter.UomConverter().Convert(parameter.DisplayUnits, parameter.InternalUnit,
                        parameter.ServerParameterType, parameter.DefaultValue.ConvertType<double>()).ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Second unit conversion
        /// Gets/sets the Value from the parameter in display units.
        /// </summary>
        [DependsOn(nameof(IParameter.DisplayUnits), nameof(IParameter.Value), nameof(IParameter.InternalUnit), nameof(IParameter.ServerParameterType))]
        public string Value
        {
            get => ParameterHelper.GetConvertedValue(parameter, parameter.Value);
            set
            {
                //Set Value if the value is not empty
                if (ParameterHelper.CanSendParameterValueToServer(value, parameter.ServerParameterType))
                {
                    var trueValue = value;
                    // Convert the value first based on Valid DisplayUnit
                    if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(parameter.InternalUnit) && !string.IsNullOrEmpty(parameter.DisplayUnits))
                    {
                        // Here trueValue is only compared against the stored value. The raw
                        // display-unit text is what is assigned to parameter.Value, so the model
                        // side must do its own conversion.
                        trueValue = parameter.UomConverter().Convert(parameter.InternalUnit, parameter.DisplayUnits,parameter.ServerParameterType, value.ConvertType<double>()).ToString(CultureInfo.InvariantCulture);
                    }
                    //set the new value only if the old value is not same as new value
                    if (parameter.Value == null || parameter.Value.ToString() != trueValue || !parameter.IsSetByUser)
                    {
                        parameter.Value = value;
                    }
                }
            }
        }

        #endregion

        #region BADGE HANDLING

        /// <summary>
        /// Gets the BadwgeColor
        /// </summary>
        [DependsOn(nameof(IParameter.BadgeColor))]
        public BadgeColor BadgeColor => parameter.BadgeColor;

        /// <summary>
        /// Gets the RequiredBadgeColor
        /// </summary>
        [DependsOn(nameof(IParameter.BadgeColor))]
        public BadgeColor RequiredBadgeColor => parameter.BadgeColor == BadgeColor.BlinkingBlue ? parameter.BadgeColor : BadgeColor.None;

        /// <summary>
        /// Gets the IsValueConfirmationRequired
        /// </summary>
        [DependsOn(nameof(IParameter.BadgeColor))]
        public bool IsValueConfirmationRequired => parameter.BadgeColor == BadgeColor.BlinkingBlue || ErrorType == ModelErrorType.EmptyParameter;

        /// <summary>
        /// Gets the IsValueOutOfRange
        /// </summary>
        [DependsOn(nameof(IParameter.BadgeColor))]
        public bool IsValueOutOfRange => parameter.BadgeColor == BadgeColor.Orange;

        /// <summary>
        /// Gets the IsTrackingDefault
        /// </summary>
        [DependsOn(nameof(IParameter.BadgeColor))]
        public bool IsTrackingDefault => parameter.BadgeColor == BadgeColor.Blue;

        /// <summary>
        /// Gets the SetByUserBadgeColor
        /// </summary>
        [DependsOn(nameof(IParameter.BadgeColor))]
        public BadgeColor SetByUserBadgeColor => parameter.BadgeColor == BadgeColor.Red ? parameter.BadgeColor : BadgeColor.None;

        /// <summary>
        /// Gets the ErrorType
        /// </summary>
        public override ModelErrorType ErrorType
        {
            get
            {
                ModelErrorType errorType = ModelErrorType.NoError;
                if (parameter.ErrorList.Count > 0)
                {
                    // Only the first entry in ErrorList decides ErrorType. An empty list gives
                    // NoError.
                    errorType = parameter.ErrorList.ElementAt(0).ErrorType;
                }
                return errorType;
            }                
        }

        #endregion

        #region GET/SET MIN/MAX

        [DependsOn(nameof(IParameter.ServerMinValue))]
        public string MinValue
        {
            get => ParameterHelper.GetMinValue(parameter);
            set => ParameterHelper.SetMinValue(parameter, value);
        }

        [DependsOn(nameof(IParameter.ServerMaxValue))]
        public string MaxValue
        {
            get => ParameterHelper.GetMaxValue(parameter);
            set => ParameterHelper.SetMaxValue(parameter, value);
        }

        #endregion

        #region PROPERTIES FROM IMODELELEMENT

        /// <summary>
        /// Check if the parameter need to be changed
        /// </summary>
        [DependsOn(nameof(IParameter.IsChangeRequired))]
        public bool IsChangeRequired => parameter.IsChangeRequired;

            
        /// <summary>
        /// Flag indicating that this alias is marked as a favorite.
        /// </summary>
        [DependsOn(nameof(IParameter.IsFavorite))]
        public bool IsFavorite
        {
            get => parameter.IsFavorite;
            set
            {
                if (parameter.IsFavorite != value)
                {
                    // IsFavoriteOverridden is always sent as true with a favourite change, so the
                    // server treats the user's choice as an override. No request is sent when the
                    // value is unchanged.
                    parameter.UpdateValueOnServer(new Dictionary<string, bool>() { { "IsFavorite", value }, { "IsFavoriteOverridden", true } });
                }
            }
        }


        /// <summary>
        /// Lets the GUI know when a parameter has been set by an instructor.
        /// </summary>
        [DependsOn(nameof(IParameter.GuiIsSetByUser))]
        public bool IsSetByUser {
            get => parameter.GuiIsSetByUser;
            set
            {
                if (parameter.GuiIsSetByUser != value)
                {
                    parameter.GuiIsSetByUser = value;
                }
            }
        }

        /// <summary>
        /// This is used to determine whether to set the MinSetByUser flag or not, so that the server can determine to
        /// set the Min flag to true when requests from the client.
        /// </summary>
        [DependsOn(nameof(IParameter.GuiIsMinSetByUser))]
        public bool IsMinSetByUser
        {
            get => parameter.GuiIsMinSetByUser;
            set => parameter.GuiIsMinSetByUser = value;
        }

        /// <summary>
        /// This is used to determine whether to set the MaxSetByUser flag or not, so that the server can determine to
        /// set the Max flag to true when requests from the client.
        /// </summary>
        [DependsOn(nameof(IParameter.GuiIsMaxSetByUser))]
        public bool IsMaxSetByUser
        {
            get => parameter.GuiIsMaxSetByUser;
            set => parameter.GuiIsMaxSetByUser = value;
        }

        [DependsOn(nameof(IParameter.GuiParameterType),nameof(IParameter.ServerParameterType))]
        public string ParameterType => GetVariableDisplayName(parameter.GuiParameterType) ?? parameter.ServerParameterType;

        #endregion

        #region PROPERTIES FROM IMODELELEMENT (NOT USED)

        public override ObservableCollection<ILibrary> Libraries => parameter.Sim.Libraries;

        #endregion

        #region ADD PARAMETER  ELEMENT

        /// <summary>
        /// Get the IParameter
        /// </summary>
        public IParameter Parameter => parameter;

        public bool Fixed { get; set; }

        public Visibility CanShowFixed => canShowFixed;

        /// <summary>
        /// Gets the units available for the parameter type, with the default unit first
        /// </summary>
        [DependsOn(nameof(IParameter.ServerParameterType))]
        public override ObservableCollection<string> Units
        {
            get
            {
                var localSnippetsList = ClientDataModel.GetUnits(parameter.ServerParameterType);
                if (DefaultUnit != null && localSnippetsList != null)
                {
                    // The default unit is inserted at the front of the list that GetUnits returns.
                    // If that call returns a shared instance, each get adds another "Default"
                    // entry to it.
                    localSnippetsList.Insert(0, $"Default ({BaseUomConverter.GetUOMDisplayName(parameter.ServerParameterType, DefaultUnit)})");
                }
                return localSnippetsList;
            }
        }

        /// <summary>
        /// Gets the ParameterElements for this Parameter.
        /// </summary>
        public ObservableCollection<ParameterElementViewModel> ParameterElements => parameterElements;

        /// <summary>
        /// Invokes the event handler when the parameter element collection has changed between a remove or add.
        /// </summary>
        /// <param name="sender">IParameter</param>
        /// <param name="e"></param>
        private void ParameterElementsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddParameterElement(e.NewItems.Cast<IParameterElement>());
                    break;

                case NotifyCollectionChangedAction.Remove:
                    RemoveParameterElement(e.OldItems.Cast<IParameterElement>());
                    break;
            }
        }

        /// <summary>
        /// Adds the specified set of parameter element(s) to the view model.  It will created new
        /// ParameterElementViewModels for each parameter element.  The UI will add the newly created
        /// viewmodels to the UI.
        /// </summary>
        /// <param name="newItems"></param>
        private void AddParameterElement(IEnumerable<IParameterElement> newItems)
        {
            foreach (var item in newItems)
            {
                AddElement(item);
            }
        }

        private void AddElement(IParameterElement paramElement)
        {
            ParameterElementViewModel viewModel = new ParameterElementViewModel(paramElement,ClientDataModel, monitoringService);

            // Ensure that the parameter elements are inserted in their indexes based sequence instead of model collection sequence
            try
            {
                // Elements are placed by their model Index, not by arrival order. When Index is
                // past the current count or negative, Insert throws and the element is appended
                // instead. For example, with 2 rows an element of Index 5 lands at position 2.
                parameterElements.Insert(paramElement.Index, viewModel);
            }
            catch (Exception)
            {
                parameterElements.Add(viewModel);
            }
        }

        /// <summary>
        /// Removes the View Model instances of a model instance that has been removed.
        /// </summary>
        /// <remarks>
        /// A view model is created for each parameter element, so it is assumed that since an element has been
        /// removed, the corresponding view model should be removed as well.
        /// </remarks>
        /// <param name="removedItems"></param>
        private void RemoveParameterElement(IEnumerable<IParameterElement> removedItems)
        {
            // Get all the view models from the collection that were recently removed.
            foreach (var element in removedItems)
            {
                // As the view model needs to be cleaned up after it is removed from the UI, the CleanUp method for
                // the view model instance must be called.
                var paramItem = ParameterElements.FirstOrDefault(item => item.ParameterElement.Name == element.Name);
                if (paramItem != null)
                {
                    paramItem.CleanUp();
                    ParameterElements.Remove(paramItem);
                }
            }
        }

        /// <summary>
        /// Removes all ParameterElements associated with this ParameterViewModel.  This method is triggered when
        /// a Parameter viewmodel (that is expanded) is about to close.
        /// </summary>
        private void RemoveAllParameterElement()
        {
            // CleanUp must run before Clear, because once the collection is cleared the element
            // view models can no longer be reached.
            foreach (var element in ParameterElements)
            {
                element.CleanUp();
            }

            ParameterElements.Clear();
        }


        #endregion

        #region UomExtensionProperties

        [DependsOn(nameof(AllowUomEdit), nameof(IParameter.IsScalar))]
        public bool AllowUomEdit
        {
            // Unit editing is offered only for scalars, whatever the model flag says.
            get => IsScalar && parameter.AllowUomEdit;
            set => parameter.AllowUomEdit = value;
        }

        #endregion

        #region BINDINGS

        /// <summary>
        /// Determines the tooltip to be displayed on the status badge.  If no issues with alias, just report
        /// when the alias is 'blue' (i.e., a tracking default and color range defined).
        /// </summary>
        [DependsOn(nameof(BadgeColor))]
        public string BadgeTooltip
        {
            get
            {
                ModelErrorType? precedenceError = parameter.ErrorList?.CalculatePrecedenceError();
                // Errors of the EmptyParameter kind fall back to the badge colour's tooltip, like
                // NoError does.
                if (precedenceError != null && precedenceError != ModelErrorType.NoError && precedenceError != ModelErrorType.EmptyParameter)
                {
                    return parameter.ErrorList.GetErrorInfoAndToolTip(precedenceError.Value).Tooltip;
                }
                else
                {
                    return parameter.BadgeColor.BadgeToolTip();
                }
            }
        }

        [DependsOn(nameof(IParameter.GuiParameterType))]
        public bool IsParameterFluidType => string.Equals(parameter.GuiParameterType, "Fluid Type", System.StringComparison.Ordinal);

        [DependsOn(nameof(IParameter.GuiParameterType))]
        public bool IsParameterCurveType => string.Equals(parameter.GuiParameterType, "Curve Type", System.StringComparison.OrdinalIgnoreCase);

        [DependsOn(nameof(IParameter.GuiParameterType))]
        public bool IsParameterModelType => string.Equals(parameter.GuiParameterType, "Model Type", System.StringComparison.OrdinalIgnoreCase);

        [DependsOn(nameof(IParameter.GuiParameterType))]
        public bool IsParameterStringType => string.Equals(parameter.GuiParameterType, "String", System.StringComparison.OrdinalIgnoreCase);

        [DependsOn(nameof(IParameter.GuiParameterType))]
        public bool IsParameterOtherType => !(string.Equals(parameter.GuiParameterType, "Fluid Type", System.StringComparison.Ordinal) ||
                                              string.Equals(parameter.GuiParameterType, "Enumeration", System.StringComparison.Ordinal) ||
                                              string.Equals(parameter.GuiParameterType, "Curve Type", System.StringComparison.Ordinal) ||
                                              string.Equals(parameter.GuiParameterType, "Model Type", System.StringComparison.Ordinal) ||
                                              string.Equals(parameter.GuiParameterType, "String", System.StringComparison.Ordinal));

        [DependsOn(nameof(IParameter.IsParameterEnumerationType))]
        public bool IsParameterEnumerationType=> parameter.IsParameterEnumerationType;
        
        [DependsOn(nameof(IParameter.ServerParameterEnumValues))]
        public List<string> ParameterEnumValues => (!string.IsNullOrEmpty(parameter.ServerParameterEnumValues)) ? parameter.ServerParameterEnumValues.Split(',').ToList() : new List<string>();

        [DependsOn(nameof(IParameter.IsParameterReadOnly))]
        public bool IsParameterReadOnly => parameter.IsParameterReadOnly;

        /// <summary>
        /// Gets the tooltip for a required parameter badge
        /// </summary>
        [DependsOn(nameof(IParameter.InvariantType))]
        public string RequiredBadgeToolTip => $"{ParameterHelper.GetInvariantTooltip(parameter.InvariantType)}{Environment.NewLine}{StringResources.ShiftClickToConfirm}";

        /// <summary>
        /// Gets the tooltip for an out of range parameter badge
        /// </summary>
        public string RangeBadgeToolTip => string.IsNullOrEmpty(BadgeTooltip) ? StringResources.RangeBadgeToolTip : BadgeTooltip;

        /// <summary>
        /// Gets the tooltip for a default tracking parameter badge
        /// </summary>
        public static string DefaultBadgeToolTip => StringResources.DefaultBadgeToolTip;

        /// <summary>
        /// Gets the tooltip for a set by user parameter badge
        /// </summary>
        public static string SetByUserBadgeToolTip => StringResources.SetByUserToolTip;

        public string InvalidMinMaxTooltip => GetMinMaxToolTip();

        [DependsOn(nameof(IParameter.IsMinMaxInvalid))]
        public bool IsMinMaxInvalid
        {
            get => GetMinMaxError();
            set => parameter.IsMinMaxInvalid = value;
        }

        [DependsOn(nameof(ISequencible.SequenceId))]
        public override int SequenceId => parameter.SequenceId;

        [DependsOn(nameof(IParameter.IsFavoriteOverridden))]
        public bool IsFavoriteOverridden => parameter.IsFavoriteOverridden;

        public bool IsPortInstanceParameter => parameter.Owner is PortInstance;

        /// <summary>
        /// Gets the Model element from the Parameter
        /// </summary>
        public IModelElement AssociatedModelElement => parameter;

        [DependsOn(nameof(IParameter.IsScalar))]
        public bool IsScalar => parameter.IsScalar;

        #endregion

        // Method to return whether there are problems with a parameter's min/max values
        private bool GetMinMaxError() => !string.IsNullOrWhiteSpace(parameter.ServerParameterType) && parameter.IsMinMaxInvalid;

        // Method to return the tooltip when a parameter's min/max values aren't defined
        private string GetMinMaxToolTip() => string.IsNullOrWhiteSpace(parameter.ServerParameterType) ? null : parameter.InvalidMinMaxTooltip;

        public override void ExecuteSetFluidOrCurveTypeOrModelType(object value)
        {
            // Validate the Input Parameter Values.
            var validationResult = new ParameterValueValidationRule()
            {
                ParameterType = parameter.ServerParameterType,
            }.Validate(value, null);

            // Set the property if it succeeds
            if (validationResult.IsValid)
            {
                // The write happens when the value differs, or whenever the user has not set it
                // yet, even if the stored value is null.
                if ((parameter.Value != null && !parameter.Value.Equals(value)) || !parameter.IsSetByUser)
                {
                    parameter.Value = value.ConvertType<string>();
                }
            }
        }

        #region IGridDataItem implementation

        public string FullName => PrimaryKey;
        public bool HasChildElements => !parameter.IsScalar;

        #endregion IGridDataItem implementation
    }
}
