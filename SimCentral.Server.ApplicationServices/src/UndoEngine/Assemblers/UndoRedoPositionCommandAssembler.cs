/*
 * Builds undo/redo snapshots for position changes. The main unit of work's dirty items get their
 * current graphical doubles and strings. An optional group of related works gets its ParentCanvas
 * doubles and connector ports. TrackBeforeChanges stores the "Old" item message, plus the group
 * when one exists. TrackBeforeUndo, once per changeset, builds "New" from the keys in the "Old"
 * snapshot and re-reads each grouped work whose object still resolves. Keys that carry ':' are
 * reduced to their third segment to look up values. Missing rotation, size, flip, route and label
 * values get explicit defaults so that restoring a snapshot overwrites them.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using System;
using System.Linq;
using System.Collections.Generic;
using Ixvoto.Utilities;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public class UndoRedoPositionCommandAssembler : UndoRedoAssembler
    {
        #region Private Fields

        /// <summary>
        /// This is null when the two-argument constructor is used, and it is read only by
        /// TrackBeforeChanges.
        /// </summary>
        private readonly List<UnitOfWorkMsg> dirtyWorks;

        #endregion

        #region Constructor

        public UndoRedoPositionCommandAssembler(ISimObject simObject, UnitOfWorkMsg uow)
            : base(simObject,uow)
        {
            AssertUtilities.IsNotNull(uow);
        }


        public UndoRedoPositionCommandAssembler(ISimObject simObject, List<UnitOfWorkMsg> dirtyWorks, UnitOfWorkMsg positionChangeWork)
            : this(simObject, positionChangeWork)
        {
            this.dirtyWorks = dirtyWorks;
        }
        
        #endregion

        #region Public Methods
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
          var changeset = new Changeset();
          var uowWork = this.CreateWorkForUndoRedo(this.UnitOfWork, simulation);
          AssertUtilities.IsNotNull(uowWork.DirtyItems);
          AssertUtilities.IsNotNull(this.UnitOfWork.DirtyItems);
          
          // The group is recorded only when it is non-empty, which is why TrackBeforeUndo checks
          // GetGroupOfWorks for null.
          if (dirtyWorks != null && dirtyWorks.Count > 0)
          {
                changeset.AddGroupOfWorks("Old", dirtyWorks);
          }
          
          changeset.UnitOfWorkMsgPair.Add("Old", uowWork);

          return changeset;
        }

        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            AssertUtilities.IsNotNull(changeset.UnitOfWorkMsgPair);
            AssertUtilities.IsNotNull(changeset.UnitOfWorkMsgPair["Old"]);

            if (!changeset.UnitOfWorkMsgPair.ContainsKey("New"))
            {
                // The keys come from the stored "Old" snapshot rather than this.UnitOfWork. The
                // header and dirty items are still built from this.UnitOfWork.
                var uowWork = this.CreateWorkForUndoRedo(changeset.UnitOfWorkMsgPair["Old"], simulation);
                
                AssertUtilities.IsNotNull(uowWork.DirtyItems);
                if (changeset.GetGroupOfWorks("Old") != null)
                {
                    // Works whose objects no longer resolve are dropped, so the "New" group can be
                    // shorter than the "Old" group.
                    var worksToBeAdded = UpdateChangesetWithWork(changeset.GetGroupOfWorks("Old"), simulation);
                    changeset.AddGroupOfWorks("New", worksToBeAdded);
                }

                changeset.UnitOfWorkMsgPair["New"] = uowWork;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     This will create another unit of work message that has the current values of the properties 
        ///     of a dirty object
        /// </summary>
        private UnitOfWorkMsg CreateWorkForUndoRedo(UnitOfWorkMsg unitOfWork, ISimulation simulation)
        {
            var uowMsg = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
            this.ProcessDirtyItems(uowMsg);
            ProcessDirtyItemsForGraphicalData(uowMsg, unitOfWork, simulation);

            return uowMsg;
        }
           
        /// <summary>
        /// Each work is resolved by its namespace and NameKey, so it does not depend on object
        /// handles. Each work must have at least one dirty item, because only index 0 is refreshed.
        /// Its doubles become the ParentCanvas doubles and its strings become the connector ports.
        /// Any later items keep their copied values and empty strings.
        /// </summary>
        internal static List<UnitOfWorkMsg> UpdateChangesetWithWork(List<UnitOfWorkMsg> oldWorks, ISimulation simulation)
        {
            var updatedWorks = new List<UnitOfWorkMsg>();
            foreach (var oldWork in oldWorks)
            {
                var simObject = FindAvailableSimulationObjectFromWork(oldWork.Namespace, oldWork.NameKey, simulation);

                if (simObject == null)
                {
                    continue;
                }

                var w = UndoEngineUtilities.GenerateWorkHeader(oldWork);

                ProcessDirtyItems(w, oldWork);
                w.DirtyItems[0].Doubles =
                    UndoEngineUtilities.GetGraphicalDoubles(simObject, "ParentCanvas");
                // The `as` cast passes null when the object is not a PortConnector.
                w.DirtyItems[0].Strings = UndoEngineUtilities.GetConnectorPorts(simObject as PortConnector);
                updatedWorks.Add(w);
            }

            return updatedWorks;
        }

        private static ISimObject FindAvailableSimulationObjectFromWork(string workNamespace, string nameKey, ISimulation simulation)
        {
            var primaryKey = new PrimaryKey(workNamespace, nameKey);

            simulation.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out var simObject);
            return simObject;
        }

        #endregion

        #region Process Dirty Items

        /// <summary>
        /// This static overload copies each item but gives it a new empty Strings dictionary, so
        /// the graphical strings pass can fill it from scratch.
        /// </summary>
        private static void ProcessDirtyItems(UnitOfWorkMsg uowMsg, UnitOfWorkMsg unitOfWork)
        {
            if (UndoEngineUtilities.HasDirtyItems(unitOfWork))
            {
                foreach (var item in unitOfWork.DirtyItems)
                {
                    var dirtyItem = UndoEngineUtilities.CreateItemMessage(item);
                    dirtyItem.Strings = new Dictionary<string, string>();
                    uowMsg.AddDirtyItem(dirtyItem);
                }
            }
        }

        internal static void ProcessDirtyItemsForGraphicalData(UnitOfWorkMsg uow,
          UnitOfWorkMsg work, ISimulation simulation)
        {
            foreach (var workItem in work.DirtyItems)
            {
                if (workItem.Doubles != null)
                {
                    ProcessDirtyItemsForGraphicalDoubles(uow, workItem, simulation);
                }
                else if (workItem.Strings != null)
                {
                    ProcessDirtyItemsForGraphicalStrings(uow, workItem, simulation);
                }
            }
        }

        #region ForGraphicalDoubles

        private static void ProcessDirtyItemsForGraphicalDoubles(UnitOfWorkMsg uow, ItemMsg workItem, ISimulation simulation)
        {
            var simObject = GetSimObjectFromWorkItem(workItem.Name, workItem.ItemType, workItem.ObjectId, simulation);
            if (simObject == null)
            {
                return;
            }

            // The match uses only the work item's original ObjectId. The id is rewritten to the
            // resolved object's id on the next line.
            var dirtyItem = uow.DirtyItems.FirstOrDefault(t => t.ObjectId == workItem.ObjectId);

            dirtyItem.ObjectId = simObject.ObjectId;
            string graphicalObjectName = UndoEngineUtilities.GetGraphicalObjectName(workItem.Doubles.Select(b => b.Key));
            Dictionary<string, double> graphicalDoubles = UndoEngineUtilities.GetGraphicalDoubles(simObject, graphicalObjectName);

            // Unlike the graphical-properties assembler, only the keys the work item carried are
            // kept.
            SetGraphicalDoublesForDirtyItem(dirtyItem, workItem, graphicalDoubles);
        }

        #endregion

        #region ForGraphicalStrings

        private static void ProcessDirtyItemsForGraphicalStrings(UnitOfWorkMsg uow, ItemMsg workItem, ISimulation simulation)
        {
            var simObject = GetSimObjectFromWorkItem(workItem.Name, workItem.ItemType, workItem.ObjectId, simulation);
            if (simObject == null)
            {
                return;
            }

            // The container comes from a utility instead of a model-instance cast, so this path is
            // not limited to IModelInstance.
            var graphicalContainer = UndoEngineUtilities.GetGraphicalContainer(simObject);
            var dirtyItem = uow.DirtyItems.FirstOrDefault(t => t.ObjectId == workItem.ObjectId);

            string graphicalObjectName = UndoEngineUtilities.GetGraphicalObjectName(workItem.Strings.Keys);
            dirtyItem.Strings.Clear();
            if (graphicalContainer.GraphicalObjectsDictionary.ContainsKey(graphicalObjectName))
            {
                ProcessDirtyStrings(graphicalContainer, dirtyItem, graphicalObjectName);
            }

            dirtyItem.ObjectId = simObject.ObjectId;
        }

        private static void ProcessDirtyStrings(IGraphicalContainer graphicalContainer, ItemMsg dirtyItem, string graphicalObjectName)
        {
            var graphicalStrings = new Dictionary<string, string>(graphicalContainer.GraphicalObjectsDictionary[graphicalObjectName].StringsDictionary);
            // Integrator system strings go in unprefixed, with label defaults. All other
            // containers get "GD:<object>:" prefixed keys.
            if (graphicalContainer.ItemType == SimObject.ItemTypes.IntegratorSystem)
            {
                AddStringsToDirtyItem(graphicalStrings, dirtyItem);
                return;
            }
            AddParentCanvasStringsToDirtyItem(graphicalStrings, dirtyItem, graphicalObjectName);
        }

        private static void AddStringsToDirtyItem(Dictionary<string, string> strings, ItemMsg dirtyItem)
        {
            SetDefaultLabelPositionProperties(strings);
            foreach (var entry in strings)
            {
                dirtyItem.Strings.Add(entry.Key, entry.Value);
            }
        }

        private static void AddParentCanvasStringsToDirtyItem(Dictionary<string, string> strings, ItemMsg dirtyItem, string graphicalObjectName)
        {
            // This is a substring test, so any key containing "FlipX" counts. When none exists,
            // the snapshot gets an explicit RemoveFlipString value. Because the loop below only
            // copies keys that exist, this prefixed key can never be added twice.
            if (!strings.Keys.Any(x => x.Contains("FlipX")))
            {
                dirtyItem.Strings.Add("GD:" + graphicalObjectName + ":FlipX", Constants.GraphicalSimObject.RemoveFlipString);
            }

            if (!strings.Keys.Any(x => x.Contains("FlipY")))
            {
                dirtyItem.Strings.Add("GD:" + graphicalObjectName + ":FlipY", Constants.GraphicalSimObject.RemoveFlipString);
            }
            // This adds to a copy of the container's dictionary, so the object itself is left as it is.
            if (!strings.ContainsKey("Route"))
            {
                strings.Add("Route", "Automatic");
            }

            // Label position defaults apply only to items whose ItemType is "Model".
            if (dirtyItem.ItemType == "Model")
            {
                SetDefaultLabelPositionProperties(strings);
            }

            foreach (var entry in strings)
            {
                dirtyItem.Strings.Add("GD:" + graphicalObjectName + ":" + entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// These label properties always appear in the snapshot, with an empty string when the
        /// object has no value.
        /// </summary>
        private static readonly string[] SupportedAttributesForLabel =
        {
            "Margin",
            "Offset",
            "Alignment",
            "VerticalAlignment",
            "HorizontalAlignment"
        };

        private static void SetDefaultLabelPositionProperties(Dictionary<string, string> strings)
        {
            foreach (var propertyName in SupportedAttributesForLabel)
            {
                // TryAdd keeps any existing value and only fills keys that are missing.
                strings.TryAdd(propertyName, string.Empty);
            }
        }
        #endregion
        #region Common 
        
        private static void SetGraphicalDoublesForDirtyItem(ItemMsg dirtyItem, ItemMsg workItem, Dictionary<string, double> graphicalDoubles)
        {
            SetDefaultDimensionsInDouble(graphicalDoubles);
            dirtyItem.Doubles = ParseGraphicalDoubles(graphicalDoubles, workItem.Doubles);
        }

        /// <summary>
        /// A VariableReference is found by name among objects of that type. Any other item is found
        /// by handle first and then by name among the main flowsheet's children. Callers treat null
        /// as not found.
        /// </summary>
        internal static ISimObject GetSimObjectFromWorkItem(string name, string itemType, long objectId, ISimulation simulation)
        {
            ISimObject simObject;

            if (itemType == "VariableReference")
            {
                simObject = simulation.PrimaryKeyDictionary.GetSimObjectByNameFromValues(name, SimObject.ItemTypes.VariableReference);
            }
            else if (!simulation.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out simObject))
            {
                simulation.MainFlowsheet.TryGetChildByName(name, out simObject);
            }
            return simObject;
        }
        
        /// <summary>
        /// Only the work item's keys are kept, under their original names. A key containing ':' is
        /// looked up by its third segment, so it must have at least three segments. For example,
        /// "GD:Icon:Width" is looked up as "Width". Keys with no match in graphicalDoubles are left
        /// out.
        /// </summary>
        private static Dictionary<string, double> ParseGraphicalDoubles(IReadOnlyDictionary<string, double> graphicalDoubles,
         Dictionary<string, double> itemDoubles)
        {
            var  doubles = new Dictionary<string, double>();
            foreach (var entry in itemDoubles)
            {
                var propertyName = entry.Key;
                if (StringUtilities.Contains(propertyName, ':'))
                {
                    propertyName = propertyName.Split(':')[2];
                }
                if (graphicalDoubles.ContainsKey(propertyName))
                {
                    doubles[entry.Key] = graphicalDoubles[propertyName];
                }
            }
            return doubles;
        }

        /// <summary>
        /// Each missing Rotation, Height or Width is set to 0.0, so work items that name these keys
        /// always get a value to restore.
        /// </summary>
        private static void SetDefaultDimensionsInDouble(Dictionary<string, double> graphicalDoubles)
        {
            if (!graphicalDoubles.ContainsKey("Rotation"))
            {
                graphicalDoubles["Rotation"] = default(double);
            }
            if (!graphicalDoubles.ContainsKey("Height"))
            {
                graphicalDoubles["Height"] = default(double);
            }
            if (!graphicalDoubles.ContainsKey("Width"))
            {
                graphicalDoubles["Width"] = default(double);
            }
        }

        #endregion

        #endregion
    }
}
