/*
 * Builds per-object update messages from a WorkInProgress. BuildUnitOfWorkMsgForUpdate starts from
 * the object's empty message, then fills the new, removed and dirty item lists in that order. Each
 * list is set only when it has entries, so empty categories keep whatever the empty message held.
 * ProcessUnitOfWork gives a message its own DirtyItems array.
 */
namespace SimCentral.Server.FrontEnd
    {
    using System.Linq;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

    public class ItemMsgFilter
        {
        public UnitOfWorkMsg BuildUnitOfWorkMsgForUpdate(WorkInProgress work, ISimObject simObject)
            {
            UnitOfWorkMsg message = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(simObject);

            AddNewItemsToUnitOfWork(work, simObject, message);

            AddRemovedItemsToUnitOfWork(work, simObject, message);

            AddDirtyItemsToUnitOfWork(work, simObject, message);
            return message;
            }

        public UnitOfWorkMsg ProcessUnitOfWork(UnitOfWorkMsg workItem)
            {
            if (workItem.DirtyItems == null)
                {
                return workItem;
                }

            // Clone copies the array but not the ItemMsg objects in it, so replacing entries
            // affects only this message while edits to an item stay shared; the same message
            // instance is returned.
            workItem.DirtyItems = (ItemMsg[]) workItem.DirtyItems.Clone();
            return workItem;
            }

        private static void AddNewItemsToUnitOfWork(WorkInProgress work, ISimObject simObject, UnitOfWorkMsg message)
            {
            // Only items whose Owner is this object are reported; added and removed items go
            // through the same generator.
            var newItems = work.AddedItems.Where(item => item.Owner == simObject).Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();
            if (newItems.Length > 0)
                {
                message.NewItems = newItems;
                }
            }

        private static void AddRemovedItemsToUnitOfWork(WorkInProgress work, ISimObject simObject, UnitOfWorkMsg message)
            {
            var removedItems = work.RemovedItems.Where(item => item.Owner == simObject).Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();
            if (removedItems.Length > 0)
                {
                message.RemovedItems = removedItems;
                }
            }

        private void AddDirtyItemsToUnitOfWork(WorkInProgress work, ISimObject simObject, UnitOfWorkMsg message)
            {
            // The last argument is true only when the object is itself an ISimulation.
            var dirtyItems = work.FindRelatedDirtySimObjectsInTheSameSimulation(simObject, simObject.FlattenName(), simObject is SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation).Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();
            if (dirtyItems.Length > 0)
                {
                message.DirtyItems = dirtyItems;
                }
            }
        }
    }
