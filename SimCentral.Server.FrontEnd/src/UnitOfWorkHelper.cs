/*
 * Builds a delta update message for one object from a WorkInProgress. New and removed items are
 * those the object owns, and each list is set only when it is non-empty. Dirty items follow a
 * separate rule when the object's top object sits in the library namespace.
 */
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

namespace SimCentral.Server.FrontEnd
    {
    public static class UnitOfWorkHelper
        {
        public static UnitOfWorkMsg BuildUnitOfWorkMsgForDeltaUpdate(WorkInProgress work, ISimObject simObject)
            {
            ItemMsg[] newItems = work.AddedItems.Where(item => item.Owner == simObject).Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();
            ItemMsg[] removedItems = work.RemovedItems.Where(item => item.Owner == simObject).Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();

            ItemMsg[] dirtyItems = HandleDirtyItemMsg(work, simObject);
                
            UnitOfWorkMsg message = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(simObject);
            if (newItems.Length > 0)
                {
                message.NewItems = newItems;
                }
            if (removedItems.Length > 0)
                {
                message.RemovedItems = removedItems;
                }
            if (dirtyItems.Length > 0)
                {
                message.DirtyItems = dirtyItems;
                }
            return message;
            }

        private static ItemMsg[] HandleDirtyItemMsg(WorkInProgress work, ISimObject simObject)
            {
            // Outside the library namespace, dirty items come from the related-objects search with
            // the simulation flag always false.
            if (!simObject.IsTopObjectLibraryNameSpace)
                {
                return work.FindRelatedDirtySimObjectsInTheSameSimulation(simObject, simObject.FlattenName(), false).Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();
                }

            // The full dirty count is an upper bound on what can be kept, so the list never needs
            // to grow.
            var itemMsgList = new System.Collections.Generic.List<ItemMsg>(work.DirtyItems.Count);
            foreach (var item in work.DirtyItems.Values)
                {
                // In the library namespace every dirty item is scanned, and an item is kept if
                // this object owns it or if it is a simulation, whoever owns it.
                if (item.Owner != simObject && item.ItemType != SimObject.ItemTypes.ISimulation)
                    {
                    continue;
                    }

                var dirtyItemMsg = GenerateItemMsgVisitor.GenerateItemMsg(item);
                    
                itemMsgList.Add(dirtyItemMsg);
                }

            return itemMsgList.ToArray();
            }
        }
    }
