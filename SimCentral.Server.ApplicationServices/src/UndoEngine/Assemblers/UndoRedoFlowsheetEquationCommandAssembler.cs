/*
 * Builds undo and redo messages for edits to flowsheet equations, without snapshots. Each dirty
 * item of the input is copied and its values inverted: formulas are replaced by the equation's
 * current formula, hidden flags are flipped and every bool is negated. TrackBeforeChanges applies
 * this to the incoming request under "Old", and TrackBeforeUndo applies it to the stored Old
 * message under "New". Flips and negations done twice give back the requested values, while the
 * formula is read again from the live equation.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoFlowsheetEquationCommandAssembler
        : UndoRedoAssembler
    {
        #region Private Fields
        /// <summary>
        /// Changeset keys for the message recorded before the change and the one recorded before
        /// undo.
        /// </summary>
        private const string OldKey = "Old";

        private const string NewKey = "New";
        #endregion
        #region Constructors

        public UndoRedoFlowsheetEquationCommandAssembler(ISimObject parentObject, UnitOfWorkMsg uow) :
            base(parentObject, uow)
        {}

        #endregion
        #region Public Method
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            Changeset changeset = new Changeset();

            RecordUnitOfWork(changeset, OldKey, UnitOfWork);

            return changeset;
        }


        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            // Previous message pair becomes new message pair
            // New message pair becomes previous message pair
            RecordUnitOfWork(changeset, NewKey, changeset.UnitOfWorkMsgPair[OldKey]);
        }

        #endregion

        #region Private Method

        private void RecordUnitOfWork(Changeset changeset, string key, UnitOfWorkMsg work)
        {
           
            // The message is stored under the key even when work has no dirty items, in which case
            // it carries only the header.
            UnitOfWorkMsg uow = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
            if (work.DirtyItems != null && work.DirtyItems.Length > 0)
            {
                // The new array matches the input length, and counter keeps each output item at
                // the same index as its source item.
                uow.DirtyItems = new ItemMsg[work.DirtyItems.Length];
                
                ProcessDirtyItem(work, uow);
            }
               
                changeset.UnitOfWorkMsgPair[key] = uow;          
           
        }
        private void ProcessDirtyItem(UnitOfWorkMsg work, UnitOfWorkMsg newWork)
        {
            int counter = 0;
            
            
            foreach (ItemMsg dirtyItem in work.DirtyItems)
            {
                newWork.DirtyItems[counter] = UndoEngineUtilities.CreateItemMessage(dirtyItem);

                if (dirtyItem.Strings != null && dirtyItem.Strings.Count > 0)
                {
                    ProcessDirtyItemsForStrings(dirtyItem, counter, newWork);
                }

                if (dirtyItem.Bools != null && dirtyItem.Bools.Count > 0)
                {
                    ProcessDirtyItemsForBools(dirtyItem, counter, newWork);
                }
                counter++;
            }
        }

        private void ProcessDirtyItemsForStrings(ItemMsg dirtyItem, int counter, UnitOfWorkMsg newWork)
        {
            // Both dictionaries are created fresh, replacing what CreateItemMessage put there.
            // Doubles stays empty if no hidden key appears.
            newWork.DirtyItems[counter].Strings = new System.Collections.Generic.Dictionary<string, string>();
            newWork.DirtyItems[counter].Doubles = new System.Collections.Generic.Dictionary<string, double>();
            // The equation is found by the dirty item's name among the parent's children and cast
            // to IFlowsheetEquation.
            IFlowsheetEquation flowsheetEquation = (IFlowsheetEquation)ParentObject.GetChildByName(dirtyItem.Name);
            foreach (System.Collections.Generic.KeyValuePair<string, string> stringKeyValuePair in dirtyItem.Strings)
            {
                newWork.DirtyItems[counter].Strings.Add(stringKeyValuePair.Key, stringKeyValuePair.Value);
                // Replaces the requested formula with the equation's current one. Before the
                // change this is the old formula, used for undo; before undo it is the edited
                // formula, used for redo.
                if (stringKeyValuePair.Key == FlowsheetEquation.Formula)
                {
                    newWork.DirtyItems[counter].Strings[stringKeyValuePair.Key] = flowsheetEquation.Formula;
                }
                else if (stringKeyValuePair.Key == GraphicalObject.IsNameHidden || stringKeyValuePair.Key == GraphicalObject.IsFormulaHidden)
                {

                    // Flips the hidden flag, where "Y" means hidden and anything else means shown.
                    // For example, "Y" becomes empty and empty becomes "Y". All current equation
                    // doubles are set too, once per key even if both hidden keys appear in one item.
                    newWork.DirtyItems[counter].Strings[stringKeyValuePair.Key] = newWork.DirtyItems[counter].Strings[stringKeyValuePair.Key] == "Y" ? string.Empty : "Y";
                    foreach (var item in flowsheetEquation.DoublesDictionary)
                    {
                        newWork.DirtyItems[counter].Doubles[item.Key] = item.Value;
                    }

                }
            }
        }

        private static void ProcessDirtyItemsForBools(ItemMsg dirtyItem, int counter, UnitOfWorkMsg newWork)
        {
            newWork.DirtyItems[counter].Bools = new System.Collections.Generic.Dictionary<string, bool>();
            foreach (System.Collections.Generic.KeyValuePair<string, bool> boolKeyValuePair in dirtyItem.Bools)
            {
                // For example, a request setting IsActiveInDynamicsMode to true gives false under
                // Old, and inverting that again gives true under New.
                newWork.DirtyItems[counter].Bools.Add(boolKeyValuePair.Key, !boolKeyValuePair.Value);
            }
        }
        #endregion
    }
}
