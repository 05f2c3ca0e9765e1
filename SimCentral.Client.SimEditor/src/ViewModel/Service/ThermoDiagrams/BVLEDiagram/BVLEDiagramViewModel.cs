/*
 * BVLEDiagramViewModel exposes an IBVLEDiagram's settings to the view. Getters read the diagram
 * model; setters ignore empty or unchanged values and send changes through SetServerProperty.
 * Temperature and pressure are converted between internal units and the unit chosen by
 * CalculateAt. HandlePropertyChanged fans each change out through a static, attribute-derived
 * mapping, and CalculatedFrom does the same for calculated members such as ChartTitle. The
 * constructor checks its inputs, builds the CalculateAt choices and the basis command, then
 * subscribes the diagram to monitoring data; Dispose runs the base CleanUp before dropping the
 * diagram.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using static Ixvoto.Utilities.Utilities.Extensions;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Converters;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.BVLEDiagram
{
    public class BVLEDiagramViewModel : ThermoDiagramViewModel, IBVLEDiagramViewModel
    {
        /// <summary>
        /// Built once per type by NotificationObjectMapper and passed to MappedPropertyChanged on
        /// every property change.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping
            = NotificationObjectMapper.GetPropertiesMapping<BVLEDiagramViewModel>();

        /// <summary>
        /// Used for variable-type lookups during unit conversion and for display precision in the
        /// chart title.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Shown when a component name is empty; GetChartTitle also treats it as "nothing
        /// selected".
        /// </summary>
        private static readonly string DefaultFluidComponent = SimEditorResources.DefaultSelection;
        /// <summary>
        /// These two bounds feed the RangeValidationRule used by NumberOfCompositionIntervals.
        /// </summary>
        private const int MinValue = 3;
        private const int MaxValue = 500;

        public BVLEDiagramViewModel(
            IBVLEDiagram bvleDiagram,
            IClientDataAccess clientDataAccess,
            IClientDataModel clientDataModel,
            IMonitoringService monitoringService,
            IDispatcherInvoke dispatcherInvoke,
            IFileDialogService fileDialogService,
            Ixvoto.Utilities.Env.ISystemEnvironment environment,
            IDisplayMessageService displayMessageService)
            : base(
                bvleDiagram,
                clientDataAccess,
                clientDataModel,
                monitoringService,
                fileDialogService,
                environment,
                displayMessageService,
                dispatcherInvoke)
        {
            bvleDiagram.ThrowIfNullArgument("bvleDiagram", "");
            clientDataAccess.ThrowIfNullArgument("clientDataAccess", "");
            clientDataModel.ThrowIfNullArgument("clientDataModel", "");

            this.clientDataModel = clientDataModel;

            BVLEDiagram = bvleDiagram;

            // Offers Pressure and Temperature as the two choices for CalculateAt.
            CalculateAtConstantValues = InitializeConstantCollection();

            CompositionBasisCommand = new DelegateCommand<string>(SetCompositionBasis);

            //subscribe to Idata
            BVLEDiagramHelper.SubscribeIDataForPlot(monitoringService, BVLEDiagram);
        }

        public ICommand CompositionBasisCommand { get; }

        /// <summary>
        /// Parses the command parameter into a Basis and sends its integer value. Unparsable text
        /// or the current basis does nothing; Enum.TryParse also accepts numeric text.
        /// </summary>
        private void SetCompositionBasis(string basis)
        {
            Basis enumBasis;
            if (!Enum.TryParse(basis, out enumBasis) || BVLEDiagram.CompositionBasis == enumBasis)
            {
                return;
            }

            SetServerProperty("CompositionBasis", (int)enumBasis);
        }

        #region viewModel Properties

        [DependsOn("CompositionBasis")]
        public bool IsMassBasis
        {
            // Recomputed whenever CompositionBasis changes, as its DependsOn attribute declares.
            get { return BVLEDiagram.CompositionBasis == Basis.Mass; }
        }

        [DependsOn("CompositionBasis")]
        public bool IsMoleBasis
        {
            get { return BVLEDiagram.CompositionBasis == Basis.Mole; }
        }

        /// <summary>
        /// For some reason, this needs to be here. Else the bvle title the first time will be shown is null.
        /// </summary>
        [CalculatedUsing("Title", "FirstComponentStr", "SecondComponentStr", "CalculateAt", "CalculateAtConstantUnits",
            "ConstantPressure", "ConstantTemperature")]
        public override string ChartTitle
        {
            // The CalculatedUsing names are the inputs whose changes cause the title to be
            // recomputed.
            get { return GetChartTitle(); }
        }

        /// <summary>
        /// Set to null in Dispose.
        /// </summary>
        public IBVLEDiagram BVLEDiagram { get; set; }

        public List<CalculateAtConstant> CalculateAtConstantValues { get; }

        [DependsOn("FirstComponentStr")]
        public string FirstComponentStr
        {
            get
            {
                // An empty model value shows the placeholder text rather than an empty string.
                return string.IsNullOrEmpty(BVLEDiagram.FirstComponentStr)
                    ? DefaultFluidComponent
                    : BVLEDiagram.FirstComponentStr;
            }
            set
            {
                // Null or empty input is ignored, so clearing the field in the view does not clear
                // the server value.
                if (!string.IsNullOrEmpty(value) && value != BVLEDiagram.FirstComponentStr)
                {
                    SetServerProperty("FirstComponentStr", value);
                }
            }
        }

        [DependsOn("SecondComponentStr")]
        public string SecondComponentStr
        {
            get
            {
                return string.IsNullOrEmpty(BVLEDiagram.SecondComponentStr)
                    ? DefaultFluidComponent
                    : BVLEDiagram.SecondComponentStr;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && value != BVLEDiagram.SecondComponentStr)
                {
                    SetServerProperty("SecondComponentStr", value);
                }
            }
        }

        [DependsOn("ConstantTemperature", "TemperatureUom", "CalculateAt")]
        public string ConstantTemperature
        {
            get
            {
                // Converts the raw model string into the unit given by CalculateAtConstantUnits;
                // an empty model value gives an empty string.
                var roundValue = ConvertValueFromInternalUnits(BVLEDiagram.ConstantTemperature);
                return roundValue;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && value != BVLEDiagram.ConstantTemperature)
                {
                    // The typed text is converted back to internal units before it is sent to the
                    // server.
                    SetServerProperty("ConstantTemperature", ConvertValueToInternalUnits(value));
                }
            }
        }

        [DependsOn("ConstantPressure", "PressureUom", "CalculateAt")]
        public string ConstantPressure
        {
            get
            {
                var roundValue = ConvertValueFromInternalUnits(BVLEDiagram.ConstantPressure);
                return roundValue;
            }
            set
            {
                if (!string.IsNullOrEmpty(value) && value != BVLEDiagram.ConstantPressure)
                {
                    SetServerProperty("ConstantPressure", ConvertValueToInternalUnits(value));
                }
            }
        }

        [DependsOn("NumberOfCompositionIntervals")]
        public int NumberOfCompositionIntervals
        {
            get { return BVLEDiagram.NumberOfCompositionIntervals; }
            set
            {
                // Checks the value against MinValue 3 and MaxValue 500. Error is reset first, so
                // it only holds a message from this assignment.
                var rule = new RangeValidationRule { MinValue = MinValue, MaxValue = MaxValue };
                var result = rule.Validate(value, CultureInfo.CurrentCulture);
                Error = null;

                if (value != BVLEDiagram.NumberOfCompositionIntervals && result.IsValid)
                {
                    SetServerProperty("NumberOfCompositionIntervals", value);
                }
                else
                {
                    Error = result.ErrorContent.ToString();
                }
            }
        }

        /// <summary>
        /// Only NumberOfCompositionIntervals reports a validation message; every other column
        /// returns null.
        /// </summary>
        public override string this[string columnName]
        {
            get { return columnName == "NumberOfCompositionIntervals" ? Error : null; }
        }

        [DependsOn("CalculateAt")]
        public CalculateAtConstant CalculateAt
        {
            get { return BVLEDiagram.CalculateAt; }
            set
            {
                // The enum is sent to the server as its integer value, and only when it differs
                // from the current one.
                if (!value.Equals(BVLEDiagram.CalculateAt))
                {
                    SetServerProperty("CalculateAt", (int)value);
                }
            }
        }

        [DependsOn("CalculateAt")]
        public string CalculateAtConstantUnits
        {
            get
            {
                // Any CalculateAt other than Pressure uses the temperature unit.
                return BVLEDiagram.CalculateAt != CalculateAtConstant.Pressure
                    ? BVLEDiagram.TemperatureUom
                    : BVLEDiagram.PressureUom;
            }
        }

        [DependsOn("CompositionBasis")]
        public Basis CompositionBasis
        {
            get { return BVLEDiagram.CompositionBasis; }
            set
            {
                if (!value.Equals(BVLEDiagram.CompositionBasis))
                {
                    SetServerProperty("CompositionBasis", (int)value);
                }
            }
        }

        #endregion viewModel Properties

        protected override void HandlePropertyChanged(string propertyName)
        {
            // The base handling runs first, then the name is passed through the type's dependency
            // mapping.
            base.HandlePropertyChanged(propertyName);
            MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }

        public void Dispose()
        {
            // Base cleanup runs while BVLEDiagram is still set; only then is the reference
            // dropped.
            CleanUp();

            BVLEDiagram = null;
        }

        private static List<CalculateAtConstant> InitializeConstantCollection()
        {
            return new List<CalculateAtConstant>
            {
                CalculateAtConstant.Pressure,
                CalculateAtConstant.Temperature
            };
        }

        private static readonly IReadOnlyDictionary<string, List<string>> CalculatedPropertiesMapping
            = NotificationObjectMapper.GetCalculatedPropertiesMapping<BVLEDiagramViewModel>();

        private static readonly IReadOnlyDictionary<string, List<MethodInfo>> CalculatedMethodsMapping
            = NotificationObjectMapper.GetCalculatedMethodsMapping<BVLEDiagramViewModel>();

        /// <summary>
        /// Supplies this type's static calculated-property and method tables to the base
        /// implementation.
        /// </summary>
        protected override void CalculatedFrom(string propertyName)
        {
            base.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        }

        /// <summary>
        /// Example: Water/Methanol at 14.69595 psia
        /// </summary>
        private string GetChartTitle()
        {
            if (FirstComponentStr == DefaultFluidComponent || SecondComponentStr == DefaultFluidComponent)
            {
                return null;
            }

            var constant = CalculateAt.Equals(CalculateAtConstant.Temperature)
                ? ConstantTemperature
                : ConstantPressure;

            var convertValue = !string.IsNullOrEmpty(constant)
                ? (string)GlobalDisplayPrecisionConverter
                    .GetDisplayValue(clientDataModel, true, double.Parse(constant, CultureInfo.CurrentCulture), false)
                : constant;

            return string.Format(CultureInfo.CurrentCulture, "{0}/{1} at {2} {3}",
                FirstComponentStr, SecondComponentStr, convertValue, CalculateAtConstantUnits);
        }

        /// <summary>
        /// converts value from internal to displayed value for temperature or pressure of BVLE diagram
        /// based upon CA_CONSTANT (which includes TEMPERATURE or PRESSURE)
        /// </summary>
        public string ConvertValueFromInternalUnits(string value)
        {
            // An empty value returns an empty string without calling the converter.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            // The variable type is looked up by the CalculateAt name, such as "Pressure", and its
            // InternalUnit is the other unit of the conversion.
            var variableType = clientDataModel.GetVariableType(CalculateAt.ToString());

            return CommonUtilities.ConvertType(
                BVLEDiagram.UomConverter().Convert(CalculateAtConstantUnits, variableType.InternalUnit,
                    CalculateAt.ToString(), double.Parse(value, CultureInfo.InvariantCulture)));
        }

        public string ConvertValueToInternalUnits(string value)
        {
            // Throws on null or empty input; the text is parsed with the invariant culture, so
            // "1.5" reads as one and a half whatever the user's locale.
            value.ThrowIfStringNullOrEmptyArgument("value", "");

            var variableType = clientDataModel.GetVariableType(CalculateAt.ToString());

            return CommonUtilities.ConvertType(
                BVLEDiagram.UomConverter().Convert(variableType.InternalUnit, CalculateAtConstantUnits,
                    CalculateAt.ToString(),
                    double.Parse(value, CultureInfo.InvariantCulture)));
        }
    }
}
