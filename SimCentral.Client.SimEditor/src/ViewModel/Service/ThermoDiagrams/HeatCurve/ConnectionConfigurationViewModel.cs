namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    using Client.DataServices;
    using Client.DataServices.DataAccess;
    using Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using Client.DataServices.Helpers;
    using Client.DataServices.Interfaces;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// This class serves as ViewModel for all Heat curve connectors and will
    /// provide information in pop up tool tip
    /// </summary>
    public class ConnectionConfigurationViewModel : ConfigurationBaseViewModel
    {
        #region Fields

        /// <summary>
        /// These are built once per type by reflection from the DependsOn attributes. They drive
        /// which dependent properties are raised when the heat curve changes.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping;

        private static readonly IReadOnlyDictionary<string, List<MethodInfo>> MethodsMapping;

        private readonly IHeatCurve heatCurve;

        #endregion

        #region Constructors and Destructor

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is a ViewModel class.")]
        static ConnectionConfigurationViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ConnectionConfigurationViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ConnectionConfigurationViewModel>();
        }

        /// <summary>
        /// Initializes a new instance of the ConnectionConfigurationViewModel class.
        /// </summary>
        /// <param name="heatCurve">HeatCurve object.</param>
        /// <param name="uomConverter">Uom converter object.</param>
        /// <param name="clientDataModel">Client data model.</param>
        /// <param name="clientDataAccess">Client data access layer object.</param>
        /// <param name="monitoringService">Monitoring service object.</param>
        public ConnectionConfigurationViewModel(IHeatCurve heatCurve, IUomConverter uomConverter, IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
            : base(heatCurve, uomConverter, clientDataModel, clientDataAccess, monitoringService)
        {
            // Both subscriptions are removed again in Dispose. Sim must already be set here, or
            // this line throws.
            this.heatCurve = heatCurve;
            this.heatCurve.PropertyChanged += this.HeatCurvePropertyChanged;
            this.heatCurve.Sim.PropertyChanged += this.OnSimulationPropertyChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets specification name for connection type.
        /// </summary>
        public override string SpecificationName
        {
            get { return SimEditorResources.ConnectionType; }
        }

        /// <summary>
        /// Gets the start operation value.
        /// </summary>
        [DependsOn("StartingConnectionName")]
        public override sealed string StartValue
        {
            get
            {
                return this.heatCurve.StartingConnectionName;
            }

            set
            {
                // The server is called only on a real change whose first character passes the
                // prefix check. Other input is silently ignored.
                if (value != this.heatCurve.StartingConnectionName && CanSendRequestToServer(value))
                {
                    // Whitespace-only input is sent as an empty string, which clears the
                    // connection.
                    string propertyValue = string.IsNullOrWhiteSpace(value) ? string.Empty : value;
                    this.SetServerProperty("StartingConnectionName", propertyValue);
                    // Raised by hand because the model's own change event may arrive later than
                    // the binding expects.
                    this.OnPropertyChanged("StartValue");
                }
            }
        }

        /// <summary>
        /// Gets the ending operation value.
        /// </summary>
        [DependsOn("EndingConnectionName")]
        public override sealed string EndValue
        {
            get { return this.heatCurve.EndingConnectionName; }

            set
            {
                // Same rules as StartValue: only a changed name with a valid first character is
                // sent, and whitespace clears it.
                if (value != this.heatCurve.EndingConnectionName && CanSendRequestToServer(value))
                {
                    string propertyValue = string.IsNullOrWhiteSpace(value) ? string.Empty : value;
                    this.SetServerProperty("EndingConnectionName", propertyValue);
                    this.OnPropertyChanged("EndValue");
                }
            }
        }

        /// <summary>
        /// Gets UOM for connection type.
        /// </summary>
        public override string Uom
        {
            // Connection names have no unit, so any conversion in the base class would run against
            // an empty unit.
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets Start value tool tip data based on validity of set fluid type, temperature and pressure.
        /// </summary>
        [DependsOn("FluidTypeStr", "StartingTemperature", "StartingPressure", "StartingConnectionName")]
        public override string StartValueTooltip
        {
            get
            {
                string toolTip = this.GetStartValueTooltip();
                if (!string.IsNullOrEmpty(toolTip))
                {
                    // The resource text takes the connection name as placeholder {0}. The trailing
                    // culture argument only fills {1} if the text has one.
                    toolTip = string.Format(CultureInfo.InvariantCulture, toolTip, this.heatCurve.StartingConnectionName, CultureInfo.InvariantCulture);
                }

                return toolTip;
            }
        }

        /// <summary>
        /// Gets end value tool tip data based on validity of temperature and pressure.
        /// </summary>
        [DependsOn("EndingTemperature", "EndingPressure", "EndingConnectionName")]
        public override string EndValueTooltip
        {
            get
            {
                string toolTip = this.GetEndValueTooltip();
                if (!string.IsNullOrEmpty(toolTip))
                {
                    // Uses the same formatting as the start tooltip, with the ending connection
                    // name as {0}.
                    toolTip = string.Format(CultureInfo.InvariantCulture, toolTip, this.heatCurve.EndingConnectionName, CultureInfo.InvariantCulture);
                }

                return toolTip;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Dispose the view model.
        /// </summary>
        public override void Dispose()
        {
            // The handlers are detached, then the base Dispose runs its own clean up.
            this.heatCurve.PropertyChanged -= this.HeatCurvePropertyChanged;
            this.heatCurve.Sim.PropertyChanged -= this.OnSimulationPropertyChanged;
            base.Dispose();
        }

        #endregion

        #region Private Methods
     
        /// <summary>
        /// Fires when simulation is being linked and unlinked.
        /// </summary>
        /// <param name="sender">Object from where this event is being fired.</param>
        /// <param name="e">Event args associated with this event.</param>
        private void OnSimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Linking or unlinking changes which connectors exist, so both tooltips must be
            // checked again even though the heat curve itself did not change.
            if (e.PropertyName == "AllConnectorsInSimulation")
            {
                this.OnPropertyChanged("StartValueTooltip");
                this.OnPropertyChanged("EndValueTooltip");
            }
        }

        /// <summary>
        /// This method will respond to property changed events for heat curve, it is being mapped with the depended properties.
        /// </summary>
        /// <param name="sender">Object from where the event is called.</param>
        /// <param name="args">Property name associated with the event call.</param>
        private void HeatCurvePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
            this.MappedMethodInvoke(MethodsMapping, args);
        }

        /// <summary>
        /// Determine if request can be sent to server to update data.
        /// </summary>
        /// <param name="connectionName">Connection name to determine if it can be set at server.</param>
        /// <returns>Return true if connection name can be set on server else false.</returns>
        private static bool CanSendRequestToServer(string connectionName)
        {
            // A blank name is allowed through so the connection can be cleared.
            if (string.IsNullOrWhiteSpace(connectionName))
            {
                return true;
            }

            //// This condition is to determine if connection name has valid prefixes.
            //// 1. A-Z or a-z
            //// 2. 0-9
            //// 3. - (dash)

            //// Example of valid connection names:
            //// 1. -23 (not sure how this will be treated but allowed for now).
            //// 2. New (or some other word). Word is starting with a letter.
            //// 3. 10D10 Some connection naming with digit and letter mix.
            //// Invalid connection name
            //// 1. &23,!New, @23 etc (special characters)
            if (char.IsLetter(connectionName[0]) || char.IsDigit(connectionName[0]) || connectionName[0] == '-')
            {
                // Only the first character is checked. For example, "10D10" and "-23" pass, while
                // "&23" does not.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns start tooltip value based on whether its valid.
        /// </summary>
        private string GetStartValueTooltip()
        {
            // An empty start connection shows no tooltip at all.
            if (!string.IsNullOrWhiteSpace(this.heatCurve.StartingConnectionName))
            {
                if (!this.IsConnectionExistOnFlowsheet(this.heatCurve.StartingConnectionName))
                {
                    return SimEditorResources.InvalidConnection;
                }

                // The warning appears only when all three are blank. If any one of fluid type,
                // temperature or pressure is set, it is suppressed.
                if (string.IsNullOrWhiteSpace(this.heatCurve.FluidTypeStr) && string.IsNullOrWhiteSpace(this.heatCurve.StartingTemperature) && string.IsNullOrWhiteSpace(this.heatCurve.StartingPressure))
                {
                    return SimEditorResources.FluidTypeTemperaturePressureNotAvailable;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns end now tooltip value based on whether its valid.
        /// </summary>
        private string GetEndValueTooltip()
        {
            // This check is IsNullOrEmpty, unlike the start side, so a whitespace-only end name
            // still goes through the existence check.
            if (!string.IsNullOrEmpty(this.heatCurve.EndingConnectionName))
            {
                if (!this.IsConnectionExistOnFlowsheet(this.heatCurve.EndingConnectionName))
                {
                    return SimEditorResources.InvalidConnection;
                }

                // Fluid type is not part of the end check, only temperature and pressure, and both
                // must be blank.
                if (string.IsNullOrWhiteSpace(this.heatCurve.EndingTemperature) && string.IsNullOrWhiteSpace(this.heatCurve.EndingPressure))
                {
                    return SimEditorResources.TemperaturePressureValueNotAvailable;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Checks whether selected connection is exist on active flowsheet.
        /// </summary>
        /// <param name="connectionName">Selected connection name for Heat Curve.</param>
        private bool IsConnectionExistOnFlowsheet(string connectionName)
        {
            // Connector names match without regard to case, while the FindModel fallback uses its
            // own matching.
            IConnectorInstance connector = this.heatCurve.Sim.MainFlowsheet.Connectors.FirstOrDefault(i => i.Name.Equals(connectionName, StringComparison.OrdinalIgnoreCase));
            return connector != null || this.heatCurve.Sim.MainFlowsheet.FindModel(connectionName) != null;
        }

        #endregion
    }
}
