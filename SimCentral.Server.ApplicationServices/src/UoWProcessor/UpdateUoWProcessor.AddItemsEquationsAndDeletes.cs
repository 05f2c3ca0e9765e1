/*
 * Applies a client's unit-of-work message to a simulation's main flowsheet. It adds model
 * instances, model references, trends and profile references, and it renames, deletes and restyles
 * models. It also turns unit-of-work messages into typed simulation data for time series, profile
 * items and flowsheet equations. Most instance methods find the simulation by name and start undo
 * tracking with TrackFlowsheet before changing the flowsheet. They then close with
 * CommitTrackChanges, and often bump Revision and return the pending save. The shared `work`
 * message is both read and written: the name and object id given to a new object are copied back
 * into its first new item, which is then sent to clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Tasks;
using JetBrains.Annotations;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.Shared;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{

    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    public partial class UpdateUoWProcessor: IUpdateUoWProcessor
    {
        /// <summary>
        /// Adds a model instance from a template to the main flowsheet. In sync mode the instance
        /// is added directly and the returned task is already completed. Otherwise the add is
        /// asynchronous: the instance comes back through the out parameter and the
        /// analyze-and-solve work through the returned task, which is handed back without being
        /// awaited. The assigned name, object id and graphics are written into `item`, or into the
        /// message's first new item when `item` is null, before clients are notified and tracking
        /// is committed.
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> AddModelOrPortToSimulation(AddModelToSimulationData addModelToSimulationData, bool syncMode, ItemMsg item)
        {
            ISimulationInternal simulation = FindSimulation(addModelToSimulationData.SimulationName);
            IFlowsheet flowsheet = simulation.MainIFlowsheet;
            // Undo tracking of the whole message only happens when the processor allows it; the
            // matching CommitTrackChanges still runs either way.
            if (canTrackUndoRedo)
            {
                simulation.UndoRedoService.TrackFlowsheet(work, simulation.MainIFlowsheet);
            }

            IModelInstance modelInstance;
            string name = addModelToSimulationData.InstanceName;
            Task<AnalyzeAndSolveResult> analyzeAndSolveResult = AnalyzeAndSolveResult.CompletedTask;
            if (syncMode)
            {
                modelInstance = flowsheet.AddModelInstance(addModelToSimulationData.TemplateName, addModelToSimulationData.GraphicalProperties, sessionId, name);
            }
            else
            {
                analyzeAndSolveResult = flowsheet.AddModelInstanceAsync(addModelToSimulationData.TemplateName, addModelToSimulationData.GraphicalProperties, name, out modelInstance,
                    simulation , sessionId);
            }
            // A null item means the model being added is described by the message itself, so the
            // first entry of work.NewItems is assumed to exist.
            if (item == null)
            {
                work.NewItems[0].Name = modelInstance.Name;
                work.NewItems[0].ObjectId = modelInstance.ObjectId;
                GraphicalContainer.UpdateNewInstanceWithGraphicalInformation(work.NewItems[0], modelInstance);
            }
            else
            {
                item.Name = modelInstance.Name;
                item.ObjectId = modelInstance.ObjectId;
                GraphicalContainer.UpdateNewInstanceWithGraphicalInformation(item, modelInstance);
            }

            // The clients get the new item with the name, id and graphics the model was given.
            GetSessionService().NotifyClients(simulation, work);
            // Commit runs after the notification, so clients already hold the final name and id by
            // the time the undo step is recorded.
            CommitTrackChanges(simulation);
            return analyzeAndSolveResult;
        }

        /// <summary>
        /// Adds a model instance placed on the "ParentCanvas" graphical properties, then adds model
        /// references for the remaining graphical properties. Unlike AddModelOrPortToSimulation,
        /// only the name is copied back into the item, not the object id, and no client
        /// notification is sent here. The returned result starts as the completed task and is
        /// awaited with ConfigureAwait(true), so the continuation resumes on the captured context.
        /// </summary>
        [MustUseReturnValue]
        private async Task<AnalyzeAndSolveResult> AddModelAndModelReferencesToSimulation(
            AddModelAndModelReferenceToSimulationData addModelAndModelReferenceToSimulationData,
            ItemMsg item)
        {
            ISimulationInternal simulation = FindSimulation(addModelAndModelReferenceToSimulationData.SimulationName);
            IFlowsheet flowsheet = simulation.MainIFlowsheet;
            if (canTrackUndoRedo)
            {
                simulation.UndoRedoService.TrackFlowsheet(work, simulation.MainIFlowsheet);
            }
            string name = addModelAndModelReferenceToSimulationData.InstanceName;
            Task<AnalyzeAndSolveResult> analyzeAndSolveResult = AnalyzeAndSolveResult.CompletedTask;
            // The canvas entry is matched on its name ignoring case; if none matches,
            // FirstOrDefault passes null as the graphical properties.
            IModelInstance instance =flowsheet.AddModelInstance(
                                                        addModelAndModelReferenceToSimulationData.TemplateName,
                                                        addModelAndModelReferenceToSimulationData.ModelGraphicalProperties.FirstOrDefault(b => b.Name.Equals("ParentCanvas", StringComparison.OrdinalIgnoreCase)),
                                                        sessionId,
                                                        name
                                                        );
          // Runs Length - 1 times; with three graphical properties (one canvas plus two others)
          // the body runs twice. Each pass looks up the entry named by the instance container's
          // UniqueName("Graphic") and adds a reference to it on "ParentCanvas".
          for (int i = addModelAndModelReferenceToSimulationData.ModelGraphicalProperties.Length-1, j = 0; j < i; j++)
          {
                GraphicalProperties graphicalProperties = addModelAndModelReferenceToSimulationData.ModelGraphicalProperties.FirstOrDefault(b =>  b.Name.Equals(instance.GraphicalContainer.UniqueName("Graphic"), StringComparison.OrdinalIgnoreCase));
                flowsheet.AddModelReference(name,"ParentCanvas",graphicalProperties);
          }
            if (item == null)
            {
                work.NewItems[0].Name = instance.Name;
                GraphicalContainer.UpdateNewInstanceWithGraphicalInformation(work.NewItems[0], instance);
            }
            else
            {
                item.Name = instance.Name;
                GraphicalContainer.UpdateNewInstanceWithGraphicalInformation(item, instance);
            }
            CommitTrackChanges(simulation);
            return await analyzeAndSolveResult.ConfigureAwait(true);
        }

        /// <summary>
        /// Adds a reference to an existing model's graphical object and records it in the first new
        /// item of the message. The save is started before tracking is committed, and its task is
        /// returned to the caller.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddModelReference(AddModelReferenceData addModelReferenceData)
        {
            ISimulationInternal simulation = FindSimulation(addModelReferenceData.SimulationName);
            // The returned value is the name of the new reference, which TrackModelReference
            // writes into the outgoing item.
            var asynchronousThing = simulation.MainIFlowsheet.AddModelReference(addModelReferenceData.ModelName, addModelReferenceData.GraphicalObjectName,
                addModelReferenceData.GraphicalProperties);

            TrackModelReference(addModelReferenceData.ModelName, asynchronousThing, simulation);
            Task<Saved> saved = simulation.Save();
            CommitTrackChanges(simulation);
            return saved;
        }

        /// <summary>
        /// Writes the reference name into work.NewItems[0] and stores the owning model name under
        /// OwnerObjectName. Because TryAdd is used, a value the client already sent under that key
        /// is kept. Tracking starts only after the item is filled in.
        /// </summary>
        private void TrackModelReference(string modelName, string modelReferenceName, ISimulationInternal simulation)
        {
            work.NewItems[0].Name = modelReferenceName;
            work.NewItems[0].Strings.TryAdd(OwnerObjectName, modelName);
            TrackFlowsheet(simulation);
        }

        /// <summary>
        /// Tracking starts before the trend reference is created, so the creation falls inside the
        /// undo step. The action is logged as a user command, the save is started, and the new
        /// reference's name is written back to the first new item before commit.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddTrendReference(AddPlotData addTrendData)
        {
            ISimulationInternal simulation = FindSimulation(addTrendData.SimulationName);
            IFlowsheet simulationMainIFlowsheet = simulation.MainIFlowsheet;

            TrackFlowsheet(simulation);

            TrendReference trendReference=TrendReference.AddTrendReference(simulationMainIFlowsheet, addTrendData.PlotName, addTrendData.GraphicalProperties);
            SimManager.LogUserCommand((ISimulation)simulation, "add trend reference " + trendReference.Name + " of " + trendReference.Owner.Name);
            var saving = simulation.Save();
            work.NewItems[0].Name = trendReference.GetName();
            CommitTrackChanges(simulation);
            return saving;
        }

        /// <summary>
        /// Creates a trend with no graphical properties, names the first new item after it, and
        /// bumps the simulation revision only after tracking is committed.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddTrend(AddPlotData addTrendData)
        {
            ISimulationInternal simulation = FindSimulation(addTrendData.SimulationName);
            IFlowsheet simulationMainIFlowsheet = simulation.MainIFlowsheet;
            TrackFlowsheet(simulation);

            Trend trend= Trend.AddTrend(simulationMainIFlowsheet, null);
            var saving = simulation.Save();
            work.NewItems[0].Name = trend.GetName();
            CommitTrackChanges(simulation);
            simulation.Revision++;
            return saving;
        }

        /// <summary>
        /// Adds a profile reference and logs it, but neither starts nor commits undo tracking, and
        /// it does not write the new name back into the message; it saves and bumps the revision.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddProfileReference(AddPlotData addProfileData)
        {
            ISimulationInternal simulation = FindSimulation(addProfileData.SimulationName);

            ProfileReference profileReference=ProfileReference.AddProfileReference(simulation.MainIFlowsheet, addProfileData.PlotName, addProfileData.GraphicalProperties);
            SimManager.LogUserCommand((ISimulation)simulation, "add profile reference " + profileReference.Name + " of " + profileReference.Owner.Name);
            var saving = simulation.Save();
            simulation.Revision++;
            return saving;
        }

        /// <summary>
        /// Maps a time-series message to AddTimeSeries when it carries exactly one new item, or to
        /// DeleteTimeSeries when it carries exactly one removed item. Both checks run in turn. If a
        /// message has one of each, the removed item is parsed last and its type and data replace
        /// the add. With neither, the result is Unknown and null data.
        /// </summary>
        public static MessageType ParseTrendTimeSeriesData(UnitOfWorkMsg work, out IBaseSimulationData result)
        {
            result = null;
            MessageType type = MessageType.Unknown;

            if (work.NewItems != null && work.NewItems.Length == 1)
            {
                type = MessageType.AddTimeSeries;
                ParseTrendTimeSeriesDataInternal(work, work.NewItems[0], out result);
            }

            if (work.RemovedItems != null && work.RemovedItems.Length == 1)
            {
                type = MessageType.DeleteTimeSeries;
                ParseTrendTimeSeriesDataInternal(work, work.RemovedItems[0], out result);
            }

            return type;
        }

        /// <summary>
        /// Builds the time-series data from the message and one item. The trend's id comes from the
        /// unit of work's ObjectId, not from the item. The variable key is read through the
        /// indexer, so the item must carry a "VariablePrimaryKey" string.
        /// </summary>
        private static void ParseTrendTimeSeriesDataInternal(UnitOfWorkMsg work, ItemMsg itemMsg, out IBaseSimulationData result)
        {
            string simulationName = ExtractSimulationNameFromWorkItem(work);
            var value = itemMsg.Strings["VariablePrimaryKey"];
         
            result = new TrendTimeSeriesData
                         {
                             SimulationName = simulationName,
                             Name = itemMsg.Name,
                             TrendObjectId = work.ObjectId,
                             VariableParameterKey = value};
        }

        /// <summary>
        /// Chooses add, update or delete from whichever of NewItems, DirtyItems or RemovedItems has
        /// exactly one entry. The checks run in that order, so removal overrides update and update
        /// overrides add when several match. For example, one dirty item plus one removed item
        /// gives DeleteProfileItem.
        /// </summary>
        public static MessageType ParseProfileItemData(UnitOfWorkMsg work, out IBaseSimulationData result)
        {
            result = null;
            MessageType type = MessageType.Unknown;

            if (work.NewItems != null && work.NewItems.Length == 1)
            {
                type = MessageType.AddProfileItem;
                ParseProfileItemDataInternal(work, work.NewItems[0], out result);
            }

            if (work.DirtyItems != null && work.DirtyItems.Length == 1)
            {
                type = MessageType.UpdateProfileItem;
                ParseProfileItemDataInternal(work, work.DirtyItems[0], out result);
            }

            if (work.RemovedItems != null && work.RemovedItems.Length == 1)
            {
                type = MessageType.DeleteProfileItem;
                ParseProfileItemDataInternal(work, work.RemovedItems[0], out result);
            }

            return type;
        }

        /// <summary>
        /// The kind of data depends on the message's ItemType, not on the item. "ProfileItem" and
        /// "Profile" get their own data classes carrying work.ObjectId. Any other item type leaves
        /// result null while the caller still returns the add, update or delete type it chose.
        /// </summary>
        private static void ParseProfileItemDataInternal(UnitOfWorkMsg work, ItemMsg itemMsg, out IBaseSimulationData result)
        {
            result = null;
            string simulationName = ExtractSimulationNameFromWorkItem(work);

            switch (work.ItemType)
            {
                case "ProfileItem":
                {
                    result = new ProfileItemData
                                             {
                                                 SimulationName = simulationName,
                                                 Name = itemMsg.Name,
                                                 ProfileItemObjectId = work.ObjectId,
                                             };
                    break;
                }
                case "Profile":
                {
                    result = new ProfileData
                                             {
                                                 SimulationName = simulationName,
                                                 Name = itemMsg.Name,
                                                 ProfileObjectId = work.ObjectId,
                                             };
                    break;
                }
                default:
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Same single-item selection as the other parsers, limited to add and delete. A message
        /// with one new and one removed item resolves to DeleteProfileVariableItem.
        /// </summary>
        public static MessageType ParseProfileVariableItemData(UnitOfWorkMsg work, out IBaseSimulationData result)
        {
            result = null;
            MessageType type = MessageType.Unknown;

            if (work.NewItems != null && work.NewItems.Length == 1)
            {
                type = MessageType.AddProfileVariableItem;
                ParseProfileVariableItemDataInternal(work, work.NewItems[0], out result);
            }
            
            if (work.RemovedItems != null && work.RemovedItems.Length == 1)
            {
                type = MessageType.DeleteProfileVariableItem;
                ParseProfileVariableItemDataInternal(work, work.RemovedItems[0], out result);
            }

            return type;
        }

        /// <summary>
        /// The owner id is taken from the unit of work's ObjectId; only the name comes from the
        /// item.
        /// </summary>
        private static void ParseProfileVariableItemDataInternal(UnitOfWorkMsg work, ItemMsg itemMsg, out IBaseSimulationData result)
        {
            string simulationName = ExtractSimulationNameFromWorkItem(work);
            result = new ProfileVariableItemData
                         {
                             SimulationName = simulationName,
                             Name = itemMsg.Name,
                             OwnerObjectId = work.ObjectId
                         };
        }

        /// <summary>
        /// Parses a request to add one equation to the flowsheet; anything other than a single new
        /// item of type "Equation" returns Unknown with null data. The message's item is changed in
        /// place: missing Doubles get a default position of X 59 and Y 16, and Width and Height are
        /// set to 140 and 30 even when the client sent its own. Each activity flag present in Bools
        /// adds a child entry carrying that mode and its value.
        /// </summary>
        private MessageType ParseAddFlowsheetEquationData(out IBaseSimulationData result)
        {
            result = null;
            var msgType = MessageType.Unknown;
            if (work.NewItems.Length == 1 && work.NewItems[0].ItemType == "Equation")
            {
                string simulationName = ExtractSimulationNameFromWorkItem();
                msgType = MessageType.AddFlowsheetEquation;
                ItemMsg ItemMsg = work.NewItems[0];
                string formula = string.Empty;
                // When the key is absent TryGetValue sets formula to null, which is why the data
                // below falls back to string.Empty.
                ItemMsg.Strings?.TryGetValue("Formula", out formula);   // Dont care if it returns false since it is just a failure indication.

                ItemMsg.Doubles ??= new Dictionary<string, double>{{"X", 59},
                            {"Y", 16}};

                ItemMsg.Doubles["Width"] = 140;
                ItemMsg.Doubles["Height"] = 30;

                result = new FlowsheetEquationData
                {
                    SimulationName = simulationName,
                    Name = ItemMsg.Name,
                    Formula = formula ?? string.Empty
                };
                ((FlowsheetEquationData)result).ParseGraphicalProperties(ItemMsg);
                if (ItemMsg.Bools != null)
                {
                    bool isActive;
                    if (ItemMsg.Bools.TryGetValue("IsActiveInProcessMode", out isActive))
                    {
                        result.SimulationDataList.Add(new FlowsheetEquationData
                        {
                            Mode = "IsActiveInProcessMode",
                            IsActive = isActive
                        });
                    }
                    if (ItemMsg.Bools.TryGetValue("IsActiveInFluidFlowMode", out isActive))
                    {
                        result.SimulationDataList.Add(new FlowsheetEquationData
                        {
                            Mode = "IsActiveInFluidFlowMode",
                            IsActive = isActive
                        });
                    }
                    if (ItemMsg.Bools.TryGetValue("IsActiveInDynamicsMode", out isActive))
                    {
                        result.SimulationDataList.Add(new FlowsheetEquationData
                        {
                            Mode = "IsActiveInDynamicsMode",
                            IsActive = isActive
                        });
                    }
                }
            }
            return msgType;
        }

        /// <summary>
        /// Parses edits to existing flowsheet equations from DirtyItems. NameKey is split on '.':
        /// "Sim1.Models.Pump1" names a model, so it returns Unknown with null data, and so does a
        /// key with no dot. A key such as "Sim1.X" keeps "Sim1" as the simulation name and goes on.
        /// </summary>
        private MessageType ParseChangeFlowsheetEquationMessage(out IBaseSimulationData result)
        {
            var msgType = MessageType.Unknown;
            FlowsheetEquationData data = new FlowsheetEquationData();
            result = data;
            string[] segments = work.NameKey.Split('.');
            data.SimulationName = segments[0];
            if (segments.Length < 2 || segments[1] == "Models")
            {
                result = null;
                return MessageType.Unknown;
            }
            // Every dirty item gets an entry, even one with no recognised property. The message
            // type becomes ChangeFlowsheetEquation as soon as any item has a formula, rename or
            // activity flag, so an all-unrecognised message stays Unknown.
            foreach (ItemMsg item in work.DirtyItems)
            {
                FlowsheetEquationData itemData = new FlowsheetEquationData();
                itemData.Name = item.Name;
                itemData.ObjectId = item.ObjectId;

                if (item.Strings != null)
                {
                    string value;
                    if (item.Strings.TryGetValue("Formula", out value))
                    {
                        itemData.PropertyType = "Formula";
                        itemData.Formula = value;
                        msgType = MessageType.ChangeFlowsheetEquation;
                    }

                    // When an item carries both Formula and Rename, both values are kept but
                    // PropertyType ends up as "Rename" because this check runs second.
                    if(item.Strings.TryGetValue("Rename", out value))
                    {
                        itemData.PropertyType = "Rename";
                        itemData.Rename = value;
                        msgType = MessageType.ChangeFlowsheetEquation;
                    }
                }

                // The mode checks share one PropertyType and Mode field, so if several flags
                // arrive the last one checked (dynamics, then fluid flow, then process) sets Mode
                // and IsActive.
                if (item.Bools != null)
                {
                    bool isActive;
                    if (item.Bools.TryGetValue("IsActiveInProcessMode", out isActive))
                    {
                            itemData.PropertyType = "Mode";
                            itemData.Mode = "IsActiveInProcessMode";
                            itemData.IsActive = isActive;
                            msgType = MessageType.ChangeFlowsheetEquation;
                    }
                    if(item.Bools.TryGetValue("IsActiveInFluidFlowMode", out isActive))
                    {
                        itemData.PropertyType = "Mode";
                        itemData.Mode = "IsActiveInFluidFlowMode";
                        itemData.IsActive = isActive;
                        msgType = MessageType.ChangeFlowsheetEquation;
                    }
                    if (item.Bools.TryGetValue("IsActiveInDynamicsMode", out isActive))
                    {
                        itemData.PropertyType = "Mode";
                        itemData.Mode = "IsActiveInDynamicsMode";
                        itemData.IsActive = isActive;
                        msgType = MessageType.ChangeFlowsheetEquation;
                    }
                }
                data.SimulationDataList.Add(itemData);
            }
            return msgType;
        }

        /// <summary>
        /// Records an undo step for a connection between two models, built from a fresh header
        /// copied from the current message rather than from the message itself. The connector is
        /// added as a new item only when the message has new items and the helper finds one. An
        /// updated connector is added as a dirty item under the same kind of check on dirty items.
        /// </summary>
        private void TrackWorkItems(ConnectTwoModelsData connectTwoModelsData, ISimulationInternal simulation)
        {
            UnitOfWorkMsg uowMsg = UndoEngineUtilities.CreateUowMsgHeader(work);

            if (UndoEngineUtilities.HasNewItems(work))
            {
                var connectorWorkItem = GetConnectorWorkItem(connectTwoModelsData);
                if (connectorWorkItem != null)
                {
                    uowMsg.AddNewItem(connectorWorkItem);
                }
            }

            if (UndoEngineUtilities.HasDirtyItems(work))
            {
                var updatedConnectorWorkItem = GetUpdatedConnectorWorkItem(connectTwoModelsData);
                if (updatedConnectorWorkItem != null)
                {
                    uowMsg.AddDirtyItem(updatedConnectorWorkItem);
                }
            }

            simulation.UndoRedoService.TrackFlowsheet(uowMsg, simulation.MainIFlowsheet);
        }

        /// <summary>
        /// UserName must hold "template path$connector name", with the template path as
        /// "simulation.model.new name". For "Sim1.Pump1.Pump2$C1" the offset is 4 + 5 + 2 = 11, so
        /// the substring from 11 of the 16-character path is "Pump2". Everything after the second
        /// dot is kept, so "Sim1.Pump1.A.B" renames to "A.B". An unknown simulation leaves
        /// everything unchanged and starts no tracking.
        /// </summary>
        private void RenameModelInstance(IBaseSimulationData parsedData)
        {
            string[] segments = parsedData.UserName.Split('$');
            string templatePath = segments[0];
            string connectorName = segments[1];

            string[] templatePathSegments = templatePath.Split('.');
            string simulationName = templatePathSegments[0];
            string modelName = templatePathSegments[1];
            string newInstanceName = templatePath.Substring(simulationName.Length + modelName.Length + 2, 
                                                                                                    templatePath.Length- (simulationName.Length + modelName.Length + 2));
            
            var simulation = FindSimulation(simulationName);
        
            if (simulation != null)
            {
                var flowsheet = simulation.MainIFlowsheet;
                TrackFlowsheet(simulation);

                // The rename hands back the connector it touched; it is compared with the named
                // connector below.
                flowsheet.RenameModelInstance(modelName, newInstanceName, out ISimObject connector);

                if (!string.IsNullOrEmpty(connectorName))
                {
                    IPortConnector pConnector = flowsheet.FindConnectorByName(connectorName);
                    if (connector != pConnector) // We dont want to increment the version number twice.
                    {
                        pConnector.Revision++;
                    }

                }

                // The simulation revision rises once per rename, and clients are notified before
                // the undo step is committed.
                simulation.Revision++;
                GetSessionService().NotifyClients(simulation, work);
                CommitTrackChanges(simulation);
            }
        }

        /// <summary>
        /// Decides whether deleting the given objects calls for a new solve. Ids that do not
        /// resolve to an object are skipped. Plot references, plots, tables and thermo diagrams
        /// never need one. Canvas graphical objects need one only when they are equations, and any
        /// other object does. The loop stops at the first object that needs solving, so [plot id,
        /// equation id] returns true, while an empty list or only plots returns false.
        /// </summary>
        private bool DeletedItemsNeedsSolving(List<long> deletedItemsObjectIds, ISimulation simulation)
        {
            bool needsSolving = false;

            foreach (long objectId in deletedItemsObjectIds)
            {
                if (simulation.TryGetValueFromHandle(objectId, out ISimObject value))
                {
                    if (value is IPlotReference ||
                        value is IPlot ||
                        value is ITable ||
                        value is IInternalThermoDiagrams)
                    {
                        needsSolving = false;
                    }
                    else if (value is ICanvasGraphicalObject)
                    {
                        if (((ICanvasGraphicalObject)value).ItemType == SimObject.ItemTypes.Equation)
                        {
                            needsSolving = true;
                            break;
                        }
                    }
                    else
                    {
                        needsSolving = true;
                        break;
                    }
                }

                if (needsSolving)
                {
                    break;
                }
            }

            return needsSolving;
        }

        /// <summary>
        /// Deletes the message's items and models from the main flowsheet (tracked for undo), marks the
        /// simulation for a new analyze and solve when a deleted object takes part in it, and saves.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> DeleteItemsInSimulation(DeleteModelInSimulationData deleteModelInSimulationData, bool saveSim, ISimulation simulation)
        {
            var simulationInternal = (ISimulationInternal)simulation;
            // Deleting any model always needs a solve, which short-circuits the per-item check;
            // that check inspects the items before the delete step runs.
            var needsSolving = deleteModelInSimulationData.Models.Count > 0
                || DeletedItemsNeedsSolving(deleteModelInSimulationData.Items, simulation);

            TrackFlowsheet(simulationInternal);
            // Counts are passed so the delete step can skip each flowsheet call whose list is
            // empty.
            DeleteItemsInSimulationDeleteItem(deleteModelInSimulationData, simulationInternal.MainIFlowsheet,
                deleteModelInSimulationData.Items.Count, deleteModelInSimulationData.Models.Count);
            if (needsSolving)
            {
                simulationInternal.SetNeedsSolveAnalyzeForTopObject(true, true, false);
            }

            simulation.Revision++;
            GetSessionService().NotifyClients(simulationInternal, work);
            CommitTrackChanges(simulationInternal);
            return DeleteItemsInSimulationSave(saveSim, simulationInternal);
        }

        [MustUseReturnValue]
        private Task<Saved> DeleteItemsInSimulationSave(bool saveSim, ISimulationInternal simulation)
        {
            Task<Saved> saveSimTask = Task.FromResult(Saved.AlreadyUpToDate);
            if (saveSim)
            {
                if (simulation.ExperimentalFeatures.IsExperimentalFeatureOn("SyncSave"))
                {
                    saveSimTask = simulationManager.TrackedFFTaskFactory.Run(() => simulation.Save(true)).Unwrap();
                }
                else
                {
                    saveSimTask = simulation.Save(true);
                }
            }

            return saveSimTask;
        }

        /// <summary>
        /// Items are deleted before models, and each call is made only when its count is above
        /// zero.
        /// </summary>
        private static void DeleteItemsInSimulationDeleteItem(
            DeleteModelInSimulationData deleteModelInSimulationData,
            IFlowsheet flowsheet,
            int itemsCount,
            int modelsCount)
        {
            if (itemsCount > 0)
            {
                flowsheet.DeleteObjects(deleteModelInSimulationData.Items);
            }

            if (modelsCount > 0)
            {
                flowsheet.DeleteModelInstance(deleteModelInSimulationData.Models);
            }
        }

        /// <summary>
        /// Runs the save inside the tracked task factory and waits there with WaitMax for its
        /// result, so the returned task completes with that save's outcome.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> FfSave(ISimulationInternal simulation)
        {
            return simulationManager.TrackedFFTaskFactory.Run(() => simulation.Save(true).WaitMax().Result);
        }

        /// <summary>
        /// Applies graphical changes (position, size, style, colour, label) to models in the named
        /// simulation, inside one tracked undo step, and returns the save. An unknown simulation
        /// returns a completed AlreadyUpToDate without touching anything.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangeModelGraphicalAttribute(BaseSimulationData baseSimulationData)
        {
            ISimulationInternal simulation = FindSimulation(baseSimulationData.SimulationName);
            if (simulation != null)
            {
                IFlowsheet flowsheet = simulation.MainIFlowsheet;
                // The message is tracked on the undo service directly, and TrackFlowsheet is then
                // called as well, before any model changes.
                simulation.UndoRedoService.TrackFlowsheet(work, flowsheet);

                TrackFlowsheet(simulation);
                ChangeModels(baseSimulationData, flowsheet, simulation);

                CommitTrackChanges(simulation);
                return simulation.Save();
            }

            return Task.FromResult(Saved.AlreadyUpToDate);
        }

        /// <summary>
        /// Each entry in SimulationDataList is cast to ChangeModelGraphicalAttributeData by the
        /// foreach, so the list is expected to hold only that type. Models that cannot be found by
        /// id, or whose values already match, are skipped without a notification or revision
        /// change.
        /// </summary>
        private void ChangeModels(
            BaseSimulationData baseSimulationData,
            IFlowsheet flowsheet, 
            ISimulationInternal simulation)
        {
            foreach (ChangeModelGraphicalAttributeData message in baseSimulationData.SimulationDataList)
            {
                IModelInstance modelInstance = flowsheet.FindModelWithModelId(message.ModelInstanceId);
                if (modelInstance != null)
                {
                    if (ModelPropertiesChanged(message, modelInstance))
                    {
                        ChangeModelsGraphicalProperties(simulation, message, modelInstance);
                    }
                }
            }
        }

        /// <summary>
        /// A model counts as changed when either its graphical doubles or its graphical strings for
        /// the named graphical object differ from the requested values; the doubles are compared
        /// first.
        /// </summary>
        internal static bool ModelPropertiesChanged(ChangeModelGraphicalAttributeData changeModelGraphicalAttributeData,
            IModelInstance modelInstance)
        {
            return IsChangedDoubles(changeModelGraphicalAttributeData.DoubleProperties,
                       modelInstance.GetGraphicalDoubles(changeModelGraphicalAttributeData.GraphicalObjectName)) ||
                   IsChangedStrings(changeModelGraphicalAttributeData.StringProperties, 
                       modelInstance.GetGraphicalStrings(changeModelGraphicalAttributeData.GraphicalObjectName));
        }

        /// <summary>
        /// Only "PositionSize" applies the doubles and only "StyleColorLabel" applies the strings.
        /// Any other property type changes nothing, yet still notifies clients and bumps both
        /// revisions. Clients are notified once per changed model, before the simulation and model
        /// revisions are incremented.
        /// </summary>
        private void ChangeModelsGraphicalProperties(ISimulationInternal simulation,
            ChangeModelGraphicalAttributeData changeModelGraphicalAttributeData, IModelInstance modelInstance)
        {
            if (changeModelGraphicalAttributeData.PropertyType == "PositionSize")
            {
                modelInstance.SetGraphicalPositionSize(changeModelGraphicalAttributeData.DoubleProperties);
            }

            if (changeModelGraphicalAttributeData.PropertyType == "StyleColorLabel")
            {
                modelInstance.SetGraphicalStyleColorLabel(changeModelGraphicalAttributeData.StringProperties);
            }

            GetSessionService().NotifyClients(simulation, work);

            simulation.Revision++;
            modelInstance.Revision++;
        }
    }
}
