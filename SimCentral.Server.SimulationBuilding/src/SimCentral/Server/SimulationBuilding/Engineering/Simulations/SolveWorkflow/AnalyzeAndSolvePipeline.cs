/*
 * Runs one analyze-and-solve pass over a simulation. The order is: pre-solve event handlers, the
 * flatten step, the analyze step, the solve step, then post-solve handlers. The flatten, analyze
 * and solve steps share one SimulationActivities object. The context object carries abort and
 * full-solve flags between the handlers and the caller. Post-solve work sits in a finally block,
 * so it runs after every attempt that gets past the licensing and switch-off checks, even an
 * aborted or throwing one.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixvoto.Utilities.Utilities;

    using Ixvoto.Utilities.Logging;

    using SolutionEngine.SolutionEngine;

    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    [System.ComponentModel.Composition.Export(typeof(IAnalyzeAndSolvePipeline))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class AnalyzeAndSolvePipeline : IAnalyzeAndSolvePipeline
    {
        private readonly IFlattenStep flattenStep;
        private readonly IAnalyzeStep analyzeStep;
        private readonly ISolveStep solveStep;

        /// <summary>
        /// Stored as an array in their final run order, and reused by both PreAnalyzeAndSolve and
        /// PostAnalyzeAndSolve.
        /// </summary>
        private readonly IAnalyzeAndSolveEventHandler[] eventHandlers;

        /// <summary>
        /// Handlers whose metadata has CanAbort true come first, because true sorts above false
        /// when descending. Within each group, handlers run by ascending Order. Reading Value
        /// creates each handler.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        public AnalyzeAndSolvePipeline([System.ComponentModel.Composition.ImportMany] IEnumerable<System.Lazy<IAnalyzeAndSolveEventHandler, IAnalyzeAndSolveEventHandlerMetadata>> eventHandlers, 
            IAnalyzeStep analyzeStep,
            ISolveStep solveStep,
            IFlattenStep flattenStep)
        : this(eventHandlers.OrderByDescending(a => a.Metadata.CanAbort).ThenBy(a => a.Metadata.Order).Select(a => a.Value), analyzeStep, solveStep, flattenStep)
        { }

        public AnalyzeAndSolvePipeline(IEnumerable<IAnalyzeAndSolveEventHandler> eventHandlers,
            IAnalyzeStep analyzeStep,
            ISolveStep solveStep,
            IFlattenStep flattenStep)
        {
            eventHandlers.ThrowIfNullArgument(nameof(eventHandlers));
            flattenStep.ThrowIfNullArgument(nameof(flattenStep));
            analyzeStep.ThrowIfNullArgument(nameof(analyzeStep));
            solveStep.ThrowIfNullArgument(nameof(solveStep));

            this.eventHandlers = eventHandlers.ToArray();
            this.flattenStep = flattenStep;
            this.analyzeStep = analyzeStep;
            this.solveStep = solveStep;
        }

        public bool AnalyzeAndSolve(ISimulation simulation, AnalyzeAndSolveRequest request, SimCentral.Server.SimulationBuilding.Interfaces.IModelBase model, AnalyzeAndSolveEventHandlerContext ctx)
        {
            // An unlicensed model flags a child solver error and stops before any handler or
            // SolvingActivity runs.
            if (simulation.HasUnlicensedModel)
            {
                ((IErrorReport)simulation.MainFlowsheet.ErrorState).ChildSolverErrorChanged(true);
                return false;
            }

            var isSolveSuccessful = false;
            var isAnalyzeSuccessful = false;
            var simulationActivities = simulation.SimulationActivities();
            bool isOnlyAnalyze = request == AnalyzeAndSolveRequest.AnalyzeThenSolve;
            if (simulation.IsAnalyzeAndSolveSwitchedOff(isOnlyAnalyze))
            {
                // When analyze-and-solve is switched off, statistics are reported with no model
                // and the call ends without touching the solver counter.
                FlattenStep.ReportSimulationStats(simulation, null);
                return false;
            }

            using (new SolvingActivity(simulation))
            {
                try
                {
                    this.PreAnalyzeAndSolve(simulation, ctx);
                    if (ctx.AnalyzeAndSolveAborted)
                    {
                        // This return still passes through the finally block, so post-solve
                        // handlers run with a Failed result.
                        return false;
                    }

                    var isFlattenStepExecuted = this.flattenStep.Execute(simulationActivities, simulation, model);
                    // If flattening does not run, analysis is skipped and the request is left
                    // unchanged. The solve step still runs, but is told that analysis failed.
                    if (isFlattenStepExecuted)
                    {
                        isAnalyzeSuccessful = this.analyzeStep.Execute(simulationActivities, simulation, model);
                        request = UpdateRequestForSpecChange(simulation.SolnSimulation, request);
                    }

                    using (LogUtilities.DiagBenchmarkReport.Measure.Block("Solve", "AnalyzeAndSolve"))
                    {
                        isSolveSuccessful = this.solveStep.Execute(simulationActivities, simulation, request, isAnalyzeSuccessful);
                    }
                }
                finally
                {
                    // The status is Succeeded only when both analyze and solve succeeded. The
                    // method itself returns just the solve flag.
                    this.PostAnalyzeAndSolve(simulation, new AnalyzeAndSolveResult(null, isAnalyzeSuccessful && isSolveSuccessful ? AnalyzeAndSolveStatus.Succeeded : AnalyzeAndSolveStatus.Failed), ctx);
                    // The outcome goes to the run engine (a scenario's command, the solve-status tick).
                    simulation.SimulationUndoRedo?.RunEngineMediator?.RelaySolveStatus(request == AnalyzeAndSolveRequest.AnalyzeThenSolve, isSolveSuccessful);
                    // The incremental flattened model is dropped after every attempt, so the next
                    // run starts without it.
                    simulation.SolnSimulation.DeleteIncrementalFlattenedModel();
                    
                    if (LogUtilities.DiagMemoryUsage.IsDiagnosticFlagsOn)
                    {
                        LogUtilities.DiagMemoryUsage.WriteLine(nameof(AnalyzeAndSolve) + " completed ({0}):\n{1}", GetType().FullName, Ixvoto.Utilities.Memory.MemoryStatus.Report());
                    }

                    // The request here may already have been downgraded by
                    // UpdateRequestForSpecChange. A block path report is therefore also made when
                    // AnalyzeThenSolve became AnalyzeOnly.
                    if (isAnalyzeSuccessful && request == AnalyzeAndSolveRequest.AnalyzeOnly)
                    {
                        var blocks = simulation.SolnSimulation.AnalyzerResults?.Solvable;
                        if (blocks != null)
                        {
                            ModelBlockPath.MakeBlockPathContextReport(blocks, false);
                        }
                    }
                }
            }

            return isSolveSuccessful;
        }

        private static AnalyzeAndSolveRequest UpdateRequestForSpecChange(SolnSimulation solnSimulation,
            AnalyzeAndSolveRequest request)
        {
            // Only AnalyzeThenSolve is ever changed. It becomes AnalyzeOnly when the spec changes
            // do not require a solve. For example, AnalyzeThenSolve with no solve required becomes
            // AnalyzeOnly, while an AnalyzeOnly request always stays as it is.
            if (!solnSimulation.IsSolveRequiredDueToSpecChange(
                request == AnalyzeAndSolveRequest.AnalyzeThenSolve) &&
                request == AnalyzeAndSolveRequest.AnalyzeThenSolve)
            {
                request = AnalyzeAndSolveRequest.AnalyzeOnly;
            }
            return request;
        }

        public void PreAnalyzeAndSolve(ISimulation simulation, AnalyzeAndSolveEventHandlerContext ctx)
        {
            using var measureBlock = LogUtilities.DiagSolver.Measure.Block(simulation.Name, nameof(PreAnalyzeAndSolve));
            foreach (var eh in this.eventHandlers)
            {
                using var block = LogUtilities.DiagSolver.IsDiagnosticFlagsOn
                    ? LogUtilities.DiagSolver.Measure.Block(simulation.Name, nameof(PreAnalyzeAndSolve) + "." + eh.GetType().Name)
                    : null;
                eh.PrepareForSolving(simulation, ctx);
            }
            
            // After an abort, IsNeedAnalyzeNextTimeStep keeps its old value.
            if (ctx.AnalyzeAndSolveAborted)
            {
                return;
            }

            simulation.IsNeedAnalyzeNextTimeStep = simulation.IsSolveToSteadyStateDynamics;
        }

        public void PostAnalyzeAndSolve(
            ISimulation simulation,
            AnalyzeAndSolveResult result,
            AnalyzeAndSolveEventHandlerContext ctx)
        {
            using var measureBlock = LogUtilities.DiagSolver.Measure.Block(simulation.Name, nameof(PostAnalyzeAndSolve));
            // Change tracking and the steady-state flag are reset before the handlers run, so
            // handlers see the cleared state.
            simulation.VarsChangedSinceLastRun?.Clear();
            simulation.IsSolveToSteadyStateDynamics = false;
            foreach (var eh in this.eventHandlers)
            {
                using var block = LogUtilities.DiagSolver.IsDiagnosticFlagsOn
                    ? LogUtilities.DiagSolver.Measure.Block(simulation.Name, nameof(PostAnalyzeAndSolve) + "." + eh.GetType().Name)
                    : null;
                eh.SolveDone(simulation, result, ctx);
            }

            SetRevision(simulation);
        }

        private static void SetRevision(ISimulation simulation)
        {
            // The revision advances only while dynamics mode is not Off.
            if (simulation.CurrentDynamicsMode != NextGenServices.Contract.ISimSessionService.Messages.DynamicsMode.Off)
            {
                simulation.Revision++;
            }
        }

        /// <summary>
        /// Determines whether the incremental solve algorithm 2 is in use.
        /// </summary>
        /// <returns>Return true if is using algorithm 2</returns>
        public static bool IsUsingIncrementalAlgorithm(ISimulation simulation)
        {
            // With no analyzer results, the answer is false whatever the option says. When
            // Analyzable is set, an incremental flattened model must also exist.
            if (simulation.SolnSimulation.AnalyzerResults == null)
            {
                return false;
            }

            var option = simulation.GetIncrementalSolveOption();
            
            if (simulation.SolnSimulation.Analyzable != null)
            {
                return option == IncrementalSolveOption.Algorithm2 && simulation.SolnSimulation.Analyzable.IncrementalFlattenedModel != null;
            }

            return option == IncrementalSolveOption.Algorithm2;
        }
    }
}
