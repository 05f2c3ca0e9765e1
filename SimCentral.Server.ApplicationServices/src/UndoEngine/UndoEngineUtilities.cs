using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Contract.ISimSessionService;
using static Ixvoto.Utilities.Utilities.Extensions;
using NewCode;
using System.Globalization;
using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Resources;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Static extension and helper methods used by the undo/redo engine to resolve model members,
    /// copy message headers and build tooltip text for recorded changes.
    /// </summary>
    public static class UndoEngineUtilities
    {
        /// <summary>
        /// The get parameter object.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static IParameterInstance GetParameterObject(this ModelBase model, string name)
        {
            IParameterInstance parameter;
            // Returns null rather than throwing when the model has no parameter of that name, so
            // callers must check the result.
            return !model.TryGetParameter(name, out parameter) ? null : parameter;
        }

        /// <summary>
        /// The get variable object.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static IVariableInstance GetVariableObject(this ModelBase model, string name)
        {
            IVariableInstance variable;
            // Returns null when the model has no variable of that name; callers must handle the
            // missing case.
            return !model.TryGetVariable(name, out variable) ? null : variable;
        }


        /// <summary>
        /// The get graphical object.
        /// </summary>
        /// <param name="simObject">The SimObject.</param>
        /// <param name="name">The name.</param>
        /// <param name="objectId">The object id.</param>
        /// <returns>
        /// The <see cref="VariableReference"/>.
        /// </returns>
        public static VariableReference GetGraphicalObject(this ISimObject simObject, string name, long objectId)
        {
            // The graphical object is looked up on the owner of the child with the given handle,
            // not on the passed object itself; a null owner or a non-model owner yields null.
            ModelBase simulationModel = GetParentModel(simObject, objectId);
             // The cast yields null when the graphical object exists but is not a
             // VariableReference.
             return simulationModel?.GetGraphicalObject(name) as VariableReference;
        }

        /// <summary>
        /// Creates a new item message from the given one with the object revision incremented.
        /// </summary>
        /// <param name="oldDirtyItemMsg">The old dirty item msg.</param>
        /// <returns>
        /// The <see cref="ItemMsg"/>.
        /// </returns>
        public static ItemMsg CreateItemMessage(ItemMsg oldDirtyItemMsg)
        {
            // Only the identifying fields are copied and the revision is bumped by one, for
            // example revision 7 becomes 8; any Strings, Doubles or other payload of the old
            // message is not carried over.
            return new ItemMsg { Name = oldDirtyItemMsg.Name, ItemType = oldDirtyItemMsg.ItemType, ObjectRevision = oldDirtyItemMsg.ObjectRevision+1, ObjectId = oldDirtyItemMsg.ObjectId, MessageVersion = oldDirtyItemMsg.MessageVersion };
        }

        /// <summary>
        /// Creates a unit of work message holding only the header of the given one.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <returns>
        /// The <see cref="UnitOfWorkMsg"/>.
        /// </returns>
        public static UnitOfWorkMsg CreateUowMsgHeader(UnitOfWorkMsg unitOfWork)
        {
            // Copies header fields only; the item arrays stay null, so the HasXxxItems checks
            // report false until items are assigned.
            return new UnitOfWorkMsg
            {
                ItemType = unitOfWork.ItemType,
                MessageId = unitOfWork.MessageId,
                NameKey = unitOfWork.NameKey,
                Namespace = unitOfWork.Namespace,
                ObjectId = unitOfWork.ObjectId,
                OwnersId = unitOfWork.OwnersId,
                TopObjectId = unitOfWork.TopObjectId,
                UserName = unitOfWork.UserName
            };
        }

        /// <summary>
        /// The get parent model.
        /// </summary>
        /// <param name="parentSimObject">The parent sim object.</param>
        /// <param name="objectId">The object id.</param>
        /// <returns>
        /// The <see cref="ModelBase"/>.
        /// </returns>
        private static ModelBase GetParentModel(ISimObject parentSimObject, long objectId)
        {
            // Stays null when the handle is unknown or when the child's owner is not a ModelBase.
            ModelBase simulationModel = null;
            var simObject = GetChildByHandle(parentSimObject, objectId);
            if (simObject?.Owner != null)
                simulationModel = simObject.Owner as ModelBase;

            return simulationModel;
        }

        /// <summary>
        /// The get child by handle.
        /// </summary>
        /// <param name="parentSimObject">The parent sim object.</param>
        /// <param name="objectId">The object id.</param>
        /// <returns>
        /// The <see cref="ISimObject"/>.
        /// </returns>
        private static ISimObject GetChildByHandle(ISimObject parentSimObject, long objectId)
        {
            // Note that we are counting on given parent model within the tab control
            // is same as sim or model that contains children since simulator only 
            // has 1 PrimaryHashKeyWithRelativePath for children.
            var simulationModel = parentSimObject as ModelBase;
            // The parent must be a ModelBase; any other ISimObject trips the assertion before the
            // handle lookup.
            AssertUtilities.IsNotNull(simulationModel);

            ISimObject simulationObject;
            // An unknown handle gives null rather than an exception.
            return !simulationModel.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out simulationObject) ? null : simulationObject;
        }

        /// <summary>
        /// The get child variable reference by name.
        /// </summary>
        /// <param name="parentSimObject">The parent sim object.</param>
        /// <param name="name">The name.</param>
        /// <returns>
        /// The <see cref="ISimObject"/>.
        /// </returns>
        public static ISimObject GetChildVariableReferenceByName(ISimObject parentSimObject, string name)
        {
            // Only a Flowsheet parent is searched; any other object type returns null without a
            // lookup.
            var simulation = parentSimObject as NewCode.Flowsheet;

            // Note that we are counting on given parent model within the tab control
            // is same as sim or model that contains children since simulator only 
            // has 1 PrimaryHashKeyWithRelativePath for children.
            return simulation?.Simulation.PrimaryKeyDictionary.GetSimObjectByNameFromValues(name, SimObject.ItemTypes.VariableReference);
        }
        
        /// <summary>
        /// The has removed items.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool HasRemovedItems(this UnitOfWorkMsg work)
        {
            // A null array and an empty array both count as having no removed items.
            return work.RemovedItems != null && work.RemovedItems.Length > 0;
        }

        /// <summary>
        /// The has only removed items.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool HasOnlyRemovedItems(this UnitOfWorkMsg work)
        {
            // Requires the other three arrays to be null, not just empty; an empty NewItems array
            // makes this return false.
            return HasRemovedItems(work) && work.NewItems == null && work.DirtyItems == null && work.CleanItems == null;
        }

        /// <summary>
        /// The has new items.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool HasNewItems(this UnitOfWorkMsg work)
        {
            // A null or empty NewItems array both return false.
            return work.NewItems != null && work.NewItems.Length > 0;
        }

        /// <summary>
        /// The has dirty items.
        /// </summary>
        /// <param name="work">The work.</param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public static bool HasDirtyItems(this UnitOfWorkMsg work)
        {
            // A null or empty DirtyItems array both return false.
            return work.DirtyItems != null && work.DirtyItems.Length > 0;
        }
        
        /// <summary>
        /// Returns the default tooltip "verb type name" and may also set overrideTooltip to a
        /// longer form that carries ports, model type or formula. overrideTooltip is reset first,
        /// so it stays empty unless one of those cases applies. An empty return means no text could
        /// be built.
        /// </summary>
        public static string BuildCommandTooltip(string tooltip, ItemMsg itemMsg, ISimObject parentSimObject, ref string overrideTooltip)
        {
            // Cleared on every call so a value from an earlier command cannot leak into this one.
            overrideTooltip = string.Empty;
            var tooltipObjectType = string.Empty;
            var tooltipName = string.Empty;

            switch (itemMsg.ItemType)
            {
                case "TrendReference":
                    tooltipObjectType = StringResources.TooltipTrendReference;
                    var trendReference = parentSimObject.GetChildByHandle(itemMsg.ObjectId);
                    // The tooltip shows the owner's name, not the reference's own name. This
                    // throws when the handle is unknown, because the lookup result is used without
                    // a null check.
                    tooltipName = trendReference.Owner.Name;
                    break;
                case "ProfileReference":
                    tooltipObjectType = StringResources.TooltipProfileReference;
                    var profileReference = parentSimObject.GetChildByHandle(itemMsg.ObjectId);
                    tooltipName = profileReference.Owner.Name;
                    break;
                case "GraphicalObject":
                    // In the case of EquationsLIB, the name of the GO that has an icon shown in the Explorer pane, is now named differently than the name of the corresponding model.
                    // The name of the GO is set to dynamic name e.g. dynamic_#_#; therefore, need to print the qualified name of the model to give the user a meaningful description of the model's name.
                    // This is different than the case for say a Seperator model, where the name of the GO is kept in-sync with the name of the corresponding model so that the
                    // undo/redo of a model name change will change the displayed GO name too.
                    string modifiedGoName;
                    // When no OwnerObjectName is present, tooltipObjectType stays empty and the
                    // method returns an empty tooltip for this graphical object.
                    if (itemMsg.Strings.TryGetValue("OwnerObjectName", out modifiedGoName))
                    {
                        tooltipObjectType = StringResources.TooltipModelReference;
                        tooltipName = modifiedGoName;
                    }
                    break;
                default:
                    ISimObject simObject;
                    // A handle lookup through the owning simulation is tried first, but only for
                    // positive ids with a flowsheet parent; otherwise, or when that lookup misses,
                    // the child is found by name. If both miss, the tooltip comes back empty.
                    if ((itemMsg.ObjectId > 0
                         && parentSimObject is IFlowsheet flowsheet
                         && ((NewCode.Simulation)((ISimObject)flowsheet).Owner).TryGetValueFromHandle(itemMsg.ObjectId, out simObject))
                        || parentSimObject.TryGetChildByName(itemMsg.Name, out simObject))
                    {
                        var modelImplementationType = GetModelImplementationType(simObject);
                        var connectionModel = simObject as IConnectionModel;
                        // A connection that wraps a referenced model is labelled with that model's
                        // name; everything else uses its flattened name.
                        var displayName = connectionModel?.ReferencedModelInstance != null
                            ? ((ISimObject)connectionModel.ReferencedModelInstance).Name
                            : simObject.FlattenName();
                        // Variable references take their name from the message's "Name" string,
                        // which must be present or the indexer throws.
                        tooltipName = modelImplementationType == SimObject.ItemTypes.VariableReference ? itemMsg.Strings["Name"] : displayName;
                        tooltipObjectType = GetMappingItemTypeText(modelImplementationType);

                        // Connection add command will have extra arguments in tooltip
                        if (modelImplementationType == SimObject.ItemTypes.Connection && itemMsg.Strings != null)
                        {
                            itemMsg.Strings.TryGetValue("ToPort", out var toPort);
                            itemMsg.Strings.TryGetValue("FromPort", out var fromPort);

                            // The override is built only when at least one port is given; a
                            // missing port prints as an empty slot between the spaces.
                            if (fromPort != null || toPort != null)
                            {
                                var hasReferencedModel = connectionModel?.ReferencedModelInstance != null;
                                // With a referenced model, "UsingModelTypeName" is appended and
                                // must exist in Strings. For example, "add connection C1 S1.Out
                                // S2.In Valve".
                                overrideTooltip = string.IsNullOrEmpty(tooltipObjectType)
                                  ? string.Empty
                                  : hasReferencedModel
                                      ? string.Format(
                                          CultureInfo.InvariantCulture,
                                          "{0} {1} {2} {3} {4} {5}",
                                          tooltip,
                                          tooltipObjectType.ToLowerInvariant(),
                                          tooltipName,
                                          fromPort,
                                          toPort,
                                          itemMsg.Strings["UsingModelTypeName"])
                                      : string.Format(
                                          CultureInfo.InvariantCulture,
                                          "{0} {1} {2} {3} {4}",
                                          tooltip,
                                          tooltipObjectType.ToLowerInvariant(),
                                          tooltipName,
                                          fromPort,
                                          toPort);
                            }
                        }
                        // For plain models the override adds the message's model type after the
                        // name.
                        if (modelImplementationType == SimObject.ItemTypes.Model)
                        {
                            overrideTooltip = string.IsNullOrEmpty(tooltipObjectType) ? string.Empty : string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", tooltip, tooltipObjectType.ToLowerInvariant(), tooltipName, itemMsg.ModelType);
                        }
                        // For variable instances, the formula is appended only when the message
                        // carries a "Formula" entry.
                        if (modelImplementationType == SimObject.ItemTypes.VariableInstance && itemMsg.Strings != null &&
                            itemMsg.Strings.ContainsKey("Formula"))
                        {
                            overrideTooltip = string.IsNullOrEmpty(tooltipObjectType)
                                ? string.Empty
                                : string.Format(
                                    CultureInfo.InvariantCulture,
                                    "{0} {1} {2} {3}",
                                    tooltip,
                                    tooltipObjectType.ToLowerInvariant(),
                                    tooltipName,
                                    itemMsg.Strings["Formula"]);
                        }
                    }
                    break;
            }
            // The default text lower-cases the type, for example "delete trend reference T1".
            return string.IsNullOrEmpty(tooltipObjectType) ? string.Empty : $"{tooltip} {tooltipObjectType.ToLowerInvariant()} {tooltipName}";
        }

        /// <summary>
        /// Returns the type of a model - extracted from the given message if available (such as Model, Port business or math model like Separator),
        /// otherwise defaults to the message's ItemType which is simpler but does not capture the desired discrimination beyond simple types, such as ItemType="Model" 
        /// </summary>
        public static string GetModelImplementationType(ItemMsg itemMsg)
        {
            // Only "Model" and "GraphicalObject" are kept as defaults; every other ItemType
            // becomes empty unless an "Implementation" string supplies a value.
            var modelImplementationType = itemMsg.ItemType.Equals("Model", StringComparison.Ordinal) || itemMsg.ItemType.Equals("GraphicalObject", StringComparison.Ordinal)
                                    ? itemMsg.ItemType
                                    : string.Empty;

            // If string key is present, overwrite
            if (itemMsg.Strings != null && itemMsg.Strings.TryGetValue("Implementation", out var impType))
            {
                // An explicit implementation type always wins over the ItemType default.
                modelImplementationType = impType;
            }

            return modelImplementationType;
        }

        public static string GetMultipleSimObjectsDeletionTooltip(UnitOfWorkMsg unitOfWorkMsg)
        {
            var tooltip = string.Empty;
            // Returns empty for zero or one removed item, because single deletions use the
            // per-item tooltip. RemovedItems must not be null.
            if (unitOfWorkMsg.RemovedItems.Length > 1)
            {
                var types = unitOfWorkMsg.RemovedItems.Select(t => t.ItemType).Distinct().ToArray();
                // Mixed item types get the generic text; a single shared type gets a type-specific
                // one.
                tooltip = types.Length > 1
                              ? StringResources.TooltipDeleteMultipleSimObjects
                              : GetMultipleSimObjectsDeletionTooltip(unitOfWorkMsg.RemovedItems, types.First());
            }

            return tooltip;
        }

        /// <summary>
        /// Get the multiple sim objects deletion tooltip.
        /// </summary>
        /// <param name="removedItems">The removed sim objects.</param> 
        /// <param name="firstItemType">Type of the first removed sim object</param>
        /// <returns>The deletion tooltip string.</returns>
        private static string GetMultipleSimObjectsDeletionTooltip(IEnumerable<ItemMsg> removedItems,string firstItemType)
        {
            var tooltip = string.Empty;
            // A type name that does not parse as an ItemTypes value yields an empty tooltip.
            if (Enum.TryParse(firstItemType, out SimObject.ItemTypes itemType))
            {
                if (itemType != SimObject.ItemTypes.Model)
                {
                    var mappingItemTypeText = GetMappingItemTypeText(itemType);
                    return string.Format(CultureInfo.InvariantCulture, StringResources.TooltipDeleteMultipleSimulatSimObjects, mappingItemTypeText.ToLowerInvariant());
                }

                // Models are split further by implementation type, so connections stored as models
                // can be named as connections.
                return GetMultipleModelsDeletionTooltip(GetImpelementationTypesFromWorkItems(removedItems));

            }

            return tooltip;
        }

        /// <summary>
        /// Get the multiple models deletion tooltip.
        /// </summary>
        /// <param name="implementationTypes">The list of removed models.</param>
        /// <returns>The deletion tooltip string.</returns>
        private static string GetMultipleModelsDeletionTooltip(IList<string> implementationTypes)
        {
            // This needs at least one entry, because First throws on an empty list. An empty
            // implementation type counts as a connection here, since anything other than "Model"
            // does.
            if (implementationTypes.Distinct().Count() <= 1)
            {
                return implementationTypes.First().Equals("Model", StringComparison.Ordinal)
                    ? "delete multiple models"
                    : "delete multiple connections";
            }
            
            return StringResources.TooltipDeleteMultipleSimObjects;
        }

        /// <summary>
        /// Returns the type of a model - extracted from the given simObject if available (such as Model, Port business or math model like Separator),
        /// otherwise defaults to the simObject's ItemType which is simpler but does not capture the desired discrimination beyond simple types, such as ItemType="Model" 
        /// </summary>
        /// <param name="simObject">The Sim object.</param>        
        public static SimObject.ItemTypes GetModelImplementationType(ISimObject simObject)
        {
            // Returns the object's own type, except that a model whose implementation is MASS is
            // reported as a Connection.
            var itemType = simObject.ItemType;

            if (itemType == SimObject.ItemTypes.Model)
            {
                var model = simObject as IModelBase;
                // Every object typed as Model is expected to implement IModelBase.
                AssertUtilities.IsNotNull(model);

                itemType = model.Implementation.Equals(ModelImplementationType.MASS) ? SimObject.ItemTypes.Connection : simObject.ItemType;
            }

            return itemType;
        }

        /// <summary>
        /// The get mapping item type text.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetMappingItemTypeText(SimObject.ItemTypes itemType)
        {
            string mappedTooltip;
            switch (itemType)
            {
                case SimObject.ItemTypes.TrendReference:
                    mappedTooltip = "trend reference";
                    break;
                case SimObject.ItemTypes.Connector:
                    mappedTooltip = "connection";
                    break;
                case SimObject.ItemTypes.VariableReference:
                    mappedTooltip = "variable reference";
                    break;
            default:
                    // Unmapped types use the enum member name unchanged, for example "Model";
                    // callers lower-case it.
                    mappedTooltip = SimObject.ItemTypeName(itemType);
                    break;
            }

            return mappedTooltip;
        }

        /// <summary>
        /// The track connector.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="key">The key.</param>
        public static void TrackConnector(IPortConnector connector, string key)
        {
            // This builds a new unit of work and appends the port path to its dirty item. The
            // message is only handed to UpdateUoWGroups inside the prepare call, so the port
            // string is added after that call. Any key other than FromPort or ToPort adds nothing.
            var undoUnitOfWork = PrepareUnitOfWorkForConnectorPortUpdate(connector);
            var undoDirtyItemMsg = undoUnitOfWork.DirtyItems.Last();
            if (key == "FromPort")
            {
                // Dictionary.Add throws if the key is already present; the dictionary is freshly
                // created by the prepare call.
                undoDirtyItemMsg.Strings.Add(key, connector.FromPort.RelativePath);
            }
            else if (key == "ToPort")
            {
                undoDirtyItemMsg.Strings.Add(key, connector.ToPort.RelativePath);
            }
        }

        /// <summary>
        /// The prepare unit of work for connector port update.
        /// </summary>
        /// <param name="connector">
        /// The connector.
        /// </param>
        /// <returns>
        /// The <see cref="UnitOfWorkMsg"/>.
        /// </returns>
        public static UnitOfWorkMsg PrepareUnitOfWorkForConnectorPortUpdate(IPortConnector connector)
        {
            // The connector's owner's owner is taken as the simulation: its name and id form the
            // top-level key, and OwnersId lists simulation then owner.
            var undoMsg = new UnitOfWorkMsg
            {
                Namespace = NamespaceKey.NamespacePrefix.Sim,
                NameKey = connector.Owner.Owner.Name,
                ItemType = connector.ItemTypeString,
                TopObjectId = connector.Owner.Owner.ObjectId,
                ObjectId = connector.ObjectId,
                OwnersId = new []{ connector.Owner.Owner.ObjectId, connector.Owner.ObjectId}
            };
            var undoDirtyItemMsg = SimCentral.Server.SimulationBuilding.Engineering.Visitors.GenerateItemMsgVisitor.CreateEmptyItemMsg(connector);
            // Strings is replaced with an empty dictionary so that TrackConnector can add port
            // paths.
            undoDirtyItemMsg.Strings = new Dictionary<string, string>();
            undoMsg.DirtyItems = new[] { undoDirtyItemMsg };
            
            // The cast requires the connector's grand-owner to implement ISimulationInternal.
            // Without an undo service, the message is built but not registered into groups.
            var simInternal = (ISimulationInternal)connector.Owner.Owner;
            if (simInternal.UndoRedoService != null)
            {
                (simInternal.UndoRedoService as SimulationUndoRedo).UndoRedoService.Command?.UpdateUoWGroups(undoMsg);
            }

            return undoMsg;
        }

        /// <summary>
        /// This builds a header for a connector's graphical position change. Here OwnersId lists
        /// owner then simulation, the reverse of the port-update message, and the dirty item is the
        /// connector's "ParentCanvas" graphical object rather than the connector itself.
        /// </summary>
        public static UnitOfWorkMsg PrepareUnitOfWorkForConnectorPortPositionUpdate(IModelBase connector)
        {
            AssertUtilities.IsNotNull(connector);
            var undoMsg = new UnitOfWorkMsg
            {
                Namespace = NamespaceKey.NamespacePrefix.Sim,
                NameKey = $"{connector.Owner.Owner.Name}.{connector.Owner.Name}.{connector.Name}",
                ItemType = SimObject.ItemTypeName(connector.ItemType),
                TopObjectId = connector.Owner.Owner.ObjectId,
                ObjectId = connector.ObjectId,
                OwnersId = new[] { connector.Owner.ObjectId, connector.Owner.Owner.ObjectId }
            };
            // Throws if the connector is not an IGraphicalContainer; a missing ParentCanvas passes
            // null to CreateEmptyItemMsg.
            var undoDirtyItemMsg = GenerateItemMsgVisitor.CreateEmptyItemMsg((ISimObject)((IGraphicalContainer)connector).GetGraphicalObject("ParentCanvas"));
            // Starts with an empty Doubles map that callers fill with position values.
            undoDirtyItemMsg.Doubles = new Dictionary<string, double>();

            undoMsg.DirtyItems = new[] { undoDirtyItemMsg };

            return undoMsg;
        }

        /// <summary>
        /// Generates the multiple objects (Model,Connection) for position change tooltip message
        /// </summary>
        /// <param name="unitOfWorkMsg">Unit of work message</param>
        /// <returns>Tooltip description</returns>
        internal static string GetMultiSimObjectsPositionChangeTooltip(UnitOfWorkMsg unitOfWorkMsg)
        {
            // Returns empty for zero or one dirty item. Take(2) stops after two distinct types,
            // which is enough to tell mixed from uniform.
            if (unitOfWorkMsg.DirtyItems.Length > 1)
            {
                var types = unitOfWorkMsg.DirtyItems.Select(t => t.ItemType).Distinct().Take(2).ToArray();
                if (types.Length > 1)
                {
                    return StringResources.TooltipPositionChangeMultipleSimObjects;
                }

                // Enum.Parse throws when the single type name is not an ItemTypes member, unlike
                // the TryParse used for deletions.
                var itemType = (SimObject.ItemTypes)Enum.Parse(typeof(SimObject.ItemTypes), types[0]);

                return GetMultipleSimObjectsPositionTooltip(unitOfWorkMsg.DirtyItems, itemType);
            }
            return string.Empty;
        }

        /// <summary>
        /// Generates the tooltip for the multiple objects
        /// </summary>
        /// <param name="dirtyItems">dirty items</param>
        /// <param name="itemTypes">Item Type</param>
        /// <returns>Tooltip description</returns>
        private static string GetMultipleSimObjectsPositionTooltip(IEnumerable<ItemMsg> dirtyItems, SimObject.ItemTypes itemTypes)
        {
            if (itemTypes == SimObject.ItemTypes.Model)
            {
                return GetMultiModelPositionChangeTooltip(GetImpelementationTypesFromWorkItems(dirtyItems));
            }
            else
            {
                var mappingItemTypeText = GetMappingItemTypeText(itemTypes);
                return string.Format(
                    CultureInfo.InvariantCulture, 
                    StringResources.TooltipPositionChangeMultipleSimulationSimObjects,
                    mappingItemTypeText.ToLowerInvariant());
            }
        }

        /// <summary>
        /// Generates the undo tooltip for updating port's location with respect to an owner (port or boundary)
        /// </summary>
        /// <param name="unitOfWorkMsg">Unit of work message</param>
        /// <returns>The tooltip message</returns>
        internal static string GetMultiConnectorsGraphicalUpdateTooltip(UnitOfWorkMsg unitOfWorkMsg)
        {
            if (unitOfWorkMsg.DirtyItems.Length > 1)
            {
                // Only the first dirty item's keys decide the wording for the whole batch.
                return unitOfWorkMsg.DirtyItems.First().Strings.HasKeyWithName("GD:ParentCanvas:DirectionArrow") 
                                    ? StringResources.TooltipDirectionArrowForMultipleConnectors
                                    : StringResources.TooltipRoutingChangeMultipleConnectors;
            }

            // For single object undo,tool tip is already shown.
            return string.Empty;
        }

        /// <summary>
        /// Generates the multiple models for position change tooltip message
        /// </summary>
        /// <param name="implementationTypes">implementation types</param>
        /// <returns>Tooltip description</returns>
        private static string GetMultiModelPositionChangeTooltip(IList<string> implementationTypes)
        {
            // An empty list makes First throw; any non-"Model" implementation, including an empty
            // one, is worded as connectors.
            if (implementationTypes.Distinct().Count() <= 1)
            {
                return implementationTypes.First().Equals("Model", StringComparison.Ordinal)
                    ? StringResources.TooltipPositionChangeForMultipleModels
                    : StringResources.TooltipPositionChangeForMultipleConnectors;
            }

            return StringResources.TooltipPositionChangeMultipleSimObjects;
        }

        /// <summary>
        /// Generates the multiple objects paste message (Model,Connection,Data Managers) tooltip
        /// </summary>
        /// <returns>The paste tooltip message</returns>
        internal static string GetSimObjectsCopyPasteTooltip()
        {
            return "paste multiple simulation objects";
        }

        /// <summary>
        /// Returns the list of implementation types from the list of work items.
        /// </summary>
        /// <param name="dirtyItems">List of work items.</param>
        /// <returns>List of implementation Types.</returns>
        private static List<string> GetImpelementationTypesFromWorkItems(IEnumerable<ItemMsg> dirtyItems)
        {
           var implementationTypes = new List<string>();
            // Stops collecting as soon as two distinct types are seen, because callers only need
            // to know whether the types are uniform. The list can therefore be shorter than the
            // input.
            foreach (var t in dirtyItems)
            {
                implementationTypes.Add(GetModelImplementationType(t));

                if (implementationTypes.Distinct().Count() > 1)
                {
                    break;
                }
            }

            return implementationTypes;
        }

        /// <summary>
        /// Generates the work header.
        /// </summary>
        /// <param name="workItem">The work item.</param>
        /// <returns></returns>
        public static UnitOfWorkMsg GenerateWorkHeader(UnitOfWorkMsg workItem)
        {
            // Builds the same header-only copy as CreateUowMsgHeader, with no item arrays.
            return new UnitOfWorkMsg
            {
                ItemType = workItem.ItemType,
                MessageId = workItem.MessageId,
                NameKey = workItem.NameKey,
                Namespace = workItem.Namespace,
                ObjectId = workItem.ObjectId,
                OwnersId = workItem.OwnersId,
                TopObjectId = workItem.TopObjectId,
                UserName = workItem.UserName,

            };
        }

        /// <summary>
        /// Returns the dictionary name for graphical object.
        /// </summary>
        public static Dictionary<string, double> GetGraphicalDoubles(ISimObject simObject, string graphicalObjectName = "ParentCanvas")
        {
            var canvas = simObject as ICanvasGraphicalObject;
            // A canvas object holds its doubles directly, so the container lookup is skipped.
            if (canvas != null)
            {
                return canvas.DoublesDictionary;
            }

            // This throws for types not listed in GetGraphicalContainer that do not implement
            // IModelInstance.
            IGraphicalContainer gc = GetGraphicalContainer(simObject);

            // Returns null when the container has no graphical object of that name.
            return !gc.GraphicalObjectsDictionary.ContainsKey(graphicalObjectName) ? null : gc.GraphicalObjectsDictionary[graphicalObjectName].DoublesDictionary;
        }

        /// <summary>
        /// The get graphical container.
        /// </summary>
        /// <param name="simObject">The SimObject.</param>
        /// <returns>
        /// The <see cref="IGraphicalContainer"/>.
        /// </returns>
        public static IGraphicalContainer GetGraphicalContainer(ISimObject simObject)
        {
            switch (simObject.ItemType)
            {
                case SimObject.ItemTypes.Model:
                case SimObject.ItemTypes.TrendReference:
                case SimObject.ItemTypes.Library:
                    // These types are their own graphical containers; all others reach theirs
                    // through IModelInstance.
                    return (IGraphicalContainer)simObject;
                default:
                    return ((IModelInstance)simObject).GraphicalContainer;
            }
        }

        /// <summary>
        /// The get name strings.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetGraphicalObjectName(IEnumerable<string> keys)
        {
            // Keys look like "prefix:Name:..."; the first key with a second segment decides. For
            // example, "GD:ParentCanvas:X" gives "ParentCanvas".
            if (keys != null)
            {
                foreach (var graphicaldictionaryKey in keys)
                {
                    // Split the path seperator
                    var dictionaryKeys = graphicaldictionaryKey.Split(new[] { ':' });

                    // There should be two strings in the split array.
                    if (dictionaryKeys.Length > 1)
                    {
                        // Return the name
                        return dictionaryKeys[1];
                    }
                }
            }

            // This is the fallback for null input, an empty list, or keys without a colon.
            return "ParentCanvas";
        }

        /// <summary>
        /// The get name strings.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static List<string> GetGraphicalObjectNames(IEnumerable<string> keys)
        {
            List<string> graphicalObjectNames = new List<string>();
            if (keys != null)
            {
                foreach (var graphicaldictionaryKey in keys)
                {
                    // Split the path seperator
                    var dictionaryKeys = graphicaldictionaryKey.Split(new[] { ':' });

                    // There should be two strings in the split array.
                    if (dictionaryKeys.Length > 1)
                    {
                        // Get the unique key
                        var uniqueKey = dictionaryKeys[1];

                        // Check for its existence in the passed collection 
                        if(!graphicalObjectNames.Exists(b => b.Equals(uniqueKey, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Add it is not found
                            graphicalObjectNames.Add(uniqueKey);
                        }
                    }
                }
            }

            return graphicalObjectNames;
        }

        /// <summary>
        /// The get port names.
        /// </summary>
        /// <param name="model">Connector model</param>
        /// <returns>
        /// The strings to store port names <see cref="Dictionary{TKey,TValue}"/>.
        /// </returns>
        [CLSCompliant(false)]
        public static Dictionary<string, string> GetConnectorPorts(PortConnector model)
        {
            var target = new Dictionary<string, string>();
            // A null connector, or a missing port, simply leaves the matching entry out.
            if (model != null)
            {
                if (model.ToPort != null)
                {
                    target["ToPort"] = model.ToPort.RelativePath;
                }

                if (model.FromPort != null)
                {
                    target["FromPort"] = model.FromPort.RelativePath;
                }
            }

            return target;
        }

        /// <summary>
        /// Whether the message values hold the key, or an element of it ("Value[2]"); no values hold none.
        /// </summary>
        public static bool HasArrayElementKey<T>(this Dictionary<string, T> values, string key)
        {
            return values != null && values.Keys.Any(k => k == key || k.StartsWith(key + "[", StringComparison.Ordinal));
        }

        /// <summary>
        /// Whether the message values hold the key; no values hold none.
        /// </summary>
        public static bool HasKeyWithName<T>(this Dictionary<string, T> values, string key)
        {
            return values != null && values.ContainsKey(key);
        }
    }
}
