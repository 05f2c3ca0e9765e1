/*
 * Replays a simulation mode switch in either direction, using the "New" message for redo and "Old"
 * for undo. First, CanTrackUndoRedo is set to "false" on the first dirty item, and the message is
 * passed to ProcessUnitOfWork. The simulation is then compiled, analyzed and updated, and finally
 * the matching snapshot's updates are reverted so all properties are sent. Undo calls the
 * assembler's TrackBeforeUndo before any of this.
 */
using System.Threading.Tasks;

using JetBrains.Annotations;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class UpdateSimulationModeCommand : UndoRedoCommand
    {
        public UpdateSimulationModeCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, SimCentral.Server.Shared.ISimObject simObject, ISimulation simulation)
        : base(changeset, assembler, simObject, simulation)
        {
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            UnitOfWorkMsg unitOfWorkMsg = Changeset.UnitOfWorkMsgPair["New"];
            AddCanTrackUndoRedoFlagToDirtyItems(unitOfWorkMsg);
            Task<AnalyzeAndSolveResult> result = ProcessUnitOfWork(unitOfWorkMsg);

            // Runs after ProcessUnitOfWork has been called and before the snapshot revert, so the
            // revert is applied to the recompiled simulation.
            Simulation.CompileAnalyzeAndSendUpdate();

            //UX needs all properties to be sent so revert the updates of mode change
            Changeset.SnapshotsPair["New"].RevertUpdates(true);
            return result;
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            UnitOfWorkMsg unitOfWorkMsg = Changeset.UnitOfWorkMsgPair["Old"];
            AddCanTrackUndoRedoFlagToDirtyItems(unitOfWorkMsg);
            Task<AnalyzeAndSolveResult> result = ProcessUnitOfWork(unitOfWorkMsg);

            Simulation.CompileAnalyzeAndSendUpdate();

            //UX needs all properties to be sent so revert the updates of mode change
            Changeset.SnapshotsPair["Old"].RevertUpdates(true);
            return result;
        }

        /// <summary>
        /// The message must have at least one dirty item whose Strings map exists, and only that
        /// first item is flagged.
        /// </summary>
        private static void AddCanTrackUndoRedoFlagToDirtyItems(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg unitOfWorkMsg)
        {
            unitOfWorkMsg.DirtyItems[0].Strings["CanTrackUndoRedo"] = "false";
        }
    }
}
