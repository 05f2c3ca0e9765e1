namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.RuleEngine;
    using Ixvoto.Utilities;
    using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    // Decoder for remove items from a unit of work submission.
    // The aim is to identify the items removed on the flowsheet and then identify if the model behind is to removed or not.
    // If the model behind the icon is to be removed, additional checking should be done to avoid broken graphics on flowsheets.
    public class RemoveItemsDecoder
    {
        private readonly IUpdateUoWProcessor uoWProcessor;

        public RemoveItemsDecoder(IUpdateUoWProcessor uoWProcessor)
        {
            this.uoWProcessor = uoWProcessor;
        }

        /// <summary>
        /// Only the first removed item decides the route, so a batch is treated as trend, profile
        /// or variable items only when its first entry is one; an empty RemovedItems list throws
        /// here.
        /// </summary>
        public UpdateUoWProcessor.MessageType ParseDeletingObjectInSimulationMessage(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg work, out IBaseSimulationData result)
        {
            result = null;

            // A TrendTimeSeries without a VariablePrimaryKey string falls through to the generic
            // model deletion path below.
            if (work.RemovedItems[0].ItemType == "TrendTimeSeries" && work.RemovedItems[0].Strings.ContainsKey("VariablePrimaryKey"))
            {
                return UpdateUoWProcessor.ParseTrendTimeSeriesData(work, out result);
            }

            if (work.RemovedItems[0].ItemType == "ProfileItem")
            {
                return UpdateUoWProcessor.ParseProfileItemData(work, out result);
            }

            if (work.RemovedItems[0].ItemType is "VariableItem" or "XVariableItem")
            {
                return UpdateUoWProcessor.ParseProfileVariableItemData(work, out result);
            }

            return CheckDeletingModelInSimulationMessage(work, out result);
        }

        /// <summary>
        /// Yields models whose graphics other than "Icons" number at most one; otherwise yields
        /// each of their canvas graphical objects, "Icons" included. Non-model children pass
        /// through unchanged.
        /// </summary>
        internal static IEnumerable<ISimObject> GetChildrenForDeletion(IEnumerable<ISimObject> children)
        {
            foreach (ISimObject o in children)
            {
                if (o is IModelBase m)
                {
                    // Currently, hex group contains only one graphical object. When this model is selected, the only graphical object is a CanvasGraphical for Imp_Hex representing the whole hex group.
                    // Hence, by using child in the children of flowsheet, the hex group will not be deleted on the flowsheet.
                    // This if/else statement is to retrieve the Canvas Graphical Object of the hex group for deletion on the flowsheet UI.
                    // The reason for not retrieving the main model (i.e. Imp_Hex), is to avoid Imp_Hex from being reset as there is another instance of Imp_Hex in HexGroup
                    // It is possible to have more than one children, if we have three cat core reactors, the three cat core reactors will have CanvasGraphicalObjects Reactor_Catalytic_Core and Reactors.
                    // Primarily, we want to retrieve the Canvas Graphical Object Reactor_Catalytic_Core for deletion.
                    if (m.GraphicalObjectsDictionary.Where(b => b.Key != "Icons").Count() <= 1)
                    {
                        yield return m;
                    }
                    else
                    {
                        // Return all CanvasGraphicalObjects in GraphicalObjectsDictionary if there are more than one CanvasGraphicalObjects in GraphicalObjectsDictionary
                        foreach (KeyValuePair<string, ICanvasGraphicalObject> cgo in m.GraphicalObjectsDictionary)
                        {
                            yield return cgo.Value;
                        }
                    }
                }
                else
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// Recursive: each ModelInstance found on the flowsheet starts another pass over the same
        /// flowsheet's children with a condition for the nested flowsheet's id.
        /// </summary>
        private static void ProcessToBeDeleted(
            FlowsheetChildrenConditionDelete flowsheetDelete,
            Flowsheet flowsheet,
            DeleteModelInSimulationData deleteModelInSimulationData)
        {            
            foreach (ISimObject simObject in GetChildrenForDeletion(flowsheet.Children).Where(flowsheetDelete.ToBeDeleted))
            {
                switch (simObject.ItemType)
                {
                    // The owner's ObjectId is recorded with the parameter's own name and revision,
                    // so the entry names the owning model rather than the parameter item.
                    case SimObject.ItemTypes.Parameter:
                        {
                            // Delete Parameter models on the flowsheets which model is to be deleted  .
                            // Parameter item may be graphically displayed on the flowsheets. Also, deleting the Parameter on the flowsheets does not delete the models.
                            // The rationale for deleting Parameter model rather than Parameter item is due to the fact that the Flowsheet updating is parameter itemType is not supported yet.
                            deleteModelInSimulationData.Models.Add(
                                new SimObjectData(simObject.Owner.ObjectId, simObject.Name, simObject.Revision));
                            break;
                        }

                    case SimObject.ItemTypes.Model:
                        deleteModelInSimulationData.Models.Add(new SimObjectData(simObject.ObjectId, simObject.Name, simObject.Revision));
                        break;

                    case SimObject.ItemTypes.GraphicalObject or SimObject.ItemTypes.Equation or SimObject.ItemTypes.XVariableItem or SimObject.ItemTypes.Variable or SimObject.ItemTypes.VariableItem or SimObject.ItemTypes.VariableReference or SimObject.ItemTypes.ImportedModel or SimObject.ItemTypes.PIDMeasured or SimObject.ItemTypes.PIDSetpoint:
                        deleteModelInSimulationData.Items.Add(simObject.ObjectId);
                        break; 
                    case SimObject.ItemTypes.TrendReference:
                        {
                            deleteModelInSimulationData.Items.Add(simObject.ObjectId);
                            // Casts assume a TrendReference is always owned by a Trend; any other
                            // owner throws InvalidCastException.
                            Trend trend = (Trend)simObject.Owner;
                            CheckAndAddOwnerObject(deleteModelInSimulationData, trend, trend.TrendReferenceList.ConvertAll(x => (PlotReference)x));
                            break;
                        }

                    case SimObject.ItemTypes.ProfileItem:
                        {
                            deleteModelInSimulationData.Items.Add(simObject.ObjectId);
                            Profile profile = (Profile)simObject.Owner;
                            CheckAndAddOwnerObject(deleteModelInSimulationData, profile, profile.ProfileReferenceList.ConvertAll(x => (PlotReference)x));
                            break;
                        }

                    case SimObject.ItemTypes.ModelInstance:
                        // The ObjectId is added before recursing so the nested pass's duplicate
                        // check skips this item and the recursion cannot revisit it.
                        deleteModelInSimulationData.Items.Add(simObject.ObjectId);

                        // Flowsheet children delete condition is expected only with ModelInstance, added as a nested flowsheet
                        // Get nested flowsheet ObjectId as string.
                        var objectIdString = simObject.ObjectId.ToString(CultureInfo.InvariantCulture);
                        var childrenDeleteCondition = GetFlowsheetChildrenOfConditionDelete(objectIdString, deleteModelInSimulationData);
                        ProcessToBeDeleted(childrenDeleteCondition, flowsheet, deleteModelInSimulationData);
                        break;
                }

                // Runs after the switch for any item type, so a connection model also queues its
                // referenced model instance when it has one.
                if (simObject is IConnectionModel connectionModel && connectionModel.ReferencedModelInstance != null)
                {
                    IModelInstance model = connectionModel.ReferencedModelInstance;
                    deleteModelInSimulationData.Models.Add(new SimObjectData(model.ObjectId, model.Name, model.Revision));
                }
            }
        }

        /// <summary>
        /// Builds a predicate matching canvas graphical objects, or containers holding one, whose
        /// OwnerFlowsheetId string equals flowsheetId.
        /// </summary>
        private static FlowsheetChildrenConditionDelete GetFlowsheetChildrenOfConditionDelete(string flowsheetId, DeleteModelInSimulationData deleteModelInSimulationData)
        {
            return new(AddChildConditionToDelete);

            bool AddChildConditionToDelete(ISimObject simObject)
            {
                // Pre-condition: This rule of sub-types is expected only from Flowsheet's children i.e GraphicalObjects.
                // Added a condition(code) here to not to add unnecessary parent Flowsheet(ObjectId) in deleteInitialItems when children items is being manipulated.
                // Catching undo for removing a nested flowsheet, we have to add the nested flowsheet reference here in the case it's removal is in fact the trigger.
                if (!deleteModelInSimulationData.Models.Any(b => b.ObjectId.Equals(simObject.ObjectId))
                    && !deleteModelInSimulationData.Items.Contains(simObject.ObjectId)
                    && simObject is ICanvasGraphicalObject cgo && eq(cgo))
                {
                    return true;
                }

                return simObject is IGraphicalContainer graphicalContainer && graphicalContainer.GraphicalObjectsDictionary.Values.Any(eq);

                // checking and adding the Flowsheet object that has been added on another Flowsheet (Nested Flowsheet)                
                bool eq(ICanvasGraphicalObject canvasGraphicalObject) => canvasGraphicalObject.GetSValue("OwnerFlowsheetId") == flowsheetId;
            }
        }

        /// <summary>
        /// Adds the trend or profile owner only when every graphical plot reference sits on a
        /// flowsheet already being deleted, and the owner is not queued yet. With no graphical
        /// references at all, the owner is added.
        /// </summary>
        private static void CheckAndAddOwnerObject(DeleteModelInSimulationData deleteModelInSimulationData, ISimObject ownerObject, List<PlotReference> plotReferenceList)
        {
            // checking if the plot (trend/profile) is contained within another flowsheet (nested)
            // if not, then, this plot is contained within the flowsheet added in the database (associcated flowsheet)
            // which has displayed on the undo/redo menu directly.

            if (!plotReferenceList.OfType<IGraphicalContainer>()
                    .Where(p => !deleteModelInSimulationData.Items.Contains(GetOwnerFlowsheetId(p)))
                    .Any()
                && !deleteModelInSimulationData.Items.Contains(ownerObject.ObjectId))
            {
                deleteModelInSimulationData.Items.Add(ownerObject.ObjectId);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException if the container has no "ParentCanvas" entry. An unparsable
        /// id gives 0, which matches a queued item only if an item with id 0 exists.
        /// </summary>
        private static long GetOwnerFlowsheetId(IGraphicalContainer p)
        {
            var ownerFlowsheetIdStr = p.GraphicalObjectsDictionary["ParentCanvas"].GetSValue("OwnerFlowsheetId");

            return long.TryParse(ownerFlowsheetIdStr, out var ownerFlowsheetId) ? ownerFlowsheetId : 0;
        }

        /// <summary>
        /// Returns Unknown when the item was queued or ignored; any other value is returned
        /// straight to the caller and stops the batch.
        /// </summary>
        private static UpdateUoWProcessor.MessageType GenericDelete(NextGenServices.Contract.ISimSessionService.Messages.ItemMsg itemMsg, ISimulationInternal sim, DeleteModelInSimulationData deleteModelInSimulationData)
        {
            switch (itemMsg.ItemType)
            {
                case "GraphicalObject":
                    deleteModelInSimulationData.Models.Add(GetSimObjectData(itemMsg, sim));
                    break;
                // Extension models end processing at once, with nothing queued for this item or
                // later ones.
                case "Model":
                    {
                        if (itemMsg.Bools != null && itemMsg.Bools.ContainsKey("ExtensionModel"))
                        {
                            return UpdateUoWProcessor.MessageType.ExtensionModel;
                        }

                        deleteModelInSimulationData.Models.Add(
                            new SimObjectData(itemMsg.ObjectId, itemMsg.Name, itemMsg.ObjectRevision));

                        var hiddenModelData = AddHiddenModelForSelectedModel(itemMsg, sim);

                        if (hiddenModelData != null)
                        {
                            deleteModelInSimulationData.Models.Add(hiddenModelData);
                        }

                        break;
                    }

                case "Shape":
                case "GraphicalFlowsheet":
                case "Trend":
                case "TrendReference":
                case "Equation":
                case "Parameter":
                case "Variable":
                case "VariableReference":
                case "Profile":
                case "ProfileReference":
                    deleteModelInSimulationData.Items.Add(itemMsg.ObjectId);
                    break;
            }

            return UpdateUoWProcessor.MessageType.Unknown;
        }

        private static SimObjectData GetSimObjectData(NextGenServices.Contract.ISimSessionService.Messages.ItemMsg itemMsg, ISimulationInternal sim)
        {
            (long objectId, bool isModelRefOfMainModel) = UpdateUoWProcessor.GetSimObjData(itemMsg, sim);
            return new SimObjectData(objectId, itemMsg.Name, itemMsg.ObjectRevision)
            {
                IsModelRefOfMainModel = isModelRefOfMainModel,
            };
        }

        /// <summary>
        /// Per-type providers take precedence; GenericDelete runs only when no provider exists or
        /// the provider returns null.
        /// </summary>
        private UpdateUoWProcessor.MessageType CheckDeletingModelInSimulationMessage(NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg work, out IBaseSimulationData result)
        {
            var simName = UpdateUoWProcessor.ExtractSimulationNameFromWorkItem(work);
            var deleteModelInSimulationData = new DeleteModelInSimulationData(simName);

            ISimulationInternal sim = uoWProcessor.FindSimulation(simName);
            foreach (NextGenServices.Contract.ISimSessionService.Messages.ItemMsg itemMsg in work.RemovedItems)
            {
                if (uoWProcessor.UowProviders.TryGetValue(itemMsg.ItemType, out IUOWProvider uowProvider))
                {
                    // The whole unit of work goes to the provider, not just the current item.
                    var providerData = uowProvider.ParseRemovedItem(work);
                    if (providerData != null)
                    {
                        // Compared by reference, so only the shared singleton means "plain
                        // delete", not another equal instance.
                        if (ReferenceEquals(providerData, GenericDeletePayload.Instance))
                        {
                            deleteModelInSimulationData.Items.Add(itemMsg.ObjectId);
                            continue;
                        }

                        if (providerData is FlowsheetChildrenConditionDelete)
                        {
                            // Only delete the flowsheet reference when the nested flowsheet is deleted, 
                            // use case: Nested Flowsheet is removed, add flowsheet instance objects to the dependencies
                            deleteModelInSimulationData.Items.Add(itemMsg.ObjectId);
                        }

                        // Any other non-null provider payload is taken as handled, and this item
                        // is not queued.
                        continue;
                    }
                }

                var result1 = GenericDelete(itemMsg, sim, deleteModelInSimulationData);

                // An early return discards everything gathered so far in
                // deleteModelInSimulationData.
                if (result1 != UpdateUoWProcessor.MessageType.Unknown)
                {
                    result = null;
                    return result1;
                }
            }

            // Check that we have at least one action to take
            if (deleteModelInSimulationData.HasAnyPendingDelete())
            {
                result = deleteModelInSimulationData;
                return UpdateUoWProcessor.MessageType.DeleteItemsOnFlowsheet;
            }

            // An empty result yields Unknown, not an empty delete message.
            result = null;
            return UpdateUoWProcessor.MessageType.Unknown;
        }

        /// <summary>
        /// Returns the model instance behind a connection model, or null when the message lacks an
        /// IsConnectionModel flag or the object is not found.
        /// </summary>
        internal static SimObjectData AddHiddenModelForSelectedModel(NextGenServices.Contract.ISimSessionService.Messages.ItemMsg itemMsg, ISimulationInternal sim)
        {
            if (itemMsg.Bools != null && itemMsg.Bools.Count > 0 && itemMsg.Bools.ContainsKey("IsConnectionModel"))
            {
                sim.PrimaryKeyDictionary.TryGetValueFromHandle(itemMsg.ObjectId, out ISimObject deletingModel);

                if (deletingModel != null && deletingModel is IConnectionModel connectionModel && connectionModel.ReferencedModelInstance != null)
                {
                    IModelInstance model = connectionModel.ReferencedModelInstance;

                    return new SimObjectData(model.ObjectId, model.Name, model.Revision);
                }
            }

            return null;
        }
    }
}
