using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.ThermoDiagrams;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{
    /// <summary>
    /// View model behind the heat curve editor. Setters never change the heat curve locally; they
    /// send the new value to the server through SetServerProperty, and the getters read back from
    /// HeatCurve, so the view only shows a change once the server's update arrives.
    /// </summary>
    public class HeatCurveViewModel : ThermoDiagramViewModelExtended, IHeatCurveViewModel
    {
        /// <summary>
        /// Isobaric curve count is accepted only in the range 3 to 12 inclusive; the same bounds
        /// appear in the error message.
        /// </summary>
        private const int NumberOfIsobaricCurvesMinValue = 3;
        private const int NumberOfIsobaricCurvesMaxValue = 12;
        /// <summary>
        /// Margin is a percentage, accepted from 0 to 100 inclusive after parsing the text.
        /// </summary>
        private const double MarginPercentageMinValue = 0;
        private const double MarginPercentageMaxValue = 100;
        private const int NumberOfEvaluationPointsMinValue = 0;
        private readonly IUomConverter uomConverter;
        private readonly IClientDataModel clientDataModel;

        /// <summary>The underlying heat curve object.
        /// </summary>
        public IHeatCurve HeatCurve { get; set; }

        /// <summary>Initializes a new instance of the heat curve thermo diagram entity.</summary>
        /// <param name="heatCurve">The heat curve diagram to retrieve the properties for.</param>
        /// <param name="clientDataModel">The client data in memory model.</param>
        /// <param name="clientDataAccess">The client data access helper class.</param>
        /// <param name="monitoringService">The monitoring service for this instance to subscribe to events.</param>
        /// <param name="dispatcherInvoke">The dispatcher.</param>
        /// <param name="fileDialogService">The file dialog service.</param>
        /// <param name="environment">The system environment.</param>
        /// <param name="displayMessageService">The display message service.</param>
        /// <param name="uomConverter">The UOM converter.</param>
        /// <param name="connectionConfiguration">The connection configuration view model.</param>
        public HeatCurveViewModel(IHeatCurve heatCurve, IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, IMonitoringService monitoringService, IDispatcherInvoke dispatcherInvoke, IFileDialogService fileDialogService, ISystemEnvironment environment, IDisplayMessageService displayMessageService, IUomConverter uomConverter, ConnectionConfigurationViewModel connectionConfiguration)
            : base(heatCurve, clientDataModel, clientDataAccess, monitoringService, dispatcherInvoke, fileDialogService, environment, displayMessageService, uomConverter)
        {
            // Arguments are checked before anything is stored, so a null argument throws before
            // any event subscription is made.
            heatCurve.ThrowIfNullArgument(nameof(heatCurve));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));
            uomConverter.ThrowIfNullArgument(nameof(uomConverter));
            connectionConfiguration.ThrowIfNullArgument(nameof(connectionConfiguration));

            this.HeatCurve = heatCurve;
            this.clientDataModel = clientDataModel;
            this.uomConverter = uomConverter;

            // The temperature and pressure children read uomConverter and clientDataModel, so
            // those fields must be assigned before this call.
            PressureTemperatureCollection = InitializePressureTemperatureCollection();
            InitializeCommands();
            ConnectionConfiguration = connectionConfiguration;

            // This handler and the plot subscription below are both removed in Dispose; any new
            // subscription here needs a matching removal there.
            this.HeatCurve.Sim.PropertyChanged += SimulationPropertyChanged;
            HeatCurveHelper.SubscribeIDataForPlot(monitoringService, this.HeatCurve);
        }

        private void InitializeCommands()
        {
            SetConfigurationBasisCommand = new DelegateCommand<string>(SetConfigurationBasis);
        }

        private void SimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the connector list is forwarded from the simulation; other simulation property
            // changes are ignored here.
            if (e.PropertyName == nameof(this.AllConnectorsInSimulation))
            {
                this.OnPropertyChanged(nameof(this.AllConnectorsInSimulation));
            }
        }
        /// <summary>Gets a value indicating whether connection property is enabled.
        /// </summary>
        [DependsOn(nameof(ConfigurationBasis))]
 
        public bool IsConnectionNamesEnabled => this.HeatCurve.ConfigurationBasis == ConfigurationBasis.IntervalBound;

        /// <summary>Gets a value indicating whether number of isobaric curves visibility is enabled.
        /// </summary>
        [DependsOn(nameof(Cardinality))]
        public bool NumberOfIsobaricCurvesVisibility => this.HeatCurve.Cardinality == CurveCardinality.CompositionAndPressure;

        /// <summary>Gets all connectors in the simulation.
        /// </summary>
        [DependsOn("StartingConnectionName", "EndingConnectionName")]
        public List<string> AllConnectorsInSimulation => this.HeatCurve.Sim.AllConnectorsInSimulation;

        /// <summary>Gets the command for configaration basis.
        /// </summary>
        public ICommand SetConfigurationBasisCommand { get; private set; }
        /// <summary>
        /// An unparsable or null string leaves result at the enum's default value, and that default
        /// is still sent if it differs from the current basis. Parsing ignores case.
        /// </summary>
        private void SetConfigurationBasis(string configurationBasis)
        {
            ConfigurationBasis result;
            Enum.TryParse(configurationBasis, true, out result);
            if (this.HeatCurve.ConfigurationBasis != result)
            {
                // The enum is sent as its integer value.
                SetServerProperty(nameof(IThermoDiagramExtended.ConfigurationBasis), (int)result);
            }
        }

        public List<IConfigurationBase> PressureTemperatureCollection { get; }
        /// <summary>Gets the connection configuration view model.
        /// </summary>
        public ConnectionConfigurationViewModel ConnectionConfiguration { get; }

        /// <summary>Gets a value indicating whether the fluid report options is enabled.
        /// </summary>
        [DependsOn("CompositionBasis", "PlotData", nameof(Cardinality))]
        public override bool IsFluidReportOptionsEnabled => ThermoDiagram.PlotData.HasValues && this.HeatCurve.CompositionBasis == Basis.Mole && this.HeatCurve.Cardinality == CurveCardinality.CompositionAndPressure;

        /// <summary>Property Changed Call back for mapped properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<HeatCurveViewModel>();

        /// <summary>Track property changes and update the view model accordingly
        /// </summary>
        /// <param name="propertyName">Property name that was changed</param>
        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Gets list of cardinalities available to use.
        /// </summary>
        public List<CurveCardinality> Cardinalities => new List<CurveCardinality>() { CurveCardinality.Composition, CurveCardinality.CompositionAndPressure };

        /// <summary>Gets list of interval spacings avaliable to use.
        /// </summary>
        public List<string> IntervalSpacings => new List<string>() { IntervalSpacingType.Even.ToDescription(), IntervalSpacingType.Equimolar.ToDescription() };

        /// <summary>Gets or sets the number of evaluation points for the cardinality of the curve data.
        /// </summary>
        [DependsOn(nameof(NumberOfEvaluationPoints))]
        public int NumberOfEvaluationPoints
        {
            get => this.HeatCurve.NumberOfEvaluationPoints;
            // Only values above zero are accepted; 0 and negatives set Error instead.
            set
            {
                var result = value > 0 ? ValidationResult.ValidResult :
                    new ValidationResult(false, string.Format(CultureInfo.CurrentCulture, "Value must greater than 0."));
                // Error is cleared on every set, so a valid entry removes the message left by an
                // earlier bad one.
                Error = null;
                // Entering the current value again also takes the else branch. Because that value
                // is valid, ErrorContent there comes from ValidResult rather than from a failure
                // message.
                if (value != this.HeatCurve.NumberOfEvaluationPoints && result.IsValid)
                {
                    SetServerProperty(nameof(IThermoDiagram.NumberOfEvaluationPoints), value);
                }
                else
                {
                    this.Error = result.ErrorContent?.ToString();
                }
            }
        }

        /// <summary>Gets or sets the cardinality of the diagram.
        /// </summary>
        [DependsOn(nameof(Cardinality))]
        public CurveCardinality Cardinality
        {
            get => this.HeatCurve.Cardinality;
            set
            {
                if (!value.Equals(this.HeatCurve.Cardinality))
                {
                    SetServerProperty(nameof(IHeatCurve.Cardinality), (int)value);
                }
            }
        }

        /// <summary>Gets or sets the number of isobaric curves.
        /// </summary>
        [DependsOn(nameof(NumberOfIsobaricCurves))]
        public int NumberOfIsobaricCurves
        {
            get => this.HeatCurve.NumberOfIsobaricCurves;
            set
            {
                // Example: 2 or 13 gives "Value must be between 3 and 12."
                var result = GetValidationResult(IsNumberOfIsobaricCurvesInLimit(value), NumberOfIsobaricCurvesMinValue, NumberOfIsobaricCurvesMaxValue);
                Error = null;
                if (value != this.HeatCurve.NumberOfIsobaricCurves && result.IsValid)
                {
                    SetServerProperty(nameof(this.HeatCurve.NumberOfIsobaricCurves), value);
                }
                else
                {
                    this.Error = result.ErrorContent?.ToString();
                }
            }
        }

        private static bool IsNumberOfIsobaricCurvesInLimit(int value)
        {
            return value >= NumberOfIsobaricCurvesMinValue && value <= NumberOfIsobaricCurvesMaxValue;
        }

        /// <summary>Gets or sets the interval spacing of the diagram.
        /// </summary>
        [DependsOn(nameof(IntervalSpacing))]
        public string IntervalSpacing
        {
            get => this.HeatCurve.IntervalSpacing.ToDescription();
            set
            {
                if (!value.Equals(this.HeatCurve.IntervalSpacing.ToDescription(), StringComparison.Ordinal))
                {
                    // The description shown in the combo box is turned back into the enum, and its
                    // integer value is sent.
                    SetServerProperty(nameof(this.HeatCurve.IntervalSpacing), (int)value.GetEnumValueFromDescription<IntervalSpacingType>());
                }
            }
        }

        /// <summary>Gets or sets the percentage that specifies the limits of the curve domain.
        /// </summary>
        [DependsOn(nameof(MarginPercentage))]
        public string MarginPercentage
        {
            get => this.HeatCurve.MarginPercentage;
            set
            {
                var result = GetValidationResult(IsMarginPercentageInLimit(value), MarginPercentageMinValue, MarginPercentageMaxValue);
                Error = null;
                // The margin is compared and sent as the raw text, not the parsed number, so "5"
                // and "5.0" count as different values.
                if (value != this.HeatCurve.MarginPercentage && result.IsValid)
                {
                    SetServerProperty(nameof(this.HeatCurve.MarginPercentage), value);
                }
                else
                {
                    this.Error = result.ErrorContent?.ToString();
                }
            }
        }

        private static ValidationResult GetValidationResult(bool isValid, double minValue, double maxValue)
        {
            if (!isValid)
            {
                return new ValidationResult(
                    false,
                    string.Format(CultureInfo.InvariantCulture, "Value must be between {0} and {1}.", minValue, maxValue));
            }

            return ValidationResult.ValidResult;
        }

        private static bool IsMarginPercentageInLimit(string value)
        {
            double result;
            // Parsing uses the current culture, so a decimal comma is accepted only where the
            // culture uses one. NaN is rejected explicitly.
            return double.TryParse(value, out result) && !double.IsNaN(result) && result >= MarginPercentageMinValue && result <= MarginPercentageMaxValue;
        }

        /// <summary>Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <param name="columnName">The name of the column to validate for.</param>
        /// <returns>An error messaging indicating what is wrong with this property.</returns>
        public override string this[string columnName]
        {
            get
            {
                // All three validated properties share the single Error string, so each one shows
                // the most recent validation message from any of them.
                if (columnName == nameof(this.NumberOfIsobaricCurves) ||
                    columnName == nameof(this.NumberOfEvaluationPoints) ||
                    columnName == nameof(this.MarginPercentage))
                {
                    return this.Error;
                }

                return default;
            }
        }

        /// <summary>Gets or sets a value indicating whether has phase option.
        /// </summary>
        [DependsOn("ReportOption")]
        public bool HasPhaseOption
        {
            get => this.HeatCurve.ReportOption.HasFlag(ReportOptions.DetailedPhase);
            set => SetReportOption(value, ReportOptions.DetailedPhase);
        }

        /// <summary>Gets or sets a value indicating whether has transport option.
        /// </summary>
        [DependsOn("ReportOption")]
        public bool HasTransportOption
        {
            get => HeatCurve.ReportOption.HasFlag(ReportOptions.Transport);
            set => SetReportOption(value, ReportOptions.Transport);
        }

        /// <summary>
        /// Report options are flags. Each checkbox clears or sets only its own bit and keeps the
        /// others; for example, Transport plus DetailedPhase with phase unticked sends "Transport".
        /// The value goes to the server as the enum's string form.
        /// </summary>
        private void SetReportOption(bool value, ReportOptions option)
        {
            // No call is made when the flag already matches the requested state.
            if (!value && this.HeatCurve.ReportOption.HasFlag(option))
            {
                SetServerProperty(nameof(IThermoDiagram.ReportOption), (this.HeatCurve.ReportOption & ~option).ToString());
            }
            else if (value && !this.HeatCurve.ReportOption.HasFlag(option))
            {
                SetServerProperty(nameof(IThermoDiagram.ReportOption), (this.HeatCurve.ReportOption | option).ToString());
            }
        }

        private List<IConfigurationBase> InitializePressureTemperatureCollection()
        {
            return new List<IConfigurationBase>()
            {
                new TemperatureConfigurationViewModel(this.HeatCurve, uomConverter, clientDataModel, clientDataModel.ClientDataAccess, MonitoringService),
                new PressureConfigurationViewModel(this.HeatCurve, uomConverter, clientDataModel, clientDataModel.ClientDataAccess, MonitoringService)
            };
        }

        /// <summary>Method to clean up the resources used.
        /// </summary>
        public override void Dispose()
        {
            // Teardown mirrors the constructor: the plot subscription is removed, the child view
            // models and connection configuration are disposed, and the simulation handler is
            // detached.
            base.Dispose();
            HeatCurveHelper.UnsubscribeIDataForPlot(MonitoringService, this.HeatCurve);
            PressureTemperatureCollection.ForEach(a => a.Dispose());
            ConnectionConfiguration.Dispose();
            this.HeatCurve.Sim.PropertyChanged -= SimulationPropertyChanged;
            CleanUp();
        }
    }
}
