namespace SimCentral.Client.ViewModel.Base
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Controls;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Helpers;
    using SimCentral.Client.ViewModel.ModelEditor;
    using SimCentral.Client.ViewModel.Parameters;

    /// <summary>
    /// View model for parameter
    /// </summary>
    public class ParameterViewModelBase : ModelEditorBaseViewModel
    {
        /// <summary>
        /// The fluid types menu
        /// </summary>
        private readonly ObservableCollection<MenuItemViewModel> fluidTypesMenu;

        /// <summary>
        /// The curve types menu
        /// </summary>
        private readonly ObservableCollection<MenuItemViewModel> curveTypesMenu;

        /// <summary>
        /// The Model Types Menu
        /// </summary>
        private readonly ObservableCollection<MenuItemViewModel> modelTypesMenu;

        /// <summary>
        /// The parameter
        /// </summary>
        private readonly IParameter parameter;
        /// <summary>
        /// These fields only cache the last string read from the parameter value; the getters
        /// overwrite them on every read and nothing else reads them.
        /// </summary>
        private string fluidType;
        private string curveType;
        private string modelType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterViewModelBase"/> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="clientDataModel">Instance of IClientDataModel</param>
        public ParameterViewModelBase(IParameter parameter, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            this.fluidTypesMenu = new ObservableCollection<MenuItemViewModel>();
            this.curveTypesMenu = new ObservableCollection<MenuItemViewModel>();
            this.modelTypesMenu = new ObservableCollection<MenuItemViewModel>();
            this.parameter = parameter;
            
            // Subscribe to the PropertyChanged event to monitor the property changes of the parameter.
            this.parameter.PropertyChanged += new PropertyChangedEventHandler(this.ParameterPropertyChanged);

            this.SetReferenceType = new DelegateCommand(this.ExecuteSetFluidOrCurveTypeOrModelType);
        }

        /// <summary>
        /// Gets the command to set select Fluid type
        /// </summary>
        public DelegateCommand SetReferenceType { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is Fluid Type parameter.
        /// </summary>
        /// <value><c>true</c> if this instance is Fluid Type parameter; otherwise, <c>false</c>.</value>
        public bool IsParameterFluidType
        {
            get
            {
                return string.Equals(this.parameter.GuiParameterType, "Fluid Type", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Curve Type parameter.
        /// </summary>
        /// <value><c>true</c> if this instance is Curve Type parameter; otherwise, <c>false</c>.</value>
        public bool IsParameterCurveType
        {
            get
            {
                return string.Equals(this.parameter.GuiParameterType, "Curve Type", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets a value indicating whether parameter type is of model type.
        /// </summary>
        /// <value><c>true</c> if this instance is Model Type parameter; otherwise, <c>false</c>.</value>
        public bool IsParameterModelType
        {
            get
            {
                return string.Equals(this.parameter.GuiParameterType, "Model Type", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets a value indicating whether parameter type is of string type.
        /// </summary>
        /// <value><c>true</c> if this instance is String type parameter; otherwise, <c>false</c>.</value>
        public bool IsParameterStringType
        {
            get
            {
                return string.Equals(this.parameter.GuiParameterType, "String", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Gets or sets the fluid type.
        /// </summary>
        /// <value>The type of the fluid.</value>
        public string FluidType
        {
            get
            {
                // The value is asserted non-null because the converted string, not the raw value,
                // decides whether the "select" prompt is shown.
                AssertUtilities.IsNotNull(this.parameter.Value);
                // An empty or whitespace-only value is treated as unset, and the getter returns
                // the SelectType prompt instead of a name.
                this.fluidType = CommonUtilities.ConvertType<string>(this.parameter.Value);
                if (!string.IsNullOrWhiteSpace(this.fluidType))
                {
                    return TruncateLibraryName(this.parameter.PrimaryKeyInfo, this.fluidType);
                }

                // This prompt is display text only; the setter validates whatever it receives, so
                // the prompt comes back as a value only if a binding echoes it.
                return StringResources.SelectType;
            }

            set
            {
                // The setter goes through the same validated path as the menu command, so an
                // invalid value leaves the parameter unchanged but still raises the notification.
                this.ExecuteSetFluidOrCurveTypeOrModelType(value);
                this.OnPropertyChanged("FluidType");
            }
        }

        /// <summary>
        /// Gets or sets the curve type.
        /// </summary>
        /// <value>The type of the curve.</value>
        public string CurveType
        {
            get
            {
                AssertUtilities.IsNotNull(this.parameter.Value);
                this.curveType = CommonUtilities.ConvertType<string>(this.parameter.Value);
                if (!string.IsNullOrWhiteSpace(this.curveType))
                {
                    return TruncateLibraryName(this.parameter.PrimaryKeyInfo, this.curveType);
                }

                return StringResources.SelectType;
            }

            set
            {
                this.ExecuteSetFluidOrCurveTypeOrModelType(value);
                this.OnPropertyChanged("CurveType");
            }
        }

        /// <summary>
        /// Gets or sets the type of the model.
        /// </summary>
        /// <value>
        /// The type of the model.
        /// </value>
        public string ModelType
        {
            get
            {
                AssertUtilities.IsNotNull(this.parameter.Value);
                this.modelType = CommonUtilities.ConvertType<string>(this.parameter.Value);
                if (!string.IsNullOrWhiteSpace(this.modelType))
                {
                    // remove library name if required
                    return TruncateLibraryName(this.parameter.PrimaryKeyInfo, this.modelType);
                }

                return StringResources.SelectType;
            }

            set
            {
                this.ExecuteSetFluidOrCurveTypeOrModelType(value);
                this.OnPropertyChanged("ModelType");
            }
        }

        /// <summary>
        /// Gets all fluids category wise for parameter.
        /// </summary>
        /// <value>The fluid types menu.</value>
        public ObservableCollection<MenuItemViewModel> FluidTypesMenu
        {
            get
            {
                // Sim may be null, so the simulation's own libraries are passed as null and the
                // helper works from the library manager list alone.
                var libraries = this.parameter.Sim?.Libraries;
				// The same collection instance is refilled on each read so existing bindings keep
				// their reference; a read can therefore change the menu contents.
				ParameterHelper.UpdateFluidTypesCollection(this.fluidTypesMenu, this.ClientDataModel.LibraryManager.Libraries, libraries, this.SetReferenceType, false , true);
                return this.fluidTypesMenu;
            }
        }

        /// <summary>
        /// Gets all curve types for parameter.
        /// </summary>
        /// <value>The curve types menu.</value>
        public ObservableCollection<MenuItemViewModel> CurveTypesMenu
        {
            get
            {
                var libraries = this.parameter.Sim?.Libraries;
                ParameterHelper.UpdateCurveTypesCollection(this.curveTypesMenu, this.ClientDataModel.LibraryManager.Libraries, libraries, this.SetReferenceType, true);
                return this.curveTypesMenu;
            }
        }

        /// <summary>
        /// Gets all model types for parameter
        /// </summary>
        public ObservableCollection<MenuItemViewModel> ModelTypesMenu
        {
            get
            {
                var libraries = this.parameter.Sim?.Libraries;
                // The owner's primary key is passed along with the libraries, and is null when the
                // parameter has no owner.
                ParameterHelper.UpdateModelTypesCollection(this.modelTypesMenu, this.ClientDataModel.LibraryManager.Libraries, libraries, this.SetReferenceType, this.parameter.Owner?.PrimaryKey, true);
                return this.modelTypesMenu;
            }
        }

        /// <summary>
        /// Gets the Simulation Object associated with this ViewModel.
        /// </summary>
        /// <returns>
        /// A simulation object
        /// </returns>
        public override ISimObject RelatedSimObject
        {
            get
            {
                return this.parameter;
            }
        }

        /// <summary>
        /// Unregisters the property changed events.
        /// </summary>
        public void UnregisterPropertyChangedEvents()
        {
            // Removing a freshly created delegate works because delegates to the same method on
            // the same target compare equal.
            this.parameter.PropertyChanged -= new PropertyChangedEventHandler(this.ParameterPropertyChanged);
        }

        /// <summary>
        /// Register property changed events.
        /// </summary>
        public void RegisterPropertyChangedEvents()
        {
            // Calling this without a matching unregister subscribes the handler twice, because the
            // constructor already subscribes once.
            this.parameter.PropertyChanged += new PropertyChangedEventHandler(this.ParameterPropertyChanged);
        }
        
        /// <summary>
        /// Virtual method to set parameter enumeration..defaul is no action
        /// </summary>
        protected virtual void SetParameterEnumeration()
        {
        }
        
        /// <summary>
        /// Handles the PropertyChanged event of the Parameter object.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Enumeration values are refreshed before the change is forwarded, so listeners
            // notified next see the updated list.
            if (e.PropertyName == "ServerParameterEnumValues")
            {
                this.SetParameterEnumeration();
            }

            // Every parameter change is re-raised under the same name, because the view model
            // exposes matching property names.
            this.OnPropertyChanged(e.PropertyName);

            // The switch uses the server parameter type, while the IsParameter... flags use the
            // GUI type; a parameter whose two types differ gets no typed notification.
            switch (this.parameter.ServerParameterType)
            {
                // Only a change to Value raises the derived display property, because the display
                // string comes from the value alone.
                case "Fluid Type" when e.PropertyName.Equals("Value", StringComparison.Ordinal):
                    {
                        this.OnPropertyChanged("FluidType");
                        break;
                    }

                case "Curve Type" when e.PropertyName.Equals("Value", StringComparison.Ordinal):
                    {
                        this.OnPropertyChanged("CurveType");
                        break;
                    }

                case "Model Type" when e.PropertyName.Equals("Value", StringComparison.Ordinal):
                    {
                        this.OnPropertyChanged("ModelType");
                        break;
                    }

                default: break;
            }
        }

        /// <summary>
        /// Executes the and sets fluid or curve type or model type.
        /// </summary>
        /// <param name="value">The value.</param>
        private void ExecuteSetFluidOrCurveTypeOrModelType(object value)
        {
            // The validation context argument is null here, so the rule is run only against the
            // server parameter type.
            if (new ParameterValueValidationRule { ParameterType = this.parameter.ServerParameterType }.Validate(value, null).IsValid)
            {
                // The value is written only when its text differs, so re-selecting the current
                // type raises no model change; this throws if either value is null.
                if (this.parameter.Value.ToString() != value.ToString())
                {
                    this.parameter.Value = CommonUtilities.ConvertType<string>(value);
                }
            }
        }
    }
}
