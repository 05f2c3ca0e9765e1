/*
 * Adds a model to the main flowsheet and wires the connectors that splice it into an existing
 * stream, and, before a single-in-single-out model is deleted, merges its two connectors into one.
 * Mutations made when canTrackUndoRedo is set follow one order: build a unit-of-work message, call
 * UndoRedoService.TrackFlowsheet, change the flowsheet, then CommitTrackChanges. Without tracking,
 * models are added directly, either synchronously or through a task the caller must keep. The
 * instance fields work, canTrackUndoRedo and sessionId are read throughout. Where a multi-port
 * model sits on one side of a merge, its user-specified values are cached before the change and
 * restored after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using MoreLinq;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    /// <summary>
    ///     UpdateUoWProcessor processes messages for UOW just like a learning module process course material.
    ///     Normally this class will converts the messages that it gets into model manipulations with the simulation.
    /// </summary>
    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        /// <summary>
        /// Bare graphical property names that count as a position, size or rotation change; lookups
        /// are case-sensitive because the set uses the default string comparer.
        /// </summary>
        private static readonly HashSet<string> PositionChangeStrGraphicalProperties =
            new HashSet<string>
            {
                @"Y", // Change Y Position
                @"X", // Change X Position
                @"Rotation", // Change Rotation
                @"Height", // Change Height
                @"Width", // Change Width
                @"Z"
            };
        /// <summary>
        /// Built once from the set above by prefixing a colon, so "Rotation" becomes ":Rotation";
        /// element order follows HashSet enumeration, which is not guaranteed.
        /// </summary>
        private static readonly string[] PositionChangeStrGraphicalPropertiesSuffix =
            PositionChangeStrGraphicalProperties.Select(b => @":" + b).ToArray();

        /// <summary>
        /// Full keys, including the graphical object path, for the connector route and
        /// direction-arrow styles.
        /// </summary>
        private static readonly string[] StyleChangeStrGraphicalProperties =
            new[]
            {
                //Change Route
                @"GD:ParentCanvas:Route",
                //Change Arrow
                @"GD:ParentCanvas:DirectionArrow"
            };

        /// <summary>
        /// Static, so one lock object is shared by every processor instance in the process.
        /// </summary>
        private static readonly object CommandLock = new object();

        /// <summary>
        /// Sets extended manual mode and enables solve sufficiency, and tells the clients (the insertion's
        /// undo notices told them it was off), before forcing one analyze-and-solve over the main flowsheet.
        /// </summary>
        private static AnalyzeAndSolveStatus TurnSosOnEmmOffAnalyzeAndSolve(ISimulation simulation, bool extendedManualMode)
        {
            ((ISimulationInternal)simulation).UpdateExtendedManualModeToAvoidMutipleAnalyzeSolve(extendedManualMode);
            ((ISimulationInternal)simulation).SolveSufficiencyMode = SolveSufficiencyEnabled.On;
            // Sent before the solve so clients learn of the new mode settings even if the solve
            // then fails.
            simulation.NotifySimulationUndoRedoUpdates();
            // Forces a solve even when no other change has marked the solution as stale.
            simulation.SolnSimulation.NeedsSolving = true;

            // The solve is scoped to the main flowsheet; a false result from AnalyzeAndSolve is
            // the only case reported as Failed.
            if (!simulation.AnalyzeAndSolve(new WorkInProgress(), false, (IModelBase)((ISimulationInternal)simulation).MainIFlowsheet))
            {
                return AnalyzeAndSolveStatus.Failed;
            }

            return AnalyzeAndSolveStatus.Succeeded;
        }

        /// <summary>
        /// Picks one of three paths: tracked for undo, plain synchronous, or asynchronous. The
        /// first two return the already-completed task; only the async path returns a pending task
        /// that also yields modelInstance through its out argument.
        /// </summary>
        [MustUseReturnValue]
        internal Task<AnalyzeAndSolveResult> AddModelToSimulation(AddModelToSimulationData addModelAndConnectorsToSimulationData,
            UnitOfWorkMsg unitOfWorkMsg, ISimulationInternal simulation,
            bool syncMode,
            out IModelInstance modelInstance)
        {
            var completeTask = AnalyzeAndSolveResult.CompletedTask;
            if (canTrackUndoRedo)
            {
                // Must run before TrackFlowsheet so the tracked message carries exactly the one
                // model item.
                var newItemsMsg = PrepareNewWork(unitOfWorkMsg);
                simulation.UndoRedoService.TrackFlowsheet(unitOfWorkMsg, simulation.MainIFlowsheet);
                // The tracked path passes no instance name, so the flowsheet picks one and it is
                // read back below.
                modelInstance = simulation.MainIFlowsheet.AddModelInstance(
                    addModelAndConnectorsToSimulationData.TemplateName, addModelAndConnectorsToSimulationData.GraphicalProperties,
                    sessionId);
                if (newItemsMsg != null)
                {
                    // Copies the generated name into the tracked item so the undo record names the
                    // real instance.
                    newItemsMsg.Name = modelInstance.GetName();
                }

                CommitTrackChanges(simulation);
            }
            else if (syncMode)
            {
                modelInstance = simulation.MainIFlowsheet.AddModelInstance(addModelAndConnectorsToSimulationData.TemplateName,
                    addModelAndConnectorsToSimulationData.GraphicalProperties, sessionId,
                    addModelAndConnectorsToSimulationData.InstanceName);
            }
            else
            {
                // modelInstance is set by this call, but the model is only ready once the returned
                // task completes.
                completeTask = simulation.MainIFlowsheet.AddModelInstanceAsync(addModelAndConnectorsToSimulationData.TemplateName,
                    addModelAndConnectorsToSimulationData.GraphicalProperties,
                    addModelAndConnectorsToSimulationData.InstanceName, out modelInstance, simulation, sessionId);
            }


            return completeTask;
        }

        /// <summary>
        /// Replaces the message's new items with one entry: the first "Model" item of the current
        /// work. First throws InvalidOperationException when work has no such item. The returned
        /// item is the one stored in the array, so setting its Name later changes the message too.
        /// </summary>
        private ItemMsg PrepareNewWork(UnitOfWorkMsg unitOfWorkMsg)
        {
            unitOfWorkMsg.NewItems = new ItemMsg[1];
            var itemMsg = work.NewItems.First(p => p.ItemType == @"Model");
            unitOfWorkMsg.NewItems[0] = itemMsg;
            return itemMsg;
        }

        /// <summary>
        /// Rewrites template-relative port names to the real instance name and reorders the entries
        /// for multi-port targets. Each named connector is then resolved to its object id and
        /// connected. The tasks are chained with With, so the result completes only after every
        /// connection.
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> AddUpdateFifoConnectors(AddModelAndConnectorsToSimulationData addModelToSimulationData,
            ISimObject instance, bool syncMode, ISimulationInternal simulation)
        {
            // Keeps the text after the last dot, e.g. "Lib.Pipes.Pipe" gives "Pipe"; a name
            // without dots is kept whole.
            var templateName = addModelToSimulationData.TemplateName.Split('.').Last();
            var connectionsData = addModelToSimulationData.AutoConnectedConnectors;
            SetActualPortInstanceName(instance, connectionsData, templateName);

            EnsureSinglePortIsPreferredOverMultiPortForDisconnect(connectionsData, simulation.MainIFlowsheet);

            var completedTask = AnalyzeAndSolveResult.CompletedTask;

            for (var i = 0; i < connectionsData.Count; i++)
            {
                var connect = connectionsData[i];

                if (connect.ConnectorName != null)
                {
                    var existingConnector = simulation.MainIFlowsheet.FindConnectorByName(connect.ConnectorName);
                    if (existingConnector != null)
                    {
                        // Lets ConnectTwoModels act on the existing connector instead of creating
                        // a new one.
                        connect.ConnectorObjectId = existingConnector.ObjectId;
                    }
                }

                // Every entry but the last is forced synchronous; e.g. with three entries and
                // syncMode false the flags are true, true, false, so only the final connection can
                // run asynchronously.
                var currentTask = ConnectTwoModels(connect, simulation, i != connectionsData.Count - 1 || syncMode);
                completedTask = completedTask.With(currentTask);
            }

            return completedTask;
        }

        /// <summary>
        /// Expects at least one named entry (an existing connector) and one unnamed entry (a
        /// connector to create); First throws otherwise. Nothing changes unless the existing
        /// connector is fully attached at both ends.
        /// </summary>
        private static void EnsureSinglePortIsPreferredOverMultiPortForDisconnect(List<ConnectTwoModelsData> connectors, IFlowsheet flowsheet)
        {
            var existingConnect = connectors.First(c => !string.IsNullOrEmpty(c.ConnectorName));
            var newConnect = connectors.First(c => string.IsNullOrEmpty(c.ConnectorName));

            var existingConnector = flowsheet.FindConnectorByName(existingConnect.ConnectorName);
            if (IsExistingConnectorValid(existingConnector))
            {
                // When the existing connector ends at a port element (a multi-port model), the two
                // entries swap roles so that connector keeps its multi-port end.
                if (((ModelKernel)existingConnector.ToPortModel).IsPortElement)
                {
                    // Values are captured first because the assignments below overwrite fields
                    // across both entries.
                    var previousFromPort = newConnect.FromPort;
                    var previousToPort = existingConnect.ToPort;
                    var previousFromReference = existingConnect.FromReference;

                    // The existing connector now leaves from the new model's port and its
                    // downstream end is cleared.
                    existingConnect.FromPort = previousFromPort;
                    existingConnect.FromReference = @"ParentCanvas";
                    existingConnect.ToPort = null;

                    // The new connector starts at the existing connector's current source and ends
                    // where the existing one used to end.
                    newConnect.FromPort = existingConnector.FromPort.RelativePath;
                    newConnect.FromReference = previousFromReference;
                    newConnect.ToPort = previousToPort;
                    newConnect.ToReference = @"ParentCanvas";

                    // Assumes the two entries sit at indices 0 and 1; the new connector is then
                    // processed first.
                    connectors[0] = newConnect;
                    connectors[1] = existingConnect;
                    // A copy of the existing entry with a placeholder source is put in front, so
                    // the list grows by one.
                    var connectFakeStream = existingConnect.Copy();
                    connectFakeStream.FromPort = @"<FromPath>";
                    connectors.Insert(0, connectFakeStream);
                }
                else
                {
                    // Plain downstream model: the new connector starts on the canvas and takes
                    // over the existing connector's ToReference, while the existing one now ends
                    // on the canvas.
                    newConnect.FromReference = @"ParentCanvas";
                    newConnect.ToReference = existingConnect.ToReference;
                    existingConnect.ToReference = @"ParentCanvas";
                }
            }
        }

        /// <summary>
        /// True only when the connector exists and all four of its ports and port models are
        /// non-null.
        /// </summary>
        private static bool IsExistingConnectorValid(IPortConnector existingConnector)
        {
            return existingConnector != null && existingConnector.FromPort != null && existingConnector.ToPort != null &&
                   existingConnector.FromPortModel != null && existingConnector.ToPortModel != null;
        }

        /// <summary>
        /// Copies the style of a connector that was cut onto the connector created in its place; it
        /// needs both new and dirty items in the current work and silently does nothing otherwise.
        /// </summary>
        private void SetStyleForConnectors(IModelBase mainFlowsheet)
        {
            if (!UndoEngineUtilities.HasNewItems(work) || !UndoEngineUtilities.HasDirtyItems(work))
            {
                return;
            }

            // The dirty item names the existing (cut) connector and the new item names the
            // connector just added.
            var existingConnector = FindConnectorFromWorkItem(work.DirtyItems, mainFlowsheet);
            var newConnector = FindConnectorFromWorkItem(work.NewItems, mainFlowsheet);

            // Either item may carry an empty name, or the name may not resolve to a connector in
            // the flowsheet.
            if (newConnector == null || existingConnector == null)
            {
                return;
            }

            SetConnectorGraphicalStrings(existingConnector, ((IModelInstance)newConnector).GraphicalContainer);
        }

        /// <summary>
        /// Copies every ParentCanvas graphical string except the two end references, which stay as
        /// the new connector already has them, e.g. a route or arrow style.
        /// </summary>
        internal static void SetConnectorGraphicalStrings(IModelInstance cutConnector, IGraphicalContainer newConnector)
        {
            var cutConnectorStrings = cutConnector.GetGraphicalStrings(@"ParentCanvas")
                .Where(graphicalString => graphicalString.Key != @"FromReference" && graphicalString.Key != @"ToReference")
                .ToDictionary(graphicalString => graphicalString.Key,
                    graphicalString => graphicalString.Value);
            // No styles to carry over, so the target is left unchanged.
            if (cutConnectorStrings.Count == 0)
            {
                return;
            }

            newConnector.GetGraphicalObject(@"ParentCanvas").UpdateStrings(cutConnectorStrings);
        }

        /// <summary>
        /// First throws if no item has strings matching IsStringDictionaryContainsConnectorWork; an
        /// item with an empty name yields null rather than a lookup.
        /// </summary>
        private static IModelBase FindConnectorFromWorkItem(IEnumerable<ItemMsg> itemMsgs,
            IModelBase mainFlowsheet)
        {
            var item = itemMsgs.First(item => item.Strings != null && IsStringDictionaryContainsConnectorWork(item.Strings));
            if (string.IsNullOrEmpty(item.Name))
            {
                return null;
            }

            return (IModelBase)mainFlowsheet.FindConnectorByName(item.Name);
        }

        /// <summary>
        /// Ordinal prefix match: with template "Valve" and instance "Valve2", "Valve.Outlet"
        /// becomes "Valve2.Outlet". Ports of other models and null ports are left unchanged, and
        /// "ValveX.Out" is not matched because the dot is part of the prefix.
        /// </summary>
        private static void SetActualPortInstanceName(ISimObject instance, List<ConnectTwoModelsData> connectionsData, string templateName)
        {
            foreach (var connectData in connectionsData)
            {
                var templateNameWithDot = templateName + @".";
                if (connectData.FromPort != null && connectData.FromPort.StartsWith(templateNameWithDot, StringComparison.Ordinal))
                {
                    var fixedPortName = string.Format(CultureInfo.InvariantCulture, @"{0}.{1}", instance.GetName(),
                        connectData.FromPort.Substring(templateNameWithDot.Length));
                    connectData.FromPort = fixedPortName;
                }

                if (connectData.ToPort != null && connectData.ToPort.StartsWith(templateNameWithDot, StringComparison.Ordinal))
                {
                    var fixedPortName = string.Format(CultureInfo.InvariantCulture, @"{0}.{1}", instance.GetName(),
                        connectData.ToPort.Substring(templateNameWithDot.Length));
                    connectData.ToPort = fixedPortName;
                }
            }
        }

        private void HandleConnectorsBeforeDeletingSISOModel(DeleteModelInSimulationData deleteModelInSimulationData, int mCount, ISimulation simulation)
        {
            // Only a single-model delete is handled; multi-model deletes skip connector merging.
            if (mCount != 1)
            {
                return;
            }

            var model = deleteModelInSimulationData.Models[0];
            // The lookup result is not checked, so modelSimObj may be the default value when the
            // handle is unknown.
            simulation.PrimaryKeyDictionary.TryGetValueFromHandle(model.ObjectId, out var modelSimObj);
            var flowSheet = simulation.MainFlowsheet;
            var (connectorToBeDeleted, connectorToBeUpdated) = flowSheet.GetSISOConnectorsToBeHandled(modelSimObj, model.Name);
            // Both connectors are needed for a merge; otherwise the model has no in/out pair to
            // join.
            if (connectorToBeDeleted == null || connectorToBeUpdated == null)
            {
                return;
            }

            // Upstream is the owner of the first connector's source; downstream is the owner of
            // the second connector's target.
            var upstreamModel = (ModelKernel)connectorToBeDeleted.FromPortModel.Owner;
            var downstreamModel = (ModelKernel)connectorToBeUpdated.ToPortModel.Owner;
            // Decides which connector is removed (updatedConnector) and which survives
            // (currentConnector), keeping the one attached to a multi-port model.
            var (isMultiPortConnectionOnTheDownStream, isMultiPortConnectionOnTheUpStream, updatedConnector,
                currentConnector) = CheckMultiPortConnectionToPreserve((connectorToBeDeleted, connectorToBeUpdated));
            // Must run before the removal so values tied to the removed connector are captured.
            var modelValuesCache = CacheModelValuesIfApplicable(simulation, upstreamModel, downstreamModel, isMultiPortConnectionOnTheDownStream, isMultiPortConnectionOnTheUpStream);

            // Read before the removal, because the removed connector's ParentCanvas reference is
            // carried over to the survivor.
            var referenceForConnnectorToBeDeleted =
                GetReferenceForStreamToBeDeleted(updatedConnector, isMultiPortConnectionOnTheDownStream);

            // Removal and reconnection are tracked with separate messages, each followed by its
            // own CommitTrackChanges.
            if (canTrackUndoRedo)
            {
                var uowDelete = PrepareRemovedWork(updatedConnector, referenceForConnnectorToBeDeleted);
                ((ISimulationInternal)simulation).UndoRedoService.TrackFlowsheet(uowDelete, ((ISimulationInternal)simulation).MainIFlowsheet);
            }

            //delete origConnector
            flowSheet.RemoveConnector(updatedConnector);
            CommitTrackChanges(simulation);

            if (canTrackUndoRedo)
            {
                // Records the port the survivor will be attached to, taken from the removed
                // connector's far end.
                var uowDirty = PrepareDirtyWork(currentConnector,
                    isMultiPortConnectionOnTheDownStream ? updatedConnector.FromPort : updatedConnector.ToPort);
                ((ISimulationInternal)simulation).UndoRedoService.TrackFlowsheet(uowDirty, ((ISimulationInternal)simulation).MainIFlowsheet);
            }

            // Sets the reference on the survivor's end that moves: From when downstream is
            // multi-port, To otherwise.
            var graphicStrings = currentConnector.GetGraphicalStrings(@"ParentCanvas");
            if (isMultiPortConnectionOnTheDownStream)
            {
                graphicStrings[@"FromReference"] = referenceForConnnectorToBeDeleted;
            }
            else
            {
                graphicStrings[@"ToReference"] = referenceForConnnectorToBeDeleted;
            }

            // Supplies a path for exactly one end and null for the other, so the survivor's
            // multi-port end is not given a new path.
            flowSheet.ReconnectConnector(currentConnector,
                isMultiPortConnectionOnTheDownStream ? updatedConnector.FromPort.RelativePath : null,
                isMultiPortConnectionOnTheDownStream ? null : updatedConnector.ToPort.RelativePath);

            // Restores after the reconnect so the cached names can be mapped onto the surviving
            // connector.
            RestoreModelValuesIfApplicable(simulation, upstreamModel, downstreamModel, updatedConnector, currentConnector, isMultiPortConnectionOnTheDownStream, isMultiPortConnectionOnTheUpStream, modelValuesCache);

            flowSheet.RestorePortStartEndPointAfterReconnect(currentConnector, updatedConnector, isMultiPortConnectionOnTheDownStream);

            CommitTrackChanges(simulation);

        }

        /// <summary>
        /// Renames entries keyed by the removed connector's display name to the survivor's name,
        /// then restores them on the same model chosen by CacheModelValuesIfApplicable; nothing is
        /// restored when neither side is multi-port.
        /// </summary>
        private static void RestoreModelValuesIfApplicable(ISimulation simulation, ModelKernel upstreamModel, ModelKernel downstreamModel,
             IPortConnector connectorToBeDeleted, IPortConnector connectorToBeUpdated, bool isMultiPortConnectionOnTheDownStream, bool isMultiPortConnectionOnTheUpStream, ModelUserSpecifiedVarsParamsHelper modelValuesCache)
        {
            modelValuesCache?.UpdateNamesForDeletedConnector(connectorToBeDeleted.GetConnectorDisplayName(), connectorToBeUpdated.GetConnectorDisplayName());
            if (isMultiPortConnectionOnTheDownStream)
            {
                upstreamModel.RestoreFromCache(simulation, modelValuesCache);
            }
            else if (isMultiPortConnectionOnTheUpStream)
            {
                downstreamModel.RestoreFromCache(simulation, modelValuesCache);
            }
        }

        /// <summary>
        /// Caches the model opposite the multi-port side; the downstream check wins when both sides
        /// are multi-port, and null is returned when neither is.
        /// </summary>
        private static ModelUserSpecifiedVarsParamsHelper CacheModelValuesIfApplicable(ISimulation simulation, ModelKernel upstreamModel, ModelKernel downstreamModel,
            bool isMultiPortConnectionOnTheDownStream, bool isMultiPortConnectionOnTheUpStream)
        {
            ModelUserSpecifiedVarsParamsHelper modelValuesCache = null;
            if (isMultiPortConnectionOnTheDownStream)
            {
                modelValuesCache = upstreamModel.CacheOverridesOnModel(simulation);
            }
            else if (isMultiPortConnectionOnTheUpStream)
            {
                modelValuesCache = downstreamModel.CacheOverridesOnModel(simulation);
            }

            return modelValuesCache;
        }

        /// <summary>
        /// Item1 is the connector to delete, Item2 the one to update. If Item2 ends at a port
        /// element, Item1 is removed and Item2 kept; otherwise Item2 is removed and Item1 kept,
        /// even when neither side is multi-port.
        /// </summary>
        private (bool isMultiPortConnectionOnTheDownStream, bool isMultiPortConnectionOnTheUpStream,
            IPortConnector updatedConnector,
            IPortConnector currentConnector) CheckMultiPortConnectionToPreserve((IPortConnector, IPortConnector) connectorsToBeHandled)
        {
            var isMultiPortConnectionOnTheDownStream = ((ModelKernel)connectorsToBeHandled.Item2.ToPortModel).IsPortElement;
            var isMultiPortConnectionOnTheUpStream = ((ModelKernel)connectorsToBeHandled.Item1.FromPortModel).IsPortElement;
            IPortConnector updatedConnector = null;
            IPortConnector currentConnector = null;
            if (isMultiPortConnectionOnTheDownStream)
            {
                updatedConnector = connectorsToBeHandled.Item1;
                currentConnector = connectorsToBeHandled.Item2;
            }
            else
            {
                updatedConnector = connectorsToBeHandled.Item2;
                currentConnector = connectorsToBeHandled.Item1;
            }

            return (isMultiPortConnectionOnTheDownStream, isMultiPortConnectionOnTheUpStream, updatedConnector,
                currentConnector);
        }

        /// <summary>
        /// Returns the prior state for a later restore; prevSolveSufficiency is true when solve
        /// sufficiency was already Off. Each setting is written only when it actually changes.
        /// </summary>
        private static (bool prevSolveSufficiency, bool prevExtendedManualMode) TurnSOSOff_EMMOn(ISimulation simulation)
        {
            var prevSolveSufficiency = ((ISimulationInternal)simulation).SolveSufficiencyMode == SolveSufficiencyEnabled.Off;
            var prevExtendedManualMode = simulation.IsExtendedManualMode;

            if (!prevSolveSufficiency)
            {
                ((ISimulationInternal)simulation).SolveSufficiencyMode = SolveSufficiencyEnabled.Off;
            }

            if (!prevExtendedManualMode)
            {
                ((ISimulationInternal)simulation).UpdateExtendedManualModeToAvoidMutipleAnalyzeSolve(true);
            }

            return (prevSolveSufficiency, prevExtendedManualMode);
        }

        /// <summary>
        /// Reads FromReference when downstream is multi-port and ToReference otherwise; a null
        /// dictionary or a missing key gives "ParentCanvas".
        /// </summary>
        private static string GetReferenceForStreamToBeDeleted(IPortConnector connector, bool isMultiPortConnectionOnTheDownStream)
        {
            var graphicStrings = connector.GetGraphicalStrings(@"ParentCanvas");
            var key = isMultiPortConnectionOnTheDownStream ? @"FromReference" : @"ToReference";

            if (graphicStrings?.TryGetValue(key, out var referenceForConnnectorToBeDeleted) == true)
            {
                return referenceForConnnectorToBeDeleted;
            }

            return @"ParentCanvas";
        }

        /// <summary>
        /// The item carries only the port path under "ToPort" plus the connection-model flag, and
        /// the header is copied from the current work.
        /// </summary>
        private UnitOfWorkMsg PrepareDirtyWork(ISimObject simObject, RelativeKey key)
        {
            var unitOfWorkMsg = UndoEngineUtilities.CreateUowMsgHeader(work);
            var itemMsg = GenerateItemMsgVisitor.CreateEmptyItemMsg(simObject);
            itemMsg.Strings = new Dictionary<string, string>
            {
                { @"ToPort", key.RelativePath }
            };
            itemMsg.Bools = new Dictionary<string, bool>
            {
                { @"IsConnectionModel", simObject is IConnectionModel }
            };
            unitOfWorkMsg.AddDirtyItem(itemMsg);
            return unitOfWorkMsg;
        }

        /// <summary>
        /// Marks the connector as removed, with its implementation type and end reference, under a
        /// header copied from the current work.
        /// </summary>
        private UnitOfWorkMsg PrepareRemovedWork(ISimObject simObject, string toReference)
        {
            var unitOfWorkMsg = UndoEngineUtilities.CreateUowMsgHeader(work);
            var itemMsg = GenerateItemMsgVisitor.CreateEmptyItemMsg(simObject);
            itemMsg.Strings = new Dictionary<string, string>
            {
                { @"Implementation", @"Connector" },
                { @"ToReference", toReference }
            };
            itemMsg.Bools = new Dictionary<string, bool>
            {
                { @"IsConnectionModel", simObject is IConnectionModel }
            };
            unitOfWorkMsg.AddRemovedItem(itemMsg);
            return unitOfWorkMsg;
        }

        /// <summary>
        /// Finds the parameter by its flattened name in the main flowsheet. modelInstance is the
        /// flowsheet derived from the parameter's owner, or null when no parameter is found, in
        /// which case the method also returns null.
        /// </summary>
        internal static IParameterInstance DeterminePrimaryKeyDictionary(ChangeParameterData changeParameterData, ISimulation simulation, out IModelBase modelInstance)
        {
            var parameter = ((ISimulationInternal)simulation).MainIFlowsheet.FindParameter(changeParameterData.ParameterFlattenName);

            modelInstance = parameter != null ? (IModelBase)NewCode.Simulation.GetFlowsheetIfModelIsFlowsheetModelKernel(parameter.Owner) : null;
            return parameter;
        }
    }
}
