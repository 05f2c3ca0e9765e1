/*
 * Decodes the new and dirty items of the current unit of work, held in the shared work field, into
 * simulation-data messages, and applies graphical layout changes to a simulation's main flowsheet.
 * For each item type, a provider registered in UowProviders is tried first. Only when no provider
 * matches does a fixed switch on the item type pick a parser, which fills an out result and
 * returns the MessageType. Before any per-item dispatch, dirty items are checked against the
 * work's own item type and against two whole-work change tests. ChangeGraphicalAttributes later
 * takes a parsed layout change, applies the model edits and then the other canvas edits inside
 * tracking, notifies clients, bumps the revision and can save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    /// <summary>
    /// This class stores the unit of work that includes
    /// unit operation based on newItem, dirtyItem, and deleteItem
    /// attributes that comes from client input ISimSession<Id>
    /// ServiceCallback client interface.
    /// </summary>
    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        /// <summary>
        /// Maps one new item to a message type and its parsed data. When a provider is registered
        /// for the item type, it decides alone: a non-null parse gives Generic and a null parse
        /// gives Unknown, and the switch is never reached. An item type with no provider and no
        /// matching case returns Unknown with result null.
        /// </summary>
        private MessageType ProcessSingleNewItem(ItemMsg item, out IBaseSimulationData result)
        {
            // Stays Unknown when no branch assigns a type, for example a "Model" item whose
            // doubles name no graphical object.
            MessageType messageType = MessageType.Unknown;
            result = null;
            // The provider is handed the whole unit of work, not just this item.
            if (UowProviders.TryGetValue(item.ItemType, out var provider))
            {
                result = provider.ParseNewItem(work);
                if (result != null)
                {
                    messageType = MessageType.Generic;
                }
                return messageType;
            }

            switch (item.ItemType)
            {
                case "Model":
                {
                    Dictionary<string, string> strings = item.Strings;
                    Dictionary<string, double> doubles = item.Doubles;
                    IList<string> graphicalObjectNames = null;
                    // graphicalObjectNames stays null when doubles are missing or empty, so
                    // neither adding branch below can run and the message stays Unknown.
                    if (doubles != null && doubles.Any())
                    {
                        //need material/energy stream/controller names from UoW->ItemMsg->DoubleValues[Handle][PositionSize][GraphicalObjectName][AttributeName]
                        graphicalObjectNames = UndoEngineUtilities.GetGraphicalObjectNames(doubles.Select(b => b.Key));
                    }

                    // The connector test comes before any other, so an item with a "Connector"
                    // string value or a FromPort or ToPort key becomes a connection even when its
                    // doubles name graphical objects.
                    if (strings != null && strings.Any(s => s.Value == "Connector" || s.Key == "FromPort" || s.Key == "ToPort"))
                    {
                        messageType = this.ParseConnectingTwoModelsMessage(out result, item);
                        break;
                    }

                    // Only the presence of the ExtensionModel key counts, not its value; result is
                    // left null for this type.
                    if (item.Bools != null && item.Bools.ContainsKey("ExtensionModel"))
                    {
                        messageType = MessageType.ExtensionModel;
                        break;
                    }

                    // Exactly one graphical object name means a lone model. Two or more mean a
                    // model with model references. Zero names leave the type Unknown.
                    if (doubles != null && graphicalObjectNames != null && graphicalObjectNames.Count == 1)
                    {
                        messageType = this.ParseAddingModelToSimulationMessage(item, out result, graphicalObjectNames);
                    }
                    else
                    if (doubles != null && graphicalObjectNames != null && graphicalObjectNames.Count > 1)
                    {
                        messageType = this.ParseAddingModelAndModelReferencesToSimulationMessage(item, out result, graphicalObjectNames);
                    }

                    break;
                }
                case "GraphicalObject":
                {
                    // The keys are read from the work's first new item rather than from the item
                    // passed in.
                    Dictionary<string, string> stringDictionary = work.NewItems[0].Strings;
                    // For model references
                    if (stringDictionary.ContainsKey("PasteReference"))
                    {
                        // PasteReference is checked before OwnerObjectName, so an item carrying
                        // both keys is treated as a model reference. With neither key, the type
                        // stays Unknown.
                        ParseAddingModelReferenceData(out result);
                        messageType = MessageType.AddModelReference;
                    }
                    else
                    if (stringDictionary.ContainsKey(OwnerObjectName))
                    {
                        // This branch sets only the message type; result remains null.
                        messageType = MessageType.AddGraphicalObject;
                    }

                    break;
                }
                case "Trend":
                {
                    // A true return from the plot parser gives AddPlot, and a false return gives
                    // AddProfilePlot. Either way, result is filled by the same call.
                    messageType = this.ParseAddingPlot(out result) ? MessageType.AddPlot : MessageType.AddProfilePlot;
                    break;
                }
                case "TrendReference":
                case "ProfileReference":
                {
                    ParseAddingPlotWithReferenceData(out result);
                    // One parser serves both reference kinds; only the message type depends on
                    // which item type arrived.
                    messageType = item.ItemType == "TrendReference" ? MessageType.AddTrendReference : MessageType.AddProfileReference;
                    break;
                }
                case "Shape":
                {
                    messageType = this.ParseAddingShapeData(out result);
                    break;
                }
                case "GraphicalFlowsheet":
                {
                    // A sub-flowsheet's item carries its position as a shape's does.
                    this.ParseAddingShapeData(out result);
                    // The shape parser's own message type is discarded, so the item is always
                    // reported as AddGraphicalFlowsheet.
                    messageType = MessageType.AddGraphicalFlowsheet;
                    break;
                }
                case "VariableReference":
                {
                    messageType = this.ParseAddingVariableReferenceMessage(item, out result);
                    break;
                }
                case "TrendTimeSeries":
                {
                    // These profile and trend-series parsers take the whole work explicitly,
                    // unlike most parsers in this switch.
                    messageType = ParseTrendTimeSeriesData(work, out result);
                    break;
                }
                case "Equation":
                {
                    messageType = ParseAddFlowsheetEquationData(out result);
                    break;
                }
                case "ProfileItem":
                {
                    messageType = ParseProfileItemData(work, out result);
                    break;
                }
                case "VariableItem":
                case "XVariableItem":
                {
                    messageType = ParseProfileVariableItemData(work, out result);
                    break;
                }
            }

            return messageType;
        }

        /// <summary>
        /// Sizes the combined data by the number of graphical object names, lets ParseModelWork
        /// fill it from the item, and always reports AddModelAndModelReferences.
        /// </summary>
        private MessageType ParseAddingModelAndModelReferencesToSimulationMessage(ItemMsg item,
            out IBaseSimulationData result, IList<string> graphicalObjectNames)
        {
            var parsed = new AddModelAndModelReferenceToSimulationData(
                ExtractSimulationNameFromWorkItem(), item.ModelType,
                graphicalObjectNames.Count);

            ParseModelWork(item, parsed, graphicalObjectNames);

            result = parsed;

            return MessageType.AddModelAndModelReferences;
        }

        /// <summary>
        /// Process models and connectors that comes from UnitOfWorkMsg object.
        /// </summary>
        /// <param name="result">Resulting base simulation data.</param>
        /// <returns>
        /// value indicating the success of handling the model and connector message
        /// </returns>
        private MessageType ProcessModelAndConnectorUow(ref IBaseSimulationData result)
        {
            // Stays Unknown, and result keeps whatever the caller passed in by ref, when no new
            // item has doubles naming a graphical object.
            var messageType = MessageType.Unknown;
            // Only the first new item must be a Model; the loop below does not check the types of
            // the later items.
            AssertUtilities.AreEqual(work.NewItems[0].ItemType, "Model");
            // Each qualifying item overwrites both result and messageType, so after the loop they
            // come from the last item whose doubles named a graphical object.
            foreach (ItemMsg itemMsg in work.NewItems)
            {
                // need material/energy stream/controller names from UoW->ItemMsg->DoubleValues[Handle][PositionSize][GraphicalObjectName][AttributeName]
                List<string> graphicalObjectNames = itemMsg.Doubles != null ? UndoEngineUtilities.GetGraphicalObjectNames(itemMsg.Doubles.Select(b => b.Key)) : null;
                // When Doubles is null, graphicalObjectNames is null, so the Doubles check must
                // come first to keep Any from being called on null.
                if (itemMsg.Doubles != null && graphicalObjectNames.Any())
                {
                    messageType = this.ParseAddingModelAndConnectorToSimulationMessage(out result,
                        graphicalObjectNames);
                }
            }

            // Dirty connectors are processed before new connectors, and both always receive the
            // final result, even when no item in the loop produced one.
            this.ProcessDirtyConnectorMessages(result);
            this.ProcessNewConnectorMessages(result);
            return messageType;
        }

        /// <summary>
        /// Does nothing for a null result. A non-null result of another type becomes null after the
        /// cast, so the connector data is built but never attached.
        /// </summary>
        private void ProcessConnector(object result, ItemMsg item)
        {
            if (result != null)
            {
                var parsedModelData = result as AddModelAndConnectorsToSimulationData;
                this.ProcessGhostConnectorUoW(item, parsedModelData);
            }
        }

        /// <summary>
        /// Builds connection data from a single item, and only when the work has a NameKey. Each
        /// string key is copied only if present, so an absent key leaves that property at its
        /// default.
        /// </summary>
        private void ProcessGhostConnectorUoW(ItemMsg item, AddModelAndConnectorsToSimulationData parsedModelData)
        {
            // Other details about the connection to the primary equipment group will
            // be added when the AddNewConnectorGroup message arrives
            if (work.NameKey != null)
            {
                var connData = new ConnectTwoModelsData
                {
                    SimulationName = this.ExtractSimulationNameFromWorkItem()
                };

                Dictionary<string, string> stringDictionary = item.Strings;
                connData.ConnectorName = item.Name;
                string value;
                if (stringDictionary.TryGetValue("FromPort", out value))
                {
                    connData.FromPort = value;
                }

                if (stringDictionary.TryGetValue("ToPort", out value))
                {
                    connData.ToPort = value;
                    // With the placeholder filled, the key reads GD:ParentCanvas:TargetPortLength.
                    // It is looked up only when the item has a ToPort.
                    string targetPortLengthKey = StringUtilities.FormatWith("GD:ParentCanvas:{0}", "TargetPortLength");
                    if (item.Doubles != null && item.Doubles.ContainsKey(targetPortLengthKey))
                    {
                        connData.Positions["TargetPortLength"] = item.Doubles[targetPortLengthKey];
                    }
                }

                if (stringDictionary.TryGetValue("FromReference", out value))
                {
                    connData.FromReference = value;
                }

                if (stringDictionary.TryGetValue("ToReference", out value))
                {
                    connData.ToReference = value;
                }

                if (stringDictionary.TryGetValue("ConnectorID", out value))
                {
                    connData.AutoConnectionId = value;
                }

                if (stringDictionary.TryGetValue("UsingModelTypeName", out value))
                {
                    connData.UsingModelTypeName = value;
                }

                if (stringDictionary.TryGetValue("HiddenModelName", out value))
                {
                    connData.HiddenModelName = value;
                }

                if (stringDictionary.TryGetValue("NoTemplateValidation", out value))
                {
                    connData.NoTemplateValidation = value;
                }

                if (stringDictionary.TryGetValue("OwnerFlowsheetId", out value))
                {
                    connData.GraphicalProperties.OwnerFlowsheetId = value;
                }

                if(item.Doubles != null)
                {
                    // Positions is set from the item's doubles here. Any TargetPortLength entry
                    // set above came from those same doubles, so the item's doubles already hold
                    // that key with the same value.
                    connData.Positions = item.Doubles;
                }

                // The connection is recorded only when the caller's result was an
                // AddModelAndConnectorsToSimulationData.
                parsedModelData?.AutoConnectedConnectors.Add(connData);
            }
        }
        /// <summary>
        /// The order of the checks matters. The work's own item type comes first, so Trend, Profile
        /// and ProfileItem work skips every later test. The two whole-work change tests come next,
        /// and only after them is the passed item dispatched through a provider or the switch.
        /// </summary>
        private MessageType DecodeDirtyItemMessage(out IBaseSimulationData result, ItemMsg itemMsg)
        {
            if (work.ItemType == "Trend" || work.ItemType == "Profile")
            {
                return DecodePlotDirtyItemMessage(out result);
            }
            if (work.ItemType == "ProfileItem")
            {
                return ParseProfileItemData(work, out result);
            }
            else if (IsLayoutPositionChange())
            {
                return ParseDirtyItemsInSimulationMessage(out result);
            }
            else if (IsConnectorStyleChange())
            {
                return ParseDirtyItemsForConnectorStyleChange(out result);
            }
            // Cleared here because the provider and switch paths below may leave result unassigned
            // before returning Unknown.
            result = null;
            string itemType = itemMsg.ItemType;
            if (UowProviders.TryGetValue(itemType, out var providerValue))
			{
                // For these item types, a Rename key is tried as a rename first. A null rename
                // result falls through to the provider's ordinary dirty-item parse.
                if((itemMsg.Strings?.ContainsKey("Rename"))??false)
                {
                    if (itemType.Equals("PhaseEnvelope", StringComparison.Ordinal)
                        || itemType.Equals("BVLEDiagram", StringComparison.Ordinal)
                        || itemType.Equals("HeatCurve", StringComparison.Ordinal)
                        || itemType.Equals("TernaryPhaseDiagram", StringComparison.Ordinal)
                        || itemType.Equals("GraphicalFlowsheet", StringComparison.Ordinal))
                    {
                        MessageType renameUop = ParseRenameMessage(out result, false);
                        if (result != null)
                        {
                            return renameUop;
                        }
                    }
                }
				// As with new items, the provider parses from the whole work. A null result maps
				// to Unknown.
				result = providerValue.ParseDirtyItem(work);
				if (result != null)
				{
					return MessageType.Generic;
				}
				return MessageType.Unknown;
			}
            // This switch is reached only for item types with no provider. A GraphicalFlowsheet
            // item without a Rename key matches no case and ends as Unknown.
            switch (itemType)
            {
                // A sub-flowsheet has no provider; its rename is parsed as above.
                case "GraphicalFlowsheet" when itemMsg.Strings?.ContainsKey("Rename") ?? false:
                    return ParseRenameMessage(out result, false);
                case "Model":
                    return this.DecodeDirtyItemForModelType(out result, itemMsg);
                case "Parameter":
                {
                    return this.ParseChangeParameterMessage(out result);
                }
                case "GraphicalObject":
                {
                    // A null result here breaks out of the switch, so the method returns Unknown
                    // rather than this parser's message type.
                    MessageType messageType =
                        this.ParseSetPortConnectorPositionsMessage(out result);
                    if (result != null)
                    {
                        return messageType;
                    }
                    break;
                }
                case "Shape":
                {
                    MessageType msgType   = ParseChangeShapeGraphicalAttributeMessage(out result);
                    if (result != null)
                    {
                        return msgType;
                    }
                    break;
                }
                case "Variable":
                {
                    return this.ParseChangeVariableMessage(out result);
                }
                case "Equation":
                {
                    return this.ParseChangeFlowsheetEquationMessage(out result);
                }
                case "Trend":
                case "Profile":
                    {
                        // Reached only when the work's own item type is not Trend or Profile,
                        // since those return earlier. A graphical attribute change is tried first,
                        // then a rename with the flag set to true.
                        MessageType messageType =
                            this.ParseChangeModelPlotGraphicalAttributeMessage(out result);
                        if (result != null)
                        {
                            return messageType;
                        }
						messageType = ParseRenameMessage(out result, true);
                        if (result != null)
                        {
                            return messageType;
                        }
                        break;
                    }
				case "VariableReference":
					{
						MessageType messageType =
							this.ParseChangeVariableReferenceGraphicalAttributeMessage(out result);
						if (result != null)
						{
							return messageType;
						}
						break;
					}
				case "TagCollection":
					{
						return ParseApplyExternalDataToVariablesMessage(out result);
					}
			}

			// Covers unmatched item types and the cases whose parsers left result null.
			return MessageType.Unknown;
        }

        [MustUseReturnValue]
        private Task<Saved> ChangeGraphicalAttributes(LayoutChangeGraphicalAttributeData layoutChangeGraphicalAttributeData, bool saveSim)
        {
            // An unknown simulation name returns Saved.False without touching anything.
            ISimulationInternal simulationObject = this.FindSimulation(layoutChangeGraphicalAttributeData.SimulationName);
            if (simulationObject != null)
            {
                IFlowsheet flowsheet = simulationObject.MainIFlowsheet;
                // The missing-handle check applies only when exactly one model entry arrives. With
                // two or more entries, every entry is applied, and each
                // ChangeGraphicalAttributesForModels call skips any model it cannot find.
                if (layoutChangeGraphicalAttributeData.ModelGraphicalData.Count == 1 && !simulationObject.PrimaryKeyDictionary.ContainsHandle(layoutChangeGraphicalAttributeData.ModelGraphicalData[0].ModelInstanceId))
                {
                    //For migrated cases the Compositor may send messages with Handles that do not exist in the simmulation's PrimaryKeyDictionary. In that case it should be ignored.
                    return Task.FromResult(Saved.False);
                }

                // Tracking starts before any change and is committed after the revision increment,
                // so all edits below fall inside one tracked batch.
                TrackFlowsheet(simulationObject);
                // Model entries are applied before the other canvas items in the layout data.
                ChangeAllGraphicalAttributesForModels(flowsheet, layoutChangeGraphicalAttributeData.ModelGraphicalData);
                ChangeGraphicalAttribute(flowsheet, layoutChangeGraphicalAttributeData.LayoutChangeGraphicalData);
                this.GetSessionService().NotifyClients(simulationObject, work);
                simulationObject.Revision++;
                CommitTrackChanges(simulationObject);
                // Without saveSim, the changes stay applied and committed but Saved.False is still
                // returned. Saved.False therefore does not mean that nothing changed.
                if (saveSim)
                {
                    return simulationObject.Save(false);
                }
            }

            return Task.FromResult(Saved.False);
        }

        /// <summary>
        /// A provider decides only when it also implements IUOWChangeGraphicalAttributes. A
        /// provider without that interface falls through to the switch, and item types matching no
        /// case are ignored.
        /// </summary>
        internal void ChangeGraphicalAttribute(IFlowsheet flowsheet, IEnumerable<ChangeGraphicalAttributeData> changeGraphicalAttributeDataList)
        {
            foreach (var changeGraphicalAttributeData in changeGraphicalAttributeDataList)
            {
                if (UowProviders.TryGetValue(changeGraphicalAttributeData.ItemType, out var providerValue)
                    && providerValue is IUOWChangeGraphicalAttributes changeGraphicalAttributes)
                {
                    changeGraphicalAttributes.ChangeGraphicalAttributes(flowsheet, changeGraphicalAttributeData);
                    continue;
                }

                switch (changeGraphicalAttributeData.ItemType)
                {
                    case "Shape":
                        ChangeShapeGraphicalObjectAttributes(flowsheet, changeGraphicalAttributeData);
                        break;
                    case "GraphicalFlowsheet":
                        ChangeSubFlowsheetGraphicalObjectAttributes(flowsheet, changeGraphicalAttributeData);
                        break;
                    case "Equation":
                        ChangeFlowsheetEquationGraphicalObjectAttributes(flowsheet, changeGraphicalAttributeData);
                        break;
                    case "VariableReference":
                        ChangeGraphicalAttributesForVariableReferences(flowsheet, changeGraphicalAttributeData);
                        break;
                    case "TrendReference":
                    case "ProfileReference":
                        ChangeGraphicalAttributesForPlotReferences(flowsheet, changeGraphicalAttributeData);
                        break;
                }
            }
        }

        /// <summary>
        /// A missing shape is ignored. The position and revision change only when a double or
        /// string differs from what the shape already holds.
        /// </summary>
        private static void ChangeShapeGraphicalObjectAttributes(IFlowsheet flowsheet, ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            IShape shape = flowsheet.FindShape(changeGraphicalAttributeData.InstanceName);
            if (shape == null)
            {
                return;
            }

            if (HasChangeInGraphicalAttributes(shape, changeGraphicalAttributeData))
            {
                shape.SetGraphicalPositionSize(changeGraphicalAttributeData.DoubleProperties, changeGraphicalAttributeData.StringProperties);
                shape.Revision++;
            }
        }

        /// <summary>
        /// A sub-flowsheet's block moved or resized on the canvas, as a shape's.
        /// </summary>
        private static void ChangeSubFlowsheetGraphicalObjectAttributes(IFlowsheet flowsheet, ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            IGraphicalFlowsheet subFlowsheet = flowsheet.GetFlowsheet(changeGraphicalAttributeData.InstanceName);
            if (subFlowsheet != null && HasChangeInGraphicalAttributes(subFlowsheet, changeGraphicalAttributeData))
            {
                subFlowsheet.SetGraphicalPositionSize(changeGraphicalAttributeData.DoubleProperties, changeGraphicalAttributeData.StringProperties);
                subFlowsheet.Revision++;
            }
        }

        /// <summary>
        /// Unlike shapes, a missing equation is asserted rather than skipped, and a changed
        /// equation gets no revision increment.
        /// </summary>
        private static void ChangeFlowsheetEquationGraphicalObjectAttributes(IFlowsheet flowsheet, ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            ICanvasGraphicalObject equationGraphicalObj = flowsheet.FindEquation(changeGraphicalAttributeData.InstanceName);
            AssertUtilities.IsNotNull(equationGraphicalObj);

            if (HasChangeInGraphicalAttributes(equationGraphicalObj, changeGraphicalAttributeData))
            {
                equationGraphicalObj.SetGraphicalPositionSize(changeGraphicalAttributeData.DoubleProperties, changeGraphicalAttributeData.StringProperties);
            }
        }

        /// <summary>
        /// True when either the doubles or the strings differ from the object's current
        /// dictionaries, as judged by the two comparison helpers.
        /// </summary>
        private static bool HasChangeInGraphicalAttributes(ICanvasGraphicalObject graphicalObject, ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            return IsChangedDoubles(changeGraphicalAttributeData.DoubleProperties, graphicalObject.DoublesDictionary) ||
                IsChangedStrings(changeGraphicalAttributeData.StringProperties, graphicalObject.StringsDictionary);
        }

        private static void ChangeAllGraphicalAttributesForModels(IFlowsheet flowsheet,
            IEnumerable<ChangeModelGraphicalAttributeData> modelGraphicalData)
        {
            foreach (var modelGraphicalAttributeData in modelGraphicalData)
            {
                ChangeGraphicalAttributesForModels(flowsheet, modelGraphicalAttributeData);
            }
        }

        /// <summary>
        /// A model not found by its instance id is ignored. Otherwise it is changed only when the
        /// incoming doubles or strings differ from those stored under the named graphical object.
        /// </summary>
        private static void ChangeGraphicalAttributesForModels(IFlowsheet flowsheet, ChangeModelGraphicalAttributeData modelGraphicalAttributeData)
        {
            IModelInstance modelInstance = flowsheet.FindModelWithModelId(modelGraphicalAttributeData.ModelInstanceId);
            if (modelInstance != null)
            {
                Dictionary<string,double> modelGraphicalObjectDoubleProperties = modelInstance.GetGraphicalDoubles(modelGraphicalAttributeData.GraphicalObjectName);
                Dictionary<string,string> modelGraphicalObjectStringProperties = modelInstance.GetGraphicalStrings(modelGraphicalAttributeData.GraphicalObjectName);
                if (!IsChangedDoubles(modelGraphicalAttributeData.DoubleProperties, modelGraphicalObjectDoubleProperties) &&
                    !IsChangedStrings(modelGraphicalAttributeData.StringProperties, modelGraphicalObjectStringProperties))
                {
                    return;
                }

                // PositionSize applies the doubles alone. Any other property type besides
                // StyleColorLabel changes nothing here.
                if (modelGraphicalAttributeData.PropertyType == "PositionSize")
                {
                    modelInstance.SetGraphicalPositionSize(modelGraphicalAttributeData.DoubleProperties);
                    ((IModelBase)modelInstance).Revision++;
                }

                if (modelGraphicalAttributeData.PropertyType == "StyleColorLabel")
                {
                    modelInstance.SetGraphicalStyleColorLabel(modelGraphicalAttributeData.StringProperties);

                    // A port connector with a ParentCanvas object has only that canvas object's
                    // doubles updated, and only when doubles were sent. Every other model gets
                    // SetGraphicalPositionSize, even with an empty doubles dictionary.
                    if (modelGraphicalAttributeData.DoubleProperties.Count > 0 && modelInstance is SimCentral.Server.SimulationBuilding.Engineering.Models.PortConnector connector && connector.GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out ICanvasGraphicalObject graphicalInstance))
                    {
                        //Since MJ message carries positional doubles for all graphicalinstances of modelinstance, ParentCanvas doubles are updated with its present doubles.
                        graphicalInstance.UpdateDoubles(modelGraphicalAttributeData.DoubleProperties);
                    }
                    else
                    {
                        modelInstance.SetGraphicalPositionSize(modelGraphicalAttributeData.DoubleProperties);
                    }
                    ((IModelBase)modelInstance).Revision++;
                }
            }
        }

        /// <summary>
        /// A null flowsheet or a handle missing from the primary key dictionary is ignored. Only
        /// the position and size doubles are compared and applied; string properties are not used
        /// for plot references.
        /// </summary>
        private static void ChangeGraphicalAttributesForPlotReferences(IFlowsheet flowsheet,
            ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            if (flowsheet != null &&
                flowsheet.PrimaryKeyDictionary.ContainsHandle(changeGraphicalAttributeData.Handle))
            {
                // get the plot reference
                IPlotReference plotReferenceChild = flowsheet.GetChildByHandle(changeGraphicalAttributeData.Handle) as IPlotReference;
                // The handle is known to exist here, so a null means the child is not an
                // IPlotReference.
                AssertUtilities.IsNotNull(plotReferenceChild);
                Dictionary<string, double> positionSizeProperties = plotReferenceChild.GetGraphicalPositionSizeDoubles();
                if (IsChangedDoubles(changeGraphicalAttributeData.DoubleProperties, positionSizeProperties))
                {
                    plotReferenceChild.SetGraphicalPositionSize(changeGraphicalAttributeData.DoubleProperties);
                    plotReferenceChild.Revision++;
                }
            }
        }


        /// <summary>
        /// Returns the dirty items that have at least one string entry and no "Implementation" key.
        /// The filter runs lazily each time the result is enumerated.
        /// </summary>
        private IEnumerable<ItemMsg> DirtyItemsWithImplementation()
        {
            return this.work.DirtyItems.Where(t => t.Strings != null && t.Strings.Count > 0 && !t.Strings.ContainsKey("Implementation"));
        }

        /// <summary>
        /// Every dirty item is routed either to model data or to other layout data. The message
        /// type is LayoutChangeGraphicalAttributeData even when no entries were added.
        /// </summary>
        private MessageType ParseDirtyItemsInSimulationMessage(out IBaseSimulationData result)
        {
            //// Parse the layout changes of main model instances
            var parsed = new LayoutChangeGraphicalAttributeData(ExtractSimulationNameFromWorkItem());
            foreach (ItemMsg dirtyItem in this.work.DirtyItems)
            {
                if (dirtyItem.ItemType == "Model")
                {
                    AddModelGraphicalData(parsed, dirtyItem);
                }
                else
                {
                    AddLayoutChangeGraphicalAttributeData(parsed, dirtyItem);
                }
            }

            result = parsed;

            return MessageType.LayoutChangeGraphicalAttributeData;
        }

        /// <summary>
        /// When an item has both doubles and strings, the same object is added to
        /// ModelGraphicalData twice. The graphical object name comes from the double keys if
        /// present, otherwise from the string keys.
        /// </summary>
        private static void AddModelGraphicalData(LayoutChangeGraphicalAttributeData parsed, ItemMsg dirtyItem)
        {
            var changeModelGraphicalAttributeData = new ChangeModelGraphicalAttributeData
            {
                ModelInstanceName = dirtyItem.Name,
                ModelInstanceId = dirtyItem.ObjectId
            };

            if (ParseChangeModelGraphicalAttributeMessageForDoubles(changeModelGraphicalAttributeData, dirtyItem.Doubles))
            {
                changeModelGraphicalAttributeData.GraphicalObjectName =
                    UndoEngineUtilities.GetGraphicalObjectName(dirtyItem.Doubles.Select(b => b.Key));
                parsed.ModelGraphicalData.Add(changeModelGraphicalAttributeData);
            }
            // The property type left on the object is whatever the last successful parser set.
            if (ParseChangeModelGraphicalAttributeMessageForStrings(changeModelGraphicalAttributeData, dirtyItem.Strings))
            {
                if (string.IsNullOrEmpty(changeModelGraphicalAttributeData.GraphicalObjectName))
                {
                    changeModelGraphicalAttributeData.GraphicalObjectName =
                        UndoEngineUtilities.GetGraphicalObjectName(dirtyItem.Strings.Select(b => b.Key));
                }
                parsed.ModelGraphicalData.Add(changeModelGraphicalAttributeData);
            }
        }

        /// <summary>
        /// Copies each double into the object, so an incoming key replaces an existing value. A
        /// null or empty dictionary returns false and leaves the object untouched.
        /// </summary>
        private static bool ParseChangeModelGraphicalAttributeMessageForDoubles(ChangeModelGraphicalAttributeData parsed, Dictionary<string, double> doubles)
        {
            if (!doubles.IsNullOrEmpty())
            {
                foreach (KeyValuePair<string, double> doubleItem in doubles)
                {
                    parsed.DoubleProperties[doubleItem.Key] = doubleItem.Value;
                }

                parsed.PropertyType = "PositionSize";
                return true;
            }

            return false;
        }

        /// <summary>
        /// A graphical attribute change is tried first, and then the checks run in this order:
        /// ExtensionModel, Description, Rename. The disconnect, merge, fluid-type, curve-type and
        /// connection-model checks run only when no Rename key exists.
        /// </summary>
        private MessageType DecodeDirtyItemForModelType(out IBaseSimulationData result, ItemMsg itemMsg)
        {
            // The string checks below are skipped entirely for an item without strings, which goes
            // straight to the ConnectionCount test.
            result = null;
            Dictionary<string, string> strings = itemMsg.Strings;
            if (strings != null)
            {
                MessageType msgType = this.ParseChangeModelGraphicalAttributeMessage(out result);
                if (result != null)
                {
                    return msgType;
                }
            }

            if (strings != null)
            {
                if (strings.ContainsKey("ExtensionModel"))
                {
                    return MessageType.ExtensionModel;
                }

                if (strings.ContainsKey(UpdateUoWProcessor.Description))
                {
                    return MessageType.Description;
                }
                string reName;
                if (strings.TryGetValue("Rename", out reName))
                {
                    string name = itemMsg.Name;
                    // An absent ConnModelName gives an empty string, which leaves the packed
                    // rename ending in "$".
                    string connModelName = itemMsg.Strings.ContainsKey("ConnModelName") ? itemMsg.Strings["ConnModelName"] : string.Empty;
                    // A Rename key with an empty value matches nothing in this block and falls
                    // through to the ConnectionCount test at the end.
                    if (!reName.IsNullOrEmpty())
                    {
                        // The rename travels packed in UserName as
                        // "simulation.name.newName$connModelName", for example "Sim1.P1.P2$" when
                        // no connection model is named. Its simulation's name has the rename
                        // run under the simulation's write lock, as the other messages do.
                        var simulationName = ExtractSimulationNameFromWorkItem();
                        result = new BaseSimulationData { SimulationName = simulationName, UserName = simulationName + "." + name + "." + reName + "$" + connModelName };
                        return MessageType.RenameModelInstance;
                    }

                }
                else
                {
                    if (strings.ContainsKey("FromPort") || strings.ContainsKey("ToPort"))
                    {
                        return this.ParseDisconnectPortConnectionMessage(out result, itemMsg);
                    }
                    if (strings.ContainsKey("MergeModel"))
                    {
                        return this.ParseChangeModelTypeMessage(out result);
                    }
                    if (strings.ContainsKey(ChangeFluidTypeItemMsgKey))
                    {
                        return ParseChangeParameterFluidTypeMessage(out result);
                    }
                    if (strings.ContainsKey(ChangeCurveTypeItemMsgKey))
                    {
                        return ParseChangeParameterCurveTypeMessage(out result);
                    }
                    if (HasAnyConnectionModelOperationKeys(strings))
                    {
                        // ParseModelConversionData always builds a ModelConversionData, so the
                        // cast holds. The action it carries also becomes the returned message
                        // type.
                        var modelConversionData = (ModelConversionData)ParseModelConversionData(strings);
                        // The user name is taken from the work itself, not from the item.
                        modelConversionData.UserName = work.UserName;
                        result = modelConversionData;
                        return modelConversionData.Action;
                    }
                }
            }

            // A Model item with an int named ConnectionCount is reported as Skip rather than
            // Unknown.
            bool modelConversionRequest = itemMsg.Ints?.ContainsKey("ConnectionCount") ?? false;
            return modelConversionRequest ? MessageType.Skip : MessageType.Unknown;
        }

        /// <summary>
        /// Tests the same four keys as GetConnectionModelActionAndKey, so whenever this returns
        /// true, the action picked there is never Unknown.
        /// </summary>
        private static bool HasAnyConnectionModelOperationKeys(Dictionary<string, string> strings)
        {
            return strings.ContainsKey("Model.Hide:Name") ||
                   strings.ContainsKey("ConnModel.Show:Name") ||
                   strings.ContainsKey("Model.Make:Name") ||
                   strings.ContainsKey("ConnModel.Remove:Name");
        }

        private object ParseModelConversionData(Dictionary<string, string> strings)
        {
            string actionKey = GetConnectionModelActionAndKey(strings, out var action);
            // The conversion data is built for the work's simulation, with the action found among
            // the item's strings.
            var modelConversionData = CreateModelConversionData(ExtractSimulationNameFromWorkItem(), action);
            AddModelNames(actionKey, modelConversionData);
            return modelConversionData;
        }

        private ModelConversionData CreateModelConversionData(string simName, MessageType connectionModelAction)
        {
            // The model type of the work's first dirty item is used for the whole conversion.
            return new ModelConversionData
            {
                SimulationName = simName,
                Action = connectionModelAction,
                UsingModelTypeName = work.DirtyItems[0].ModelType
            };
        }

        private void AddModelNames(string actionKey, ModelConversionData modelConversionData)
        {
            // Every dirty item in the work contributes its ObjectId, in order, with duplicates
            // kept.
            foreach (var itemMsg in work.DirtyItems)
            {
                modelConversionData.ModelIds.Add(itemMsg.ObjectId);
            }
        }

        /// <summary>
        /// Checks the keys in a fixed priority, so the earlier key wins when several are present.
        /// For example, strings holding both Model.Hide:Name and Model.Make:Name give HideModel.
        /// When no key matches, the result is an empty key and Unknown.
        /// </summary>
        private static string GetConnectionModelActionAndKey(Dictionary<string, string> strings, out MessageType connectionModelAction)
        {
            string actionKeyFound = string.Empty;
            connectionModelAction = MessageType.Unknown;
            if (strings.ContainsKey("Model.Hide:Name"))
            {
                actionKeyFound = "Model.Hide:Name";
                connectionModelAction = MessageType.HideModel;
            }
            else if (strings.ContainsKey("ConnModel.Show:Name"))
            {
                actionKeyFound = "ConnModel.Show:Name";
                connectionModelAction = MessageType.ShowModel;
            }
            else if (strings.ContainsKey("Model.Make:Name"))
            {
                actionKeyFound = "Model.Make:Name";
                connectionModelAction = MessageType.MakeModel;
            }
            else if (strings.ContainsKey("ConnModel.Remove:Name"))
            {
                actionKeyFound = "ConnModel.Remove:Name";
                connectionModelAction = UpdateUoWProcessor.MessageType.RemoveModel;
            }

            return actionKeyFound;
        }
    }
}
