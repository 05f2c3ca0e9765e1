/*
 * Applies parts of the processor's current unit-of-work message (`work`) to a simulation:
 * extension submodels on a model kernel, snapshots, flowsheet equations, graphical objects and
 * flowsheet display preferences, plus thin wrappers that time other operations. Most handlers that
 * change the model follow one order: stop integrating, start undo/redo tracking when
 * `canTrackUndoRedo` allows it, make the change, raise revision counters, analyze and solve, save,
 * then commit the tracked changes. Each save is chained onto a `Task<Saved>` with `With`, so the
 * caller gets one task covering every save. Handlers also write the server's object id, name and
 * revision back into the item message.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using NewCode;
    using ModelKernel = NewCode.ModelKernel;
    using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Repository.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SolutionEngine;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Saving;
    using JetBrains.Annotations;
    using Seq = Ixvoto.Utilities.Saving;

    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        /// <summary>
        /// Looks up the owning kernel, then an extension model on it whose name matches the removed
        /// item. If either lookup fails, the incoming `result` is returned as it is. When the
        /// kernel is found, integration has already been stopped and tracking started before the
        /// model lookup.
        /// </summary>
        private Task<Seq.Saved> RemoveExtensionModel(ISimulation simulation, Task<Seq.Saved> result, ItemMsg removedItem)
        {
            // The kernel comes from the unit of work's name key, not from the removed item.
            var modelKernel = GetOwnerModelKernel(simulation, work);

            if (modelKernel == null)
                return result;

            simulation.StopIntegrating();

            // Tracking starts before the kernel is changed; SolveSaveAndTrackAction commits it
            // after the save.
            if (canTrackUndoRedo)
                simulation.SimulationUndoRedo.Track(work, modelKernel);

            var modelKernelObj = (ModelKernel)modelKernel;
            // Only models flagged as extension models are considered, and the first name match
            // wins, ignoring case: a removed item named "heater1" matches a model named "Heater1".
            var extensionModel = modelKernelObj.Models.FirstOrDefault(b => b.ExtensionModel && b.Name.Equals(removedItem.Name, StringComparison.OrdinalIgnoreCase));

            if (extensionModel == null)
                return result;

            // The model type is copied into the message before deletion, while the model still
            // exists to read it from.
            removedItem.ModelType = extensionModel.ModelType;
            modelKernelObj.DeleteSubmodel((NewCode.Simulation)simulation,extensionModel.Type);
            
            result = SolveSaveAndTrackAction(simulation, result);
            
            // The flowsheet variable revision is raised after the solve and save here, whereas
            // AddExtensionModel raises it before them.
            simulation.FlowsheetVarsRevId += 1;
            return result;
        }

        /// <summary>
        /// Resolves the requested model type on the main flowsheet and instantiates it on the
        /// owning kernel under the requested name. If the kernel is not found or instantiation
        /// returns null, the incoming `result` is returned unchanged.
        /// </summary>
        private Task<Seq.Saved> AddExtensionModel(ISimulation simulation, Task<Seq.Saved> result, ItemMsg newItem)
        {
            var modelKernel = GetOwnerModelKernel(simulation, work);

            if (modelKernel == null)
                return result;

            simulation.StopIntegrating();

            if (canTrackUndoRedo)
                simulation.SimulationUndoRedo.Track(work, modelKernel);

            var modelType = (IModelType)simulation.MainFlowsheet.FindModelType(newItem.ModelType);
            var instantiatedModel = modelKernel.InstantiateExtendedSubModel(simulation, modelType, newItem.Name);

            if (instantiatedModel == null)
                return result;

            // The instantiated model's name can differ from the one requested, so the id, name and
            // revision are written back for the clients.
            newItem.ObjectId = instantiatedModel.ObjectId;
            newItem.Name = instantiatedModel.Name;
            newItem.ObjectRevision = instantiatedModel.Revision;

            // Both counters rise by one, before the solve and save.
            modelKernel.Revision += 1;
            simulation.FlowsheetVarsRevId += 1;

            result = SolveSaveAndTrackAction(simulation, result);
            return result;
        }

        /// <summary>
        /// Shared tail of both extension handlers. It marks the top object as needing analysis and
        /// solving, solves synchronously with a fresh WorkInProgress, and chains `Save(true)` onto
        /// `result`. The undo/redo commit comes last, after the save.
        /// </summary>
        private Task<Seq.Saved> SolveSaveAndTrackAction(ISimulation simulation, Task<Seq.Saved> result)
        {
            simulation.SetNeedsSolveAnalyzeForTopObject(true, true, false);
            simulation.AnalyzeAndSolve(new WorkInProgress());
            result = result.With(simulation.Save(true));

            if (canTrackUndoRedo)
                simulation.SimulationUndoRedo.CommitTrackChanges();

            return result;
        }

        /// <summary>
        /// Drops the first two levels of the unit of work's name key and looks up the remaining
        /// name on the main flowsheet. Callers treat a null result as "no owning kernel" and do
        /// nothing.
        /// </summary>
        private IModelBase GetOwnerModelKernel(ISimulation simulation, UnitOfWorkMsg work)
        {
            var modelKernelName = NameKey.DiscardFirstTwoLevels(work.NameKey);
            return simulation.MainFlowsheet.FindModelKernel(modelKernelName);
        }

        /// <summary>
        /// The branches are exclusive, in this order: dirty items update existing snapshots, new
        /// items create one, removed items delete one. If none of the three lists is set, a
        /// completed task holding zero is returned and nothing is saved or sent.
        /// </summary>
        private Task<Seq.Saved> ProcessSnapshotActions(ISimulationInternal sim)
        {
            var saved = Task.FromResult((Seq.Saved)0);
            if (work.DirtyItems != null)
            {
                // A foreach variable cannot be passed by ref, so each item is copied into
                // `itemMsg`. The index lets the updated copy be stored back into the same array
                // slot.
                var i = 0;
                foreach (var item in work.DirtyItems)
                {
                    var itemMsg = item;
                    // Snapshots are keyed in the Sim namespace as the unit of work's name key, a
                    // dot, then the item name. Items with no matching snapshot are skipped.
                    var snapshotNameKey = new NameKey(NamespaceKey.NamespacePrefix.Sim, work.NameKey + "." + itemMsg.Name);
                    ISimObject snapshot;
                    if (sim.PrimaryKeyDictionary.TryGetValueFromName(snapshotNameKey, out snapshot))
                    {
                        // An item with strings is a rename or a description change. An item
                        // without strings carries snapshot values, which are applied with
                        // undo/redo tracking.
                        if (itemMsg.Strings != null)
                        {
                            string newSnapshotName;
                            // A "Rename" entry (the key the clients rename with) takes precedence:
                            // when it is present, any description in the same message is not applied.
                            if (itemMsg.Strings.TryGetValue("Rename", out newSnapshotName))
                            {
                                SimManager.LogUserCommand((ISimulation)sim, "rename snapshot from " + snapshot.Name + " to " + newSnapshotName, false);
                                sim.RenameSnapshot(work, snapshot.Name, newSnapshotName);
                            }
                            else
                            {
                                string snapshotDescription;
                                if (itemMsg.Strings.TryGetValue(Description, out snapshotDescription))
                                {
                                    ((Snapshot)snapshot).UpdateDescription(snapshotDescription, (ISimulation)sim, work);
                                }
                            }
                        }
                        else
                        {
                            if (canTrackUndoRedo)
                                ((ISimulation)sim).SimulationUndoRedo.Track(work, sim);

                            // UpdateFromUnitOfWorkDirtyItems may alter the message through the ref
                            // parameter. Its save task joins the chain.
                            saved = saved.With(((Snapshot) snapshot).UpdateFromUnitOfWorkDirtyItems(ref itemMsg));
                            work.DirtyItems[i] = itemMsg;
                        }
                    }

                    // The index advances for every item, matched or not, so it stays aligned with
                    // the array.
                    ++i;
                }

                ((IServerManagers)((ISimulation)sim).SimManager).Communication.NotifyClients(this, work);
                // Clients are notified and the simulation is saved after the loop, even when no
                // item matched a snapshot.
                saved = saved.With(sim.Save());
            }
            else if (work.NewItems != null)
            {
                // Only the first new item is read. The snapshot comes from the unit of work and
                // the undo/redo flag.
                var itemMsg = work.NewItems[0];
                var snapshot = sim.CreateSnapshot(work, canTrackUndoRedo);
                SimManager.LogUserCommand((ISimulation)sim, "create snapshot " + snapshot.Name, true);
                // The clients are told of the new snapshot as its item (the client's simulation adds it).
                work.NewItems = new[] { GenerateItemMsgVisitor.GenerateItemMsg(snapshot) };
                ((IServerManagers)((ISimulation)sim).SimManager).Communication.NotifyClients(this, work);
                saved = saved.With(sim.Save());
            }
            else if (work.RemovedItems != null)
            {
                // Only the first removed item's name goes into the log, while RemoveSnapshot
                // receives the whole unit of work.
                SimManager.LogUserCommand((ISimulation)sim, "delete snapshot " + work.RemovedItems[0].Name, true);
                sim.RemoveSnapshot(work);
                // The clients are told of the removed snapshot, as of a new one above.
                ((IServerManagers)((ISimulation)sim).SimManager).Communication.NotifyClients(this, work);
                saved = saved.With(sim.Save(false));
            }
            return saved;
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessGeneral()
        {
            // The timing block is disposed as soon as GeneralProcess returns its task. It
            // therefore measures only the synchronous part of the work, not the completion of the
            // returned task. The same holds for the other non-async wrappers below.
            using (LogUtilities.DiagTimeReport.Measure.Block("Handle General Process", nameof(ProcessGeneral)))
            {
                return GeneralProcess();
            }
        }

        /// <summary>
        /// Returns a completed zero task if the named simulation is not loaded. Otherwise it adds
        /// the equation, writes its identity into the first new item, applies the mode flags and
        /// solves the main flowsheet only. The method expects `work.NewItems` to hold at least one
        /// item.
        /// </summary>
        [MustUseReturnValue]
        private Task<Seq.Saved> AddFlowsheetEquation(FlowsheetEquationData addFlowsheetEquationData)
        {
            Task<Seq.Saved> saved = Task.FromResult((Seq.Saved)0);
            ISimulation sim = simulationManager.FindSimulation(addFlowsheetEquationData.SimulationName);

            if (sim == null)
            {
                return saved;
            }

            IInternalFlowsheet flowsheet = sim.MainFlowsheet;
            // Tracking starts before integration stops and before the equation is added, so the
            // add can be undone.
            TrackFlowsheet(sim);
            sim.StopIntegrating();

            var flowsheetEquation = flowsheet.AddFlowsheetEquation(addFlowsheetEquationData.Name, addFlowsheetEquationData.Formula, addFlowsheetEquationData.GraphicalProperties);

            var itemMsgFragment = work.NewItems[0];
            itemMsgFragment.ObjectId = flowsheetEquation.ObjectId;
            itemMsgFragment.Name = flowsheetEquation.Name;
            itemMsgFragment.ObjectRevision = flowsheetEquation.Revision;

            // Each entry sets one mode flag. A mode string other than the three listed is ignored,
            // and the flag keeps whatever AddFlowsheetEquation gave it.
            foreach (FlowsheetEquationData data in addFlowsheetEquationData.SimulationDataList)
            {
                switch (data.Mode)
                {
                    case "IsActiveInProcessMode":
                        flowsheetEquation.IsActiveInProcessMode = data.IsActive;
                        break;
                    case "IsActiveInFluidFlowMode":
                        flowsheetEquation.IsActiveInFluidFlowMode = data.IsActive;
                        break;
                    case "IsActiveInDynamicsMode":
                        flowsheetEquation.IsActiveInDynamicsMode = data.IsActive;
                        break;
                }
            }

            // Runs after all flags are set, so the flowsheet sees the final combination of modes.
            flowsheet.UpdateFlowsheetEqnForModes(flowsheetEquation);

            flowsheet.Revision += 1;
            
            sim.SetNeedsSolveAnalyzeForTopObject(true, true, false);
            // Solving is limited to the main flowsheet, unlike the extension handlers, which solve
            // without a model argument.
            sim.AnalyzeAndSolve(new WorkInProgress(), modelToSolve: flowsheet);
            saved = saved.With(sim.Save());
            CommitTrackChanges(sim);
            return saved;
        }

        /// <summary>
        /// Each entry names an equation by object id or, ignoring case, by name; the first equation
        /// matching either is used. Entries with no match, or with a property type other than
        /// Formula, Rename or Mode, are skipped.
        /// </summary>
        [MustUseReturnValue]
        private Task<Seq.Saved> ChangeFlowsheetEquation(FlowsheetEquationData flowsheetEquationData)
        {
            Task<Seq.Saved> saved = Task.FromResult((Seq.Saved)0);
            ISimulation sim = simulationManager.FindSimulation(flowsheetEquationData.SimulationName);

            if (sim == null)
            {
                return saved;
            }

            IInternalFlowsheet flowsheet = sim.MainFlowsheet;
            sim.StopIntegrating();

            // Solving, saving and committing happen only if at least one entry changed an
            // equation. Otherwise the completed zero task is returned.
            var isEquationChanged = false;

            foreach (FlowsheetEquationData parsedData in flowsheetEquationData.SimulationDataList)
            {
                IFlowsheetEquation flowsheetEquation = (IFlowsheetEquation)sim.MainFlowsheet.GetEquations().FirstOrDefault(b => b.ObjectId == parsedData.ObjectId || string.Equals(b.Name, parsedData.Name, StringComparison.OrdinalIgnoreCase));

                if (flowsheetEquation == null)
                {
                    continue;
                }

                switch (parsedData.PropertyType)
                {
                    case "Formula":
                        // Tracking starts in each recognized case, just before that change.
                        TrackFlowsheet(sim);
                        flowsheet.ChangeFlowsheetEquation(flowsheetEquation, parsedData.Formula);
                        isEquationChanged = true;
                        break;
                    case "Rename":
                        TrackFlowsheet(sim);
                        flowsheet.RenameFlowsheetEquation(flowsheetEquation, parsedData.Rename);
                        isEquationChanged = true;
                        break;
                    
                    case "Mode":
                        TrackFlowsheet(sim);
                        flowsheet.ChangeFlowsheetEquation(flowsheetEquation, parsedData.Mode, parsedData.IsActive);
                        isEquationChanged = true;
                        break;
                }
            }

            if (isEquationChanged)
            {
                sim.SetNeedsSolveAnalyzeForTopObject(true, true, false);
                sim.AnalyzeAndSolve(new WorkInProgress(), modelToSolve: flowsheet);
                saved = saved.With(sim.Save());
                CommitTrackChanges(sim);
            }

            return saved;
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ProcessAddModelAndConnectorsToSimulation(
            [NotNull] object parsedResult,
            bool syncMode,
            ISimulationInternal simulation)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("AddModelAndConnectors", nameof(ProcessAddModelAndConnectorsToSimulation)))
            {
                // Casts the untyped parse result to the data type this handler expects. A parse
                // result of another type throws InvalidCastException, as in the other Process
                // wrappers.
                return AddModelAndConnectorsToSimulation((AddModelAndConnectorsToSimulationData)parsedResult, syncMode, simulation);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessChangeModelType([NotNull]  object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Change Model Type", nameof(ProcessChangeModelType)))
            {
                return ChangeModelType((ChangeModelTypeData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessChangeVariable([NotNull] object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Change Variable Value", nameof(ProcessChangeVariable)))
            {
                return ChangeVariable((ChangeVariableData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ResetValuesToDefault()
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Reset Values To Default", ResetValuesToDefaultKey))
            {
                return ResetValues();
            }
        }
        
        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessSetPortConnectorPositions([NotNull] object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Set PortConnector Positions", nameof(ProcessSetPortConnectorPositions)))
            {
                return SetPortConnectorPositions((SetPortConnectorPositionsData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessDisconnectPortConnection([NotNull] object parsedResult, bool solveAndSave)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Disconnect Model", nameof(ProcessDisconnectPortConnection)))
            {
                return DisconnectPortConnection((DisconnectPortConnectionData)parsedResult, solveAndSave);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessDeleteItemsOnFlowsheet([NotNull] object parsedResult, bool solveAndSave, ISimulationInternal sim)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Delete Model", nameof(ProcessDeleteItemsOnFlowsheet)))
            {
                return DeleteItemsInSimulation((DeleteModelInSimulationData)parsedResult, solveAndSave, (ISimulation)sim);
            }
        }

        /// <summary>
        /// The only wrapper that returns no task. The rename produces no save task for the caller
        /// to chain.
        /// </summary>
        private void ProcessRenameModelInstance([NotNull] IBaseSimulationData parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Rename Model", nameof(ProcessRenameModelInstance)))
            {
                RenameModelInstance(parsedResult);
            }
        }

        /// <summary>
        /// With more than one dirty item, `parsedResult` is ignored. Each item that has a FromPort
        /// or ToPort string is parsed again, and only those parsed as ConnectTwoModels are
        /// connected. With three dirty items, where two carry port keys and parse as connections,
        /// ConnectTwoModels runs twice and the third item is skipped.
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ProcessConnectTwoModels(
            [NotNull] object parsedResult,
            bool syncMode,
            bool solveAndSave,
            ISimulationInternal simulation)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Connect Model", nameof(ProcessConnectTwoModels)))
            {
                if (work.DirtyItems != null && work.DirtyItems.Length > 1)
                {
                    // The chain starts from an already completed result, so an empty or unmatched
                    // set of items yields a finished task.
                    var saved = AnalyzeAndSolveResult.CompletedTask;

                    foreach (var itemMsg in work.DirtyItems)
                    {
                        if (itemMsg.Strings != null && (itemMsg.Strings.ContainsKey("FromPort") || itemMsg.Strings.ContainsKey("ToPort")))
                        {
                            if (ParseDisconnectPortConnectionMessage(out IBaseSimulationData retVal, itemMsg) ==
                                MessageType.ConnectTwoModels)
                            {
                                ConnectTwoModelsData connectTwoModelsData = (ConnectTwoModelsData)retVal;
                                saved = saved.With(ConnectTwoModels(connectTwoModelsData, simulation, syncMode, solveAndSave));
                            }
                        }
                    }
                    return saved;
                }

                // With zero or one dirty item, the single parse result is used directly.
                return ConnectTwoModels((ConnectTwoModelsData)parsedResult, simulation, syncMode, solveAndSave);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessAddShape([NotNull] object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Add Shape", nameof(ProcessAddShape)))
            {
                return AddShape((AddShapeData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessAddVariableReference([NotNull] object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Add Variable Reference", nameof(ProcessAddVariableReference)))
            {
                return AddVariableReference((AddVariableReferenceData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessAddTrend([NotNull] object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Add Trend", nameof(ProcessAddTrend)))
            {
                return AddTrend((AddPlotData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessAddModelReference([NotNull] object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Add Model Reference", nameof(ProcessAddModelReference)))
            {
                return AddModelReference((AddModelReferenceData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessAddTrendReference([NotNull] object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Add Trend Reference", nameof(ProcessAddTrendReference)))
            {
                return AddTrendReference((AddPlotData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessUpdatePreferences(ISimulationInternal simulation)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Process Update Preferences", nameof(ProcessUpdatePreferences)))
            {
                return UpdatePreferences(simulation);
            }
        }

        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessAddGraphicalObject(ISimulationInternal simulation)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Process Add Graphical Object", nameof(ProcessAddGraphicalObject)))
            {
                return AddGraphicalObject(simulation);
            }
        }

        /// <summary>
        /// Handles only new items whose type is "GraphicalObject"; other items are left as they
        /// are. The save and commit run even when no graphical object was added.
        /// </summary>
        private Task<Seq.Saved> AddGraphicalObject(ISimulationInternal simulation)
        {
            foreach (ItemMsg item in work.NewItems)
            {
                if (item.ItemType == "GraphicalObject")
                {
                    // The owner is found in two steps: its name is taken from the item's strings
                    // and resolved to a child of the main flowsheet, then that object id is
                    // resolved through the primary key dictionary. The owner must be a Submodel
                    // for the casts below.
                    var ownerObjectId = simulation.MainIFlowsheet.GetChildByName(item.Strings[OwnerObjectName]).ObjectId;
                    simulation.PrimaryKeyDictionary.TryGetValueFromHandle(ownerObjectId, out ISimObject ownerObject);
                    var graphicalObject = ((Submodel)ownerObject).GraphicalContainer.AddGraphicalObject((Submodel)ownerObject, item.Name);
                    item.ObjectId = graphicalObject.ObjectId;
                    item.Name = graphicalObject.Name;
                    item.ObjectRevision = graphicalObject.Revision;
                    // The item's remaining properties are loaded onto the new object after the id,
                    // name and revision have been written back.
                    LoadFromItemMsgVisitor.LoadFrom(-1, graphicalObject, item);
                }
            }
            var saved = simulation.Save(false);
            CommitTrackChanges(simulation);
            return saved;
        }

        /// <summary>
        /// Reads only the first dirty item's strings. Each of the four keys is optional, and an
        /// absent key leaves that flowsheet flag unchanged. bool.Parse accepts "true" or "false" in
        /// any letter case and throws FormatException for any other text. No analyze or solve runs;
        /// the flowsheet is only saved.
        /// </summary>
        private Task<Seq.Saved> UpdatePreferences(ISimulationInternal simulation)
        {
            IFlowsheet flowsheet = simulation.MainIFlowsheet;
            Dictionary<string, string> stringsDictionary = work.DirtyItems[0].Strings;
            if (stringsDictionary.TryGetValue(ShowConnectorLabel, out string value))
            {
                flowsheet.ShowConnectorLabel = bool.Parse(value);
            }
            if (stringsDictionary.TryGetValue(ShowModelLabel, out string value1))
            {
                flowsheet.ShowModelLabel = bool.Parse(value1);
            }
            if (stringsDictionary.TryGetValue(IsLabelPositionLocked, out string value2))
            {
                flowsheet.IsLabelPositionLocked = bool.Parse(value2);
            }
            if (stringsDictionary.TryGetValue(AvoidObstacles, out string value3))
            {
                flowsheet.AvoidObstacles = bool.Parse(value3);
            }
            return simulation.Save(false);
        }
        
        [MustUseReturnValue]
        private Task<Seq.Saved> ProcessAddProfileReference([NotNull] object parsedResult)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Add Profile Reference", nameof(ProcessAddProfileReference)))
            {
                return AddProfileReference((AddPlotData)parsedResult);
            }
        }

        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ProcessAddModelOrPortToSimulation([NotNull] object parsedResult, bool syncMode, [NotNull]ItemMsg item)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Add New Model", nameof(ProcessAddModelOrPortToSimulation)))
            {
                return AddModelOrPortToSimulation((AddModelToSimulationData)parsedResult, syncMode, item);
            }
        }
        
        /// <summary>
        /// A null request yields no simulation. Otherwise the simulation is looked up by the name
        /// the request carries.
        /// </summary>
        private ISimulationInternal ProcessFindSimulation([CanBeNull]BaseSimulationData data)
        {
            if (data != null)
            {
                var simulationName = data.SimulationName;
                return FindSimulation(simulationName);
            }

            return null;
        }

        /// <summary>
        /// The only wrapper that awaits. Its timing block therefore stays open until the add
        /// completes, and ConfigureAwait(true) resumes on the captured context.
        /// </summary>
        [MustUseReturnValue]
        private async Task<AnalyzeAndSolveResult> ProcessAddModelAndModelReferencesToSimulation([NotNull] object parsedResult, ItemMsg item)
        {
            using (LogUtilities.DiagTimeReport.Measure.Block("Add New Model and Model References", nameof(ProcessAddModelAndModelReferencesToSimulation)))
            {
                return await AddModelAndModelReferencesToSimulation((AddModelAndModelReferenceToSimulationData)parsedResult, item).ConfigureAwait(true);
            }
        }
    }
}
