/*
 * Replays a recorded graphical-property change in either direction. Redo uses the "New"
 * unit-of-work message and undo uses "Old"; undo first calls the assembler's TrackBeforeUndo. The
 * message's first dirty item gets its object id refreshed, then the message goes to
 * ProcessUnitOfWork. Only if the changeset holds a snapshot under the same key are that snapshot's
 * updates reverted.
 */
using System.Threading.Tasks;

using JetBrains.Annotations;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class UpdateGraphicalPropertiesCommand : UndoRedoCommand
    {
        public UpdateGraphicalPropertiesCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, ISimObject simObject, ISimulation simulation)
        :base(changeset, assembler, simObject, simulation)
        {
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            var result = UpdateUnitOfWorkAndExecute("New");

            // Unlike the unit-of-work message, the snapshot is optional: if there is no entry for
            // the key, the revert is skipped and the result is still returned.
            if (Changeset.SnapshotsPair.TryGetValue("New", out var snapshot))
            {
                snapshot.RevertUpdates(true);
            }

            return result;
        }

        /// <inheritdoc />
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            var result = UpdateUnitOfWorkAndExecute("Old");
            
            if (Changeset.SnapshotsPair.TryGetValue("Old", out var snapshot))
            {
                snapshot.RevertUpdates(true);
            }
            return result;
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(string key)
        {
            var unitOfWorkMsg = Changeset.UnitOfWorkMsgPair[key];
            // Only the first dirty item has its object id refreshed, and a message with no dirty
            // items is processed unchanged.
            if (UndoEngineUtilities.HasDirtyItems(unitOfWorkMsg))
            {
                UpdateItemMessageObjectId(unitOfWorkMsg.DirtyItems[0]);
            }

            return ProcessUnitOfWork(unitOfWorkMsg);
        }
    }
}
