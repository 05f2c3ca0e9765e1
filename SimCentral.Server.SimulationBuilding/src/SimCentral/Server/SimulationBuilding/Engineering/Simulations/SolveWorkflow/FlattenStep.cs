/*
 * Turns a simulation's models into a FlattenedModel, which is the analyzable form stored in
 * SolnSimulation.Analyzable for the solver. Execute skips the work unless NeedsFlattening is set,
 * honours cancellation, and turns unexpected exceptions into a false result. FlattenModel chooses
 * one of three routes: an incremental edit for recorded spec changes, a full flatten of the main
 * flowsheet, or a flatten of only the given model. Flatten builds a new FlattenedModel or reuses
 * the current one. It adds variables, integer and real parameters, equations and external
 * equations, then wires in Dt and Time through FinishCreating. The shared state is
 * SolnSimulation's Analyzable, NeedsFlattening and VariablesWithSpecChange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using ServiceProvider = Ixvoto.Utilities.DependencyContainer.ServiceProvider;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    /// <summary>
    /// Shared creation policy means one FlattenStep instance per container, so the imported
    /// statistic object is shared by every flatten.
    /// </summary>
    [Export(typeof(IFlattenStep))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FlattenStep : IFlattenStep
    {
        /// <summary>
        /// This can be null because the import allows a default. Every direct use goes through ?.,
        /// and IncrementalEditForSpecChange receives it as is.
        /// </summary>
        private readonly IFlattenStatistic flattenStatistic;

        [ImportingConstructor]
        public FlattenStep([Import(AllowDefault = true)] IFlattenStatistic flattenStatistic)
        {
            this.flattenStatistic = flattenStatistic;
        }

        /// <summary>
        /// Returns true when no flattening is needed or flattening finishes. Returns false when
        /// cancellation was requested or an exception was caught.
        /// </summary>
        public bool Execute(ISimulationActivities simulationActivities, ISimulation simulation,
            IModelBase model)
        {
            if (!simulation.SolnSimulation.NeedsFlattening)
                return true;

            try
            {
                // The using block disposes the SolvingActivity on every exit, including the
                // cancellation return and thrown exceptions.
                using (var _ = new SolvingActivity(simulationActivities))
                {
                    // Cancellation is checked only once, before any work; once flattening starts
                    // it runs to the end.
                    if (simulationActivities.IsCancellationRequested)
                        return false;

                    CheckEquations(simulation);
                    return FlattenModel(simulation, model);
                }
            }
            catch (AssertException)
            {
                // Assertion failures are rethrown rather than reported as a false result.
                throw;
            }
            catch (Exception e) when (!e.IsUnitTestFrameworkRelatedException())
            {
                // Any other exception, except those from the unit-test framework, is logged and
                // flagged on the main flowsheet. The caller then sees a failed step instead of an
                // exception.
                LogUtilities.WriteLine("Caught exception during Flattening" + Environment.NewLine + e);
                simulation.MainFlowsheet.HasUnexpectedExceptionError = true;
                return false;
            }
        }

        private static void CheckEquations(ISimulation simulation)
        {
        }

        private bool FlattenModel(ISimulation simulation, IModelBase model)
        {
            using (LogUtilities.DiagBenchmarkReport.Measure.Block("Flatten", nameof(FlattenModel)))
            {
                var solnSimulation = simulation.SolnSimulation;
                var sw = Stopwatch.StartNew();

                string message;
                try
                {
                   
                    // The incremental spec-change edit needs both a non-empty change list and an
                    // existing analyzable; otherwise one of the flatten routes below is taken.
                    if (solnSimulation.VariablesWithSpecChange.IsNullOrEmpty() == false && solnSimulation.Analyzable != null)
                    {
                        // AnalyzerResults is cleared before the analyzable is edited, so results
                        // from the earlier structure are not kept with it.
                        solnSimulation.AnalyzerResults = null;
                        var analyzable = solnSimulation.Analyzable;


                        solnSimulation.NeedsFlattening = false;

                        var ok = analyzable.IncrementalEditForSpecChange(solnSimulation.VariablesWithSpecChange,
                            flattenStatistic);
                        // Only the first changed variable is named in the log message; the branch
                        // condition guarantees that index 0 exists.
                        message = MakeMessage(null, solnSimulation.VariablesWithSpecChange[0].Item1, simulation);

                        if (!ok)
                        {
                            solnSimulation.VariablesWithSpecChange.Clear();

                            // NeedsFlattening is set to true before the full flatten on purpose.
                            // Flatten passes this flag to Clean() on the existing FlattenedModel,
                            // so a failed edit forces a clean full rebuild.
                            solnSimulation.NeedsFlattening = true;
                            solnSimulation.Analyzable = this.Flatten(simulation.MainFlowsheet, simulation);
                            message = MakeMessage(simulation.MainFlowsheet, string.Empty, simulation);
                        }

                        // Flatten also clears the flag; this covers the case where the incremental
                        // edit succeeded.
                        solnSimulation.NeedsFlattening = false;
                    }
                    else if (AnalyzeAndSolvePipeline.IsUsingIncrementalAlgorithm(simulation))
                    {
                        // With the incremental algorithm, a missing analyzable or one with zero
                        // equations cannot be appended to, so the whole main flowsheet is
                        // flattened instead.
                        if (solnSimulation.Analyzable == null || solnSimulation.Analyzable.SolnEquations.Count == 0)
                        {
                            solnSimulation.Analyzable = this.Flatten(simulation.MainFlowsheet, simulation);
                            message = MakeMessage(simulation.MainFlowsheet, string.Empty, simulation);
                        }
                        else
                        {
                            solnSimulation.Analyzable = this.Flatten(model, simulation);
                            message = MakeMessage(model, string.Empty, simulation);
                        }
                    }
                    else
                    {
                        // Flatten itself promotes this to a full flatten when there is no
                        // analyzable yet or when model is the main flowsheet.
                        solnSimulation.Analyzable = this.Flatten(model, simulation);
                        message = MakeMessage(model, string.Empty, simulation);
                    }
                   // PostFlatten runs only when no exception was thrown. An exception passes
                   // through the finally block up to Execute.
                   PostFlatten(simulation);
                }
                finally
                {
                    // The spec-change list is emptied whether flattening succeeded or threw, so
                    // the same changes are never replayed on the next call.
                    solnSimulation.VariablesWithSpecChange.Clear();
                }

                sw.Stop();

                // G5 keeps five significant digits, so 12.3456789 ms is logged as 12.346 ms.
                LogUtilities.WriteLine($"{message} in {sw.Elapsed.TotalMilliseconds:G5} ms");
            }
            // Always true here; failures reach Execute only as exceptions.
            return true;
        }

        private static void PostFlatten(ISimulation simulation)
        {
            var analyzable = simulation.SolnSimulation.Analyzable;
            if (analyzable == null)
                return;
            // The histogram is printed only when the solver diagnostic attribute
            // ShowModelHistogram equals 1.
            if (analyzable.GetSolverDiagnosticAttributeInt("ShowModelHistogram") == 1)
                ShowModelHistogram(simulation.FlowsheetModelsRecursive);
        }

        private static void ShowModelHistogram(IEnumerable<IModelBase> models)
        {
            // Counts every model, sub-models included, by the OriginalKey of its type key. A model
            // without a type key contributes a null key.
            var histogram = models.Select(m=>m.ModelTypePrimaryKey?.OriginalKey).ToHistogram();

            LogUtilities.WriteLine($"Models in simulation (includes sub-models)");

            foreach (var pair in histogram)
            {
                // The count is right-aligned in five characters, so a count of 12 prints as "
                // 12" followed by the key.
                LogUtilities.WriteLine($"   {pair.Value,5}   {pair.Key}");
            }
        }

        /// <summary>
        /// A null model means the incremental spec-change path. The main flowsheet means a full
        /// flatten. Any other model means an incremental flatten of that model.
        /// </summary>
        private static string MakeMessage(IModelBase theModel, string specChangeName, ISimulation simulation)
        {
            if (theModel == null)
                return ("Flattened:: (incremental) due to spec change on '" + specChangeName + "'");

            if (theModel == simulation.MainFlowsheet)
                return "Flattened:: Main Flowsheet";

            return "Flattened:: (incremental) " + theModel.Name;
        }

        /// <summary>
        /// Flatten the model
        /// </summary>
        public IAnalyzable Flatten(IModelBase model, ISimulation simulation)
        {
            //get solnSimulation
            var solnSimulation = simulation.SolnSimulation;

            // From here on, a null model means "flatten everything". A partial flatten needs an
            // existing analyzable to append to, so without one the request becomes a full flatten.
            if (solnSimulation.Analyzable == null || model == simulation.MainFlowsheet)
                model = null;

            //create a (new) flattenedModel
            var flattenedModel = GetFlattenedModel(model, simulation);
            // Call counters are bumped once per flatten, before anything is added.
            flattenStatistic?.IncrementCallCounters(flattenedModel);
            
            //gather all the variables, parameters and equations in model
            var simulationMode = ((ISimulationInternal)simulation).CurrentSimulationMode;

            simulation.CheckFlowsheetEquations(false);

            // Full flattening reads the simulation-wide primary-key dictionaries; partial
            // flattening walks only the given model's recursive collections.
            if (model == null)
            {
                FlattenMainFlowsheet(simulation, flattenedModel, simulationMode);
            }
            else
            {
                AppendToFlattenedModel(model, simulation, flattenedModel, simulationMode);
            }


            // FinishCreating must run after all variables are added, because it looks up Dt and
            // Time in VariableIdIndexMap.
            FinishCreating(flattenedModel, simulation);

            // The secondary incremental model is built only for Algorithm2, only on a partial
            // flatten, and only when the FlattenedModel exposes one.
            if (simulation.GetIncrementalSolveOption() == IncrementalSolveOption.Algorithm2 && model != null && flattenedModel.IncrementalFlattenedModel != null)
                SetupIncrementalFlattenedModel(simulation, flattenedModel);

            //Diagnostic stuff
            ReportSimulationStats(simulation, flattenedModel);

            // Clean the NeedsFlattening flag to denote when it was last flattened
            solnSimulation.NeedsFlattening = false;
            // The returned model replaces SolnSimulation.Analyzable in FlattenModel.
            return flattenedModel;
        }

        /// <summary>
        /// Copies variable references from the main FlattenedModel into its incremental companion.
        /// It then gives the companion a fresh, empty equation set and copies equations numbered
        /// from StartingEquationNumberIncremental. Last, it wires the companion like the main
        /// model.
        /// </summary>
        private void SetupIncrementalFlattenedModel(ISimulation simulation, FlattenedModel flattenedModel)
        {
            var flattenedModelIncremntal = (FlattenedModel)flattenedModel.IncrementalFlattenedModel;
            flattenStatistic?.IncrementCallCounters(flattenedModelIncremntal);

            flattenedModelIncremntal.CopyVariableReferencesInfo(flattenedModel);
            // The starting number is read before the equation set is replaced and is then handed
            // to CopyEquationInfo.
            var startingEquationNumber = flattenedModelIncremntal.StartingEquationNumberIncremental;
            flattenedModelIncremntal.SolnEquations = new SolutionEngine.SolutionEngine.SolnEquations();

            flattenedModelIncremntal.CopyEquationInfo(flattenedModel, startingEquationNumber);
            FinishCreating(flattenedModelIncremntal, simulation);
        }
        /// <summary>
        /// The model must be a NewCode.ModelKernel; when called through Execute, another type ends
        /// in a caught InvalidCastException and a false result.
        /// </summary>
        private static void AppendToFlattenedModel(IModelBase model, ISimulation simulation, FlattenedModel flattenedModel, SimulationMode currentSimMode)
        {
            // External equations are created first so that AddExternalEquations_NewCode below
            // finds them.
            foreach (var external in ((NewCode.ModelKernel)model).ExternalsRecursive)
                external.EnsureExternalEquationsAreCreated();

            // scan model
            foreach (var subModel in ((NewCode.ModelKernel)model).ModelsAndPortsRecursive)
            {
                var varCount = subModel.VariableCount;
                for (var v = 0; v < varCount; ++v)
                {
                    // ref binds straight to the variable's storage in the submodel, so
                    // AddVariable_NewCode receives a reference rather than a copy of it.
                    ref var variable = ref subModel.GetVariable(v);
                    flattenedModel.AddVariable_NewCode(variable.ObjectId, ref variable, currentSimMode, (NewCode.Simulation)simulation, subModel);
                }

                foreach (var pair in subModel.GetParameters())
                {
                    // Only integer and real parameters go to the solver; parameters of any other
                    // data type are skipped.
                    if (pair.LmParameterDataType == LmParameterDataType.IntParameter ||
                        pair.LmParameterDataType == LmParameterDataType.RealParameter)
                        flattenedModel.AddParameter_NewCode((NewCode.Simulation)simulation, pair.ObjectId, pair);
                }
            }

            // The integration method is read once and applied to every equation added below.
            var integrationOption = GetIntegrationOption(simulation);

            foreach (var item in ((NewCode.ModelKernel)model).EquationsRecursive)
            {
                flattenedModel.AddEquation_NewCode(item, simulation, integrationOption);
            }
            foreach (var external in ((NewCode.ModelKernel)model).ExternalsRecursive)
            {
                // The external variable index is built only for externals whose equations were
                // actually added.
                if (flattenedModel.AddExternalEquations_NewCode(external, simulation))
                    MakeExternalEquationIndex_NewCode(external, flattenedModel);
            }
        }

        /// <summary>
        /// Does the same work as AppendToFlattenedModel but over the whole simulation, using its
        /// primary-key dictionaries. Variable entries hold the owning model in Item1 and the
        /// variable index in Item2.
        /// </summary>
        private static void FlattenMainFlowsheet(ISimulation simulation, FlattenedModel flattenedModel, SimulationMode currentSimMode)
        {
            foreach (var item in simulation.PrimaryKeyExternalDictionary)
                item.Value.EnsureExternalEquationsAreCreated();

            foreach (var item in simulation.PrimaryKeyVariableDictionary)
            {
                ref var variable = ref ((NewCode.ModelKernel)item.Value.Item1).GetVariable(item.Value.Item2);
                flattenedModel.AddVariable_NewCode(item.Key, ref variable, currentSimMode, (NewCode.Simulation)simulation, (NewCode.ModelKernel)item.Value.Item1);
            }

            foreach (var item in simulation.PrimaryKeyParameterDictionary)
            {
                if (item.Value.LmParameterDataType == LmParameterDataType.IntParameter ||
                    item.Value.LmParameterDataType == LmParameterDataType.RealParameter)
                    flattenedModel.AddParameter_NewCode((NewCode.Simulation)simulation, item.Key, item.Value);
            }

            // The connected-variable map and state-variable step pairs are reset after variables
            // and parameters are added but before equations are added.
            flattenedModel.ResetConnectedVariableToIndexMap();
            simulation.SolnSimulation.ClearStateVariableStepPairs();
            var integrationOption = GetIntegrationOption(simulation);

            foreach (var item in simulation.PrimaryKeyEquationDictionary)
            {
                flattenedModel.AddEquation_NewCode(item.Value, simulation, integrationOption);
            }
            foreach (var item in simulation.PrimaryKeyExternalDictionary)
            {
                if (flattenedModel.AddExternalEquations_NewCode(item.Value, simulation))
                    MakeExternalEquationIndex_NewCode(item.Value, flattenedModel);
            }
        }

        /// <summary>
        /// Defaults to 0 when the flowsheet has no DynamicSettings1.IntegrationMethod parameter.
        /// Otherwise the value is read as a double and truncated, so 2.0 gives 2.
        /// </summary>
        private static int GetIntegrationOption(ISimulation simulation)
        {
            var dynamicSettingsParam = simulation.MainFlowsheet.FindParameter("DynamicSettings1.IntegrationMethod");
            var integrationOption = 0;

            if (dynamicSettingsParam != null)
                integrationOption = (int)(double)dynamicSettingsParam.InstanceValue;

            return integrationOption;
        }

        /// <summary>
        /// With no existing analyzable, a new FlattenedModel is created. A full flatten cleans the
        /// existing one, passing NeedsFlattening. A partial flatten reuses the existing one. In
        /// every reuse case the analyzable must be a FlattenedModel.
        /// </summary>
        private static FlattenedModel GetFlattenedModel(IModelBase model, ISimulation simulation)
        {
            var solnSimulation = simulation.SolnSimulation;
            return model == null
                ? (solnSimulation.Analyzable == null)
                    ? new FlattenedModel(simulation.GetSolutionLogger(),simulation, false)
                    : ((FlattenedModel)solnSimulation.Analyzable).Clean(solnSimulation.NeedsFlattening)
                : ((solnSimulation.Analyzable == null) ? new FlattenedModel(simulation.GetSolutionLogger(),simulation, false) : ((FlattenedModel)solnSimulation.Analyzable).ReUse());
        }
        [ExcludeFromCodeCoverage]
        public static void ReportSimulationStats(ISimulation sim, FlattenedModel flattenedModel = null)
        {
            // Does nothing unless the experimental feature ReportSimulationStats is on.
            if (!ServiceProvider.GetService<IExperimentalFeatures>(ServiceProvider.Instance).IsExperimentalFeatureOn("ReportSimulationStats"))
                return;

            var numVariables = 0;
            var numEquations = 0;
            var numModels = 0;


            foreach (var variable in sim.MainFlowsheet.VariablesRecursive)
            {
                // An ArraySize of -1 marks a scalar and counts as 1. Otherwise the whole array
                // counts, so a variable of size 4 adds 4.
                if (variable.ArraySize == -1)
                    numVariables++;
                else
                    numVariables += variable.ArraySize;
            }

            // Integer and real parameters count as variables, matching what flattening passes to
            // the solver.
            foreach (var parameter in sim.MainFlowsheet.ParametersRecursive)
            {
                if (parameter.LmParameterDataType == LmParameterDataType.IntParameter ||
                    parameter.LmParameterDataType == LmParameterDataType.RealParameter)
                    numVariables++;
            }

            // Equation Number     
            foreach (var item in sim.PrimaryKeyEquationDictionary)
            {
                // A compositional equation counts once per element; for example, an ElementSize of
                // 5 adds 5.
                if (((NewCode.Equation)item.Value).IsEquationCompositional())
                    numEquations += ((NewCode.Equation)item.Value).ElementSize;
                else
                    numEquations++;
            }

            // The model count covers only NewCode.Submodel objects in the primary-key dictionary.
            numModels = sim.PrimaryKeyDictionary.GetAllObjectOfType<NewCode.Submodel>().Count();

            LogUtilities.WriteLine("Simulation Size Statistics");
            // Solver-side counts are logged only when a flattened model is supplied.
            if (flattenedModel != null)
            {
                LogUtilities.WriteLine("\tTotal # Variables (passed to solver): {0}", flattenedModel.VariableCount);
                LogUtilities.WriteLine("\tTotal # Equations (passed to solver): {0}", flattenedModel.GetEquationCount());
            }

            LogUtilities.WriteLine("\tTotal # Models: {0}", numModels);
            LogUtilities.WriteLine("\tTotal # Variables (in Models): {0}", numVariables);
            LogUtilities.WriteLine("\tTotal # Equations (in Models): {0}", numEquations);
        }

        /// <summary>
        /// Finish creating by wiring incidence matrix
        /// </summary>
        private static void FinishCreating(FlattenedModel flattenedModel, ISimulation simulation)
        {
            // The index array always starts with Dt. Time is added only when it exists with a
            // non-negative ObjectId, so the array holds one or two entries.
            using (LogUtilities.DiagTimeReport.Measure.Block("Flatten FinishCreating", nameof(FinishCreating)))
            {
                List<int> list = new List<int>(2);

                list.Add(flattenedModel.VariableIdIndexMap[simulation.Dt.ObjectId]);
                if (simulation.Time != null && simulation.Time.ObjectId >= 0)
                    list.Add(flattenedModel.VariableIdIndexMap[simulation.Time.ObjectId]);

                flattenedModel.FinishCreating(list.ToArray());
            }
        }

        /// <summary>
        /// Reuses the container's ExternalVariableIndex when its length equals VariableCount.
        /// Otherwise it fills a new array and stores that back, so a count of 3 with an old array
        /// of length 2 yields a fresh int[3].
        /// </summary>
        private static void MakeExternalEquationIndex_NewCode(IExternal external, FlattenedModel flattenedModel)
        {
            var externalEquationSetContainer = external.ExternalEquationSetContainer;
            var variablesCount = externalEquationSetContainer.VariableCount;

            var variableIndicies = externalEquationSetContainer.ExternalVariableIndex;

            if (variableIndicies != null && variablesCount == variableIndicies.Length)
                UpdateExternalVariableLimits_NewCode(flattenedModel, variablesCount, externalEquationSetContainer, externalEquationSetContainer.ExternalVariableIndex);
            else
            {
                var array = new int[variablesCount];
                UpdateExternalVariableLimits_NewCode(flattenedModel, variablesCount, externalEquationSetContainer, array);
                externalEquationSetContainer.ExternalVariableIndex = array;
            }
        }

        /// <summary>
        /// Each external variable's solver index is its ObjectId's index plus an offset; for
        /// example, a map value of 10 with offset 2 gives 12. Its limits are then pushed into the
        /// flattened model.
        /// </summary>
        private static void UpdateExternalVariableLimits_NewCode(FlattenedModel flattenedModel, int variablesCount, IClosedFormSolvableEquationSet closedFormSolvableEquationSet, int[] varIndicies)
        {
            // For all external equations, make sure we know the variable index.
            for (var i = 0; i < variablesCount; ++i)
            {
                var varOId = closedFormSolvableEquationSet.GetVariableObjectId(i);
                var varOId_subscript = varOId.Item1;
                var varOId_offset = varOId.Item2;
                // A subscript of -1 stops the whole loop. Later entries keep their earlier values,
                // or zeros in a freshly made array.
                if (varOId_subscript == -1)
                    return;

                varIndicies[i] = flattenedModel.VariableIdIndexMap[varOId_subscript] + varOId_offset;
                closedFormSolvableEquationSet.GetVariableLimits(i, out var lower, out var upper);
                flattenedModel.UpdateExternalVariableLimits(varIndicies[i], lower, upper);
            }
        }

        /// <summary>
        /// Pairs each cached state variable under the given prefix with a slot for its previous
        /// value. The pairing is recorded both in the simulation's step pairs and in the flattened
        /// model, and the cache is emptied afterwards.
        /// </summary>
        internal static void AddStateVariablePairs_NewCode(FlattenedModel flattenedModel, ISimulation simulation, NewCode.ModelKernel modelKernel, string fullPrefix)
        {
            var modelKernelPrefixLength = fullPrefix.Length;
            foreach (var stateVariable in simulation.SolnSimulation.StateVariableStepPairs.StateVariablesCache)
            {
                var stateVariableStepPairs = simulation.SolnSimulation.StateVariableStepPairs;
                // The previous-value name is looked up with an invariant lower-cased key.
                var previousValueName = stateVariableStepPairs.StateVariableAndPreviousPair[stateVariable.ToLower(System.Globalization.CultureInfo.InvariantCulture)];

                // Drops the prefix and one more character, so prefix "Tank1" turns "Tank1.Level"
                // into "Level".
                var stateVariableName = stateVariable.Substring(modelKernelPrefixLength + 1);
                var subscript = string.Empty;
                SimObjectNameParser.ExtractNameAndSubscript(stateVariableName, out var varname, ref subscript);

                var n1 = SimObjectNameParser.NameSplitterIndex(varname);

                // Only the first handle found is used.
                var stateVarVariableXHandles = modelKernel.FindVariables(varname, n1, null, null);
                ref var currentVariable = ref stateVarVariableXHandles[0].model.Variables.A[stateVarVariableXHandles[0].varIndex];

                var stateVarId = currentVariable.ObjectId;
                var subscriptIndex = 0;
                // Without a subscript the index stays 0, so the pair targets the variable's first
                // slot.
                if (!string.IsNullOrEmpty(subscript))
                    subscriptIndex = currentVariable.GetArrayIndexBasedOnDisplayIndexName(subscript);

                var stateVarIndex = flattenedModel.VariableIdIndexMap[stateVarId];
                var stateVarIndexWithSubscriptAxis = stateVarIndex + subscriptIndex;

                int previousIndex;
                // A subscripted element reuses its base variable's previous-value entry, found
                // through its existing pair and the reverse id map. When there is no subscript, or
                // either lookup fails, an unlinked entry (-1, 0) is added.
                if (subscriptIndex > 0 && flattenedModel.StateVariablePairs.TryGetValue(stateVarIndex, out var nonSubscriptIndex) &&
                    flattenedModel.VariableIndexIdMap.TryGetValue(nonSubscriptIndex, out var stateVarNonSubscriptId))
                {
                    previousIndex = flattenedModel.AddStateVariablePrevious(stateVarNonSubscriptId.Item1, subscriptIndex);
                }
                else
                {
                    previousIndex = flattenedModel.AddStateVariablePrevious(-1, 0);
                }

                // The same previous index is recorded in the simulation's step pairs and in the
                // flattened model, keeping the two in step.
                stateVariableStepPairs.AddPreviousStateVariableIndex(previousValueName, previousIndex);
                flattenedModel.AddStateVariablePairs(stateVarIndexWithSubscriptAxis, previousIndex);
            }
            //Clear this cache since we dont want to the variable that were added.
            simulation.SolnSimulation.StateVariableStepPairs.StateVariablesCache.Clear();
        }
    }
}
