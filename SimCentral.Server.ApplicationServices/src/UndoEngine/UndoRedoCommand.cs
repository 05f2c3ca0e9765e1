using JetBrains.Annotations;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.Resources;
using SimCentral.Server.SimulationBuilding.UndoEngine;
using Ixvoto.Utilities;
using SolutionEngine.SolutionEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    ///     Provides a baseclass that can be used as the basic framework to build Undo and Redo command patterns.
    /// </summary>
    public abstract class UndoRedoCommand : IUndoRedoCommand
    {
        /// <summary>
        /// Only these double-valued layout properties are copied onto a Model item; other Model
        /// doubles in the recorded graphical data are skipped.
        /// </summary>
        private static readonly HashSet<string> AllRequiredModelDoubles = new HashSet<string>()
        { "X", "Y", "Z", "Rotation", "Height", "Width", "InitialHeight", "InitialWidth", "EndPointPositionX", "EndPointPositionY", "StartPointPositionX", "StartPointPositionY", "TargetPortLength", "SourcePortLength" };

        /// <summary>
        ///     Initializes a new instance of the <see cref="UndoRedoCommand"/> class
        ///     with the specified behaviors and parameters.
        /// </summary>
        /// <param name="changeset">Changeset object to be worked on</param>
        /// <param name="assembler">ActionAssembly object to beworked on</param>
        /// <param name="parentObject">Parent object with graphic environment </param>
        /// <param name="simulation">Simulation object</param>
        protected UndoRedoCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, ISimObject parentObject, ISimulation simulation)
        {
            Changeset = changeset;
            Assembler = assembler;
            ParentObject = parentObject;
            Simulation = simulation;
        }

        /// <summary>
        ///     Gets or sets a value indicating the tooltip associated with the <see cref="UndoRedoCommand"/>.
        /// </summary>
        public string Tooltip { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating the username associated with the <see cref="UndoRedoCommand"/>.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating the session id associated with the <see cref="UndoRedoCommand"/>.
        /// </summary>
        public int SessionId { get; set; }

        /// <summary>
        ///     Gets a value indicating the <see cref="Changeset"/> of this <see cref="UndoRedoCommand"/>.
        /// </summary>
        public Changeset Changeset { get; }

        /// <summary>
        ///     Gets a value indicating the parent object of this <see cref="UndoRedoCommand"/>.
        /// </summary>
        public ISimObject ParentObject { get; private set; }

        /// <summary>
        ///     Gets a value indicating the <see cref="ISimulation"/> of this <see cref="UndoRedoCommand"/>.
        /// </summary>
        public ISimulation Simulation { get; }

        /// <summary>
        ///     Gets a value indicating the <see cref="IUndoRedoCommandAssembler"/> of this <see cref="UndoRedoCommand"/>.
        /// </summary>
        public IUndoRedoCommandAssembler Assembler { get; }

        /// <summary>
        /// Gets or sets a value indicating the custom data associated with the <see cref="UndoRedoCommand"/>
        /// </summary>
        public string CustomData { get; set; }

        /// <summary>
        /// This method executes the <see cref="UndoRedoCommand"/>
        /// </summary>
        /// <param name="sessionId">Id of the session</param>
        /// <returns>A <see cref="Task{AnalysisResult}"/> used to perform whichever
        /// analysis and/or solve operations are needed.</returns>
        [MustUseReturnValue]
        public abstract Task<AnalyzeAndSolveResult> Execute(int sessionId);

        /// <summary>
        /// This method unexecutes the <see cref="UndoRedoCommand"/>
        /// </summary>
        /// <param name="sessionId">Id of the session</param>
        /// <returns>A <see cref="Task{AnalysisResult}"/> used to perform whichever
        /// analysis and/or solve operations are needed.</returns>
        [MustUseReturnValue]
        public abstract Task<AnalyzeAndSolveResult> Unexecute(int sessionId);

        /// <summary>
        ///     Updates item's objectId and objectRevision after the item is found
        /// </summary>
        /// <param name="itemMsg">item message</param>
        protected void UpdateItemMessageObjectId(ItemMsg itemMsg)
        {
            // Stays null for Variable, Parameter and reference types, so only the
            // VariableReference and default branches reach the final copy of id and revision.
            ISimObject simObject = null;

            switch (itemMsg.ItemType)
            {
                case "Variable":
                    // Variables are looked up by id in the variable dictionary; only the revision
                    // is refreshed, because the id already matches.
                    if (((ISimulationInternal)Simulation).PrimaryKeyVariableDictionary.TryGetValue(itemMsg.ObjectId, out (ISimObject, int) varItem))
                    {
                        itemMsg.ObjectRevision = ((ModelKernel)varItem.Item1).Variables.A[varItem.Item2].Revision;
                    }

                    break;
                case "VariableReference":
                    // VariableReference items are matched by name, because their old id may not
                    // exist after the undo or redo replay.
                    simObject = Simulation.PrimaryKeyDictionary.GetSimObjectByNameFromValues(itemMsg.Name, SimObject.ItemTypes.VariableReference);
                    break;

                case "Parameter":
                    if (((ISimulationInternal)Simulation).PrimaryKeyParameterDictionary.TryGetValue(itemMsg.ObjectId, out IParameterInstance param))
                    {
                        itemMsg.ObjectRevision = param.Revision;
                    }

                    break;

                // Trend and profile references are left with the id and revision they already
                // carry.
                case "TrendReference":
                case "ProfileReference":
                    break;

                default:
                    // If the recorded handle still resolves, the message is already current and is
                    // left unchanged.
                    if (Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(itemMsg.ObjectId, out simObject))
                    {
                        return;
                    }

                    // Otherwise the item is looked up by name under the parent object. If it is
                    // not found, the message keeps its old id and revision.
                    ParentObject.TryGetChildByName(itemMsg.Name, out simObject);
                    break;
            }

            if (simObject != null)
            {
                itemMsg.ObjectId = simObject.ObjectId;
                itemMsg.ObjectRevision = simObject.Revision;
            }
        }

        /// <summary>
        /// Process the changeset 
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The task to be returned</returns>
        [MustUseReturnValue]
        protected Task<AnalyzeAndSolveResult> ExecuteUnitOfWorkOnUndoRedo(string key)
        {
            // Throws KeyNotFoundException if the changeset has no unit of work for this key.
            UnitOfWorkMsg unitOfWork = Changeset.UnitOfWorkMsgPair[key];

            // The unit of work is aimed at the current parent object's id rather than the id saved
            // when it was recorded.
            unitOfWork.ObjectId = RefreshParentObject(unitOfWork.NameKey);

            return ProcessUnitOfWork(unitOfWork);
        }

        /// <summary>
        /// Update Graphical Information on the Item Message before the UoW is created for most of the models
        /// </summary>
        /// <param name="itemMessage">The item message</param>
        protected void UpdateItemMessageForGraphicalProperties(ItemMsg itemMessage)
        {
            // The dictionaries are created here so AddGraphicalInformation can always write into
            // them.
            if (itemMessage.Doubles == null)
            {
                itemMessage.Doubles = new Dictionary<string, double>();
            }

            if (itemMessage.Strings == null)
            {
                itemMessage.Strings = new Dictionary<string, string>();
            }

            if (Changeset.ModelGraphicalInformation != null)
            {
                // A GraphicalObject takes its layout data from its owner model's collection, so
                // the lookup uses OwnerObjectName when that is present.
                var collectionName = GetCollectionName(itemMessage);

                // Each entry in the collection is merged in turn, keyed by its canvas name. A key
                // written by an earlier entry is overwritten by a later one with the same key.
                if (!string.IsNullOrEmpty(collectionName) && Changeset.ModelGraphicalInformation.ContainsKey(collectionName))
                {
                    foreach (var objectGraphicalInfo in Changeset.ModelGraphicalInformation[collectionName])
                    {
                        AddGraphicalInformation(objectGraphicalInfo.Value.Doubles, itemMessage.Doubles, itemMessage, objectGraphicalInfo.Key);
                        AddGraphicalInformation(objectGraphicalInfo.Value.Strings, itemMessage.Strings, itemMessage, objectGraphicalInfo.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the item's own name unless it is a GraphicalObject whose Strings name an owner.
        /// </summary>
        private static string GetCollectionName(ItemMsg itemMessage)
        {
            var ownerName = itemMessage.Name;
            if (itemMessage.ItemType == "GraphicalObject" && itemMessage.Strings != null &&
                    itemMessage.Strings.ContainsKey("OwnerObjectName"))
            {
                ownerName = itemMessage.Strings["OwnerObjectName"];
            }

            return ownerName;
        }

        /// <summary>
        /// Update graphical information
        /// </summary>
        /// <typeparam name="T">The value type of the dictionaries</typeparam>
        /// <param name="input">The input dictionary</param>
        /// <param name="newItem">new item</param>
        /// <param name="itemMessage">The item message</param>
        /// <param name="name">The parent canvas</param>
        public static void AddGraphicalInformation<T>(Dictionary<string, T> input, IDictionary<string, T> newItem, ItemMsg itemMessage, string name = "ParentCanvas")
        {
            // A null input dictionary adds nothing.
            if (input == null)
            {
                return;
            }

            foreach (var property in input)
            {
                if (itemMessage.ItemType == "Model" && property.Value is double)
                {
                    if (!AllRequiredModelDoubles.Contains(property.Key))
                    {
                        continue;
                    }
                    else
                    {
                        // The bare key is removed so the same value does not appear both plain and
                        // with the canvas prefix.
                        if (newItem.ContainsKey(property.Key))
                        {
                            newItem.Remove(property.Key);
                        }

                        // For example, property X on canvas C is stored as "GD:C:X".
                        newItem["GD:" + name + ":" + property.Key] = property.Value;
                    }
                }
                else if (itemMessage.ItemType == "GraphicalObject")
                {
                    // GraphicalObject properties keep their bare key and overwrite any existing
                    // value.
                    newItem[property.Key] = property.Value;
                }
                else
                {
                    // For other item types, and for non-double Model values, the key gets the
                    // canvas prefix without filtering.
                    newItem["GD:" + name + ":" + property.Key] = property.Value;
                }
            }
        }

        /// <summary>
        /// Update necessary IDs
        /// </summary>
        /// <param name="unitOfWorkMsgs">The unit of work message</param>
        public virtual void UpdateUoWGroups(UnitOfWorkMsg unitOfWorkMsgs)
        {
        }

        /// <summary>
        /// Prepare and Execute Variable References
        /// </summary>
        /// <param name="key">unique key</param>
        /// <returns>The result</returns>
        [MustUseReturnValue]
        protected Task<AnalyzeAndSolveResult> PrepareAndExecuteUowForVariableReferences(string key)
        {
            Task<AnalyzeAndSolveResult> resultToReturn = null;
            if (Changeset.PropertyPair.TryGetValue("VariableReferences", out object variableReferenceObject))
            {
                var variableReferences = (Dictionary<string, List<VariableReference>>)variableReferenceObject;
                AssertUtilities.IsNotNull(variableReferences);

                // Any new items on this unit of work mean the references are re-added. Otherwise
                // they are removed.
                if (UndoEngineUtilities.HasNewItems(Changeset.UnitOfWorkMsgPair[key]) || Changeset.UnitOfWorkMsgPair[key].NewItems != null)
                {
                    resultToReturn = UpdateSimulationWithVariableReferences(variableReferences, UpdateAction.New);
                }
                else
                {
                    var modelToUod = GetVariableReferenceObjectsFromChangeset(key);
                    // If filtering leaves nothing, no removal is processed and a completed result
                    // is returned.
                    if (modelToUod.Count > 0)
                    {
                        resultToReturn = UpdateSimulationWithVariableReferences(modelToUod, UpdateAction.Remove);
                    }
                }
            }

            // A changeset without "VariableReferences" yields a completed result with no work.
            return resultToReturn ?? AnalyzeAndSolveResult.CompletedTask;
        }

        private Dictionary<string, List<VariableReference>> GetVariableReferenceObjectsFromChangeset(string key)
        {
            // With no removed items, every recorded reference is removed. Otherwise the removed
            // items filter the set first.
            return Changeset.UnitOfWorkMsgPair[key].RemovedItems == null
                ? (Dictionary<string, List<VariableReference>>)Changeset.PropertyPair["VariableReferences"]
                : GetReferencesWithNoParentsInRemovedItems(
                    Changeset.UnitOfWorkMsgPair[key].RemovedItems,
                    (Dictionary<string, List<VariableReference>>)Changeset.PropertyPair["VariableReferences"]);
        }

        private Dictionary<string, List<VariableReference>> GetReferencesWithNoParentsInRemovedItems(IEnumerable<ItemMsg> modelMsgs, IDictionary<string, List<VariableReference>> variableReferences)
        {
            // The result is a copy, so removing keys here leaves the changeset's dictionary
            // intact.
            var variableReferencesWithNoParentInRemovedData = new Dictionary<string, List<VariableReference>>(variableReferences);

            foreach (var modelMsg in modelMsgs)
            {
                foreach (var variableReference in variableReferences)
                {
                    // Any key that does not name the main flowsheet is dropped. The model message
                    // itself does not affect the test.
                    if (IsRedundantReferenceItem(modelMsg, variableReference.Key))
                    {
                        variableReferencesWithNoParentInRemovedData.Remove(variableReference.Key);
                    }
                }
            }

            return variableReferencesWithNoParentInRemovedData;
        }

        private bool IsRedundantReferenceItem(ItemMsg modelMsg, string key)
        {
            // Only the main flowsheet counts as a parent here; the comparison ignores case.
            var flowSheetBlockWithReference = Simulation.MainFlowsheet.Name.Equals(key, StringComparison.OrdinalIgnoreCase) ? Simulation.MainFlowsheet : null;

            return flowSheetBlockWithReference == null;
        }

        /// <summary>
        /// Sets Tooltip or new objects
        /// </summary>
        public void SetTooltipForNewItem()
        {
            // Only applies when the "Old" unit of work removed items and added none, and no
            // tooltip has been set yet.
            if (Changeset.UnitOfWorkMsgPair.TryGetValue("Old", out var unitOfWork) &&
                unitOfWork.NewItems == null && unitOfWork.RemovedItems != null && unitOfWork.RemovedItems.Length > 0 &&
                string.IsNullOrWhiteSpace(Tooltip))
            {
                var blockName = string.Empty;
                // The tooltip comes from the first removed item. blockName is filled in by the
                // call, and when it is non-empty it is what gets logged.
                Tooltip = UndoEngineUtilities.BuildCommandTooltip(StringResources.TooltipAdd, unitOfWork.RemovedItems.First(), ParentObject, ref blockName);
                UserName = unitOfWork.UserName;
                SimManager.LogUserCommand(Simulation, blockName.IsNullOrEmpty() ? Tooltip : blockName, false);
            }
        }

        /// <summary>
        /// Prepare for delete operation
        /// </summary>
        public virtual void PreDelete()
        {
            // The references are released only after the changeset and assembler have been
            // prepared, and ParentObject is null afterwards.
            Changeset.PreDelete();
            Assembler.PreDelete();
            ParentObject = null;
        }

        /// <summary>
        /// Process the unit of work
        /// </summary>
        /// <param name="work">unit of work</param>
        /// <returns>The result</returns>
        [MustUseReturnValue]
        public virtual Task<AnalyzeAndSolveResult> ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            // Session id 0 is always passed, whatever session the command was executed in.
            int nSessionId = 0;
            UpdateUoWProcessor updateDate = new UpdateUoWProcessor(work, DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance), DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).SimulationRepository, DependencyContainer.ServiceProvider.GetService<IRoleManager>(DependencyContainer.ServiceProvider.Instance), nSessionId, false);
            // The processor decodes its own message into a change log, which is then handed back
            // to it for processing.
            UpdateUoWProcessor.MessageType type = updateDate.DecodeMessage(out IBaseSimulationData changeLog);
            return updateDate.ProcessUnitOfWork(changeLog, type, true, false);
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateSimulationWithVariableReferences(Dictionary<string, List<VariableReference>> variableReferences, UpdateAction updateAction)
        {
            //// VR has no special meaning to SimManager
            //// Flowsheet, the only VR parent for now, has an undomanager so it can't propagate its changeset to Simulation._changeSet

            var result = AnalyzeAndSolveResult.CompletedTask;
            // Analyze and solve is suppressed while the earlier parent groups are queued, so the
            // work runs once rather than once per group.
            Simulation.IsUndoNotRequiredAnalyzeAndSolve = true;
            var nVariableReference = 0;
            //// Don't do undoAndAsolve for each VR. Only do it after the last one.

            foreach (var kvp in variableReferences)
            {
                nVariableReference++;

                var variableReferenceUnitOfWork = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(GetVariableReferenceParent(kvp.Key));
                // On the last group the suppression is lifted and a full analyze and update is
                // requested before that group is processed.
                if (nVariableReference == variableReferences.Count)
                {
                    Simulation.IsUndoNotRequiredAnalyzeAndSolve = false;
                    Simulation.SetNeedsSolveAnalyze(true, true, true);
                }

                // Each group's task is combined into a single result.
                result = result.With(UpdateSimulationWithVariableReferences(kvp.Value, variableReferenceUnitOfWork, updateAction));
            }

            return result;
        }

        /// <summary>
        /// Update the Simulation with Variable References
        /// </summary>
        /// <param name="variableReferences">The variable reference</param>
        /// <param name="variableReferenceUnitOfWork">The unit of work</param>
        /// <param name="updateAction">The update action</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateSimulationWithVariableReferences(IEnumerable<VariableReference> variableReferences, UnitOfWorkMsg variableReferenceUnitOfWork, UpdateAction updateAction)
        {
            foreach (var variableReference in variableReferences)
            {
                //// We don't use the saved _newValues or _removedValues because those are meant for the original
                //// changeset manipulated within a flowsheet, not a separate changeset like we're creating here.
                //// (If this were the right flowsheet and the only flowsheet and we knew it, and everything else being the same, we could use unit.Do() here.)
                var itemMessage = GenerateItemMsgVisitor.GenerateItemMsg(variableReference);
                switch (updateAction)
                {
                    case UpdateAction.New:
                        // Id 0 with revision -1 marks the item as new to the processor.
                        itemMessage.ObjectId = 0;
                        itemMessage.ObjectRevision = -1;
                        variableReferenceUnitOfWork.AddNewItem(itemMessage);
                        break;
                    case UpdateAction.Remove:
                        // A removal needs the id of the live child reference, looked up by name
                        // under ParentObject.
                        GetRemovedItemForWork(itemMessage, variableReference.Name);
                        variableReferenceUnitOfWork.AddRemovedItem(itemMessage);
                        break;
                }
            }

            // The owner id is cleared before the unit of work is processed.
            variableReferenceUnitOfWork.OwnersId = null;
            return ProcessUnitOfWork(variableReferenceUnitOfWork);
        }

        private void GetRemovedItemForWork(ItemMsg itemMsg, string name)
        {
            var variableReference = UndoEngineUtilities.GetChildVariableReferenceByName(ParentObject, name);
            AssertUtilities.IsNotNull(variableReference);
            itemMsg.ObjectId = variableReference.ObjectId;
        }

        private ISimObject GetVariableReferenceParent(string name)
        {
            // Asserts if the key is not the main flowsheet name (compared ignoring case).
            var flowSheetBlock = Simulation.MainFlowsheet.Name.Equals(name, StringComparison.OrdinalIgnoreCase) ? Simulation.MainFlowsheet : null;
            AssertUtilities.IsNotNull(flowSheetBlock);
            return flowSheetBlock;
        }

        private long RefreshParentObject(string primaryKey)
        {
            // The primary key is not used; the parent object's current id is always returned.
            return ParentObject.ObjectId;
        }

        /// <summary>
        /// Identifies how the UpdateAction should be processed
        /// </summary>
        private enum UpdateAction
        {
            /// <summary>
            /// Insert item
            /// </summary>
            New,

            /// <summary>
            /// Remove item
            /// </summary>
            Remove,
        }
    }
}
