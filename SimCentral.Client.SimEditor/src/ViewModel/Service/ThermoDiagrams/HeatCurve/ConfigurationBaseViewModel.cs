namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Controls;

    using Client.DataServices;
    using Client.DataServices.DataAccess;
    using Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using Client.DataServices.Helpers;
    using Client.DataServices.Interfaces;
    using Client.Shared.Helpers;
    using Client.ViewModel;
    using Client.ViewModel.Entity;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// This class serves as base class for all Heat curve connectors and will
    /// provide information in pop up tool tip
    /// </summary>
    public abstract class ConfigurationBaseViewModel : UowEntityViewModel<IHeatCurve>, IConfigurationBase
    {
        #region Fields

        /// <summary>
        /// One shared rule serves every instance; it is used only through the static
        /// CanSendValueToServer.
        /// </summary>
        private static readonly VariableValueValidationRule ValidationRule = new VariableValueValidationRule();

        private readonly IClientDataModel clientDataModel;

        private IVariableType variableType;

        private readonly IUomConverter uomConverter;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets specification name for the property.
        /// </summary>
        public abstract string SpecificationName { get; }

        /// <summary>
        /// Gets or sets the start value of heat curve.
        /// </summary>
        public abstract string StartValue { get; set; }

        /// <summary>
        /// Gets or sets the end value of heat curve.
        /// </summary>
        public abstract string EndValue { get; set; }

        /// <summary>
        /// Gets uom for the property.
        /// </summary>
        public abstract string Uom { get; }

        /// <summary>
        /// Gets tooltip text for start value.
        /// </summary>
        public abstract string StartValueTooltip { get; }

        /// <summary>
        /// Gets tooltip text for end value.
        /// </summary>
        public abstract string EndValueTooltip { get; }     

        #endregion   

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ConfigurationBaseViewModel class.
        /// </summary>
        /// <param name="entity">HeatCurve instance object.</param>
        /// <param name="uomConverter">Uom Converter object.</param>
        /// <param name="clientDataModel">Client data model object.</param>
        /// <param name="clientDataAccess">Client data access layer object.</param>
        /// <param name="monitoringService">Monitoring service object to be used for the view binding.</param>
        protected ConfigurationBaseViewModel(IHeatCurve entity, IUomConverter uomConverter, IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
            : base(entity, clientDataAccess, monitoringService)
        {
            // Both are checked before assignment, so a half-built instance never holds a null
            // converter or data model.
            uomConverter.ThrowIfNullArgument("uomConverter");
            clientDataModel.ThrowIfNullArgument("clientDataModel");          

            this.uomConverter = uomConverter;
            this.clientDataModel = clientDataModel;            
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Dispose the view model.
        /// </summary>
        public virtual void Dispose()
        {
            // Derived classes that override Dispose replace this call, so they must call CleanUp
            // themselves if they still need it.
            this.CleanUp();
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Looked up once on first use and cached, so SpecificationName must not change over the
        /// object's lifetime. If the lookup returns null, it is retried on the next access.
        /// </summary>
        private IVariableType VariableType
        {
            get { return this.variableType ?? (this.variableType = this.clientDataModel.GetVariableType(this.SpecificationName)); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Convert value from internal units to display units.
        /// This method will return empty string if the input value is empty or null.
        /// </summary>
        /// <param name="value">Value to convert to display units.</param>
        /// <returns>Converted value.</returns>
        public string ConvertValueFromInternalUnits(string value)
        {
            // A null or empty value returns an empty string instead of reaching double.Parse,
            // which would throw.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // The stored value is parsed with the invariant culture, so "1.5" reads as one and a
            // half on any machine. The result is then converted from the internal unit to Uom for
            // display.
            return CommonUtilities.ConvertType(this.uomConverter.Convert(this.Uom, this.VariableType.InternalUnit, this.SpecificationName, double.Parse(value, System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Convert value to internal units.
        /// </summary>
        /// <param name="value">Value to convert to internal units.</param>
        /// <returns>Converted value.</returns>
        public string ConvertValueToInternalUnits(string value)
        {
            // Unlike the reverse conversion, an empty value throws here. Callers that may pass
            // blanks go through GetConvertedValue.
            value.ThrowIfStringNullOrEmptyArgument("value");
            // User input is parsed with the current culture, so "1,5" is one and a half on a
            // German system. This is the opposite of the invariant parse used for stored values.
            return CommonUtilities.ConvertType(this.uomConverter.Convert(this.VariableType.InternalUnit, this.Uom, this.SpecificationName, double.Parse(value, System.Globalization.CultureInfo.CurrentCulture)));
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Determine if value can be sent to server for processing.
        /// </summary>
        /// <param name="value">value to be send to server.</param>
        /// <returns>Return true if value is valid else false.</returns>
        protected static bool CanSendValueToServer(string value)
        {
            // A blank value counts as sendable, which lets the user clear the field.
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            // The rule is given a null culture, so it decides for itself how to read the text.
            ValidationResult result = ValidationRule.Validate(value, null);
            return result.IsValid;
        }

        /// <summary>
        /// Converts the value to internal units, or returns an empty string for a blank value.
        /// </summary>
        protected string GetConvertedValue(string value)
        {
            // This blank check uses IsNullOrWhiteSpace, stricter than ConvertValueToInternalUnits,
            // so "  " yields an empty string instead of throwing.
            if (string.IsNullOrWhiteSpace(value))
            {
                return string.Empty;
            }

            return this.ConvertValueToInternalUnits(value);          
        }

        #endregion

        #region Private Methods
        #endregion
    }
}
