using NewCode;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.SolutionEngine;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// This call provides method for clearing the errors before undo-redo result are published
    /// </summary>
    public static class UpdateErrorMessagesForUndoRedo
    {
        /// <summary>
        /// This method clears variables equation messages for the split and unsplit
        /// </summary>
        /// <param name="simulation">Reference to simulation</param>
        /// <param name="simulationMode">Reference to simulation mode</param>
        /// <param name="snapshotIsSolved">true if snapshot is solved</param>
        public static void ClearVariableEquationErrorMessages(ISimulation simulation, NextGenServices.Contract.ISimSessionService.Messages.SimulationMode simulationMode, bool snapshotIsSolved)
        {
            // The spec counters are reset before pre-solve cleanup, so the counts from the
            // previous state do not carry over.
            simulation.MainFlowsheet.NumberOfUnderSpecifications = 0;
            simulation.MainFlowsheet.NumberOfOverSpecifications = 0;
            ((ISolver)simulation.SolnSimulation.SystemSolver)?.PreSolve(true, simulationMode == NextGenServices.Contract.ISimSessionService.Messages.SimulationMode.Dynamics);

            //// for Deletion, clear error messages as Variables might no longer be there
            if (simulation.SolnSimulation.Analyzable != null)
            {
                // Messages are cleared only when the analyzable model exists. Cleared statuses are
                // then copied back to the simulation, because a deletion may have removed
                // variables these messages referred to.
                simulation.SolnSimulation.Analyzable.ClearEquationErrorMessages();
                simulation.SolnSimulation.Analyzable.ClearVariableErrorMessages();
                CommonStepCode.CopyVariableStatusFromFlattenedModelToSim(simulation.SolnSimulation.Analyzable, simulation);
            }

            // A preparing event is always logged before the done event. The done event reads
            // "Solved" only when the snapshot was solved.
            SolvingLog.LogPreparingToSolveEvent(simulation);
            SolvingLog.LogSolveDoneEvent(simulation, snapshotIsSolved ? "Solved" : "Inconclusive");
        }

        /// <summary>
        /// This method add Error for specification or solve error onto simulation
        /// </summary>
        /// <param name="solnSimulation">solution simulation</param>
        /// <param name="isSolved">Flag to set solve error</param>
        /// <param name="specError">Flag to set specification filed error</param>
        public static void AddSpecAndSolveError(SolnSimulation solnSimulation, bool isSolved, bool specError)
        {
            solnSimulation.UndoRedoSpecError = specError;
            // A spec error always implies a solve error. For example, isSolved true with specError
            // true sets both flags.
            solnSimulation.UndoRedoSolveError = isSolved == false || solnSimulation.UndoRedoSpecError;
        }

        /// <summary>
        /// This method clears variables Stale notification
        /// </summary>
        /// <param name="simulation">reference to simulation</param>
        public static void ClearVariableStaleError(ISimulation simulation)
        {
            foreach (var item in ((ISimulationInternal)simulation).PrimaryKeyVariableDictionary)
            {
                // The variable is held by ref so that SetSolvedStatus writes through to the
                // variable that is stored.
                ref var ptr = ref ((ModelKernel)item.Value.Item1).GetVariable(item.Value.Item2);
                var array = ptr.GetVariableDataArray();
                // Variables with no data array are skipped.
                if (array == null)
                {
                    continue;
                }

                for (var k = 0; k < array.Length; k++)
                {
                    // Only stale values are reset to undefined; every other status is left
                    // unchanged.
                    if ((array[k]).SolvedStatus == SolvedStatusReason.StaleValue)
                    {
                        (array[k]).SetSolvedStatus(SolvedStatusReason.UndefinedInitialReason, string.Empty, simulation, ref ptr);
                    }
                }
            }
        }
    }
}
