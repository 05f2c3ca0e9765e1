using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using Ixvoto.Utilities.Utilities;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.Factory;
using SolutionEngine.SolutionEngine;
using SimCentral.Server.SimulationBuilding.Resources;
using Debug = System.Diagnostics.Debug;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    [Export(typeof(IAnalyzeStep))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AnalyzeStep : IAnalyzeStep
    {
        /// <summary>
        /// Execute the Analysis step.
        /// The Analysis step has two parts: 
        ///     1.) Update the RDF definition of the flattened model. This includes the configured equations, initial conditions, and the replaced variables. 
        ///     2.) Analyze the flattened RDF definition to determine how to best create a solution.
        /// </summary>
        /// <param name="simulationActivities"></param>
        /// <param name="simulation"></param>
        /// <param name="model"> </param>
        /// <returns></returns>
        public bool Execute(ISimulationActivities simulationActivities, ISimulation simulation, IModelBase model)
        {
            simulation.MainFlowsheet
                      .HasUnexpectedExceptionError = false;   // Reset any previous error.

            if (!simulation.SolnSimulation.NeedsAnalyzing)
            {
                return true;
            }

            using (LogUtilities.DiagTimeReport.Measure.Block("Analyze Simulation", "Execute"))
            try
            {
                using (new SolvingActivity(simulationActivities))
                {
                    if (simulationActivities.IsCancellationRequested)
                    {
                        return false;
                    }

                    return AnalyzeModel(simulation, model);
                }
            }
            // Just dispose if a AssertErrorException is thrown,AssertErrorException is taken care of
            // in CancelableActivity.Execute(). We want to preserve the state of the application so we
            // can examine it.
            catch (AssertException)
            {
                throw;
            }
            catch (Exception exception) when (!EnvironmentContext.IsUnitTestFrameworkRelatedException(exception))
            {
                LogUtilities.WriteLine("Caught exception during AnalyzeFlattenModel");
                LogUtilities.WriteLine(exception);

                // Need to make function of a Simulation/Model/Flowsheet, but this log is another flowsheet independent snapshot.
                simulation.SolnSimulation.AnalyzerResults = new AnalyzerResults(null, null);
                simulation.MainFlowsheet.HasUnexpectedExceptionError = true;
                return false;
            }
        }

        /// <summary>
        /// Analyze the flattened model.
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private static bool AnalyzeModel(ISimulation simulation, IModelBase model)
        {
            using (LogUtilities.DiagBenchmarkReport.Measure.Block("Analyze", "AnalyzeModel"))
            {
                var solnSim = simulation.SolnSimulation;
                var flattenedModel = solnSim.Analyzable;
                bool anyOptimizationApplied = simulation.OptimizationSetManager.Get(OptimizationSetRunState.Activated).Any();

                // If we haven't yet created equation blocks, try using incremental algorithm.
                // Note that if this succeeds to create analyzer results, we do not need to create them.
                if (AnalyzeAndSolvePipeline.IsUsingIncrementalAlgorithm(simulation))
                {
                    GenerateIncrementalRecipe(solnSim);

                    var incRecipe = solnSim.AnalyzerResults?.IncrementalRecipe;

                    if (incRecipe != null)
                    {
                        solnSim.AnalyzerResults.AppendValuesFromIncrementalRecipe(incRecipe,
                            x => solnSim.NeedsAnalyzing = x, solnSim.Analyzable);
                    }
                }

                // It does not make sense to analyze models that don't have any matching Solver Equations and
                // Problem Statement Equations. Also, if we're doing an incremental update, then those analyzer
                // results already exist.
                if (solnSim.AnalyzerResults == null || model == simulation.MainFlowsheet)
                {
                    var analyzer = SolutionEngineFactory.Instance
                                           .GetAnalyzer(flattenedModel, anyOptimizationApplied);

                    if (simulation.OptimizationSetManager.Get(OptimizationSetRunState.Activated).Any() ||
                        simulation.OptimizationSetManager.Get(OptimizationSetRunState.Configured).Any())
                    {
                        flattenedModel.IsOptimizationRun = true;
                    }
                    else
                    {
                        flattenedModel.IsOptimizationRun = false;
                    }

                    solnSim.AnalyzerResults = analyzer.AnalyzerResults;
                    solnSim.NeedsAnalyzing  = false;
                }

                var task1 = Task.Factory
                                .StartNew(() =>
                                          {
                                              flattenedModel.UpdateFromAnalyzerResults(solnSim.AnalyzerResults);
                                          }, CancellationToken.None,
                                          TaskCreationOptions.None,
                                          TaskScheduler.Current);

                var task2 = Task.Factory
                                .StartNew(() => { UpdateSimulationDegreesOfFreedom(simulation); }, CancellationToken.None,
                                          TaskCreationOptions.None,
                                          TaskScheduler.Current);

                if (!AnalyzeAndSolvePipeline.IsUsingIncrementalAlgorithm(simulation))
                {
                    solnSim.DeleteSystemSolver(); // Prepare for our new solution block breakdown.
                }

                Task.WaitAll(task1, task2);

                CommonStepCode.CopyVariableStatusFromFlattenedModelToSim(flattenedModel, simulation);

                // If solve on sufficiency is on, then we don't need to check whether any value changed.
                // This will be handled via the OnValueSet event for each variable. Only if solve on sufficiency
                // is off, we should check whether a value changed whether the sim should be resolved.
                if (simulation.CurrentSimulationMode != SimulationMode.Dynamics &&
                    simulation.IsSolveOnSufficiencyDisabled)
                {
                    CheckModifiedParameterAndSetStaleVariables(simulation);
                    CheckModifiedEquationTempsAndSetStaleVariables(simulation, flattenedModel);
                }

                // Looks like DOF is also calculated using System mode,check that in BenchMarks
                // Perhaps we should do the same thing when we load the model (that is why it is set to zero)
                // InternalFlowsheet.UpdateNumberOfEquationsWithoutPending
                SimulationStats(simulation);

                // Sync extra diagnostic option from the Flattened Model (where the RDF attr gets set) 
                // to the solver analyzer results to check if diag switch is added.
                // This way, the Diag switch is detected even when the results are calculated incrementally. 
                // Note, for simplicity and due to the nature of the usage of those methods,
                // we are always checking all variables. When in the future we may need to identify affected variables only,
                // at the moment the call is implicitly inside the 'UpdateFromAnalyzerResults'.
                // As well, at the moment it is ok to just set to true, as adding solver diagnostic attribute to sim
                // does guarantee switch addition. The only places where this should be set back to false is when new flattened analyzable is created and when switch is removed.
                if (solnSim.AnalyzerResults != null && solnSim.Analyzable != null)
                {
                    solnSim.AnalyzerResults.IsDiagnosticOptionAdded = solnSim.Analyzable.IsDiagnosticOptionAdded;
                }

                return solnSim.AnalyzerResults != null;
            }
        }

        private static void GenerateIncrementalRecipe(SolnSimulation solnSim)
        {
            if (solnSim.Analyzable.IncrementalFlattenedModel.GetEquationCount() == 0 &&
                solnSim.Analyzable.IncrementalFlattenedModel.VariableCount > 0)
            {
                LogUtilities
                    .WriteLine("Cannot use incremental algorithm if incremental model has no equations. Switching to complete flatten, analyze, solve.");
                solnSim.SystemSolver?
                       .UpdateSystemSolver(solnSim.Analyzable, Array.Empty<IModelBlock>());
                solnSim.AnalyzerResults = null; // Force again to complete generation.
                return;
            }

            var stopWatch = Stopwatch.StartNew();

            var incrementalAnalyzerResults =
                new EquationAnalyzer(solnSim.Analyzable.IncrementalFlattenedModel, false).AnalyzerResults;

            // Need incremental recipe for the incremental case, so add it here.
            solnSim.AnalyzerResults.IncrementalRecipe = incrementalAnalyzerResults;

            stopWatch.Stop();
            LogUtilities
                .WriteLine($"Incremental Analyze of {solnSim.Analyzable.IncrementalFlattenedModel.GetEquationCount()} equations into {incrementalAnalyzerResults.Solvable.Count} solvable blocks. Calculated in {stopWatch.ElapsedMilliseconds} ms");
        }

        /// <summary>
        /// Check whether parameters that did not cause a re-solve but were changed then set dependent stale variables accordingly.
        /// </summary>
        /// <param name="sim"></param>
        public static void CheckModifiedParameterAndSetStaleVariables(ISimulation sim)
        {
            // When there are no modified parameters, all variables are assumed to be updated.
            // Or, we are doing a full analyze/solve.
            // No need to do anything further.
            if (CollectionUtilities.IsNullOrEmpty(sim.ParametersThatChangedWhileSolveOnSufficiencyOff))
            {
                return;
            }

            SetStaleVariablesWhileSolveOnSufficiencyOff(sim);
        }

        /// <summary>
        /// Update variables depending on modified parameter set stale status for those variables.
        /// </summary>
        /// <param name="sim"></param>
        private static void SetStaleVariablesWhileSolveOnSufficiencyOff(ISimulation sim)
        {
            var stopwatch     = Stopwatch.StartNew();
            var stalePars     = sim.ParametersThatChangedWhileSolveOnSufficiencyOff;
            int totalToUpdate = stalePars.Sum(param => VariableLoadMethods.UpdateDependentVars(new[] { param.SolverParameter }, sim));

            WriteStaleVariables(stalePars, stopwatch, totalToUpdate);
        }

        /// <summary>
        /// Handles logic when deciding which stale variables to update.
        /// </summary>
        /// <param name="stalePars"></param>
        /// <param name="sw"></param>
        /// <param name="totalUpdated"></param>
        private static void WriteStaleVariables(HashSet<Parameter> stalePars, Stopwatch sw, int totalUpdated)
        {
            LogUtilities.WriteLine($"{stalePars.Count} stale parameters processed in {sw.ElapsedMilliseconds} ms.  Total updated dependent vars = {totalUpdated}");
            stalePars.Clear();
        }

        /// <summary>
        /// Check whether equation templates that did not cause a re-solve but were changed then set variables necessary to clear and not erroneously mark as stale.
        /// </summary>
        /// <param name="sim"></param>
        public static void CheckModifiedEquationTempsAndSetStaleVariables(ISimulation sim, IAnalyzable flattenedModel)
        {
            var variablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff =
                sim.VariablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff;

            // When there are no modified equation templates, or we don't have any analyzing done
            // then we are assumed to be updated. No need to do anything further.
            if (CollectionUtilities.IsNullOrEmpty(variablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff) ||
                sim.SolnSimulation.AnalyzerResults == null)
            {
                return;
            }

            var sw = Stopwatch.StartNew();
            var staleVars = new List<ISolnVariable>();

            foreach (var varName in variablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff)
            {
                if (flattenedModel.VariableNameToIndex.TryGetValue(varName, out int flattenVarIndex) &&
                    flattenVarIndex >= 0)
                {
                    var solnSimVar = sim.SolnSimulation.SolutionVariables[flattenVarIndex];

                    if (!solnSimVar.IsStale())
                    {
                        staleVars.Add(solnSimVar);
                    }
                }
            }

            VariableLoadMethods.UpdateDependentVars(staleVars, sim);
            sw.Stop();

            if (staleVars.Count > 1)
            {
                LogUtilities.WriteLine("CheckModifiedEquationTempsAndSetStaleVariables called" +
                                       $" for {staleVars.Count} stale vars. in time = {sw.ElapsedMilliseconds} ms");
            }

            variablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff.Clear();
        }

        [ExcludeFromCodeCoverage]
        [Conditional("DEBUG")]
        private static void ReportSimulationStatistics(ISimulation simulation)
        {
            IInternalFlowsheet mainFlowsheet = simulation.MainFlowsheet;

            int totalInstances = CountAllModelInstances(mainFlowsheet.GetAllModels());

            LogUtilities.WriteLine("\nSimulation: {0} ({1})", simulation.Name, simulation.Description);
            LogUtilities.WriteLine("Top-level Model instances: {0}", mainFlowsheet.GetAllModels().Count());
            LogUtilities.WriteLine("Total Model instances: {0}\n", totalInstances);
        }

        private static bool IsDebug =>
#if DEBUG
            true;
#else
            false;
#endif

        [ExcludeFromCodeCoverage]
        private static void SimulationStats(ISimulation simulation)
        {
            // Only report stats if Solver.ShowSimulationStats=1.  
            IAnalyzable analyzable = simulation.SolnSimulation.Analyzable;
            if (analyzable.TryGetSolverDiagnosticAttributeInt("ShowSimulationStats", out int showStats)
             && showStats > 0
            )
            {
                WritePerformanceHeader(simulation);

                analyzable.ExternalModelsReport();
            }
        }

        private static void WritePerformanceHeader(ISimulation simulation)
        {
            LogUtilities.WriteLine("Simulation:         {0} ({1})", simulation.Name, simulation.Description);
            LogUtilities.WriteLine("Date Run:           {0}", DateTime.Now);
            LogUtilities.WriteLine("Machine Name:       {0}", Environment.MachineName);
            LogUtilities.WriteLine("Logical Processors: {0}", Environment.ProcessorCount);
            LogUtilities.WriteLine("Current CPU Speed:  {0} GHz", SystemManagement.CurrentCPUSpeedGHz());
            LogUtilities.WriteLine("Mode:               {0}", IsDebug ? "Debug" : "Release");
            LogUtilities.WriteLine();
        }

        /// <summary>
        /// Recursive function that counts Models at all levels.
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        private static int CountAllModelInstances(IEnumerable<IModelBase> models) =>
            models.Aggregate(0, (count, modelBase) => count + 1 + CountAllModelInstances(modelBase.GetAllModels()));

        /// <summary>
        /// Update Simulation to reflect degrees of freedom of Analyzer (required for optimization)
        /// </summary>
        /// <param name="simulation"></param>
        internal static void UpdateSimulationDegreesOfFreedom(ISimulation simulation)
        {
            IInternalFlowsheet mainFlowsheet = simulation.MainFlowsheet;

            IAnalyzerResults results = simulation.SolnSimulation.AnalyzerResults;

            // We don't have any analyzer results yet. Initialize to that assumed in the Flowsheet.Initializer.
            // We are primarily thinking at this point, that this case should only arise with a new/blank model.
            if (results == null)
            {
                mainFlowsheet.NumberOfUnderSpecifications = 0;
                mainFlowsheet.NumberOfOverSpecifications  = 0;
            }

            else
            {
                mainFlowsheet.NumberOfUnderSpecifications = results.CalculateTotalNumberOfUnderspecifiedVariables();
                mainFlowsheet.NumberOfOverSpecifications  = results.CalculateTotalNumberOfOverSpecifiedVariables();
            }
        }
    }
}
