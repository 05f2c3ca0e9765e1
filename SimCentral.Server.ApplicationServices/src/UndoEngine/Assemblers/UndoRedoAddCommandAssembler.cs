/*
 * Records the undo and redo messages for an add command. "Old" lists the added items as removed
 * items, so undo deletes them. "New" lists the same items as new items again, so redo re-adds
 * them.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoAddCommandAssembler : UndoRedoAssembler
    {
        public UndoRedoAddCommandAssembler(ISimObject parentObject, UnitOfWorkMsg uow)
            : base(parentObject, uow)
        {
            Ixvoto.Utilities.AssertUtilities.IsNotNull(uow);
        }

        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            var changeset = new Changeset();
            var oldUnitOfWork = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
            // The list is shared with the incoming message, not copied.
            oldUnitOfWork.RemovedItems = UnitOfWork.NewItems;
            changeset.UnitOfWorkMsgPair.Add("Old", oldUnitOfWork);

            return changeset;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            var newUnitOfWork = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
            Ixvoto.Utilities.AssertUtilities.IsNotNull(changeset);
            // This indexer throws if TrackBeforeChanges never stored "Old".
            var removedItems = changeset.UnitOfWorkMsgPair["Old"].RemovedItems;
            Ixvoto.Utilities.AssertUtilities.IsNotNull(removedItems);

            // Removing first lets Add succeed on repeated calls, which would otherwise throw on a
            // duplicate "New" key.
            changeset.UnitOfWorkMsgPair.Remove("New");
            newUnitOfWork.NewItems = removedItems;                        
            changeset.UnitOfWorkMsgPair.Add("New", newUnitOfWork);
        }
    }
}
