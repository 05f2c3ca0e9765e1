/*
 * Describes a phase envelope thermo diagram that gathers a fluid's components, composition,
 * molecular weights and operating temperature and pressure, then writes them into an XML
 * specification for a pressure–temperature plot with dew and bubble curves. The fluid comes from
 * one of two places, chosen by ConfigurationBasis: a fluid type picked directly (Standalone) or a
 * named stream on the main flowsheet (Connection). The ConfigurationBasis, StreamConnectionName
 * and FluidTypeStr setters, and UpdateConnections, pull fluid data for these cases, and changes
 * bump Revision. IsFluidValid must pass before generation; it requires an EOS method, a
 * compositional VLE fluid and a positive total composition, and it logs errors and polar-component
 * warnings to the simulation's thermo diagram log.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Resources;
    using NewCode;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Shared.Plot2D;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams.Plot2D;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimSci.SimCentral.Interfaces;
    using SolutionEngine;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Linq;
    using SolutionEngine.SolutionEngine;
    using StringResources = SimCentral.Server.SimulationBuilding.Resources.StringResources;
    using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;

    /// <summary>
    /// A thermo diagram.
    /// </summary>
    [DataContract]
    public class PhaseEnvelope : InternalPlot2DThermoDiagramBase, IPhaseEnvelope
    {
        /// <summary>
        /// Default CompositionBasis.
        /// </summary>
        public const Basis DefaultBasis = Basis.Moles;

        /// <summary>
        /// Default ComputationBasis.
        /// </summary>
        public const ConfigurationBasis DefaultConfiguration = ConfigurationBasis.Standalone;

        /// <summary>
        /// Log name for Thermo Diagrams.
        /// </summary>
        public const string ThermoDiagramLogName = "Thermo Diagrams";

        /// <summary>
        /// Name of the root element and the name of its single Input child in the XML built by
        /// GenerateSpecificationInXml.
        /// </summary>
        private const string PhaseEnvelopeSpec = "PhaseEnvSpec";
        private const string Input = "Input";
        private const string LogName = "Thermo Diagrams";

        private ReportOptions reportOptions;
        /// <summary>
        /// Stays null until a non-empty stream name is assigned; the StreamConnectionName getter
        /// maps null to an empty string.
        /// </summary>
        private string streamConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="PhaseEnvelope"/> class.
        /// </summary>
        /// <param name="owner">Owner of this PhaseEnvelope. Should be of type Flowsheet.</param>
        /// <param name="name">Name of this PhaseEnvelope.</param>
        public PhaseEnvelope(ISimObject owner, string name)
            : base(owner, name, ItemTypes.PhaseEnvelope)
        {
            // The basis fields are set directly rather than through their setters, so construction
            // does no composition conversion and bumps no revision. The UomSlateChanged
            // subscription made here must be removed in PreDelete, or the simulation keeps a
            // reference to this object.
            this.FluidTypeProvider = new FluidTypeProvider(this);
            this.compositionBasis = Basis.Moles;
            this.configurationBasis = ConfigurationBasis.Standalone;
            this.UpdateCompositionUom();
            ((ISimulation)this.TopObject).UomSlateChanged += this.UomSlateChanged;
            this.legend = StringResources.LegendUpperLeft;
            this.ReportOption = ReportOptions.SimpleReport;
        }

        /// <inheritdoc/>
        public override IThermoDiagram ThermoDiagram { get; } = new PhaseEnvelopeThermoDiagram();
        /// <inheritdoc/>
        public IVariableInstance CompositionVariable { get; set; }

        /// <inheritdoc/>
        public IFluidTypeProvider FluidTypeProvider { get; set; }

        /// <inheritdoc/>
        public string CompositionUom { get; set; }

        /// <inheritdoc/>
        public string FluidTypeStr
        {
            get => this.FluidTypeProvider.InstanceValue;

            set
            {
                // The order matters: the provider value must change first so that FluidType
                // resolves to the new fluid, then molecular weights load into Mw, and then the
                // composition is rebuilt from that fluid's components.
                this.FluidTypeProvider.InstanceValue = value;
                this.GetPureComponentProperties();
                this.ResetFluidComponentsFromFluidType();

                // Only in Standalone does the fluid type's own Temperature and Pressure become the
                // operating point; in Connection the stream's T and P are applied by the caller
                // afterwards.
                if (this.FluidType != null && this.configurationBasis == ConfigurationBasis.Standalone)
                {
                    this.OperatingTemperature = (double)this.FluidType.GetParameterValue("Temperature").Value;
                    this.OperatingPressure = (double)this.FluidType.GetParameterValue("Pressure").Value;
                }
                this.Revision += 1;
            }
        }

        /// <inheritdoc/>
        protected override double[] GetPureComponentProperties()
        {
            // Does nothing unless there is a fluid type with a thermo type and at least one
            // component, so Mw keeps its previous value for an empty or missing fluid.
            var fluidType = this.FluidType;
            if (fluidType != null && fluidType.ThermoType != null && fluidType.FluidComponentDictionary.Count > 0)
            {
                IExternalEquationSetType topSection;
                _ = ExternalFluidProperties.CreateExternalFluid(this.FluidType, out topSection);
                if (topSection != null)
                {
                    // The external equation set is disposed once the "MW" values are copied out,
                    // one value per fluid type component, in that dictionary's order.
                    using (topSection)
                    {
                        var varValue = new double[this.FluidType.FluidComponentDictionary.Count];
                        topSection.GetPropertyValues("MW", varValue);
                        this.Mw = varValue;
                    }
                }
            }

            // Always returns null; the molecular weights are delivered through the Mw side effect,
            // and the caller in FluidTypeStr ignores the return value.
            return null;
        }

        /// <inheritdoc/>
        public override IFluidType FluidType => this.FluidTypeProvider.FluidType;

        /// <inheritdoc/>
        public override IReadOnlyDictionary<string, (double Value, bool FixedValue)> FluidComponentDictionary => this.fluidComposition;

        /// <inheritdoc/>
        public IReadOnlyList<KeyValuePair<string, (double Value, bool FixedValue)>> FluidComponentDictionaryAsArray => this.fluidComposition.ToArray();

        /// <inheritdoc/>
        public void UpdateFluidComposition(IReadOnlyDictionary<string, double> updates)
        {
            // In Connection the composition comes from the stream, so updates are ignored entirely
            // and Revision does not change.
            if (this.ConfigurationBasis == ConfigurationBasis.Standalone)
            {
                foreach (var update in updates)
                {
                    if (this.fluidComposition.ContainsKey(update.Key))
                    {
                        // Each matched component is marked fixed, meaning the user set it.
                        this.fluidComposition[update.Key] = (update.Value, true);
                    }
                    else
                    {
                        // Unknown component names are logged and skipped rather than added, so the
                        // set of components stays the fluid type's set.
                        LogUtilities.LogInfo("Could not find {0} component in {1} phase envelope fluid.", update.Key, this.Name);
                    }
                }

                // Revision is bumped once per call, even when no key matched.
                this.Revision++;
            }
        }

        /// <inheritdoc/>
        public override Basis CompositionBasis
        {
            get => this.compositionBasis;

            set
            {
                if (this.compositionBasis != value)
                {
                    this.compositionBasis = value;
                    // Display units follow the basis, and the same mapping is used in
                    // UpdateCompositionUom.
                    this.CompositionUom = this.GetDisplayUnits(this.CompositionBasis == Basis.Mass ? "Mass" : "Moles");

                    // Each amount is converted by molecular weight without normalising. For
                    // example, 0.5 of a component with Mw 16 becomes 8 when switching to Mass, and
                    // 8 becomes 0.5 again when switching back to Moles. If Mw is null, the numbers
                    // are kept as they are and only the basis and units change.
                    if (this.Mw != null)
                    {
                        var newCompositionDictionary = new Dictionary<string, (double Value, bool FixedValue)>();
                        var i = 0;
                        // Mw[i] is paired with the i-th dictionary entry by enumeration order, so
                        // fluidComposition must list components in the same order as the fluid
                        // type used to load Mw.
                        foreach (var component in this.fluidComposition)
                        {
                            newCompositionDictionary.Add(component.Key, this.compositionBasis == Basis.Mass
                                                                        ? (component.Value.composition * this.Mw[i++], component.Value.MolarFracBasis)
                                                                        : (component.Value.composition / this.Mw[i++], component.Value.MolarFracBasis));
                        }

                        this.fluidComposition = newCompositionDictionary;
                    }

                    this.Revision++;
                }
            }
        }

        /// <inheritdoc/>
        public string StreamConnectionName
        {
            // Returns an empty string instead of null so callers can use string methods, such as
            // Equals in UpdateOnConnectorRename, without a null check.
            get => this.streamConnection == null ? string.Empty : this.streamConnection;

            set
            {
                // A null or empty name neither clears the stored connection nor reloads data, but
                // Revision is still bumped. A non-empty name reloads the fluid from that stream,
                // whatever the current basis.
                if (!value.IsNullOrEmpty())
                {
                    this.streamConnection = value;
                    this.UpdateFluidDataForConnectionModel();
                }

                this.Revision += 1;
            }
        }

        /// <inheritdoc/>
        public ConfigurationBasis ConfigurationBasis
        {
            get => this.configurationBasis;

            set
            {
                // Switching to Connection first marks every component not fixed, then loads the
                // stream's fluid. Because configurationBasis is assigned only afterwards, the
                // FluidTypeStr setter reached from here still sees the old basis. In Standalone it
                // therefore copies the fluid type's temperature and pressure, which the stream's T
                // and P then overwrite when present.
                if (value == ConfigurationBasis.Connection)
                {
                    this.UpdateFluidComposition(false);
                    this.UpdateFluidDataForConnectionModel();
                }
                else if (this.configurationBasis == ConfigurationBasis.Connection && this.connectionCompositions != null)
                {
                    // Leaving Connection after stream compositions were captured marks every
                    // component fixed again, so the inherited values count as user-set in
                    // Standalone.
                    this.UpdateFluidComposition(true);
                }

                this.configurationBasis = value;
                this.Revision++;
            }
        }

        /// <summary>
        /// Rebuilds the dictionary with the same keys and amounts, changing only the fixed flag to
        /// status; a new dictionary is built because entries cannot be replaced while enumerating.
        /// </summary>
        private void UpdateFluidComposition(bool status)
        {
            var newCompositionDictionary = new Dictionary<string, (double Value, bool FixedValue)>();
            foreach (var composition in this.fluidComposition)
            {
                newCompositionDictionary.Add(composition.Key, (composition.Value.composition, status));
            }

            this.fluidComposition = newCompositionDictionary;
        }

        /// <inheritdoc/>
        public double OperatingTemperature { get; private set; }

        /// <inheritdoc/>
        public double OperatingPressure { get; private set; }

        /// <inheritdoc/>
        public ReportOptions ReportOption
        {
            get => this.reportOptions;

            set
            {
                // Revision changes only on a real change, so assigning the same option again
                // triggers no refresh.
                if (this.reportOptions != value)
                {
                    this.reportOptions = value;
                    this.Revision += 1;
                }
            }
        }

        /// <inheritdoc/>
        public override void PreDelete()
        {
            ((ISimulation)this.TopObject).UomSlateChanged -= this.UomSlateChanged;
            // The UomSlateChanged handler added in the constructor is removed just above, before
            // the base class tears the object down.
            base.PreDelete();
        }

        /// <summary>
        /// A unit set change can change the display unit for the basis, so the unit string is
        /// recomputed and Revision bumped so dependents refresh.
        /// </summary>
        private void UomSlateChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.UpdateCompositionUom();
            this.Revision += 1;
        }

        private void UpdateCompositionUom()
        {
            this.CompositionUom = this.GetDisplayUnits(this.CompositionBasis == Basis.Mass ? "Mass" : "Moles");
        }

        private void UpdateFluidDataForConnectionModel()
        {
            // Loads the fluid type and operating point from the named stream. The stream's first
            // parameter that is a library reference with a non-empty string value is taken as its
            // fluid type.
            var mainFlowsheet = this.MainFlowsheet();
            bool isFluidTypeAvailable = false;
            bool streamChildFound = false;

            if (!this.streamConnection.IsNullOrEmpty())
            {
                streamChildFound = mainFlowsheet.TryGetChildByName(this.streamConnection, out var streamObject);
                if (streamChildFound)
                {
                    IModelBase streamModel = (IModelBase)streamObject;
                    foreach (var parameter in streamModel.GetParameters())
                    {
                        if (parameter.LmParameterDataType == LmParameterDataType.LibraryRef && !string.IsNullOrEmpty(parameter.InstanceValue as string))
                        {
                            // Going through the FluidTypeStr setter reloads Mw and rebuilds the
                            // composition for the stream's fluid; T and P, if the stream has them,
                            // then replace the operating point.
                            FluidTypeStr = parameter.InstanceValue as string;
                            var temperatureVar = streamModel.GetFirstOrDefaultVariable("T");
                            if (temperatureVar != null)
                            {
                                OperatingTemperature = temperatureVar.Value;
                            }

                            var pressureVar = streamModel.GetFirstOrDefaultVariable("P");
                            if (pressureVar != null)
                            {
                                OperatingPressure = pressureVar.Value;
                            }

                            isFluidTypeAvailable = true;
                            break;
                        }
                    }
                }
            }

            // With no matching stream or no fluid reference, the fluid is cleared. The provider is
            // set directly, so no molecular weights are reloaded, and Revision is left to the
            // calling setter.
            if (!streamChildFound || !isFluidTypeAvailable)
            {
                this.FluidTypeProvider.InstanceValue = string.Empty;
                this.fluidComposition.Clear();
            }
        }

        private void AddCompositionAndPurePropertiesToXml(XElement xmlInput)
        {
            string strComposition;
            var strPureProperty = string.Empty;
            string strFluidList;
            // The composition variable takes priority over the stored dictionary. Names, values
            // and molecular weights are each written as one space-separated string, in matching
            // order.
            if (this.CompositionVariable != null)
            {
                strComposition = string.Join(" ", this.CompositionVariable.VariableDataList.Select(a => a.Value));
                strFluidList = string.Join(" ", this.CompositionVariable.VariableDataList.Select(a => a.ComponentLibName));
                if (this.Mw != null)
                {
                    // Mw is cut to the component count so MW has one entry per listed component,
                    // even if Mw holds more.
                    strPureProperty = string.Join(" ", this.Mw.Take(this.CompositionVariable.VariableDataList.Count));
                }
            }
            else
            {
                // For components A and B holding 0.3 and 0.7, this gives "0.3 0.7" here and "A B"
                // on the next line.
                strComposition = string.Join(" ", this.FluidComponentDictionary.Values.Select(a => a.Value));
                strFluidList = string.Join(" ", this.FluidComponentDictionary.Keys);
                if (this.Mw != null)
                {
                    strPureProperty = string.Join(" ", this.Mw.Take(this.FluidComponentDictionary.Count));
                }
            }

            // Composition
            xmlInput.Add(new XElement(CompNamesXml, strFluidList));
            xmlInput.Add(new XElement(CompositionXml, strComposition));
            // When Mw is null, the MW element is written empty rather than left out, so the
            // element set stays fixed.
            xmlInput.Add(new XElement("MW", strPureProperty));
            xmlInput.Add(new XElement("OperatingTemperature", this.OperatingTemperature));
            xmlInput.Add(new XElement("OperatingPressure", this.OperatingPressure));
        }

        /// <inheritdoc/>
        public override GeneratePlotConfiguration[] GetPlotGeneratorConfiguration() => new[]
        {
            new GeneratePlotConfiguration
            {
                // One P-T plot with two series sharing Temperature on the X axis; the two Y
                // properties are paired with XProperty and XProperty2 in that order.
                PlotTitle = "P-T",
                XAxisTitle = "Temperature",
                XProperty = "Temperature",
                XProperty2 = "Temperature",
                YAxisTitle = "Pressure",
                YProperty = "$DP-Property",
                YProperty2 = "$BP-Property"
            }
        };

        /// <inheritdoc/>
        public override IEnumerable<SinglePointDefinition> SinglePointsDefinitions
        {
            get
            {
                // The last marker names the starting point of the curve; in Connection that point
                // is the stream's operating condition, so it is labelled differently.
                var startingValueTitle = "Fluid Starting Value";
                if (this.ConfigurationBasis == ConfigurationBasis.Connection)
                {
                    startingValueTitle = "Operating Point";
                }

                return new[]
                {
                    new SinglePointDefinition { Name = "Dew Point Curve", Color = "#BE1441", Marker = "Unset" },
                    new SinglePointDefinition { Name = "Bubble Point Curve", Color = "#1A76D9", Marker = "Unset" },
                    new SinglePointDefinition { Name = "Critical Point", Color = SinglePointAzeotropeColor, Marker = "Hexagram" },
                    new SinglePointDefinition { Name = "Cricondenbar", Color = "#D28CD2", Marker = "Pyramid" },
                    new SinglePointDefinition { Name = "Cricondentherm", Color = "#D2AA00", Marker = "Triangle" },
                    new SinglePointDefinition { Name = startingValueTitle, Color = SinglePointAzeotropeColor, Marker = "Circle" }
                };
            }
        }

        /// <inheritdoc/>
        protected override string GetErrorMessageAfterUpdatingCurveResults() => string.Empty;

        /// <inheritdoc/>
        public override bool IsFluidValid
        {
            get
            {
                // Assumes the owner's owner is the simulation; the cast throws if it is not.
                var simulation = (ISimulation)this.Owner.Owner;
                var log = simulation.GetLogManager();
                // The log section is set before any check, so every message appended below lands
                // under phase envelope generation.
                log.SetLog(ThermoDiagramLogName, "Phase Envelope Generation");

                var fluidType = this.FluidType;
                if (fluidType != null && fluidType.MethodDisplayItemDictionary != null)
                {
                    var methodDisplayDictionary = fluidType.MethodDisplayItemDictionary;
                    // If the method dictionary has no System entry, the EOS check is skipped and
                    // the decision falls to the compositional VLE test.
                    if (methodDisplayDictionary.TryGetSimObject("System", out IFluidDisplayItem system) && !IsEos(system))
                    {
                        return this.ErrorNotEosFluid(simulation);
                    }
                    else if (fluidType.ThermoType == "Compositional" && methodDisplayDictionary.TryGetSimObject("Phases", out IFluidDisplayItem phase) && phase.TextValue == "Vapor/Liquid (VLE)")
                    {
                        // Even a compositional VLE fluid fails when its composition sums to zero
                        // or less; polar warnings are logged only for fluids that pass and do not
                        // block generation.
                        if (!this.CheckForValidFluidComposition(simulation))
                        {
                            return false;
                        }

                        this.LogPolarComponentMessages(simulation);
                        return true;
                    }

                    // Reached for a method dictionary whose fluid is not compositional VLE,
                    // including one that lacks a Phases entry.
                    LogUtilities.LogError("Invalid fluid type selection. Phase Envelope can only be generated using Compositional fluid with VLE as the phase.");
                    simulation.GetLogManager().AppendToLog(ThermoDiagramLogName, $"Invalid fluid type selection. Phase Envelope {this.Name} can only be generated using Compositional fluid with VLE as the phase.");
                    return false;
                }

                // A missing fluid type or method dictionary fails without logging anything.
                return false;
            }
        }

        private bool ErrorNotEosFluid(ISimulation simulation)
        {
            var errorMessage = $"Invalid fluid type selection. Phase Envelope {this.Name} can only be generated using EOS method.";
            LogUtilities.LogError(errorMessage);
            simulation.GetLogManager().AppendToLog(ThermoDiagramLogName, errorMessage);
            return false;
        }

        private bool CheckForValidFluidComposition(ISimulation simulation)
        {
            // For example, amounts 0, 0 and 0 sum to 0 and fail, while 0 and 0.2 pass; negative
            // entries can cancel positive ones in this sum.
            var totalComposition = this.FluidComponentDictionary.Values.Sum(a => a.Value);
            if (totalComposition <= 0)
            {
                var errorMessage = $"Invalid fluid composition. Phase Envelope {this.Name} can only be generated using EOS method.";
                LogUtilities.LogError(errorMessage);
                simulation.GetLogManager().AppendToLog(ThermoDiagramLogName, errorMessage);
                return false;
            }

            return true;
        }

        private void LogPolarComponentMessages(ISimulation simulation)
        {
            // Flags water, methanol and triethylene glycol by formula or full name. Each is looked
            // up in fluidComposition by component name, so that dictionary must hold every fluid
            // type component, or the indexer throws.
            foreach (IFluidComponent fluidComponent in this.FluidType.FluidComponentDictionary)
            {
                if (fluidComponent.Formula == "H2O" || fluidComponent.Formula == "CH4O" || fluidComponent.Formula == "C6H14O4" || fluidComponent.FullName == "Water" || fluidComponent.FullName == "Methanol" || fluidComponent.FullName == "Triethylene Glycol")
                {
                    if (this.fluidComposition[fluidComponent.Name].composition > 0)
                    {
                        var message = $"Warning: Polar component {fluidComponent.Name} is present in the Phase Envelope {this.Name} feed composition. A combination of polar and non-polar components might result in a misleading or incorrect phase envelope. It is recommended to set these components to zero.";
                        LogUtilities.LogWarning(message);
                        simulation.GetLogManager().AppendToLog(ThermoDiagramLogName, message);
                    }
                }
            }
        }

        private static bool IsEos(IFluidDisplayItem system)
        {
            // Exact, case-sensitive comparison against six display names; any other text,
            // including a spelling variant, counts as not EOS.
            return system.TextValue == "Soave-Redlich-Kwong (SRK)"
                || system.TextValue == "SRK-Modified Panag.-Reid (SRKM)"
                || system.TextValue == "Peng-Robinson (PR)"
                || system.TextValue == "PR-Modified Panag.-Reid (PRM)"
                || system.TextValue == "SRK-Huron-Vidal (SRKH)"
                || system.TextValue == "PSRK (SRK-Holderbaum Gmehling)";
        }

        /// <inheritdoc/>
        public override void UpdateConnections()
        {
            // Does nothing in Standalone or when no stream is named, so an unconnected envelope
            // keeps its data.
            if (this.ConfigurationBasis == ConfigurationBasis.Connection)
            {
                if (!string.IsNullOrEmpty(this.StreamConnectionName))
                {
                    var streamChildFound = this.MainFlowsheet().TryGetChildByName(this.streamConnection, out var childSimObject);
                    // Starts true so that only a found stream without a usable fluid reference, T
                    // or P leads to clearing below.
                    bool isFluidTypeAvailable = true;

                    if (streamChildFound)
                    {
                        isFluidTypeAvailable = false;
                        var child = (IModelBase)childSimObject;
                        foreach (var parameter in child.GetParameters())
                        {
                            if (parameter.LmParameterDataType == LmParameterDataType.LibraryRef && !string.IsNullOrEmpty(parameter.InstanceValue as string))
                            {
                                var temperatureVar = child.GetFirstOrDefaultVariable("T");
                                var pressureVar = child.GetFirstOrDefaultVariable("P");

                                // A stream that lacks T or P is treated like one without a fluid;
                                // the break leaves the flag false.
                                if (temperatureVar == null || pressureVar == null)
                                {
                                    break;
                                }

                                this.OperatingTemperature = temperatureVar.Value;
                                this.OperatingPressure = pressureVar.Value;
                                // Unlike the StreamConnectionName path, this refresh captures the
                                // stream's compositions into connectionCompositions instead of
                                // going through FluidTypeStr.
                                this.UpdateCompositionFromConnection((string)parameter.InstanceValue, child);
                                isFluidTypeAvailable = true;
                                break;
                            }
                        }
                    }

                    if (!streamChildFound || !isFluidTypeAvailable)
                    {
                        // Clearing happens, and bumps Revision, only if a fluid is still set, so
                        // repeated calls on a missing stream do not keep changing Revision.
                        if (!string.IsNullOrEmpty(this.FluidTypeProvider.InstanceValue))
                        {
                            this.FluidTypeProvider.InstanceValue = string.Empty;
                            this.fluidComposition.Clear();
                            this.Revision++;
                        }
                    }
                }
            }
        }

        private void UpdateCompositionFromConnection(string fluidTypeParam, IModelBase connectionModel)
        {
            // Set directly on the provider, so Mw and the composition dictionary are not rebuilt
            // here.
            this.FluidTypeProvider.InstanceValue = fluidTypeParam;
            var fluidTypeSize = this.FluidType.FluidComponentDictionary.Count;
            if (fluidTypeSize > 0)
            {
                IVariableInstance connectionZ = null;
                if (connectionModel is ModelKernel connectionModelKernel)
                {
                    // For a kernel model, the composition is read from its first outlet port;
                    // other models provide z themselves.
                    var port = connectionModelKernel.Ports.FirstOrDefault(x => x.Direction == DirectionType.Outlet);
                    if (port != null)
                    {
                        connectionZ = port.GetFirstOrDefaultVariable("z");
                    }
                }
                else
                {
                    connectionZ = connectionModel.GetFirstOrDefaultVariable("z");
                }

                // connectionZ can still be null here, for example when there is no outlet port or
                // no z variable, and then no composition is copied.
                if (connectionZ != null)
                {
                    this.CopyCompositionFromConnectionModel(fluidTypeSize, connectionZ);
                }
            }
        }

        private void CopyCompositionFromConnectionModel(int fluidTypeSize, IVariableInstance connectionZ)
        {
            // Reads one z element per fluid type component by index, so z must have at least
            // fluidTypeSize elements for the same component order.
            var fluidComposition = new double[fluidTypeSize];
            for (int i = 0; i < fluidTypeSize; i++)
            {
                IVariableData varData = connectionZ.GetArrayElement(i);
                fluidComposition[i] = varData.Value;
            }

            // The flag and array are kept for later use; fluidComposition itself is not changed
            // here.
            this.connectionCompositionUpdate = true;
            this.connectionCompositions = fluidComposition;
        }

        /// <inheritdoc />
        public void UpdateOnConnectorRename(string oldName, string newName)
        {
            // The comparison ignores case; the rename goes through the setter, so the fluid data
            // is reloaded from the renamed stream.
            if (this.StreamConnectionName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
            {
                this.StreamConnectionName = newName;
            }
        }

        /// <summary>
        /// Item types specific to PhaseEnvelope.
        /// </summary>
        public const string PhaseEnvelopeItemType = "PhaseEnvelope";

        /// <summary>
        /// PhaseEnvelope XML related strings.
        /// </summary>
        public const string CompBasis = "CompositionBasis";
        /// <summary>
        /// Element names for the XML; CompNames and Composition are written by
        /// AddCompositionAndPurePropertiesToXml, and CompositionBasis and ConfigurationBasis by
        /// GenerateSpecificationInXml.
        /// </summary>
        public const string PhaseXml = "Phase";
        public const string CompNamesXml = "CompNames";
        public const string CompositionXml = "Composition";
        public const string TitleXml = "Title";
        public const string FluidTypeXml = "FluidType";
        public const string Specifications = "Specifications";
        public const string ConfigBasis = "ConfigurationBasis";
        public const string ComponentXml = "Component";
        public const string ComponentsXml = "Components";
        public const string ComponentNameXml = "Name";
        public const string StreamConnectionNameXml = "StreamConnectionName";

        // called by base class
        protected override string GenerateSpecificationInXml()
        {
            // Builds PhaseEnvSpec with one Input child holding CompNames, Composition, MW,
            // OperatingTemperature, OperatingPressure, CompositionBasis and ConfigurationBasis, in
            // that order.
            XElement xmlSpec = new XElement(PhaseEnvelopeSpec);
            XElement xmlInput = new XElement(Input);
            xmlSpec.Add(xmlInput);

            // Composition
            this.AddCompositionAndPurePropertiesToXml(xmlInput);

            // Enum values are written by name, for example Moles and Standalone for the defaults.
            xmlInput.Add(new XElement(CompBasis, this.CompositionBasis));
            xmlInput.Add(new XElement(ConfigBasis, this.ConfigurationBasis));
            return xmlSpec.ToString();
        }
    }
}
