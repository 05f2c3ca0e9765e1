namespace SimCentral.Client.ViewModel.Base
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    using Ixvoto.Utilities.Errors;
    using Ixvoto.Utilities.ViewModel;

    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// View Model for Variable and Parameter
    /// </summary>
    public abstract class VariableAndParameterBase : DataModelViewModelBase, IPreferenceProcessor
    {
        #region Fields
        /// <summary>
        /// Error Type for this model type Variable or Parameter Used for Error Browser Panels
        /// </summary>
        public abstract ModelErrorType ErrorType { get; }
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableAndParameterBase"/> class.
        /// </summary>
        /// <param name="clientDataModel">Instance of IClientDataModel</param>
        protected VariableAndParameterBase(IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
        }

        #endregion Constructors

        #region Methods

        #region Overrideable Methods
        /// <summary>
        /// Part of the 'hidden' Variable and Parameter Interface.
        /// Children should define or refine as Required
        /// Not abstract, so no need for derived class to define if not req'd.
        /// </summary>
        public virtual void RemoveHandlers()
        {
        }

        /// <summary>
        /// Part of the 'hidden' Variable and Parameter Interface.
        /// Children should define or refine as Required
        /// This virtual method is a NOP and may be safely left out (no need to override, or call, base class method)
        /// This method should be overridden in the specialized (derived) class if this specialized type of
        /// VariableorParameter requires special IBrowse Monitoring.
        /// </summary>
        public virtual void SetupIBrowseMonitor()
        {
        }

        /// <summary>
        /// Contract for preferences processing
        /// </summary>
        /// <param name="args">Preference changed event args</param>
        public virtual void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
        {
            // Preference names are forwarded unchanged, so a preference name must match a property
            // name here, such as IsDataValueBorderVisible, for bindings to refresh.
            this.OnPropertyChanged(args.PropertyName);
        }
        #endregion Overrideable Methods

        #region ViewModel Methods
        /// <summary>
        /// Indicates if the data value border is visible or not
        /// </summary>
        public bool IsDataValueBorderVisible => this.ClientDataModel?.Preferences?.IsDataValueBorderVisible ?? false;

        /// <summary>
        /// Indicates if Required badges are visible or not
        /// </summary>
        public bool IsRequiredBadgesVisible => this.ClientDataModel?.Preferences?.IsRequiredBadgesVisible ?? false;

        /// <summary>
        /// Get the display name (Primary type, child class) for this variable type
        /// </summary>
        /// <param name="varType">The primary variable type</param>
        /// <returns>string</returns>
        public string GetVariableDisplayName(string varType)
        {
            string variableTypeDisplayName = null;
            // Returns null when the type list or varType is null, or when no type matches;
            // matching is exact and case-sensitive.
            if (this.ClientDataModel.AllVariableTypes != null && varType != null)
            {
                var varTypeViewModel = this.ClientDataModel.AllVariableTypes
                                           .FirstOrDefault(t => t.VarType == varType);

                if (varTypeViewModel != null)
                {
                    variableTypeDisplayName = varTypeViewModel.DisplayName;
                }
            }

            return variableTypeDisplayName;
        }

        /// <summary>
        /// The backing list starts empty and stays empty here; derived classes are expected to
        /// override Units if they supply values.
        /// </summary>
        private readonly ObservableCollection<string> units = new ObservableCollection<string>();

        /// <summary>
        /// Gets the well known unit strings
        /// </summary>
        /// <value>The well known units.</value>
        public virtual ObservableCollection<string> Units => this.units;

        /// <summary>
        /// Gets or sets the displayed units. This is the unit that is displayed in the UI.
        /// Client side modification.
        /// </summary>
        /// <value>The displayed units.</value>
        public virtual string DisplayUnits { get; set; }
        #endregion ViewModel Methods

        #region Overrides
        /// <summary>
        /// Part of the base ViewModel contract and overrides base ViewModel CleanUp.
        /// </summary>
        public override void CleanUp()
        {
            // Derived handler removal runs before base cleanup, so overrides of RemoveHandlers can
            // still use state that base.CleanUp may release.
            this.RemoveHandlers();
            base.CleanUp();
        }
        #endregion

        #endregion Methods
    }
}
