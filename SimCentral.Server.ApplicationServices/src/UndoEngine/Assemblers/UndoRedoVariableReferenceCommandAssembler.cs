namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    using System.Collections.Generic;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The assembler for variable reference command
    /// </summary>
    public class UndoRedoVariableReferenceCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// The old key
        /// </summary>
        private const string OldKey = "Old";

        /// <summary>
        /// The new key
        /// </summary>
        private const string NewKey = "New";

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoVariableReferenceCommandAssembler" /> class.
        /// </summary>
        /// <param name="simObject">The simulation settings object.</param>
        /// <param name="uow">The unit of work.</param>
        public UndoRedoVariableReferenceCommandAssembler(ISimObject simObject, UnitOfWorkMsg uow)
            : base(simObject, uow)
        {
            AssertUtilities.IsNotNull(uow);
        }

        /// <summary>
        /// Tracks the before changes.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <returns>
        /// The changeset before changes
        /// </returns>
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            // The changeset holds only the inverted copy of the incoming unit of work under "Old";
            // no snapshot is taken for this command.
            var changeset = new Changeset();
            this.RecordUnitOfWork(changeset, OldKey, this.UnitOfWork);
            return changeset;
        }

        /// <summary>
        /// Tracks the before undo.
        /// </summary>
        /// <param name="changeset">The changeset.</param>
        /// <param name="simulation">The simulation.</param>
        public override void TrackBeforeUndo(
            Changeset changeset,
            ISimulation simulation)
        {
            // The "New" entry is built by inverting the stored "Old" entry again, so new items,
            // removed items and yes/no flags return to the direction of the original command.
            this.RecordUnitOfWork(changeset, NewKey, changeset.UnitOfWorkMsgPair[OldKey]);
        }

        /// <summary>
        /// Records the unit of work.
        /// </summary>
        /// <param name="changeset">The changeset.</param>
        /// <param name="key">The key.</param>
        /// <param name="work">The work.</param>
        private void RecordUnitOfWork(Changeset changeset, string key, UnitOfWorkMsg work)
        {
            // Only one kind of change is inverted: new items win over removed items, and removed
            // items win over dirty items. A unit of work carrying several kinds keeps only the
            // first non-empty one.
            UnitOfWorkMsg newWork = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
            if (work.NewItems != null && work.NewItems.Length > 0)
            {
                // Items that were added are recorded as removed, so applying this unit of work
                // takes them away again.
                newWork.RemovedItems = work.NewItems;
            }
            else if (work.RemovedItems != null && work.RemovedItems.Length > 0)
            {
                // Items that were removed are recorded as new, so applying this unit of work
                // restores them.
                newWork.NewItems = work.RemovedItems;
            }
            else if (work.DirtyItems != null && work.DirtyItems.Length > 0)
            {
                newWork.DirtyItems = new ItemMsg[work.DirtyItems.Length];
                this.ProcessDirtyItem(work, newWork);
            }

            // An existing entry under the same key is overwritten rather than added, so calling
            // this twice with one key does not throw.
            changeset.UnitOfWorkMsgPair[key] = newWork;
        }

        /// <summary>
        /// Processes the dirty item.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <param name="newWork">The new work.</param>
        private void ProcessDirtyItem(UnitOfWorkMsg work, UnitOfWorkMsg newWork)
        {
            // The counter keeps each copied item at the same index as its source item in the dirty
            // item array.
            int counter = 0;
            foreach (ItemMsg dirtyItem in work.DirtyItems)
            {
                newWork.DirtyItems[counter] = UndoEngineUtilities.CreateItemMessage(dirtyItem);
                this.UpdateDoubles(newWork, counter, dirtyItem);
                UpdateStrings(newWork, counter, dirtyItem);
                // The name is refreshed after the strings are copied, so the current graphical
                // name replaces the name sent in the request.
                this.UpdateDirtyItemsForUndoRedoVarName(newWork, counter);

                // These four display flags are toggled so that the stored item reverses the
                // change. A flag missing from the request stays missing.
                UpdateDirtyItemsForUndoRedo(newWork, "IsNameHidden", counter);
                UpdateDirtyItemsForUndoRedo(newWork, "IsUnitsHidden", counter);
                UpdateDirtyItemsForUndoRedo(newWork, "ShowSpecification", counter);
                UpdateDirtyItemsForUndoRedo(newWork, "ShowDescription", counter);
                counter++;
            }
        }

        /// <summary>
        /// Updates the strings.
        /// </summary>
        /// <param name="newWork">The new work.</param>
        /// <param name="counter">The counter.</param>
        /// <param name="dirtyItem">The dirty item.</param>
        private static void UpdateStrings(UnitOfWorkMsg newWork, int counter, ItemMsg dirtyItem)
        {
            newWork.DirtyItems[counter].Strings = new Dictionary<string, string>();
            // If the incoming item has no Strings dictionary, this loop throws.
            foreach (KeyValuePair<string, string> pair in dirtyItem.Strings)
            {
                newWork.DirtyItems[counter].Strings.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Updates the doubles.
        /// </summary>
        /// <param name="newWork">The new work.</param>
        /// <param name="counter">The counter.</param>
        /// <param name="dirtyItem">The dirty item.</param>
        private void UpdateDoubles(UnitOfWorkMsg newWork, int counter, ItemMsg dirtyItem)
        {
            newWork.DirtyItems[counter].Doubles = new Dictionary<string, double>();
            // If no child with this name exists, Doubles stays empty. If the child is found but is
            // not an IVariableReference, the cast throws.
            if (this.ParentObject.TryGetChildByName(dirtyItem.Name, out ISimObject varRef))
            {
                foreach (KeyValuePair<string, double> pair in ((IVariableReference)varRef).GetGraphicalDoubles())
                {
                    newWork.DirtyItems[counter].Doubles.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Updates the dirty items for undo redo.
        /// </summary>
        /// <param name="newWork">The new work.</param>
        /// <param name="key">The key.</param>
        /// <param name="counter">The counter.</param>
        private static void UpdateDirtyItemsForUndoRedo(UnitOfWorkMsg newWork, string key, int counter)
        {
            if (newWork.DirtyItems[counter].Strings.TryGetValue(key, out string value))
            {
                // "Yes" becomes an empty string, and any other value becomes "Yes". Only "Yes"
                // counts as set, and the comparison is case-sensitive.
                newWork.DirtyItems[counter].Strings[key] = value == "Yes" ? string.Empty : "Yes";
            }
        }

        /// <summary>
        /// Updates the dirty items for undo redo variable name.
        /// </summary>
        /// <param name="newWork">The new work.</param>
        /// <param name="counter">The counter.</param>
        private void UpdateDirtyItemsForUndoRedoVarName(UnitOfWorkMsg newWork, int counter)
        {
            // The parent is cast to IFlowsheet without a check, so any other parent type throws
            // here.
            var variableRef = ((IFlowsheet)ParentObject).FindVariableReference(newWork.DirtyItems[counter].Name);
            if (variableRef != null
                && variableRef.GetGraphicalStrings().TryGetValue("Name", out string value))
            {
                newWork.DirtyItems[counter].Strings["Name"] = value;
            }
        }
    }
}
