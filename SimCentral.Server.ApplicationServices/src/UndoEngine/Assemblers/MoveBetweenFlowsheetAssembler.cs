/*
 * Records the undo and redo messages for moving an item between flowsheets by swapping the source
 * and owner flowsheet ids on a copy of the first dirty item. TrackBeforeChanges stores the
 * reversed move as "Old". TrackBeforeUndo swaps "Old" again to restore the original direction as
 * "New", then marks that message as a redo.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using System.Linq;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class MoveBetweenFlowsheetAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// Changeset key that TrackBeforeChanges writes and TrackBeforeUndo reads.
        /// </summary>
        private const string OldKey = "Old";

        public MoveBetweenFlowsheetAssembler(ISimObject simObject, UnitOfWorkMsg uow)
            : base(simObject, uow)
        {
        }

        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            var changeset = new Changeset();
            RecordUnitOfWork(changeset, OldKey, UnitOfWork);
            return changeset;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            // Swapping twice restores the original direction. If FromFlowsheetId is A and
            // OwnerFlowsheetId is B, "Old" holds From B, Owner A, and "New" holds From A, Owner B
            // again.
            RecordUnitOfWork(changeset, "New", changeset.UnitOfWorkMsgPair[OldKey]);
            UpdateUndoRedoStrings(changeset.UnitOfWorkMsgPair["New"]);                        
        }

        private static void UpdateUndoRedoStrings(UnitOfWorkMsg newUoW)
        {
            // Only the first dirty item is edited, matching RecordUnitOfWork, which copies only
            // the first one. Remove does nothing for keys that are absent. Add throws if the
            // dictionary already has an "Operation" key.
            var stringDictionary = newUoW.DirtyItems[0].Strings;
            stringDictionary.Remove("NewModelReferences");
            stringDictionary.Remove("OldFromReferencesInConnectors");
            stringDictionary.Remove("OldToReferencesInConnectors");
            stringDictionary.Add("Operation","Redo");
        }

        private static void RecordUnitOfWork(Changeset changeset, string key, UnitOfWorkMsg work)
        {
            var newUnitOfWork = UndoEngineUtilities.CreateUowMsgHeader(work);
            // Only the first dirty item is kept. First throws if the message has no dirty items.
            var dirtyItem = UndoEngineUtilities.CreateItemMessage(work.DirtyItems.First());
            // The strings are copied into a new dictionary so the swap below leaves the source
            // message's item unchanged.
            dirtyItem.Strings = new System.Collections.Generic.Dictionary<string, string>(work.DirtyItems.First().Strings);
            newUnitOfWork.AddDirtyItem(dirtyItem);
            
            SwapFlowsheetIdForMove(dirtyItem);

            changeset.UnitOfWorkMsgPair[key] = newUnitOfWork;
        }

        private static void SwapFlowsheetIdForMove(ItemMsg dirtyItem)
        {
            // Both keys must be present, or the indexer throws KeyNotFoundException.
            var oldFromFlowsheetId = dirtyItem.Strings["FromFlowsheetId"];
            var owningFlowsheetId = dirtyItem.Strings["OwnerFlowsheetId"];

            dirtyItem.Strings["FromFlowsheetId"] = owningFlowsheetId;
            dirtyItem.Strings["OwnerFlowsheetId"] = oldFromFlowsheetId;
        }
    }
}
