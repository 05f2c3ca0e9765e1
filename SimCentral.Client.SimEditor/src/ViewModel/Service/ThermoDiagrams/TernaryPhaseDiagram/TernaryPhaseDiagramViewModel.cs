/*
 * Backs the ternary phase diagram pane. It exposes three component choices, the composition basis,
 * bubble or dew point, a constant pressure or temperature, and the azeotrope and LLE tie-line
 * option flags, all read from ITernaryPhaseDiagram. Edits go to the server through
 * SetServerProperty and never write the model directly. Pressure and temperature pass through the
 * diagram's unit converter on every read and write, using the variable type's internal unit and
 * the diagram's own unit. HandlePropertyChanged and CalculatedFrom use three static mappings so
 * that dependent properties and ChartTitle refresh when the model reports a change. Dispose
 * releases the plot subscription and clears TernaryPhaseDiagram.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.Utilities;
using SimCentral.Client.Shared.Converters;
using Ixvoto.Utilities.Env;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.TernaryPhaseDiagram
{
    public class TernaryPhaseDiagramViewModel : ThermoDiagramViewModel, ITernaryPhaseDiagramViewModel
    {
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Placeholder text shown for a component that has not been chosen. GetChartTitle compares
        /// against it to decide whether a title can be built.
        /// </summary>
        private static readonly string DefaultFluidComponent = SimEditorResources.DefaultSelection;
        private readonly IClientDataModel clientDataModel;

        public TernaryPhaseDiagramViewModel(ITernaryPhaseDiagram ternaryPhaseDiagram,
                                            IClientDataAccess clientDataAccess,
                                            IClientDataModel clientDataModel,
                                            IDispatcherInvoke dispatcherInvoke,
                                            IFileDialogService fileDialogService,
                                            ISystemEnvironment environment,
                                            IDisplayMessageService displayMessageService,
                                            IMonitoringService monitoringService)
            : base(ternaryPhaseDiagram,
                   clientDataAccess,
                   clientDataModel,
                   monitoringService,
                   fileDialogService,
                   environment,
                   displayMessageService,
                   dispatcherInvoke)
        {
            ternaryPhaseDiagram.ThrowIfNullArgument(nameof(ternaryPhaseDiagram));
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));

            // TernaryPhaseDiagram must be assigned before SubscribeIDataForPlot below, which
            // receives it.
            this.TernaryPhaseDiagram = ternaryPhaseDiagram;
            CalculateAtConstantValues = InitializeConstantCollection();
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
            CompositionBasisCommand = new DelegateCommand<string>(SetCompositionBasis);

            TernaryDiagramHelper.SubscribeIDataForPlot(this.monitoringService, TernaryPhaseDiagram);
        }

        #region ICommand

        public ICommand CompositionBasisCommand { get; }

        #region Command and Action

        private void SetCompositionBasis(string basis)
        {
            // Parsing here is case-sensitive, unlike the phase envelope command. A name that does
            // not parse, or a basis already in effect, sends nothing.
            if (Enum.TryParse(basis, out Basis value) && TernaryPhaseDiagram.CompositionBasis != value)
            {
                SetServerProperty(nameof(TernaryPhaseDiagram.CompositionBasis), (int)value);
            }
        }

        #endregion

        #endregion

        #region MVVM Properties

        /// <summary>
        /// If the basis is neither mass nor mole, both IsMassBasis and IsMoleBasis are false.
        /// </summary>
        [DependsOn(nameof(CompositionBasis))]
        public bool IsMassBasis => TernaryPhaseDiagram.CompositionBasis == Basis.MassBasis;

        [DependsOn(nameof(CompositionBasis))]
        public bool IsMoleBasis => TernaryPhaseDiagram.CompositionBasis == Basis.MoleBasis;

        /// <summary>
        /// nameof keeps only the last identifier, so this evaluates to "CompositionBasis". A model
        /// change under that name therefore refreshes this property.
        /// </summary>
        [DependsOn(nameof(TernaryPhaseDiagram.CompositionBasis))]
        public Basis CompositionBasis
        {
            get => TernaryPhaseDiagram.CompositionBasis;
            set
            {
                if (!value.Equals(TernaryPhaseDiagram.CompositionBasis))
                {
                    SetServerProperty(nameof(TernaryPhaseDiagram.CompositionBasis), (int)value);
                }
            }
        }

        #endregion

        #region IBaseThermo Properties

        public ITernaryPhaseDiagram TernaryPhaseDiagram { get; set; }

        [DependsOn(nameof(ITernaryPhaseDiagram.FirstComponentStr))]
        public string FirstComponentStr
        {
            get
            {
                // A null or empty model value is shown as the placeholder. GetChartTitle relies on
                // this to tell that the component is unset.
                return string.IsNullOrEmpty(TernaryPhaseDiagram.FirstComponentStr) ?
                       DefaultFluidComponent : TernaryPhaseDiagram.FirstComponentStr;
            }

            set
            {
                // Null or empty input is ignored, so a chosen component cannot be cleared through
                // this setter.
                if (!string.IsNullOrEmpty(value) && value != TernaryPhaseDiagram.FirstComponentStr)
                {
                    SetServerProperty(nameof(TernaryPhaseDiagram.FirstComponentStr), value);
                }
            }
        }

        [DependsOn(nameof(ITernaryPhaseDiagram.SecondComponentStr))]
        public string SecondComponentStr
        {
            get
            {
                return string.IsNullOrEmpty(TernaryPhaseDiagram.SecondComponentStr) ?
                       DefaultFluidComponent : TernaryPhaseDiagram.SecondComponentStr;
            }

            set
            {
                if (!string.IsNullOrEmpty(value) && value != TernaryPhaseDiagram.SecondComponentStr)
                {
                    SetServerProperty(nameof(TernaryPhaseDiagram.SecondComponentStr), value);
                }
            }
        }

        [DependsOn(nameof(ITernaryPhaseDiagram.ThirdComponentStr))]
        public string ThirdComponentStr
        {
            get
            {
                return string.IsNullOrEmpty(TernaryPhaseDiagram.ThirdComponentStr) ?
                       DefaultFluidComponent : TernaryPhaseDiagram.ThirdComponentStr;
            }

            set
            {
                if (!string.IsNullOrEmpty(value) && value != TernaryPhaseDiagram.ThirdComponentStr)
                {
                    SetServerProperty(nameof(TernaryPhaseDiagram.ThirdComponentStr), value);
                }
            }
        }

        /// <summary>
        /// A fixed two-item list for the CalculateAt choice, built once in the constructor.
        /// </summary>
        public List<TernaryCalculateAt> CalculateAtConstantValues { get; }

        [DependsOn(nameof(TernaryPhaseDiagram.ConstantPressure), nameof(ITernaryPhaseDiagram.PressureUom), nameof(ITernaryPhaseDiagram.CalculateAt))]
        public string ConstantPressure
        {
            // Returns an empty string when the model has no pressure, because
            // ConvertValueFromInternalUnits returns early in that case.
            get { return ConvertValueFromInternalUnits("Pressure", TernaryPhaseDiagram.ConstantPressure); }

            set
            {
                if (!string.IsNullOrEmpty(value) && value != TernaryPhaseDiagram.ConstantPressure)
                {
                    // Empty input is filtered out above, which matters because
                    // ConvertValueToInternalUnits throws on an empty value.
                    SetServerProperty(nameof(TernaryPhaseDiagram.ConstantPressure), ConvertValueToInternalUnits("Pressure", value));
                }
            }
        }

        [DependsOn(nameof(TernaryPhaseDiagram.ConstantTemperature), nameof(ITernaryPhaseDiagram.TemperatureUom), nameof(ITernaryPhaseDiagram.CalculateAt))]
        public string ConstantTemperature
        {
            get { return ConvertValueFromInternalUnits("Temperature", TernaryPhaseDiagram.ConstantTemperature); }

            set
            {
                if (!string.IsNullOrEmpty(value) && value != TernaryPhaseDiagram.ConstantTemperature)
                {
                    SetServerProperty(nameof(TernaryPhaseDiagram.ConstantTemperature), ConvertValueToInternalUnits("Temperature", value));
                }
            }
        }

        [DependsOn(nameof(ITernaryPhaseDiagram.CalculateAt))]
        public TernaryCalculateAt CalculateAt
        {
            get => TernaryPhaseDiagram.CalculateAt;

            set
            {
                if (!value.Equals(TernaryPhaseDiagram.CalculateAt))
                {
                    SetServerProperty(nameof(TernaryPhaseDiagram.CalculateAt), (int)value);
                }
            }
        }

        [DependsOn(nameof(ITernaryPhaseDiagram.CalculationOptions))]
        public bool HasAzeotropesOption
        {
            // Each option is one flag within CalculationOptions, so both checkboxes read and write
            // the same model property.
            get => TernaryPhaseDiagram.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.Azeotropes);
            set => SetCalculationOptions(value, TernaryDiagramCalculationOptions.Azeotropes);
        }

        [DependsOn(nameof(ITernaryPhaseDiagram.CalculationOptions))]
        public bool HasLleTieLinesOption
        {
            get => TernaryPhaseDiagram.CalculationOptions.HasFlag(TernaryDiagramCalculationOptions.LleTieLines);
            set => SetCalculationOptions(value, TernaryDiagramCalculationOptions.LleTieLines);
        }

        /// <summary>
        /// The listed names are the model changes that cause ChartTitle to be recomputed through
        /// CalculatedFrom.
        /// </summary>
        [CalculatedUsing(nameof(Title), nameof(ITernaryPhaseDiagram.FirstComponentStr), nameof(ITernaryPhaseDiagram.SecondComponentStr),
            nameof(ITernaryPhaseDiagram.ThirdComponentStr), nameof(ITernaryPhaseDiagram.CalculateAt), nameof(ITernaryPhaseDiagram.ConstantPressure),
            nameof(ITernaryPhaseDiagram.ConstantTemperature))]
        public override string ChartTitle => GetChartTitle();

        #endregion

        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            MappedPropertyChanged(PropertiesMapping, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        protected override void CalculatedFrom(string propertyName)
        {
            // Passes both static mappings to the base class, which uses them to refresh calculated
            // properties and methods for the changed name.
            base.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        }

        private static List<TernaryCalculateAt> InitializeConstantCollection()
        {
            return new List<TernaryCalculateAt>() { TernaryCalculateAt.BubblePoint, TernaryCalculateAt.DewPoint };
        }

        /// <summary>
        /// An empty value returns before the variable type is looked up or any parsing happens. The
        /// text is parsed with the invariant culture, so a comma decimal such as "1,5" is not read
        /// as 1.5.
        /// </summary>
        private string ConvertValueFromInternalUnits(string variable, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            IVariableType variableType = clientDataModel.GetVariableType(variable);
            string valueUom = string.Empty;
            // The unit is chosen by the variable name. Any name other than "Pressure" or
            // "Temperature" leaves the unit empty.
            if(variable == "Pressure")
            {
                valueUom = TernaryPhaseDiagram.PressureUom;
            }
            else if(variable == "Temperature")
            {
                valueUom = TernaryPhaseDiagram.TemperatureUom;
            }
            return CommonUtilities.ConvertType(TernaryPhaseDiagram.UomConverter().Convert(valueUom, variableType.InternalUnit, variable,
                                     double.Parse(value, CultureInfo.InvariantCulture)));
        }

        private string ConvertValueToInternalUnits(string variable, string value)
        {
            // Unlike the reverse conversion, this one throws on a null or empty value instead of
            // returning an empty string.
            value.ThrowIfStringNullOrEmptyArgument(nameof(value));
            IVariableType variableType = clientDataModel.GetVariableType(variable);
            string valueUom = string.Empty;
            if (variable == "Pressure")
            {
                valueUom = TernaryPhaseDiagram.PressureUom;
            }
            else if (variable == "Temperature")
            {
                valueUom = TernaryPhaseDiagram.TemperatureUom;
            }

            // Same call as in ConvertValueFromInternalUnits, but with the unit arguments swapped.
            return CommonUtilities.ConvertType(TernaryPhaseDiagram.UomConverter().Convert(variableType.InternalUnit, valueUom, variable, double.Parse(value, CultureInfo.InvariantCulture)));
        }

        private void SetCalculationOptions(bool value, TernaryDiagramCalculationOptions option)
        {
            // For example, if the options are Azeotropes|LleTieLines and the Azeotropes box is
            // cleared, (options & ~Azeotropes).ToString() sends "LleTieLines". Setting a flag that
            // is already on, or clearing one that is already off, sends nothing. This property
            // goes to the server as the enum's name text, while the other enums here are sent as
            // integers.
            if (!value && TernaryPhaseDiagram.CalculationOptions.HasFlag(option))
            {
                SetServerProperty(nameof(TernaryPhaseDiagram.CalculationOptions), (TernaryPhaseDiagram.CalculationOptions & ~option).ToString());
            }
            else if (value && !TernaryPhaseDiagram.CalculationOptions.HasFlag(option))
            {
                SetServerProperty(nameof(TernaryPhaseDiagram.CalculationOptions), (TernaryPhaseDiagram.CalculationOptions | option).ToString());
            }
        }

        private string GetChartTitle()
        {
            // Returns null until all three components are chosen, so no partial title is shown.
            if (FirstComponentStr == DefaultFluidComponent || SecondComponentStr == DefaultFluidComponent || ThirdComponentStr == DefaultFluidComponent)
            {
                return null;
            }

            var pressure = ConstantPressure;
            if (!string.IsNullOrEmpty(pressure))
            {
                // The converted pressure is parsed with the current culture and then formatted to
                // the global display precision. An empty pressure skips this step and leaves a
                // blank in the title.
                pressure = (string)GlobalDisplayPrecisionConverter.GetDisplayValue(clientDataModel, true, double.Parse(pressure, CultureInfo.CurrentCulture));
            }

            // The title always uses pressure and PressureUom, even when temperature is the
            // constant. With components A, B and C it reads "A/B/C at 1.5 bar".
            return string.Format(CultureInfo.CurrentCulture,"{0}/{1}/{2} at {3} {4}", FirstComponentStr, SecondComponentStr, ThirdComponentStr, pressure, TernaryPhaseDiagram.PressureUom);
        }

        /// <summary>
        /// Static readonly fields are initialized before any instance is created, so placing these
        /// mappings after the methods that use them is harmless.
        /// </summary>
        private readonly static IReadOnlyDictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<TernaryPhaseDiagramViewModel>();

        private readonly static IReadOnlyDictionary<string, List<string>> CalculatedPropertiesMapping = NotificationObjectMapper.GetCalculatedPropertiesMapping<TernaryPhaseDiagramViewModel>();

        private readonly static IReadOnlyDictionary<string, List<MethodInfo>> CalculatedMethodsMapping = NotificationObjectMapper.GetCalculatedMethodsMapping<TernaryPhaseDiagramViewModel>();

        /// <summary>
        /// Dispose TernaryPhaseDiagramViewModel
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing must come before the property is set to null, because the helper
            // receives the diagram. After this, every getter that goes through TernaryPhaseDiagram
            // can no longer be read.
            TernaryDiagramHelper.UnsubscribeIDataForPlot(monitoringService, TernaryPhaseDiagram);
            TernaryPhaseDiagram = null;
            CleanUp();
        }
    }
}
