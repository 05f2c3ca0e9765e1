/*
 * Rebuilds a simulation's in-memory tree from its saved XML. BuildSimulationTree finds the
 * FlowSheet element and walks it in a fixed order, handing each element kind to an injected loader
 * or a static import method. Sub-flowsheets, flowsheet variables and models come first. Parameter
 * overrides, extension models, connectors, a second parameter pass, variable overrides, the global
 * sync and equations follow, and charts and diagrams come last. A list of (model, parameter
 * elements, variable elements, extension elements) tuples and a case-insensitive model-kernel
 * cache are passed through these steps, so later passes can revisit elements gathered earlier.
 */
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Tables;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class SimulationTreeBuilder : ISimulationTreeBuilder
    {
        /// <summary>
        /// XPath expressions for the parts of a flowsheet. FlowSheetElementPath is evaluated
        /// against the simulation root and the rest against a FlowSheet element; the x prefix in
        /// each resolves through Namespaces.
        /// </summary>
        private const string FlowSheetElementPath = "./x:FlowSheet";
        private const string FlowSheetDescriptionElementPath = "./x:Description";
        private const string VariableElementPath = "./x:Variables/x:Variable";
        private const string ModelElementPath = "./x:Models/x:Model";
        /// <summary>
        /// Selects only Connection elements whose Type child is the text Port; connections of any
        /// other type are not loaded by CreateConnectors.
        /// </summary>
        private const string ConnectorElementPath = "./x:Connections/x:Connection[x:Type='Port']";
        private const string GraphicalDataElementPath = "./x:GraphicData";
        private const string EquationElementPath = "./x:Equations/x:Equation";
        private const string AvoidObstaclesElementPath = "./x:AvoidObstacles";
        private const string ShowConnectorLabelElementPath = "./x:ShowConnectorLabel";
        private const string IsLabelPositionLockedElementPath = "./x:IsLabelPositionLocked";
        private const string ShowModelLabelElementPath = "./x:ShowModelLabel";
        private const string TrendElementPath = "./x:Trends/x:Trend";
        private const string TableElementPath = "./x:Tables/x:Table";
        private const string ProfileElementPath = "./x:Profiles/x:Profile";
        private const string BVLEElementPath = "./x:ThermoDiagrams/x:BVLE";
        private const string HeatCurveElementPath = "./x:ThermoDiagrams/x:HeatCurve";
        /// <summary>
        /// Heat curves can sit in either of two layouts, HeatCurves/HeatCurve or
        /// ThermoDiagrams/HeatCurve, and CreateHeatCurves reads both.
        /// </summary>
        private const string OldHeatCurveElementPath = "./x:HeatCurves/x:HeatCurve";
        private const string PhaseEnvelopeElementPath = "./x:ThermoDiagrams/x:PhaseEnvelope";
        private const string TernaryPhaseElementPath = "./x:ThermoDiagrams/x:Ternary";
        /// <summary>
        /// Nested FlowSheet elements under FlowSheets, passed as one sequence to the flowsheet
        /// loader.
        /// </summary>
        private const string SubFlowSheetElementPath = "./x:FlowSheets/x:FlowSheet";
        /// <summary>
        /// Shared by every XPath query in this class; built once in the static constructor.
        /// </summary>
        private static readonly System.Xml.XmlNamespaceManager Namespaces;
        private readonly IConnectorLoader connectorLoader;
        private readonly IGraphicalDataLoader graphicalDataLoader;
        private readonly IModelLoader modelLoader;
        private readonly IParameterReader parameterReader;
        private readonly IVariableReader variableReader;
        private readonly ITrendLoader trendLoader;
        private readonly IEquationLoader equationLoader;
        private readonly IConnectionPopulator connectionPopulator;
        private readonly ITableLoader tableLoader;
        private readonly IFlowsheetLoader flowsheetLoader;

        static SimulationTreeBuilder()
        {
            // The saved elements are namespaced, so XPath needs a prefix bound to that namespace;
            // without this mapping the x-prefixed paths would fail to resolve.
            Namespaces = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        /// <summary>
        /// Wires up the concrete loaders, with GraphicalFlowsheetLoader as the flowsheet loader.
        /// </summary>
        public SimulationTreeBuilder() : this(new ParameterReader(), new VariableReader(), new ModelLoader(),
            new ConnectorLoader(), new TrendLoader(), new GraphicalDataLoader(), new EquationLoader(),
            new ConnectionPopulator(), new TableLoader(), new GraphicalFlowsheetLoader())
        { }

        public SimulationTreeBuilder(IParameterReader parameterReader, IVariableReader variableReader,
            IModelLoader modelLoader,
            IConnectorLoader connectorLoader, ITrendLoader trendLoader, IGraphicalDataLoader graphicalDataLoader,
            IEquationLoader equationLoader, IConnectionPopulator connectionPopulator, ITableLoader tableLoader, IFlowsheetLoader flowsheetLoader)
        {
            this.parameterReader = parameterReader;
            this.variableReader = variableReader;
            this.modelLoader = modelLoader;
            this.connectorLoader = connectorLoader;
            // The connector loader is given this builder's own model loader instance, so both work
            // through the same loader while connectors are created.
            this.connectorLoader.ModelLoader = this.modelLoader;
            this.trendLoader = trendLoader;
            this.graphicalDataLoader = graphicalDataLoader;
            this.equationLoader = equationLoader;
            this.connectionPopulator = connectionPopulator;
            this.tableLoader = tableLoader;
            this.flowsheetLoader = flowsheetLoader;
        }

        public void BuildSimulationTree(int sessionId, ISimulation simulation, XElement simulationRootElement)
        {

            // Times the whole build under the simulation's name; the measurement block closes when
            // the using block exits.
            using (var sw = LogUtilities.DiagParsing.Measure.Block(simulation.Name, "BuildSimulationTree"))
            {
                // One load context is shared by model creation and connector creation.
                var simLoadContext = new SimLoadContext();
                var flowSheetElement = simulationRootElement.XPathSelectElement(FlowSheetElementPath, Namespaces);

                var mainFlowsheet = simulation.MainFlowsheet;

                // Only the presence of each preference element matters; see
                // SetFlowsheetPreference.
                SetFlowsheetPreference(simulation, flowSheetElement);

                ReadFlowSheetDescription(mainFlowsheet, flowSheetElement);

                // Needed for backward compatibility. Variables loaded from old sim files may not have a VarRef #. 

                simulation.NextVariableRefNumber = 0;

                // Bumping the revision before enabling the name cache marks any names cached under
                // the previous revision as belonging to an older one.
                SimObject.SimNameCacheControl.Revision++;

                // Turn on the sim name cache
                SimObject.SimNameCacheControl.Enabled = true;


                // Create sub flowsheets
                CreateSubFlowsheets(flowSheetElement, mainFlowsheet);

                // Each tuple holds a model, its parameter override elements (e1), its variable
                // override elements (e2) and extension model elements (e3, possibly null). The
                // flowsheet's own entry is added here, and the list is then passed on to model and
                // connector loading.
                var overrideParamVarValue =
                    new List<(IModelBase o, List<XElement> e1, List<XElement> e2, List<XElement> e3)>();

                // The variable reader needs the simulation mode and the current simulation while
                // variables and models are read; both property setters are cleared again at the
                // end of the build.
                variableReader.CurrentSimulationMode = simulation.CurrentSimulationMode;
                variableReader.VariablePropertySetter.CurrentSimulation = simulation;
                GetFlowsheetParameterElements(flowSheetElement, simulation.MainFlowsheet, overrideParamVarValue);

                // Create variables
                CreateVariables(flowSheetElement, simulation.MainFlowsheet);

                // Create models
                CreateModels(sessionId, simulation, flowSheetElement, simulation.MainFlowsheet, overrideParamVarValue, simLoadContext);

                // Kernel cache keyed without regard to case, so for example "Pump1" and "pump1"
                // share one entry. It is passed into every parameter and variable load and
                // replaced by whatever each load returns.
                Dictionary<string, NewCode.ModelKernel> cache = new Dictionary<string, NewCode.ModelKernel>(StringComparer.OrdinalIgnoreCase);

                XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                foreach (var overridingValue in overrideParamVarValue)
                {
                    // First parameter pass. An entry counts as a sub-model unless it is an
                    // internal flowsheet or its owner's owner is the simulation itself.
                    bool isSubModel = !(overridingValue.Item1 is IInternalFlowsheet) &&
                                      !(overridingValue.Item1.Owner.Owner is ISimulation);

                    // Parameters that report a propagation error are removed from e1 here, so the
                    // second pass does not load them again.
                    cache = LoadingParameterValueFromXml(simulation, overridingValue, ns, isSubModel, cache);

                }

                // Extension models are built from each entry's e3 elements after the first
                // parameter pass and before connectors are created; entries whose e3 is null are
                // skipped.
                foreach (var (overridingValue, _, _, mcXelements) in overrideParamVarValue)
                {
                    if (mcXelements != null)
                    {
                        foreach (var xElement in mcXelements)
                        {
                            modelLoader.CreateExtensionModel(mainFlowsheet, simulation, overridingValue, xElement);
                        }
                    }

                }

                // Connect variables and models.  MUST be after model creation.
                CreateConnectors(sessionId, flowSheetElement, simulation.MainFlowsheet, overrideParamVarValue, simLoadContext);

                //need to load the parameters/variables again because now the model has extended variables to be created. 
                foreach (var overridingValue in overrideParamVarValue)
                {
                    // Unlike the first pass, an internal flowsheet entry is not exempted here;
                    // only the owner's owner decides.
                    bool isSubModel = !(overridingValue.Item1.Owner.Owner is ISimulation);

                    cache = LoadingParameterValueFromXml(simulation, overridingValue, ns, isSubModel, cache);
                }
                
                // Variable overrides (e2) are applied after both parameter passes and after
                // connectors exist, one element at a time, sharing the same kernel cache.
                foreach (var overridingValueAndVar in overrideParamVarValue)
                {
                    bool isSubModel = !(overridingValueAndVar.Item1.Owner.Owner is ISimulation);
                    foreach (var xElement in overridingValueAndVar.e2)
                    {
                        modelLoader.LoadVariablesEach(overridingValueAndVar.o,
                            xElement, isSubModel, ref cache);
                    }
                }


                // Syncing of the globals container is enabled only now, after all models,
                // connectors and overrides are loaded, and is then triggered once with a null
                // argument.
                simulation.GlobalsContainer.IsReadyToBeSynced = true;

                //Cause a final global update: 
                simulation.GlobalsContainer.SyncGlobalsStates(null);

                // Create equations
                CreateEquations(flowSheetElement, simulation.MainFlowsheet);

                // Pre-loading is skipped only when solve-on-sufficiency is disabled and extended
                // manual mode is on together; if either condition is false, it runs.
                if (!simulation.IsSolveOnSufficiencyDisabled || !simulation.IsExtendedManualMode)
                {
                    // Pre-load solution equation elements to avoid delays when solving
                    Parallel.ForEach(simulation.PrimaryKeyEquationDictionary, eqnInfo =>
                    {
                        var eqn = eqnInfo.Value;

                        // Scalar equations and equations whose template or structure carries an
                        // error are left out. Each value is cast to NewCode.Equation for the error
                        // checks.
                        if (!eqn.IsScalar && !((NewCode.Equation) eqn).GetTemplate().HasTemplateError &&
                            !((NewCode.Equation) eqn).HasStructuralError)
                        {
                            eqn.GetSolnEquationElements(simulation);
                        }
                    });

                    // External instances build their equation sets one by one, after the parallel
                    // equation pass has finished.
                    foreach (var extInfo in simulation.PrimaryKeyExternalDictionary)
                    {
                        ((NewCode.ExternalInstance)extInfo.Value).CreateExternalEquationSet();
                    }
                }

                //
                // Charting-related items
                //

                // Create trends
                CreateTrends(flowSheetElement, simulation.MainFlowsheet);

                // Create profiles
                CreateProfiles(flowSheetElement, simulation.MainFlowsheet);

                // Create shapes
                CreateGraphicalData(flowSheetElement, simulation.MainFlowsheet);

                // Create tables
                CreateTables(flowSheetElement, simulation.MainFlowsheet);

                // Create BVLE Diagrams
                CreateBVLEDiagrams(flowSheetElement, simulation.MainFlowsheet);

                // Create Heat Curves
                CreateHeatCurves(flowSheetElement, simulation.MainFlowsheet);

                // Create Phase Envelopes
                CreatePhaseEnvelopes(flowSheetElement, simulation.MainFlowsheet);

                // Create Ternary Diagrams
                CreateTernaryPhaseDiagrams(flowSheetElement, simulation.MainFlowsheet);

                // Clears the simulation reference from both the builder's variable reader and the
                // model loader's variable reader once loading has finished.
                variableReader.VariablePropertySetter.CurrentSimulation = null;
                modelLoader.VariableReader.VariablePropertySetter.CurrentSimulation = null;
            }
        }

        private Dictionary<string, NewCode.ModelKernel> LoadingParameterValueFromXml(ISimulation simulation,
            (IModelBase o, List<XElement> e1, List<XElement> e2, List<XElement> e3) overridingValue, XNamespace ns,
            bool isSubModel, Dictionary<string, NewCode.ModelKernel> cache)
        {
            // The index advances only when nothing is removed. For example, with e1 = [A, B, C]
            // and B failing, B is removed, C moves to index 1 and is loaded next, leaving e1 = [A,
            // C].
            for (int i = 0; i < overridingValue.e1.Count;)
            {
                // The false argument is passed to every parameter load here; the cache is passed
                // by ref, so the load may replace it.
                modelLoader.LoadParameterPropertiesFromXmlEach(simulation, overridingValue.o,
                    false, overridingValue.e1[i], ns,
                    isSubModel, out bool hasPropagationError, ref cache);

                if (hasPropagationError)
                {
                    overridingValue.e1.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // The caller must use the returned cache, since the load calls may have swapped it for
            // a different dictionary.
            return cache;
        }

        /// <summary>
        /// Each preference is switched off when its element is present, whatever the element
        /// contains; an absent element leaves the flowsheet's current value as it is.
        /// </summary>
        private static void SetFlowsheetPreference(ISimulation simulation, XElement flowSheetElement)
        {
            if (flowSheetElement.XPathSelectElement(AvoidObstaclesElementPath, Namespaces) != null)
            {
                simulation.MainFlowsheet.AvoidObstacles = false;
            }

            if (flowSheetElement.XPathSelectElement(ShowConnectorLabelElementPath, Namespaces) != null)
            {
                simulation.MainFlowsheet.ShowConnectorLabel = false;
            }

            if (flowSheetElement.XPathSelectElement(IsLabelPositionLockedElementPath, Namespaces) != null)
            {
                simulation.MainFlowsheet.IsLabelPositionLocked = false;
            }

            if (flowSheetElement.XPathSelectElement(ShowModelLabelElementPath, Namespaces) != null)
            {
                simulation.MainFlowsheet.ShowModelLabel = false;
            }
        }

        /// <summary>
        ///     Creates the equations.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private void CreateEquations(XElement flowSheetElement, IInternalFlowsheet mainFlowsheet)
        {
            // Equations are loaded into the main flowsheet in document order.
            var eqn = flowSheetElement.XPathSelectElements(EquationElementPath, Namespaces);
            foreach (var item in eqn)
            {
                equationLoader.LoadEquation(mainFlowsheet, item);
            }
        }

        /// <summary>
        ///     Create GraphicData.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private void CreateGraphicalData(XElement flowSheetElement, IModelBase mainFlowsheet)
        {
            var shapes = flowSheetElement.XPathSelectElements(GraphicalDataElementPath, Namespaces);
            foreach (var xElement in shapes)
            {
                // Each GraphicData element is read for its shapes and for the variable, trend and
                // profile references they hold, so this runs after trends and profiles have been
                // created.
                graphicalDataLoader.LoadShapeVarRefTrendRefProfileRef(mainFlowsheet, xElement);
            }
        }


        /// <summary>
        ///     Creates the trends.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private void CreateTrends(XElement flowSheetElement, IFlowsheet mainFlowsheet)
        {
            var trends = flowSheetElement.XPathSelectElements(TrendElementPath, Namespaces);
            foreach (var xElement in trends)
            {
                trendLoader.CreateTrends(mainFlowsheet, xElement);
            }
        }

        /// <summary>
        ///     Create profiles.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private static void CreateProfiles(XElement flowSheetElement, IFlowsheet mainFlowsheet)
        {
            foreach (var xElement in flowSheetElement.XPathSelectElements(ProfileElementPath, Namespaces))
            {
                // Profiles go through the static importer, which is given the schema namespace to
                // read child elements.
                ProfileImportExportMethods.CreateProfileFromXml(mainFlowsheet,
                    XNamespace.Get("http://ZaldeLin.Com/NextGenSim/Schema2.0.0"), xElement);
            }
        }

        /// <summary>
        ///     Creates the connectors.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private void CreateConnectors(int sessionId, XElement flowSheetElement, IInternalFlowsheet mainFlowsheet, List<(IModelBase o, List<XElement> e1, List<XElement> e2, List<XElement> e3)> overrideParamVarValue, ISimLoadContext simLoadContext)
        {
            // Runs after CreateModels, because connectors join models that must already exist; the
            // override list is passed along with the context.
            var connectors = flowSheetElement.XPathSelectElements(ConnectorElementPath, Namespaces);
            foreach (var connector in connectors)
            {
                connectorLoader.CreateConnector(sessionId, mainFlowsheet, connector, overrideParamVarValue, simLoadContext);
            }
        }

        /// <summary>
        ///     Creates the tables.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private void CreateTables(XElement flowSheetElement, IFlowsheet mainFlowsheet)
        {
            var tables = flowSheetElement.XPathSelectElements(TableElementPath, Namespaces);
            foreach (var table in tables)
            {
                tableLoader.LoadTable(mainFlowsheet, table);
            }
        }

        private static void CreateBVLEDiagrams(XElement flowsheetElement, IFlowsheet mainFlowsheet)
        {
            // Each BVLE element under ThermoDiagrams goes through the static importer with the
            // schema namespace.
            foreach (var xElement in flowsheetElement.XPathSelectElements(BVLEElementPath, Namespaces))
            {
                BVLEImportExportMethods.CreateBVLEFromXml(mainFlowsheet,
                    XNamespace.Get("http://ZaldeLin.Com/NextGenSim/Schema2.0.0"), xElement);
            }
        }

        /// <summary>
        ///     Creates the Heat curves.
        /// </summary>
        /// <param name="flowsheetElement">The flowsheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private static void CreateHeatCurves(XElement flowsheetElement, IFlowsheet mainFlowsheet)
        {
            // The HeatCurves layout is loaded first, then the ThermoDiagrams layout; both go
            // through the same importer, so the flowsheet receives heat curves from both.
            foreach (var xElement in flowsheetElement.XPathSelectElements(OldHeatCurveElementPath, Namespaces))
            {
                HeatCurveImportExportMethods.CreateHeatCurveFromXml(mainFlowsheet,
                    XNamespace.Get("http://ZaldeLin.Com/NextGenSim/Schema2.0.0"), xElement);
            }

            foreach (var xElement in flowsheetElement.XPathSelectElements(HeatCurveElementPath, Namespaces))
            {
                HeatCurveImportExportMethods.CreateHeatCurveFromXml(mainFlowsheet,
                    XNamespace.Get("http://ZaldeLin.Com/NextGenSim/Schema2.0.0"), xElement);
            }
        }

        private static void CreatePhaseEnvelopes(XElement flowsheetElement, IFlowsheet mainFlowsheet)
        {
            // Each PhaseEnvelope element under ThermoDiagrams is imported into the main flowsheet.
            foreach (var xElement in flowsheetElement.XPathSelectElements(PhaseEnvelopeElementPath, Namespaces))
            {
                PhaseEnvelopeImportExportMethods.CreatePhaseEnvelopeFromXml(mainFlowsheet,
                    XNamespace.Get("http://ZaldeLin.Com/NextGenSim/Schema2.0.0"), xElement);
            }
        }

        private static void CreateTernaryPhaseDiagrams(XElement flowsheetElement, IFlowsheet mainFlowsheet)
        {
            // Each Ternary element under ThermoDiagrams is imported as a ternary phase diagram.
            foreach (var xElement in flowsheetElement.XPathSelectElements(TernaryPhaseElementPath, Namespaces))
            {
                TernaryPhaseDiagramImportExportMethods.CreateTernaryPhaseDiagramFromXml(mainFlowsheet,
                    XNamespace.Get("http://ZaldeLin.Com/NextGenSim/Schema2.0.0"), xElement);
            }
        }

        /// <summary>
        ///     Creates the sub flowsheets.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private void CreateSubFlowsheets(XNode flowSheetElement, IInternalFlowsheet mainFlowsheet)
        {
            // All nested FlowSheet elements are handed to the loader as one sequence instead of
            // one call each.
            flowsheetLoader.LoadGraphicalFlowsheet(mainFlowsheet, flowSheetElement.XPathSelectElements(SubFlowSheetElementPath, Namespaces));
        }

        /// <summary>
        ///     Create variables in the parent model.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">the main flowsheet.</param>
        private void CreateVariables(XElement flowSheetElement, IInternalFlowsheet mainFlowsheet)
        {
            // Only Variable elements directly under this flowsheet's Variables are read here;
            // variable overrides for models are applied later from the tuple list.
            var variablesElements = flowSheetElement.XPathSelectElements(VariableElementPath, Namespaces);
            foreach (var variables in variablesElements)
            {
                variableReader.CreateVariable(mainFlowsheet, variables);
            }
        }

        private void GetFlowsheetParameterElements(XElement flowSheetElement, IInternalFlowsheet mainFlowsheet,
            List<(IModelBase o, List<XElement> e1, List<XElement> e2, List<XElement> e3)> overrideParamVarValue)
        {
            // Only direct Parameters/Parameter children of the main FlowSheet are gathered;
            // elements from nested flowsheets or models are not included.
            var parameterElements = flowSheetElement.Elements(XNamespace.Get("http://ZaldeLin.Com/NextGenSim/Schema2.0.0") + "Parameters")
                .Elements(XNamespace.Get("http://ZaldeLin.Com/NextGenSim/Schema2.0.0") + "Parameter").ToList();

            // A flowsheet without parameter elements gets no entry, so neither parameter pass
            // touches it.
            if (parameterElements.Count > 0)
            {
                // The main flowsheet's entry carries an empty variable list and no extension
                // elements, so the variable loop and the extension model loop do no work for it.
                overrideParamVarValue.Add((mainFlowsheet, parameterElements, new List<XElement>(), null));
            }
        }

        private static void ReadFlowSheetDescription(IInternalFlowsheet flowsheet, XElement flowSheetElement)
        {
            var result = flowSheetElement.XPathSelectElement(FlowSheetDescriptionElementPath, Namespaces);
            if (result != null)
            {
                // The string cast returns the element's full text content; if the element is
                // missing, the current Description is kept.
                flowsheet.Description = (string)result;
            }
        }

        /// <summary>
        ///     Create models.
        /// </summary>
        /// <param name="flowSheetElement">The flow sheet element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        private void CreateModels(int sessionId, ISimulation simulation, XElement flowSheetElement, IInternalFlowsheet mainFlowsheet, List<(IModelBase o, List<XElement> e1, List<XElement> e2, List<XElement> e3)> overrideParamVarValue, ISimLoadContext simLoadContext)
        {
            // The globals container is exposed to the model loader only while models load and is
            // reset to null afterwards.
            modelLoader.GVars = simulation.GlobalsContainer;
            var modelsElements = flowSheetElement.XPathSelectElements(ModelElementPath, Namespaces);
            foreach (var models in modelsElements)
            {
                // Each Model element is loaded with the same override list and load context.
                modelLoader.LoadNew(sessionId, simulation, mainFlowsheet, models, overrideParamVarValue, simLoadContext);
            }
            modelLoader.GVars = null;
        }
    }
}
