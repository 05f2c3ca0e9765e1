/*
 * Builds undo/redo snapshots of an object's graphical properties by reading current values back
 * from the simulation. TrackBeforeChanges stores an "Old" message before the change is applied.
 * TrackBeforeUndo stores a "New" message only on its first call. Each snapshot starts from the
 * tracked unit of work's header and dirty items. Then, for each dirty item in that work, it
 * replaces the doubles and strings with the live values of the named graphical object. Subclasses
 * change which missing strings get defaults by overriding AddGraphicalProperty.
 */
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoGraphicalPropertiesCommandAssembler : UndoRedoAssembler
    {
        #region Constructor

        public UndoRedoGraphicalPropertiesCommandAssembler(ISimObject parentObject, UnitOfWorkMsg uow)
            : base(parentObject, uow)
        {
            AssertUtilities.IsNotNull(uow);
        }

        #endregion

        #region Public Methods

        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            var changeset = new Changeset();
            // This runs before the change is applied, so the values read here are the pre-change
            // state that undo restores.
            var uowWork = this.CreateWorkForUndoRedo(this.UnitOfWork, simulation);

            changeset.UnitOfWorkMsgPair.Add("Old", uowWork);

            return changeset;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            AssertUtilities.IsNotNull(changeset.UnitOfWorkMsgPair);
            AssertUtilities.IsNotNull(changeset.UnitOfWorkMsgPair["Old"]);

            // Later undos reuse the first "New" snapshot. It was taken while the simulation still
            // held the changed state, so redo replays that state.
            if (!changeset.UnitOfWorkMsgPair.ContainsKey("New"))
            {
                var uowWork = this.CreateWorkForUndoRedo(this.UnitOfWork, simulation);
                
                AssertUtilities.IsNotNull(uowWork.DirtyItems);
                changeset.UnitOfWorkMsgPair["New"] = uowWork;
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        ///     This will create another unit of work message that has the current values of the properties of a dirty object
        /// </summary>
        private UnitOfWorkMsg CreateWorkForUndoRedo(UnitOfWorkMsg unitOfWork, ISimulation simulation)
        {
            var uowMsg = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
            this.ProcessDirtyItems(uowMsg);
            // The base ProcessDirtyItems fills the items of uowMsg first. This pass then
            // overwrites their values, using the keys in unitOfWork only to choose which graphical
            // object to read.
            this.ProcessDirtyItemsForGraphicalData(uowMsg, unitOfWork, simulation);

            return uowMsg;
        }

        internal void ProcessDirtyItemsForGraphicalData(UnitOfWorkMsg uow, UnitOfWorkMsg work,
          ISimulation simulation)
        {
            foreach (var workItem in work.DirtyItems)
            {
                // The checks are independent, so an item that carries both doubles and strings is
                // refreshed for both.
                if (workItem.Doubles != null)
                {
                    ProcessDirtyItemsForGraphicalDoubles(uow, workItem, simulation);
                }
                if (workItem.Strings != null)
                {
                    ProcessDirtyItemsForGraphicalStrings(uow, workItem, simulation);
                }
            }
        }

        private static void ProcessDirtyItemsForGraphicalDoubles(UnitOfWorkMsg uow, ItemMsg workItem,
            ISimulation simulation)
        {
            // If no object resolves, the item keeps whatever ProcessDirtyItems put there.
            if (!GetSimObject(uow, workItem, out var simObject, simulation))
            {
                return;
            }

            var dirtyItem = uow.DirtyItems.FirstOrDefault(t => t.ObjectId == workItem.ObjectId);
            // The item is matched by the work item's ObjectId and then re-addressed to the
            // resolved object's id. The strings pass depends on this.
            dirtyItem.ObjectId = simObject.ObjectId;
            
            // Every double of that graphical object is copied, not only the keys the work item
            // carried.
            string graphicalObjectName = UndoEngineUtilities.GetGraphicalObjectName(workItem.Doubles.Select(b => b.Key));
             Dictionary<string, double> graphicalDoubles = UndoEngineUtilities.GetGraphicalDoubles(simObject, graphicalObjectName);
            dirtyItem.Doubles = ParseGraphicalDoubles(graphicalDoubles);
        }
        
        protected static bool GetSimObject(UnitOfWorkMsg uow, ItemMsg workItem, out ISimObject simObject, ISimulation simulation)
        {
            // The object is first looked up by item name among the main flowsheet's children. The
            // handle from the unit of work's ObjectId (not the item's) is used when the name
            // fails, or when IsItemMsgRelatedToMainFlowsheet holds. The method returns false only
            // when that fallback also finds nothing.
            simulation.MainFlowsheet.TryGetChildByName(workItem.Name, out simObject);
            var isItemMsgRelatedToMainFlowsheet = IsItemMsgRelatedToMainFlowsheet(uow,
                simObject, simulation.MainFlowsheet.Name);

            if (simObject == null || isItemMsgRelatedToMainFlowsheet)
            {
                simulation.PrimaryKeyDictionary.TryGetValueFromHandle(uow.ObjectId, out simObject);
                if (simObject == null)
                {
                    return false;
                } 
            }
            
            return true  ;
        }
        
        private static bool IsItemMsgRelatedToMainFlowsheet(UnitOfWorkMsg uow, ISimObject simObject, string flowsheetName)
        {
            // This is true only for a model instance owned directly by the main flowsheet whose
            // unit of work NameKey has exactly three dot-separated parts. For example, "A.B.C"
            // gives 3.
            return simObject != null 
                   && simObject.ItemType == SimObject.ItemTypes.ModelInstance
                   && simObject.Owner.Name == flowsheetName 
                   && uow.NameKey.Split('.').Length == 3;
        }

        private void ProcessDirtyItemsForGraphicalStrings(UnitOfWorkMsg uow, ItemMsg workItem, ISimulation simulation)
        {
            if (!GetSimObject(uow, workItem, out var simObject, simulation))
            {
                return;
            }
            
            var dirtyItem =
                uow.DirtyItems.FirstOrDefault(t => t.ObjectId == workItem.ObjectId || t.ObjectId == simObject.ObjectId);

            string graphicalObjectName = UndoEngineUtilities.GetGraphicalObjectName(workItem.Strings.Keys);
            // The strings are cleared first. If the container has no graphical object with this
            // name, the item ends up with no strings.
            dirtyItem.Strings.Clear();
              // The resolved object must be an IModelInstance, otherwise this cast throws.
              IGraphicalContainer graphicalContainer = ((IModelInstance) simObject).GraphicalContainer;
            if (graphicalContainer.GraphicalObjectsDictionary.ContainsKey(graphicalObjectName))
            {
                AddParentCanvasStringsToDirtyItem(graphicalContainer, dirtyItem, graphicalObjectName);
            }
            dirtyItem.ObjectId = simObject.ObjectId;
        }

        private void AddParentCanvasStringsToDirtyItem(IGraphicalContainer graphicalContainer, ItemMsg dirtyItem, string graphicalObjectName)
        {
              // The container's strings are copied, so the defaults added next never reach the
              // live object.
              Dictionary<string, string> graphicalStrings = new Dictionary<string, string>(
                graphicalContainer.GraphicalObjectsDictionary[graphicalObjectName].StringsDictionary);
            AddGraphicalProperty(graphicalStrings);
            
            foreach (var  entry in graphicalStrings)
            {
                // The reference keys stay unprefixed. Every other key becomes "GD:<object>:<key>".
                // For example, with graphical object "Label1", the key "Route" becomes
                // "GD:Label1:Route".
                if (entry.Key == "FromReference" || entry.Key == "ToReference")
                {
                    dirtyItem.Strings.Add(entry.Key, entry.Value);
                    continue;
                }
                dirtyItem.Strings.Add("GD:" + graphicalObjectName + ":" + entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// This fills defaults only for keys that are absent, so the snapshot always restores these
        /// properties even when they were never set. TryAdd writes the defaults into the
        /// dictionary it is given.
        /// </summary>
        protected virtual  void AddGraphicalProperty(Dictionary<string, string> strings)
        {
            strings.TryAdd("Route", "Automatic");
            strings.TryAdd("DirectionArrow", "End");
            strings.TryAdd("FromReference", "ParentCanvas");
            strings.TryAdd("ToReference","ParentCanvas");
        }

        private static Dictionary<string, double> ParseGraphicalDoubles(
              IReadOnlyDictionary<string, double> graphicalDoubles)
        {
               // This builds a fresh dictionary, so the message does not hold the dictionary
               // returned by GetGraphicalDoubles.
               Dictionary<string, double> doubles = new Dictionary<string, double>();
            foreach (var entry in graphicalDoubles)
            {
                doubles[entry.Key] = entry.Value;
            }
            return doubles;
        }

        #endregion
    }
}
