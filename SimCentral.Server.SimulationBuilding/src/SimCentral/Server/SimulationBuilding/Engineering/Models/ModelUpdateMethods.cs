namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Connections;
    using ExternalEquations;
    using Graphical;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;
    using static Ixvoto.Utilities.Utilities.Extensions;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Parameters;
    using Scenarios;
    using Shared;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using Simulations;
    using Simulations.SimulationBuilder;
    using Trends;
    using Visitors;

    using ISimSessionMessages = NextGenServices.Contract.ISimSessionService.Messages;
    using SolutionEngine.Factory;
    using SimObject = Shared.SimObject;
    using ItemTypes = SimCentral.Server.Shared.SimObject.ItemTypes;
    using Helper = SimCentral.Server.SimulationBuilding.Engineering.Utilities.Helper;
    using System.Collections.Concurrent;

    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System.Diagnostics.CodeAnalysis;
    using SimCentral.Server.SimulationBuilding.Operations;

    /// <summary>
    /// Provides helpful methods for updating a model in response to
    /// messages from Simulation Builder
    /// </summary>
    public static class ModelUpdateMethods
    {
        /// <summary>
        /// Update the referenced model based on changes from the work message.
        /// This involves creation of any new items required, update of dirty items, and delete of
        /// removed items.
        /// </summary>
        /// <param name="model">
        /// A <see cref="ModelBase"/> defines a base potential model which is created from the root model factory.
        /// </param>
        /// <param name="work">
        /// A <see cref="UnitOfWorkMsg"/> defines a call back object of unit of work process.
        /// </param>
        /// <remarks>
        /// updateFromUnitOfWork in Model.cs
        /// </remarks>
        public static void UpdateFromUnitOfWork(ModelBase model, UnitOfWorkMsg work)
        {
            // A null model makes the whole unit of work a no-op. The work message itself is
            // assumed non-null, since its collections are read without a check.
            if (model != null)
            {
                // Removals run before additions so that a new item can reuse the name of an item
                // deleted in the same unit of work.
                if (work.RemovedItems != null)
                {
                    // Note that the RemovedItems may be processed first if there are new items to be added.
                    // This is because a removed item that is renamed could have the same name as a new item,
                    // and that would cause an InvalidOperationException.
                    model.StopIntegratingTopObject();
                    UpdateRemovedItems(model, work);
                }

                if (work.NewItems != null)
                {
                    // Integration of the top object stops before any structural addition. Trends,
                    // shapes and variable references are exempt because they do not change the
                    // equation structure.
                    StopModelIntegrating(model, work.NewItems);
                    UpdateNewItems(model, work);
                }

                if (work.DirtyItems != null)
                {
                    UpdateDirtyItems(model, work);
                }
            }
        }

        /// <summary>
        /// Method to Remove Parameter Connections from Connection Graph for Deleted Connectors
        /// </summary>
        /// <param name="flowsheet"><see cref="IInternalFlowsheet"/> defines a Flowsheet</param>
        /// <param name="simObject"><see cref="ISimObject"/> defines a Deleted Model</param>
        /// <remarks>
        /// xref: callers: lme-11sht reference in updateModel, DeleteModelInstance
        /// </remarks>
        internal static void RemoveParameterConnectionsOfConnectorsFromGraph(IInternalFlowsheet flowsheet, ISimObject simObject)
        {
            if (simObject is ModelBase connector)
            {
                foreach (var connection in connector.ConnectionDictionary)
                {
                    var fromParameter = connection.FromSimObject() as Parameter;
                    var toParameter = connection.ToSimObject() as Parameter;

                    if (!Helper.IsAnyNull(fromParameter, toParameter))
                    {
                        flowsheet.RelativeKeyGraph.RemoveDirectedEdgeByValue(connection.ConnectionFrom, connection.ConnectionTo);
                    }
                }
            }
        }

        /// <summary>
        /// ModelBase can be a reference model, stop integrate the top object, is for the impact of character standard, call the method StopIntegratingTopObject.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="itemMsgs">
        /// The item Msgs.
        /// </param>
        private static void StopModelIntegrating(ModelBase model, IEnumerable<ItemMsg> itemMsgs)
        {
            foreach (ItemMsg itemMsg in itemMsgs)
            {
                string typeString = itemMsg.ItemType;
                if (typeString != "Trend" && typeString != "Shape" && typeString != "VariableReference")
                {
                    // ModelBase can be a reference model
                    model.StopIntegratingTopObject();
                }
            }
        }

        /// <summary>
        /// Helper method called by <see cref="UpdateFromUnitOfWork"/> to update a model
        /// based on new items.
        /// </summary>
        /// <param name="model">
        /// A <see cref="ModelBase"/> identifies the model to update.
        /// </param>
        /// <param name="work">
        /// A <see cref="UnitOfWorkMsg"/> identifies all the new items to update
        /// the model with (items to add.)
        /// </param>
        internal static void UpdateNewItems(ModelBase model, UnitOfWorkMsg work)
        {
            var newItems = new List<ItemMsg>();

            foreach (ItemMsg itemMsg in work.NewItems)
            {
                switch (itemMsg.ItemType)
                {
                    case "Equation":
                        UpdateNewEquation(model, itemMsg, newItems);
                        break;

                    case "ExternalDllInterface":
                        UpdateNewExternalDllInterface(model, itemMsg, newItems);
                        break;

                    case "Model":
                        UpdateNewItemsForModel(model, newItems, itemMsg);
                        break;

                    case "Shape":
                        UpdateNewShape(model, itemMsg, newItems);
                        break;

                    case "VariableReference":
                        UpdateNewVariableReference(model, itemMsg, newItems);
                        break;

                    case "Parameter":
                        UpdateNewParameter(model, itemMsg, newItems);
                        break;

                    // Only the name is used to create the connection. Endpoints and the connection
                    // graph keys come from LoadFrom and later graph generation.
                    case "Connection":
                        // NOTE: the model does not rely upon any information in the ConnectionFrom or
                        //       ConnectionTo instances.  GenerateConnectionGraph will create all connKeys.
                        UpdateNewConnection(model, itemMsg, newItems);
                        break;
                }
            }

            // The client's new items are replaced with messages generated from the objects
            // actually created, so the reply carries server-assigned ids, names and revisions.
            // Item types without a case here, and models skipped by UpdateNewItemsForModel, are
            // dropped from the reply.
            work.NewItems = newItems.ToArray();
        }

        /// <summary>
        /// Returns true if the child model is a connector or a hidden model
        /// </summary>
        /// <param name="childModel"><see cref="ModelBase"/> defines a selected model object</param>
        /// <remarks>
        /// xref: callers: lme-15hli references in UpdateNewModel and AddExistingModel
        /// </remarks>
        /// <returns>True if the given model is a connector or a hidden model</returns>
        internal static bool IsStream(ModelBase childModel)
        {
            return childModel.IsConnector() || childModel.IsHiddenModel;
        }

        /// <summary>
        /// Helper method for updating a new <see cref="Connection"/>
        /// </summary>
        /// <param name="model"><see cref="ModelBase"/> object.</param>
        /// <param name="itemMsg">The new item message.</param>
        /// <param name="newItems">The new items.</param>
        private static void UpdateNewConnection(ModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
        {
            // The connection is created as a parameter connection with no endpoints. LoadFrom then
            // fills it from the message.
            var cnn = model.AddConnection(itemMsg.Name, VariableTypes.Parameter.ToString(), null, null);

            // Update the itemMsg to contain the info we've just created
            itemMsg.ObjectId = cnn.ObjectId;
            itemMsg.Name = cnn.Name;
            itemMsg.ObjectRevision = cnn.Revision;

            LoadFromItemMsgVisitor.LoadFrom(-1, cnn, itemMsg);
            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(cnn));
        }

        /// <summary>
        /// Helper method for updating a new <see cref="Parameter"/>
        /// </summary>
        /// <param name="model"><see cref="ModelBase"/> object.</param>
        /// <param name="itemMsg">The new item message.</param>
        /// <param name="newItems">The new items.</param>
        private static void UpdateNewParameter(ModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
        {
            Parameter parameter = model.AddParameter(itemMsg.Name);

            // Update the itemMsg to contain the info we've just created
            itemMsg.ObjectId = parameter.ObjectId;
            itemMsg.Name = parameter.Name;
            itemMsg.ObjectRevision = parameter.Revision;

            LoadFromItemMsgVisitor.LoadFrom(-1, parameter, itemMsg);
            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(parameter));

            // A new parameter changes the equation set, so the top object must be solved and
            // analysed again.
            model.SetNeedsSolveAnalyzeForTopObject(true, true, true);

            CheckConnectionsForParameter(model, parameter);
            // Only a flowsheet-level parameter touches this flag on the owning simulation. The
            // owner is assumed to be a Simulation here.
            if (model is Flowsheet)
            {
                ((Simulation)model.Owner).SolnSimulation.NeedsValidateFlowsheetEquations = false;
            }
        }

        /// <summary>
        /// Helper method for updating a new <see cref="VariableReference"/>
        /// </summary>
        /// <param name="model"><see cref="ModelBase"/> object.</param>
        /// <param name="itemMsg">The new item message.</param>
        /// <param name="newItems">The new items.</param>
        private static void UpdateNewVariableReference(ModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
        {
            VariableReference newVarRef = model.AddVariableReference(itemMsg.Name, itemMsg.ModelType);

            itemMsg.ObjectId = newVarRef.ObjectId;
            itemMsg.Name = newVarRef.Name;
            itemMsg.ObjectRevision = newVarRef.Revision;

            LoadFromItemMsgVisitor.LoadFrom(-1, newVarRef, itemMsg);
            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newVarRef));
        }

        /// <summary>
        /// Helper method for updating a new <see cref="Shape"/>
        /// </summary>
        /// <param name="model"><see cref="ModelBase"/> object.</param>
        /// <param name="itemMsg">The new item message.</param>
        /// <param name="newItems">The new items.</param>
        private static void UpdateNewShape(ModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
        {
            Shape newShape = model.AddShape(itemMsg.Name, itemMsg.ModelType);

            // Update the itemMsg to contain the info we've just created
            itemMsg.ObjectId = newShape.ObjectId;
            itemMsg.Name = newShape.Name;
            itemMsg.ObjectRevision = newShape.Revision;

            LoadFromItemMsgVisitor.LoadFrom(-1, newShape, itemMsg);
            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newShape));
        }

        /// <summary>
        /// Helper method for updating a new <see cref="ExternalDllInterface"/>
        /// </summary>
        /// <param name="model"><see cref="ModelBase"/> object.</param>
        /// <param name="itemMsg">The new item message.</param>
        /// <param name="newItems">The new items.</param>
        [ExcludeFromCodeCoverage]
        private static void UpdateNewExternalDllInterface(ModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
        {
            var newExternalDllInterface = model.AddExternalDllInterface(itemMsg.Name, string.Empty, string.Empty);

            itemMsg.ObjectId = newExternalDllInterface.ObjectId;
            itemMsg.Name = newExternalDllInterface.Name;
            itemMsg.ObjectRevision = newExternalDllInterface.Revision;

            LoadFromItemMsgVisitor.LoadFrom(-1, newExternalDllInterface, itemMsg);
            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(newExternalDllInterface));
        }

        /// <summary>
        /// Helper method for updating a new <see cref="Equation"/>
        /// </summary>
        /// <param name="model"><see cref="ModelBase"/> object.</param>
        /// <param name="itemMsg">The new item message.</param>
        /// <param name="newItems">The new items.</param>
        private static void UpdateNewEquation(ModelBase model, ItemMsg itemMsg, List<ItemMsg> newItems)
        {
            IEquation equation = model.AddEquation(itemMsg.Name, string.Empty);

            // Update the itemMsg to contain the info we've just created
            itemMsg.ObjectId = equation.ObjectId;

            itemMsg.Name = equation.Name;
            itemMsg.ObjectRevision = equation.Revision;

            // X and Y default only when the client sent no doubles at all. If doubles are present
            // without X or Y, no default is added.
            if (itemMsg.Doubles == null)
            {
                itemMsg.Doubles = new Dictionary<string, double>
                {
                    { "X", 59 },
                    { "Y", 16 }
                };
            }

            // The equation box size is always forced to 140 by 30, whatever the client sent.
            itemMsg.Doubles["Width"] = 140;
            itemMsg.Doubles["Height"] = 30;

            LoadFromItemMsgVisitor.LoadFrom(-1, equation, itemMsg);
            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(equation));
        }

        /// <summary>
        /// Helper method to check if there are connections of the givern parameter on Flowsheet of childModel or IM
        /// If yes, then adding parameter requires adding NodeKeys to corresponding edges.
        /// </summary>
        /// <param name="model">Derived <see cref="InternalModel"/> or <see cref="Flowsheet"/> model</param>
        /// <param name="parameter"><see cref="IParameterInstance"/> parameter</param>
        /// <remarks>
        /// xref: callers: lme-43qxt, lme-7lvcx
        /// </remarks>
        [ExcludeFromCodeCoverage]
        private static void CheckConnectionsForParameter(ModelBase model, IParameterInstance parameter)
        {
            var connections = model.RootModel().ConnectionsRecursive;
            foreach (Connection connection in connections)
            {
                if (connection.ConnectionFrom == null && connection.ConnectionTo == null)
                {
                    //these are implicit connection don't need add
                    continue;
                }

                if (connection.ConnectionFrom != null && connection.ConnectionTo != null)
                {
                    // Only connections where both ends are parameters, and whose owner is a model
                    // instance, are re-added to the connection graph for this parameter.
                    var fromParameter = connection.ConnectionFrom.SimObject as Parameter;
                    var toParameter = connection.ConnectionTo.SimObject as Parameter;
                    var isInstance = connection.Owner is ModelBase owner && owner.IsInstance();

                    // Find the parameter in From or To
                    if ((fromParameter == parameter || toParameter == parameter) && isInstance)
                    {
                        connection.AddSimObjectsToConnectionGraph(connection.ConnectionFrom, connection.ConnectionTo);
                    }
                }
            }
        }

        /// <summary>
        /// Helper method to update the specified child item using the item message.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="child">The child SimObject.</param>
        /// <param name="itemMsg">The item message.</param>
        private static void UpdateFromUnitOfWorkDirtyItem(ModelBase model, ISimObject child, ItemMsg itemMsg)
        {
            // LoadFrom runs first. The string-driven actions below (rename, template change) then
            // act on the freshly loaded object, and they may swap in a different child.
            LoadFromItemMsgVisitor.LoadFrom(-1, child, itemMsg);

            if (itemMsg.Strings != null)
            {
                child = UpdateFromUnitOfWorkDirtyItemStrings(model, child, itemMsg);
            }

            if (itemMsg.Doubles != null)
            {
                if (child is GraphicalObject graphicalObject)
                {
                    // Only graphical objects take doubles here. Doubles on other item types are
                    // left to LoadFrom.
                    graphicalObject.UpdateDoubles(itemMsg.Doubles);
                }
            }

            // Every dirty item gets its revision bumped by exactly one, and the new revision is
            // echoed to the client, even when a rename was rejected.
            child.Revision++;
            itemMsg.ObjectRevision = child.Revision;
        }

        /// <summary>
        /// Helper method to update the specified child item using the item message.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="child">The child SimObject.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <returns>An updated <see cref="ISimObject"/>.</returns>
        private static ISimObject UpdateFromUnitOfWorkDirtyItemStrings(ModelBase model, ISimObject child, ItemMsg itemMsg)
        {
            // Rename takes precedence over SubmodelName. When both are sent, only the full rename
            // is applied.
            if (itemMsg.Strings.TryGetValue("Rename", out string newName))
            {
                child = UpdateFromUnitOfWorkDirtyItemRename(model, child, itemMsg, newName);
            }
            else if (itemMsg.Strings.TryGetValue("SubmodelName", out string modelInstanceNewName))
            {
                UpdateFromUnitOfWorkDirtyItemSubmodelRename(model, child, modelInstanceNewName);
            }

            // The fluid type change is looked up by the item's current name in the message. A
            // rename above leaves itemMsg.Name unchanged, so this is still the old name.
            if (itemMsg.Strings.TryGetValue("ChangeFluidType", out string newFluidType))
            {
                model.ChangeFluidType(itemMsg.Name, newFluidType);
            }

            if (itemMsg.Strings.ContainsKey("Description"))
            {
                // Changing a hidden model's description bumps the revision of the connection model
                // that references it, so clients refresh that connection model too.
                if (child is ModelBase hiddenModel && hiddenModel.IsHiddenModel)
                {
                    IConnectionModel connectionModel = model.ModelConnectorDictionary
                                                            .OfType<IConnectionModel>()
                                                            .FirstOrDefault(a => a.ReferencedModelInstance.Equals(hiddenModel));

                    if (connectionModel != null)
                    {
                        connectionModel.Revision++;
                    }
                }
            }

            // Template changes run last and may return a different child object. The caller then
            // bumps the revision of that returned object.
            child = UpdateFromUnitOfWorkDirtyItemTemplate(model, child, itemMsg);
            return child;
        }

        /// <summary>
        /// Helper method for updating model or port template ItemMsg and item in the Model data.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="child">The child.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <returns>An updated <see cref="ISimObject"/>.</returns>
        private static ISimObject UpdateFromUnitOfWorkDirtyItemTemplate(ModelBase model, ISimObject child, ItemMsg itemMsg)
        {
            // A ModelTemplate change replaces the model type in place. The reply gains a ModelType
            // string and IsValidAsSubmodel set to true.
            if (itemMsg.Strings.TryGetValue("ModelTemplate", out string newModelType))
            {
                var newModelPrimaryKey = new PrimaryKey(newModelType);
                child = UpdateModelTemplate(model, itemMsg, newModelPrimaryKey);
            }

            if (itemMsg.Strings.TryGetValue("PortTemplate", out newModelType))
            {
                // Bools is reset to a new dictionary so that UpdatePortTemplate can Add
                // IsValidAsSubmodel without hitting a null dictionary or a duplicate key.
                itemMsg.Bools = new Dictionary<string, bool>();
                var newModelPrimaryKey = new PrimaryKey(newModelType);
                child = UpdatePortTemplate(model, itemMsg, newModelPrimaryKey);
            }

            return child;
        }

        /// <summary>
        /// Helper method for updating the item for the specified rename.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="child">The child item that is to be renamed.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <param name="newName">The new name.</param>
        /// <returns>An updated <see cref="ISimObject"/>.</returns>
        private static ISimObject UpdateFromUnitOfWorkDirtyItemRename(ModelBase model, ISimObject child, ItemMsg itemMsg, string newName)
        {
            // Enum.Parse throws when ItemType is not an ItemTypes name, which aborts the rest of
            // the unit of work.
            var type = (ItemTypes)Enum.Parse(typeof(ItemTypes), itemMsg.ItemType);

            // When the new name fails validation, the child is returned unchanged and no dependent
            // data is touched.
            if (ModelValidateMethods.ValidateNewNameRename(model, newName, itemMsg.Name, type))
            {
                // itemMsg.Name still holds the old name after this call. Every following update
                // relies on that to map old name to new name.
                child = model.RenameChild(itemMsg.Name, newName, true);
                if (model is IFlowsheet)
                {
                    ((Simulation)model.Owner).SolnSimulation.NeedsValidateFlowsheetEquations = false;
                }

                // model name was changed, update all the variable names in the Model's dictionary.
                if (child is ModelBase modelLocal)
                {
                    // Must be sure to update the message here because it will be sent back to the client
                    itemMsg.ModelType = modelLocal.ModelType;
                    // Streams (connectors or hidden models) are passed as a flag so references to
                    // them are renamed accordingly.
                    ModelBase.RenameVariableReferences(model, itemMsg.Name, newName, IsStream(modelLocal));

                    // Update for renaming of Extension Submodel
                    if (modelLocal.ExtensionModel)
                    {
                        UpdateOnRenamingOfExtensionSubmodel(model, itemMsg.Name, newName, modelLocal);
                    }
                }
                else if (child is IVariableInstance || child is Parameter)
                {
                    // Variable and parameter renames ripple into references, optimization sets,
                    // case studies and external data. Any of these left stale would still point at
                    // the old path.
                    model.RenameVariableReferenceVariables(itemMsg.Name, newName);

                    // BUG 75304, update opt sets if a variable's name changed.
                    ((ISimulationInternal)model.TopObject).OptimizationSetManager.UpdateOptimizationSetsOnModelRename(itemMsg.Name, newName);

                    // 34480 - deal with case studies when a model's path changes.
                    // If any case study contains the original variable path, replace it with the new variable path.
                    ((ISimulationInternal)model.TopObject).CaseStudyManager.UpdateCaseStudiesOnModelRename(itemMsg.Name, newName);

                    // Update External Data
                    ((ISimulationInternal)model.TopObject).ExternalDataManager.UpdateOnModelRename(itemMsg.Name, newName);
                }
            }

            return child;
        }

        /// <summary>
        /// Update Model structures on renaming of Extension submodel
        /// </summary>
        /// <param name="model">Parent Model</param>
        /// <param name="oldName">Old Name of the Extended Submodel</param>
        /// <param name="newName">New Name for the Extended Submodel</param>
        /// <param name="childModel">The modified Model</param>
        private static void UpdateOnRenamingOfExtensionSubmodel(ModelBase model, string oldName, string newName, ModelBase childModel)
        {
            // Scenarios are re-parsed first so that compile handlers and connection recompilation
            // see the new submodel name.
            ISimulationInternal simulation = (ISimulationInternal)(ISimulation)model.TopObject;
            simulation.ParseScenarios(true);
            foreach (var modelEventHandler in ModelHelpers.ModelEventHandlers)
            {
                modelEventHandler.OnModelCompiled((IModelInstance)childModel.FindTopModelWithChildren());
            }

            // Only parameter connections generated by the system are recompiled. Connections
            // created by the user are left unchanged.
            foreach (Connection connection in childModel.ConnectionDictionary.Where(a => a.IsParameterConnection && a.SystemGenerated))
            {
                // need to update for renaming the extension submodel
                CompileUpdatesVisitor.CompileConnectionOnExtensionSubmodelRename(connection, connection.SourceType);
            }
        }

        /// <summary>
        /// Helper method for changing Key of the TimeSeries on Submodel Rename.
        /// </summary>
        /// <param name="simulation">Model simulation</param>
        /// <param name="parentModel">Parent Model</param>
        /// <param name="submodelOldName">Old Name of the Submodel</param>
        /// <param name="submodelNewName">New Name for the Submodel</param>
        [ExcludeFromCodeCoverage]
        public static void ChangeTrendTimeSeriesKeyOnSubmodelRename(ISimulation simulation, IModelBase parentModel, string submodelOldName, string submodelNewName)
        {
            // The parent's scope depth is the index of the submodel segment in a trend key. For
            // example, a parent named "FS.Sub" gives depth 2, so in "FS.Sub.Old.T" segment 2
            // ("Old") is the one compared.
            var parentFullNameSplit = parentModel.GetSubmodelFullName().Split('.');
            int parentScopeCount = parentFullNameSplit.Length;

            foreach (Trend item in simulation.MainFlowsheet.Trends)
            {
                //some trends might have subsets of submodels that are deleted
                //Also, Key might not include Submodel Index,like with <From/To/Connected>Model
                ChangeTimeSeriesKey(item, submodelOldName, submodelNewName, parentScopeCount);
            }
        }

        /// <summary>
        /// Renames the timeseries's CachedReferenceName portion that match old submodel name
        /// </summary>
        /// <param name="trend">Trend</param>
        /// <param name="modelOldName">old name</param>
        /// <param name="modelNewName">new name</param>
        /// <param name="index">int</param>
        [ExcludeFromCodeCoverage]
        private static void ChangeTimeSeriesKey(Trend trend, string modelOldName, string modelNewName, int index)
        {
            WorkInProgress wip = new WorkInProgress();
            // A snapshot is iterated because renaming a series can modify the trend's collection
            // while the loop runs.
            foreach (TrendTimeSeries item in trend.TrendTimeSeriesCollection.ToList())
            {
                string[] modelParts = item.CachedReferenceName.Split('.');
                // The match is case-insensitive and only at the parent's depth. A key shorter than
                // that depth, or holding the name at another level, is left as is.
                if (modelParts.Length > index && modelParts[index].Equals(modelOldName, StringComparison.OrdinalIgnoreCase))
                {
                    modelParts[index] = modelNewName;
                    string newProp = string.Join(".", modelParts);
                    TrendUpdateMethods.RenameTrendTimeSeries(trend, item.CachedReferenceName, newProp, wip);
                }
            }
        }

        /// <summary>
        /// Helper method for updating the item for the specified rename.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="child">The child item that is to be renamed.</param>
        /// <param name="newName">The new name.</param>
        [AdapterHostingOnly]
        private static void UpdateFromUnitOfWorkDirtyItemSubmodelRename(ModelBase model, ISimObject child, string newName)
        {
            if (!(child is ModelBase modelLocal))
            {
                return;
            }

            // The old name is the submodel's stored last name part, not the message name, because
            // a SubmodelName edit carries only the last segment.
            SimObject.ItemTypes type = modelLocal.SubmodelType;
            string modelInstanceOldName = modelLocal.OriginalSubmodelLastName;

            if (ModelValidateMethods.ValidateNewNameRename(model, newName, modelInstanceOldName, type))
            {
                // This throws when the name breaks the naming rule. Because
                // OriginalSubmodelLastName is set only after this call, a rejected name leaves it
                // unchanged.
                ModelBase.ValidateNameRule(newName, child);

                // When the entire Submodel name is provided during the SubmodelName rename, 
                // SubmodelName is used to set the NameKey.NameParts.LastOrDefault() as OriginalSubmodelLastName for the Submodel, 
                // which is needed to rename the Variable's in the Dictionary
                modelLocal.OriginalSubmodelLastName = newName;
            }
        }

        /// <summary>
        /// Helper method for updating model from unit of work dirty item change model type.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <param name="newModelType"><see cref="NameKey"/> new template model type.</param>
        /// <returns>An updated <see cref="ISimObject"/></returns>
        private static ISimObject UpdateModelTemplate(ModelBase model, ItemMsg itemMsg, NameKey newModelType)
        {
            // A positive ObjectId is preferred for lookup. Otherwise the item is found by name.
            var child = itemMsg.ObjectId > 0 ? model.ChangeModelType(itemMsg.ObjectId, newModelType) : model.ChangeModelType(itemMsg.Name, newModelType);
            if (child is ModelBase modelInstance)
            {
                itemMsg.ModelType = modelInstance.ModelType;
                // Strings.Add throws if ModelType is already present in the message.
                itemMsg.Strings.Add("ModelType", newModelType.FullName);

                // Strings will be sent by client based on the Template Model type,
                // when the user changes the decorator for RTN->EO or Mixed Pipe->OneWayFlow
                itemMsg.Bools = new Dictionary<string, bool> { { "IsValidAsSubmodel", true } };
            }

            return child;
        }

        /// <summary>
        /// Helper method for updating model from unit of work dirty item change port type.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <param name="newModelType"><see cref="NameKey"/> new Port Type.</param>
        /// <returns>An updated <see cref="ISimObject"/></returns>
        private static ISimObject UpdatePortTemplate(ModelBase model, ItemMsg itemMsg, NameKey newModelType)
        {
            // Port lookup uses the handle when ObjectId is positive, otherwise the submodel name.
            // A miss returns null and nothing changes.
            var child = itemMsg.ObjectId > 0 ? model.GetChildByHandle(itemMsg.ObjectId) as ModelBase : model.GetChildBySubmodelName(itemMsg.Name) as ModelBase;

            if (child != null)
            {
                child.ModelTypePrimaryKey = newModelType;
                ModelLoadFromMethods.LoadFromItemDoubles(child, itemMsg);
                itemMsg.ModelType = child.ModelType;
                itemMsg.Strings.Add("ModelType", newModelType.FullName);

                // Bools will be sent by client based on the Port Template type.
                itemMsg.Bools.Add("IsValidAsSubmodel", true);

                WorkInProgress workInProgress = new WorkInProgress();
                // The owning model is recompiled because the port type changed the ports its
                // equations see.
                model.Compile(workInProgress);
            }

            return child;
        }

        /// <summary>
        /// Helper method for updating a model childModel to update instance variables.
        /// </summary>
        /// <param name="model">The model</param>
        /// <param name="newItems">The new items.</param>
        /// <param name="itemMsg">The new item.</param>
        private static void UpdateNewItemsForModel(ModelBase model, List<ItemMsg> newItems, ItemMsg itemMsg)
        {
            var implementationType = ModelImplementationType.Simulate;
            // Priority for the implementation type: Simulate by default, Template inside a
            // template, then Classification, then Implementation, which overrides all others.
            if (model.IsTemplate())
            {
                implementationType = ModelImplementationType.Template;
            }

            if (itemMsg.Strings != null && itemMsg.Strings.TryGetValue("Classification", out string classification))
            {
                // Enum.Parse is case-sensitive and throws on an unknown classification.
                implementationType = (ModelImplementationType)Enum.Parse(typeof(ModelImplementationType), classification);
            }

            PrimaryKey modelPrimaryKey = null;

            // getting the implementation from strings or value 1
            if (itemMsg.Strings != null && itemMsg.Strings.ContainsKey(Constants.Implementation))
            {
                // When Implementation is given, ModelType is not turned into a primary key, so the
                // model is added without a type key.
                implementationType = GetImplementationType(itemMsg);
            }
            else if (!string.IsNullOrEmpty(itemMsg.ModelType))
            {
                modelPrimaryKey = new PrimaryKey(itemMsg.ModelType);
            }

            // A connector that duplicates an existing one is silently skipped and gets no reply
            // entry.
            if (implementationType == ModelImplementationType.Connector && IsConnectorExists(model, itemMsg))
            {
                return;
            }

            // Hidden models arrive with their connection model and are not added on their own.
            if (itemMsg.Bools != null && itemMsg.Bools.ContainsKey(Constants.IsHiddenModel) && itemMsg.Bools[Constants.IsHiddenModel])
            {
                return;
            }

            bool hasServerSideConnectionCommand = false;
            ModelBase modelLocal;
            ModelBase localInstance;
            if (itemMsg.Strings != null && itemMsg.Strings.ContainsKey("UsingModelTypeName"))
            {
                // ConnModelCommand marks a connection model whose variable connections must be set
                // up on the server after loading.
                hasServerSideConnectionCommand = itemMsg.Strings.ContainsKey("ConnModelCommand");
                string connectionModelName = itemMsg.Strings["UsingModelTypeName"];
                itemMsg.Strings.TryGetValue("HiddenModelName", out string connectionModelHiddenModelName);
                modelLocal = model.AddConnectionModel(itemMsg.Name, connectionModelName, connectionModelHiddenModelName);
                // The referenced instance, not the connection model, is the one combined,
                // validated and updated below.
                localInstance = (ModelBase)((IConnectionModel)modelLocal).ReferencedModelInstance;
            }
            else if (itemMsg.Bools != null && itemMsg.Bools.ContainsKey(Constants.ExtensionModel) && itemMsg.Bools[Constants.ExtensionModel])
            {
                // An extension submodel needs a model type. Without one, nothing is added and no
                // reply entry is made.
                if (modelPrimaryKey != null)
                {
                    LmModelBase lmModel = model.MainFlowsheet().FindModelType(modelPrimaryKey.ToString());
                    var extended = model.Kernel.AddExtendingSubmodel(lmModel, itemMsg.Name);
                    localInstance = extended;
                    modelLocal = extended;
                }
                else
                {
                    return;
                }
            }
            else
            {
                modelLocal = localInstance = model.AddModel(itemMsg.Name, modelPrimaryKey, implementationType);
            }

            // This method updates the value/default dictionary entries in modelInstance to match the
            // the current specs of the model.
            CombineVariableConnections(localInstance);
            ValidateSubmodel(model, localInstance);

            UpdateSubmodelChildVariables(model, localInstance);

            // Update the itemMsg to contain the info we've just created
            itemMsg.ObjectId = modelLocal.ObjectId;
            itemMsg.Name = modelLocal.Name;
            itemMsg.ObjectRevision = modelLocal.Revision;
            ((ISimulation)model.TopObject).ParseExtensions();

            LoadFromItemMsgVisitor.LoadFrom(-1, modelLocal, itemMsg);
            if (hasServerSideConnectionCommand)
            {
                // Connections are populated after LoadFrom so they use the loaded port and
                // variable data.
                ConnectionPopulator.SetUpVariableConnections(localInstance, false);
            }

            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(modelLocal));
        }

        /// <summary>
        /// Method to combine variable connections to system generated connections
        /// </summary>
        /// <param name="modelLocal">The model whose variable connections are combined.</param>
        private static void CombineVariableConnections(ModelBase modelLocal)
        {
            if (modelLocal is ModelInstance localInstance)
            {
                SimulationAddOperations.CombineVariableConnections(localInstance);
            }
        }

        /// <summary>
        /// Updates the method for getting implementation type.
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        /// <returns>
        /// Type of <see cref="ModelImplementationType" />
        /// </returns>
        private static ModelImplementationType GetImplementationType(ItemMsg itemMsg)
        {
            var implementation = itemMsg.Strings[Constants.Implementation];

            // Parsing ignores case here, unlike the Classification parse, and throws an
            // ArgumentException for unknown values.
            if (!Enum.TryParse(implementation, true, out ModelImplementationType modelImplementationType))
            {
                throw new ArgumentException(StringUtilities.FormatWith("ModelUpdateMethods.UpdateNewItemsForModel: Invalid ImplementationType {0}", implementation));
            }

            return modelImplementationType;
        }

        /// <summary>
        /// It will return true, if port instance, with the same source and target port, is already existing.
        /// </summary>
        /// <param name="model">The model</param>
        /// <param name="itemMsg">The item message</param>
        /// <returns>
        /// Returns true if the given port instance, with the same source and target port, is already existing.
        /// </returns>
        private static bool IsConnectorExists(ModelBase model, ItemMsg itemMsg)
        {
            var isExists = false;

            // The duplicate check applies only to models owned directly by a simulation, and only
            // when strings were sent.
            if (itemMsg.Strings != null && model.Owner is Simulation)
            {
                itemMsg.Strings.TryGetValue("FromPort", out string fromPort);
                itemMsg.Strings.TryGetValue("ToPort", out string toPort);

                // The path placeholders mean an end is not yet resolved, so no duplicate check is
                // done.
                if (toPort != "<ToPath>" && fromPort != "<FromPath>")
                {
                    isExists = FindConnector(model, fromPort, toPort);
                }
            }

            return isExists;
        }

        /// <summary>
        /// Finds the connector of model flowsheet.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="fromPort">From port name</param>
        /// <param name="toPort">To port name</param>
        /// <returns>Returns true, if there is a port instance with same source port and target port.</returns>
        internal static bool FindConnector(ModelBase model, string fromPort, string toPort)
        {
            var hasMatch = false;

            // A missing or empty port name on either side never counts as a match.
            if (!string.IsNullOrEmpty(fromPort) && !string.IsNullOrEmpty(toPort))
            {
                hasMatch = model.ConnectorsRecursive
                            .FirstOrDefault(connector => connector.FromPort != null && connector.FromPort.RelativePath == fromPort
                                                         && connector.ToPort != null && connector.ToPort.RelativePath == toPort) != null;
            }

            return hasMatch;
        }

        /// <summary>
        /// Helper method for validating the new Submodel.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelLocal">The model instance.</param>
        private static void ValidateSubmodel(ModelBase model, ModelBase modelLocal)
        {
            if (model.TopObject is Simulation && modelLocal != null)
            {
                ModelValidateMethods.ValidateSubmodel(model, modelLocal);
            }
        }

        /// <summary>
        /// ipc-08utt: on variable addition, the Model.UpdateSubmodelChildVariables doesn't get the formed child variable added to variable ref. 
        /// It added as if a subvariable, and adds the registered value in the SimultionMode.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="modelLocal">The model instance.</param>
        private static void UpdateSubmodelChildVariables(ModelBase model, ModelBase modelLocal)
        {
            // Bug-48709 To fix the shortcut key exception in mod40.22
            if (model.TopObject is Simulation simulationInternal && modelLocal != null && modelLocal.VariablesRecursive.Count > 0)
            {
                model.UpdateMode(simulationInternal.CurrentSimulationMode, modelLocal.VariablesRecursive);
                simulationInternal.UpdateVariablesDisplayUnit(modelLocal.VariablesRecursive);
                simulationInternal.UpdateVariableRefsDisplayUnit(modelLocal.VariableReferences);
            }
        }

        /// <summary>
        /// Helper method called by UpdateFromUnitOfWork to update a model
        /// based on removed items.
        /// </summary>
        /// <param name="model">The model to update.</param>
        /// <param name="work">The UOW contains all removed items to update
        /// the model with (items to remove).  Items that cannot be found are skipped.</param>
        /// <remarks>
        /// The 'not found' case can occur when SB inadvertently deletes an item twice.  This
        /// is something we will definitely want to check for offline and fix, but for the time
        /// being we don't want to fail at this point to delete the item a second time.
        /// </remarks>
        private static void UpdateRemovedItems(ModelBase model, UnitOfWorkMsg work)
        {
            foreach (ItemMsg itemMsg in work.RemovedItems)
            {
                // Lookup is by id first, then by name. Items found by neither are skipped without
                // error.
                ISimObject matchingItem = model.GetSimObject(itemMsg.ObjectId);
                if (matchingItem == null && model.TryGetSimObject(itemMsg.Name, out ISimObject child))
                {
                    matchingItem = child;
                }

                if (matchingItem != null)
                {
                    // The revision check on the existing item runs before anything is removed.
                    matchingItem.CheckVersionNumbers(itemMsg.ObjectRevision);

                    // References and shapes are removed through their owner. The reply carries the
                    // owner's id so the client can locate the parent.
                    if (RemoveReferenceOrShape(matchingItem))
                    {
                        itemMsg.Ints = new Dictionary<string, int>
                        {
                            { "OwnerObjectId", (int)matchingItem.Owner.ObjectId }
                        };
                    }
                    else
                    {
                        RemoveItem(model, matchingItem, itemMsg);
                    }
                }
            }
        }

        /// <summary>
        /// Helper method for removing an item with the given ItemMsg.
        /// Note that the caller is responsible for wrapping this call
        /// in an IMDC.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="simObject">The SimObject.</param>
        /// <param name="itemMsg">The item message.</param>
        public static void RemoveItem(ModelBase model, ISimObject simObject, ItemMsg itemMsg)
        {
            if (simObject is IModelBase iModel)
            {
                // Now try to remove the submodel
                var data = new SimObjectData(itemMsg.ObjectId, itemMsg.Name, itemMsg.ObjectRevision);

                // Flowsheets delete through DeleteModelInstance. Other models remove the submodel
                // through their kernel.
                if (model is IFlowsheet iFlowsheet)
                {
                    iFlowsheet.DeleteModelInstance(new List<SimObjectData> { data });
                }
                else
                {
                    // ModelType is filled in only when the client left it empty, so the reply
                    // identifies the removed type.
                    if (string.IsNullOrEmpty(itemMsg.ModelType))
                    {
                        itemMsg.ModelType = iModel.ModelType;
                    }

                    // Delete for sub-model
                    model.Kernel.RemoveSubmodel(iModel);
                }
            }
            else
            {
                RemoveItem(model, simObject);

                if (model is Flowsheet)
                {
                    // Only removing a parameter or equation from a flowsheet resets this flag on
                    // the owning simulation.
                    if (simObject.ItemType == ItemTypes.Parameter || simObject.ItemType == ItemTypes.Equation)
                    {
                        ((Simulation)model.Owner).SolnSimulation.NeedsValidateFlowsheetEquations = false;
                    }
                }
            }
        }

        /// <summary>
        /// Helper method for removing an item (not a model).
        /// Note that the caller is responsible for wrapping this call
        /// in an IMDC.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="simObject">The SimObject.</param>
        public static void RemoveSimObject(ModelBase model, ISimObject simObject)
        {
            RemoveItem(model, simObject);
        }

        /// <summary>
        /// Method the find SimObject with <param name="item"/>GetSimObject by PK, or GetChildByName
        /// useful shall we have the max level PK string
        /// move to shared dll to share the code with Trend server
        /// </summary>
        /// <param name="model">Model instance or flowsheet</param>
        /// <param name="item">The <see cref="SimObjectData"/></param>
        /// <returns><see cref="ISimObject"/> </returns>
        public static ISimObject FindSimObject(ModelBase model, SimObjectData item)
        {
            // Like the removal lookup, this tries the id first and falls back to the name.
            return model.GetSimObject(item.ObjectId) ?? model.GetChildByName(item.Name);
        }

        /// <summary>
        /// Helper method to remove the item.
        /// </summary>
        /// <param name="targetModel">The target model.</param>
        /// <param name="simObject">The ISimObject.</param>
        private static void RemoveItem(this ModelBase targetModel, ISimObject simObject)
        {
            AssertUtilities.IsNotNull(simObject);

            // Remove Parameter Connections from Connection Graph for Deleted Connectors
            if (targetModel is Flowsheet flowsheet)
            {
                // Graph edges are removed while the connector still holds its connection
                // dictionary, since that dictionary is what locates the edges.
                RemoveParameterConnectionsOfConnectorsFromGraph(flowsheet, simObject);
            }

            if (simObject is ModelBase model)
            {
                // The model is marked before removal so code running during removal can recognise
                // it as being deleted.
                model.MarkToBeDeleted = true;
                targetModel.RemoveSubModel(model);

                // Invoke the event OnModelDelete for the connected SignalSocketModels
                foreach (var modelEventHandler in ModelHelpers.ModelEventHandlers)
                {
                    // Delete handlers run after the submodel is detached.
                    modelEventHandler.OnModelDelete((IModelInstance)model);
                }
            }
            else
            {
                targetModel.RemoveChild(simObject);
            }
        }

        /// <summary>
        /// Helper method to remove reference or shape if the SimObject is a graphical object or variable reference.
        /// </summary>
        /// <param name="simObject">The SimObject item which requires removal of certain references or shapes.</param>
        /// <returns>true for Removing VariableReference or Shape</returns>
        private static bool RemoveReferenceOrShape(ISimObject simObject)
        {
            // This returns true only when the item has an owner and that owner actually removed a
            // reference by this name. Otherwise the caller removes it as a normal item.
            return simObject.Owner != null && simObject.Owner.RemoveReference(simObject.Name);
        }

        /// <summary>
        /// Update TrendConnector variables misplaced in MODEL dictionaries.
        /// </summary>
        /// <param name="model">Model object</param>
        /// <remarks>
        /// xref: callers: lme-36wyy
        /// </remarks>
        internal static void RemoveTrendConnectorVariables(ModelBase model)
        {
        }

        /// <summary>
        /// Update TrendConnector variables misplaced in MODEL dictionaries.
        /// </summary>
        /// <param name="model">Model object</param>
        /// <param name="simulation">The simulation Object</param>
        /// <param name="connectorName">The trend connector Name</param>
        public static void RemoveTrendConnectorVariables(ModelBase model, ISimulation simulation, string connectorName)
        {
        }

        /// <summary>
        /// Helper method for updating a set of dirty items.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="work">The Unit of Work (UOW) is the call back object, contains DirtyItems to be updated
        /// the model with (dirty items to update).</param>
        public static void UpdateDirtyItems(ModelBase model, UnitOfWorkMsg work)
        {
            WorkInProgress workInProgress = new WorkInProgress();
            // One work-in-progress collects all dirty objects of this unit of work.
            foreach (ItemMsg itemMsg in work.DirtyItems)
            {
                UpdateDirtyItem(model, itemMsg, workInProgress);
            }
        }

        /// <summary>
        /// Update a Dirty Item - finds SimObject with GetSimObject, call UpdateFromUnitOfWorkDirtyItem,
        /// call AddDirtyItems to workInProgress.
        /// </summary>
        /// <param name="model">The model that holds the dirty item.</param>
        /// <param name="itemMsg">The item message describing the dirty item.</param>
        /// <param name="workInProgress">The work in progress that collects the dirty items.</param>
        private static void UpdateDirtyItem(ModelBase model, ItemMsg itemMsg, WorkInProgress workInProgress)
        {
            ////If a model variable's name(ObjectId) and the model name are same,
            ////then it is throw exception, search it by type)
            ////bug 17119 - Unhandled exception was thrown in interactive mode on updating model
            ISimObject simObject;
            // Fortran variable references are found by id and updated through their own owner, not
            // through the model the message was sent to.
            if (itemMsg.ItemType == "VariableReference" && model.Implementation == ModelImplementationType.Fortran)
            {
                simObject = model.GetSimObject(itemMsg.ObjectId);
                if (simObject != null)
                {
                    UpdateVariableReference(simObject.Owner as ModelBase, simObject, itemMsg);
                }
            }
            else
            {
                // Items not found are skipped without error.
                simObject = model.GetSimObject(itemMsg);
                if (simObject != null)
                {
                    UpdateFromUnitOfWorkDirtyItem(model, simObject, itemMsg);

                    // Ideally if the dirty item model variable then only add the list otherwise not.
                    workInProgress.AddDirtyItem(simObject);
                }
            }
        }

        /// <summary>
        /// 1. Update the Dirty item message properties.
        /// Update the Fortran VariableReference(s) or if none exists update its respective VariableRefrence variant.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="simObject">ISimObject to update</param>
        /// <param name="itemMsg">The item message.</param>
        /// <remarks>
        /// Why not VariableReference need recompile, and also issue at LME_loadfile() in IM
        /// </remarks>
        private static void UpdateVariableReference(ModelBase model, ISimObject simObject, ItemMsg itemMsg)
        {
            WorkInProgress workInProgress = new WorkInProgress();
            UpdateFromUnitOfWorkDirtyItem(model, simObject, itemMsg);
            workInProgress.AddDirtyItem(simObject);
        }

        /// <summary>
        /// Update default dirty item message booleans.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="itemMsg">The item message to be updated with dirty item message booleans.</param>
        public static void UpdateDirtyItemMsgBooleans(ModelBase model, ItemMsg itemMsg)
        {
            // Bools is created when missing. The capability flags below are then always
            // overwritten with the model's current values.
            if (itemMsg.Bools == null)
            {
                itemMsg.Bools = new Dictionary<string, bool>();
            }

            itemMsg.Bools[Constants.AllowEquations] = model.AllowEquations;
            itemMsg.Bools[Constants.AllowExternals] = model.AllowExternals;
            itemMsg.Bools[Constants.AllowVariables] = model.AllowVariables;
            itemMsg.Bools[Constants.AllowSubmodels] = model.AllowSubmodels;
            itemMsg.Bools[Constants.AllowPorts] = model.AllowPorts;
            itemMsg.Bools[Constants.AllowLineStyles] = model.AllowLineStyles;
            itemMsg.Bools[Constants.IsValidAsSubmodel] = model.IsValidAsSubmodel;
        }

        /// <summary>
        /// will validate the connector and it will connect and update the graphical data.
        /// </summary>
        /// <param name="model">An model object</param>
        /// <param name="item">Specified Connector Item msg</param>
        public static void UpdateConnector(ModelBase model, ItemMsg item)
        {
            if (model is PortConnector connector)
            {
                ////if one of the end point of connector doesn't exist, remove the connector.
                if (!connector.ValidatePort())
                {
                    connector.Disconnect();
                    return;
                }

                // Canvas line styles are reconciled before connecting, so the connect step sees
                // the final port line data.
                UpdateConnectorParentCanvasGraphicalData(connector);
                connector.Connect(false, false);

                // Note: For copied Connectors, we should not call Compile as the DynamicFunction.TimeUnit
                // later on will need the TimeUnits of the Flowsheet which are not processed/cloned at this stage.
                // Hence, use SimulationExtensionHelper.GetInProgressContext(topModel).IsCopyInProgress to skip processing here.
                if (model.TopObject is Simulation simulation && !simulation.GetInProgressContext().IsCopyOrPasteInProgress)
                {
                    if (!HasOnlyGraphicalUpdate(item))
                    {
                        var work = new WorkInProgress();
                        connector.Compile(work);
                    }
                }
            }
            else
            {
                ModelConnectorMethods.SearchConnectorAndConnect(model);
            }
        }

        /// <summary>
        /// Method to Check if this is only a Graph Update request where Strings contains only GD:a/GD:b info
        /// </summary>
        /// <param name="item"><see cref="ItemMsg"/></param>
        private static bool HasOnlyGraphicalUpdate(ItemMsg item)
        {
            // An update counts as graphical-only only when it carries exactly one string and that
            // key starts with "GD:", in any case.
            if (item is ItemMsg iMsg
                && iMsg.Strings is Dictionary<string, string> sd
                && sd.Count == 1
                && sd.Any(s => s.Key.StartsWith("GD:", StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get or Create ParentCanvas graphical object and update the port line Color/Thickness/Style.
        /// Location of this canvas will be relative to the model,
        /// since many items will use the same field coordinates.
        /// This code was copied from GraphicalObjectExtension.ToICanvasGraphicalObject AND RIA.ConnectorGraphicalObject
        /// </summary>
        /// <param name="model"><see cref="IPortConnector"/> parent</param>
        /// <remarks>
        /// xref: callers: lme-59cuv references in UpdateConnector, UpdateConnectorLocationGeometry
        ///       and lme-41ydy references in the model graphical canvas containers.
        /// </remarks>
        public static void UpdateConnectorParentCanvasGraphicalData(this IPortConnector model)
        {
            var specified = model.FromPortModel != null;
            var owner = model.FromPortModel;
            if (specified && owner != null)
            {
                if (!(owner is IModelBase ownerModel))
                {
                    return;
                }

                var canvas = GetOrCreateParentCanvas(((IModelInstance)model).GraphicalContainer);

                // When canvas and connector agree, the connector's values are written to the
                // canvas. When they differ, the canvas values overwrite the connector's.
                if (!ConnectorGraphicalObjectDiffersFromPortLineStyles(canvas, model))
                {
                    UpdateConnectorGraphicalDataStringKeyValue(model, canvas);
                }
                else
                {
                    model.PortLineColor = canvas.GetSValue("ConnectorColor");
                    model.PortLineStyle = canvas.GetSValue("ConnectorStyle");
                    model.PortLineThickness = canvas.GetSValue("ConnectorThickness");
                }
            }
        }

        /// <summary>
        /// Set Connector position on parent canvas within graphical properties.
        /// Position of the graphical container is relative to the parent canvas position.
        /// This code is copied from GraphicalObjectExtension.ToICanvasGraphicalObject.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="position">The position of the connector.</param>
        public static void UpdateConnectorPosition(this IPortConnector model, GraphicalProperties position)
        {
            // A null position leaves the canvas unchanged.
            if (position == null)
            {
                return;
            }

            var parentCanvas = (GraphicalObject)GetOrCreateParentCanvas(((IModelInstance)model).GraphicalContainer);
            SetConnectorPosition(position, parentCanvas);
        }

        /// <summary>
        /// Method to Set Connector Position
        /// </summary>
        /// <param name="position"><see cref="GraphicalProperties"/></param>
        /// <param name="parentCanvas"><see cref="GraphicalObject"/></param>
        private static void SetConnectorPosition(GraphicalProperties position, GraphicalObject parentCanvas)
        {
            // Each point is offset by the position. For example, a start point at (10, 20) with a
            // position of (5, 5) becomes (15, 25).
            var doubles = new Dictionary<string, double>
            {
                { FlowDataPropertyKeyExtension.StartPointPositionX.ToString(), parentCanvas.StartPoint.X + position.X },
                { FlowDataPropertyKeyExtension.StartPointPositionY.ToString(), parentCanvas.StartPoint.Y + position.Y },
                { FlowDataPropertyKeyExtension.EndPointPositionX.ToString(), parentCanvas.EndPoint.X + position.X },
                { FlowDataPropertyKeyExtension.EndPointPositionY.ToString(), parentCanvas.EndPoint.Y + position.Y }
            };

            // Intermediate points are stored as numbered keys, such as IntermediatePointPositionX0
            // and IntermediatePointPositionY0 for the first point.
            for (var i = 0; i < parentCanvas.IntermediatePoints.Count(); i++)
            {
                doubles.Add(FlowDataPropertyKeyExtension.IntermediatePointPositionX.ToString() + i, parentCanvas.IntermediatePoints.ElementAt(i).X + position.X);
                doubles.Add(FlowDataPropertyKeyExtension.IntermediatePointPositionY.ToString() + i, parentCanvas.IntermediatePoints.ElementAt(i).Y + position.Y);
            }

            SetConnectorPortLengths(doubles, parentCanvas);

            if (doubles.Count != 0)
            {
                parentCanvas.UpdateDoubles(doubles);
            }

            // The owner flowsheet id is applied after the geometry.
            SetOwnerGraphicalFlowsheetId(parentCanvas, position.OwnerFlowsheetId);
        }

        /// <summary>
        /// Sets the Connector Owner FlowsheetId on ParentCanvas
        /// </summary>
        /// <param name="parentCanvas">ParentCanvas</param>
        /// <param name="ownerFlowsheetId">FlowsheetId</param>
        public static void SetOwnerGraphicalFlowsheetId(this ICanvasGraphicalObject parentCanvas, string ownerFlowsheetId)
        {
            // A non-numeric id is ignored. Zero removes the key. Any other value, including a
            // negative one, is stored or overwrites the existing value.
            if (long.TryParse(ownerFlowsheetId, out long result))
            {
                if (!parentCanvas.StringsDictionary.ContainsKey("OwnerFlowsheetId") && result > 0)
                {
                    parentCanvas.SetSValue("OwnerFlowsheetId", ownerFlowsheetId);
                }
                else if (result.Equals(0))
                {
                    parentCanvas.StringsDictionary.Remove("OwnerFlowsheetId");
                }
                else
                {
                    parentCanvas.SetSValue("OwnerFlowsheetId", ownerFlowsheetId);
                }
            }
        }

        /// <summary>
        /// Method to set the Connector PortLengths in the Double Dictionary
        /// </summary>
        /// <param name="doubleDictionary"><see cref="IDictionary{TKey, TValue}"/></param>
        /// <param name="parentCanvas"><see cref="GraphicalObject"/></param>
        private static void SetConnectorPortLengths(IDictionary<string, double> doubleDictionary, GraphicalObject parentCanvas)
        {
            doubleDictionary.ThrowIfNullArgument(nameof(doubleDictionary), string.Empty);
            parentCanvas.ThrowIfNullArgument(nameof(parentCanvas), string.Empty);

            // Port lengths are written only when the canvas has them, so absent lengths never
            // overwrite stored ones.
            if (parentCanvas.SourcePortLength.HasValue)
            {
                doubleDictionary[FlowDataPropertyKeyExtension.SourcePortLength.ToString()] = parentCanvas.SourcePortLength.Value;
            }

            if (parentCanvas.TargetPortLength.HasValue)
            {
                doubleDictionary[FlowDataPropertyKeyExtension.TargetPortLength.ToString()] = parentCanvas.TargetPortLength.Value;
            }
        }

        /// <summary>
        /// Update parent canvas graphical data from a port connector
        /// </summary>
        /// <param name="model">Port connector</param>
        /// <remarks>
        /// xref: callers: lme-40kud references in modelobject update for Connected Pipe model
        ///                and lme-40ku2 references in model local instance (clone or paste) model graphical canvas containers.
        /// Look better if this was in the Flowsheet, but it was pragmatic to keep that file smaller
        /// and focused on the Flowsheet's methods
        /// </remarks>
        public static void UpdateConnectorParentCanvasGraphicalDataFromPort(PortConnector model)
        {
        }

        /// <summary>
        /// Get the parent canvas from the graphical container. This code has copied from GraphicalContainer.
        /// </summary>
        /// <param name="model">An <see cref="IGraphicalContainer"/> which needs the ParentCanvas.</param>
        /// <returns>An instance of <see cref="ICanvasGraphicalObject"/>.</returns>
        /// <remarks>
        /// xref: callers: lme-41ydy references in the connector port positioning, and updating graphical data
        ///       and lme-40kud references in modelobject update for Connected Pipe.
        /// </remarks>
        public static ICanvasGraphicalObject GetOrCreateParentCanvas(this IGraphicalContainer model)
        {
            // The parent canvas is created on first use and reused afterwards under the fixed key.
            if (!model.GraphicalObjectsDictionary.TryGetValue(Constants.ParentCanvas, out ICanvasGraphicalObject canvas))
            {
                canvas = model.AddGraphicalObject(model, Constants.ParentCanvas);
            }

            return canvas;
        }

        /// <summary>
        /// Update graphical colour, thickness, style in the string dictionary for <see cref="ConnectorGraphicalObject"/>
        /// </summary>
        /// <param name="port">The port connector.</param>
        /// <param name="parentCanvas">The parent canvas.</param>
        private static void UpdateConnectorGraphicalDataStringKeyValue(IPortConnector port, ICanvasGraphicalObject parentCanvas)
        {
            UpdateGraphicalDataStringKeyValue(parentCanvas, "ConnectorColor", port.PortLineColor);
            UpdateGraphicalDataStringKeyValue(parentCanvas, "ConnectorThickness", port.PortLineThickness);
            UpdateGraphicalDataStringKeyValue(parentCanvas, "ConnectorStyle", port.PortLineStyle);
        }

        /// <summary>
        /// Flag to indicate that PortLineColor or PortLineThickness or PortLineStyle on the model differs on ConnectorGraphicalObject.
        /// </summary>
        /// <param name="go"><see cref="ICanvasGraphicalObject"/> go</param>
        /// <param name="model"><see cref="IPortConnector"/> model</param>
        /// <returns>True if the given connector has different line styles, </returns>
        [ExcludeFromCodeCoverage]
        private static bool ConnectorGraphicalObjectDiffersFromPortLineStyles(ICanvasGraphicalObject go, IPortConnector model)
        {
            // Missing canvas values compare as empty strings, so a connector with empty styles
            // matches a canvas with none set.
            var color = go.GetSValue("ConnectorColor") ?? string.Empty;
            var style = go.GetSValue("ConnectorStyle") ?? string.Empty;
            var thickness = go.GetSValue("ConnectorThickness") ?? string.Empty;
            return color != model.PortLineColor || style != model.PortLineStyle || thickness != model.PortLineThickness;
        }

        /// <summary>
        /// Update graphical data string dictionary with key and value where the key is search within the canvas.
        /// </summary>
        /// <param name="canvas">The ICanvasGraphicalObject instance</param>
        /// <param name="key">Key to search in canvas dictionary.</param>
        /// <param name="value">Vale to update in canvas dictionary.</param>
        private static void UpdateGraphicalDataStringKeyValue(ICanvasGraphicalObject canvas, string key, string value)
        {
            // Empty values never clear a canvas entry. Each value that is set bumps the canvas
            // revision once.
            if (!string.IsNullOrEmpty(value))
            {
                canvas.SetSValue(key, value);
                canvas.Revision++;
            }
        }

        /// <summary>
        /// Finds the sub model in the parent model with full submodel name specified as an hierarchical PrimaryKey.
        /// </summary>
        /// <param name="model">The parent model or the model container</param>
        /// <param name="key">A <see cref="RelativeKey"/> instance</param>
        /// <returns>Returns the submodel, search based on the key; else returns null</returns>
        public static ModelBase GetPortFromFlowsheetName(ISimObject model, RelativeKey key)
        {
            if (model != null && key != null)
            {
                // The lookup uses the key's name part against submodel names. A match that is not
                // a ModelBase returns null.
                if (model.PrimaryKeyDictionary.TryGetValueFromSubmodelName(key.NameKey, out ISimObject subModel))
                {
                    return subModel as ModelBase;
                }
            }

            return null;
        }

        /// <summary>
        /// RenameModelInstance, using FindSimObjectByIdOrName, call RenameModelInstanceBase,
        /// WriteLine info, Context.LastGlobalRevision changed to model.Revision++,
        /// Repository.AddCommitPrimaryKey, FlowsheetUpdateManager.AddFlowsheetToCompileList,
        /// TrendsUpdateManager.RenameTimeSeries.
        /// </summary>
        /// <param name="flowsheet">The flowsheet that owns the model instance.</param>
        /// <param name="model">The model instance to rename.</param>
        /// <param name="currentName">The current name of the model instance.</param>
        /// <param name="newName">The new name of the model instance.</param>
        /// <returns>A <see cref="ISimObject"/> object if found, otherwise null</returns>
        [ExcludeFromCodeCoverage]
        public static ISimObject RenameModelInstance(ModelBase flowsheet, ISimObject model, string currentName, string newName)
        {
            var itemType = ItemTypes.Model;

            if (ModelValidateMethods.ValidateNewNameRename(flowsheet, newName, currentName, itemType))
            {
                // Unlike a dirty-item rename, this passes false as the last RenameChild argument.
                model = flowsheet.RenameChild(currentName, newName, false);

                if (model is ModelBase modelLocal)
                {
                    // The revision is bumped before dependants update, so listeners see the
                    // renamed model's new revision.
                    modelLocal.Revision++;

                    ModelBase.RenameVariableReferences(flowsheet, currentName, newName, IsStream(modelLocal));

                    ModelBase.UpdateScenariosOnModelRename(flowsheet, currentName, newName);

                    ISimulation simulation = (ISimulation)flowsheet.TopObject;

                    // BUG 75304, update opt sets if the model is renamed.
                    ((ISimulationInternal)simulation).OptimizationSetManager.UpdateOptimizationSetsOnModelRename(currentName, newName);

                    // 34480 - deal with case studies when a model's path changes.
                    // If any case study contains the original variable path, replace it with the new variable path.
                    ((ISimulationInternal)simulation).CaseStudyManager.UpdateCaseStudiesOnModelRename(currentName, newName);

                    // Update External Data
                    ((ISimulationInternal)simulation).ExternalDataManager.UpdateOnModelRename(currentName, newName);

                    // SR 256700: Update Model structures on renaming of Extension submodel
                    // OK to call regardless of whether the modelLocal is an extension or not.
                    foreach (var modelEventHandler in ModelHelpers.ModelEventHandlers)
                    {
                        modelEventHandler.OnModelRenamed((IModelInstance)model, currentName, (ISimulationInternal)simulation);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// Delete the model instance, using FindSimObjectByIdOrName, RemoveReferences, RemoveItem,
        /// RemoveChild, Repository.DeleteRepositoryItem, RemoveReferencesToDeletedSubmodel,
        /// RevisionMergeList.DeletePath(), flowsheetUpdateManager.AddRevTable(),
        /// flowsheetUpdateManager.DeleteFlowsheet().
        /// </summary>
        /// <param name="flowsheet">The flowsheet that owns the model instance.</param>
        /// <param name="model">The model instance to delete.</param>
        public static void DeleteModelInstance(ModelBase flowsheet, ISimObject model)
        {
            RemoveItem(flowsheet, model);
        }
    }
}
