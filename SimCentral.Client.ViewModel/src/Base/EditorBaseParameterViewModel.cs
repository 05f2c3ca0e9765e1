using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.Parameters;

namespace SimCentral.Client.ViewModel.Base
{

    /// <summary>
    /// Class to create a Base Class for all the Parameters
    /// </summary>
    public class EditorBaseParameterViewModel : ParameterViewModelBase
    {
        #region private Variables

        private List<string> parameterEnumValues;
        private string enumSelectedValue;
        private readonly IModel owner;
        private readonly List<string> groups = new List<string>();

        #endregion private Variables

        #region Contructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorBaseParameterViewModel" /> class.
        /// </summary>
        /// <param name="parameter">IParameter Object</param>
        public EditorBaseParameterViewModel(IParameter parameter, IClientDataModel clientDataModel) : base(parameter, clientDataModel)
        {
            Parameter = parameter;
            // A fresh Guid per instance, so two view models of the same parameter get different
            // ids.
            UniqueId = Guid.NewGuid().ToString();
            owner = Parameter.Owner as IModel;
            // Subscribes to parameter changes and creates both commands;
            // RemoveParameterTemplateListeners or CleanUp undo this.
            AddParameterTemplateListeners();
            ParameterTypesMenu = MenuHelper.VariableTypesMenu;
        }

        #endregion Contructor

        #region Public Members

        /// <summary>
        /// Initializes the delegates.
        /// </summary>
        private void InitializeDelegates()
        {
            DeleteEnumerationValueCommand = new DelegateCommand(DeleteEnumerationValueFromList);
            SetParameterTypeCommand = new DelegateCommand(SetParameterTypeExecute);
        }

        /// <summary>
        /// Sets the switch type execute.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetParameterTypeExecute(object value)
        {
            // A non-string argument throws on this cast; null is allowed and leaves the type
            // unchanged.
            var parameterTypeValue = (string) value;
            if (parameterTypeValue != null)
            {
                Parameter.GuiParameterType = parameterTypeValue;
            }
        }

        /// <summary>
        /// Method called when the value of the property of the Parameter is changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data for the notification</param>
        private void ParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every parameter property is forwarded under the same name, so bindings to
            // identically named members here refresh; the cases below add the derived members that
            // depend on them.
            OnPropertyChanged(e.PropertyName);
            switch (e.PropertyName)
            {
                // These three flags are computed from ServerParameterType and raise no
                // notification of their own.
                case "ServerParameterType":
                    OnPropertyChanged("AllowDefaultEdit");
                    OnPropertyChanged("CanParameterTypeBeInvariant");
                    OnPropertyChanged("CanParameterBeGlobal");
                    break;
                // Property-changed for ParameterEnumValues reads the cached list; the cache is
                // refilled through SetParameterEnumeration.
                case "ServerParameterEnumValues":
                    OnPropertyChanged("ParameterEnumValues");
                    OnPropertyChanged("IsMenuVisible");
                    break;
            }
        }

        /// <summary>
        /// Called for deleting the Enumeration Variable
        /// </summary>
        /// <param name="controlComboEditor">The control combo editor.</param>
        public void DeleteEnumerationValueFromList(object controlComboEditor)
        {
            // Get Enumeration Variable that needs to be deleted

            var menuItem = controlComboEditor as MenuItem;
            string enumValueForDelete = null;
            // The command parameter is the clicked MenuItem; its parent ContextMenu carries the
            // PlacementTarget that identifies which entry was right-clicked.
            if (menuItem?.Parent is ContextMenu contextMenu)
            {
                enumValueForDelete = GetEnumValueForDelete(contextMenu);
            }

            // If the parameter Enumeration value that needs to be deleted is nothing. Check if we can use the selected value in the control
            if (string.IsNullOrEmpty(enumValueForDelete) && !string.IsNullOrEmpty(ParameterEnumValue))
            {
                enumValueForDelete = ParameterEnumValue;
            }

            // If Enumeration Value is not null then we can delete it
            if (!string.IsNullOrEmpty(enumValueForDelete))
            {
                // The list is rebuilt from the values edited so far (the server's until the first
                // edit), not from the cached ParameterEnumValues, so values added before the
                // deletion stay. List.Remove drops only the first match: with "A,B,A" deleting "A"
                // leaves "B,A".
                var enumValues = (Parameter.GuiParameterEnumValues ?? Parameter.ServerParameterEnumValues).Split(',').ToList();
                enumValues.Remove(enumValueForDelete);
                // The reduced list is written to the Gui side only; the server copy changes when
                // ServerParameterEnumValues is raised again, which in turn refreshes
                // ParameterEnumValues and IsMenuVisible.
                Parameter.GuiParameterEnumValues = string.Join(",", enumValues);
                // The selection and the default are cleared only when they equal the deleted
                // value, so the editor never keeps pointing at a choice that is no longer in the
                // list.
                if (enumValueForDelete == ParameterEnumValue)
                {
                    ParameterEnumValue = string.Empty;
                }

                // Clearing the default goes through the DefaultValue setter, which for enumeration
                // types accepts an empty string even though it is not in ParameterEnumValues.
                if (DefaultValue == enumValueForDelete)
                {
                    DefaultValue = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is menu visible.
        /// </summary>
        /// <value><c>true</c> if this instance is menu visible; otherwise, <c>false</c>.</value>
        public bool IsMenuVisible => ParameterEnumValues.Count > 0;

        /// <summary>
        /// Gets the enum value for delete.
        /// </summary>
        /// <param name="contextMenu">The context menu.</param>
        /// <returns></returns>
        private static string GetEnumValueForDelete(ContextMenu contextMenu)
        {
            var value = string.Empty;
            // Returns an empty string, not null, when the menu was not opened on a ComboBoxItem;
            // the caller treats both alike through IsNullOrEmpty.
            if (contextMenu.PlacementTarget is ComboBoxItem comboItem)
            {
                // Each ComboBoxItem's DataContext is the enumeration string it shows, so ToString
                // yields that value.
                value = comboItem.DataContext.ToString();
            }

            return value;
        }

        /// <summary>
        /// Gets or sets the delete enumeration value.
        /// </summary>
        /// <value>The delete enumeration value.</value>
        public DelegateCommand DeleteEnumerationValueCommand { get; set; }

        #endregion Public Members

        #region Public Properties

        /// <summary>
        /// Gets the Parameter.
        /// </summary>
        /// <value>The parameter.</value>
        public IParameter Parameter { get; }

        /// <summary>
        /// Gets/Sets parameter type.
        /// </summary>
        /// <value>The parameter type.</value>
        public string ParameterType
        {
            get
            {
                var parameterType = ClientDataModel.AllVariableTypes.FirstOrDefault(t => t.VarType == Parameter.GuiParameterType);
                // When the Gui type has no matching entry in AllVariableTypes, the raw server type
                // string is shown instead of a display name.
                return parameterType != null ? parameterType.DisplayName : Parameter.ServerParameterType;
            }
            set { Parameter.GuiParameterType = ClientDataModel.AllVariableTypes.FirstOrDefault(t => t.DisplayName == value)?.VarType ?? value; }
        }

        /// <summary>
        /// Gets/Sets parameter Enumeration type.
        /// </summary>
        /// <value><c>true</c> if this instance is enumeration type; otherwise, <c>false</c>.</value>
        public bool IsParameterEnumerationType
        {
            get { return Parameter.IsParameterEnumerationType; }
            set
            {
                Parameter.IsParameterEnumerationType = value;
                // Routed through ParameterPropertyChanged so the notification also passes the
                // derived-property switch.
                ParameterPropertyChanged(this, new PropertyChangedEventArgs("IsParameterEnumerationType"));
            }
        }

        /// <summary>
        /// Gets current parameter read only status.
        /// </summary>
        /// <value><c>true</c> if current parameter is read-only; otherwise, <c>false</c>.</value>
        public bool IsParameterReadOnly => Parameter.IsParameterReadOnly;

        /// <summary>
        /// Gets a value indicating whether parameter type can be global.
        /// </summary>
        /// <value><c>true</c> if this instance is type global; otherwise, <c>false</c>.</value>
        public bool CanParameterBeGlobal
            =>
                Parameter.ServerParameterType != "Fluid Type" && Parameter.ServerParameterType != "Curve Type"
                && Parameter.ServerParameterType != "Integer" && Parameter.ServerParameterType != "Model Type"
                && Parameter.ServerParameterType != "String" && !String.IsNullOrEmpty(Parameter.ServerParameterType);

        /// <summary>
        /// Gets a value indicating whether parameter type can be invariance .
        /// </summary>
        /// <value><c>true</c> if this instance is type invariant; otherwise, <c>false</c>.</value>
        public bool CanParameterTypeBeInvariant
            => Parameter.ServerParameterType != "String" && !String.IsNullOrEmpty(Parameter.ServerParameterType);

        /// <summary>
        /// Gets a value indicating whether parameter type is a value.
        /// </summary>
        public bool IsParameterOtherType
            =>
                Parameter.GuiParameterType != "Fluid Type" && Parameter.GuiParameterType != "Enumeration"
                && Parameter.GuiParameterType != "Curve Type" && Parameter.GuiParameterType != "Model Type"
                && Parameter.GuiParameterType != "String";

        #region Basic Data

        /// <summary>
        /// Gets/Sets parameter name.
        /// </summary>
        public string Name
        {
            get { return Parameter.Name; }
            set { Parameter.Name = value; }
        }

        /// <summary>
        /// Gets/Sets parameter description
        /// </summary>
        public string Description
        {
            get { return Parameter.Description; }
            set
            {
                if (Parameter.Description != value)
                {
                    Parameter.UpdateValueOnServer("Description", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the group.
        /// </summary>
        public string Group
        {
            get { return Parameter.Group; }
            set
            {
                if (value != Parameter.Group)
                {
                    Parameter.UpdateValueOnServer("Group", value);
                }
            }
        }

        /// <summary>
        /// Gets the groups.
        /// </summary>
        public List<string> Groups => UpdateGroupCollection();

        /// <summary>
        /// Updates the group collection.
        /// </summary>
        private List<string> UpdateGroupCollection()
        {
            // The same list instance is cleared and refilled on each read, so any earlier
            // reference returned by Groups changes with it.
            groups.Clear();
            // The leading empty entry lets the user select no group.
            groups.Add(string.Empty);
            // owner is the parameter's Owner cast to IModel; it is null when the owner is not an
            // IModel.
            groups.AddRange(owner.Groups.Select(a => a.Name));
            return groups;
        }

        /// <summary>
        /// Get/Sets parameter is Favorites.
        /// </summary>
        public bool IsFavorite
        {
            get { return Parameter.IsFavorite; }
            set
            {
                if (Parameter.IsFavorite != value)
                {
                    Parameter.UpdateValueOnServer("IsFavorite", value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets parameter is InVariant.
        /// </summary>
        public bool? IsInvariant
        {
            get { return ParameterHelper.ConvertInvariantTypeToBool(Parameter.InvariantType); }
            set
            {
                // The nullable bool is mapped to an invariant type value, and the server is only
                // called when that value actually differs.
                var newInvariantValue = ParameterHelper.ConvertBoolInvariantType(value);
                if (Parameter.InvariantType != newInvariantValue)
                {
                    Parameter.UpdateValueOnServer("InvariantType", newInvariantValue.ToString());
                }
            }
        }

        /// <summary>
        /// Gets/Sets parameter global type.
        /// </summary>
        public bool IsGlobal
        {
            get { return Parameter.IsGlobal; }
            set
            {
                if (Parameter.IsGlobal != value)
                {
                    Parameter.UpdateValueOnServer("IsGlobal", value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets whether the parameter connects to the top level.
        /// </summary>
        public bool ConnectToTopLevel
        {
            get { return Parameter.ConnectToTopLevel; }
            set
            {
                if (Parameter.ConnectToTopLevel != value)
                {
                    Parameter.UpdateValueOnServer("ConnectToTopLevel", value);
                }
            }
        }

        /// <summary>
        /// Gets parameter internal unit value.
        /// </summary>
        public string InternalUnit => Parameter.InternalUnit;

        #endregion Basic Data

        #region Main Data

        /// <summary>
        /// Gets/Sets parameter value.
        /// </summary>
        public string Value
        {
            get
            {
                return Parameter.Value.ToString();
            }
            set
            {
                // The value is set only when it differs and passes the type check for the server
                // type; an unparsable entry is dropped silently.
                if (Parameter.Value.ToString() != value && value.CanSendToServer(Parameter.ServerParameterType))
                {
                    Parameter.Value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Gets/Sets Required parameter.
        /// </summary>
        public bool Required
        {
            get { return Parameter.IsChangeRequired; }
            set
            {
                // The local flag is set before the server call so the getter already returns the
                // new value.
                if (Parameter.IsChangeRequired != value)
                {
                    Parameter.IsChangeRequired = value;
                    Parameter.UpdateValueOnServer("IsChangeRequired", value);
                }
            }
        }

        /// <summary>
        /// Gets/Sets DefaultValue parameter.
        /// </summary>
        public string DefaultValue
        {
            // DefaultValue and Value read and write the same Parameter.Value.
            get
            {
                return Parameter.Value.ToString();
            }
            set
            {
                if (Parameter.Value.ToString() != value)
                {
                    // Enumeration defaults are checked against the choice list instead of
                    // CanSendToServer.
                    if (Parameter.ServerParameterType.Equals("Enumeration", StringComparison.Ordinal))
                    {
                        ValidateEnumerationDefaultValue(value);
                    }
                    else if (value.CanSendToServer(Parameter.ServerParameterType))
                    {
                        Parameter.Value = value;
                        OnPropertyChanged("Value");
                    }
                }
            }
        }

        /// <summary>
        /// Validates the enumeration default value.
        /// </summary>
        /// <param name="value">The value.</param>
        private void ValidateEnumerationDefaultValue(string value)
        {
            // Only an empty value or one of the current choices is stored; anything else is
            // ignored. DefaultValue is raised in both cases so a bound control falls back to the
            // stored value after a rejected entry.
            if (String.IsNullOrEmpty(value) || ParameterEnumValues.Contains(value))
            {
                Parameter.Value = value;
            }
            OnPropertyChanged("DefaultValue");
        }

        /// <summary>
        /// Gets/Sets MinValue parameter.
        /// </summary>
        public string MinValue
        {
            get
            {
                return Parameter.ServerMinValue.ToString();
            }
            set
            {
                // The min, max and default bounds are read from the Server values but written to
                // the Gui values, so a new entry shows only after the server reports it back.
                if (value.CanSendToServer(Parameter.ServerParameterType))
                {
                    Parameter.GuiMinValue = value;
                }
            }
        }

        /// <summary>
        /// Gets the Dimension choices.
        /// </summary>
        public List<string> DimensionChoices
        {
            get
            {
                // The leading empty entry allows no dimension to be chosen.
                var dimensionChoices = new List<string> { string.Empty };

                if (!string.IsNullOrEmpty(Parameter.DimensionChoices))
                {
                    dimensionChoices.AddRange(Parameter.DimensionChoices.Split(',').ToList());
                }
                return dimensionChoices;
            }
        }

        /// <summary>
        /// Gets the Fluid Link Variable Choices.
        /// </summary>
        public List<string> FluidLinkVariableChoices
        {
            get
            {
                var fluidLinkVariableChoices = new List<string>();

                if (!string.IsNullOrEmpty(Parameter.FluidLinkVariableChoices))
                {
                    fluidLinkVariableChoices.AddRange(Parameter.FluidLinkVariableChoices.Split(',').ToList());
                }
                return fluidLinkVariableChoices;
            }
        }

        /// <summary>
        /// Gets/Sets Dimension parameter.
        /// </summary>
        public string Dimension
        {
            get
            {
                return Parameter.Dimension;
            }
            set
            {
                // Calls Equals on value, so a null assignment throws.
                if (!value.Equals(Parameter.Dimension,StringComparison.Ordinal))
                {
                    Parameter.Dimension = value;
                    Parameter.UpdateValueOnServer("Dimension", value);
                }
            }
        }


        /// <summary>
        /// Gets/Sets DefaultMinValue parameter.
        /// </summary>
        public string DefaultMinValue
        {
            get
            {
                return Parameter.ServerDefaultMinValue.ToString();
            }
            set
            {
                if (value.CanSendToServer(Parameter.ServerParameterType))
                {
                    Parameter.GuiDefaultMinValue = value;
                }
            }
        }

        /// <summary>
        /// Gets/Sets DefaultMaxValue parameter.
        /// </summary>
        public string DefaultMaxValue
        {
            get
            {
                return Parameter.ServerDefaultMaxValue.ToString();
            }
            set
            {
                if (value.CanSendToServer(Parameter.ServerParameterType))
                {
                    Parameter.GuiDefaultMaxValue = value;
                }
            }
        }

        /// <summary>
        /// Gets/Sets MaxValue parameter.
        /// </summary>
        public string MaxValue
        {
            get
            {
                return Parameter.ServerMaxValue.ToString();
            }
            set
            {
                if (value.CanSendToServer(Parameter.ServerParameterType))
                {
                    Parameter.GuiMaxValue = value;
                }
            }
        }

        /// <summary>
        /// Gets/Sets whether to allow the change in the Uom Edit
        /// </summary>
        /// <value><c>true</c> if [allow uom edit]; otherwise, <c>false</c>.</value>
        public bool AllowUomEdit
        {
            get { return Parameter.AllowUomEdit; }
            set
            {
                Parameter.AllowUomEdit = value;
                OnPropertyChanged("AllowUomEdit");
            }
        }

        /// <summary>
        /// Gets/Sets whether to allow the change in the Min Max Edit
        /// </summary>
        /// <value><c>true</c> if [allow minx max edit]; otherwise, <c>false</c>.</value>
        public bool AllowMinMaxEdit
        {
            get { return Parameter.AllowMinMaxEdit; }
            set
            {
                Parameter.AllowMinMaxEdit = value;
                OnPropertyChanged("AllowMinMaxEdit");
            }
        }

        #endregion Main Data

        #region Misc

        /// <summary>
        /// Gets a value indicating whether the default value of this <see cref="EditorBaseParameterViewModel" /> can be edited.
        /// </summary>
        public bool AllowDefaultEdit => Parameter.ServerParameterType != "Fluid Type" && Parameter.ServerParameterType != "Curve Type";

        /// <summary>
        /// Gets/Sets current parameter enumeration type selected value.
        /// </summary>
        public string ParameterEnumValue
        {
            get { return enumSelectedValue; }
            set
            {
                enumSelectedValue = value;
                OnPropertyChanged("ParameterEnumValue");
            }
        }

        /// <summary>
        /// Gets the parameter enum values.
        /// </summary>
        /// <value>The parameter enum values.</value>
        public List<string> ParameterEnumValues
        {
            get
            {
                // The list is built on first read and kept until SetParameterEnumeration runs
                // again.
                if (parameterEnumValues == null)
                {
                    SetParameterEnumeration();
                }

                return parameterEnumValues;
            }
        }

        /// <summary>
        /// Sets the parameter enumeration.
        /// </summary>
        protected override void SetParameterEnumeration()
        {
            if (!string.IsNullOrEmpty(Parameter.ServerParameterEnumValues))
            {
                parameterEnumValues = Parameter.ServerParameterEnumValues.Split(',').ToList();
            }
            else
            {
                // With no server choices the selected value is cleared as well, so no stale
                // selection remains against an empty list.
                ParameterEnumValue = string.Empty;
                parameterEnumValues = new List<string>();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="EditorBaseParameterViewModel" /> has Error.
        /// </summary>
        public bool HasError => Parameter.HasError;

        /// <summary>
        /// Gets the parameter error message.
        /// </summary>
        /// <value>The parameter error message.</value>
        public string ParameterErrorMessage => Parameter.ParameterErrorMessage;

        #endregion Misc
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Gets the unique identifier of this instance.
        /// </summary>
        /// <value>The UniqueId object.</value>
        public string UniqueId { get; }

        /// <summary>
        /// Gets the sequence identifier object.
        /// </summary>
        public override ISequencible SequenceIdObject => Parameter;

        /// <summary>
        /// Removes the parameter template listeners.
        /// </summary>
        public void RemoveParameterTemplateListeners()
        {
            // Unsubscribing and releasing the commands lets this view model be detached from the
            // parameter; AddParameterTemplateListeners recreates them.
            UnregisterPropertyChangedEvents();
            Parameter.PropertyChanged -= ParameterPropertyChanged;

            if (DeleteEnumerationValueCommand != null)
            {
                DeleteEnumerationValueCommand.CleanReferences();
                DeleteEnumerationValueCommand = null;
            }

            if (SetParameterTypeCommand != null)
            {
                SetParameterTypeCommand.CleanReferences();
                SetParameterTypeCommand = null;
            }
        }

        /// <summary>
        /// Adds the parameter template listeners.
        /// </summary>
        public void AddParameterTemplateListeners()
        {
            RegisterPropertyChangedEvents();
            Parameter.PropertyChanged += ParameterPropertyChanged;
            InitializeDelegates();
        }

        /// <summary>
        /// Method to clean up all the property of EditorBaseParameterViewModel class.
        /// </summary>
        public override void CleanUp()
        {
            // Does the same release as RemoveParameterTemplateListeners, then base clean-up;
            // commands are null afterwards.
            UnregisterPropertyChangedEvents();
            Parameter.PropertyChanged -= ParameterPropertyChanged;

            if (DeleteEnumerationValueCommand != null)
            {
                DeleteEnumerationValueCommand.CleanReferences();
                DeleteEnumerationValueCommand = null;
            }

            if (SetParameterTypeCommand != null)
            {
                SetParameterTypeCommand.CleanReferences();
                SetParameterTypeCommand = null;
            }

            base.CleanUp();
        }

        #endregion Public Methods

        public DelegateCommand SetParameterTypeCommand { get; private set; }
        public ObservableCollection<MenuItemViewModel> ParameterTypesMenu { get; } = new ObservableCollection<MenuItemViewModel>();
    }
}
