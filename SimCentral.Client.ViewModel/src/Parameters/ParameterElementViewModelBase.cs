/*
 * Base view model for one element of an array or component-list parameter. The constructor builds
 * a display name from the owner's name plus either the element name or a 1-based index, hooks
 * property-changed on both the element and its owner, and creates the fluid/curve command. Reads
 * come mostly straight from the element or its Owner. Writes to Value pass through
 * SendGuiValueToServer, which unit-converts numeric text and sends only when ParameterHelper
 * allows it. Two handlers re-raise model changes as this view model's changes, adding dependent
 * names such as FluidType or BadgeTooltip.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.ModelEditor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace SimCentral.Client.ViewModel.Parameters
{
    /// <summary>
    /// User can view and edit parameter values in a simulation. 
    /// This contains high level information about parameter elements
    /// </summary>
    public class ParameterElementViewModelBase : VariableAndParameterBase
    {
        #region Private Fields

        /// <summary>
        /// Returned by RangeBadgeToolTip whenever the top-precedence error is not a range error.
        /// </summary>
        private const string RangeBadgeToolTipMessage = "Value is out of range.";
        private readonly IParameterElement _parameterElement;
        private bool _hasChildren = false;
        /// <summary>
        /// Replaced on every read of Units, so CanShowUnits reflects only the list built by the
        /// most recent read.
        /// </summary>
        private ObservableCollection<string> units = new ObservableCollection<string>();
        private readonly ObservableCollection<MenuItemViewModel> fluidTypesMenu = new ObservableCollection<MenuItemViewModel>();
        private readonly ObservableCollection<MenuItemViewModel> curveTypesMenu = new ObservableCollection<MenuItemViewModel>();

        #endregion Private Fields

        #region Public Constructors

        public ParameterElementViewModelBase(IParameterElement paraElement, IClientDataModel clientDataModel) : base(clientDataModel)
        {
            _parameterElement = paraElement;

            // A component list is labelled by element name, e.g. "Flow[Water]". Otherwise the
            // 1-based index is used, so Index 0 gives "Flow[1]".
            if (_parameterElement.Owner.IsCompList)
                this.Name = _parameterElement.Owner.Name + "[" + paraElement.Name + "]";
            else
                this.Name = _parameterElement.Owner.Name + "[" + (paraElement.Index + 1).ToString() + "]";

            // Both handlers attached here stay attached until RemoveHandlers runs. Because the
            // owner and element hold delegates to this instance, they keep it reachable until
            // then.
            SubscribeEvents();
            SetFluidOrCurveType = new DelegateCommand(ExecuteSetFluidOrCurveType);
         }

        public DelegateCommand SetFluidOrCurveType { get; private set; }

        public ObservableCollection<MenuItemViewModel> FluidTypesMenu
        {
            get
            {
                // The menu is rebuilt from the client libraries and the simulation's libraries on
                // every read. The same readonly collection instance is passed in and returned each
                // time.
                ParameterHelper.UpdateFluidTypesCollection(this.fluidTypesMenu, this.ClientDataModel.LibraryManager.Libraries,
                                                            _parameterElement.Owner.Sim.Libraries, this.SetFluidOrCurveType, false, false);
                return this.fluidTypesMenu;
            }
        }

        public ObservableCollection<MenuItemViewModel> CurveTypesMenu
        {
            get
            {
                ParameterHelper.UpdateCurveTypesCollection(this.curveTypesMenu, this.ClientDataModel.LibraryManager.Libraries,
                                                            _parameterElement.Owner.Sim.Libraries, this.SetFluidOrCurveType, false);
                return this.curveTypesMenu;
            }
        }

        public string FluidType
        {
            get
            {
                // Empty or whitespace text counts as unset, so the SelectType placeholder is shown
                // instead.
                if (this.Value != null)
                {
                    var _strValue = CommonUtilities.ConvertType<string>(this.Value);
                    if (!string.IsNullOrWhiteSpace(_strValue))
                        return _strValue;
                }
                return StringResources.SelectType;
            }
            // Intentionally inert: fluid selection goes through the SetFluidOrCurveType command,
            // while CurveType's setter writes Value directly.
            set
            {
                // Do nothing.
            }
        }

        public string CurveType
        {
            get
            {
                if (this.Value != null)
                {
                    var _strValue = CommonUtilities.ConvertType<string>(this.Value);
                    if (!string.IsNullOrWhiteSpace(_strValue))
                        return _strValue;
                }
                return StringResources.SelectType;
            }
            set
            {
                this.Value = value;
            }
        }

        public string Group
        {
            get
            {
                return this._parameterElement?.Owner?.Group;
            }
        }

        /// <summary>
        /// Called when 'set fluid type' or 'set curve type' context menu is selected.
        /// </summary>
        /// <param name="value"></param>
        public void ExecuteSetFluidOrCurveType(object value)
        {
            // The validation rule checks the chosen value against the owner's server parameter
            // type.
            var _validationRule = new Shared.Helpers.ParameterValueValidationRule { ParameterType = _parameterElement.Owner.ServerParameterType };
            // The value is applied only if it is valid and either differs from the current GUI
            // value or the element is not yet set by the user. Re-picking the shown value
            // therefore still reaches Value when it was not user-set.
            if (_validationRule.Validate(value, null).IsValid &&
                (!Equals(_parameterElement.GuiValue, value) || !_parameterElement.IsSetByUser))
            {
                this.Value = CommonUtilities.ConvertType<string>(value);
            }

        }

        public bool AllowUomEdit
        {
            get
            {
                return this._parameterElement.Owner.AllowUomEdit;
            }
            set
            {
                // Writes through to the owner, which other elements of the same parameter share.
                this._parameterElement.Owner.AllowUomEdit = value;
                this.OnPropertyChanged("AllowUomEdit");
            }
        }
        public string Name
        {
            get;
            set;
        }

        public int Index
        {
            get { return _parameterElement.Index; }
        }

        /// <summary>
        /// Returns true if the parameter is of Enumeration type
        /// </summary>
        public bool IsParameterEnumerationType
        {
            get { return _parameterElement.Owner.IsParameterEnumerationType; }
        }
        /// <summary>
        /// Enumeration Options which are available to set the parameter value
        /// </summary>
        public List<string> ParameterEnumValues
        {
            get
            {
                // The split is on commas with no trimming: "Low,High" gives two options, while "
                // High" keeps its leading space. An empty string yields one empty option.
                return this._parameterElement.ServerParameterEnumValues == null ? new List<string>() :
                    this._parameterElement.ServerParameterEnumValues.Split(',').ToList();
            }
        }
        public bool IsParameterReadOnly
        {
            get { return _parameterElement.Owner.IsParameterReadOnly; }
        }

        /// <summary>
        /// Returns true if the parameter is of FluidType type
        /// </summary>
        public bool IsParameterFluidType
        {
            get
            {
                // The type checks are exact, case-sensitive ordinal matches on GuiParameterType.
                return string.Equals(_parameterElement.Owner.GuiParameterType, "Fluid Type", StringComparison.Ordinal);
            }
        }
        /// <summary>
        /// Returns true if the parameter is of Model Type type
        /// </summary>
        public bool IsParameterModelType
        {
            get
            {
                return string.Equals(_parameterElement.Owner.GuiParameterType, "Model Type", StringComparison.Ordinal);
            }
        }
        /// <summary>
        /// Returns true if the parameter is of Curve Type type
        /// </summary>
        public bool IsParameterCurveType
        {
            get
            {
                return string.Equals(_parameterElement.Owner.GuiParameterType, "Curve Type", StringComparison.Ordinal);
            }
        }
        /// <summary>
        /// Returns true if the parameter is of String type
        /// </summary>
        public bool IsParameterStringType
        {
            get
            {
                return string.Equals(_parameterElement.Owner.GuiParameterType, "String", StringComparison.Ordinal);
            }
        }

        /// <summary>
        /// This reads the owner live; the derived grid view model overrides it with a value
        /// captured at construction.
        /// </summary>
        public override int SequenceId { get { return _parameterElement.Owner.SequenceId; } }

        /// <summary>
        /// Returns true if it's not any of above recognized types.
        /// </summary>
        public bool IsParameterOtherType
        {
            get
            {
                // True when GuiParameterType matches none of the five names, so a null type counts
                // as other.
                return (!string.Equals(_parameterElement.Owner.GuiParameterType, "Fluid Type", StringComparison.Ordinal) &&
                    !string.Equals(_parameterElement.Owner.GuiParameterType, "Enumeration", StringComparison.Ordinal) &&
                    !string.Equals(_parameterElement.Owner.GuiParameterType, "Model Type", StringComparison.Ordinal) &&
                    !string.Equals(_parameterElement.Owner.GuiParameterType, "Curve Type", StringComparison.Ordinal) &&
                    !string.Equals(_parameterElement.Owner.GuiParameterType, "String", StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// Depends on the last Units read, which also raises this property's change.
        /// </summary>
        public bool CanShowUnits => this.units.Count > 0;

        public override ObservableCollection<string> Units
        {
            get
            {
                // Calculate the Display Units for the Parameter based on the default/selected unit ID.
                this.units = this.ClientDataModel.GetUnits(this._parameterElement.Owner.ServerParameterType);
                if (this.DefaultUnit != null && this.units != null)
                {
                    // When a default unit exists, a "Default (…)" entry holding its display name
                    // is inserted at index 0, ahead of the real units.
                    this.units.Insert(0, string.Format(CultureInfo.InvariantCulture, "Default ({0})",
                    BaseUomConverter.GetUOMDisplayName(_parameterElement.Owner.ServerParameterType, this.DefaultUnit)));
                }
                // Raised because the new list's count may differ from the previous one.
                this.OnPropertyChanged("CanShowUnits");
                return this.units;
            }
        }

        public string DefaultUnit
        {
            get { return _parameterElement.Owner.DefaultUnit; }
            // The assigned value is ignored; the setter only raises Units so bound views re-read
            // the list.
            set { OnPropertyChanged("Units"); }
        }

        public override string DisplayUnits
        {
            get { return _parameterElement.Owner.DisplayUnits; }
            set
            {
                // Nothing happens if either the new or the current display unit is empty.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_parameterElement.Owner.DisplayUnits))
                {
                    // A different unit is always applied. The same unit is re-applied only when
                    // the current one was not set by the user, so re-choosing a user-set unit is
                    // ignored.
                    if ((_parameterElement.Owner.DisplayUnits == value && !_parameterElement.Owner.IsUomSetByUser) ||
                        (_parameterElement.Owner.DisplayUnits != value))
                        _parameterElement.Owner.UpdateDisplayUnits(value);
                }
            }
        }

        public string Description
        {
            get { return this._parameterElement.Owner.Description; }
            // The empty setter leaves Description read-only in effect, though it stays bindable
            // two-way.
            set { }
        }
        public bool Required
        {
            get { return _parameterElement.Owner.IsChangeRequired; }
        }
        /// <summary>
        /// Returns Default Value of the parameter
        /// </summary>
        public object DefaultValue
        {
            get { return this._parameterElement.Owner.DefaultValue; }
        }

        public bool IsSetByUser
        {
            get { return _parameterElement.IsSetByUser; }
        }

        /// <summary>
        /// Returns the value or sets the value to the parameter
        /// </summary>
        public string Value
        {
            get
            {
                // GuiValue is converted to text, and then any library prefix is trimmed using the
                // owner's key info.
                var rv = CommonUtilities.ConvertType<string>(this._parameterElement.GuiValue);
                return ModelEditorBaseViewModel.TruncateLibraryName(this._parameterElement.Owner.PrimaryKeyInfo, rv);
            }
            set
            {
                // Send the value to backend only if the new value is different from the current value.
                if (CommonUtilities.ConvertType<string>(this._parameterElement.GuiValue) != value || !this.IsSetByUser)
                {
                    SendGuiValueToServer(value);
                }
            }
        }

		protected void SendGuiValueToServer(string value)
		{
			// Numeric text is unit-converted first.
			var convServerValue = ConvertUIValueToServerValue(value);
			// A String-type parameter discards that conversion and sends the raw text instead,
			// with empty text replaced by the tracking sentinel.
			if (IsParameterStringType)
			{
			    convServerValue = TrackParameterStringTypeDefault(value);
			}
			// The final value is sent only if ParameterHelper accepts it for the owner's server
			// parameter type; otherwise the edit is dropped silently.
			if (ParameterHelper.CanSendParameterValueToServer(convServerValue, this._parameterElement.Owner.ServerParameterType))
			{
				this._parameterElement.SendValueToServer(convServerValue);
			}
		}

	    private static string TrackParameterStringTypeDefault(string originalValue)
	    {
		    // Null or empty text becomes "Track_Default"; any other text passes through unchanged.
		    return string.IsNullOrEmpty(originalValue) ? "Track_Default" : originalValue;
		}

	    protected string ConvertUIValueToServerValue(string value)
        {
            var donotChange = value;
            double numericValue;
            // double.TryParse uses the current culture. Only numeric text is converted, through
            // the owner's UomConverter with InternalUnit and GuiDisplayUnits, and the result goes
            // back to text. Text such as "Water" is returned unchanged.
            if (double.TryParse(value, out numericValue))
            {
                numericValue = this._parameterElement.Owner.UomConverter().Convert(this._parameterElement.Owner.InternalUnit,
                                                                                this._parameterElement.GuiDisplayUnits,
                                                                                this._parameterElement.Owner.ServerParameterType,
                                                                                numericValue);

                donotChange = CommonUtilities.ConvertType<string>(numericValue);

            }
            return donotChange;
        }

        public BadgeColor BadgeColor
        {
            get { return this._parameterElement.BadgeColor; }
            set
            {
                // ErrorType is raised after the write so bound error indicators re-read it.
                this._parameterElement.BadgeColor = value;
                this.OnPropertyChanged("ErrorType");
            }
        }

        public string BadgeTooltip
        {
            get
            {
                // When ErrorList is null, topError is null and the badge-color tooltip is used.
                var topError = _parameterElement.Owner.ErrorList?.CalculatePrecedenceError();
                if (topError.HasValue && topError.Value == ModelErrorType.RangeError)
                {
                    // A range error takes priority, and its own tooltip text is shown instead of
                    // the generic badge tooltip.
                    return _parameterElement.Owner.ErrorList.GetErrorInfoAndToolTip(topError.Value).Tooltip;   
                }
                return TooltipHelper.BadgeToolTip(this._parameterElement.BadgeColor);
            }
        }

        public string RangeBadgeToolTip
        {
            get
            {
                var topError = _parameterElement.Owner.ErrorList?.CalculatePrecedenceError();
                // Uses the same precedence check as BadgeTooltip, but falls back to the fixed
                // out-of-range message.
                if (topError != null && topError.Value == ModelErrorType.RangeError)
                {
                    return _parameterElement.Owner.ErrorList.GetErrorInfoAndToolTip(topError.Value).Tooltip;
                }
                return RangeBadgeToolTipMessage;
            }
        }

        public string RequiredBadgeToolTip
        {
            get
            {
                // The Shift-click hint matches AcceptCurrentValue in the derived view model, which
                // acts only while Shift is held.
                return ParameterHelper.GetInvariantTooltip(_parameterElement.Owner.InvariantType) +
                                                        Environment.NewLine +
                                                        StringResources.ShiftClickToConfirm;
            }
        }

        public IParameterElement ParameterElementModel
        {
            get { return _parameterElement; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is error.
        /// </summary>
        /// <value>	<c>true</c> if this instance is error; otherwise, <c>false</c>. </value>
        public bool IsError
        {
            get { return _parameterElement.ServerError; }
        }

        /// <summary>
        /// Gets the type of the error.
        /// </summary>
        /// <value> The type of the error.</value>
        public override ModelErrorType ErrorType
        {
            get
            {
                ModelErrorType errorType = ModelErrorType.NoError;
                // This takes the first entry of the element's own ErrorList, not the precedence
                // calculation the tooltips use. It returns NoError when the list is empty.
                if (_parameterElement.ErrorList.Count > 0)
                    errorType = _parameterElement.ErrorList[0].ErrorType;
                return errorType;
            }
        }

        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo
        {
            get { return _parameterElement.SecondPrecedenceErrorInfo; }
        }

        public string PrimaryKey
        {
            get
            {
                // Mirrors the Name format but uses the owner's primary key, e.g. key "P1" at Index
                // 2 gives "P1[3]".
                if (_parameterElement.Owner.IsCompList)
                    return string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", _parameterElement.Owner.PrimaryKey, _parameterElement.Name);
                else
                    return string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", _parameterElement.Owner.PrimaryKey, _parameterElement.Index + 1);
            }
        }

        public string OriginalPrimaryKey
        {
            get
            {
                // Same format as PrimaryKey, but built on the owner's original key rather than its
                // current one.
                if (_parameterElement.Owner.IsCompList)
                    return string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", _parameterElement.Owner.PrimaryKeyInfo.OriginalKey, _parameterElement.Name);
                else
                    return string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", _parameterElement.Owner.PrimaryKeyInfo.OriginalKey, _parameterElement.Index + 1);
            }
        }

        public bool IsValueOutOfRange
        {
            get { return _parameterElement.BadgeColor == BadgeColor.RangeError; }
        }

        public bool HasChildren
        {
            get
            {
                return _hasChildren;
            }
            set
            {
                _hasChildren = value;
                OnPropertyChanged("HasChildren");
            }
        }

        #endregion Public Properties

        #region private methods

        private void SubscribeEvents()
        {
            if (_parameterElement != null)
            {
                // The owner and the element are subscribed as a pair; RemoveHandlers removes
                // exactly this pair.
                _parameterElement.Owner.PropertyChanged += ParameterPropertyChanged;
                _parameterElement.PropertyChanged += ParameterElementPropertyChanged;
            }
        }

        #endregion private methods

        #region Dispose
        /// <summary>
        /// Removes the handlers attached with IParameter and IParameterElment objects
        /// </summary>
        public override void RemoveHandlers()
        {
            if (_parameterElement != null)
            {
                _parameterElement.Owner.PropertyChanged -= ParameterPropertyChanged;
                _parameterElement.PropertyChanged -= ParameterElementPropertyChanged;
            }
            base.RemoveHandlers();
        }
        #endregion Dispose

        #region Handlers

        private void ParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    // Unlike the constructor, a negative Index here falls back to the bare owner
                    // name with no bracket.
                    if (this._parameterElement.Owner.IsCompList)
                        this.Name = this._parameterElement.Owner.Name + "[" + this._parameterElement.Name + "]";
                    else if (this.Index >= 0)
                        this.Name = this._parameterElement.Owner.Name + "[" + (this.Index + 1).ToString() + "]";
                    else
                        this.Name = this._parameterElement.Owner.Name;
                    break;
                case "CompList":
                    // Always uses the element name, whatever the current IsCompList value.
                    this.Name = this._parameterElement.Owner.Name + "[" + this._parameterElement.Name + "]";
                    break;
                case "DisplayUnits":
                    OnPropertyChanged("DisplayUnits");
                    break;
                case "InvariantType":
                    OnPropertyChanged("RequiredBadgeToolTip");
                    break;
                case "ServerParameterEnumValues":
                    OnPropertyChanged("ParameterEnumValues");
                    break;
            }

            // Every owner change is re-raised under its own name after any case-specific extras.
            OnPropertyChanged(e.PropertyName);
        }


        /// <summary>
        /// Property change handler for IParameterElement class
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParameterElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Element changes are re-raised under their own name first, then the dependent names
            // below.
            OnPropertyChanged(e.PropertyName);

            switch (e.PropertyName)
            {
                case "Value":
                    // FluidType and CurveType are derived from Value text, so the property
                    // matching the server parameter type is raised as well.
                    switch (this._parameterElement.Owner.ServerParameterType)
                    {
                        case "Fluid Type":
                            OnPropertyChanged("FluidType");
                            break;

                        case "Curve Type":
                            OnPropertyChanged("CurveType");
                            break;
                    }
                    OnPropertyChanged("Value");
                    // DefaultValue is raised alongside Value so views comparing the two refresh
                    // together.
                    OnPropertyChanged("DefaultValue");
                    break;
                case "BadgeColor":
                    // BadgeTooltip depends on BadgeColor when there is no range error.
                    OnPropertyChanged("BadgeTooltip");
                    break;
                case "ServerParameterEnumValues":
                    OnPropertyChanged("ParameterEnumValues");
                    break;
            }
        }

        #endregion Handlers
    }
}
