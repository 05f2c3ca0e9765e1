/*
 * Defines the contract and shared base for undo/redo assemblers. Each command assembler turns a
 * unit-of-work message into a Changeset holding undo and redo messages, snapshots, graphical data
 * and variable references. TrackBeforeChanges runs first and builds the changeset. TrackBeforeUndo
 * then adds the redo side to that same changeset. PreDelete releases held references. The static
 * helpers take named snapshots, record graphical objects per model, and group variable references
 * by owner, each writing into the changeset's dictionaries under the keys given.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using ModelGraphicalInfoDictionary = System.Collections.Generic.Dictionary<string, NextGenServices.Contract.ISimSessionService.Messages.ItemMsg>;

namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    public interface IUndoRedoCommandAssembler
    {
        UnitOfWorkMsg UnitOfWork { get; }
        ISimObject ParentObject { get; }

        Changeset TrackBeforeChanges(ISimulation simulation);
        void TrackBeforeUndo(Changeset changeset, ISimulation simulation);
        void PreDelete();
    }

    /// <summary>
    /// Acts as an anti-corruption layer for DOne so that the Undo only sees a Changeset that it can use to apply Undo and Redo behaviors.
    /// </summary>
    public abstract class UndoRedoAssembler : IUndoRedoCommandAssembler
    {         
        /// <summary>The graphical object of an item on its flowsheet's canvas.</summary>
        protected const string ParentCanvasKey = "ParentCanvas";

        /// <summary>The prefix of a unit of work's graphical keys ("GD:ParentCanvas:X").</summary>
        protected const string GraphicalDataPrefix = "GD:";

        protected UndoRedoAssembler(ISimObject parentObject, UnitOfWorkMsg uow)
        {
            // Only the parent object is asserted; a null unit of work is accepted here.
            AssertUtilities.IsNotNull(parentObject);

            UnitOfWork = uow;
            ParentObject = parentObject;
        }


        /// <summary>
        /// Enables the client to revert back to a previous state, by storing the current state represented in a UoW message
        /// </summary>
        /// <param name="uowMsg">The UnitOfWork message to store</param>
        public void ProcessDirtyItems(UnitOfWorkMsg uowMsg )
        {
            // The dirty items come from the assembler's own unit of work, not from uowMsg, which
            // only receives copies.
            if (UndoEngineUtilities.HasDirtyItems(UnitOfWork))
            {
                foreach (ItemMsg item in UnitOfWork.DirtyItems)
                {
                    // Only type, name, id, model type and strings are copied; other fields of the
                    // item are left out.
                    var newDirtyItemsUow = new ItemMsg
                    {
                        ItemType = item.ItemType,
                        Name = item.Name,
                        ObjectId = item.ObjectId,
                        ModelType = item.ModelType,
                        Strings = new Dictionary<string, string>()
                    };

                    uowMsg.AddDirtyItem(newDirtyItemsUow);

                    if (item.Strings != null)
                    {
                        foreach (KeyValuePair<string, string> keyValuePair in item.Strings)
                        {
                            // Add cannot hit a duplicate here because the keys come from a single
                            // source dictionary into a fresh one.
                            newDirtyItemsUow.Strings.Add(keyValuePair.Key, keyValuePair.Value);
                        }
                    }
                }
            }
        }

        public UnitOfWorkMsg UnitOfWork { get; private set; }

        public ISimObject ParentObject { get; }

        public abstract Changeset TrackBeforeChanges(ISimulation simulation);
        public abstract void TrackBeforeUndo(Changeset changeset, ISimulation simulation);        

        /// <summary>
        /// Takes a snapshot without storing it in history, and then removes that snapshot from the PrimaryKeyDictionary
        /// <returns>The newly created snapshot</returns>
        /// </summary>
        public static Snapshot TakeSnapshotWithoutHistory(int index, ISimulation simulation)
        {
            // The name is "UndoRedo", then the index, then "1". For index 2, the name is
            // "UndoRedo21".
            var snapshot = new Snapshot(simulation, "UndoRedo" + index + (1).ToString(), 
                SnapshotActions.TakeSnapshot | SnapshotActions.UndoSnapshot);
            snapshot.TakeSnapshotWithoutHistory();
            // Removing the snapshot from the primary key dictionary keeps it reachable only
            // through the returned object. With a null simulation, this removal is skipped.
            if (simulation != null) simulation.PrimaryKeyDictionary.RemoveItem(snapshot);
            return snapshot;
        }

        public static PartialSnapshot TakePartialSnapshot(int index, ISimulation simulation)
        {
            // Unlike a full snapshot, the partial snapshot is left wherever its constructor
            // registers it.
            var snapshot = new PartialSnapshot(simulation, "UndoRedo" + index + (1).ToString());
            snapshot.TakeSnapshot();
            return snapshot;
        }

        /// <summary>
        /// Records sequentially a snapshot and a partial snapshot
        /// </summary>
        /// <param name="changeset">The changeset to add the snapshots to</param>
        /// <param name="key">The name to use as the key in the dictionaries</param>
        /// <param name="simulation">The simulation to retrieve snapshot information from</param>
        public static void TakeFullSnapshot(Changeset changeset, string key, ISimulation simulation)
        {
            // An existing key is kept, so the first snapshot recorded under a key wins.
            if (changeset.SnapshotsPair.ContainsKey(key)) return;

            var snapshot = TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);            
            changeset.SnapshotsPair[key] = snapshot;

            // For an int, GetHashCode returns the value itself, so the index is just the
            // partial-snapshot count.
            var partialSnapshot = TakePartialSnapshot(changeset.PartialSnapshotsPair.Count.GetHashCode(), simulation);
            changeset.PartialSnapshotsPair[key] = partialSnapshot;
        }

        public static void RecordGraphicalInformation(Changeset changeset, IModelBase removedModel)
        {
            if (removedModel == null) return;

            // Any earlier entry for the model is dropped, so the loop rebuilds its graphical info
            // from scratch.
            changeset.ModelGraphicalInformation.Remove(removedModel.Name);
            foreach (var graphicalObject in removedModel.GraphicalObjects)
            {
                // Objects named "Icons" are skipped and not recorded.
                if (graphicalObject.Name == "Icons") continue;
                RecordGraphicalInformation(changeset, removedModel.Name, graphicalObject);
            }
        }

        internal static void RecordGraphicalInformation(Changeset changeset, string modelName, ICanvasGraphicalObject graphicalObject)
        {
            if (!changeset.ModelGraphicalInformation.ContainsKey(modelName))
            {
                changeset.ModelGraphicalInformation.Add(modelName, new ModelGraphicalInfoDictionary());
            }
            // Missing Z and Rotation are written onto the live graphical object itself as 0, not
            // only onto the recorded copy.
            if (!graphicalObject.DoublesDictionary.ContainsKey("Z"))
                graphicalObject.DoublesDictionary["Z"] = 0;
            if (!graphicalObject.DoublesDictionary.ContainsKey("Rotation"))
            {
                graphicalObject.DoublesDictionary["Rotation"] = 0;
            }

            // Remove before Add replaces an entry of the same name instead of throwing on a
            // duplicate key.
            changeset.ModelGraphicalInformation[modelName].Remove(graphicalObject.Name);
            changeset.ModelGraphicalInformation[modelName].Add(graphicalObject.Name, ((GraphicalObject)graphicalObject).AssembleItemMsg2());
        }

        protected static void RecordReference(ItemMsg dirtyItem, IPortConnector connector)
        {
            var stringDictionary = ((IModelInstance)connector).GetGraphicalStrings( "ParentCanvas" );

            // If the connector has no ParentCanvas strings, the dirty item is left unchanged.
            if (stringDictionary.Count == 0) return;

            string retrievedValue;
            // Each missing reference defaults to the value "ParentCanvas".
            if (stringDictionary.TryGetValue("FromReference", out retrievedValue))
                dirtyItem.Strings["FromReference"] = retrievedValue;
            else
                dirtyItem.Strings["FromReference"] = "ParentCanvas";

            if (stringDictionary.TryGetValue("ToReference", out retrievedValue))
                dirtyItem.Strings["ToReference"] = retrievedValue;
            else
                dirtyItem.Strings["ToReference"] = "ParentCanvas";
        }

        public void RecordVariableReference(Changeset changeset, IEnumerable<ItemMsg> variableReferenceItems)
        {
            // Each item is resolved by name under ParentObject. The `as` cast yields null for a
            // child that is not a VariableReference.
            var references = variableReferenceItems.Select(reference =>
                            UndoEngineUtilities.GetChildVariableReferenceByName(this.ParentObject, reference.Name) as VariableReference).ToList();
            
            RecordVariableReference(changeset, references);
        }

        private static void RecordVariableReference(Changeset changeset, IEnumerable<VariableReference> variableReferences)
        {
            var variableReferenceDictionary = new Dictionary<string, List<VariableReference>>();
            CreateVariableReferenceDictionary(variableReferenceDictionary, variableReferences);

            // Nothing is stored when there are no references, so the "VariableReferences" key is
            // never created empty.
            if (variableReferenceDictionary.Count == 0) return;

            if (!changeset.PropertyPair.ContainsKey("VariableReferences"))
            {
                changeset.PropertyPair.Add("VariableReferences", variableReferenceDictionary);
            }
            else
            {
                var innerDictionary = changeset.PropertyPair["VariableReferences"] as Dictionary<string, List<VariableReference>>;
                AssertUtilities.IsNotNull(innerDictionary);

                foreach (KeyValuePair<string, List<VariableReference>> keyValuePair in variableReferenceDictionary)
                {
                    // Merging replaces an owner's whole list rather than appending to it.
                    innerDictionary[keyValuePair.Key] = keyValuePair.Value;
                }
            }
        }

        private static void CreateVariableReferenceDictionary(IDictionary<string, List<VariableReference>> variableReferenceDictionary, IEnumerable<VariableReference> variableReferences)
        {
            foreach (var variableReference in variableReferences)
            {
                // References are grouped by their owner's name. R1 and R2 owned by M1 give {"M1":
                // [R1, R2]}.
                var moduleName = variableReference.Owner.Name;
                List<VariableReference> children;
                if (variableReferenceDictionary.TryGetValue(moduleName, out children))
                {
                    children.Add(variableReference);
                }
                else variableReferenceDictionary.Add(moduleName, new List<VariableReference> { variableReference });
            }
        }

        public virtual void PreDelete()
        {
            // After this, UnitOfWork is null, so tracking methods that read it must not be called
            // again.
            UnitOfWork = null;
        }
    }
}
