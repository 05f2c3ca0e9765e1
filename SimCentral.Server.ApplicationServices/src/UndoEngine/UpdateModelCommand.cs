using System.Threading.Tasks;

using JetBrains.Annotations;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class UpdateModelCommand : UndoRedoCommand
    {
        public UpdateModelCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, ISimObject simObject, ISimulation simulation)
        :base(changeset, assembler, simObject, simulation)
        {
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            RevertSnapshot("New");
            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            RevertSnapshot("Old");
            return AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// No unit of work is replayed here. The change is applied only by reverting the stored
        /// snapshot, so both directions return an already completed result.
        /// </summary>
        private void RevertSnapshot(string key)
        {
            var snapshot = Changeset.SnapshotsPair[key];

            // The equation check runs before the snapshot is reverted, so it sees the current
            // simulation state.
            SimulationUndoRedo.PreUndoRedoCheckNumberOfEquations(Simulation.SolnSimulation, Simulation.IsExtendedManualMode);
            if (Simulation.SolnSimulation.SkipAnalyzeAndSolve)
            {
                // For manual mode, snapshot has "IsSolved" false and "SpecError" true which triggered a check here
                // which check for number of equations, in SimulationCreator.cs -> UpdateSimulationMode() method, using the same call as PreUndoRedoCheckNumberOfEquations() above
                // so to avoid an spec error here, we can call the AddSpecAndSolveError() method below
                // also, need to reset the Spec error state to not compare manual mode and solved mode for the solve errors merge (stale errors for manual mode)
                
                UpdateErrorMessagesForUndoRedo.AddSpecAndSolveError(Simulation.SolnSimulation, snapshot.IsSolved, snapshot.SpecError);
                UpdateErrorMessagesForUndoRedo.ClearVariableEquationErrorMessages(Simulation, snapshot.SimulationMode,
                snapshot.IsSolved);
            }

            // Recompute is skipped only when the solver is in skip mode and the snapshot was
            // solved. For example, SkipAnalyzeAndSolve true with IsSolved true gives false, and
            // any other combination gives true.
            bool recompute = !Simulation.SolnSimulation.SkipAnalyzeAndSolve || !snapshot.IsSolved;
            snapshot.RevertUpdates(recompute);

            // NOTE: Simulation.SolnSimulation.SkipAnalyzeAndSolve is the value captured after the revert updates.
            // for the manual mode to solved mode case in UpdateSimulationMode() function, it should be false at this point
            // for the solved mode to manual mode case in UpdateSimulationMode() function, it should be true at this point
            // but if data has been added to lookups in manual mode, it could be false at this point and the revert updates above would have the equations updated and we need to clear stale error
            if (Simulation.SolnSimulation.SkipAnalyzeAndSolve && snapshot.IsSolved)
            {
                UpdateErrorMessagesForUndoRedo.ClearVariableStaleError(Simulation);
            }

            //increment revision
            Simulation.Revision++;
        }
    }
}
