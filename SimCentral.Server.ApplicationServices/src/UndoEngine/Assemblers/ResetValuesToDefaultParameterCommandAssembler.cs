/*
 * Records the undo and redo state of a command that resets parameters to their defaults. Before
 * the change, it reads each dirty parameter's current value and set-by-user flag from the
 * simulation into an "Old" unit of work, and takes an "Old" full-simulation snapshot. Before undo,
 * it stores the command's own dirty items as "New" with a second snapshot. It writes each of these
 * only if it is missing. Parameters are found by object id, and array elements are addressed by
 * the array name parsed from the item's bools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class ResetValuesToDefaultParameterCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// Kept until PreDelete clears it.
        /// </summary>
        private ISimObject simObject;

        public ResetValuesToDefaultParameterCommandAssembler(ISimulation simulation, ISimObject simObject, UnitOfWorkMsg uow)
            : base(simulation, uow)
        {
            AssertUtilities.IsNotNull(uow);

            this.simObject = simObject;
        }

        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            var changeset = new Changeset();
            // With no dirty items, an empty changeset is returned and neither "Old" nor a snapshot
            // is recorded.
            if (!HasDirtyItems()) return changeset;

            var old = simObject;
            PrepareUoW(simulation, changeset);
            // The first snapshot gets index 0 from the empty pair count, so it is named
            // "UndoRedo01".
            AddSnapshotToChangeset(changeset, simulation);
            
            return changeset;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            // Both "New" entries are written only when absent, so repeated calls keep what the
            // first call stored.
            if (!changeset.UnitOfWorkMsgPair.ContainsKey("New"))
            {
                var unitOfWork = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
                // The redo message shares the command's dirty item array rather than copying it.
                unitOfWork.DirtyItems = UnitOfWork.DirtyItems;
                changeset.UnitOfWorkMsgPair.Add("New", unitOfWork);
            }

            if (!changeset.SnapshotsPair.ContainsKey("New"))
            {
                // With "Old" present the count is 1, which names this snapshot "UndoRedo11".
                var snapshot = TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);
                changeset.AddSnapshot("New", snapshot);
            }
        }

        public override void PreDelete()
        {
            base.PreDelete();
            // The base clears UnitOfWork first, then this assembler drops its own reference.
            simObject = null;
        }

        private bool HasDirtyItems()
        {
            return (UnitOfWork.DirtyItems != null) && (UnitOfWork.DirtyItems.Length != 0);
        }

        private static void AddSnapshotToChangeset(Changeset changeset, ISimulation simulation)
        {
            var snapshot = TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);
            changeset.AddSnapshot("Old", snapshot);
        }

        private void PrepareUoW(ISimulation simulation, Changeset changeset)
        {
            var unitOfWork = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);

            // Dirty items whose object id does not map to a parameter in the simulation add
            // nothing to "Old".
            foreach (var item in UnitOfWork.DirtyItems)
            {
                CreateAndAddDirtyItemToUnitOfWork(simulation, changeset, item, ref unitOfWork);
            }

            changeset.UnitOfWorkMsgPair.Add("Old", unitOfWork);
        }

        private void CreateAndAddDirtyItemToUnitOfWork(ISimulation simulation, Changeset changeset, ItemMsg item, ref UnitOfWorkMsg unitOfWork)
        {
            IParameterInstance parameter;
            // A key that is present but maps to a null parameter is treated the same as a missing
            // key.
            if (((ISimulationInternal)simulation).PrimaryKeyParameterDictionary.TryGetValue(item.ObjectId, out parameter) && (parameter != null))
            {
                string arrayName = null;
                // These start as no array name and false; the parser may change them through ref.
                bool? isSetByUser = false;
                UpdateUoWProcessor.ParseParameterSetByUserFlag(item.Bools, ref arrayName, ref isSetByUser);

                object instanceValue;
                bool hasBeenSetByUser;
                if (arrayName != null)
                {
                    // The TryGet result is ignored; if it fails, instanceValue holds the out
                    // default and a null value is recorded below.
                    parameter.TryGetArrayElementValue(arrayName, out instanceValue);
                    // For an array element, the element's own set-by-user flag is used instead of
                    // the parameter's flag.
                    hasBeenSetByUser = parameter.GetElementIsSetByUser(arrayName);
                }
                else
                {
                    // A scalar parameter records its current instance value, captured before the
                    // reset replaces it.
                    instanceValue = parameter.InstanceValue;
                    hasBeenSetByUser = parameter.IsSetByUser;
                }

                CreateAndAddDirtyItem(item, instanceValue, hasBeenSetByUser, arrayName, ref unitOfWork);
            }
        }

        private void CreateAndAddDirtyItem(ItemMsg item, object instanceValue, bool isSetByUser, 
                                                        string arrayName, ref UnitOfWorkMsg unitOfWork)
        {
            var itemMsg = new ItemMsg
                {
                    ItemType = item.ItemType,
                    Name = item.Name,
                    ObjectId = item.ObjectId,
                    Bools = new Dictionary<string, bool> { {arrayName == null ? "IsSetByUser" : "IsSetByUser[" + arrayName + "]",isSetByUser} },
                    Strings = item.Strings != null && item.Strings.Count > 0
                                  ? new Dictionary<string, string>
                                        {
                                            {
                                                arrayName == null ? "Value" : "Value[" + arrayName + "]",
                                                instanceValue?.ToString()
                                            }
                                        }
                                  : null,
                    ObjectRevision = item.ObjectRevision
                };
            
            unitOfWork.AddDirtyItem(itemMsg);
        }
    }
}
