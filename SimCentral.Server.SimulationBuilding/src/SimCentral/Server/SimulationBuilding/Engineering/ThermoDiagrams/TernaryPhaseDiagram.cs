/*
 * Holds the settings of a ternary phase diagram and turns them into an XML specification for the
 * calculation. The settings are the fluid type, three chosen components, the composition basis, a
 * fixed temperature or pressure, and which extra curves to compute. It also turns the curve
 * results back into legend entries for single points. Changing the fluid type rebuilds the list of
 * component names, and the component setters accept only names from that list.
 * GenerateSpecificationInXml checks the selection before AddSpecificationsToXml builds the
 * document, which pulls molecular weights through GetPureComponentProperties and GetIndex. Almost
 * every setter increments Revision, and the constructor subscribes to the simulation's unit-slate
 * event, which PreDelete removes.
 */
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.TernaryDiagrams;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimSci.SimCentral.Interfaces;
using SolutionEngine;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using SolutionEngine.SolutionEngine;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    [DataContract]
    public class TernaryPhaseDiagram : InternalTernaryDiagramBase, ITernaryPhaseDiagram, IInternalThermoDiagrams
    {
        #region Fields
        /// <summary>
        /// Default mode, and also the value that decides whether a Temperature element is written
        /// and whether the ConstantTemperature setter accepts input.
        /// </summary>
        public const TernaryCalculateAt CalculateAtConstant = TernaryCalculateAt.ConstantT;
        /// <summary>
        /// Name of the root element of the generated specification XML.
        /// </summary>
        public const string TernaryItemType = "Ternary";
        public const string TitleXml = "Title";
        public const string Configuration = "Configuration";
        public const string Components = "Components";
        /// <summary>
        /// Serves both as the XML element name and as the parameter name passed to
        /// FluidType.GetParameterValue and GetDisplayUnits.
        /// </summary>
        public const string PressureSpecValue = "Pressure";
        /// <summary>
        /// Serves both as the XML element name and as the parameter name passed to
        /// FluidType.GetParameterValue and GetDisplayUnits.
        /// </summary>
        public const string TemperatureSpecValue = "Temperature";
        public const string FluidTypeXml = "FluidType";
        public const string FixedXml = "Fixed";
        public const string FirstComponentXml = "First";
        public const string SecondComponentXml = "Second";
        public const string ThirdComponentXml = "Third";
        public const string CalculationOptionsXml = "CalculationOptions";
        private const string Input = "Input";
        /// <summary>
        /// Element added under Input only when the fluid's Phases method is the three-phase VLLE
        /// option.
        /// </summary>
        private const string PhaseXml = "Phase";
        public const string CompBasis = "CompositionBasis";
        public const Basis DefaultBasis = Basis.Mole;

        /// <summary>
        /// Names of the current fluid's components ordered by SequenceId; the three component
        /// setters and GenerateSpecificationInXml validate against this list.
        /// </summary>
        private readonly List<string> fluidComponents = new List<string>();

        private string firstComponentStr;
        private string secondComponentStr;
        private string thirdComponentStr;
        /// <summary>
        /// Raw text entered by the user; the getter returns it only after TemperatureIsSetByUser
        /// becomes true.
        /// </summary>
        private string constantTemperature;
        /// <summary>
        /// Raw text entered by the user; the getter returns it only after PressureIsSetByUser
        /// becomes true.
        /// </summary>
        private string constantPressure;
        private TernaryCalculateAt calculateAt;
        private TernaryDiagramCalculationOptions calculationOptions;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets the defaults of a new diagram: title equal to the name, mole basis, constant
        /// temperature, current display units, and both Azeotropes and LLETielines enabled.
        /// </summary>
        public TernaryPhaseDiagram(ISimObject owner, string name) : base(owner, name, ItemTypes.ThermoDiagram | ItemTypes.TernaryPhaseDiagram)
        {
            // Created first because FluidType, FluidTypeStr and the component checks all read
            // through this provider.
            FluidTypeProvider = new FluidTypeProvider(this);

            Title = Name;
            compositionBasis = DefaultBasis;
            CalculateAt = CalculateAtConstant;
            UpdatePressureAndTemperatureUom(); // need to be done before the initialization of the specifications

            ((ISimulation)TopObject).UomSlateChanged += UomSlateChanged;

            // Goes through the setter, so Revision is bumped once here because the value differs
            // from the field's default.
            CalculationOptions = TernaryDiagramCalculationOptions.Azeotropes | TernaryDiagramCalculationOptions.LLETielines;
        }

        #endregion Constructors

        #region Destructors

        /// <summary>
        /// Detaches the handler attached in the constructor, so a deleted diagram no longer reacts
        /// to unit-slate changes of the simulation.
        /// </summary>
        public override void PreDelete()
        {
            ((ISimulation)TopObject).UomSlateChanged -= UomSlateChanged;
            base.PreDelete();
        }
        #endregion Destructors

        #region Public 

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotImplementedException();
        }
        public IFluidTypeProvider FluidTypeProvider { get; set; }

        /// <summary>
        /// Name of the selected fluid type; setting it rebuilds the component list and drops any
        /// selected component that the new fluid lacks.
        /// </summary>
        public string FluidTypeStr
        {
            get
            {
                return FluidTypeProvider.InstanceValue;
            }
            set
            {
                FluidTypeProvider.InstanceValue = value;
                ResetFluidComponentsFromFluidType();

                Revision++;
            }
        }

        /// <notcomments>
        /// returns the fluid type used in the calculation.
        /// </notcomments>
        public override IFluidType FluidType => FluidTypeProvider.FluidType;

        public override IThermoDiagram ThermoDiagram { get; } = new TernaryPhaseThermoDiagram();


        /// <notcomments>
        /// Returns the component in the fluid when the first component is selected for the use for the
        /// user.
        /// </notcomments>
        public override string FirstComponentStr
        {
            get
            {
                return firstComponentStr;
            }
            set
            {
                // A name outside the current fluid's component list, compared case-insensitively,
                // or any name while no fluid is set, is silently ignored, yet Revision still
                // increments; for a fluid with Water and Ethanol, "water" is stored as typed while
                // "Methane" leaves the old choice.
                if (FluidType != null && fluidComponents.Contains(value, StringComparer.InvariantCultureIgnoreCase))
                {
                    firstComponentStr = value;
                }
                Revision++;
            }
        }

        /// <notcomments>
        /// Returns the component in the fluid when the second component is selected for the use for the
        /// user.
        /// </notcomments>
        public override string SecondComponentStr
        {
            get
            {
                return secondComponentStr;
            }
            set
            {
                // Same acceptance rule as FirstComponentStr.
                if (FluidType != null && fluidComponents.Contains(value, StringComparer.InvariantCultureIgnoreCase))
                {
                    secondComponentStr = value;
                }
                Revision++;
            }
        }

        /// <notcomments>
        /// Returns the component in the fluid when the third component is selected for the use for the
        /// user.
        /// </notcomments>
        public override string ThirdComponentStr
        {
            get
            {
                return thirdComponentStr;
            }
            set
            {
                // Same acceptance rule as FirstComponentStr.
                if (FluidType != null && fluidComponents.Contains(value, StringComparer.InvariantCultureIgnoreCase))
                {
                    thirdComponentStr = value;
                }
                Revision++;
            }
        }

        /// <summary>
        /// States whether temperature has been set for the ternary diagram by user.
        /// If user has not setted the temperature, fluid properties should be taken and used.
        /// </summary>
        public bool TemperatureIsSetByUser { get; private set; }

        /// <summary>
        /// States whether pressure has been set for the ternary diagram by user.
        /// If user has not setted the pressure, fluid properties should be taken and used.
        /// </summary>
        public bool PressureIsSetByUser { get; private set; }

        // the excel title is a global property of the appearance of the diagram in excel. 
        public override string ExcelTitle => Title + "(" + FirstComponentStr + "," + SecondComponentStr + "," + ThirdComponentStr + "), " + compositionBasis.ToString() + " Basis";

        /// <summary>
        /// Read-only view of the live list, so callers see each rebuild without holding a copy.
        /// </summary>
        public IReadOnlyList<string> FluidComponents => fluidComponents;

        /// <summary>
        /// This property choose whehter the diagram will calculate at constant temperature 
        /// or at constant pressure
        /// </summary>
        public override TernaryCalculateAt CalculateAt
        {
            get { return calculateAt; }
            set
            {
                // Revision is bumped even when the value is unchanged, unlike CalculationOptions.
                calculateAt = value;
                Revision++;
            }
        }

        /// <summary>
        /// This property sets the constant temperature value at which
        /// the diagram is calculated.
        /// </summary>
        public string ConstantTemperature
        {
            get
            {
                // Until the user enters a value, the getter reports the fluid's own Temperature
                // parameter as text, or an empty string when no fluid type is chosen.
                if (TemperatureIsSetByUser)
                {
                    return constantTemperature;
                }
                else
                {
                    string propertyValue = string.Empty;
                    // to handle the condition that user is not selected the fluid type
                    if (FluidType != null)
                    {
                        propertyValue = FluidType.GetParameterValue(TemperatureSpecValue).ToString();
                    }

                    return propertyValue;
                }
            }

            set
            {
                // to handle the condition that user is not selected the fluid type
                if (FluidType != null && CalculateAt == CalculateAtConstant)
                {
                    // Reached only with a fluid present and constant-temperature mode active;
                    // other writes are dropped without touching Revision. Nothing in this class
                    // clears the flag once set.
                    constantTemperature = value;
                    TemperatureIsSetByUser = true;
                    Revision++;
                }
            }
        }

        /// <summary>
        /// Refreshed from the display units by UpdatePressureAndTemperatureUom and used in the
        /// tie-line labels.
        /// </summary>
        public override string PressureUom { get; set; }
        public override string TemperatureUom { get; set; }

        /// <summary>
        /// This property sets the constant pressure value at which
        /// the diagram is calculated.
        /// </summary>
        public string ConstantPressure
        {
            get
            {
                // Same fallback as ConstantTemperature, using the fluid's Pressure parameter.
                if (PressureIsSetByUser)
                {
                    return constantPressure;
                }
                else
                {
                    string propertyValue = string.Empty;
                    // to handle the condition that user is not selected the fluid type
                    if (FluidType != null)
                    {
                        propertyValue = FluidType.GetParameterValue(PressureSpecValue).ToString();
                    }

                    return propertyValue;
                }
            }
            set
            {
                // to handle the condition that user is not selected the fluid type
                if (FluidType != null)
                {
                    // Unlike temperature, the mode is not checked here, because the pressure
                    // element is written to the XML in every mode.
                    constantPressure = value;
                    PressureIsSetByUser = true;
                    Revision++;
                }
            }
        }

        /// <summary>
        /// Rebuilds the component list after the fluid's components change, which may clear
        /// selections, and marks the diagram as changed.
        /// </summary>
        public override void UpdateComponentsForFluidChanges()
        {
            ResetFluidComponentsFromFluidType();
            Revision++;
        }

        public TernaryDiagramCalculationOptions CalculationOptions
        {
            get
            {
                return calculationOptions;
            }
            set
            {
                // Only a real change bumps Revision, so assigning the same flags leaves the
                // diagram unchanged.
                if (calculationOptions != value)
                {
                    calculationOptions = value;
                    Revision++;
                }
            }
        }

        public ReportOptions ReportOption { get; set; }
        #endregion Public

        #region Helpers

        /// <summary>
        /// With no fluid type the list is left empty and the selected component names are kept as
        /// they are; otherwise selections that are no longer in the fluid are reset to null.
        /// </summary>
        protected override void ResetFluidComponentsFromFluidType()
        {
            fluidComponents.Clear();
            if (FluidType == null)
            {
                return;
            }

            // Ordering by SequenceId keeps the list in the fluid's own component order rather than
            // dictionary order.
            foreach (var component in FluidType.FluidComponentDictionary.OrderBy(a => a.SequenceId))
            {
                fluidComponents.Add(component.Name);
            }

            if (firstComponentStr != null && !FluidType.FluidComponentDictionary.Contains(firstComponentStr))
            {
                firstComponentStr = null;
            }
            if (secondComponentStr != null && !FluidType.FluidComponentDictionary.Contains(secondComponentStr))
            {
                secondComponentStr = null;
            }
            if (thirdComponentStr != null && !FluidType.FluidComponentDictionary.Contains(thirdComponentStr))
            {
                thirdComponentStr = null;
            }
        }

        /// <summary>
        /// Runs whenever the simulation's unit slate changes, so labels and units follow the new
        /// display units.
        /// </summary>
        private void UomSlateChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdatePressureAndTemperatureUom();
            Revision++;
        }

        private void UpdatePressureAndTemperatureUom()
        {
            // Display units are looked up by the same parameter names used for the XML elements.
            PressureUom = GetDisplayUnits(PressureSpecValue);
            TemperatureUom = GetDisplayUnits(TemperatureSpecValue);
        }
        #endregion Helpers

        #region Plot2D Communication Overrides

        /// SinglePointsDefinitions are not calculated in GetSinglePointPropVals like in binary
        /// Instead, the azeotrope and LLE tie line will be in par with the calculation of its PropertiesData
        public override IEnumerable<SinglePointDefinition> SinglePointsDefinitions
        {
            // Each result is sorted by its metadata value stored under the key named after the
            // options enum. Residual curves add no points, azeotrope results add one or two legend
            // entries, and each LLE tie-line result adds its own labelled entry.
            get
            {
                foreach (ICurveResult curveResult in Results)
                {
                    if (curveResult.Metadata.TryGetValue(nameof(TernaryDiagramCalculationOptions), out string curveType))
                    {
                        switch (curveType)
                        {
                            case nameof(TernaryDiagramCalculationOptions.ResidualCurves):
                                break;
                            case nameof(TernaryDiagramCalculationOptions.Azeotropes):
                                // Only results whose first series has points produce entries; the
                                // ternary entry also needs the "SinglePoint.Ternary Azeotrope"
                                // attribute on the first property item.
                                if (curveResult.PropertiesData[0].Points.Count > 0)
                                {
                                    yield return new SinglePointDefinition
                                    {
                                        Color = "#DC7300",
                                        Name = "Binary Azeotrope",
                                        Marker = MarkerType.LargeFill.ToString()
                                    };

                                    if (curveResult.PropertyItems[0].Attributes.ContainsKey("SinglePoint.Ternary Azeotrope"))
                                    {
                                        yield return new SinglePointDefinition
                                        {
                                            Color = "#32B4CD",
                                            Name = "Ternary Azeotrope",
                                            Marker = MarkerType.LargeFill.ToString()
                                        };
                                    }
                                }

                                break;
                            case nameof(TernaryDiagramCalculationOptions.LLETielines):

                                if (curveResult.PropertiesData[0].Points.Count > 0)
                                {
                                    // Only the first point of each series is used; the label
                                    // treats the x value as temperature and the y value as
                                    // pressure.
                                    double xValue = curveResult.PropertiesData[0].Points[0];
                                    double yValue = curveResult.PropertiesData[1].Points[0];
                                    string xToolTipUom = GetDisplayUnits(curveResult.PropertyItems[0].Attributes[VarType]);
                                    string xInternalUom = GetInternalUnits(curveResult.PropertyItems[0].Attributes[VarType]);
                                    string yToolTipUom = GetDisplayUnits(curveResult.PropertyItems[1].Attributes[VarType]);
                                    string yInternalUom = GetInternalUnits(curveResult.PropertyItems[1].Attributes[VarType]);
                                    if (xToolTipUom != null && xInternalUom != null)
                                    {
                                        // The conversion runs only when both unit lookups for the
                                        // property's VarType return a unit; otherwise the raw
                                        // value is shown.
                                        xValue = UomConverter.Convert(xToolTipUom, xInternalUom, xValue, curveResult.PropertyItems[0].Attributes[VarType]);
                                    }
                                    if (yToolTipUom != null && yInternalUom != null)
                                    {
                                        yValue = UomConverter.Convert(yToolTipUom, yInternalUom, yValue, curveResult.PropertyItems[1].Attributes[VarType]);
                                    }

                                    // Values are rounded to three decimals and formatted with the
                                    // invariant culture, so 351.23456 prints as 351.235 with a dot
                                    // on every locale.
                                    yield return new SinglePointDefinition
                                    {
                                        Color = "#1A76D9",
                                        Name = string.Format(CultureInfo.InvariantCulture, "{0}\nT: {1} {2}, P: {3} {4}", "Tie Line", Math.Round(xValue, 3), TemperatureUom, Math.Round(yValue, 3), PressureUom),
                                        Marker = MarkerType.SmallFill.ToString()
                                    };
                                }

                                break;
                        }                    
                    }                    
                }
            }
            
        }
        #endregion Plot2D Communication Overrides

        #region Ternary Diagram Calculation
        /// <summary>
        /// Written as the CompositionBasis element of the input and shown in ExcelTitle.
        /// </summary>
        public override Basis CompositionBasis
        {
            get { return compositionBasis; }
            set
            {
                compositionBasis = value;
                Revision++;
            }
        }

        /// <summary>
        /// Returns an empty string unless the Phases method is VLE or VLLE and the three components
        /// are non-empty, pairwise different ignoring case, and present in FluidComponents. For
        /// example, "Water", "water" and "Ethanol" yield an empty specification.
        /// </summary>
        protected override string GenerateSpecificationInXml()
        {
            ILmReadOnlySimObjectDictionary<IFluidDisplayItem> fluidTypeMethodDisplayItemDictionary = FluidType.MethodDisplayItemDictionary;
            if (fluidTypeMethodDisplayItemDictionary != null && fluidTypeMethodDisplayItemDictionary.Contains("Phases"))
            {
                if (fluidTypeMethodDisplayItemDictionary["Phases"].TextValue == "Vapor/Liquid (VLE)" || fluidTypeMethodDisplayItemDictionary["Phases"].TextValue == "Vapor/Liquid1/Liquid2 (VLLE)")
                {
                    if (string.IsNullOrEmpty(FirstComponentStr) || string.IsNullOrEmpty(SecondComponentStr) || string.IsNullOrEmpty(ThirdComponentStr) ||
                        string.Equals(FirstComponentStr, SecondComponentStr, StringComparison.OrdinalIgnoreCase) || string.Equals(FirstComponentStr, ThirdComponentStr, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(SecondComponentStr, ThirdComponentStr, StringComparison.OrdinalIgnoreCase) ||
                        !FluidComponents.Contains(FirstComponentStr, StringComparer.InvariantCultureIgnoreCase) ||
                        !FluidComponents.Contains(SecondComponentStr, StringComparer.InvariantCultureIgnoreCase) ||
                        !FluidComponents.Contains(ThirdComponentStr, StringComparer.InvariantCultureIgnoreCase))
                    {
                        return string.Empty;
                    }
                    XElement inputXml = AddSpecificationsToXml(fluidTypeMethodDisplayItemDictionary);
                    return inputXml.ToString();
                }
            }
            return string.Empty;

        }

        /// <summary>
        /// Builds a Ternary root holding Input (basis, three components, an MW element when the
        /// fluid has a thermo type and components, and a Phase element for VLLE) followed by
        /// CalculationOptions (Fixed, Temperature in constant-T mode, Pressure, and one empty
        /// element per requested option).
        /// </summary>
        private XElement AddSpecificationsToXml(ILmReadOnlySimObjectDictionary<IFluidDisplayItem> fluidTypeMethodDisplayItemDictionary)
        {
            XElement xmlElements = new XElement(TernaryItemType);
            XElement xmlInput = new XElement(Input);
            xmlElements.Add(xmlInput);
            xmlInput.Add(new XElement(CompBasis, CompositionBasis));
            xmlInput.Add(new XElement(FirstComponentXml, FirstComponentStr));
            xmlInput.Add(new XElement(SecondComponentXml, SecondComponentStr));
            xmlInput.Add(new XElement(ThirdComponentXml, thirdComponentStr));

            IFluidType fluidType = FluidType;
            if (fluidType != null && fluidType.ThermoType != null && fluidType.FluidComponentDictionary.Count > 0)
            {
                AddMolecularWeight(fluidType, xmlInput);
            }

            XElement xmlcalcOptions = new XElement(CalculationOptionsXml);
            xmlcalcOptions.Add(new XElement(FixedXml, CalculateAt));
            // Temperature is written only in constant-temperature mode; Pressure follows in every
            // mode.
            if (CalculateAt.Equals(CalculateAtConstant))
            {
                xmlcalcOptions.Add(new XElement(TemperatureSpecValue, ConstantTemperature));
            }
            xmlcalcOptions.Add(new XElement(PressureSpecValue, ConstantPressure));

            // The None element is considered only when Azeotropes is absent; LLETielines is
            // checked on its own, so both elements can appear together.
            if (calculationOptions.HasFlag(TernaryDiagramCalculationOptions.Azeotropes))
            {
                xmlcalcOptions.Add(new XElement(nameof(TernaryDiagramCalculationOptions.Azeotropes)));
            }
            else if (calculationOptions.HasFlag(TernaryDiagramCalculationOptions.None))
            {
                xmlcalcOptions.Add(new XElement(nameof(TernaryDiagramCalculationOptions.None)));
            }
            if (calculationOptions.HasFlag(TernaryDiagramCalculationOptions.LLETielines))
            {
                xmlcalcOptions.Add(new XElement(nameof(TernaryDiagramCalculationOptions.LLETielines)));
            }            

            xmlElements.Add(xmlcalcOptions);

            // Added to the Input element even though CalculationOptions was built first, so Phase
            // ends up as the last child of Input.
            if (fluidTypeMethodDisplayItemDictionary["Phases"].TextValue == "Vapor/Liquid1/Liquid2 (VLLE)")
            {
                xmlInput.Add(new XElement(PhaseXml, "VLLE"));
            }

            return xmlElements;
        }

        /// <summary>
        /// Picks the molecular weights of the three chosen components from the full array by their
        /// position in FluidComponentDictionary.Names and joins them with spaces. For example,
        /// weights 18.015, 46.07 and 58.08 give "18.015 46.07 58.08". A null array throws.
        /// </summary>
        private void AddMolecularWeight(IFluidType fluidType, XElement xmlInput)
        {
            // if external fluid property, use the common method to get the MW.
            double[] MW = GetPureComponentProperties();
            if (MW == null)
            {
                throw new ArgumentNullException("Unable to get molecular weight");
            }
            // Each index relies on the name being present, which GenerateSpecificationInXml has
            // already checked against the component list.
            int firstComponentIndex = GetIndex(fluidType.FluidComponentDictionary.Names, FirstComponentStr);
            int secondComponentIndex = GetIndex(fluidType.FluidComponentDictionary.Names, SecondComponentStr);
            int thirdComponentIndex = GetIndex(fluidType.FluidComponentDictionary.Names, ThirdComponentStr);
            double[] ternaryMW = new double[]
                {
                        MW[firstComponentIndex],
                        MW[secondComponentIndex],
                        MW[thirdComponentIndex]
                };
            string joinedMW = string.Join(" ", ternaryMW);
            xmlInput.Add(new XElement("MW", joinedMW));
            

        }

        /// <summary>
        /// Creates an external fluid from the current fluid type, reads one MW value per component
        /// into an array sized to the component count, and disposes the external fluid after
        /// reading. It returns null when no external fluid is created. AddMolecularWeight indexes
        /// the result by position in FluidComponentDictionary.Names.
        /// </summary>
        protected override double[] GetPureComponentProperties()
        {
            ExternalFluidProperties.CreateExternalFluid(FluidType, out IExternalEquationSetType externalFluid);
            if (externalFluid != null)
            {
                using (externalFluid)
                {
                    double[] mW = new double[FluidType.FluidComponentDictionary.Count];
                    externalFluid.GetPropertyValues("MW", mW);
                    return mW;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Linear, ordinal case-insensitive search that returns the first match's position or -1.
        /// With names Water, Ethanol and Acetone, the key "ethanol" gives 1.
        /// </summary>
        private static int GetIndex(IEnumerable<string> names, string key)
        {
            int index = 0;
            foreach (string name in names)
            {
                if (name.Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Ternary results add no extra error text after the curve results are updated.
        /// </summary>
        protected override string GetErrorMessageAfterUpdatingCurveResults()
        {
            return string.Empty;
        }

        public override IReadOnlyDictionary<string, (double, bool)> FluidComponentDictionary { get; }
        #endregion
    }
}
