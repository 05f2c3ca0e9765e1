/*
 * Records a variable's or parameter's IsTrackingGlobalOff flag before a command changes it, so
 * undo and redo have both states. TrackBeforeChanges reads the current flag for the first dirty
 * item, either from the model kernel's variable entry or from the parameter, and adds it to a new
 * "Old" unit of work. TrackBeforeUndo later adds the command's own dirty items under "New" if that
 * key is not there yet. When the item is of another type or its lookup fails, the returned
 * changeset has no "Old" entry.
 */
namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    using System.Linq;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The assembler for update IsTrackingGlobalOff command
    /// </summary>
    public class UpdateIsTrackingGlobalOffCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateIsTrackingGlobalOffCommandAssembler" /> class.
        /// </summary>
        /// <param name="parentObject">The parent.</param>
        /// <param name="uow">The unit of work.</param>
        public UpdateIsTrackingGlobalOffCommandAssembler(ISimObject parentObject, UnitOfWorkMsg uow)
            : base(parentObject, uow)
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
            // An empty changeset is returned when there are no dirty items or the flag cannot be
            // read.
            var preCommandChangeset = new Changeset();
            if (this.UnitOfWork.DirtyItems != null && this.UnitOfWork.DirtyItems.Length > 0)
            {
                // Only the first dirty item is looked at for the old value.
                ItemMsg dirtyItem = this.UnitOfWork.DirtyItems.First();
                // Null means no matching variable or parameter was found, and it decides whether
                // an "Old" unit is recorded at all.
                bool? isTrackingGlobalOff = null;
                if (dirtyItem.ItemType == "Variable")
                {
                    if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(
                            dirtyItem.ObjectId, out var variable))
                    {
                        // Item1 is cast to the model kernel and Item2 indexes its variable
                        // storage, and the entry is read by reference.
                        ref var variableEntry = ref ((NewCode.ModelKernel)variable.Item1).Variables.A[variable.Item2];
                        isTrackingGlobalOff = variableEntry.IsTrackingGlobalOff;
                    }
                }
                else if (dirtyItem.ItemType == "Parameter"
                    && ((ISimulationInternal)simulation).PrimaryKeyParameterDictionary.TryGetValue(
                        dirtyItem.ObjectId, out var parameter))
                {
                    // Parameters expose the flag through ITrackable, so the lookup result is cast
                    // to that interface.
                    isTrackingGlobalOff = ((ITrackable)parameter).IsTrackingGlobalOff;
                }

                // Record old IsTrackingGlobalOff value
                if (isTrackingGlobalOff.HasValue)
                {
                    preCommandChangeset = this.GetChangesetWithOldKey();

                    // The local now points at the item inside the "Old" unit, so the flag is added
                    // there.
                    dirtyItem = preCommandChangeset.UnitOfWorkMsgPair["Old"].DirtyItems.First();
                    dirtyItem.AddBool("IsTrackingGlobalOff", isTrackingGlobalOff.Value);
                }
            }

            return preCommandChangeset;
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
            // The check keeps a repeated call from adding a second "New" entry.
            if (changeset.UnitOfWorkMsgPair.ContainsKey("New") == false)
            {
                var unit = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
                // The "New" unit holds the same dirty items array as the command's unit of work.
                unit.DirtyItems = this.UnitOfWork.DirtyItems;
                changeset.UnitOfWorkMsgPair.Add("New", unit);
            }
        }

        /// <summary>
        /// Gets the changeset with old key.
        /// </summary>
        /// <returns>The changeset </returns>
        private Changeset GetChangesetWithOldKey()
        {
            var changeSet = new Changeset();
            var unit = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
            // Built from the first dirty item only; TrackBeforeChanges then adds the old flag to
            // it.
            var dirtyItem = UndoEngineUtilities.CreateItemMessage(this.UnitOfWork.DirtyItems.First());
            unit.AddDirtyItem(dirtyItem);
            changeSet.UnitOfWorkMsgPair.Add("Old", unit);
            return changeSet;
        }
    }
}
