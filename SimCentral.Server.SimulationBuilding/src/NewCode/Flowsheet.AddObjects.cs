/*
 * Creates and registers the objects a flowsheet holds, and reads and writes variable values by
 * name. Model instances are built through AddModel and recorded in submodels, after which the
 * instantiation handlers run. The simulation is then marked as needing analysis and solving. The
 * synchronous path re-parses external data, optimization sets and scenarios unless it is an
 * import. The async path does that parsing inside a tracked background task that analyzes, solves,
 * adds dynamic points and saves. Variable writes run under the simulation's analyze-solve lock,
 * may trigger a whole-simulation analyze and solve, and bump the simulation revision.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding;

namespace NewCode
{
    public partial class Flowsheet : IInternalFlowsheet, IIntModelBase
    {
        #region Graphical Object creation

        /// <summary>
        /// Reads the graphical container's dictionary through this property. AddVariableReference
        /// registers new references by adding to what this returns, so its duplicate check and
        /// insert both use this dictionary.
        /// </summary>
        public Dictionary<string, ICanvasGraphicalObject> GraphicalObjectsDictionary
        {
            get
            {
                return graphicalContainer.GraphicalObjectsDictionary;
            }
        }

        /// <summary>
        /// Passes this flowsheet to the container as the owner of the new object.
        /// </summary>
        public ICanvasGraphicalObject AddGraphicalObject(string name)
        {
            return graphicalContainer.AddGraphicalObject(this, name);
        }

        #endregion

        #region Add Model Functions

        /// <summary>
        /// When instanceName is null or empty the factory type gets the name "_TT". The new
        /// submodel is read back as the last entry of Model.Models, so this relies on AddSubmodel
        /// appending to that list.
        /// </summary>
        public Submodel AddModel(string modelTypeName, Simulation s, ModelType mt = null,
                                 GraphicalProperties graphicalProperties = null, string instanceName = null)
        {
            var factoryModelType = new SimplifiedModelType(string.IsNullOrEmpty(instanceName) ? "_TT" : instanceName, modelTypeName);

            Model.AddSubmodel(s, factoryModelType, graphicalProperties);
            return Model.Models[Model.Models.Count - 1];
        }
        /// <summary>
        /// Both names must be non-empty, or the helper throws before any lookup. The model found by
        /// name is cast to ModelKernel, which does the actual reference creation and supplies the
        /// returned string.
        /// </summary>
        public string AddModelReference(string modelName, string graphicalObjectName, GraphicalProperties graphicalProperties)
        {
            modelName.ThrowIfStringNullOrEmptyArgument(nameof(modelName), "");
            graphicalObjectName.ThrowIfStringNullOrEmptyArgument(nameof(graphicalObjectName), "");

            return ((ModelKernel)FindModel(modelName)).AddModelReference(graphicalObjectName, graphicalProperties);
        }

        /// <summary>
        /// Forwards to the session-aware overload with a fixed session id of -4.
        /// </summary>
        public IModelInstance AddModelInstance(string mt, GraphicalProperties graphicalProperties,
                                               string instanceName = null, bool isSimulationImport = false)
        {
            return AddModelInstance(mt, graphicalProperties, -4, instanceName,
                                    isSimulationImport);
        }

        /// <summary>
        /// Creates and registers the instance first, then marks the simulation as needing solve and
        /// analyze. Only after that does it refresh external data, optimization sets and scenarios.
        /// When isSimulationImport is true those three refresh passes are skipped.
        /// </summary>
        public IModelInstance AddModelInstance(string mt, GraphicalProperties graphicalProperties,
                                               int sessionId, string instanceName = null, bool isSimulationImport = false)
        {
            var submodel = AddModelInstanceInternal(mt, graphicalProperties, instanceName, sessionId);

            // Any addition to the graphical objects needs the simulation to be upset
            Simulation.SetNeedsSolveAnalyzeForTopObject(true, true, true);

            if (!isSimulationImport)
            {
                Simulation.ExternalDataManager.CheckVariablesParameters();

                Simulation.OptimizationSetManager.ParseOptimizationSets();
                Simulation.ParseScenarios(true);
            }
            return submodel;
        }

        /// <summary>
        /// The submodel is stored under its Name before the handlers run, so any handler that looks
        /// it up finds it already registered.
        /// </summary>
        private Submodel AddModelInstanceInternal(string mt, GraphicalProperties graphicalProperties, string instanceName,
                                                  int sessionId)
        {
            var newSubModel = AddModel(mt, Simulation, null, graphicalProperties, instanceName);
            submodels.Add(newSubModel.Name, newSubModel);

            InvokeModelInstantiationHandlers(newSubModel);

            return newSubModel;
        }

        /// <summary>
        /// Builds the instance synchronously and returns it through modelInstance. Analysis,
        /// solving and saving run in a task, and the returned task completes with their result. The
        /// local function keeps the new instance as the analyze-solve target unless the simulation
        /// is not squared and solved and any main-flowsheet equation has EquationError. In that
        /// case the target becomes the main flowsheet and the straight-solve flag is cleared.
        /// </summary>
        public Task<AnalyzeAndSolveResult> AddModelInstanceAsync(string mt, GraphicalProperties graphicalProperties,
                                                   string instanceName, out IModelInstance modelInstance, ISimulationInternal simulation,
                                                   int sessionId)
        {
            (IModelInstance targetModelForAnalyzeSolve, bool needStraightAnalyzeAndSolve)
                DetermineTargetModelForAnalyzeSolve(IModelInstance i, ISimulation j)
            {
                var needStraightAnalyzeAndSolve = true;
                var targetModelForAnalyzeSolve = (IModelInstance)i;
                if (!IsSimulationSquaredAndSolved(j))
                {
                    var lstModelEquations = ((Flowsheet)j.MainFlowsheet).Model.Equations;
                    if (lstModelEquations != null && lstModelEquations.Exists(l => l.EquationError))
                    {
                        targetModelForAnalyzeSolve = j.MainFlowsheet;
                        needStraightAnalyzeAndSolve = false;
                    }
                }
                return (targetModelForAnalyzeSolve, needStraightAnalyzeAndSolve);
            }

            // Counts as squared and solved only when there are zero (or fewer) under- and
            // over-specifications, no parser error, and IsSolved is true; any one failing sends
            // the caller to the equation-error check.
            bool IsSimulationSquaredAndSolved(ISimulation n)
            {
                return n.MainFlowsheet.NumberOfUnderSpecifications <= 0 && n.MainFlowsheet.NumberOfOverSpecifications <= 0 &&
                       !n.MainFlowsheet.ErrorState.HasParserError && n.IsSolved;
            }

            // Starts as an already completed task, which is what the caller gets when no submodel
            // is produced.
            Task<AnalyzeAndSolveResult> analyzeAndSolveActivity = AnalyzeAndSolveResult.CompletedTask;

            Submodel subModel = null;

            ISimulation sim;

            // Creation and the globals sync both happen inside the compiling-activity scope. That
            // scope is disposed before any analysis is scheduled.
            using (var compilingActivity = new CompilingActivity(simulation))
            {
                subModel = AddModelInstanceInternal(mt, graphicalProperties, instanceName, sessionId);
                simulation.GlobalsContainer.SyncGlobalsStates(subModel);
            }

            if (subModel != null)
            {
                // The first element of the submodel's array is taken as the model instance. The
                // background task below uses the same element.
                modelInstance = subModel.Arr.Element[0];
                sim = (ISimulation)simulation;

                var (targetModelForAnalyzeSolve, needStraightAnalyzeAndSolve) = DetermineTargetModelForAnalyzeSolve(modelInstance, sim);

                // An incremental flattened model is attached only on the straight-solve path with
                // the Algorithm2 option and an existing flattened model. Otherwise the parent
                // model is left unchanged.
                if (needStraightAnalyzeAndSolve && sim.GetIncrementalSolveOption() == IncrementalSolveOption.Algorithm2)
                {
                    var parentFlattenedModel = sim.SolnSimulation.Analyzable;

                    if (parentFlattenedModel != null)
                    {
                        parentFlattenedModel.IncrementalFlattenedModel = MakeIncrementalFlattenedModel(parentFlattenedModel);
                    }
                }

                // Any addition to the graphical objects needs the simulation to be upset
                simulation.SetNeedsSolveAnalyzeForTopObject(true, true, true);

                // The task receives the simulation, the new instance and the chosen target; the
                // target may still be switched to the main flowsheet inside
                // AnalyzeAndSolveAndSave.
                analyzeAndSolveActivity = StartNew(
                    () => AnalyzeAndSolveAndSave(sim, subModel.Arr.Element[0], (IModelBase)targetModelForAnalyzeSolve));
            }
            else
            {
                modelInstance = null;
            }

            return analyzeAndSolveActivity;
        }

        /// <summary>
        /// Calls OnInstantiate on each registered handler in ModelHelpers.ModelEventHandlers,
        /// passing the first array element of the submodel.
        /// </summary>
        public static void InvokeModelInstantiationHandlers(Submodel m)
        {
            foreach (var modelBase in ModelHelpers.ModelEventHandlers)
            {
                modelBase.OnInstantiate(m.Arr.Element[0]);
            }
        }

        #endregion

        #region Variable/Parameter Values

        #region GetVariableValues
        /// <summary>
        /// Returns one value per name in input order. An entry stays NaN when the name is not
        /// found, or when a bracketed name yields an empty element name. Lookup goes through the
        /// main flowsheet using the full name, brackets included. With unitNames, each non-empty
        /// entry converts that value; the unit arguments are in reverse order from the setter
        /// below. Example: ["A","B"] where only A exists gives [valueOfA, NaN]. A unitNames array
        /// shorter than varNames fails on indexing once a name is found.
        /// </summary>
        public double[] GetVariableValue(string[] varNames, string[] unitNames = null)
        {
            var varValues = Enumerable.Repeat<double>(double.NaN, varNames.Length).ToArray();
            var arrayElement = string.Empty;
            for (var i = 0; i < varNames.Length; i++)
            {
                var varName = varNames[i];
                var searchedVariable = this.Simulation.MainFlowsheet.FindVariable(varName);
                if (searchedVariable != null)
                {
                    if (varName.EndsWith(']'))
                    {
                        arrayElement = SimObjectNameParser.GetElementName(varName, ref varName);
                        if (!string.IsNullOrEmpty(arrayElement))
                        {
                            varValues[i] = searchedVariable.GetArrayElementValue(arrayElement);
                        }
                    }
                    else
                    {
                        varValues[i] = searchedVariable.Value;
                    }
                    if (unitNames != null && !string.IsNullOrEmpty(unitNames[i]))
                    {
                        varValues[i] = UomConverter.Convert(unitNames[i], searchedVariable.InternalUnit, varValues[i], searchedVariable.VarType, true);
                    }
                }
            }
            return varValues;
        }
        #endregion

        #region SetVariableValue

        /// <summary>
        /// Checks run in order: equal lengths, then non-empty names, then non-empty values, then a
        /// matching unit count; each failure throws ArgumentException. Returns whether every name
        /// was set, plus whether the analyze-solve reported failure. Everything below runs inside a
        /// solving activity and holds the analyze-solve lock with no timeout.
        /// </summary>
        public (bool, bool) SetVariableValue(string[] varNames, double[] varValues, string[] unitNames = null)
        {
            if (varNames.Length != varValues.Length)
                throw (new ArgumentException($"varNames Length:{varNames.Length} & varValues Length:{varValues.Length} should be of same size"));

            if (varNames.Length == 0)
                throw new ArgumentException("Empty variable names supplied", nameof(varNames));

            if (varValues.Length == 0)
                throw new ArgumentException("Empty variable values supplied", nameof(varValues));

            if (unitNames != null && unitNames.Length != varNames.Length)
                throw new ArgumentException($"varNames Length:{varNames.Length} & unitNames Length:{unitNames.Length} should be of same size");

            var solveFailed = false;
            using (new SolvingActivity(Simulation))
            {
                using (TimedLock.LockInfinite(Simulation.SimulationLock.AnalyzeSolveLock, -1))
                {
                    var numOfValuesSet = 0;
                    var flattenedModel = Simulation.SolnSimulation.Analyzable;
                    // When analyzer results exist and the simulation is paused in dynamics or has
                    // solve-on-sufficiency disabled, variable status is first copied from the
                    // flattened model into the simulation, before any new value is applied.
                    if (Simulation.SolnSimulation.AnalyzerResults != null)
                    {
                        if (Simulation.IsDynamicsAndPaused || Simulation.IsSolveOnSufficiencyDisabled)
                        {
                            CommonStepCode.CopyVariableStatusFromFlattenedModelToSim(flattenedModel, Simulation);
                        }
                    }

                    // Each pair goes through the private overload. A missing name or failed unit
                    // conversion is logged and not counted, and the loop carries on with the rest.
                    for (var i = 0; i < varNames.Length; i++)
                    {
                        var varName = varNames[i];
                        if (SetVariableValue(varNames[i], varValues[i], unitNames != null ? unitNames[i] : null))
                        {
                            numOfValuesSet++;
                        }
                        else
                        {
                            LogUtilities.LogInfo("Variable {0} does not exist", varName);
                        }
                    }
                    // A single change is pushed into the flattened model as a "Value" update for
                    // that variable and array element. This happens when either the flattened
                    // model or analyzer results exist. If the name cannot be found here, the
                    // method returns (false, false) at once, skipping the solve and the revision
                    // increment.
                    if (varNames.Length == 1)
                    {
                        if (this.Simulation.SolnSimulation.Analyzable != null || this.Simulation.SolnSimulation.AnalyzerResults != null)
                        {
                            var varName = varNames[0];
                            var arrayElement = String.Empty;
                            if (varName.EndsWith(']'))
                            {
                                arrayElement = SimObjectNameParser.GetElementName(varName, ref varName);
                            }
                            var variable = FindVariable(varName);
                            if (variable == null)
                            {
                                LogUtilities.LogInfo("Variable {0} does not exist", varName);
                                return (false, false);
                            }
                            this.Simulation.UpdateFlattenedModelForVariableChange(variable, this.Simulation.SolnSimulation.Analyzable, "Value", arrayElement);
                        }
                    }
                    // The solving need is read after the values are applied, so it reflects any
                    // state the value updates changed.
                    var needsSolving = Simulation.GetNeedsSolving();
                    if (!(this.Simulation.SolnSimulation.SkipAnalyzeAndSolve))
                    {
                        // Nothing is analyzed or solved when SkipAnalyzeAndSolve is set. Several
                        // names always force re-flattening and re-analysis, and also solving when
                        // sufficiency mode is On. A single name proceeds only if analysis or
                        // solving is already pending.
                        if ((this.Simulation.SolnSimulation.NeedsAnalyzing | needsSolving) || varNames.Length > 1)
                        {
                            if (varNames.Length > 1)
                            {
                                this.Simulation.SolnSimulation.NeedsFlattening = true;
                                this.Simulation.SolnSimulation.NeedsAnalyzing = true;
                                if (Simulation.SolveSufficiencyMode == SolveSufficiencyEnabled.On)
                                {
                                    this.Simulation.SolnSimulation.NeedsSolving = true;
                                    needsSolving = Simulation.GetNeedsSolving();
                                }
                            }
                            // While dynamics is running only analysis is requested. Otherwise a
                            // full analyze and solve is requested when solving is needed, and
                            // NoAnalyzeNoSolve is requested when it is not.
                            if (!this.Simulation.IsDynamicsRunning)
                            {
                                solveFailed = SimulationSolveMethods.AnalyzeAndSolveEntireSimulation(this.Simulation,
                                                            needsSolving ? AnalyzeAndSolveRequest.AnalyzeAndSolve : AnalyzeAndSolveRequest.NoAnalyzeNoSolve, false);
                            }
                            else
                            {
                                solveFailed = SimulationSolveMethods.AnalyzeAndSolveEntireSimulation(this.Simulation, AnalyzeAndSolveRequest.AnalyzeOnly, false);
                            }
                        }
                    }
                    // The revision is bumped on every path that reaches here, even when some names
                    // were missing or solving was skipped. Example: three names with one unknown
                    // return (false, solveFailed) after the increment.
                    this.Simulation.Revision++;
                    return (numOfValuesSet == varNames.Length, solveFailed);
                }
            }
        }

        /// <summary>
        /// Strips a trailing element suffix before lookup, so "X[2]" is looked up as the variable X
        /// with element "2". A unit conversion that yields NaN returns false without touching the
        /// variable. Otherwise the value is applied for the current simulation mode and element,
        /// and true is returned.
        /// </summary>
        private bool SetVariableValue(string varName, double varValue, string unitName = null)
        {
            var arrayElement = string.Empty;
            if (varName.EndsWith(']'))
            {
                arrayElement = SimObjectNameParser.GetElementName(varName, ref varName);
            }
            var variable = FindVariable(varName);
            if (variable != null)
            {
                if (!string.IsNullOrEmpty(unitName))
                {
                    varValue = UomConverter.Convert(variable.InternalUnit, unitName, varValue, variable.VarType, true);
                    if (Double.IsNaN(varValue))
                    {
                        return false;
                    }
                }
                variable.UpdateValue(varValue, true, Simulation.CurrentSimulationMode, arrayElement, false);
                return true;
            }
            return false;
        }
        #endregion

        #endregion

        #region Add Shape and Table Functions

        /// <summary>
        /// The shape is named after the enum value plus "_Content" and placed at the given position
        /// with a default size of 70 by 70. position must not be null. When position.Text is
        /// non-null, the shape's text is set to a fixed placeholder rather than to position.Text.
        /// </summary>
        public IShape AddShape(ShapeType shapeType, GraphicalProperties position)
        {
            var name = shapeType.ToString() + "_Content";

            var shape = graphicalContainer.AddShape(this, null, name);
            GraphicalObject.SetGraphicalObjectData(position, shape, 70, 70);
            if (position.Text != null)
            {
                shape.SetSValue("Text", "Enter Text here");
            }
            return shape;
        }

        /// <summary>
        /// Table creation is handed to the static Table.AddTable with this flowsheet as owner.
        /// </summary>
        public ITable AddTable(string tableName, GraphicalProperties position)
        {
            return Table.AddTable(this, tableName, position);
        }

        #endregion

        #region Analyze and Solve Async methods

        /// <summary>
        /// Numbering in the incremental model starts at the parent's current equation and variable
        /// counts, so added equations and variables follow the existing ones. Example: a parent
        /// with 120 equations and 300 variables gives starting numbers 120 and 300. Owner is cast
        /// to ISimulation for the new model.
        /// </summary>
        private FlattenedModel MakeIncrementalFlattenedModel(IAnalyzable parentFlattenedModel)
        {
            var incrementalFlattenedModel = new FlattenedModel(parentFlattenedModel.Logger, (ISimulation)Owner, true)
            {
                StartingEquationNumberIncremental = parentFlattenedModel.GetEquationCount(),
                StartingVariableNumberIncremental = parentFlattenedModel.VariableCount
            };
            LogUtilities.WriteLine(
                $"Creating IncrementalFlattenedModel with StartingEqn = {incrementalFlattenedModel.StartingEquationNumberIncremental}. StartingVar = {incrementalFlattenedModel.StartingVariableNumberIncremental}");
            return incrementalFlattenedModel;
        }

        /// <summary>
        /// Refreshes scenarios, optimization sets and external data in the reverse order of the
        /// synchronous path. It then solves the main flowsheet whenever system equations changed,
        /// otherwise the passed target. The sufficiency-checked flag is true only when sufficiency
        /// mode is Off. After solving, the new model's points are added to the dynamic simulation
        /// and the simulation is saved. The result carries Success or Failure plus the save task.
        /// </summary>
        private static AnalyzeAndSolveResult AnalyzeAndSolveAndSave(ISimulation s, IModelBase newModel,
                                                                    IModelBase targetModelForAnalyzeSolve)
        {
            s.ParseScenarios(true);
            s.OptimizationSetManager.ParseOptimizationSets();
            s.ExternalDataManager.CheckVariablesParameters();
            //Only change the analyzeSolveFlag if there system equations exist
            IModelBase target;

            if (s.MainFlowsheet.IsSystemEqnuationChanged())
            {
                IModelBase mainFlowsheet = s.MainFlowsheet;

                target = mainFlowsheet;
            }
            else
                target = targetModelForAnalyzeSolve;

            targetModelForAnalyzeSolve = target;


            var simulationSuffChecked = s.SolveSufficiencyMode == SolveSufficiencyEnabled.Off;

            var status = s.AnalyzeAndSolve(null, simulationSuffChecked, targetModelForAnalyzeSolve);

            s.SimulationDynamic.AddPointsFromModel(newModel);

            var saved = s.Save(false);

            var result = new AnalyzeAndSolveResult { AnalyzeAndSolveStatus = status ? AnalyzeAndSolveStatus.Success : AnalyzeAndSolveStatus.Failure, SavedTask = saved };
            return result;
        }

        /// <summary>
        /// Uses the simulation manager's tracked task factory, so the work is started and tracked
        /// there.
        /// </summary>
        private Task<AnalyzeAndSolveResult> StartNew(Func<AnalyzeAndSolveResult> function)
        {
            return Simulation.SimManager.TrackedTaskFactory.StartNew(function);
        }

        #endregion

        #region Add Connector Functions

        /// <summary>
        /// When a connector name is given, an existing connector with exactly that name
        /// (case-sensitive) is looked up first; a null Connectors list yields null. The internal
        /// call may replace both the connector and connectorName through the ref parameters. Unless
        /// doNotSolve is set, the simulation is marked with the third flag false, unlike model
        /// addition, and is then analyzed, solved and saved.
        /// </summary>
        public IPortConnector AddPortConnection(string fromPort, string toPort,
                                                             ref string connectorName, string usingModelTypeName = null, string hiddenModelName = null, bool doNotSolve = false)
        {
            IPortConnector portConnector = null;
            if (!string.IsNullOrEmpty(connectorName))
            {
                var streamName = connectorName;
                portConnector = this.Model.Connectors?.FirstOrDefault(a => a.Name == streamName);
            }

            AddPortConnectionInternal(fromPort, toPort, ref connectorName, usingModelTypeName, ref portConnector, hiddenModelName);

            if (!doNotSolve)
            {
                Simulation.SetNeedsSolveAnalyzeForTopObject(true, true, false);
                AnalyzeAndSolveAndSaveSim(Simulation, false);
            }

            return portConnector;
        }
        #endregion

        #region IsMissingModelType

        /// <summary>
        /// True when this flowsheet's own model type is marked deleted, or when any submodel
        /// reports a missing model type.
        /// </summary>
        public bool ModelTypeMissing
        {
            get
            {
                if (ModelTypeDeleted)
                    return true;
                else
                {
                    return Model.Models.Exists(m => m.ModelTypeMissing);
                }
            }
        }

        #endregion

        #region ParameterCount
        public int ParameterCount
        {
            get
            {
                return Model.ParameterCount;
            }
        }
        #endregion

        #region VariableCount
        public int VariableCount
        {
            get
            {
                return Model.VariableCount;
            }
        }
        #endregion

        #region IModelBase
        public string CanvasBackgroundColor { get; set; }

        public IEnumerable<ICanvasGraphicalObject> GraphicalObjects
        {
            get
            {
                return graphicalContainer.GraphicalObjects;
            }
        }

        /// <summary>
        /// These IModelBase members return fixed values for a flowsheet: no implementation type, a
        /// null model type, a 32 by 32 icon, no curve or fluid in a template, and zero connections.
        /// </summary>
        public ModelImplementationType Implementation
        {
            get
            {
                return ModelImplementationType.None;
            }
        }

        string IModelBase.ModelType => null;

        public bool ModelTypeDeleted { get; set; }

        public bool ExtensionModel { get; set; }
        public IList<IParameterInstance> ParametersRecursive
        {
            get
            {
                return Model.ParametersRecursive;
            }
        }

        public IList<IVariableInstance> VariablesRecursive
        {
            get
            {
                return Model.VariablesRecursive;
            }
        }

        IEnumerable<IParameterInstance> IModelBase.GetParameters()
        {
            return GetParameters();
        }

        public IList<IModelBase> AllPortInstancesRecursive
        {
            get
            {
                return Model.AllPortInstancesRecursive;
            }
        }


        public double IconWidth => 32;
        public double IconHeight => 32;
        public bool HasCurveInTemplate => false;
        public int ConnectionCount
        {
            get
            {
                return 0;
            }
        }


        /// <summary>
        /// Yields lazily, in submodel order, the missing type names each submodel reports.
        /// Submodels returning null are skipped, and duplicates across submodels are not removed.
        /// </summary>
        public IEnumerable<string> MissingModelTypes
        {
            get
            {
                foreach (var m in Model.Models)
                {
                    var missingModelTypes = m.MissingModelTypes;
                    if (missingModelTypes != null)
                    {
                        foreach (var mt in missingModelTypes)
                        {
                            yield return mt;
                        }
                    }
                }
            }
        }

        public IList<NameKey> MissingFluidTypes { get; }

        public bool HasFluidInTemplate => false;

        #endregion

        #region ISystemObjectsContainer

        #region IGraphicalContainer
        /// <summary>
        /// Registers a graphical container in this flowsheet's collection; the rename lookup below
        /// searches this collection.
        /// </summary>
        public void AddToGraphicalContainerCollection(SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer gCSimObject)
        {
            graphicalContainerObjects.Add(gCSimObject);
        }
        public void RemoveFromGraphicalContainerCollection(SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer gCSimObject)
        {
            graphicalContainerObjects.Remove(gCSimObject);
        }
        /// <summary>
        /// The old name is matched case-insensitively, and the first match is taken. Validation
        /// runs before the name changes, so it can still see the old and new names side by side.
        /// The revision is incremented after the rename so the change is recorded on the object.
        /// </summary>
        public void RenameGraphicalContainerObject(string oldName, string newName)
        {
            var graphicalContainerObject = graphicalContainerObjects.FirstOrDefault(item => item.Name.Equals(oldName, StringComparison.OrdinalIgnoreCase));

            ValidateFlowsheetChildrenOnRename(oldName, newName, graphicalContainerObject);

            graphicalContainerObject.Name = newName;
            graphicalContainerObject.Revision++;
        }

        #region VariableReferences

        public IVariableReference AddVariableReference(string varRefName, GraphicalProperties position, string referencedObjName = null)
        {
            var variableRef = AddVariableReference(varRefName, VariableReferencePrefix);
            if ((!string.IsNullOrEmpty(referencedObjName)) &&
                (!referencedObjName.Equals("@Temp", StringComparison.OrdinalIgnoreCase)))
            {
                variableRef.CacheReferencedObjectId(Simulation, referencedObjName);
            }

            if (position != null)
            {
                GraphicalObject.SetGraphicalObjectData(position, variableRef, 0, 0);
                variableRef.SetSValue("Name", position.Name);
                variableRef.SetSValue("VarRefDisplayUnit", position.VarRefDisplayUnit);
                variableRef.SetSValue("VarRefUnit", position.VarRefUnit);
                variableRef.SetSValue("VariableRefName", position.VariableRefName);
                variableRef.SetSValue("UniqueId", position.UniqueId);
                variableRef.SetSValue("VariableExists", "False");
                variableRef.SetSValue("ShowDescription", position.ShowDescription);
                if (!position.Name.Equals("@Temp", StringComparison.OrdinalIgnoreCase))
                {
                    variableRef.UpdateReferenceWidth(Simulation, position.Name);
                }
                // Display-unit values are switched on only when the reference already has a
                // display unit and the position brings a different non-blank one. This comparison
                // must come before the display unit is overwritten below.
                if ((!variableRef.UsingDisplayUnitValue && !string.IsNullOrWhiteSpace(position.VarRefDisplayUnit) &&
                     position.VarRefDisplayUnit != variableRef.VarRefDisplayUnit) && variableRef.VarRefDisplayUnit != null)
                {
                    variableRef.UsingDisplayUnitValue = true;
                }
                // Any non-empty IsUserOverrides value is stored as "Yes".
                if (!string.IsNullOrEmpty(position.IsUserOverrides))
                {
                    variableRef.SetSValue("IsUserOverrides", "Yes");
                }

                variableRef.UpdateShowHideAttributes(position);

                variableRef.VarRefDisplayUnit = position.VarRefDisplayUnit;
            }

            return variableRef;
        }

        /// <summary>
        /// A unique name is generated from the prefix only when no name is given. Throws
        /// ArgumentNullException when both name and prefix are null, and ArgumentException when the
        /// name is already a key in the graphical objects dictionary.
        /// </summary>
        private VariableReference AddVariableReference(string name, string prefix)
        {
            if (name == null && prefix != null)
            {
                name = this.UniqueName(prefix);
            }
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name), "name and prefix cannot be null in AddVariableReference");
            }
            if (GraphicalObjectsDictionary.ContainsKey(name))
            {
                throw new ArgumentException("VariableReference with this name already exists", nameof(name));
            }

            var variableReference = new VariableReference(this, name);
            GraphicalObjectsDictionary.Add(variableReference.Name, variableReference);
            return variableReference;
        }

        /// <summary>
        /// Builds a new list on each access by filtering the graphical objects to
        /// VariableReference.
        /// </summary>
        public IList<VariableReference> VariableReferences => this.GraphicalObjects.OfType<VariableReference>().ToList();

        #endregion

        #endregion

        #endregion
    }
}
