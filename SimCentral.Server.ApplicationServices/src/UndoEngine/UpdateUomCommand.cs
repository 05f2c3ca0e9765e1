/*
 * Replays a recorded change by passing both directions to the base ExecuteUnitOfWorkOnUndoRedo,
 * with the "New" key for redo and "Old" for undo.
 */
using System.Threading.Tasks;

using JetBrains.Annotations;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class UpdateUomCommand : UndoRedoCommand
    {
        public UpdateUomCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, SimCentral.Server.Shared.ISimObject simObject, ISimulation simulation)
        : base(changeset, assembler, simObject, simulation)
        {
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            return ExecuteUnitOfWorkOnUndoRedo("New");
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            // Undo calls TrackBeforeUndo with the changeset and simulation before the "Old" work
            // is replayed, the same order every undo command here follows.
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            return ExecuteUnitOfWorkOnUndoRedo("Old");
        }
    }
}
