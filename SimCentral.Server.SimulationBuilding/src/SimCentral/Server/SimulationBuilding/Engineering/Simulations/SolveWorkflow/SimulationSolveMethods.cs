using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tasks;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using Flowsheet = NewCode.Flowsheet;
using Ixvoto.Utilities;
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    public static class SimulationSolveMethods
    {
        static readonly Lazy<IAnalyzeAndSolvePipeline> AnalyzeAndSolvePipeline = new Lazy<IAnalyzeAndSolvePipeline>(() =>
            DependencyContainer.ServiceProvider.GetService<IAnalyzeAndSolvePipeline>(DependencyContainer.ServiceProvider.Instance)
        );

        /// <summary>
        /// Used where both analyze and solve are required.
        /// </summary>
        [PublicAPI]
        public static AnalyzeAndSolveStatus AnalyzeAndSolveEntireSimulationStatus(
            ISimulation simulation,
            AnalyzeAndSolveRequest requestType,
            bool resetSnap = false
        )
        {
            using (new SolvingActivity(simulation))
            {
                // Ten minutes in milliseconds, passed alongside Timeout.Infinite to the lock
                // helper.
                const int timeout = 10 * 60 * 1000;
                using (TimedLock.LockInfinite(((ISimulationInternal)simulation).SimulationLock.AnalyzeSolveLock, Timeout.Infinite, TimedLock.OnTimeoutStrategy.Fail, timeout, nameof(AnalyzeAndSolveEntireSimulationStatus)))
                {
                    // Must run after the lock is taken so errors are cleared on the same state the
                    // pipeline analyzes.
                    ClearSolverErrorsForDynamicsOrEMM(simulation);
                    var status = AnalyzeAndSolvePipeline.Value.AnalyzeAndSolve(simulation, requestType, simulation.MainFlowsheet, new AnalyzeAndSolveEventHandlerContext()) ? AnalyzeAndSolveStatus.Succeeded : AnalyzeAndSolveStatus.Failed;

                    return status;
                }
            }
        }

        public  static bool AnalyzeAndSolveEntireSimulation(
            this ISimulation simulation,
            AnalyzeAndSolveRequest requestType,
            bool resetSnap = false
        )
        {
            // Collapses the status to a bool; any status other than Succeeded counts as failure.
            return AnalyzeAndSolveEntireSimulationStatus(
                       simulation,
                       requestType,
                       resetSnap
                   ) == AnalyzeAndSolveStatus.Succeeded;
        }

        /// <summary>
        /// Only happens in a DEBUG build
        /// </summary>
        /// <param name="simulation">Current simulation, which will be used to dump the report</param>
        /// <param name="isDynamicMode">If the simulation is in ModeMode.Dynamic or not</param>
        [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        private static void ShowFlowsheetInstanceReport(ISimulation simulation, bool isDynamicMode)
        {
            if (isDynamicMode || simulation.SolnSimulation.Analyzable == null)
            {
                return;
            }

            var showInstanceReport = simulation.SolnSimulation.Analyzable.GetSolverDiagnosticAttributeInt("ShowFlowsheetInstanceReport");
            // int.MaxValue and 0 both suppress the report; 1 selects the third report argument,
            // other values leave it false.
            if (showInstanceReport == int.MaxValue || showInstanceReport == 0)
            {
                return;
            }

            LogUtilities.WriteLine(((Flowsheet)simulation.MainFlowsheet).Model.ModelInstanceReport("Flowsheet Instance Report", true, showInstanceReport == 1, simulation));
        }

        /// <summary>
        /// Analyze and solve a given model. Note that this only works if the simulation objects are fully instantiated.
        /// If they aren't, please use AnalyzeAndSolveEntireSimulation. 
        /// </summary>
        [PublicAPI]
        public static bool AnalyzeAndSolveModel(
            ISimulation simulation,
            WorkInProgress work,
            AnalyzeAndSolveRequest requestType,
            IModelBase modelBase
        )
        {
            using (new SolvingActivity(simulation))
            {
                const int timeout = 10 * 60 * 1000;
                using (TimedLock.LockInfinite(((ISimulationInternal)simulation).SimulationLock.AnalyzeSolveLock, Timeout.Infinite, TimedLock.OnTimeoutStrategy.Fail, timeout, nameof(AnalyzeAndSolveModel)))
                {
                    TimeRecorder.Instance.Timestamp("Entry");
                    ClearSolverErrorsForDynamicsOrEMM(simulation);

                    bool withSolve = requestType == AnalyzeAndSolveRequest.AnalyzeThenSolve;
                    // A switched-off simulation only reports statistics and counts as not solved.
                    if (simulation.IsAnalyzeAndSolveSwitchedOff(withSolve))
                    {
                        FlattenStep.ReportSimulationStats(simulation);
                        return false;
                    }

                    IModelBase analyzingModelBase = modelBase;
                    // Bumping the revision id marks flowsheet variable lists as changed whenever
                    // analysis will run.
                    if (simulation.SolnSimulation.NeedsAnalyzing || requestType == AnalyzeAndSolveRequest.AnalyzeThenSolve)
                    {
                        simulation.FlowsheetVarsRevId++;
                    }

                    bool analyzeResult = AnalyzeAndSolvePipeline.Value.AnalyzeAndSolve(simulation, requestType, analyzingModelBase, new AnalyzeAndSolveEventHandlerContext());
                    return analyzeResult;
                }
            }
        }

        private static void ClearSolverErrorsForDynamicsOrEMM(ISimulation simulation)
        {
            // The solved state is recorded before errors are cleared, since clearing can change
            // what IsSolved reports.
            if (((ISimulationInternal)simulation).CurrentSimulationMode == SimulationMode.Dynamics)
            {
                simulation.SimulationDynamic.IsPreviouslyInSolvedState = simulation.IsSolved;
            }
            // Reset all errors ahead of analysis (these might be structural so need removing)
            // And dynamics mode.
            if (simulation.IsSolveOnSufficiencyDisabled ||
                ((ISimulationInternal)simulation).CurrentSimulationMode == SimulationMode.Dynamics)
            {
                // Outside dynamics, errors are only cleared when solve-on-sufficiency is disabled.
                ClearSolveErrors(simulation);
            }
        }

        private static void ClearSolveErrors(ISimulation simulation)
        {
            // Nothing has been analyzed yet, so there are no solver errors to clear.
            if (simulation.SolnSimulation.Analyzable == null)
            {
                return;
            }

            //All equations that may cause the analyzer to fail are fetched from the 
            //analyzer to avoid the overheads of visiting all the flowsheet equations.
            foreach (var equation in simulation.SolnSimulation.Analyzable.SolnEquations)
            {
                // Only structural errors are reset; other error types stay for the next solve to
                // report.
                if (equation.EquationErrorType == ErrorType.Structural)
                {
                    equation.SetSolvedStatus(ErrorType.None, string.Empty);
                }
            }

            foreach (var item in simulation.SolnSimulation.Analyzable.VariableIdIndexMap)
            {
                // Variables whose id is not in the primary key dictionary are skipped.
                if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(item.Key, out (ISimObject iSimObject, int iSimObjectVariableElementIndex) variableElementMapItem))
                {
                    ((ModelKernel)variableElementMapItem.iSimObject).GetVariable(variableElementMapItem.iSimObjectVariableElementIndex).ClearSolveError(simulation);
                }
            }
        }
        /// <summary>
        /// Updates the flowsheet equations and variables. But does not lock the simulation from reading data. So bear in mind you may end up with a bad analysis..
        /// </summary>
        /// <param name="simulation"></param>
        /// <param name="model"></param>
        public static void UpdateFlowsheetChildrenWithNoLock(ISimulation simulation, ModelBase model)
        {
            using (var timed = LogUtilities.DiagTimeReport.Measure.Block("UpdateFlowsheetChildrenWithNoLock", "UpdateFlowsheetChildrenWithNoLock"))
            {
                // The lists must be emptied before rebuilding, otherwise every model, variable and
                // equation would be added twice.
                ResetFlowSheetChildren(simulation);
                UpdateSolnEquationsAndVariables(simulation, model);

                // Bumped after the rebuild so readers see the new revision only once the lists are
                // complete.
                simulation.FlowsheetVarsRevId++;
            }
        }

        public static void UpdateFlowsheetChildren(ISimulation simulation, ModelBase model)
        {
            try
            {
                // The write lock is released in finally so an exception or cancellation during the
                // rebuild cannot leave it held.
                simulation.SetSimWriteLockWhenDynamicsNotRunning(true);
                UpdateFlowsheetChildrenWithNoLock(simulation, model);
            }
            finally
            {
                simulation.SetSimWriteLockWhenDynamicsNotRunning(false);
            }
        }

        /// <summary>
        /// Read Lock must be held to call this
        /// </summary>
        /// <param name="simulation"></param>
        private static void ResetFlowSheetChildren(ISimulation simulation)
        {
            //Clear this list since all calculations for analysis has been done
            //and if present, will double up since the calculations are added again below
            simulation.SolnSimulation.SolutionEquations.Clear();
            //This is cleared before the EquationConnectorCalculations method is run 
            simulation.SolnEquationsWithOutStructuralErrors?.Clear();
            // These lists are refilled by UpdateSolnEquationsAndVariables and must start empty.
            simulation.FlowsheetModels.Clear();
            simulation.FlowsheetVariables.Clear();
            simulation.FlowsheetParameters.Clear();
            simulation.FlowsheetExternalsWithSettableParameters.Clear();
        }

        internal static void UpdateSolnEquationsAndVariables(ISimulation sim, ModelBase model)
        {
            //Add in case it's called directly from AnalyzeModel
            sim.FlowsheetModels.Add(model);
            // A model reference is listed as a model but its equations and children are not
            // walked, so they are not added twice.
            if (model is ModelInstance { IsModelReference: true })
            {
                return;
            }
            var solnEquations = model.FetchSolnEquations();
            // This potentially cancels the AnalyzeTask thread. Ensures that ReadyCancellationTokenSource is not null before accessing IsCancellationRequested property.
            if (sim.ReadyCancellationTokenSource?.IsCancellationRequested == true)
            {
                // If cancellation is requested, we want to stop the analyze thread immediately.
                // Use ThrowIfCancellationRequested to throw an OperationCanceledException.
                sim.ReadyCancellationTokenSource.Token.ThrowIfCancellationRequested();
            }
            // Equations are added only after the cancellation check, so a cancelled call adds none
            // of this model's equations.
            sim.SolnSimulation.SolutionEquations.AddRange(solnEquations);

            // Recurses through child models depth-first; the order of these calls sets the order
            // of the flowsheet lists.
            UpdateSolution(sim, model.VariableDictionary);
            UpdateSolution(sim, model.ParameterDictionary);
            UpdateSolution(sim, model.PortInstanceDictionary);
            UpdateSolution(sim, model.ModelInstanceDictionary);
            UpdateSolution(sim, model.Externals);
            // Connectors are only listed as models; their equations and variables are not
            // collected here.
            AddToFlowsheetModels(sim, model.ModelConnectorDictionary);
        }

        static void AddToFlowsheetModels(ISimulation sim, IEnumerable<ModelBase> childObjects)
        {
            foreach (var child in childObjects)
            {
                sim.FlowsheetModels.Add(child);
            }
        }

        /// <summary>
        /// We pass in the Variable so the Unit/number of elements is always up to date. 
        /// </summary>
        /// <param name="sim"></param>
        /// <param name="childObjects"></param>
        private static void UpdateSolution(ISimulation sim, IEnumerable<ISimObject> childObjects)
        {
            foreach (var child in childObjects)
            {
                //Add in the soln equations of the child models
                //This will allow for correct analysis
                if (child is ModelBase modelChild)
                {
                    // Child models recurse before the port-connector check, so a model owned by a
                    // connector is still walked.
                    UpdateSolnEquationsAndVariables(sim, modelChild);
                }
                //These variables will be on anything like a ModelConnector
                if (child.Owner is IPortConnector)
                {
                    // Variables owned by a port connector are skipped so they are not listed as
                    // flowsheet variables.
                    continue;
                }
                //Add in any variables in the model
                if (child is IVariableInstance variable)
                {
                    UpdateSolnVariables(sim, variable);
                }
                //We need this for optimization and estimation. We'll then
                //Figure out which variables we should set.
                if (child is External external && external.ExternalEquationSetContainer?.ExternalParameterNames != null)
                {
                    // Only externals that expose parameter names are kept, since only those have
                    // parameters that can be set.
                    sim.FlowsheetExternalsWithSettableParameters.Add(external);
                }
            }
        }

        /// <summary>
        /// Can only be called within write lock.
        /// </summary>
        /// <param name="sim"></param>
        /// <param name="variable"></param>
        private static void UpdateSolnVariables(ISimulation sim, IVariableInstance variable)
        {
            // Variables with no data collection or an empty array have no elements to reset or
            // list.
            if (variable.GetVariableDataCollection == null ||
                variable.IsArrayVariableWithNoElements)
            {
                return;
            }

            foreach (var varElement in variable.GetVariableDataCollection.Where(varElement => varElement.SolverVariable != null))
            {
                // Indexes are reset to -1 so every element looks unassigned until the solver
                // numbers them again.
                varElement.SolverVariable.Index = -1;
                if (((ISimulationInternal)sim).CurrentSimulationMode != SimulationMode.Dynamics)
                {
                    //If in solve mode
                    varElement.SolverVariable.SetSolvedStatus(SolvedStatusReason.None, string.Empty);
                    // Specified elements count as known; the rest are Unknown until a solve sets
                    // them.
                    varElement.SolvedStatus = varElement.IsSpecified ? SolvedStatusReason.None : SolvedStatusReason.Unknown;
                }

            }
            sim.FlowsheetVariables.Add(variable);
            // If we are in dynamic simulation mode
            if (((ISimulationInternal)sim).CurrentSimulationMode == SimulationMode.Dynamics)
            {
                // In dynamics every element is set to None, including specified ones; the loop
                // above does not change status in this mode.
                variable.SetSolvedStatusOnAllElements(SolvedStatusReason.None);
            }
        }
    }
}
