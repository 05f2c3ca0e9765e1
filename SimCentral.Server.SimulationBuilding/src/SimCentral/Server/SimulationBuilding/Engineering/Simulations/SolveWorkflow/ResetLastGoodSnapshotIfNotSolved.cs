/*
 * Acts as an analyze-and-solve handler, exported with order 5000, that falls back to the last
 * solved snapshot when a solve fails. Before solving, it records changed variables. Outside
 * dynamic runs that do not solve to steady state, it may then revert the simulation to the stored
 * solved snapshot. After solving, it clears that snapshot on success, or tries to store the
 * current persistence snapshot as the solved one. The stored snapshot is held through static
 * ResetLastGoodSnapshotIfNotSolvedData calls.
 */
using System.ComponentModel.Composition;
using System.Linq;

using Ixvoto.Utilities.Logging;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    /// <summary>
    /// Handles the resetting of variables that get changed by a GUI user, which can interfere with the local solve
    /// </summary>
    [AnalyzeAndSolveEventHandler(5000)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ResetLastGoodSnapshotIfNotSolved : IAnalyzeAndSolveEventHandler
    {
        public void PrepareForSolving(ISimulation simulation, AnalyzeAndSolveEventHandlerContext ctx)
        {

            // This runs in every mode and before the mode check; it receives null when there is no
            // change record.
            ResetLastGoodSnapshotIfNotSolvedData.RetainVariablesThatHaveChanged(simulation, simulation.VarsChangedSinceLastRun?.ChangedValues);

            //If dynamic mode and not solve to steady state, we dont care
            if (simulation.IsDynamicsAndNotSolveToSteadyState == false)
                ResetSimulationBeforeSolve(simulation);
        }


        /// <summary>
        /// When there is no solver error, or solve-on-sufficiency is disabled, the stored snapshot
        /// is dropped. Otherwise the persistence snapshot may become the new solved snapshot.
        /// </summary>
        public void SolveDone(ISimulation simulation, AnalyzeAndSolveResult result, AnalyzeAndSolveEventHandlerContext ctx)
        {

            if (simulation.IsDynamicsAndNotSolveToSteadyState)
                return;

            bool simulationHasSolverError = HasSolverError(simulation);
            if (simulation.IsSolveOnSufficiencyDisabled || !simulationHasSolverError)
                ResetLastGoodSnapshotIfNotSolvedData.ClearSnapshot(simulation);

            else
                UpdateSolvedSnapshot(simulation);
        }

        private void ResetSimulationBeforeSolve(ISimulation simulation)
        {
            // Nothing can be reset before a first flatten has produced an analyzable.
            if (simulation.SolnSimulation.Analyzable == null)
                return;

            var druserSimInternalSnapshot = simulation.FindSnapshot(simulation.PersistenceSnapshotName);
            var isSnapshotNotSolved = druserSimInternalSnapshot != null && druserSimInternalSnapshot.IsSolved != true;
            // Work continues only if analyzer results exist or the persistence snapshot is
            // unsolved.
            if (simulation.SolnSimulation.AnalyzerResults == null && isSnapshotNotSolved == false)
                return;

            var solvedSnapshot = ResetLastGoodSnapshotIfNotSolvedData.GetSolvedSnapshot(simulation);
            var simulationHasSolverError = HasSolverError(simulation) && !simulation.IsSolveOnSufficiencyDisabled;
            var snapshotWasForCurrentMode = solvedSnapshot != null && solvedSnapshot.SimulationMode == simulation.CurrentSimulationMode;

            // A reset needs all three conditions: an unsolved persistence snapshot, a solved
            // snapshot taken in the current simulation mode, and a solver error that counts.
            if (isSnapshotNotSolved && snapshotWasForCurrentMode && simulationHasSolverError)
            {
                //Revert variables that changed since a good solved solution was found

                simulation.ApplySnapshotReset(solvedSnapshot);

                // After values are reverted, a full solve is requested.
                if (simulation.VarsChangedSinceLastRun != null)
                    simulation.VarsChangedSinceLastRun.NeedsFullSolve = true;
                LogUtilities.WriteDebug("Resetting values from solved snapshot");

                // The ids of the changed variables decide whether the stored snapshot is kept;
                // this set is null when no change record exists.
                var changedValues = simulation.VarsChangedSinceLastRun?.ChangedValues
                    ?.Select(static v => v.Item1).ToHashSet();
                if (!ResetLastGoodSnapshotIfNotSolvedData.ShouldRetainSnapshot(simulation, changedValues))
                    ResetLastGoodSnapshotIfNotSolvedData.ClearSnapshot(simulation);
            }
        }

        private static void UpdateSolvedSnapshot(ISimulation simulation)
        {
            var druserSimInternalSnapshot = simulation.FindSnapshot(simulation.PersistenceSnapshotName);
            // A missing snapshot, an empty TempFileName, or IsSolved being false all count as
            // unsolved; the null check comes first, so a missing snapshot is never dereferenced.
            var snapshotIsUnsolved = string.IsNullOrEmpty(druserSimInternalSnapshot?.TempFileName) || druserSimInternalSnapshot.IsSolved == false;
            var simulationHasSolverError = HasSolverError(simulation);

            if (snapshotIsUnsolved || simulationHasSolverError == false)
                return;

            //update last snapshot with the current snapshot...
            ResetLastGoodSnapshotIfNotSolvedData.SetSolvedSnapshot(simulation, druserSimInternalSnapshot);
        }

        private static bool HasSolverError(ISimulation simulation)
        {
            // A main flowsheet that is not a NewCode.Flowsheet is treated as having no solver
            // error.
            if (simulation.MainFlowsheet is not NewCode.Flowsheet flw)
                return false;
            return flw.HasSolverError || flw.HasCustomErrorMessage;
        }
    }
}
