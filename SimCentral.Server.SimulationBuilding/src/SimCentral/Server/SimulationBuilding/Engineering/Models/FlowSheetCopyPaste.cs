using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tasks;
using NewCode;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using ModelKernel = NewCode.ModelKernel;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    ///     This class manages copy/paste functionality
    /// </summary>
    public class FlowSheetCopyPaste : IFlowSheetCopyPaste
    {
        // ------------------------------------------------------
        // Fields
        private const string XNamespaceZaldeLin = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

        /// <summary>
        /// Target flowsheet for every pasted object; its TopObject is cast to ISimulation for
        /// locking, unique naming, solving and saving.
        /// </summary>
        private readonly IInternalFlowsheet flowsheet;

        // ------------------------------------------------------
        /// <summary>
        ///     Initializes a new instance of the <see cref="FlowSheetCopyPaste" /> class.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        public FlowSheetCopyPaste(IInternalFlowsheet flowsheet)
        {
            this.flowsheet = flowsheet;
        }

        // ------------------------------------------------------
        /// <summary>
        ///     Paste previously copied objects into this flowsheet
        /// </summary>
        /// <param name="sessionId">Session Id</param>
        /// <param name="pasteSource">XML string. String XML needs to be converted to XElement everytime</param>
        /// <param name="position">Position</param>
        /// <param name="isPartialPaste">if set to <c>true</c> [is partial paste].</param>
        public IReadOnlyList<ISimObject> Paste(int sessionId, string pasteSource,
            GraphicalProperties position, bool isPartialPaste = false)
        {
            // Null or empty input returns null, not an empty list, and touches no simulation
            // state, so callers must handle a null result.
            if (string.IsNullOrEmpty(pasteSource))
            {
                return null;
            }

            IReadOnlyList<ISimObject> result;
            // The whole paste, including locking and solving, is timed as one diagnostic block.
            using (LogUtilities.DiagTimeReport.Measure.Block("Paste Simulation", "Paste"))
            {
                // Stops integration and sets IsCopyOrPasteInProgress; the private Paste clears
                // that flag at its end.
                var sim = InitiateSimulationPaste();

                using (new SolvingActivity(sim))
                {
                    // Waits without a timeout for the analyze/solve lock, so a paste never runs
                    // alongside an analysis or solve that holds it.
                    using (var lck = TimedLock.LockInfinite(sim.SimulationLock.AnalyzeSolveLock))
                    {
                        // A fresh context is built for each call from the string, target
                        // flowsheet, position and session; the steps below fill and read its maps.
                        var context = new CopyPasteContext(pasteSource, flowsheet, position, sessionId);
                        Paste(sessionId, context, sim, isPartialPaste);

                        // Read only after the private Paste returns, because that method replaces
                        // the context's list and then keeps appending equations, flowsheet
                        // variables and references to it.
                        result = context.PastedSimObjects;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     Paste previously copied objects from the string (either partial data or full data) into the flowsheet
        /// </summary>
        /// <param name="sessionId">Session Id</param>
        /// <param name="context">Copy Paste context</param>
        /// <param name="sim">Simulation</param>
        /// <param name="isPartialPaste">Is data a full paste data or partial paste data?</param>
        private void Paste(int sessionId, CopyPasteContext context, ISimulation sim, bool isPartialPaste = false)
        {
            // One load context is shared by all model loads in this paste.
            ISimLoadContext simLoadContext = new SimLoadContext();

            using (new RequiredSimLocker(sim))
            {
                bool isFlowsheetVariableAdded = false;
                bool isFlowsheetParameterAdded = false;
                // Partial and full pastes differ only in which object kinds are read; both return
                // whether flowsheet variables or parameters were created.
                if (isPartialPaste)
                {
                    PastePartialData(sessionId, context, simLoadContext, out isFlowsheetVariableAdded, out isFlowsheetParameterAdded);
                }
                else
                {
                    PasteFullData(sessionId, context, simLoadContext, out isFlowsheetVariableAdded, out isFlowsheetParameterAdded);
                }

                // Equations come after either sequence so their formulas can be rewritten with a
                // complete NameMap and MapOfFlowsheetVarParams.
                bool isEquationAdded = PasteFlowsheetEquationData(context);

                // Any pasted model or connector (NameMap entry) or any added equation, flowsheet
                // variable or parameter forces a solve; pasting only shapes or tables leaves this
                // false, so the simulation is saved without solving.
                bool isSolveRequired = context.NameMap.Count > 0 || isEquationAdded || isFlowsheetVariableAdded || isFlowsheetParameterAdded;

                // Sync the previously copied object's global states as well
                SyncGlobalStatesFromTheLastEntries(sim);

                // When a flowsheet variable, parameter or equation was added, null is passed
                // instead of a model list; otherwise the analysis receives exactly the pasted
                // models and connectors held in NameMap.
                List<IModelBase> models = isFlowsheetVariableAdded || isEquationAdded || isFlowsheetParameterAdded ?
                    null :
                    context.NameMap.Values.Cast<IModelBase>().ToList();

                if (isSolveRequired)
                {
                    // Marks the top object as needing analysis before the analyze/solve call below
                    // runs.
                    sim.SetNeedsSolveAnalyzeForTopObject();
                }

                // Scenarios are parsed and the simulation saved even when no solve is needed.
                InvokeAnalyzeAndSolveSimulationAndSaveSimulation(isSolveRequired, sim, models);

                // Update In Progress context
                sim.GetInProgressContext().IsCopyOrPasteInProgress = false;
            }
        }

        // ------------------------------------------------------
        /// <summary>
        ///     Paste partial data
        /// </summary>
        /// <param name="sessionId">Session Id</param>
        /// <param name="context">Copy Paste context</param>
        /// <param name="simLoadContext">Simulation load context</param>
        /// <param name="isFlowsheetVariableAdded">Is flowsheet variable added?</param>
        /// <param name="isFlowsheetParameterAdded">Is flowsheet parameter added?</param> 
        private void PastePartialData(int sessionId, CopyPasteContext context, ISimLoadContext simLoadContext, out bool isFlowsheetVariableAdded, out bool isFlowsheetParameterAdded)
        {
            // Models must be loaded first: connectors are rewired through the NameMap entries that
            // model loading creates.
            PasteModelData(sessionId, context, simLoadContext);
            PasteConnectionsData(context);
            // Runs after connections so connectors, now in NameMap, also get their values
            // restored; it also rebuilds PastedSimObjects from NameMap.
            PasteVariableData(context);

            // Flowsheet variables and parameters are added after PasteVariableData, because that
            // step replaces the PastedSimObjects list and anything added earlier would be dropped
            // from the result.
            isFlowsheetVariableAdded = PasteFlowsheetVariable(context);
            isFlowsheetParameterAdded = PasteFlowsheetParameter(context);

            // References get the same MapOfFlowsheetVarParams that the variable and parameter
            // creation above received.
            PasteReferenceData(context);
        }

        // ------------------------------------------------------
        /// <summary>
        ///     Paste FULL data
        /// </summary>
        /// <param name="sessionId">Session Id</param>
        /// <param name="context">Copy Paste context</param>
        /// <param name="simLoadContext">Simulation load context</param>
        /// <param name="isFlowsheetVariableAdded">True, if flowsheet variables are added</param>
        /// <param name="isFlowsheetParameterAdded">True, if flowsheet parameters are added</param>
        private void PasteFullData(int sessionId, CopyPasteContext context, ISimLoadContext simLoadContext, out bool isFlowsheetVariableAdded, out bool isFlowsheetParameterAdded)
        {
            // Same ordering constraints as the partial paste; the extra steps place shapes,
            // trends, profiles, tables and thermo diagrams, which are not added to NameMap and so
            // do not trigger a solve by themselves.
            PasteModelData(sessionId, context, simLoadContext);
            PasteShapeData(context);
            PasteConnectionsData(context);
            PasteVariableData(context);
            // Trends and profiles are created before their graphical references, which are looked
            // up by the old names in the copied XML.
            PasteTrendObjects(context);
            PasteProfileObjects(context);

            isFlowsheetVariableAdded = PasteFlowsheetVariable(context);
            isFlowsheetParameterAdded = PasteFlowsheetParameter(context);

            PasteReferenceData(context);
            PasteTables(context);
            PasteHeatCurves(context);
            PastePhaseEnvelopes(context);
            PasteBVLEDiagrams(context);
            PasteTernaryPhaseDiagrams(context);
        }

        // ------------------------------------------------------
        private static void SyncGlobalStatesFromTheLastEntries(ISimulation sim)
        {
            // Sync the specified parameter values
            foreach (var p in sim.GlobalsContainer.GlobalParametersRef)
            {
                // Each key holds a list, and only its last entry is synced; with three entries the
                // index is 2.
                var ndx = p.Value.Count - 1;
                IParameterInstance parameterInstance = sim.GlobalsContainer.GlobalParametersRef[p.Key][ndx];
                sim.GlobalsContainer.SyncGlobalParametersFrom(parameterInstance);
            }

            // Sync the specified variable values
            foreach (var v in sim.GlobalsContainer.GlobalVariablesRef)
            {
                // Variables are synced by object id, taken from the last entry of each key's list,
                // in the same way as the parameters above.
                var ndx = v.Value.Count - 1;
                long variableObjectId = sim.GlobalsContainer.GlobalVariablesRef[v.Key][ndx];
                sim.GlobalsContainer.SyncGlobalVariablesFrom(variableObjectId);
            }
        }

        /// <summary>
        /// For each copied Trend, creates the trend, then places its graphical reference, found in
        /// the copied XML by the trend's old name.
        /// </summary>
        private void PasteTrendObjects(CopyPasteContext context)
        {
            XElement trends = context.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "Trends");
            if (trends == null)
            {
                return;
            }

            var trendElements = trends.Elements(Flowsheet.XNamespaceZaldeLin + "Trend");
            foreach (var trendElement in trendElements)
            {
                // Null means the import did not yield a Trend, so no reference is placed for it.
                var newTrendName = CreateTrendFromXml(trendElement);
                if (newTrendName == null)
                {
                    continue;
                }

                // The reference element still carries the copied name, so it is found by the old
                // name while the new name is used to create it.
                var oldTrendName = (string)trendElement.Element(Flowsheet.XNamespaceZaldeLin + "Name");
                // May be null; SetModelGraphicalFlowsheetName ignores null and
                // PasteTrendReferenceData then adds a default reference at the paste position.
                var trendReference = GetReferenceXElement(context.CopiedSimObjectsXml, oldTrendName);
                SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId , trendReference);
                PasteTrendReferenceData(context.Position, trendReference, newTrendName);
            }
        }

        /// <summary>
        /// Same flow as PasteTrendObjects, applied to the Profiles section.
        /// </summary>
        private void PasteProfileObjects(CopyPasteContext context)
        {
            XElement profiles = context.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "Profiles");
            if (profiles == null)
            {
                return;
            }

            var profileElements = profiles.Elements(Flowsheet.XNamespaceZaldeLin + "Profile");
            foreach (var profileElement in profileElements)
            {
                // CreateProfileFromXml reads .Name from the import result directly, so this check
                // only catches a profile with a null name.
                var newProfileName = CreateProfileFromXml(profileElement);
                if (newProfileName == null)
                {
                    continue;
                }

                var oldProfileName = (string)profileElement.Element(Flowsheet.XNamespaceZaldeLin + "Name");
                var profileReference = GetReferenceXElement(context.CopiedSimObjectsXml, oldProfileName);
                SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId, profileReference);
                PasteProfileReferenceData(context.Position, profileReference, newProfileName);
            }
        }

        // ------------------------------------------------------
        /// <summary>
        ///     Initiate Paste operation
        /// </summary>
        private ISimulation InitiateSimulationPaste()
        {
            // The flowsheet's TopObject must be an ISimulation; the cast throws otherwise.
            ISimulation sim = (ISimulation)flowsheet.TopObject;

            // Integration is stopped before any object is added.
            sim.StopIntegrating();

            sim.GetInProgressContext().IsCopyOrPasteInProgress = true;
            return sim;
        }

        // ------------------------------------------------------
        private static void ReloadVariableAttributes(CopyPasteContext context)
        {
            // XmlModels is set only when the copied XML had a Models section; without it nothing
            // is reloaded, including the connection-model entries below.
            if (context.XmlModels == null) return;
            // A separate ModelLoader, tied to the current simulation through the
            // VariablePropertySetter, is built only to reload variable attributes; models
            // themselves were created with context.ModelLoader.
            var variableReader =
                new VariableReader(
                    new VariablePropertySetter
                    {
                        CurrentSimulation = context.Simulation
                    });
            ModelLoader modelLoader =
                new ModelLoader(new ParameterReader(), new GraphicalDataLoader(), new FluidTypeLoader(), variableReader,
                    new ModelInitializer());
            foreach ( XElement modelElement in context.XmlModels )
            {
                ReloadModelVariables( context, modelElement, modelLoader );
            }
            // Each entry's XML in ConnectionModelToUsingModelMap is reloaded the same way as the
            // pasted models.
            foreach ( string connModel in context.ConnectionModelToUsingModelMap.Keys )
            {
                XElement usingModelXml = context.ConnectionModelToUsingModelMap[connModel];
                ReloadModelVariables( context, usingModelXml, modelLoader );
            }
        }

        // ------------------------------------------------------
        private static void ReloadModelVariables( CopyPasteContext context, XElement modelElement, ModelLoader modelLoader )
        {
            // load the Variable Attribute values from the overwritten copy/paste XML 
            XElement nameElement = GetNameElement( modelElement );
            // By now CreateModelFromXml has overwritten this Name element with the new unique
            // name, so the lookup matches against the pasted models' current names, not the old
            // names used as NameMap keys.
            if ( nameElement != null )
            {
                string modelName = nameElement.Value;
                IModelBase newModel = GetModelFromNameMap( context, modelName );
                if ( newModel != null )
                {
                    // Attributes are reloaded only for models that have variables in their tree,
                    // but the list, even an empty one, is always cached for the model.
                    List<IVariableInstance> variables = GetVariablesRecursive( newModel );
                    if ( variables.Count > 0 )
                    {
                        modelLoader.ReloadVariableAttributesFromXml( newModel, modelElement );
                    }
                    context.VariablesCache[newModel] = variables;
                }
            }
        }

        // ------------------------------------------------------
        private static IModelBase GetModelFromNameMap( CopyPasteContext context, string modelName )
        {
            // Searches NameMap values by exact, case-sensitive Name and returns null when none
            // matches.
            return context.NameMap.Values.FirstOrDefault( m => m.Name == modelName );
        }

        // ------------------------------------------------------
        private static XElement GetNameElement( XElement modelElement )
        {
            return modelElement.Element(Flowsheet.XNamespaceZaldeLin + "Name");
        }

        // ------------------------------------------------------
        private void InvokeAnalyzeAndSolveSimulationAndSaveSimulation(bool isSolveRequired, ISimulation sim, List<IModelBase> models)
        {
            // Scenarios are parsed on every paste, whether or not a solve follows.
            sim.ParseScenarios(true);

            if (isSolveRequired)
            {
                sim.AnalyzeAndSolveSimulation( models );
            }

            // The revision is bumped before saving so every completed paste is saved as a new
            // revision.
            sim.Revision++;
            sim.Save(true);
        }

        /// <summary>
        /// Returns null when the import produced nothing or produced something other than a Trend.
        /// </summary>
        private string CreateTrendFromXml(XElement trendElement)
        {
            var createdObject = CreateObjectFromXml(trendElement);
            if (createdObject is Trend)
            {
                return createdObject.Name;
            }

            return null;
        }

        private string CreateProfileFromXml(XElement profileXElement)
        {
            // Unlike trends, the result is not type-checked and its Name is read directly.
            return ProfileImportExportMethods.CreateProfileFromXml(flowsheet, XNamespaceZaldeLin, profileXElement)
                .Name;
        }

        /// <summary>
        /// Delegates only to the trend import, so it is used for trends alone.
        /// </summary>
        private ISimObject CreateObjectFromXml(XElement modelXElement)
        {
            return TrendImportExportMethods.CreateTrendsFromXml(flowsheet, XNamespaceZaldeLin, modelXElement);
        }

        // ------------------------------------------------------
        private void PasteReferenceData(CopyPasteContext context)
        {
            // Reference elements are direct children of the copied root; each is shifted by the
            // paste position, given an Icon if it lacks one, assigned the owner flowsheet, and
            // then created.
            var referenceElements = context.CopiedSimObjectsXml.Elements(Flowsheet.XNamespaceZaldeLin + "Reference");
            foreach (var referenceElement in referenceElements)
            {
                SetPlaceableObjectPosition(referenceElement, context.Position);
                // Called for its side effect: it adds GraphicData/Icon elements when the reference
                // has no Icon descendant.
                GetIcons(referenceElement);
                SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId, referenceElement);
                CreateSimulationReferencesFromXml(referenceElement,
                     context.PastedSimObjects,
                    context.NameMap, context.MapOfFlowsheetVarParams);
            }
        }

        // ------------------------------------------------------
        private bool PasteFlowsheetVariable(CopyPasteContext context)
        {
            // Becomes true as soon as one Variable element exists, even if creating it returns
            // null; two elements that both fail still report true and force a solve.
            bool isFlowsheetVariableAdded = false;
            var variableElements = context.CopiedSimObjectsXml.Elements(Flowsheet.XNamespaceZaldeLin + "Variable");

            foreach (var flowsheetVar in variableElements)
            {
                CreateFlowsheetVariableFromXml(flowsheetVar, context);
                isFlowsheetVariableAdded = true;
            }

            return isFlowsheetVariableAdded;
        }

        // ------------------------------------------------------
        private bool PasteFlowsheetParameter(CopyPasteContext context)
        {
            // Same rule as PasteFlowsheetVariable: any Parameter element reports true, whatever
            // the creation result.
            bool isFlowsheetParameterAdded = false;
            var parameterElements = context.CopiedSimObjectsXml.Elements(Flowsheet.XNamespaceZaldeLin + "Parameter");

            foreach (var flowsheetParam in parameterElements)
            {
                CreateFlowsheetParameterFromXml(flowsheetParam, context);
                isFlowsheetParameterAdded = true;
            }

            return isFlowsheetParameterAdded;
        }

        // ------------------------------------------------------
        private bool PasteFlowsheetEquationData(CopyPasteContext context)
        {
            // Added equations are detected by comparing counts before and after: 5 before and 7
            // after returns true, while a paste with no Equation elements leaves the count
            // unchanged and returns false.
            int countOfAllEquationsBeforePaste = flowsheet.GetEquations().Count();
            foreach (XElement equationElement in EquationElements(context))
            {
                PasteFlowsheetEquationDataPastSimObject( context, equationElement );
            }

            bool isEquationAdded = flowsheet.GetEquations().Count() > countOfAllEquationsBeforePaste;
            return isEquationAdded;
        }

        // ------------------------------------------------------
        private static IEnumerable<XElement> EquationElements(CopyPasteContext context)
        {
            return context.CopiedSimObjectsXml.Elements(Flowsheet.XNamespaceZaldeLin + "Equation");
        }

        // ------------------------------------------------------
        private void PasteFlowsheetEquationDataPastSimObject( CopyPasteContext context, XElement equationElement )
        {
            // Shifts the equation's X/Y in the XML before it is read back into the new equation.
            SetPlaceableObjectPosition(equationElement, context.Position);

            // Old model names in the formula are replaced by the pasted models' new names, and
            // flowsheet variable and parameter names by their mapped names.
            string updatedFormula = GetUpdatedFormula(context.NameMap, context.MapOfFlowsheetVarParams, GetFormula(equationElement),
                GetVarNamesInEquation(equationElement));

            string oldEquationName = GetEquationName(equationElement);
            // The clash check ignores case and sees equations pasted earlier in the same loop; on
            // a clash AddEquation gets a null name instead of the old one.
            IEquation equation =
                flowsheet.GetEquations()
                    .FirstOrDefault(a => a.Name.Equals(oldEquationName, StringComparison.OrdinalIgnoreCase));
            equation = equation != null ? AddEquation(null, updatedFormula) : AddEquation(oldEquationName, updatedFormula);

            SetModelGraphicalFlowsheetName( context.Position.OwnerFlowsheetId, equationElement );

            // The added equation is cast to IFlowsheetEquation so its remaining XML data and
            // per-mode settings can be applied.
            IFlowsheetEquation equationTengible = (IFlowsheetEquation)equation;
            EquationImportExportMethods.UpdateFlowsheetEquationFromXml(equationTengible, Flowsheet.XNamespaceZaldeLin, equationElement);
            flowsheet.UpdateFlowsheetEqnForModes(equationTengible);
            // Equations are appended to the list that PostPasteVariableData built, when that list
            // exists.
            context.PastedSimObjects?.Add( equation );
        }

        /// <summary>
        /// Builds a map from each name listed for the equation to its replacement, then rewrites
        /// the formula with it. For a NameMap of "E-100" to a model now named "E-101" and the
        /// listed name "E-100.T", the map gets "E-100.T" to "E-101.T", and that key is then matched
        /// within the formula.
        /// </summary>
        internal static string GetUpdatedFormula(IReadOnlyDictionary<string, IModelBase> nameMap,  IReadOnlyDictionary<string, string> varParamMap, string equationFormula, string[] varNamesInEquation )
        {
            IReadOnlyDictionary<string, string> updatedVarParamMap = UpdateMapOfFlowsheetVarParams(nameMap, varParamMap, varNamesInEquation);
            return UpdateFormula(equationFormula, updatedVarParamMap);
        }

        private static IReadOnlyDictionary<string, string> UpdateMapOfFlowsheetVarParams(IReadOnlyDictionary<string, IModelBase> nameMap, IReadOnlyDictionary<string, string> varParamMap, string[] varNamesInEquation)
        {
            // Without a name list the map is null and UpdateFormula returns the formula unchanged.
            if (varNamesInEquation == null)
            {
                return null;
            }

            // Keys are kept in LengthComparer order, so UpdateFormula tries them in that order at
            // each position and takes the first that matches.
            var toReturn = new SortedDictionary<string, string>(new LengthComparer());

            // A single-segment name found in varParamMap (ignoring case) maps to its new flowsheet
            // variable or parameter name; otherwise, if the segment before the first dot is an old
            // model name in nameMap, only that segment is replaced by the model's current name;
            // any other name maps to itself.
            foreach (string varParamName in varNamesInEquation)
            {
                string[] names = varParamName.Split('.');
                if (names.Length == 1 && varParamMap != null && varParamMap.Any(a => a.Key.Equals(names[0], StringComparison.OrdinalIgnoreCase)))
                {
                    // With varParamMap mapping "fv1" to "FV2", the listed name "FV1" matches
                    // ignoring case and is stored under "FV1" with value "FV2".
                    string value = varParamMap.First(a => a.Key.Equals(names[0], StringComparison.OrdinalIgnoreCase)).Value;
                    toReturn.Add(names[0], value);
                }
                else if (nameMap != null && nameMap.Any(a => a.Key.Equals(names[0], StringComparison.OrdinalIgnoreCase)))
                {
                    IModelBase value = nameMap.First(a => a.Key.Equals(names[0], StringComparison.OrdinalIgnoreCase)).Value;
                    names[0] = value.Name;
                    string val = String.Join(".", names);
                    toReturn.Add(varParamName, val);
                }
                else
                {
                    // Unchanged names are still entered as keys, mapping to themselves, so they
                    // are matched and skipped like any other key.
                    toReturn.Add(varParamName, varParamName);
                }
            }

            return toReturn;
        }

        private static string UpdateFormula(string formula, IReadOnlyDictionary<string, string> varParamMap)
        {
            // An empty formula or empty map leaves the formula as it is.
            if (string.IsNullOrEmpty(formula) || varParamMap == null || varParamMap.Count == 0)
            {
                return formula;
            }

            string newFormula = formula;
            // diff tracks where position i of the original formula now sits in newFormula, which
            // grows or shrinks as keys are replaced by longer or shorter values.
            int diff = 0;
            for (int i = 0; i < formula.Length; i++)
            {
                foreach (KeyValuePair<string, string> variableValue in varParamMap)
                {
                    int strLength = variableValue.Key.Length;
                    int valueLength = variableValue.Value.Length;
                    // Matching ignores case and is bounds-checked, so a key is never compared past
                    // the end of the formula.
                    if (formula.Length >= (i + strLength) && formula.Substring(i, strLength).Equals(variableValue.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        newFormula = StringUtilities.ReplaceAt(newFormula, variableValue.Value, diff, strLength);
                        // Jumps i to the last character of the matched key; the loop's i++ then
                        // moves past it.
                        i = i + strLength - 1;
                        // Together with the diff++ below, a match advances diff by the full value
                        // length; replacing a 7-character key with a 7-character value at diff 0
                        // moves diff to 7.
                        diff = diff + (valueLength - 1);
                        // The longest key that matches here wins; the others are not tried at the
                        // shifted position.
                        break;
                    }
                }

                // Every original character that is not part of a match advances diff by one.
                diff++;
            }

            return newFormula;
        }

        private IEquation AddEquation(string name, string formula)
        {
            // A null name is passed through when the copied name clashed with an existing
            // equation.
            return flowsheet.AddFlowsheetEquation(name, formula);
        }

        private static string GetFormula(XElement equationElement)
        {
            return (string)equationElement.Element(Flowsheet.XNamespaceZaldeLin + "Formula");
        }

        private static string GetEquationName(XElement equationElement)
        {
            return (string)equationElement.Element(Flowsheet.XNamespaceZaldeLin + "Name");
        }

        private static string[] GetVarNamesInEquation(XElement equationElement)
        {
            // VariableNames is split on commas with no trimming, so any spaces stay part of the
            // names; a missing element yields null.
            return ((string)equationElement.Element(Flowsheet.XNamespaceZaldeLin + "VariableNames"))?.Split(new[] { ',' });
        }

        private void PasteTrendReferenceData(GraphicalProperties position, XElement trendElement, string newTrendName)
        {
            // A missing reference element falls back to a default trend reference at the paste
            // position.
            if (trendElement != null)
            {
                SetPlaceableObjectPosition(trendElement, position);
                GraphicalDataImportExportMethods.CreateTrendReferenceFromXml(flowsheet, Flowsheet.XNamespaceZaldeLin, trendElement,
                    newTrendName);
            }
            else
            {
                TrendReference.AddTrendReference(flowsheet, newTrendName, position);
            }
        }

        private void PasteProfileReferenceData(GraphicalProperties position, XElement profileElement, string newProfileName)
        {
            if (profileElement != null)
            {
                SetPlaceableObjectPosition(profileElement, position);
                GraphicalDataImportExportMethods.CreateProfileReferenceFromXml(flowsheet, Flowsheet.XNamespaceZaldeLin, profileElement,
                    newProfileName);
            }
            else
            {
                ProfileReference.AddProfileReference(flowsheet, newProfileName, position);
            }
        }

        private static XElement GetReferenceXElement(XContainer xml, string oldPlotName)
        {
            // Finds the first Reference child whose Name equals the old name, using the x prefix
            // from ModelLoader.Namespaces, and returns null when none matches.
            return xml.XPathSelectElement("./x:Reference[x:Name='" + oldPlotName + "']", ModelLoader.Namespaces);
        }

        /// <summary>
        /// Offsets the element's X and Y children by the paste position.
        /// </summary>
        private static void SetPlaceableObjectPosition(XContainer modelXElement, GraphicalProperties position)
        {
            SetCoordinateValue("X", position.X, modelXElement);
            SetCoordinateValue("Y", position.Y, modelXElement);
        }

        private static void SetCoordinateValue(string offSet, double offsetChange, XContainer xElement)
        {
            // A missing coordinate is added with the offset as its value, as if it had been 0; an
            // existing one is parsed with the invariant culture and increased, so X of 100 pasted
            // at X 50 becomes 150.
            XElement elementPointer = xElement.Element(Flowsheet.XNamespaceZaldeLin + offSet);
            if (elementPointer == null)
            {
                xElement.Add(new XElement(Flowsheet.XNamespaceZaldeLin + offSet, offsetChange));
            }
            else
            {
                elementPointer.SetValue(
                    double.Parse(elementPointer.Value, CultureInfo.InvariantCulture) + offsetChange);
            }
        }

        // ------------------------------------------------------
        private void CreateFlowsheetVariableFromXml(XElement modelXElement, CopyPasteContext context)
        {
            var pastedSimObjects = context.PastedSimObjects;

            var flowsheetVariable = GraphicalDataImportExportMethods
                .CreateFlowsheetVariableFromXml(flowsheet, modelXElement, context.MapOfFlowsheetVarParams);
            // Failed creations are skipped, but PasteFlowsheetVariable still counts the element as
            // added.
            if (flowsheetVariable != null)
            {
                pastedSimObjects.Add(flowsheetVariable);
            }
        }

        // ------------------------------------------------------
        private void CreateFlowsheetParameterFromXml(XElement modelXElement, CopyPasteContext context)
        {
            var pastedSimObjects = context.PastedSimObjects;
            var flowsheetParameter = GraphicalDataImportExportMethods
                .CreateFlowsheetParameterFromXml(flowsheet, modelXElement, context.MapOfFlowsheetVarParams);
            // As with variables, a null parameter is not listed, but the caller still reports a
            // parameter as added.
            if (flowsheetParameter != null)
            {
                pastedSimObjects.Add(flowsheetParameter);
            }
        }

        private void CreateSimulationReferencesFromXml(XElement modelXElement,  List<ISimObject> pastedSimObjects, Dictionary<string, IModelBase> nameMap, IReadOnlyDictionary<string, string> varParamMap)
        {
            var createdObject = GraphicalDataImportExportMethods.CreateSimulationReferencesFromXml( flowsheet, modelXElement, nameMap, varParamMap );
            if ( createdObject != null )
            {
                // Only objects whose exact type is VariableReference join the pasted list; other
                // references are created but not returned.
                if ( createdObject.GetType() == typeof( VariableReference ) )
                {
                    pastedSimObjects.Add( createdObject );
                }
            }
        }

        // ------------------------------------------------------
        private void PasteConnectionsData(CopyPasteContext context)
        {
            // Each connector is rewired from old model names to the pasted models, connected only
            // if its from-port survived, moved to the paste position, and then registered in
            // NameMap so it is solved, gets its values restored and is returned.
            foreach (var portConnection in context.PortConnectors)
            {
                var connector = portConnection.Value;

                // Ports resolve through NameMap, so every model must already be loaded at this
                // point.
                UpdateFromPort(context.NameMap, connector);
                UpdateToPort(context.NameMap, connector);

                if (connector.FromPort != null)
                {
                    connector.Connect(true, false);
                    connector.UpdateConnectorParentCanvasGraphicalData();
                }

                connector.UpdateConnectorPosition(context.Position);

                // Stored under its PortConnectors key, turning NameMap into the full set of pasted
                // models and connectors.
                context.NameMap[portConnection.Key] = (IModelBase)connector;

                if (connector is IConnectionModel connToModify)
                {
                    // A connection model's referenced model is moved onto the canvas of the target
                    // flowsheet as well.
                    connToModify.ReferencedModelInstance.GraphicalContainer.GetOrCreateParentCanvas().SetOwnerGraphicalFlowsheetId(context.Position.OwnerFlowsheetId);
                }
            }

            // Overridden parameter and variable values are loaded only after every connector has
            // been wired.
            context.LoadModelConnectorOverriddenParameterVariableValues();

            PostPasteConnectionsData(context);
        }

        /// <summary>
        /// Creates a model from XML.
        /// </summary>
        /// <param name="context">Copy Paste context</param>
        /// <param name="modelXml">Model XML to be created.</param>
        /// <param name="sessionId">The session id.</param>
        /// <param name="simLoadContext">Sim Load Context</param>
        private void CreateModelFromXml(CopyPasteContext context, XElement modelXml, int sessionId, ISimLoadContext simLoadContext)
        {
            // A model element without a Name is skipped entirely and never loaded.
            XElement modelName = modelXml.Element(Flowsheet.XNamespaceZaldeLin + "Name");
            if (modelName != null)
            {
                string oldModelName = modelName.Value;
                // The unique name starts counting from NameStartingNumber, or from 1 when that
                // element is missing.
                string newModelName = GetUniqueNameForModel(modelXml, modelName);
                // The Name element is overwritten in place; ReloadModelVariables later relies on
                // it holding the new name.
                modelName.SetValue(newModelName);
                // A per-model port map keyed by the renamed port paths is handed to the loader
                // instead of the shared map.
                var portConnectionsMap = new Dictionary<string, List<string>>(context.PortConnectionsMap.Count);
                UpdatePortRelativeNameWithNewModelNameForPastingModel(context.MapOfModelAndPorts, context.PortConnectionsMap,
                    oldModelName, newModelName, portConnectionsMap);

                IModelBase newModel = context.ModelLoader.Load(
                    sessionId,
                    (ISimulation)flowsheet.TopObject,
                    flowsheet,
                    modelXml,
                    portConnectionsMap,
                    context.MapOfNewAndOldStreamNames,
                    context.OverrideParamVarValue,
                    simLoadContext
                    );

                // NameMap records old name to new model, where the new model is the first element
                // of the loaded Submodel's array; the cast throws if Load returns something other
                // than a Submodel.
                context.NameMap[oldModelName] = (IModelBase)((Submodel)newModel).Arr.Element[0];
            }
        }

        /// <summary>
        ///     Post copy paste Connections data operations
        /// </summary>
        /// <param name="context">Copy Paste Context</param>
        private static void PostPasteConnectionsData(CopyPasteContext context)
        {
            context.IsPasteInProgress = false;
        }

        /// <summary>
        ///     Update Port To properties of the copied Models
        /// </summary>
        /// <param name="nameMap">Map of copied Object and its Name</param>
        /// <param name="connector">Connector</param>
        private void UpdateToPort(Dictionary<string, IModelBase> nameMap, IPortConnector connector)
        {
            // Replaces the segment before the first dot of the to-port path with the mapped
            // model's new name; "M1.Out" with M1 mapped to a model named "M2" becomes "M2.Out". If
            // that port does not exist, only ToReference is cleared; if M1 was not pasted, both
            // the port and ToReference are cleared.
            if (connector.ToPort != null)
            {
                var toReference = ((Connector)connector).FirstCanvasGraphicalObject();
                var portNameToUpdate = connector.ToPort.RelativePath.Split('.');
                if (nameMap.TryGetValue(portNameToUpdate[0], out var model))
                {
                    portNameToUpdate[0] = model.Name;
                    var key = new RelativeKey(flowsheet.SourceModelType, string.Join(".", portNameToUpdate));
                    var portInstance = flowsheet.FindPortInstance(key.RelativePath);
                    if (portInstance != null)
                    {
                        connector.ToPort = key;
                        toReference.SetSValue("ToReference", ((IGraphicalContainer)model).FirstCanvasGraphicalObject().Name);
                    }
                    else
                    {
                        toReference.SetSValue("ToReference", null);
                    }
                }
                else
                {
                    connector.ToPort = null;
                    toReference.SetSValue("ToReference", null);
                }
            }
        }

        /// <summary>
        ///     Update Port From properties of the copied Models
        /// </summary>
        /// <param name="nameMap">Map of copied Object and its Name</param>
        /// <param name="connector">Connector</param>
        private void UpdateFromPort(Dictionary<string, IModelBase> nameMap, IPortConnector connector)
        {
            // Mirrors UpdateToPort for the from-port; a cleared FromPort then keeps
            // PasteConnectionsData from connecting the connector.
            if (connector.FromPort != null)
            {
                var fromReference = ((Connector)connector).FirstCanvasGraphicalObject();
                var portNameToUpdate = connector.FromPort.RelativePath.Split('.');

                if (nameMap.TryGetValue(portNameToUpdate[0], out var model))
                {
                    portNameToUpdate[0] = model.Name;
                    var key = new RelativeKey(flowsheet.SourceModelType, string.Join(".", portNameToUpdate));
                    var portInstance = flowsheet.FindPortInstance(key.RelativePath);

                    if (portInstance != null)
                    {
                        connector.FromPort = new RelativeKey(flowsheet.SourceModelType, string.Join(".", portNameToUpdate));
                        fromReference.SetSValue("FromReference", ((IGraphicalContainer)model).FirstCanvasGraphicalObject().Name);
                    }
                    else
                    {
                        fromReference.SetSValue("FromReference", null);
                    }
                }
                else
                {
                    connector.FromPort = null;
                    fromReference.SetSValue("FromReference", null);
                }
            }
        }

        /// <summary>
        ///     Paste Shape data
        /// </summary>
        /// <param name="copyPasteContext">Copy Paste Context</param>
        private void PasteShapeData(CopyPasteContext copyPasteContext)
        {
            // Shapes are placed in the full paste only; each shape is shifted, assigned the owner
            // flowsheet, and then created.
            var shapeXml = GetShapesElement(copyPasteContext);
            if (shapeXml == null)
            {
                return;
            }

            foreach (var shapeXElement in GetShape(shapeXml))
            {
                SetCoordinateValue("X", copyPasteContext.Position.X, shapeXElement);
                SetCoordinateValue("Y", copyPasteContext.Position.Y, shapeXElement);
                SetModelGraphicalFlowsheetName(copyPasteContext.Position.OwnerFlowsheetId, shapeXElement);

                GraphicalDataImportExportMethods.CreateShapeFromXml(flowsheet, shapeXElement);
            }
        }

        private static XElement GetShapesElement(CopyPasteContext copyPasteContext)
        {
            return copyPasteContext.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "Shapes");
        }

        private static IEnumerable<XElement> GetShape(XElement root)
        {
            return root.Elements(Flowsheet.XNamespaceZaldeLin + "Shape");
        }

        // ------------------------------------------------------
        private void PasteModelData(int sessionId, CopyPasteContext context, ISimLoadContext simLoadContext)
        {
            // Only the Models section is read; without it no models are created and XmlModels
            // stays unset.
            var models = context.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "Models");
            if (models == null)
            {
                return;
            }

            // XmlModels is a lazy query, so it is enumerated again by ReloadVariableAttributes and
            // yields the same elements, including the renames made below.
            context.XmlModels = models.Elements(Flowsheet.XNamespaceZaldeLin + "Model");
            foreach (XElement modelElement in context.XmlModels)
            {
                // Position and owner flowsheet are written into the XML before loading so the
                // model is created at its pasted location.
                SetGraphicalPositionFromXmlData(context, modelElement);
                CreateModelFromXml(context, modelElement, sessionId, simLoadContext);
            }
        }

        /// <summary>
        ///     Find Unique name.
        /// </summary>
        /// <param name="modelXElement">Model XML</param>
        /// <param name="oldNameNode">Old Node</param>
        private string GetUniqueNameForModel(XElement modelXElement, XElement oldNameNode)
        {
            // Defaults to 1 when the element is missing; a value that is not an integer throws
            // from the cast.
            int startingNumber = TryGetElementValue(modelXElement, Flowsheet.XNamespaceZaldeLin + "NameStartingNumber");
            return ModelImportExportMethods.GetUniqueName((ISimulation)flowsheet.TopObject, flowsheet, oldNameNode.Value, startingNumber);
        }

        // ------------------------------------------------------
        private static int TryGetElementValue(XElement modelXElement, XName elementName)
        {
            var element = modelXElement.Element(elementName);
            if (element == null) return 1;
            return (int)element;
        }

        /// <summary>
        ///     Update Port Relative Name with New Model Name, when a model is getting pasted
        /// </summary>
        /// <param name="mapOfModelAndPorts">Map of Old Model and Ports</param>
        /// <param name="oldModelName">Old Model Name</param>
        /// <param name="newModelName">New Model Name</param>
        private static void UpdatePortRelativeNameWithNewModelNameForPastingModel(Dictionary<string, List<string>> mapOfModelAndPorts, Dictionary<string, List<string>> portConnectionsMap, string oldModelName, string newModelName, Dictionary<string, List<string>> newPortConnectionsMap)
        {
            // Ports are keyed as model name, dot, port path, and only the part before the first
            // dot is replaced: "P-1.Inlet" with new name "P-2" becomes "P-2.Inlet" and keeps its
            // connection list. A port with no dot gives i of -1, so the whole port name is
            // appended after the new name.
            if (mapOfModelAndPorts.TryGetValue(oldModelName, out var ports))
            {
                foreach (string port in ports)
                {
                    var connectionPorts = portConnectionsMap[port];

                    int i = port.IndexOf('.');
                    string newPort = newModelName + "." + port.Substring(i + 1, port.Length - i - 1);
                    newPortConnectionsMap.Add(newPort, connectionPorts);
                }
            }
        }

        /// <summary>
        ///     Set Graphical Position from XML data
        /// </summary>
        /// <param name="context">Copy Paste Context</param>
        /// <param name="modelXElement">Model XML</param>
        private void SetGraphicalPositionFromXmlData(CopyPasteContext context, XElement modelXElement)
        {
            // Offsets apply to the model's Icon data rather than to the model element, and only
            // the first Icon gets the owner flowsheet name.
            GraphicalProperties position = context.Position;
            SetModelCoordinateValue("X", position.X, modelXElement);
            SetModelCoordinateValue("Y", position.Y, modelXElement);
            var icons = GetIcons(modelXElement);
            SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId, icons.First());
        }

        /// <summary>
        /// Null containers are ignored. Without an OwnerFlowsheetName element, one is added only
        /// for a positive numeric id, holding the matching sub-flowsheet's name. An existing
        /// element is removed for id "0" and otherwise set to that name; First throws when no
        /// sub-flowsheet has the id.
        /// </summary>
        private void SetModelGraphicalFlowsheetName(string ownerFlowsheetId, XContainer modelXElement)
        {
            if (modelXElement == null)
            {
                return;
            }

            var ownerFlowSheetNameXElement = modelXElement.Elements(Flowsheet.XNamespaceZaldeLin + "OwnerFlowsheetName")
                .FirstOrDefault();
            if (ownerFlowSheetNameXElement == null)
            {
                if (long.TryParse(ownerFlowsheetId, out var graphicalFlowsheetId) && graphicalFlowsheetId > 0)
                {
                    IGraphicalFlowsheet graphicalFlowsheet = flowsheet.SubFlowsheets.First(t => t.ObjectId == graphicalFlowsheetId);
                    modelXElement.Add(new XElement(Flowsheet.XNamespaceZaldeLin + "OwnerFlowsheetName",
                        graphicalFlowsheet.Name));
                }
            }
            else
            {
                if (ownerFlowsheetId == "0")
                {
                    ownerFlowSheetNameXElement.Remove();
                    return;
                }

                var graphicalFlowsheet = flowsheet.SubFlowsheets.First(t =>
                    t.ObjectId == long.Parse(ownerFlowsheetId, CultureInfo.InvariantCulture));
                ownerFlowSheetNameXElement.SetValue(graphicalFlowsheet.Name);
            }
        }

        private static void SetModelCoordinateValue(string offSet, double offsetChange, XContainer modelXElement)
        {
            var icons = GetIcons(modelXElement);
            // Takes the first X or Y found under any Icon; when none exists, the coordinate is
            // added to the first Icon with the offset as its value.
            XElement elementPointer = icons.Elements(Flowsheet.XNamespaceZaldeLin + offSet).FirstOrDefault();
            if (elementPointer == null)
            {
                icons
                    .First()
                    .Add(new XElement(Flowsheet.XNamespaceZaldeLin + offSet, offsetChange));
            }
            else
            {
                elementPointer.SetValue(
                    double.Parse(elementPointer.Value, CultureInfo.InvariantCulture) +
                    offsetChange);
            }
        }

        private static IEnumerable<XElement> GetIcons(XContainer modelXElement)
        {
            // Descendants is searched, so an Icon at any depth counts, not just one under a direct
            // GraphicData child.
            var icons = modelXElement.Descendants(Flowsheet.XNamespaceZaldeLin + "Icon");
            if (!icons.Any())
            {
                var graphicData = modelXElement.Element(Flowsheet.XNamespaceZaldeLin + "GraphicData");
                if (graphicData == null)
                {
                    graphicData = new XElement(Flowsheet.XNamespaceZaldeLin + "GraphicData");
                    modelXElement.Add(graphicData);
                }

                var icon = new XElement(Flowsheet.XNamespaceZaldeLin + "Icon");
                graphicData.Add(icon);
            }

            // The returned query is lazy, so it also yields the Icon just added when enumerated,
            // and callers' First() always finds one.
            return icons;
        }

        /// <summary>
        ///     Layer to paste Variable data. Here different methods are invoked to paste variable data
        /// </summary>
        /// <param name="context">Copy Paste context</param>
        private static void PasteVariableData(CopyPasteContext context)
        {
            // Attributes are reloaded before values are copied so the value comparison sees the
            // reloaded state.
            ReloadVariableAttributes(context);
            PasteVariableDataNameMap(context);
        }

        /// <summary>
        ///     Paste variable data for Name Map
        /// </summary>
        /// <param name="context">Copy Paste Context</param>
        private static void PasteVariableDataNameMap(CopyPasteContext context)
        {
            // process all imported objects
            foreach (var item in context.NameMap)
            {
                // Keys are old names and values are the pasted models and connectors.
                var newModel = item.Value;
                string oldName = item.Key;

                // Variables come from VarsCache when present; otherwise the model's tree is walked
                // again.
                if (!context.VarsCache.TryGetValue(newModel, out var variables))
                {
                    variables = GetVariablesRecursive(newModel);
                }

                PasteVariableDataProcessVariables(context, variables, newModel, oldName);
            }

            PostPasteVariableData(context);
        }

        /// <summary>
        ///     Process variables for multiple streams
        /// </summary>
        /// <param name="context">Copy Paste Context</param>
        /// <param name="variables">Variables to be processed</param>
        /// <param name="newModel">Do model operation</param>
        /// <param name="oldName">Model Old Name</param>
        private static void PasteVariableDataProcessVariables(CopyPasteContext context, IList<IVariableInstance> variables,
            IModelBase newModel, string oldName)
        {
            string modelFullName = newModel.GetModelKernel()?.GetSubmodelFullName();
            foreach (var v in variables)
            {
                string newStreamName = null;
                string oldStreamName = null;

                bool isMultipleVar = false;
                string fullName = string.Empty;
                // Only variables registered in the primary-key dictionary can be treated as
                // multiple; the entry is cast to ModelKernel to read IsMultiple and
                // OriginalFullName.
                if (context.Simulation.PrimaryKeyVariableDictionary.TryGetValue(v.ObjectId, out (ISimObject Entry, int variableIndex) value))
                {
                    ModelKernel mk = (ModelKernel)value.Entry;
                    isMultipleVar = mk.IsMultiple;
                    fullName = mk.OriginalFullName;
                }

                if (isMultipleVar)
                {
                    // Only the first bracketed name is used: "Mixer.Feed[S2].T" gives token2
                    // ["S2", ".T"], and when MapOfNewAndOldStreamNames maps S2 to S1, the names
                    // become "[S2]" and "[S1]" for the lookup in UpdateVariableData.
                    string[] multivarToken = fullName.Split('[');
                    if (multivarToken.Length > 1)
                    {
                        var token2 = multivarToken[1].Split(']');
                        if (TryGetMapOfNewAndOldStreamNames(context, token2, ref oldStreamName))
                        {
                            newStreamName = "[" + token2[0] + "]";
                            oldStreamName = "[" + oldStreamName + "]";
                        }
                    }
                }

                PasteVariableDataProcessVariableData(context, v, newModel, oldName, oldStreamName,
                    newStreamName, modelFullName);
            }
        }

        /// <summary>
        ///     Request mapOfNewAndOldStreamNames to try get the stream name
        /// </summary>
        /// <param name="context">Copy Paste Context</param>
        /// <param name="token2">This parameter contains the first value that has new stream name</param>
        /// <param name="oldStreamName">Old Stream Name</param>
        private static bool TryGetMapOfNewAndOldStreamNames(CopyPasteContext context, string[] token2, ref string oldStreamName)
        {
            return context.MapOfNewAndOldStreamNames.TryGetValue(token2[0], out oldStreamName);
        }

        /// <summary>
        /// Process the Model variables 
        /// </summary>
        /// <param name="context">Copy Paste Context</param>
        /// <param name="v">Variable Instance</param>
        /// <param name="newModel">New Model</param>
        /// <param name="oldName">Old Name of the Model</param>
        /// <param name="oldStreamName">Old Stream Name.This value may not be null</param>
        /// <param name="newStreamName">New Stream Name.This value may not be null</param>
        /// <param name="modelFullName">Model full name</param>
        private static void PasteVariableDataProcessVariableData(CopyPasteContext context, IVariableInstance v,
            IModelBase newModel, string oldName, string oldStreamName, string newStreamName, string modelFullName = null)
        {
            // Works on the wrapped Variable by reference; v must be a VariableWrapper or the cast
            // throws.
            ref Variable variableRef = ref ((VariableWrapper)v).VariableRef;
            // Scalars report size 0 and are visited once, at index 0.
            int coerceArraySize = v.ArraySize > 0 ? v.ArraySize : 1;
            string arrayIndexName = null;
            var owner = (ModelKernel)v.Owner;
            for (int arrayIndex = 0; arrayIndex < coerceArraySize; arrayIndex++)
            {
                string variableName = VariableSvc.GetVariableFullName(ref variableRef, owner, arrayIndex);
                if (!v.IsScalar)
                {
                    // Scalars keep a null index name, which UpdateValue receives as is.
                    arrayIndexName = VariableSvc.GetArrayElementIndexNameFromFullName(variableName);
                }

                UpdateVariableData(context, v, newModel, oldName, oldStreamName, newStreamName, variableName, arrayIndexName, arrayIndex);
            }
        }

        private static void UpdateVariableData(CopyPasteContext context, IVariableInstance v, IModelBase newModel, string oldName, string oldStreamName, string newStreamName, string variableName, string arrayIndexName, int arrayIndex)
        {
            // Converts the pasted full name back to the copied one, since VariableValue is keyed
            // by copied names: "M2.T" with new model M2 and old name M1 becomes "M1.T". Replace
            // changes every occurrence of the new name.
            string newVariableName = variableName.Replace(newModel.Name, oldName);
            if (oldStreamName != null)
            {
                newVariableName = newVariableName.Replace(newStreamName, oldStreamName);
            }

            // A value is written only when the copied data has one and it differs from the current
            // value.
            if (context.VariableValue.TryGetValue(newVariableName, out double value))
            {
                if (((VariableWrapper)v).GetValue(arrayIndex).ValuesDiffer(value))
                {
                    // The user-set flag comes from the variable found under the copied name in the
                    // main flowsheet, and is false when none is found.
                    var vv = context.Simulation.MainFlowsheet.FindVariable(newVariableName);

                    v.UpdateValue(value, vv?.IsSetByUser ?? false, context.Simulation.CurrentSimulationMode,
                        arrayIndexName, true);
                }
            }
        }

        private static void PostPasteVariableData(CopyPasteContext context)
        {
            // Replaces the pasted list with every NameMap value, so objects added to it earlier
            // are discarded.
            context.PastedSimObjects = context.NameMap.Select(item => (ISimObject)item.Value).ToList();
        }

        /// <summary>
        ///     Paste table data.
        /// </summary>
        /// <param name="context">Copy Paste context</param>
        private void PasteTables(CopyPasteContext context)
        {
            var tables = context.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "Tables");
            if (tables == null)
            {
                return;
            }

            // Each table's GraphicData is shifted and assigned the owner flowsheet before a new
            // TableLoader creates it.
            foreach (var tableElement in tables.Elements(Flowsheet.XNamespaceZaldeLin + "Table"))
            {
                var graphicData = tableElement.Element(Flowsheet.XNamespaceZaldeLin + "GraphicData");
                SetPlaceableObjectPosition(graphicData, context.Position);
                SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId, graphicData);

                var tableLoader = new TableLoader();
                tableLoader.LoadTable(flowsheet, tableElement);
            }
        }

        private void PasteHeatCurves(CopyPasteContext context)
        {
            // Each thermo-diagram step reads the same ThermoDiagrams section and takes only its
            // own child kind, here HeatCurve.
            var thermoDiagrams = context.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "ThermoDiagrams");
            if (thermoDiagrams == null)
            {
                return;
            }

            var elements = thermoDiagrams.Elements(Flowsheet.XNamespaceZaldeLin + "HeatCurve");
            foreach (var heatCurveElement in elements)
            {
                var graphicData = heatCurveElement.Element(Flowsheet.XNamespaceZaldeLin + "GraphicData");
                SetPlaceableObjectPosition(graphicData, context.Position);
                SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId, graphicData);
                HeatCurveImportExportMethods.CreateHeatCurveFromXml(flowsheet, XNamespaceZaldeLin, heatCurveElement);
            }
        }

        private void PastePhaseEnvelopes(CopyPasteContext context)
        {
            // Same as PasteHeatCurves, for PhaseEnvelope children.
            var thermoDiagrams = context.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "ThermoDiagrams");
            if (thermoDiagrams == null)
            {
                return;
            }

            var elements = thermoDiagrams.Elements(Flowsheet.XNamespaceZaldeLin + "PhaseEnvelope");
            foreach (var phaseEnvelopeElement in elements)
            {
                var graphicData = phaseEnvelopeElement.Element(Flowsheet.XNamespaceZaldeLin + "GraphicData");
                SetPlaceableObjectPosition(graphicData, context.Position);
                SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId, graphicData);
                PhaseEnvelopeImportExportMethods.CreatePhaseEnvelopeFromXml(flowsheet, XNamespaceZaldeLin, phaseEnvelopeElement);
            }
        }

        private void PasteBVLEDiagrams(CopyPasteContext context)
        {
            // Same as PasteHeatCurves, for BVLE children.
            var thermoDiagrams = context.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "ThermoDiagrams");
            if (thermoDiagrams == null)
            {
                return;
            }

            var elements = thermoDiagrams.Elements(Flowsheet.XNamespaceZaldeLin + "BVLE");
            foreach (var bvleElement in elements)
            {
                var graphicData = bvleElement.Element(Flowsheet.XNamespaceZaldeLin + "GraphicData");
                SetPlaceableObjectPosition(graphicData, context.Position);
                SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId, graphicData);
                BVLEImportExportMethods.CreateBVLEFromXml(flowsheet, XNamespaceZaldeLin, bvleElement);
            }
        }

        private void PasteTernaryPhaseDiagrams(CopyPasteContext context)
        {
            // Same as PasteHeatCurves, for Ternary children.
            var thermoDiagrams = context.CopiedSimObjectsXml.Element(Flowsheet.XNamespaceZaldeLin + "ThermoDiagrams");
            if (thermoDiagrams == null)
            {
                return;
            }

            var elements = thermoDiagrams.Elements(Flowsheet.XNamespaceZaldeLin + "Ternary");
            foreach (var ternaryPhaseElement in elements)
            {
                var graphicData = ternaryPhaseElement.Element(Flowsheet.XNamespaceZaldeLin + "GraphicData");
                SetPlaceableObjectPosition(graphicData, context.Position);
                SetModelGraphicalFlowsheetName(context.Position.OwnerFlowsheetId, graphicData);
                TernaryPhaseDiagramImportExportMethods.CreateTernaryPhaseDiagramFromXml(flowsheet, XNamespaceZaldeLin,
                    ternaryPhaseElement);
            }
        }

        // ------------------------------------------------------
        private static List<IVariableInstance> GetVariablesRecursive(IModelBase model)
        {
            // Collects depth-first: variables of every submodel tree, then of every port tree,
            // then the model's own variables.
            List<IVariableInstance> variables = new List<IVariableInstance>();

            // get submodel variables
            foreach (IModelBase submodel in model.GetAllModels())
            {
                variables.AddRange(GetVariablesRecursive(submodel));
            }

            // get port variables
            foreach (IModelBase port in model.GetPorts())
            {
                variables.AddRange(GetVariablesRecursive(port));
            }

            // get local variables
            variables.AddRange(model.GetVariables());

            return variables;
        }
    }
}
