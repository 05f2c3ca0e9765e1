/*
 * Holds the settings of a heat curve thermo diagram, builds an XML spec from them, and turns the
 * returned curve results into plot setups, a heat duty and a fixed-column .dat text export.
 * Settings come from one of two modes: values typed into the heat curve, or values read from named
 * starting and ending connections in the main flowsheet, which the range getters re-read on every
 * access. Most setters, and the getters whenever a connection reading changes, increment Revision.
 * The paths share state: fluidComposition, the Mw, Pc and Tc arrays, the cached
 * connectionCompositions and the previous readings. UpdateConnections caches the upstream
 * composition that a later switch of ConfigurationBasis relies on.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using MoreLinq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Shared.Plot2D;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.Plot2D;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimSci.SimCentral.Interfaces;
using SolutionEngine;
using SolutionEngine.Factory;
using SolutionEngine.SolutionEngine;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using static SimCentral.Server.Shared.ISimObject;
using static SimCentral.Server.Shared.UomConverter;
using SimCentral.Server.Solver.Interfaces;
using System.ComponentModel;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;

namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    /// <summary>
    /// fluidComposition maps each component name to its amount and a flag saying whether the user
    /// typed it. Amounts are held in the basis chosen by CompositionBasis, and the dictionary order
    /// is taken to follow component order wherever it is paired with Mw.
    /// </summary>
    [DataContract]
    public class HeatCurve : InternalPlot2DThermoDiagramBase, IHeatCurve
    {
        /// <summary>
        /// Text of the four range ends as last set or last returned. While the matching IsSetByUser
        /// flag is false, each getter overwrites its field with a freshly derived value, so a
        /// stored user value survives only while its flag stays true.
        /// </summary>
        private string startingTemperature;
        private string endingTemperature;
        private string startingPressure;
        private string endingPressure;

        /// <summary>
        /// Defaults applied by the constructor. DefaultNumberOfEvaluationPoints is also used in the
        /// width calculation of the dat file header.
        /// </summary>
        public const int DefaultNumberOfEvaluationPoints = 20;
        public const int DefaultNumberOfIsobaricCurves = 5;
        public const string DefaultMargin = "0";
        public const CurveCardinality DefaultCardinality = CurveCardinality.Temperature;
        public const Basis DefaultBasis = Basis.Mass;
        public const FluidReportType DefaultReportType = FluidReportType.Cold;
        public const IntervalSpacingType DefaultIntervalSpacing = IntervalSpacingType.Enthalpy;
        public const ConfigurationBasis DefaultConfiguration = ConfigurationBasis.SpecifyInHeatCurve;
        /// <summary>
        /// Public element names for the spec. Those used in this class name children of the Input
        /// element or of the report options element.
        /// </summary>
        public const string HeatCurveItemType = "HeatCurve";
        public const string Specifications = "Specifications";
        public const string Points = "Points";
        public const string Curves = "Curves";
        public const string TitleXml = "Title";
        public const string CompBasis = "CompositionBasis";
        public const string ConfigBasis = "ConfigurationBasis";
        public const string StartConnection = "StartingConnection";
        public const string EndConnection = "EndingConnection";
        public const string StartTemperature = "StartTemp";
        public const string EndTemperature = "EndTemp";
        public const string StartPressure = "StartPres";
        public const string EndPressure = "EndPres";
        public const string FluidTypeXml = "FluidType";
        public const string IntervalSpacingXml = "IntervalSpacing";
        public const string CardinalityXml = "Cardinality";
        public const string CompositionXml = "Composition";
        public const string ComponentsXml = "Components";
        public const string ComponentXml = "Component";
        public const string ComponentNameXml = "Name";
        public const string ReportOptionsXml = "ReportOptions";
        public const string MarginXml = "MarginPercentage";
        public const string PhaseXml = "Phase";
        public const string ReportTypeXml = "FluidReportType";
        public const string TotalMolarFlowRateXml = "TotalMolarFlowRate";
        public const string TotalMassFlowRateXml = "TotalMassFlowRate";
        /// <summary>
        /// Root element of the spec and its Input child. GenerateSpecificationInXml puts all inputs
        /// under Input and places the report options beside it.
        /// </summary>
        private const string HeatCurveSpec = "HCurveSpec";
        private const string Input = "Input";

        private CurveCardinality cardinality;
        private int numberOfEvaluationPoints;
        private int numberOfIsobaricCurves;
        private IntervalSpacingType intervalSpacing;
        /// <summary>
        /// Last connection readings of each range end. The getters compare a new reading with these
        /// so that Revision rises only when a reading changes; -999 marks that no value was read.
        /// </summary>
        private double previousStartTemperature;
        private double previousStartPressure;
        private double previousEndTemperature;
        private double previousEndPressure;
        private string marginPercentage;
        private FluidReportType fluidReportType;
        private ReportOptions reportOptions;
        /// <summary>
        /// Names of flowsheet children used as upstream and downstream connections. Their setters
        /// ignore null or empty input, so once set they are only replaced by another non-empty
        /// name.
        /// </summary>
        private string startingConnection = string.Empty;
        private string endingConnection = string.Empty;

        /// <summary>
        /// Sets the defaults, subscribes to unit slate changes of the top simulation object, and
        /// sets the report options and report type.
        /// </summary>
        public HeatCurve(ISimObject owner, string name)
            : base(owner, name, SimObject.ItemTypes.HeatCurve)
        {
            FluidTypeProvider = new FluidTypeProvider(this);
            cardinality = DefaultCardinality;
            compositionBasis = DefaultBasis;
            numberOfEvaluationPoints = DefaultNumberOfEvaluationPoints;
            numberOfIsobaricCurves = DefaultNumberOfIsobaricCurves;
            intervalSpacing = DefaultIntervalSpacing;
            // Runs after compositionBasis is set, so the composition unit is read for the mass
            // basis.
            UpdateCompositionPressureAndTemperatureUom();
            configurationBasis = DefaultConfiguration;
            marginPercentage = DefaultMargin;
            ((ISimulation)TopObject).UomSlateChanged += UomSlateChanged;
            // Goes through the setter, which bumps Revision only if the new value differs from the
            // field.
            ReportOption = ReportOptions.Transport | ReportOptions.Phase;
            fluidReportType = DefaultReportType;
        }

        /// <summary>
        /// Removes the constructor's handler before base cleanup, so a deleted heat curve no longer
        /// reacts to unit slate changes.
        /// </summary>
        public override void PreDelete()
        {
            ((ISimulation)TopObject).UomSlateChanged -= UomSlateChanged;
            base.PreDelete();
        }

        public override IThermoDiagram ThermoDiagram { get; } = new HeatCurveThermoDiagram();

        /// <summary>
        /// Composition variable only used when the heat curve is in configuration mode.
        /// </summary>
        public IVariableInstance CompositionVariable { get; set; }

        /// <summary>
        /// This property is used in configuration mode.
        /// </summary>
        public IFluidTypeProvider FluidTypeProvider { get; set; }

        /// <inheritdoc />
        public string FluidTypeStr
        {
            get => FluidTypeProvider.InstanceValue;
            // Changing the fluid type refreshes the pure-component arrays first, then rebuilds the
            // composition from the new fluid, and bumps Revision once.
            set 
            {
                FluidTypeProvider.InstanceValue = value;

                GetPureComponentProperties();
                ResetFluidComponentsFromFluidType();
                Revision += 1;
            }
        }

        /// <summary>
        /// Fills Mw, Pc and Tc with one entry per component of FluidType. It builds an external
        /// equation set for the fluid and reads its MW, PC and TC properties. If there is no fluid
        /// type, no thermo type, no components, or no set can be created, the arrays keep their
        /// earlier contents.
        /// </summary>
        protected override double[] GetPureComponentProperties()
        {
            var fluidType = FluidType;
            if (fluidType != null)
            {
                if (fluidType.ThermoType != null
                    && fluidType.FluidComponentDictionary.Count > 0)
                {
                    IExternalEquationSetType expSimExESet;
                    ExternalFluidProperties.CreateExternalFluid(FluidType, out expSimExESet);
                    if (expSimExESet != null)
                    {
                        // The equation set is disposed once the three arrays have been read.
                        using (expSimExESet)
                        {
                            // Each array is sized to the component count and handed to
                            // GetPropertyValues to be filled in component order.
                            double[] mw = new double[FluidType.FluidComponentDictionary.Count];
                            double[] tc = new double[FluidType.FluidComponentDictionary.Count];
                            double[] pc = new double[FluidType.FluidComponentDictionary.Count];

                            expSimExESet.GetPropertyValues("MW", mw);
                            Mw = mw;

                            expSimExESet.GetPropertyValues("PC", pc);
                            Pc = pc;

                            expSimExESet.GetPropertyValues("TC", tc);
                            Tc = tc;
                        }
                    }
                }
            }
            // The result travels through the Mw, Pc and Tc properties, so the returned value is
            // null.
            return null;           
        }

        /// <summary>
        /// Critical pressure and temperature per component, in the same order as Mw. They are null
        /// until GetPureComponentProperties first succeeds, and they are written to the spec only
        /// when non-null.
        /// </summary>
        private IReadOnlyList<double> Pc { get; set; }
        private IReadOnlyList<double> Tc { get; set; }

        /// <summary>
        /// This property is used in configuration mode.
        /// </summary>
        public override IFluidType FluidType => FluidTypeProvider.FluidType;

        /// <summary>
        /// The heat curve allows the beginning temperature to be unspecified because in certain circumstances
        /// the value shown in the spec is taken from the upstream 1-port that is providing temp/pres/flow/compos.
        /// True indicates user spec'ed.
        /// </summary>
        public bool StartingTemperatureIsSetByUser { get; private set; }

        /// <summary>
        /// The heat curve allows the ending temperature to be unspecified because in certain circumstances
        /// the value shown in the spec is calculated from several properties. True indicates user spec'ed.
        /// </summary>
        public bool EndingTemperatureIsSetByUser { get; private set; }

        /// <summary>
        /// The heat curve allows the beginning pressure to be unspecified because in certain circumstances
        /// the value shown in the spec is taken from the upstream 1-port that is providing temp/pres/flow/compos.
        /// True indicates user spec'ed.
        /// </summary>
        public bool StartingPressureIsSetByUser { get; private set; }

        /// <summary>
        /// The heat curve allows the ending pressure to be unspecified because in certain circumstances
        /// the value shown in the spec is calculated from several properties. True indicates the property has
        /// been set by the user.
        /// </summary>
        public bool EndingPressureIsSetByUser { get; private set; }

        /// <inheritdoc />
        public override IReadOnlyDictionary<string, (double, bool)> FluidComponentDictionary
        {
            get
            {
                return fluidComposition;
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<KeyValuePair<string, (double, bool)>> FluidComponentDictionaryAsArray => fluidComposition.ToArray();

        /// <inheritdoc />
        public void UpdateFluidComposition(IReadOnlyDictionary<string, double> updates)
        {
            // allow composition update only if we are using library fluidType
            if (ConfigurationBasis == ConfigurationBasis.SpecifyInHeatCurve)
            {
                // Only names already present in the composition are changed, and each changed
                // entry is marked as user specified. Revision rises once per call in spec mode
                // even when no name matched; in connection mode the call changes nothing.
                foreach (var valuePair in updates)
                {
                    if (fluidComposition.ContainsKey(valuePair.Key))
                    {
                        fluidComposition[valuePair.Key] = (valuePair.Value, userSpecified: true);
                    }
                    else
                    {
                        // Unknown names are logged and skipped, not added.
                        LogUtilities.LogInfo("Could not find {0} component in {1} heat curve's fluid.", valuePair.Key, Name);
                    }
                }
                Revision++;
            }
        }

        /// <summary>
        /// Switching the basis converts each stored amount component by component through Mw and
        /// keeps every user flag: molar to mass multiplies, mass to molar divides. Example: 0.5
        /// with Mw 18 becomes 9, and 9 switched back becomes 0.5. Assigning the current basis again
        /// does nothing.
        /// </summary>
        public override Basis CompositionBasis
        {
            get => compositionBasis;
            set
            {
                if (compositionBasis != value)
                {
                    // currently just one or the other
                    compositionBasis = value;
                    CompositionUom = GetDisplayUnits(CompositionBasis == Basis.Mass ? "Mass" : "Moles");

                    // Without Mw the amounts are kept unchanged and are only relabelled by the new
                    // basis and unit.
                    if (Mw != null)
                    {
                        var tempComposition = new Dictionary<string, (double, bool)>();
                        int i = 0;
                        foreach (var key in fluidComposition)
                        {
                            // The i-th dictionary entry is paired with Mw[i], so enumeration order
                            // must match component order.
                            tempComposition.Add(key.Key, compositionBasis == Basis.Mass ? 
                                (key.Value.Item1 * Mw[i++], key.Value.Item2) : (key.Value.Item1 / Mw[i++], key.Value.Item2));
                        }

                        fluidComposition = tempComposition;
                    }
                    Revision += 1;
                }
            }
        }

        public FluidReportType FluidReportType
        {
            get => fluidReportType;
            set
            {
                fluidReportType = value;
                Revision += 1;
            }
        }

        public ConfigurationBasis ConfigurationBasis
        {
            get
            {
                return configurationBasis;
            }
            // The helpers below run while configurationBasis still holds the old mode, and the new
            // mode is stored afterwards.
            set
            {
                // going from spec to connection
                if (value == ConfigurationBasis.Connections)
                {
                    // Runs every time Connections is assigned, even when the mode is already
                    // Connections. It clears all user flags, reloads the fluid type from the
                    // starting connection, and rebuilds the composition from any cached connection
                    // data.
                    ResetForConnectionSelect();                                       
                }
                // going from connection to spec
                else if (configurationBasis == ConfigurationBasis.Connections && connectionCompositions != null)
                {
                    // Leaving connection mode with a cached composition keeps the values on screen
                    // by marking them as user specified.
                    InitForChangeOfSelectionToFluidFromConn();
                }

                configurationBasis = value;
                Revision += 1;
            }
        }

        /// <summary>
        /// Rebuilds fluidComposition from the cached connection array. It walks components in
        /// SequenceId order so that array index i lines up with the i-th component, which means
        /// connectionCompositions must hold at least one entry per component. Every entry is
        /// flagged as not user specified.
        /// </summary>
        private void UpdateConnectionsCompositions()
        {
            // Refreshes Mw before it is used for the mass conversion below.
            GetPureComponentProperties();
            var fluidComposition = new Dictionary<string, (double, bool)>();
            int index = 0;
            foreach (var component in FluidType.FluidComponentDictionary.OrderBy(a => a.SequenceId))
            {
                // In mass basis each value is multiplied by its Mw, e.g. 0.25 with Mw 44 gives 11.
                // Without Mw, or in molar basis, the raw connection value is stored.
                fluidComposition.Add(component.Name, (compositionBasis == Basis.Mass && Mw != null ? 
                    (connectionCompositions[index] * Mw[index], false) : (connectionCompositions[index], false)));
                ++index;
            }
            this.fluidComposition = fluidComposition;
        }

        /// <summary>
        /// Marks the start values as user specified so they stop tracking the connection. The end
        /// values and the composition flags follow only when endingConnection is non-null.
        /// </summary>
        private void InitForChangeOfSelectionToFluidFromConn()
        {
            StartingTemperatureIsSetByUser = true;
            StartingPressureIsSetByUser = true;

            if (endingConnection != null)
            {
                EndingTemperatureIsSetByUser = true;
                EndingPressureIsSetByUser = true;
                UpdateFluidComposition(status: true);
            }
        }

        private void ResetForConnectionSelect()
        {
            // will result in property value overriding on receiving new data from propagation/connection
            StartingTemperatureIsSetByUser = false;
            StartingPressureIsSetByUser = false;
            EndingTemperatureIsSetByUser = false;
            EndingPressureIsSetByUser = false;
            // Clears the user flag on every composition entry so that later connection data can
            // overwrite it.
            UpdateFluidComposition(status: false);

            UpdateFluidDataForConnectionModel();

            // connectionCompositions is filled only by copyCompositionFromStartingConnectionModel,
            // so it is present only after UpdateConnections has found upstream data.
            if (connectionCompositions != null)
            {
                UpdateConnectionsCompositions();
            }
        }

        /// <summary>
        /// Copies the composition into a new dictionary with every user flag set to status, leaving
        /// the amounts and key order unchanged.
        /// </summary>
        private void UpdateFluidComposition(bool status)
        {
            var fluidComposition = new Dictionary<string, (double, bool)>();
            foreach (var component in this.fluidComposition)
            {
                fluidComposition.Add(component.Key, (component.Value.Item1, status));
            }
            this.fluidComposition = fluidComposition;
        }

        /// <inheritdoc />
        public string MarginPercentage
        {
            get
            {
                return marginPercentage;
            }
            set
            {
                marginPercentage = value;
                Revision += 1;
            }
        }

        /// <inheritdoc />
        public string StartingConnectionName
        {
            get
            {
                if (startingConnection == null)
                {
                    return string.Empty;
                }

                return startingConnection;
            }
            // Null or empty names are ignored, but Revision still rises. A new name makes the
            // start temperature and pressure follow the connection again and reloads the fluid
            // type from it.
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    startingConnection = value;
                    StartingPressureIsSetByUser = false;
                    StartingTemperatureIsSetByUser = false;
                    UpdateFluidDataForConnectionModel();
                }
                Revision += 1;
            }
        }

        /// <inheritdoc />
        public void UpdateOnConnectorRename(string oldName, string newName)
        {
            if (StartingConnectionName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
            {
                StartingConnectionName = newName;
            }
            if (EndingConnectionName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
            {
                EndingConnectionName = newName;
            }
        }

        /// <summary>
        /// This method updates the fluid data displayed in heat curve's configuration by reading the data from
        /// its upstream connection model.
        /// </summary>
        private void UpdateFluidDataForConnectionModel()
        {
            // An empty name, a name that is not a child of the main flowsheet, or a model without
            // usable data blanks the fluid type and clears the composition.
            var parentFlowsheet = this.MainFlowsheet();
            var isValidConnection = false;
            // Starts true so that an empty or unknown name is handled by isValidConnection alone.
            // It turns false once a model is found, and back to true only when that model has a
            // fluid-type parameter with a name plus both a T and a P variable.
            var startingConnectionModelHasData = true;
            if (!startingConnection.IsNullOrEmpty())
            {
                isValidConnection = parentFlowsheet.TryGetChildByName(startingConnection, out var startingConnectionModel);
                if (isValidConnection)
                {
                    startingConnectionModelHasData = false;
                    var modelBase = (IModelBase)startingConnectionModel;
                    foreach (var parameter in modelBase.GetParameters())
                    {
                        // Only the first fluid-type parameter with a non-empty string value is
                        // used; the loop stops there either way.
                        if (parameter.LmParameterDataType == LmParameterDataType.LmFluidType
                            && !string.IsNullOrEmpty(parameter.InstanceValue as string))
                        {
                            // Assigned before the T and P check, so a model lacking either
                            // variable still has its fluid type set and then blanked by the
                            // clearing step below.
                            FluidTypeProvider.InstanceValue = parameter.InstanceValue as string;
                            var temperature = modelBase.GetFirstOrDefaultVariable("T");
                            var pressure = modelBase.GetFirstOrDefaultVariable("P");

                            if (temperature is null || pressure is null)
                            {
                                break;                                
                            }

                            startingConnectionModelHasData = true;
                            break;
                        }
                    }
                }
            }

            if (!isValidConnection || !startingConnectionModelHasData)
            {
                FluidTypeProvider.InstanceValue = string.Empty;
                fluidComposition.Clear();
            }
        }

        /// <inheritdoc />
        public string EndingConnectionName
        {
            get
            {
                if (endingConnection == null)
                {
                    return string.Empty;
                }
                return endingConnection;
            }
            // Unlike the starting name, this does not reload the fluid type; it only makes the end
            // values follow the connection again.
            set
            {
                if (!value.IsNullOrEmpty())
                {
                    endingConnection = value;
                    EndingPressureIsSetByUser = false;
                    EndingTemperatureIsSetByUser = false;
                }
                Revision += 1;
            }
        }

        public CurveCardinality Cardinality
        {
            get
            {
                return cardinality;
            }
            set
            {
                cardinality = value;
                Revision += 1;
            }
        }

        public int NumberOfEvaluationPoints
        {
            get
            {
                return numberOfEvaluationPoints;
            }
            set
            {
                numberOfEvaluationPoints = value;
                Revision += 1;
            }
        }

        public int NumberOfIsobaricCurves
        {
            get
            {
                return numberOfIsobaricCurves;
            }
            set
            {
                numberOfIsobaricCurves = value;
                Revision += 1;
            }
        }

        /// <summary>
        /// Resolution order: no fluid type gives empty text; a user value wins; spec mode, or no
        /// starting connection, uses the fluid type's Temperature parameter; otherwise the starting
        /// connection's T is read. That read may bump Revision, and its value is written with
        /// invariant culture.
        /// </summary>
        public string StartingTemperature
        {
            get
            {
                if (FluidTypeProvider.FluidType == null)
                {
                    return string.Empty;
                }

                if (StartingTemperatureIsSetByUser)
                {
                    return startingTemperature;
                }

                if (configurationBasis == ConfigurationBasis.SpecifyInHeatCurve
                    || startingConnection.IsNullOrEmpty())
                {
                    startingTemperature = FluidTypeProvider.FluidType.GetParameterValue("Temperature").ToString();
                }
                else
                {
                    UpdateTempOrPressForConnection("T", startingConnection,
                        ref previousStartTemperature, out var connectionTempValue);
                    startingTemperature = connectionTempValue.ToString(CultureInfo.InvariantCulture);
                }
                return startingTemperature;
            }
            set
            {
                // An empty value clears the user flag so the getter derives the value again. The
                // old text stays in the field but is no longer returned.
                if (!string.IsNullOrEmpty(value))
                {
                    startingTemperature = value;
                    StartingTemperatureIsSetByUser = true;
                }
                else
                {
                    StartingTemperatureIsSetByUser = false;
                }
                Revision += 1;
            }
        }

        /// <inheritdoc />
        public string PressureUom { get; set; }

        /// <inheritdoc />
        public string TemperatureUom { get; set; }

        /// <inheritdoc />
        public string CompositionUom { get; set; }

        public string EndingTemperature
        {
            get
            {
                if (FluidTypeProvider.FluidType == null)
                {
                    return string.Empty;
                }

                // In connection mode with a named ending connection, a user value is returned only
                // while that child still exists in the main flowsheet; otherwise the result is
                // empty text.
                if (EndingTemperatureIsSetByUser)
                {
                    if (configurationBasis != ConfigurationBasis.SpecifyInHeatCurve
                        && !endingConnection.IsNullOrEmpty())
                    {
                        var parentFlowsheet = this.MainFlowsheet();
                        bool isValidConnection = !endingConnection.IsNullOrEmpty()
                                                 && parentFlowsheet.TryGetChildByName(endingConnection, out var connectionModel);                        
                        return isValidConnection ? endingTemperature : string.Empty;
                    }
                    return endingTemperature;
                }
                
                // Without a user value, spec mode or no starting connection gives the fluid
                // temperature plus 50, e.g. 25 becomes 75.
                if (configurationBasis == ConfigurationBasis.SpecifyInHeatCurve
                    || startingConnection.IsNullOrEmpty())
                {
                    var fluidTemp = FluidTypeProvider.FluidType.GetParameterValue("Temperature");
                    if (fluidTemp != null)
                    {
                        fluidTemp = fluidTemp + 50;
                    }
                    endingTemperature = fluidTemp.ToString();
                }
                else
                {
                    // In connection mode the ending connection's T is read first, and the start
                    // value is back-filled when that gives nothing usable. Examples: no ending
                    // connection with a starting T of 300 gives 350; a named but missing ending
                    // connection gives empty text; an ending T of 320 gives 320.
                    var connectionTempExists = UpdateTempOrPressForConnection("T", endingConnection,
                                               ref previousEndTemperature, out double connectionTempValue);
                    UpdateRevisionWithEndTemperatureOrPressureChanges("T",
                            connectionTempExists, ref connectionTempValue, ref previousEndTemperature, out var shouldSetFromConnection);                    
                    endingTemperature = (connectionTempExists || shouldSetFromConnection) ? connectionTempValue.ToString(CultureInfo.InvariantCulture) : string.Empty;                    
                }
                return endingTemperature;

            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    endingTemperature = value;
                    EndingTemperatureIsSetByUser = true;
                }
                else
                {
                    EndingTemperatureIsSetByUser = false;
                }
                Revision += 1;
            }
        }

        /// <inheritdoc />
        public string StartingPressure
        {
            // Same resolution as StartingTemperature, using the Pressure parameter and the P
            // variable.
            get
            {
                if (FluidTypeProvider.FluidType == null)
                {
                    return string.Empty;
                }

                if (StartingPressureIsSetByUser)
                {
                    return startingPressure;
                }
                
                if (configurationBasis == ConfigurationBasis.SpecifyInHeatCurve
                    || startingConnection.IsNullOrEmpty())
                {
                    startingPressure = FluidTypeProvider.FluidType.GetParameterValue("Pressure").ToString();
                }
                else
                {
                    UpdateTempOrPressForConnection("P", startingConnection,
                        ref previousStartPressure, out var connectionPressureValue);
                    startingPressure = connectionPressureValue.ToString(CultureInfo.InvariantCulture);
                }
                return startingPressure;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    startingPressure = value;
                    StartingPressureIsSetByUser = true;
                }
                else
                {
                    StartingPressureIsSetByUser = false;
                }
                Revision += 1;
            }
        }

        /// <inheritdoc />

        public string EndingPressure
        {
            get
            {
                if (FluidTypeProvider.FluidType == null)
                {
                    return string.Empty;
                }

                if (EndingPressureIsSetByUser)
                {
                    // A user value in spec mode, or with no ending connection, is returned as
                    // typed without being parsed.
                    if(configurationBasis == ConfigurationBasis.SpecifyInHeatCurve
                        || endingConnection.IsNullOrEmpty())
                    {
                        return endingPressure;
                    }

                    // Revision rises once when the ending connection disappears, because
                    // previousEndPressure becomes -999, and again whenever the parsed user value
                    // differs from the last one seen while the connection exists.
                    var parentFlowsheet = this.MainFlowsheet();
                    bool isValidConnection = parentFlowsheet.TryGetChildByName(endingConnection, out var connectionModel);
                    if (!isValidConnection && previousEndPressure != -999d)
                    {
                        previousEndPressure = -999d;
                        Revision++;
                    }
                    // Here the user text must parse as an invariant-culture number.
                    double result = double.Parse(endingPressure, CultureInfo.InvariantCulture);
                    if (isValidConnection && previousEndPressure != result)
                    {
                        previousEndPressure = result;
                        Revision++;
                    }
                    return isValidConnection ? endingPressure : string.Empty;
                }
                else
                {
                    // Spec mode uses the fluid's Pressure parameter with no offset, unlike the end
                    // temperature.
                    if(configurationBasis == ConfigurationBasis.SpecifyInHeatCurve
                        || startingConnection.IsNullOrEmpty())
                    {
                        endingPressure = FluidTypeProvider.FluidType.GetParameterValue("Pressure").ToString();
                    }
                    else
                    {
                        // Connection mode works like the end temperature, but the back-fill takes
                        // the starting pressure minus 10 with a floor of 1: 100 gives 90 and 5
                        // gives 1.
                        var connectionPresExists = UpdateTempOrPressForConnection("P", endingConnection,
                                                   ref previousEndPressure, out double connectionPressureValue);
                        UpdateRevisionWithEndTemperatureOrPressureChanges("P",
                            connectionPresExists, ref connectionPressureValue, ref previousEndPressure, out var shouldSetFromConnection);
                        endingPressure = (connectionPresExists || shouldSetFromConnection) ? connectionPressureValue.ToString(CultureInfo.InvariantCulture) : string.Empty;
                    }
                }
                return endingPressure;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    endingPressure = value;
                    EndingPressureIsSetByUser = true;
                }
                else
                {
                    EndingPressureIsSetByUser = false;
                }
                Revision += 1;
            }
        }

        public IntervalSpacingType IntervalSpacing
        {
            get
            {
                return intervalSpacing;
            }
            set
            {
                intervalSpacing = value;
                Revision += 1;
            }
        }

        #region OtherImplementation

        /// <summary>
        /// Refreshes the cached display units after a unit slate change and bumps Revision so the
        /// change becomes visible.
        /// </summary>
        private void UomSlateChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateCompositionPressureAndTemperatureUom();
            Revision += 1;
        }

        /// <summary>
        /// The pressure and temperature units are written into the spec only in pressure
        /// cardinality. The composition unit follows CompositionBasis, mass or moles.
        /// </summary>
        private void UpdateCompositionPressureAndTemperatureUom()
        {
            PressureUom = GetDisplayUnits("Pressure");
            TemperatureUom = GetDisplayUnits("Temperature");
            CompositionUom = GetDisplayUnits(CompositionBasis == Basis.Mass ? "Mass" : "Moles");
        }

        public ReportOptions ReportOption
        {
            get
            {
                return reportOptions;
            }
            // Revision rises only when the flag set actually changes.
            set
            {
                if (reportOptions != value)
                {
                    reportOptions = value;
                    Revision += 1;
                }
            }
        }

        /// <summary>
        /// If the user has not customized the spec with a starting or ending temperature or pressure then grab it
        /// from the model if it is upstream or if no one is upstream then grab it from the specified fluid type.
        /// </summary>
        /// <param name="modelVarName">Either T or P</param>
        /// <param name="connectionName">the name of the upstream connection that we are special to populate spec data.</param>
        /// <param name="previousValue">the most recently read value of the property</param>
        /// <param name="currentValue">the current value we read from the connected model</param>
        private bool UpdateTempOrPressForConnection(string modelVarName, string connectionName,
            ref double previousValue, out double currentValue)
        {
            // Returns false only when the name is empty or is not a child of the main flowsheet. A
            // found model without the variable still returns true, with currentValue left at -999,
            // and the back-fill step treats that as missing. Revision rises when a read value
            // differs from previousValue, so the range getters that call this change Revision.
            var parentFlowsheet = this.MainFlowsheet();

            bool isValidConnection = true; //use optimism to avoid weird bug in the case that modelvarname not found and string empty
            currentValue = -999d;
            if (!connectionName.IsNullOrEmpty() && parentFlowsheet.TryGetChildByName(connectionName, out var connectionModel))
            {
                var connectionValue = ((IModelBase)connectionModel).GetFirstOrDefaultVariable(modelVarName);
                if (connectionValue != null)
                {
                    currentValue = connectionValue.Value;
                    if (currentValue != previousValue)
                    {
                        previousValue = currentValue;
                        Revision++;
                    }
                }
            }
            else
            {
                isValidConnection = false;
            }          
            return isValidConnection;
        }

        /// <summary>
        /// This method determines whether the end temperature/pressure information needs to be filled from connection model.
        /// </summary>
        /// <param name="modelVarName">the property for which backfill check is being made (temperature/pressure)</param>
        /// <param name="validConnection">old result of whether the connection is valid</param>
        /// <param name="currentConnectionValue">current value of the property from connection</param>
        /// <param name="previousEndValue">old value of the property that was used for back fill</param>
        /// <param name="fillEndValue">true if property needs to be filled from the connect else false</param>
        private void UpdateRevisionWithEndTemperatureOrPressureChanges(string modelVarName, bool validConnection,
            ref double currentConnectionValue, ref double previousEndValue, out bool fillEndValue)
        {
            // Back-fill happens when the ending connection exists but gave no value (-999), or
            // when no ending connection is named. A named ending connection that is missing gives
            // no back-fill.
            fillEndValue = (validConnection && (currentConnectionValue == -999d)) || endingConnection.IsNullOrEmpty();
            bool varName = modelVarName.Equals("T", StringComparison.Ordinal);
            if (fillEndValue) // needs filled in from the connection value
            {
                // get current value and add D or subtract D depending on T or P. update this.endingTemperature/Pressure
                this.MainFlowsheet().TryGetChildByName(startingConnection, out var startingConnectionModel);
                var connectionValue = ((IModelBase)startingConnectionModel)?.GetFirstOrDefaultVariable(modelVarName);
                if (connectionValue == null)
                {
                    // A starting connection that is gone, or lacks the variable, supplies no end value.
                    fillEndValue = false;
                    return;
                }
                currentConnectionValue = connectionValue.Value;
                // Temperature gets 50 added; pressure has 10 subtracted and is floored at 1.
                // Examples: 300 gives 350, 100 gives 90, 8 gives 1.
                currentConnectionValue = varName ? currentConnectionValue + 50 :
                    currentConnectionValue - 10 < 1 ? 1 :
                    currentConnectionValue - 10;
            }

            // Revision rises when the value differs from previousEndValue and either a back-fill
            // happened or a named ending connection is missing. For temperature the value itself
            // is stored; for pressure only a back-filled value is stored, and -999 otherwise.
            if (((!endingConnection.IsNullOrEmpty() && !validConnection) || fillEndValue) && currentConnectionValue != previousEndValue)
            {
                previousEndValue = varName ? currentConnectionValue : fillEndValue ? currentConnectionValue : -999d;
                Revision++;
            }
        }

        /// <summary>
        /// Get mass and molar flow rates of the selected starting connection
        /// </summary>
        /// <param name="dblMassFlowRate">mass flow rate</param>
        /// <param name="dblMolarFlowRate">molar flow rate</param>
        /// <returns>true if both are read else false if one or both are missing</returns>
        public bool GetFlowRates(out double dblMassFlowRate, out double dblMolarFlowRate)
        {
            bool flowsRead = GetFlowRate(Basis.Mass, out dblMassFlowRate);
            flowsRead &= GetFlowRate(Basis.Molar, out dblMolarFlowRate);
            return flowsRead;
        }

        /// <summary>
        /// Get Massflow or molarflow rate of the selected starting connection.
        /// </summary>
        /// <param name="basis">The basis of the flow rate</param>
        /// <param name="dblFlowRate">The flow rate value</param>
        /// <returns>true if data is available else false</returns>
        public bool GetFlowRate(Basis basis, out double dblFlowRate)
        {
            // Reads W for mass or F for molar from the starting connection. It gives NaN and false
            // when the name is empty, the child is missing, or the child lacks the variable.
            bool isValidFlow = false;
            var flowVariable = basis == Basis.Mass ? "W" : "F";
            dblFlowRate = double.NaN;

            var parentFlowsheet = this.MainFlowsheet();
            if (!startingConnection.IsNullOrEmpty()
                && parentFlowsheet.TryGetChildByName(startingConnection, out var startingConnectionModel))
            {
                var variable = ((IModelBase)startingConnectionModel).GetFirstOrDefaultVariable(flowVariable);
                if (variable != null)
                {
                    dblFlowRate = variable.Value;
                    isValidFlow = true;
                }
            }
            return isValidFlow;
        }

        /// <summary>
        /// Calculate and return the delta of the end points of the total enthalpy data (i.e. H @ Endpoint 2 - H @ Endpoint 1)
        /// </summary>
        /// <param name="curveResult">the thermodiagram results that contain the composition & enthalpy.</param>
        /// <returns>H2 - H1 or the duty.</returns>
        public double GetHeatDuty(ICurveResult curveResult)
        {
            var dutyValue = double.NaN;
            // TakeWhile counts the items before the first one named Total, so the count equals
            // that item's index. With no such item the count equals PropertyItems.Count and the
            // result stays NaN.
            var numberOfEnthalpyItems = curveResult.PropertyItems.TakeWhile(
                propertyItem => propertyItem.Name != "Total").Count();

            if (numberOfEnthalpyItems > -1 && numberOfEnthalpyItems < curveResult.PropertyItems.Count)
            {
                var totalEnthalpyPoints = curveResult.PropertiesData[numberOfEnthalpyItems].Points;
                int lastPointIndex = totalEnthalpyPoints.Count - 1;
                // The duty is the last point of the total series minus its first point, e.g. 120
                // to 470 gives 350. NaN at either end gives NaN.
                if (!double.IsNaN(totalEnthalpyPoints[0]) && !double.IsNaN(totalEnthalpyPoints[lastPointIndex]))
                {
                    dutyValue = totalEnthalpyPoints[lastPointIndex] - totalEnthalpyPoints[0];
                }
            }
            return dutyValue;
        }

        protected override string GenerateSpecificationInXml()
        {
            // The spec is built only in spec mode, or in connection mode when EndingPressure
            // resolves to non-empty text; otherwise an empty string is returned. Reading
            // EndingPressure here and the other range getters below may bump Revision as a side
            // effect.
            if (configurationBasis == ConfigurationBasis.SpecifyInHeatCurve || !string.IsNullOrEmpty(EndingPressure))
            {
                var heatCurveSpec = new XElement(HeatCurveSpec);
                var input = new XElement(Input);
                heatCurveSpec.Add(input);

                // Children are added in a fixed order: composition and pure properties,
                // cardinality, point count, the pressure-mode extras, basis, the four range ends,
                // spacing, margin, phase and flow rates.
                AddCompositionAndPurePropertiesToXml(input);
                input.Add(new XElement(CardinalityXml, Cardinality));
                input.Add(new XElement(Points, NumberOfEvaluationPoints));
                // The isobar count and units are written only for pressure cardinality.
                if (Cardinality == CurveCardinality.Pressure)
                {
                    input.Add(new XElement(Curves, NumberOfIsobaricCurves));
                    input.Add(new XElement("PressureUom", PressureUom));
                    input.Add(new XElement("TemperatureUom", TemperatureUom));
                }
                input.Add(new XElement(CompBasis, CompositionBasis));
                input.Add(new XElement(StartTemperature, StartingTemperature));
                input.Add(new XElement(EndTemperature, EndingTemperature));
                input.Add(new XElement(StartPressure, StartingPressure));
                input.Add(new XElement(EndPressure, EndingPressure));
                // Enthalpy spacing is written as EqualEnthalpies; any other spacing is written as
                // EqualTemperatures.
                input.Add(new XElement(IntervalSpacingXml, IntervalSpacing == IntervalSpacingType.Enthalpy ? "EqualEnthalpies" : "EqualTemperatures"));
                input.Add(new XElement(MarginXml, MarginPercentage));

                // Maps the fluid's Phases display text to a phase element. Vapor-only and
                // liquid-only must match exactly; otherwise the first of VLE, VLLE and VLWE found
                // in the text is used. Any other text, or no Phases item, writes no phase element.
                var displayItemDictionary = FluidType.MethodDisplayItemDictionary;
                if (displayItemDictionary != null && displayItemDictionary.TryGetSimObject("Phases", out _))
                {
                    if (displayItemDictionary["Phases"].TextValue == "Vapor Only")
                    {
                        input.Add(new XElement(PhaseXml, "Vapor"));
                    }
                    else if (displayItemDictionary["Phases"].TextValue == "Liquid Only")
                    {
                        input.Add(new XElement(PhaseXml, "Liquid"));
                    }
                    else if (displayItemDictionary["Phases"].TextValue.Contains("VLE"))
                    {
                        input.Add(new XElement(PhaseXml, "VLE"));
                    }
                    else if (displayItemDictionary["Phases"].TextValue.Contains("VLLE"))
                    {
                        input.Add(new XElement(PhaseXml, "VLLE"));
                    }
                    else if (displayItemDictionary["Phases"].TextValue.Contains("VLWE"))
                    {
                        input.Add(new XElement(PhaseXml, "VLWE"));
                    }
                }

                // Flow rates are written only in connection mode when both were read; in every
                // other case both are written as NaN.
                if (configurationBasis == ConfigurationBasis.Connections && GetFlowRates(out var dblMassFlowRate, out var dblMolarFlowRate))
                {
                    input.Add(new XElement(TotalMassFlowRateXml, dblMassFlowRate));
                    input.Add(new XElement(TotalMolarFlowRateXml, dblMolarFlowRate));
                }
                else
                {
                    input.Add(new XElement(TotalMassFlowRateXml, double.NaN));
                    input.Add(new XElement(TotalMolarFlowRateXml, double.NaN));
                }

                AddReportOptionsToXml(heatCurveSpec);

                return heatCurveSpec.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Skipped when the options equal Specifications alone. Otherwise one element is added,
        /// with an empty Phase or Transport child for each flag that is set, and possibly with no
        /// children at all.
        /// </summary>
        private void AddReportOptionsToXml(XElement xmlSpecElement)
        {
            if (ReportOption != ReportOptions.Specifications)
            {
                var reportOptionsElement = new XElement(ReportOptionsXml);
                
                if (ReportOption.HasFlag(ReportOptions.Phase))
                {
                    reportOptionsElement.Add(new XElement(PhaseXml));
                }
                if (ReportOption.HasFlag(ReportOptions.Transport))
                {
                    reportOptionsElement.Add(new XElement("Transport"));
                }

                xmlSpecElement.Add(reportOptionsElement);
            }
        }

        /// <summary>
        /// Writes space-separated composition, MW, PC and TC lists. The configuration-mode
        /// CompositionVariable takes precedence over fluidComposition. Each property list is cut to
        /// the component count of the chosen source, and a null array writes an empty element.
        /// Example: amounts 0.3 and 0.7 with Mw 18 and 44 write Composition as "0.3 0.7" and MW as
        /// "18 44".
        /// </summary>
        private void AddCompositionAndPurePropertiesToXml(XElement xmlInput)
        {
            string composition = " ";
            var mw = string.Empty;
            var pc = string.Empty;
            var tc = string.Empty;

            if (CompositionVariable != null)
            {
                composition = string.Join(" ", CompositionVariable.VariableDataList.Select(a => a.Value));

                if (Mw != null)
                {
                    mw = string.Join(" ", Mw.Take(CompositionVariable.VariableDataList.Count));
                }

                if (Pc != null)
                {
                    pc = string.Join(" ", Pc.Take(CompositionVariable.VariableDataList.Count));
                }

                if (Tc != null)
                {
                    tc = string.Join(" ", Tc.Take(CompositionVariable.VariableDataList.Count));
                }
            }
            else
            {
                // Amounts are written in the current CompositionBasis and in dictionary order,
                // which must match the order of Mw, Pc and Tc.
                composition = string.Join(" ", FluidComponentDictionary.Values.Select(a => a.Item1));
                if (Mw != null)
                {
                    mw = string.Join(" ", Mw.Take(FluidComponentDictionary.Count));
                }

                if (Pc != null)
                {
                    pc = string.Join(" ", Pc.Take(FluidComponentDictionary.Count));
                }

                if (Tc != null)
                {
                    tc = string.Join(" ", Tc.Take(FluidComponentDictionary.Count));
                }
            }
            xmlInput.Add(new XElement(CompositionXml, composition));
            xmlInput.Add(new XElement("MW", mw));
            xmlInput.Add(new XElement("PC", pc));
            xmlInput.Add(new XElement("TC", tc));
        }

        /// <summary>
        /// Returns empty text when the count fits, and a message with the expected and actual
        /// counts when it does not. A single result is accepted without further checks.
        /// </summary>
        protected override string GetErrorMessageAfterUpdatingCurveResults()
        {
            if (CurveResults.Count == 1)
            {
                return string.Empty;
            }

            // Two results per curve, one per basis (molar and mass), as the solution engine gives them:
            // pressure mode expects two per isobar. Example: 5 curves give 10 results.
            bool error = Cardinality.Equals(CurveCardinality.Temperature) ? CurveResults.Count != 2 : CurveResults.Count != NumberOfIsobaricCurves * 2;
            if (error)
            {
                var number1 = Cardinality.Equals(CurveCardinality.Temperature) ? 2 : NumberOfIsobaricCurves * 2;
                var number2 = CurveResults.Count;
                var message = $"Number of curves expected from Heat curve calculations is {number1}, however, the number of results curves returned is {number2}";
                return message;
            }
            return string.Empty;
        }

        public override GeneratePlotConfiguration[] GetPlotGeneratorConfiguration()
        {
            // Pressure cardinality yields one T-H plot per isobar that is not marked SkipFromPlot.
            // Other cardinalities return the two fixed plots, T-H and P-H.
            if (Cardinality == CurveCardinality.Pressure)
            {
                var generateConfigList = new List<GeneratePlotConfiguration>();
                // Units are taken from the first property of the first result and applied to every
                // isobar, so all results must share that property's type.
                var pressureUnits = GetDisplayUnits(CurveResults[0].PropertyItems[0].Attributes[VarType]);
                var pressureUnitsInternal = GetInternalUnits(CurveResults[0].PropertyItems[0].Attributes[VarType]);
                foreach (var curveResult in CurveResults)
                {
                    if (curveResult.Metadata != null && curveResult.Metadata.ContainsKey("SkipFromPlot")) { continue; }
                    var pressureValue = curveResult.PropertyItems[0].Attributes["Isobaric"];
                    var dblValue = System.Convert.ToDouble(pressureValue, CultureInfo.InvariantCulture);
                    // The title shows the isobar in display units, rounded to 4 places. The X and
                    // Y property names keep the raw Isobaric text so they match the names of the
                    // result series.
                    dblValue = Math.Round(Convert(pressureUnits, pressureUnitsInternal, dblValue, curveResult.PropertyItems[0].Attributes[VarType]), 4);
                    generateConfigList.Add(new GeneratePlotConfiguration()
                    {
                        // T-H@1800 (psi)
                        PlotTitle = "T-H@" + dblValue.ToString() + " (" + pressureUnits + ")",
                        XAxisTitle = "Enthalpy",
                        XProperty = "Enthalpy" + pressureValue,
                        YAxisTitle = "Temperature",
                        YProperty = "Temperature" + pressureValue
                    });
                }
                return generateConfigList.ToArray();
            }
            return new[]
            {
                new GeneratePlotConfiguration()
                {
                    PlotTitle = "T-H",
                    XAxisTitle = "Enthalpy",
                    XProperty = "Enthalpy",
                    YAxisTitle = "Temperature",
                    YProperty = "Temperature"
                },
                new GeneratePlotConfiguration()
                {
                    PlotTitle= "P-H",
                    XAxisTitle= "Enthalpy",
                    XProperty= "Enthalpy",
                    YAxisTitle= "Pressure",
                    YProperty= "Pressure"
                }
            };
        }

        /// <summary>
        /// Property lists for each dat-file group. The total list is written as is, the common list
        /// once per phase with a Vapor or Liquid prefix, and the liquid list after the common
        /// liquid properties.
        /// </summary>
        private static readonly string[] TotalPropertiesInHtriDatFile = { "Temperature",
           "Enthalpy", "Vapor Weight Fraction"};

        private static readonly string[] CommonPhasePropertiesInHtriDatFile = { "Density",
                                                                                "Viscosity",
                                                                                "Conductivity",
                                                                                "Specific Heat",
                                                                                "Enthalpy"
        };

        private static readonly string[] LiquidPhaseSpecificPropertiesInHtriDatFile = { "Surface Tension",
                                                                                        "CriticalPressure (Kay's rule)",
                                                                                        "CriticalTemperature (Kay's rule)",
                        "Latent Heat" };
        /// <summary>
        /// Fallback unit types for phase properties missing from a result. They are looked up by
        /// the name without its phase prefix, so the column header still shows a unit.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, string> MapPhaseHtriPropertiesToVarType =
             new Dictionary<string, string>{
                { "Density", "Mass_Density" },
                { "Viscosity", "Viscosity" },
                { "Conductivity", "Thermal_Conductivity" },
                { "Specific Heat", "Mass_Heat_Capacity" },
                { "Enthalpy", "Mass_Enthalpy" },
                { "Surface Tension", "Surface_Tension" },
                { "CriticalPressure (Kay's rule)", "Pressure" },
                { "CriticalTemperature (Kay's rule)", "Temperature" },
                { "Latent Heat", "Mass_Enthalpy" }};

        /// <summary>
        /// Keywords are used by position: the first heads the data block, the second starts each
        /// pressure group, the third the vapor section and the fourth the liquid section.
        /// FluidReportType selects the cold or hot set.
        /// </summary>
        private static readonly string[] ColdKeys = { "CFLU", "COLQ", "CPVA", "CPLI" };

        private static readonly string[] HotKeys = { "HFLU", "HOTQ", "HPVA", "HPLI" };

        /// <summary>
        /// Each column has 30 slots: longer series are cut to 30, and shorter ones are padded with
        /// a count such as 10*.
        /// </summary>
        private const int MaxHtriDataSizeInOneColumn = 30;
        private const string TemperatureUomHtri = "C";
        private const string ViscosityUomHtri = "mPa-s";
        private const string SurfaceTensionUomHtri = "mN/m";
        /// <summary>
        /// Static, so it is shared by all heat curves; GenerateDatFormat assigns it before each
        /// use.
        /// </summary>
        private static string[] keyword;
        private const int NumberofDefaultCharsInSingleLineHtriHeader = 70;
        private const char FillCharHtri = '*';
        private const int NumberOfFillCharsBeginOrEndHtriHeader = 3;
        private static readonly string StrLineAffix = new string(FillCharHtri, NumberOfFillCharsBeginOrEndHtriHeader);
        /// <summary>
        /// Header line width for this instance. PrintHeaderSectionForHtriDataFile recomputes it on
        /// each export, and AppendLineForHeaderSectionOfHtri reads it.
        /// </summary>
        private int numberOfCharsInSingleLineHtriHeader = NumberofDefaultCharsInSingleLineHtriHeader;

        /// <summary>
        /// Writes the header and a block heading, then one numbered pressure group per result not
        /// marked SkipFromDat, each with total, vapor and liquid sections.
        /// </summary>
        public Stream GenerateDatFormat()
        {
            var stream = new MemoryStream();

            var curveResults = Results;
            // exists with empty stream if there is no entry in results
            if (curveResults.Count == 0 || curveResults[0] == null)
            {
                // No results, or a null first result, give an empty stream at position 0.
                return stream;
            }

            // The writer is flushed but not disposed, since disposing a StreamWriter would close
            // the MemoryStream handed back to the caller.
            var sw = new StreamWriter(stream);

            PrintHeaderSectionForHtriDataFile(sw);

            keyword = fluidReportType == FluidReportType.Cold ? ColdKeys : HotKeys;
            sw.WriteLine("CONT,,1,1");
            sw.Write("{0}, '            ', , , , , ", keyword[0]);
            sw.WriteLine(MaxHtriDataSizeInOneColumn.ToString(CultureInfo.InvariantCulture));
            // Group numbers start at 1 and count only written results, so skipped results leave no
            // gaps.
            int perpressGroup = 1;

            var mapOfHtriDatPropertyToIndices = new Dictionary<string, int>();

            foreach (var curveResult in curveResults)
            {
                if (curveResult.Metadata != null && curveResult.Metadata.ContainsKey("SkipFromDat")) { continue; }
                // The property-to-index map is built from the first written result and reused for
                // the rest, so later results must list their properties at the same positions.
                if (perpressGroup == 1)
                {
                    CreateMapOfHtriDatPropertyToIndices(curveResult, mapOfHtriDatPropertyToIndices);
                }

                // Temperature cardinality labels every group with StartingPressure; pressure
                // cardinality uses the result's Isobaric attribute.
                var pressureValue = this.Cardinality == CurveCardinality.Temperature ? this.StartingPressure : curveResult.PropertyItems[0].Attributes["Isobaric"];
                sw.WriteLine("{0},  {1},  {2},  ", keyword[1], perpressGroup, pressureValue);

                PrintGroupWisePropertiesInHtriDatFile("Total", TotalPropertiesInHtriDatFile, mapOfHtriDatPropertyToIndices, curveResult, sw);

                sw.WriteLine("{0},  {1}", keyword[2], perpressGroup);

                PrintGroupWisePropertiesInHtriDatFile("Vapor", CommonPhasePropertiesInHtriDatFile, mapOfHtriDatPropertyToIndices, curveResult, sw);

                sw.WriteLine(" * LewisVap[  ]");

                sw.WriteLine("{0},  {1}", keyword[3], perpressGroup);

                PrintGroupWisePropertiesInHtriDatFile("Liquid", CommonPhasePropertiesInHtriDatFile, mapOfHtriDatPropertyToIndices, curveResult, sw);
                PrintGroupWisePropertiesInHtriDatFile("Liquid", LiquidPhaseSpecificPropertiesInHtriDatFile, mapOfHtriDatPropertyToIndices, curveResult, sw);

                perpressGroup++;
            }

            sw.Flush();
            // Rewound so the caller reads from the beginning.
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }

        private void PrintHeaderSectionForHtriDataFile(StreamWriter sw)
        {
            // Each padded word takes the three-star affix plus two spaces, i.e. 5 characters.
            var padLrEachWord = StrLineAffix.Length + 2;

            var defaultChars = DefaultNumberOfEvaluationPoints; //20
            int size1 = string.IsNullOrEmpty(FluidTypeStr) ? 0 : FluidTypeStr.Length;
            // The width is the largest of 70, twice the fluid name length plus 5, and twice the
            // sum of both connection name lengths, the report label length and 20. Example: a
            // 40-character fluid name gives 2 × 45 = 90.
            numberOfCharsInSingleLineHtriHeader = Math.Max(NumberofDefaultCharsInSingleLineHtriHeader, 2 * (size1 + padLrEachWord));
            int size2 = string.IsNullOrEmpty(StartingConnectionName) ? 0 : StartingConnectionName.Length;
            int size3 = string.IsNullOrEmpty(EndingConnectionName) ? 0 : EndingConnectionName.Length;
            string data2 = " " + this.fluidReportType.ToString() + "-side";
            int size4 = data2.Length;
            // Example: connections S1 and S2 with the label " Cold-side" (10 characters) give 2 ×
            // 34 = 68, so a width of 70 stands.
            numberOfCharsInSingleLineHtriHeader = Math.Max(numberOfCharsInSingleLineHtriHeader, 2 * (size2 + size3 + size4 + defaultChars));

            string emptyLine = new string(FillCharHtri, numberOfCharsInSingleLineHtriHeader);
            sw.WriteLine(emptyLine);

            AppendLineForHeaderSectionOfHtri("MELNOVO", sw);
            AppendLineForHeaderSectionOfHtri("HTRI Input File Generated by", sw);
            AppendLineForHeaderSectionOfHtri("MELNOVO Process Simulation", sw);
            AppendLineForHeaderSectionOfHtri("Version :", sw, VersionUtilities.ProductVersion);
            AppendLineForHeaderSectionOfHtri(string.Empty, sw);

            // Passing empty text as data2 makes this line a centred label with no value.
            AppendLineForHeaderSectionOfHtri("for fluid type :", sw, size1 > 0 ? FluidTypeStr : string.Empty);

            // Connection mode names both connections; spec mode prints only the report side.
            if (this.ConfigurationBasis == ConfigurationBasis.Connections)
            {
                AppendLineForHeaderSectionOfHtri("for stream :", sw, "Start - " + StartingConnectionName + " End - " + EndingConnectionName + data2);
            }
            else
            {
                AppendLineForHeaderSectionOfHtri(string.Empty, sw, data2);
            }

            sw.WriteLine(emptyLine);
        }

        /// <summary>
        /// With data2, data1 is right-aligned in the left half and " " + data2 is left-aligned in
        /// the right half. Each half is width/2 − 3 wide and sits between three-star affixes: for
        /// width 70, 3 + 32 + 32 + 3 = 70. Text longer than its field widens that line.
        /// </summary>
        private void AppendLineForHeaderSectionOfHtri(string data1, StreamWriter sw, string data2 = null)
        {
            if (!string.IsNullOrEmpty(data2))
            {
                string dataFormatLeft = StrLineAffix + "{0," + ((numberOfCharsInSingleLineHtriHeader / 2) - NumberOfFillCharsBeginOrEndHtriHeader).ToString() + "}";
                string dataFormatRight = "{0," + (-((numberOfCharsInSingleLineHtriHeader / 2) - NumberOfFillCharsBeginOrEndHtriHeader)).ToString() + "}" + StrLineAffix;

                sw.Write(dataFormatLeft, data1);
                sw.Write(dataFormatRight, " " + data2);

                sw.WriteLine();
            }
            else
            {
                // Without data2, data1 is centred in the width minus the six affix characters.
                sw.Write(StrLineAffix + "{0}" + StrLineAffix, CenterString(data1, numberOfCharsInSingleLineHtriHeader - 6));
                sw.WriteLine();
            }
        }

        /// <summary>
        /// Pads on the left to half the spare room plus the string length, then on the right to the
        /// total. Example: "abc" in 10 gives 3 spaces, abc, then 4 spaces, so odd spare space goes
        /// to the right. A longer string comes back unchanged.
        /// </summary>
        private static string CenterString(string stringToCenter, int totalLength)
        {
            return stringToCenter.PadLeft(((totalLength - stringToCenter.Length) / 2) + stringToCenter.Length).PadRight(totalLength);
        }

        private void PrintGroupWisePropertiesInHtriDatFile(string phase, string[] propertiesInGroup, IDictionary<string, int> mapOfHtriDatPropertyToIndices, ICurveResult curveResult, StreamWriter sw)
        {
            IEnumerable<string> tempPropertiesToWrite = propertiesInGroup;
            if ("Total" != phase)
            {
                // Prefixes each name with its phase, except for Total, so the names match the keys
                // built by CreateMapOfHtriDatPropertyToIndices.
                tempPropertiesToWrite = tempPropertiesToWrite.Select(a => phase + " " + a);
            }

            foreach (var property in tempPropertiesToWrite)
            {
                // A missing key passes index 0 with isPropertyAvailable false;
                // PrintPropertyInHtriDatFile then prints only the header and a full padding entry.
                var isPropertyAvailable = mapOfHtriDatPropertyToIndices.TryGetValue(property, out var index);
                PrintPropertyInHtriDatFile(curveResult, index, property, sw, isPropertyAvailable);
            }
        }

        /// <summary>
        /// Grouped items are keyed as "Vapor name" or "Liquid name" according to their group
        /// attribute, and items in any other group are left out. Ungrouped items keep their bare
        /// name. Dictionary.Add throws on a repeated key, so each key must be unique within one
        /// result.
        /// </summary>
        private static void CreateMapOfHtriDatPropertyToIndices(ICurveResult curveResults, IDictionary<string, int> mapOfHtriDatPropertyToIndices)
        {
            for (int index = 0; index < curveResults.PropertyItems.Count; index++)
            {
                string propertyName = curveResults.PropertyItems[index].Name;
                if (curveResults.PropertyItems[index].Attributes.ContainsKey(GroupAttribute))
                {
                    switch (curveResults.PropertyItems[index].Attributes[GroupAttribute])
                    {
                        case "Vapor Properties":
                            mapOfHtriDatPropertyToIndices.Add("Vapor " + propertyName, index);
                            break;
                        case "Liquid Properties":
                            mapOfHtriDatPropertyToIndices.Add("Liquid " + propertyName, index);
                            break;
                    }
                }
                else
                {
                    mapOfHtriDatPropertyToIndices.Add(propertyName, index);
                }
            }
        }

        private void PrintPropertyInHtriDatFile(ICurveResult curveResult, int index, string propertyName, StreamWriter sw, bool isPropertyAvailable)
        {
            var propertyItem = curveResult.PropertyItems[index];

            string typeOfUom, uomOfPropertyName;
            // The unit type comes from the item when the property is available; otherwise it comes
            // from the fallback map, using the text after the first space. Example: "Liquid
            // Surface Tension" looks up "Surface Tension" and gives Surface_Tension. A name
            // without a space is looked up whole.
            typeOfUom = isPropertyAvailable ?
                        propertyItem.Attributes[VarType] :
                        MapPhaseHtriPropertiesToVarType.TryGetValue(propertyName.Substring(propertyName.IndexOf(' ') + 1), out uomOfPropertyName) ?
                        uomOfPropertyName : string.Empty;

            // Get HTRI UOM conversion data
            GetHtriUomConversionData(typeOfUom, out var uomConversionRequired, out var uomHtri, out var customUomConversion);

            // Since Showing data in htri.dat file must be as per htri's definition for that property, 
            // change the UOM of corresponding variable to the respective htri's UOM.
            string uomHtriDatFile = uomConversionRequired ? uomHtri : GetInternalUnits(typeOfUom);

            // The column header shows the dat unit when a conversion applies and the internal unit
            // otherwise.
            sw.WriteLine(" * " + propertyName + "[ " + uomHtriDatFile + " ]");
            if (isPropertyAvailable)
            {
                int lineCount = 1;
                foreach (var curveVal in curveResult.PropertiesData[index].Points.Take(MaxHtriDataSizeInOneColumn))
                {
                    double tempCurveVal = curveVal;
                    // Only non-NaN values of types that need conversion are changed. Surface
                    // tension uses the fixed factor of 1000, e.g. 0.072 becomes 72. Other types go
                    // through Convert with the dat unit and the internal unit of the item.
                    if (!(double.IsNaN(tempCurveVal)) &
                        uomConversionRequired)
                    {
                        // HTRI has different UOM definition for surface tension so below case need special handling
                        tempCurveVal = customUomConversion ?
                            (1000 * tempCurveVal) : Convert(uomHtri, GetInternalUnits(propertyItem.Attributes[VarType]), tempCurveVal, curveResult.PropertyItems[index].Attributes[VarType]);
                    }

                    // Values are written 14 characters wide with four decimals, five per line, and
                    // NaN is written as "1*,".
                    sw.Write("{0,14}", double.IsNaN(tempCurveVal) ? "1*," : tempCurveVal.ToString("0.0000", CultureInfo.InvariantCulture) + ",");

                    if (lineCount % 5 == 0)
                    {
                        sw.WriteLine();
                    }
                    lineCount++;
                }

                // Example: 20 points fill four full lines, then "10*" pads the column to 30.
                if (MaxHtriDataSizeInOneColumn - curveResult.PropertiesData[index].Points.Count > 0)
                {
                    string missingRows = (MaxHtriDataSizeInOneColumn - curveResult.PropertiesData[index].Points.Count).ToString(CultureInfo.InvariantCulture) + "*";
                    sw.Write("{0,14}", missingRows);
                }
                sw.WriteLine();
            }
            else
            {
                // A missing property writes a single "30*" entry under its header.
                sw.WriteLine("{0,14}", MaxHtriDataSizeInOneColumn.ToString() + "*");
            }
        }

        /// <summary>
        /// Gets the conversion data for converting property to HTRI values
        /// </summary>
        private static void GetHtriUomConversionData(string property, out bool uomConversionRequired, out string uomHtri, out bool customUomConversion)
        {
            uomConversionRequired = false;
            customUomConversion = false;
            uomHtri = string.Empty;
            switch (property)
            {
                case "Temperature":
                    {
                        uomConversionRequired = true;
                        uomHtri = TemperatureUomHtri;
                        break;
                    }
                case "Viscosity":
                    {
                        uomConversionRequired = true;
                        uomHtri = ViscosityUomHtri;
                        break;
                    }
                case "Surface_Tension":
                    {
                        uomConversionRequired = true;
                        // mN/m = (1/1000kg/s^2)  => (1/1000) kg/s^2
                        // kg/s^2 = N/m = kg/m.s^2
                        // Since mN/m = (1/1000) kg/s^2, 
                        // fpr given no. in N/m, no. in mN.m = 1000 * no. in N/m
                        // so, on every calc, the value shall be multipled by 1000
                        customUomConversion = true;
                        uomHtri = SurfaceTensionUomHtri;
                        break;
                    }
            }
        }
        #endregion

        public override IEnumerable<SinglePointDefinition> SinglePointsDefinitions => GetSinglePointsDefinitions();

        /// <summary>
        /// Returns a new array of the dew and bubble point styles on each call.
        /// </summary>
        private static IEnumerable<SinglePointDefinition> GetSinglePointsDefinitions()
        {
            return new[]
            {
                new SinglePointDefinition()
                {
                    Name = "Dew Point",
                    Color = "#BE1441",
                    Marker = "Hexagon"
                },
                new SinglePointDefinition()
                {
                    Name = "Bubble Point",
                    Color = "#32B4CD",
                    Marker = "Triangle"
                }
            };
        }

        /// <inheritdoc />
        public override void UpdateConnections()
        {
            // Runs only in connection mode with a starting name. Like
            // UpdateFluidDataForConnectionModel, it looks for the first fluid-type parameter with
            // a name on a model that also has T and P, and then also copies the composition.
            if (ConfigurationBasis == ConfigurationBasis.Connections && !string.IsNullOrEmpty(StartingConnectionName))
            {
                bool isValidConnection = this.MainFlowsheet().TryGetChildByName(startingConnection, out var upstreamConnection);
                var startingConnectionModelHasData = true;
                if (isValidConnection)
                {
                    //Means something upstream, it we found nothing...then we will clear our internal data (fluidComposition array).
                    startingConnectionModelHasData = false;
                    var modelBase = (IModelBase)upstreamConnection;
                    foreach (var parameter in modelBase.GetParameters())
                    {
                        if (parameter.LmParameterDataType == LmParameterDataType.LmFluidType
                            && !string.IsNullOrEmpty(parameter.InstanceValue as string))
                        {
                            var temperature = modelBase.GetFirstOrDefaultVariable("T");
                            var pressure = modelBase.GetFirstOrDefaultVariable("P");

                            if (temperature is null || pressure is null)
                            {
                                break;
                            }

                            UpdateCompositionFromConnection((string)parameter.InstanceValue, modelBase);
                            startingConnectionModelHasData = true;
                            break;
                        }
                    }
                    // The upstream Revision is cached whenever the child is found, even when it
                    // has no usable data.
                    cachedRevisionOfConnection = upstreamConnection.Revision;
                }

                if(!isValidConnection || !startingConnectionModelHasData)
                {
                    // The fluid is cleared, and Revision bumped, only if a fluid type was set, so
                    // repeated calls on a missing connection do not keep raising Revision.
                    if (!string.IsNullOrEmpty(FluidTypeProvider.InstanceValue))
                    {
                        FluidTypeProvider.InstanceValue = string.Empty;
                        this.fluidComposition.Clear();
                        Revision++;
                    }                        
                }
            }
        }

        /// <summary>
        /// The component count is read from the newly assigned fluid type, so the assignment must
        /// come first. Nothing is copied when the fluid has no components.
        /// </summary>
        private void UpdateCompositionFromConnection(string fluidTypeParam, IModelBase startingConnectionModel)
        {
            FluidTypeProvider.InstanceValue = fluidTypeParam;

            // just FYI...the start model can be either a 1-port or a connection model since connections (stream cut/connect/propagation models derive from 1-port.
            var fluidTypeSize = FluidType.FluidComponentDictionary.Count;
            if (fluidTypeSize > 0 && startingConnectionModel != null)
            {
                IVariableInstance connectionZ;
                if (startingConnectionModel is IPortConnector)
                {
                    // A port connector carries z itself; other models supply it through their
                    // first inbound port.
                    connectionZ = startingConnectionModel.GetFirstOrDefaultVariable("z");
                }
                else
                {
                    connectionZ = ((IModelBase)startingConnectionModel.GetPorts().OfType<IPortInstance>().FirstOrDefault(x => x.Direction == DirectionType.In))?.GetFirstOrDefaultVariable("z");
                }

                // Without an inbound port or a z variable there is no composition to copy.
                if (connectionZ != null)
                {
                    copyCompositionFromStartingConnectionModel(fluidTypeSize, connectionZ);
                }
            }
        }

        /// <summary>
        /// This method copies the fluid composition from the upstream connection model and uses it as its composition.
        /// </summary>
        /// <param name="fluidTypeSize">number of components (not sure why needed...could be used for consistency check)</param>
        /// <param name="connectionZ">actual composition of the fluid being piped to this heat curve model.</param>
        private void copyCompositionFromStartingConnectionModel(int fluidTypeSize, IVariableInstance connectionZ)
        {
            // connectionCompositionUpdate is true only when an earlier array existed and differs
            // from the new one, so the first copy leaves it false. Example: [0.5, 0.5] followed by
            // [0.4, 0.6] sets it true.
            connectionCompositionUpdate = false;
            var connectionCompositionArray = new double[fluidTypeSize];
            for (int index = 0; index < fluidTypeSize; index++)
            {
                // Only the first fluidTypeSize elements of z are read, one per component.
                var variableData = connectionZ.GetArrayElement(index);
                connectionCompositionArray[index] = variableData.Value;
            }

            if (connectionCompositions != null && !connectionCompositions.SequenceEqual(connectionCompositionArray))
            {
                connectionCompositionUpdate = true;
            }
            connectionCompositions = connectionCompositionArray;
        }
    }
}
