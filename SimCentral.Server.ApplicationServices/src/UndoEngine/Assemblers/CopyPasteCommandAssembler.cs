/*
 * Records the undo and redo units of work for a copy-paste command. TrackBeforeChanges inverts the
 * incoming unit of work into the "Old" entry, and TrackBeforeUndo inverts "Old" again into the
 * "New" entry. Items the command added become removed items, and items it removed become new items
 * again. When an inversion turns removed items back into new items, a full snapshot is also stored
 * under "New".
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using System.Linq;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class CopyPasteCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// Changeset key that TrackBeforeChanges writes and TrackBeforeUndo reads back as its
        /// source.
        /// </summary>
        private const string OldKey = "Old";

        public CopyPasteCommandAssembler(ISimObject simObject, UnitOfWorkMsg uow)
            : base(simObject, uow)
        {
        }

        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            var changeset = new Changeset();
            // The incoming unit of work is inverted here, so "Old" describes how to undo the
            // paste.
            RecordUnitOfWork(changeset, OldKey, UnitOfWork, simulation);
                         
            return changeset;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            // Inverting "Old" once more yields the redo message. For example, pasted items become
            // removed items in "Old", and then new items again in "New".
            RecordUnitOfWork(changeset, "New", changeset.UnitOfWorkMsgPair[OldKey], simulation);
        }

        private void RecordUnitOfWork(Changeset changeset, string key, UnitOfWorkMsg work, ISimulation simulation)
        {
            // The header is always copied from the assembler's own unit of work, whichever message
            // is being inverted. New items take precedence: removed items are only read when work
            // has no new items. If work has neither, the stored message holds only the header.
            var newWork = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
            if (UndoEngineUtilities.HasNewItems(work))
            {
                RecordRemovedItemsFromUnitOfWork(work, newWork);                          
            }
            else if (UndoEngineUtilities.HasRemovedItems(work))
            {
                RecordNewItemsFromUnitOfWork(changeset, work, newWork, simulation);
            }

            changeset.UnitOfWorkMsgPair[key] = newWork;
        }

        private static void RecordRemovedItemsFromUnitOfWork(UnitOfWorkMsg work, UnitOfWorkMsg newWork)
        {
            // Only these six item types are carried over as removed items; new items of any other
            // type are dropped from the inverse.
            foreach (var removedItem in work.NewItems.Where(newItem => newItem.ItemType == "Model" || newItem.ItemType == "GraphicalObject" || newItem.ItemType == "VariableReference" || newItem.ItemType == "Variable" || newItem.ItemType == "Parameter" || newItem.ItemType == "Equation"))
            {
                newWork.AddRemovedItem(removedItem);
            }
        }

        private static void RecordNewItemsFromUnitOfWork(Changeset changeset, UnitOfWorkMsg work, UnitOfWorkMsg newWork, ISimulation simulation)
        {
            // The removed items list itself is assigned, not copied, so both messages share it.
            newWork.NewItems = work.RemovedItems;
            // The snapshot is stored under "New" whatever key the caller passed. TakeFullSnapshot
            // does nothing if "New" already has a snapshot.
            TakeFullSnapshot(changeset, "New", simulation);
        }
    }
}
