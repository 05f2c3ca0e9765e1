using Ixvoto.Utilities.Logging;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.Plot2D;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimSci.SimCentral.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    using SolutionEngine;
    using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;

    /// <summary>
    /// A Binary Vapor Liquid equilibrium diagram for a compositional fluid.
    /// </summary>
    [DataContract]
    public class BVLEDiagram : InternalPlot2DThermoDiagramBase, IBVLEDiagram
    {
        #region Public Constants

        /// <summary>
        /// the number of composition intervals to span when calculating the diagram. This means the diagram will have 20+1 points to display, which is the same as plot 2d control's default number of sampling points
        /// (Determines 'size' of pdf)
        /// </summary>
        public const int DefaultNumberOfCompositionIntervals = 20;

        /// <summary>
        /// Default constant specification for binary diagram.
        /// </summary>
        public const SolutionEngine.SolutionEngine.CalculateAtConstant CalculateAtConstant = SolutionEngine.SolutionEngine.CalculateAtConstant.Pressure;

        /// <summary>
        /// The name of the thermo diagram log
        /// </summary>
        public const string ThermoDiagramLogName = "Thermo Diagrams";

        /// <summary>
        /// Binary Vapor Liquid equilibrium diagram item type   
        /// </summary>
        public const string BVLEItemType = "BVLE";

        /// <summary>
        /// Configuration XmlElement.
        /// </summary>
        public const string Configuration = "Configuration";

        /// <summary>
        /// Components xml element name, used to signify the components of the BVLE
        /// </summary>
        public const string Components = "Components";

        /// <summary>
        /// The Number of Compositional Intervals Xml element
        /// </summary>
        public const string NumberOfCompositionalIntervals = "Intervals";

        /// <summary>
        /// The Fixed Specification Value XML element
        /// </summary>
        public const string FixedSpecValue = "Value";

        /// <summary>
        /// Xml Element name for the FluidType
        /// </summary>
        public const string FluidTypeXml = "FluidType";

        /// <summary>
        /// The Fixed Specification Xml element
        /// </summary>
        public const string CalculateAtConstantXml = "Fixed";

        /// <summary>
        /// Xml The First Component of a BVLE
        /// </summary>
        public const string FirstComponentXml = "First";

        /// <summary>
        /// Xml The Second Component of a BVLE
        /// </summary>
        public const string SecondComponentXml = "Second";

        /// <summary>
        /// XML constant for input
        /// </summary>
        private const string Input = "Input";

        /// <summary>
        /// Xml constant for phase
        /// </summary>
        private const string PhaseXml = "Phase";

        /// <summary>
        /// The Composition Basis Xml Element
        /// </summary>
        public const string CompBasis = "CompositionBasis";

        /// <summary>
        /// The Default Basis for the constructor.
        /// </summary>
        public const SolutionEngine.SolutionEngine.Basis DefaultBasis = SolutionEngine.SolutionEngine.Basis.Molar;

        #endregion

        #region Fields

        /// <summary>
        /// Temperature amount as entered by the user.
        /// </summary>
        private string constantTemperature;
        /// <summary>
        /// Pressure amount as entered by the user.
        /// </summary>
        private string constantPressure;

        /// <summary>
        /// The number of compositional intervals
        /// </summary>
        private int numberOfCompositionIntervals;

        /// <summary>
        /// The Name of the first Fluid Component
        /// </summary>
        private string firstComponentStr;

        /// <summary>
        /// The Name of the Second Fluid Component
        /// </summary>
        private string secondComponentStr;

        /// <summary>
        /// To choose the types of result to generate.
        /// </summary>
        private SolutionEngine.SolutionEngine.ReportOptions reportOptions;

        /// <summary>
        /// Whether the BVLE is calculated at a constant temperature or pressure.
        /// </summary>
        private SolutionEngine.SolutionEngine.CalculateAtConstant calculateAt;

        /// <summary>
        /// IsVLLE
        /// </summary>
        private bool isVlle;

        #endregion

        /// <summary>
        /// The list of components in the Fluid as of the last attempt to generate the diagram
        /// </summary>
        private readonly List<string> fluidComponents = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="BVLEDiagram"/> class.
        /// </summary>
        /// <param name="owner">owner simdavisobject</param>
        /// <param name="name">Name of the Data</param>
        public BVLEDiagram(ISimObject owner, string name) : base(owner, name, ItemTypes.ThermoDiagram | ItemTypes.BvleThermoDiagram | ItemTypes.CompositionalPlot) // disallow adding isothermal or isobaric diagrams to other compositionalPlots - also dont' allow ciruclar dependencies.
        {
            // The provider is created first because every FluidType read below goes through it.
            FluidTypeProvider = new FluidTypeProvider(this);

            // Default equals Mole
            compositionBasis = DefaultBasis;

            // Default equals Pressure
            CalculateAt = CalculateAtConstant;
            numberOfCompositionIntervals = DefaultNumberOfCompositionIntervals;

            // The units are read once at construction and then refreshed on each unit slate change
            // through the handler subscribed below.
            UpdatePressureAndTemperatureUom();

            ((ISimulation)TopObject).UomSlateChanged += UomSlateChanged;

            // This assignment goes through the property, which increments Revision only if
            // Complete differs from the field's default.
            ReportOption = SolutionEngine.SolutionEngine.ReportOptions.Complete;
        }

        #region IThermoDiagram implementation

        /// <summary>
        /// Gets the ThermoDiagram
        /// </summary>
        public override IThermoDiagram ThermoDiagram { get; } = new BVLEThermoDiagram();

        #endregion

        /// <inheritdoc />
        public override void PreDelete()
        {
            ((ISimulation)TopObject).UomSlateChanged -= UomSlateChanged;
            // The unit slate handler is detached before base deletion so the simulation no longer
            // holds or calls into a deleted diagram.
            base.PreDelete();
        }

        #region IFluidType implementation

        /// <summary>
        /// Gets or sets the fluid Type provider.
        /// </summary>
        /// <returns>the fluid type provider</returns>
        public IFluidTypeProvider FluidTypeProvider { get; set; }

        /// <summary>
        /// Gets or sets the fluid type.
        /// </summary>
        /// <returns>the fluid type</returns>
        public string FluidTypeStr
        {
            get => FluidTypeProvider.InstanceValue;
            set
            {
                string message;

                // set the log to an empty string;
                ((ISimulation)TopObject).GetLogManager().SetLog(ThermoDiagramLogName, string.Empty);
                // The previous fluid type is kept so the eNRTL rejection at the end can restore
                // it.
                string oldFluidTypeStr = FluidTypeProvider.InstanceValue;

                // The new value is assigned before validation because both checks read FluidType
                // through the provider. When the compositional check fails, the new value stays in
                // place and the component list is not rebuilt. Only the eNRTL rejection rolls the
                // assignment back.
                FluidTypeProvider.InstanceValue = value;

                // Check if the fluid type is compositional
                if (FluidType?.ThermoType != null && FluidType.ThermoType != "Compositional")
                {
                    message = string.Format(CultureInfo.InvariantCulture, "Invalid fluid type selection. A BVLE diagram for {0} can only be generated using a compositional fluid.", Name);

                    LogUtilities.WriteLine(message);
                    ((ISimulation)TopObject).GetLogManager().SetLog(ThermoDiagramLogName, message);
                    return;
                }

                // Check fluid type not electrolyte nrtl
                if (FluidType?.MethodDisplayItemDictionary is null || !FluidType.MethodDisplayItemDictionary.Contains("System") || !string.Equals(FluidType.MethodDisplayItemDictionary["System"].TextValue, "Electrolyte NRTL", StringComparison.OrdinalIgnoreCase))
                {
                    // An accepted fluid rebuilds the component list. That can clear a selected
                    // first or second component that the new fluid does not contain.
                    ResetFluidComponentsFromFluidType();
                    Revision++;
                    return;
                }
                message = string.Format(CultureInfo.InvariantCulture, "Invalid fluid type selection. BVLE diagram {0} cannot be generated using eNRTL thermo method.", Name);

                LogUtilities.WriteLine(message);
                ((ISimulation)TopObject).GetLogManager().SetLog(ThermoDiagramLogName, message);
                // Restoring the old value leaves the component list and Revision untouched, so the
                // diagram stays as it was before the rejected selection.
                FluidTypeProvider.InstanceValue = oldFluidTypeStr;
            }
        }

        /// <summary>
        /// Gets the fluid type.
        /// </summary>
        /// <returns>the fluid type</returns>
        public override IFluidType FluidType => FluidTypeProvider.FluidType;

        /// <summary>
        /// Gets or sets the composition basis
        /// </summary>
        public override SolutionEngine.SolutionEngine.Basis CompositionBasis
        {
            get => compositionBasis;
            set
            {
                compositionBasis = value;
                Revision++;
            }
        }

        /// <summary>
        /// Gets or sets the name of the first component.
        /// </summary>
        public string FirstComponentStr
        {
            get => firstComponentStr;
            set
            {
                // A name that is not in the current fluid's component list is ignored, and the old
                // selection is kept. Revision is still incremented, so the diagram is regenerated
                // either way. This also applies to null, and to any name while no fluid type is
                // set.
                if (FluidType != null && fluidComponents.Contains(value, StringComparer.InvariantCultureIgnoreCase))
                {
                    firstComponentStr = value;
                }

                Revision++;
            }
        }

        /// <summary>
        /// Gets or sets the name of the second component.
        /// </summary>
        public string SecondComponentStr
        {
            get => secondComponentStr;
            set
            {
                // The same rule applies as for the first component: only names in the current
                // list, compared case-insensitively, are accepted.
                if (FluidType != null && fluidComponents.Contains(value, StringComparer.InvariantCultureIgnoreCase))
                {
                    secondComponentStr = value;
                }
                Revision++;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [temperature is set by user].
        /// </summary>
        public bool TemperatureIsSetByUser { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [pressure is set by user].
        /// </summary>
        public bool PressureIsSetByUser { get; private set; }

        /// <summary>
        /// Gets the Excel Title.
        /// </summary>
        /// <returns>the excel title</returns>
        public override string ExcelTitle => Title + @"(" + FirstComponentStr + "," + SecondComponentStr + "), " + compositionBasis + @" Basis";

        /// <summary>
        /// Gets the fluid components.
        /// </summary>
        /// <returns>the fluid compoennts</returns>
        public IReadOnlyList<string> FluidComponents => fluidComponents;

        #endregion

        #region IBVLEDiagram implementation

        /// <summary>
        /// Gets or sets the CALCULATE_AT constant
        /// </summary>
        /// <returns>the calculate at constant</returns>
        public SolutionEngine.SolutionEngine.CalculateAtConstant CalculateAt
        {
            get => calculateAt;
            set
            {
                calculateAt = value;
                Revision++;
            }
        }

        /// <summary>
        /// Gets or sets the number Of Composition Intervals
        /// </summary>
        /// <returns>the number of compoositition intervals</returns>
        public int NumberOfCompositionIntervals
        {
            get => numberOfCompositionIntervals;
            set
            {
                numberOfCompositionIntervals = value;
                Revision++;
            }
        }

        /// <summary>
        /// Gets or sets the constant temperature.
        /// </summary>
        /// <returns>the constant temperature</returns>
        public string ConstantTemperature
        {
            get
            {
                // Once a value has been entered, it wins over the fluid type's temperature. The
                // flag is never cleared in this class.
                if (TemperatureIsSetByUser)
                {
                    return constantTemperature;
                }
                var temperature = string.Empty;
                if (FluidType != null)
                {
                    temperature = FluidType.GetParameterValue("Temperature").ToString();
                }

                return temperature;
            }

            set
            {
                // Input is accepted only when a fluid type is set and the diagram is fixed at
                // temperature. Anything else is dropped without a Revision change.
                if (FluidType != null && CalculateAt == SolutionEngine.SolutionEngine.CalculateAtConstant.Temperature)
                {
                    constantTemperature = value;
                    TemperatureIsSetByUser = true;
                    Revision++;
                }
            }
        }

        /// <summary>
        /// Gets or sets the pressure UOM.
        /// </summary>
        /// <value>
        /// The pressure UOM.
        /// </value>
        public string PressureUom { get; set; }

        /// <summary>
        /// Gets or sets the temperature UOM.
        /// </summary>
        /// <value>
        /// The temperature UOM.
        /// </value>
        public string TemperatureUom { get; set; }

        /// <summary>
        /// Gets or sets the constant pressure.
        /// </summary>
        public string ConstantPressure
        {
            get
            {
                // Once a value has been entered, it wins over the fluid type's pressure. The flag
                // is never cleared in this class.
                if (PressureIsSetByUser)
                {
                    return constantPressure;
                }

                var pressure = string.Empty;
                if (FluidType != null)
                {
                    pressure = FluidType.GetParameterValue("Pressure").ToString();
                }

                return pressure;
            }

            set
            {
                // Input is accepted only when a fluid type is set and the diagram is fixed at
                // pressure. Anything else is dropped without a Revision change.
                if ((FluidType != null) && (CalculateAt == SolutionEngine.SolutionEngine.CalculateAtConstant.Pressure))
                {
                    constantPressure = value;
                    PressureIsSetByUser = true;
                    Revision++;
                }
            }
        }
        #endregion

        /// <inheritdoc />
        public override void UpdateComponentsForFluidChanges()
        {
            ResetFluidComponentsFromFluidType();
            Revision++;
        }

        /// <summary>
        /// Gets or sets the report option
        /// </summary>
        /// <returns>the report option</returns>
        public SolutionEngine.SolutionEngine.ReportOptions ReportOption
        {
            get => reportOptions;
            set
            {
                // Revision is incremented only on a real change, unlike the other setters.
                if (reportOptions != value)
                {
                    reportOptions = value;
                    Revision++;
                }
            }
        }

        /// <summary>
        /// Resets the fluid components from current fluid type.
        /// </summary>
        protected override void ResetFluidComponentsFromFluidType()
        {
            // The list is cleared even when the fluid type is null, leaving no components to
            // choose from.
            fluidComponents.Clear();
            if (FluidType == null)
            {
                return;
            }

            // Components are listed in SequenceId order for display.
            foreach (var fluidComponent in FluidType.FluidComponentDictionary.OrderBy(a => a.SequenceId))
            {
                fluidComponents.Add(fluidComponent.Name);
            }

            // Selections that the fluid no longer contains are cleared so that a stale component
            // is never written to the specification.
            if (firstComponentStr != null && !FluidType.FluidComponentDictionary.Contains(firstComponentStr))
            {
                firstComponentStr = null;
            }

            if (secondComponentStr != null && !FluidType.FluidComponentDictionary.Contains(secondComponentStr))
            {
                secondComponentStr = null;
            }
        }

        /// <summary>
        /// Uoms the slate changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void UomSlateChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A unit change increments Revision so the diagram is regenerated in the new units.
            UpdatePressureAndTemperatureUom();
            Revision++;
        }

        /// <summary>
        /// Updates the pressure and temperature uom.
        /// </summary>
        private void UpdatePressureAndTemperatureUom()
        {
            PressureUom = GetDisplayUnits("Pressure");
            TemperatureUom = GetDisplayUnits("Temperature");
        }

        /// <summary>
        /// Generates the specification in XML.
        /// </summary>
        /// <returns>the result of the specification generation</returns>
        protected override string GenerateSpecificationInXml()
        {
            // The flag is reset first so that any early return leaves the plot layouts on the VLE
            // set.
            isVlle = false;
            var fluidTypeMethodDisplayItemDictionary = FluidType.MethodDisplayItemDictionary;
            if (fluidTypeMethodDisplayItemDictionary != null && fluidTypeMethodDisplayItemDictionary.Contains("Phases"))
            {
                var fluidTypephase = fluidTypeMethodDisplayItemDictionary["Phases"].TextValue;
                if (fluidTypephase == "Vapor/Liquid (VLE)" || fluidTypephase == "Vapor/Liquid1/Liquid2 (VLLE)")
                {
                    // The diagram needs two distinct components that are both in the current
                    // fluid, compared case-insensitively. An empty, identical or stale selection
                    // produces an empty specification instead of an error.
                    if (string.IsNullOrEmpty(FirstComponentStr) || string.IsNullOrEmpty(SecondComponentStr) || string.Equals(FirstComponentStr, SecondComponentStr, StringComparison.OrdinalIgnoreCase)
                        || !FluidComponents.Contains(FirstComponentStr, StringComparer.InvariantCultureIgnoreCase) ||
                        !FluidComponents.Contains(SecondComponentStr, StringComparer.InvariantCultureIgnoreCase))
                    {
                        return string.Empty;
                    }
                    var diagramSpecificationXml = AddSpecificationsToXml(fluidTypeMethodDisplayItemDictionary);
                    if (diagramSpecificationXml != null)
                    {
                        return diagramSpecificationXml.ToString();
                    }
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Adds the specifications to xml.
        /// </summary>
        /// <param name="fluidTypeMethodDisplayItemDictionary">The fluid type.</param>
        /// <returns>the element for the xml</returns>
        private XElement AddSpecificationsToXml(ILmReadOnlySimObjectDictionary<IFluidDisplayItem> fluidTypeMethodDisplayItemDictionary)
        {
            // The element order below is the layout written to the specification. For example:
            // <BVLE><Input><CompositionBasis>Molar</CompositionBasis><First>A</First><Second>B</Second><MW>…</MW><Intervals>20</Intervals><Fixed>Pressure</Fixed><Value>…</Value></Input></BVLE>.
            // Phase is appended only for VLLE.
            var diagramElement = new XElement(BVLEItemType);
            var diagramSpecification = new XElement(Input);
            diagramElement.Add(diagramSpecification);

            // add the composition basis
            diagramSpecification.Add(new XElement(CompBasis, CompositionBasis));

            // Add the two fluid components
            diagramSpecification.Add(new XElement(FirstComponentXml, FirstComponentStr));
            diagramSpecification.Add(new XElement(SecondComponentXml, SecondComponentStr));

            // Get the molecular weights of the fluid type's components and add them to the input.
            if (AddMolecularWeight(diagramSpecification))
            {
                // These elements are written only when the molecular weights were found. Otherwise
                // the method returns null, and GenerateSpecificationInXml then yields an empty
                // string.
                diagramSpecification.Add(new XElement(NumberOfCompositionalIntervals, NumberOfCompositionIntervals));
                diagramSpecification.Add(new XElement(CalculateAtConstantXml, CalculateAt));
                // Only the value for the active constant is written. ConstantPressure or
                // ConstantTemperature falls back to the fluid type's own parameter when the user
                // has not entered one.
                diagramSpecification.Add(CalculateAt.Equals(SolutionEngine.SolutionEngine.CalculateAtConstant.Pressure) ? new XElement(FixedSpecValue, ConstantPressure) : new XElement(FixedSpecValue, ConstantTemperature));
                if (fluidTypeMethodDisplayItemDictionary["Phases"].TextValue == "Vapor/Liquid1/Liquid2 (VLLE)")
                {
                    diagramSpecification.Add(new XElement(PhaseXml, "VLLE"));
                    // isVlle is set only on this path. It later selects the VLLE plot layouts in
                    // GetPlotGeneratorConfiguration.
                    isVlle = true;
                }

                return diagramElement;
            }

            return null;
        }

        /// <summary>
        /// Adds the molecular weight to the supplied xml element.
        /// </summary>
        /// <param name="xmlInput">
        /// The XML input.
        /// </param>
        /// <returns>result of the support</returns>
        private bool AddMolecularWeight(XElement xmlInput)
        {
            var fluidType = FluidType;
            if (fluidType != null)
            {
                if (fluidType.ThermoType != null && fluidType.FluidComponentDictionary.Count > 0)
                {
                    // The molecular weights come back indexed in the order of
                    // FluidComponentDictionary. A null result means the external fluid could not
                    // be created, and that is logged below.
                    double[] molecularWeights = GetPureComponentProperties();
                    if (molecularWeights != null)
                    {
                        // Insert the Molecular Weights of the Components into the XML File
                        var component1 = GetIndex(fluidType.FluidComponentDictionary.Names, FirstComponentStr);
                        var component2 = GetIndex(fluidType.FluidComponentDictionary.Names, SecondComponentStr);
                        // Indices are looked up by name in the same dictionary order as the weight
                        // array. The two weights are joined with a space, for example 18.015 and
                        // 46.07 become "18.015 46.07". GetIndex returns -1 for a missing name, and
                        // that is why GenerateSpecificationInXml checks membership first.
                        xmlInput.Add(new XElement("MW", string.Join(" ", molecularWeights[component1], molecularWeights[component2])));
                        return true;
                    }

                    // The error goes both to the general log and to the thermo diagram log, so the
                    // user sees why no diagram was produced.
                    var message = ExternalFluidProperties.GetExternalFluidErrorMessage(fluidType);
                    LogUtilities.LogError(message);
                    ((ISimulation)TopObject).GetLogManager().SetLog(ThermoDiagramLogName, message);
                }
            }

            return false;
        }

        /// <inheritdoc/>
        protected override double[] GetPureComponentProperties()
        {
            IExternalEquationSetType eeSet;
            // The external equation set exists only for the duration of this call. The using block
            // disposes it after the weights have been read.
            ExternalFluidProperties.CreateExternalFluid(FluidType, out eeSet);

            if (eeSet is null)
            {
                return null;
            }

            using (eeSet)
            {
                // The array is sized to the component count, and the external set fills it in
                // place. An empty fluid gives a zero-length array, but AddMolecularWeight never
                // calls this method when the count is 0.
                var molecularWeights = new double[FluidType.FluidComponentDictionary.Count];
                eeSet.GetPropertyValues("MW", molecularWeights);
                return molecularWeights;
            }
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <param name="names">the names</param>
        /// <param name="key">The key.</param>
        /// <returns>The index.</returns>
        private static int GetIndex(IEnumerable<string> names, string key)
        {
            var i = 0;
            foreach (var name in names)
            {
                // The match is ordinal and case-insensitive, and the first match wins.
                if (name.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
                i++;
            }

            return -1;
        }

        /// <summary>
        /// Gets the error message after trying to update the <see cref="!:CurveResults"/> property.
        /// This message is intended to be the error message derived from the <see cref="P:TRCommon.ICalculationResultsProvider.GetResults"/> method that runs the model validation and model execution.
        /// For this reason, this property may not (and generally should not) be set until after <see cref="M:TRCommon.ICalculationResultsProvider.GetResults"/> has been executed.
        /// </summary>
        /// <returns>the string with the error message</returns>
        protected override string GetErrorMessageAfterUpdatingCurveResults() => ThermoDiagram.ErrorMessage ?? string.Empty;

        /// <summary>
        /// Gets the plot generator configuration.
        /// </summary>
        /// <returns>array of configuritaions</returns>
        public override GeneratePlotConfiguration[] GetPlotGeneratorConfiguration()
        {
            // isVlle reflects the last specification generation, so this method must be called
            // after GenerateSpecificationInXml to pick the matching layout.
            if (isVlle)
            {
                return GeneratePlotConfigurationsVLLE();
            }
            return GeneratePlotConfigurationsVLE();
        }

        /// <summary>
        /// Generates the plot configurations.
        /// </summary>
        /// <returns>array of configurations</returns>
        private GeneratePlotConfiguration[] GeneratePlotConfigurationsVLE()
        {
            var comp1 = FirstComponentStr;
            var plotTitle = "T-x-y";
            var xTitle = "Temperature";
            var yTitle = "Temperature";
            var justCalcTemp = false;

            // The gamma-x plot is added only when the diagram is at constant temperature and the
            // fluid's Activity equilibrium item is enabled.
            if (FluidType.EquilibriumMethodDisplayItemDictionary.TryGetSimObject("Activity", out IFluidDisplayItem activity))
            {
                justCalcTemp = CalculateAt == SolutionEngine.SolutionEngine.CalculateAtConstant.Temperature && activity.Visibility == FluidDisplayItemConditionVisibilityType.Enabled;
            }

            var xx = MassCompTitles(comp1, out string xLiquidTitle, out string xVaporTitle);

            if (CalculateAt == SolutionEngine.SolutionEngine.CalculateAtConstant.Temperature)
            {
                plotTitle = "P-x-y";
                xTitle = "Pressure";
                yTitle = "Pressure";
            }

            if (justCalcTemp)
            {
                return GeneratePlotConfigurationsVleWithGamma(plotTitle, xx, xTitle, yTitle, xLiquidTitle, xVaporTitle);
            }

            return GeneratePlotConfigurationsVleWithOutGamma(plotTitle, xx, xTitle, yTitle, xLiquidTitle, xVaporTitle);
        }

        /// <summary>
        /// generates the configurations for plots based on the vle
        /// </summary>
        /// <param name="plotTitle">title of the plot</param>
        /// <param name="xTitle">x axis title</param>
        /// <param name="yTitle">y axis</param>
        /// <param name="yProp">y prop</param>
        /// <param name="xLTitle">x liquid title</param>
        /// <param name="xVLTitle">xvl title</param>
        /// <returns>an array of configurations</returns>
        private static GeneratePlotConfiguration[] GeneratePlotConfigurationsVleWithGamma(string plotTitle, string xTitle, string yTitle, string yProp, string xLTitle, string xVLTitle)
        {
            var ret = GeneratePlotConfigurationsVleWithOutGamma(plotTitle, xTitle, yTitle, yProp, xLTitle, xVLTitle).ToList();
            ret.Add(
                new GeneratePlotConfiguration
                {
                    PlotTitle = "gamma-x",
                    XAxisTitle = @"Liquid " + xTitle,
                    XProperty = "$Gamma-X1Property",
                    XProperty2 = "$Gamma-X1Property",
                    YAxisTitle = "Liquid Activity Coefficient",
                    YProperty = "$Gamma-XYProperty1",
                    YProperty2 = "$Gamma-XYProperty2"
                });
            return ret.ToArray();
        }

        /// <summary>
        /// generates the configurations for plots
        /// </summary>
        /// <param name="plotTitle">title of the plot</param>
        /// <param name="xTitle">x axis title</param>
        /// <param name="yTitle">y axis</param>
        /// <param name="yProp">y prop</param>
        /// <param name="xLTitle">x liquid title</param>
        /// <param name="xVLTitle">xvl title</param>
        /// <returns>an array of configurations</returns>
        private static GeneratePlotConfiguration[] GeneratePlotConfigurationsVleWithOutGamma(string plotTitle, string xTitle, string yTitle, string yProp, string xLTitle, string xVLTitle)
            => new[]
            {
                new GeneratePlotConfiguration
                {
                    PlotTitle = plotTitle,
                    XAxisTitle = xTitle,
                    XProperty = "$TXY-XProperty",
                    YAxisTitle = yTitle,
                    YProperty = yProp
                },
                new GeneratePlotConfiguration
                {
                    PlotTitle = "x-y",
                    XAxisTitle = xLTitle,
                    XProperty = "$XY-X",
                    YAxisTitle = xVLTitle,
                    YProperty = "$XY-Y"
                }
            };

        /// <summary>
        /// generates the configuration for plots
        /// </summary>
        /// <param name="plotTitle1">plot title 1</param>
        /// <param name="xTitle">x axis title</param>
        /// <param name="yTitle">y axis title</param>
        /// <param name="yProp">y prop</param>
        /// <param name="plotTitle2">plot title 2</param>
        /// <param name="xLTitle">xl title</param>
        /// <param name="xVLTitle">xvl title</param>
        /// <returns>an array of configurations</returns>
        private GeneratePlotConfiguration[] GeneratePlotConfigurationsVlleWithGamma(string plotTitle1, string xTitle, string yTitle, string yProp, string plotTitle2, string xLTitle, string xVLTitle)
        {
            var ret = GeneratePlotConfigurationsVlleWithOutGamma(plotTitle1, xTitle, yTitle, yProp, plotTitle2, xLTitle, xVLTitle).ToList();
            var oneGammaPlot = false;
            // When the results hold a single "gamma-x" curve, one combined activity plot is
            // produced. Otherwise, two separate plots are produced, one for each liquid phase.
            foreach (var curveResult in CurveResults)
            {
                if (curveResult.DefaultTitle == "gamma-x")
                {
                    oneGammaPlot = true;
                    break;
                }
            }
            if (oneGammaPlot)
            {
                ret.Add(new GeneratePlotConfiguration
                {
                    PlotTitle = "gamma-x",
                    XAxisTitle = "Liquid " + xTitle,
                    XProperty = "$Gamma-X1Property1",
                    XProperty2 = "$Gamma-X1Property1",
                    YAxisTitle = "Liquid Activity Coefficient",
                    YProperty = "$Gamma-XYProperty11",
                    YProperty2 = "$Gamma-XYProperty12"
                });
            }
            else
            {
                ret.Add(new GeneratePlotConfiguration
                {
                    PlotTitle = "gamma-x1",
                    XAxisTitle = "Liquid " + xTitle,
                    XProperty = "$Gamma-X1Property1",
                    XProperty2 = "$Gamma-X1Property1",
                    YAxisTitle = "Liquid Activity Coefficient",
                    YProperty = "$Gamma-XYProperty11",
                    YProperty2 = "$Gamma-XYProperty12"
                });
                ret.Add(new GeneratePlotConfiguration
                {
                    PlotTitle = "gamma-x2",
                    XAxisTitle = "Liquid " + xTitle,
                    XProperty = "$Gamma-X1Property2",
                    XProperty2 = "$Gamma-X1Property2",
                    YAxisTitle = "Liquid Activity Coefficient",
                    YProperty = "$Gamma-XYProperty21",
                    YProperty2 = "$Gamma-XYProperty22"
                });
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Generates the plot configurations.
        /// </summary>
        /// <returns>array of configurations</returns>
        private GeneratePlotConfiguration[] GeneratePlotConfigurationsVLLE()
        {
            var comp1 = FirstComponentStr;
            var plotTitle1 = "T-x-y";
            var plotTitle2 = "T-x1-x2";
            var xTitle = "Temperature";
            var yTitle = "Temperature";
            var justCalcTemp = false;

            if (FluidType.EquilibriumMethodDisplayItemDictionary.TryGetSimObject("Activity", out IFluidDisplayItem activity))
            {
                justCalcTemp = CalculateAt == SolutionEngine.SolutionEngine.CalculateAtConstant.Temperature && activity.Visibility == FluidDisplayItemConditionVisibilityType.Enabled;
            }

            var xx = MassCompTitles(comp1, out string xLiquidTitle, out string xVaporTitle);

            if (CalculateAt == SolutionEngine.SolutionEngine.CalculateAtConstant.Temperature)
            {
                plotTitle1 = "P-x-y";
                plotTitle2 = "P-x1-x2";
                xTitle = "Pressure";
                yTitle = "Pressure";
            }

            if (justCalcTemp)
            {
                return GeneratePlotConfigurationsVlleWithGamma(plotTitle1, xx, xTitle, yTitle, plotTitle2, xLiquidTitle, xVaporTitle);
            }

            return GeneratePlotConfigurationsVlleWithOutGamma(plotTitle1, xx, xTitle, yTitle, plotTitle2, xLiquidTitle, xVaporTitle);
        }

        /// <summary>
        /// generates the configuration for plots
        /// </summary>
        /// <param name="plotTitle1">plot title 1</param>
        /// <param name="xTitle">x axis title</param>
        /// <param name="yTitle">y axis title</param>
        /// <param name="yProp">y prop</param>
        /// <param name="plotTitle2">plot title 2</param>
        /// <param name="xLTitle">xl title</param>
        /// <param name="xVLTitle">xvl title</param>
        /// <returns>an array of configurations</returns>
        private static GeneratePlotConfiguration[] GeneratePlotConfigurationsVlleWithOutGamma(string plotTitle1, string xTitle, string yTitle, string yProp, string plotTitle2, string xLTitle, string xVLTitle)
            => new[]
            {
                new GeneratePlotConfiguration
                {
                    PlotTitle = plotTitle1,
                    XAxisTitle = xTitle,
                    XProperty = "$TXY-XProperty",
                    YAxisTitle = yTitle,
                    YProperty = yProp
                },
                new GeneratePlotConfiguration
                {
                    PlotTitle = plotTitle2,
                    XAxisTitle = xTitle,
                    XProperty = "$TXX1-XProperty",
                    XProperty2 = "$TXX2-XProperty",
                    YAxisTitle = yTitle,
                    YProperty = yProp
                },
                new GeneratePlotConfiguration
                {
                    PlotTitle = "x-y",
                    XAxisTitle = xLTitle,
                    XProperty = "$XY-X",
                    YAxisTitle = xVLTitle,
                    YProperty = "$XY-Y"
                }
            };

        /// <summary>
        /// Generates the mass comp titles.
        /// </summary>
        /// <param name="comp">The comp.</param>
        /// <param name="xLTitle">The x l title.</param>
        /// <param name="xVLTitle">The x vl title.</param>
        /// <returns>Returns the X axis base title</returns>
        private string MassCompTitles(string comp, out string xLTitle, out string xVLTitle)
        {
            var xx = "Mass Composition of " + comp;
            xLTitle = "Liquid Mass Composition of " + comp;
            xVLTitle = "Vapor Mass Composition of " + comp;
            // Any basis other than Molar gets the mass titles set above.
            if (compositionBasis == SolutionEngine.SolutionEngine.Basis.Molar)
            {
                xx = "Molar Composition of " + comp;
                xLTitle = "Liquid Molar Composition of " + comp;
                xVLTitle = "Vapor Molar Composition of " + comp;
            }
            return xx;
        }

        #region Implementation of IPlot2DThermoDiagram

        /// <inheritdoc />
        public override IEnumerable<SinglePointDefinition> SinglePointsDefinitions => new[]
        {
            new SinglePointDefinition
            {
                // Dew and bubble points share their colors with Vapor and Liquid1. The last two
                // entries are named after the selected components, so they have null names while
                // no component is chosen.
                Name = "Dew Point",
                Color = "#BE1441",
                Marker = "Circle"
            },
            new SinglePointDefinition
            {
                Name = "Bubble Point",
                Color = "#1A76D9",
                Marker = "Circle"
            },
            new SinglePointDefinition
            {
                Name = "x = y",
                Color = "DarkGray",
                Marker = "Circle"
            },
            new SinglePointDefinition
            {
                Name = "Azeotrope Line",
                Color = "DarkGray",
                Marker = "None"
            },
            new SinglePointDefinition
            {
                Name = "Azeotrope",
                Color = SinglePointAzeotropeColor,
                Marker = "Triangle"
            },
            new SinglePointDefinition
            {
                Name = "Vapor",
                Color = "#BE1441",
                Marker = "Circle"
            },
            new SinglePointDefinition
            {
                Name = "Liquid1",
                Color = "#1A76D9",
                Marker = "Circle"
            },
            new SinglePointDefinition
            {
                Name = "Liquid2",
                Color = SinglePointLiquid2Color,
                Marker = "Circle"
            },
            new SinglePointDefinition
            {
                Name = firstComponentStr,
                Color = "#1A76D9",
                Marker = "Circle"
            },
            new SinglePointDefinition
            {
                Name = secondComponentStr,
                Color = SinglePointLiquid2Color,
                Marker = "Circle"
            }
        };
        #endregion

        /// <inheritdoc/>
        public override IReadOnlyDictionary<string, (double Value, bool FixedValue)> FluidComponentDictionary { get; }
    }
}
