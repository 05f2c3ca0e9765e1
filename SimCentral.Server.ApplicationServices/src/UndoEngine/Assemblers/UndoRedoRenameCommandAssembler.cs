/*
 * Builds undo/redo snapshots for a rename by swapping the first dirty item's name with its
 * "Rename" string. Only the first dirty item is handled. "Old" is built before the change and
 * "New" is built once, on the first undo.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoRenameCommandAssembler : UndoRedoAssembler
    {
        public UndoRedoRenameCommandAssembler(ISimObject parentObject, UnitOfWorkMsg uow)
            : base(parentObject, uow)
        {
            AssertUtilities.IsNotNull(uow);
        }
        
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            var changeset = new Changeset();
            var uowMsg = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
            this.ProcessDirtyItems(uowMsg);

            AssertUtilities.IsNotNull(uowMsg.DirtyItems);
            AssertUtilities.IsNotNull(this.UnitOfWork.DirtyItems);
            // For a rename from "P1" to "P2", the item has Name "P1" and Rename "P2". The "Old"
            // snapshot gets Name "P2" and Rename "P1", so replaying it renames the object back.
            uowMsg.DirtyItems.First().Name = this.UnitOfWork.DirtyItems.First().Strings["Rename"];

            // Rename tag name to it's original name accordingly for undo/redo
            uowMsg.DirtyItems.First().Strings["Rename"] = this.UnitOfWork.DirtyItems.First().Name;
            
            changeset.UnitOfWorkMsgPair.Add("Old", uowMsg);

            return changeset;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            AssertUtilities.IsNotNull(changeset.UnitOfWorkMsgPair);
            AssertUtilities.IsNotNull(changeset.UnitOfWorkMsgPair["Old"]);

            if (!changeset.UnitOfWorkMsgPair.ContainsKey("New"))
            {
                var uowMsg = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
                this.ProcessDirtyItems(uowMsg);

                // The name comes from the "Old" snapshot's Rename value, which is the pre-change
                // name ("P1" in the example above).
                uowMsg.DirtyItems.First().Name = changeset.UnitOfWorkMsgPair["Old"].DirtyItems.First().Strings["Rename"];
                AssertUtilities.IsNotNull(uowMsg.DirtyItems);
                changeset.UnitOfWorkMsgPair.Add("New", uowMsg);
            }
        }
    }
}
