/*
 * Applies one incoming unit of work, held in the `work` field, to a simulation and returns a task
 * for its save or solve result. ProcessUnitOfWork holds CommandLock and the simulation's
 * downgradeable write lock, and Process does the work inside them. Process can turn automatic
 * solving off, then hands the message either to a parser registered for its MessageType or to
 * ProcessSwitch, which calls one handler per message type. Batch messages re-enter ProcessSwitch
 * once per item, and every handler's task is folded into one result with With. The same instance
 * fields (`work`, `canTrackUndoRedo`, `simulationManager`) are read by all handlers, so `work`
 * must be set before ProcessUnitOfWork is called.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using MoreLinq.Extensions;
using NewCode;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Thermo.External.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        /// <summary>
        /// Adds one variable or parameter to the main flowsheet of the named simulation, using the
        /// first entry of the work's NewItems. It then writes the assigned id, name and revision
        /// back into that item, solves and saves. If no simulation has that name, nothing changes
        /// and the task carries Saved.False.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddFlowsheetVariableOrParameterWithoutReference(AddFlowsheetVariableData addFlowsheetVariableData)
        {
            // The result stays Saved.False unless the save below fails or has not finished:
            // With keeps the first value when the save completes normally.
            Task<Saved> res = Task.FromResult(Saved.False);
            ISimulation simulation = this.simulationManager.FindSimulation(addFlowsheetVariableData.SimulationName);

            if (simulation != null)
            {
                IInternalFlowsheet flowsheet = simulation.MainFlowsheet;

                // Tracking begins before any change, and the commit comes after the solve below.
                // Everything in between is recorded as one undo step, so both calls must stay
                // around every mutation.
                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.Track(this.work, flowsheet);
                }

                simulation.StopIntegrating();

                // Only the first new item is read, so NewItems must hold at least one entry and
                // any further entries are ignored here.
                ItemMsg item = this.work.NewItems[0];
                ISimObject newObj = null;
                // The comparison ignores case, so "variable" and "VARIABLE" also take this branch.
                if (item.ItemType.Equals("Variable", StringComparison.OrdinalIgnoreCase))
                {
                    IVariableInstance newVar = flowsheet.AddVariable(item.Name, addFlowsheetVariableData.VarType);

                    if (item.Strings != null && item.Strings.TryGetValue("DisplayUnits", out string uom))
                    {
                        newVar.UpdateDisplayUnits(uom, true, simulation);
                    }

                    // Each mode flag is applied only when its key is present. For example, Bools
                    // holding just {"Process": true} changes the specification for Process mode
                    // and leaves FluidFlow and Dynamics as they were.
                    if (item.Bools != null)
                    {
                        if (item.Bools.TryGetValue("Process", out bool specProcess))
                        {
                            newVar.UpdateIsSpecifiedInMode(SimulationMode.Process, specProcess, null, simulation);
                        }

                        if (item.Bools.TryGetValue("FluidFlow", out bool specFluid))
                        {
                            newVar.UpdateIsSpecifiedInMode(SimulationMode.FluidFlow, specFluid, null, simulation);
                        }

                        if (item.Bools.TryGetValue("Dynamics", out bool specDynamic))
                        {
                            newVar.UpdateIsSpecifiedInMode(SimulationMode.Dynamics, specDynamic, null, simulation);
                        }

                        // The value is applied only when IsSetByUser is sent, and it goes to the
                        // simulation's current mode. Whenever IsSetByUser is present, Doubles must
                        // also hold "Value", because its indexer is read without a check.
                        if (item.Bools.TryGetValue("IsSetByUser", out bool isUserSet))
                        {
                            newVar.UpdateValue(item.Doubles["Value"], isUserSet, simulation.CurrentSimulationMode);
                        }
                    }
                    
                    if (item.Doubles != null)
                    {
                        // Limits arrive as doubles but are passed on as invariant-culture text. A
                        // minimum of 1.5 becomes "1.5", never "1,5", whatever the server's locale.
                        if (item.Doubles.TryGetValue("MinValue", out double minValue))
                        {
                            newVar.UpdateMinValue(minValue.ToString(CultureInfo.InvariantCulture));
                        }

                        if (item.Doubles.TryGetValue("MaxValue", out double maxValue))
                        {
                            newVar.UpdateMaxValue(maxValue.ToString(CultureInfo.InvariantCulture));
                        }
                    }

                    newObj = newVar;

                    
                }
                else if (item.ItemType.Equals("Parameter", StringComparison.OrdinalIgnoreCase))
                {
                    // Each parameter attribute is set through its own
                    // UpdateParameterInstanceAttribute call with a ChangeParameterData naming one
                    // AttributeType. Units, description and value therefore run as up to three
                    // separate updates.
                    IInternalParameterInstance newParam = flowsheet.AddParameter(item.Name, addFlowsheetVariableData.VarType);

                    if (item.Strings != null)
                    {
                        if (item.Strings.TryGetValue("DisplayUnits", out string uom))
                        {
                            // IsUomSetByUser is true because these units were supplied in the
                            // message rather than taken from the parameter's default.
                            ChangeParameterData changeParameterData = new ChangeParameterData
                            {
                                AttributeType = "DisplayUnits",
                                DisplayUnits = uom,
                                IsUomSetByUser = true
                            };

                            UpdateParameterInstanceAttribute(newParam, simulation, flowsheet, changeParameterData);
                        }

                        // The member constant Description is used both as the lookup key in
                        // Strings and as the AttributeType.
                        if (item.Strings.TryGetValue(Description, out string parameterDescription))
                        {
                            ChangeParameterData changeParameterData = new ChangeParameterData
                            {
                                AttributeType = Description,
                                Description = parameterDescription
                            };

                            UpdateParameterInstanceAttribute(newParam, simulation, flowsheet, changeParameterData);
                        }
                    }

                    if (item.Bools != null)
                    {
                        // Unlike variables, a parameter's value is read from Strings["Value"], not
                        // Doubles. Strings must be non-null and hold that key whenever IsSetByUser
                        // is sent.
                        if (item.Bools.TryGetValue("IsSetByUser", out bool isUserSet))
                        {
                            ChangeParameterData changeParameterData = new ChangeParameterData
                            {
                                AttributeType = "Value",
                                ParameterValue = item.Strings["Value"],
                                IsSetByUser = isUserSet
                            };

                            UpdateParameterInstanceAttribute(newParam, simulation, flowsheet, changeParameterData);
                        }
                    }
                    

                    newObj = newParam;
                    
                }

                // Id, name and revision are copied from the created object back into the message
                // item. Later readers of this work item then see what the flowsheet actually
                // assigned.
                item.ObjectId = newObj.ObjectId;
                item.Name = newObj.Name;
                item.ObjectRevision = newObj.Revision;

                // update the rev
                flowsheet.Revision++;
                // The top object is flagged for analysis and solve, and the flowsheet is solved at
                // once with a fresh WorkInProgress.
                simulation.SetNeedsSolveAnalyzeForTopObject(true, true);
                simulation.AnalyzeAndSolve(new WorkInProgress(), false, flowsheet);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.CommitTrackChanges();
                }

                res = res.With(simulation.Save(true));
            }
            return res;
        }

        /// <summary>
        /// Entry point for a parsed message. The whole call runs under CommandLock, so two callers
        /// sharing that lock object never process units of work at the same time. The returned task
        /// comes straight from Process, and both locks are released when this method returns, which
        /// may be before that task completes.
        /// </summary>
        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> ProcessUnitOfWork(IBaseSimulationData parsedResult, MessageType messageType, bool syncMode = false, bool solveAndSave = true)
        {
            Task<AnalyzeAndSolveResult> aasResult;

            lock (CommandLock)
            {
                AssertUtilities.IsNotNull(this.work);

                // `as` gives null when parsedResult is not a BaseSimulationData.
                // ProcessFindSimulation then receives null, and the cast is kept in a separate
                // local so no exception is thrown here.
                BaseSimulationData potentiallyNullData = parsedResult as BaseSimulationData;
                var sim = ProcessFindSimulation(potentiallyNullData);
                // Declared outside the try so the finally block can read it. Because an out
                // argument writes straight to this local, the value Process set is visible even if
                // Process throws afterwards.
                var disabledAutoSolve = false;
                
                try
                {
                    if (sim != null)
                    {
                        // The write lock is taken only when a simulation was found. Without one,
                        // the message is still processed, just without that lock.
                        sim.SimulationLock.EnterDowngradeableWriteLock();
                    }
                    else
                    {
                        LogUtilities.LogDebug("Write token not acquired for message {0} as no simulation is available", messageType);
                    }

                    aasResult = Process(parsedResult, messageType, syncMode, solveAndSave, sim, out disabledAutoSolve);
                }
                finally
                {
                    // Solve sufficiency is restored only when this call switched it off. A
                    // simulation that was already Off before the call stays Off.
                    if (sim != null && disabledAutoSolve)
                    {
                        // Enable us to solve again at the next call
                        sim.SolveSufficiencyMode = SolveSufficiencyEnabled.On;
                    }

                    // The lock is released in finally, after the solve mode is restored, so it is
                    // freed even when processing throws.
                    if (sim != null)
                    {
                        sim.SimulationLock.ExitDowngradeableWriteLock();
                    }
                }
            }

            return aasResult;
        }


        /// <summary>
        /// When the caller asks for no solve and save, automatic solving is turned off for the
        /// duration, and the caller is told through disabledAutoSolve. The message then goes to a
        /// registered parser if one exists, otherwise to ProcessSwitch, and the revision is updated
        /// afterwards.
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> Process(IBaseSimulationData parsedResult, MessageType messageType, bool syncMode, bool solveAndSave, ISimulationInternal sim, out bool disabledAutoSolve)
        {
            disabledAutoSolve = false;
            // The mode is switched only when it is currently On. With solveAndSave false and the
            // mode On, it becomes Off and the flag is true. With solveAndSave true, the mode is
            // left alone and the flag stays false.
            if (sim != null && !solveAndSave && sim.SolveSufficiencyMode == SolveSufficiencyEnabled.On)
            {
                // Disables sim solves
                sim.SolveSufficiencyMode = SolveSufficiencyEnabled.Off;
                disabledAutoSolve = true;
            }

            Task<AnalyzeAndSolveResult> aasResult = AnalyzeAndSolveResult.CompletedTask;

            // A parser registered for the message type takes over from the switch completely.
            // parsedResult is cast to BaseSimulationData here, so parser-handled messages must
            // carry that type.
            if (simulationMessageParsers.TryGetValue(messageType, out var parser))
            {
                aasResult = aasResult.With(parser.ProcessSimulationMessage(this, (BaseSimulationData)parsedResult));
            }
            else
            {
                aasResult = this.ProcessSwitch(parsedResult, messageType, syncMode, solveAndSave, sim);
            }

            // Runs after every message, whichever route handled it, and is passed sim even when it
            // is null.
            UpdateRevision(sim);

            return aasResult;
        }

        /// <summary>
        /// Calls the handler for each message type and folds its task into aasResult. item is only
        /// passed by the recursive calls from AddMultipleItems and ChangeMultipleParameter, where
        /// it carries the item currently being handled. Types with no case fall through to
        /// ProcessGeneral.
        /// </summary>
        [MustUseReturnValue, GeneratedCode("Justification: Class Coupling in switch statement for various uow messages not needed for performance reasons, and tend to be high by design", "0.0.0.0")]
        private Task<AnalyzeAndSolveResult> ProcessSwitch(IBaseSimulationData parsedResult, MessageType messageType, bool syncMode, bool solveAndSave, ISimulationInternal sim, ItemMsg item = null)
        {
            Task<AnalyzeAndSolveResult> aasResult = AnalyzeAndSolveResult.CompletedTask;

            switch (messageType)
            {
                case MessageType.SetCanvasBackgroundColor:
                    // Only the first dirty item is used. Its ObjectId is resolved through the
                    // primary key dictionary, and the colour is the first value in its Strings
                    // map, so the message should carry exactly one string. If the handle is not
                    // found, nothing is saved and the completed task is returned.
                    ItemMsg dirtyItem = this.work.DirtyItems[0];
                    if (sim.PrimaryKeyDictionary.TryGetValueFromHandle(dirtyItem.ObjectId, out ISimObject canvasObject))
                    {
                        ((ModelKernel)canvasObject).container.CanvasBackgroundColor = dirtyItem.Strings.Values.First();
                        aasResult = aasResult.With(this.simulationManager.SaveSimulation((ISimulation)sim));
                    }

                    break;
                // Each new item is turned into its own message type and data by
                // ProcessSingleNewItem and then fed back through this switch with the item
                // attached. A batch of three items therefore makes three handler calls, chained in
                // order.
                case MessageType.AddMultipleItems:
                    // handle new items
                    foreach (ItemMsg newItem in this.work.NewItems)
                    {
                        MessageType msgType = this.ProcessSingleNewItem(newItem, out IBaseSimulationData resultData);

                        aasResult = aasResult.With(this.ProcessSwitch(resultData, msgType, syncMode, solveAndSave, sim, newItem));
                    }

                    break;
                // The runner is chosen by the payload's runtime type. When no runner is registered
                // for that type, nothing happens and the result is unchanged.
                case MessageType.Generic:
                    Type payloadType = parsedResult.GetType();
                    if (this.UowRunners.TryGetValue(payloadType, out var uowRunner))
                    {
                        aasResult = aasResult.With(uowRunner.ProcessUnitOfWork(this.work, this.sessionId, this.simulationManager, parsedResult, this.canTrackUndoRedo));
                    }
                    break;
                case MessageType.AddModelOrPortToSimulation:
                    aasResult = aasResult.With(this.ProcessAddModelOrPortToSimulation(parsedResult, syncMode, item));
                    break;
                case MessageType.AddModelReference:
                    aasResult = aasResult.With(this.ProcessAddModelReference(parsedResult));
                    break;
                case MessageType.AddTrendReference:
                    aasResult = aasResult.With(this.ProcessAddTrendReference(parsedResult));
                    break;
                case MessageType.AddProfileReference:
                    aasResult = aasResult.With(this.ProcessAddProfileReference(parsedResult));
                    break;
                case MessageType.AddTrend:
                    aasResult = aasResult.With(this.ProcessAddTrend(parsedResult));
                    break;
                case MessageType.AddVariableReference:
                    aasResult = aasResult.With(this.ProcessAddVariableReference(parsedResult));
                    break;
                case MessageType.AddShape:
                    aasResult = aasResult.With(this.ProcessAddShape(parsedResult));
                    break;
                case MessageType.AddGraphicalFlowsheet:
                    aasResult = aasResult.With(this.AddGraphicalFlowsheet((AddShapeData)parsedResult));
                    break;
                case MessageType.ConnectTwoModels:
                    aasResult = aasResult.With(this.ProcessConnectTwoModels(parsedResult, syncMode, solveAndSave, sim));
                    break;
                // Renaming returns no task, so aasResult stays as it was.
                case MessageType.RenameModelInstance:
                    this.ProcessRenameModelInstance(parsedResult);
                    break;
                case MessageType.DeleteItemsOnFlowsheet:
                    aasResult = aasResult.With(ProcessDeleteItemsOnFlowsheet(parsedResult, solveAndSave, sim));
                    break;
                case MessageType.DisconnectPortConnection:
                    aasResult = aasResult.With(ProcessDisconnectPortConnection(parsedResult, solveAndSave));
                    break;
                case MessageType.SetPortConnectorPositions:
                    aasResult = aasResult.With(ProcessSetPortConnectorPositions(parsedResult));
                    break;
                case MessageType.ChangeParameter:
                    aasResult = aasResult.With(ProcessChangeParameter(parsedResult));
                    break;
                case MessageType.ChangeModelGraphicalAttribute:
                    aasResult = aasResult.With(this.ChangeModelGraphicalAttribute((BaseSimulationData)parsedResult));
                    break;
                case MessageType.LayoutChangeGraphicalAttributeData:
                    aasResult = aasResult.With(this.ChangeGraphicalAttributes((LayoutChangeGraphicalAttributeData)parsedResult, solveAndSave));
                    break;
                case MessageType.ChangeModelPlotGraphicalAttribute:
                    aasResult = aasResult.With(this.ChangeModelPlotGraphicalAttribute((ChangeTrendGraphicalAttributeData)parsedResult));
                    break;
                case MessageType.ChangeShapeGraphicalAttribute:
                    aasResult = aasResult.With(this.ChangeShapeGraphicalAttribute((ChangeShapeGraphicalAttributeData)parsedResult));
                    break;
                case MessageType.ChangeTrendGraphicalAttribute:
                    aasResult = aasResult.With(this.ChangeTrendGraphicalAttribute((ChangeTrendGraphicalAttributeData)parsedResult));
                    break;
                case MessageType.ChangeVariableReferenceGraphicalAttribute:
                    aasResult = aasResult.With(this.ChangeVariableReferenceGraphicalAttribute((LayoutChangeGraphicalAttributeData)parsedResult));
                    break;
                case MessageType.ChangePlotReferenceGraphicalAttribute:
                    aasResult = aasResult.With(this.ChangePlotReferenceGraphicalAttribute((ChangeGraphicalAttributeData)parsedResult));
                    break;
                case MessageType.ChangeVariable:
                    aasResult = aasResult.With(this.ProcessChangeVariable(parsedResult));
                    break;
                case MessageType.ResetToDefault:
                    aasResult = aasResult.With(this.ResetValuesToDefault());
                    break;
                case MessageType.ChangeMultipleParameter:
                    // Builds one ChangeParameterData per dirty item and re-enters this switch as
                    // ChangeParameter. The simulation name is the part of NameKey before the first
                    // dot: NameKey "A.B.C" gives "A". A simulation with that name must exist,
                    // since its MainFlowsheet is read without a null check.
                    foreach (ItemMsg dirtyItemMsg in this.work.DirtyItems)
                    {
                        ChangeParameterData changeParameterData = new ChangeParameterData();

                        string[] nameKeyPart = this.work.NameKey.Split('.');
                        changeParameterData.SimulationName = nameKeyPart[0];

                        changeParameterData.ParameterOwnerId = this.work.ObjectId;
                        changeParameterData.ParameterId = dirtyItemMsg.ObjectId;
                        changeParameterData.ParameterName = dirtyItemMsg.Name;

                        ISimulation simulation = this.simulationManager.FindSimulation(nameKeyPart[0]);
                        this.UpdateParameterFlattenName(changeParameterData, nameKeyPart, simulation.MainFlowsheet.Name);

                        // array index
                        if (ParseParameterValue(dirtyItemMsg.Strings, out string parameterIndex, out string dirtyValueString))
                        {
                            changeParameterData.ArrayIndexName = parameterIndex;
                            changeParameterData.ParameterValue = string.IsNullOrEmpty(dirtyValueString) ? null : dirtyValueString;
                            changeParameterData.AttributeType = "Value";
                        }

                        aasResult = aasResult.With(this.ProcessSwitch(changeParameterData, MessageType.ChangeParameter, syncMode, solveAndSave, sim, dirtyItemMsg));
                    }

                    break;
                case MessageType.ChangeModelType:
                    aasResult = aasResult.With(ProcessChangeModelType(parsedResult));
                    break;

                case MessageType.AddModelAndConnectorsToSimulation:
                    aasResult = aasResult.With(ProcessAddModelAndConnectorsToSimulation(parsedResult, syncMode, sim));
                    break;

                // Hide, show, make and remove share one handler, and the payload must be
                // ModelConversionData for all four.
                case MessageType.HideModel:
                case MessageType.ShowModel:
                case MessageType.MakeModel:
                case MessageType.RemoveModel:
                    aasResult = aasResult.With(ConvertModels((ModelConversionData)parsedResult, sim));
                    break;

                case MessageType.ExternalTagMappingData:
                    aasResult = aasResult.With(ProcessExternalTagMappingData((ExternalTagMappingData)parsedResult));
                    break;

                case MessageType.AddFlowsheetVariableOrParameter:
                    aasResult = aasResult.With(this.AddFlowsheetVariableOrParameter((AddFlowsheetVariableData)parsedResult));
                    break;

                case MessageType.UpdatePreferences:
                    aasResult = aasResult.With(this.ProcessUpdatePreferences(sim));
                    break;
                case MessageType.AddModelAndModelReferences:
                    aasResult = aasResult.With(ProcessAddModelAndModelReferencesToSimulation(parsedResult, item));
                    break;
                // This case and RenameGraphicalContainerObject share one handler and differ only
                // in the flag passed: false here, true there.
                case MessageType.RenameGraphicalObject:
                    aasResult = aasResult.With(ProcessGraphicalContainerObjectRename(parsedResult, false));
                    break;
                case MessageType.AddGraphicalObject:
                    aasResult = aasResult.With(ProcessAddGraphicalObject(sim));
                    break;
                case MessageType.AddTimeSeries:
                    aasResult = aasResult.With(this.AddTrendTimeSeries((TrendTimeSeriesData)parsedResult));
                    break;
                case MessageType.Description:
                    aasResult = aasResult.With(this.UpdateDescription(sim));
                    break;

                case MessageType.DeleteTimeSeries:
                    aasResult = aasResult.With(this.DeleteTrendTimeSeries((TrendTimeSeriesData)parsedResult));
                    break;

                case MessageType.RenameGraphicalContainerObject:
                    aasResult = aasResult.With(ProcessGraphicalContainerObjectRename(parsedResult, true));
                    break;
                case MessageType.Snapshot:
                    aasResult = aasResult.With(this.ProcessSnapshotActions(sim));
                    break;
                case MessageType.AddFlowsheetEquation:
                    aasResult = aasResult.With(this.AddFlowsheetEquation((FlowsheetEquationData)parsedResult));
                    break;
                case MessageType.ChangeFlowsheetEquation:
                    aasResult = aasResult.With(this.ChangeFlowsheetEquation((FlowsheetEquationData)parsedResult));
                    break;
                case MessageType.ExtensionModel:
                    aasResult = aasResult.With(this.ProcessExtensionModels((ISimulation)sim));
                    break;
                case MessageType.ConnectionModelConfiguration:
                    aasResult = aasResult.With(this.ProcessConnectionModelConfiguration((ISimulation)sim));
                    break;
                case MessageType.AddProfileItem:
                    aasResult = aasResult.With(this.AddProfileItemData((ProfileData)parsedResult));
                    break;
                case MessageType.UpdateProfileItem:
                    aasResult = aasResult.With(this.UpdateProfileItemData((ProfileItemData)parsedResult));
                    break;
                case MessageType.DeleteProfileItem:
                    aasResult = aasResult.With(this.DeleteProfileItem((ProfileData)parsedResult));
                    break;
                case MessageType.AddProfileVariableItem:
                    aasResult = aasResult.With(this.AddProfileVariableItemData((ProfileVariableItemData)parsedResult));
                    break;
                case MessageType.DeleteProfileVariableItem:
                    aasResult = aasResult.With(this.DeleteProfileVariableItemData((ProfileVariableItemData)parsedResult));
                    break;
                case MessageType.Skip:
                    //do nothing
                    break;
                // Any type without a case of its own is handled by ProcessGeneral after a debug
                // log entry.
                default:
                    LogUtilities.LogDebug("Warning: For Perf Code, we need to reimplement this command type to avoid calling ProcessGeneral()");
                    aasResult = aasResult.With(ProcessGeneral());
                    break;
            }

            return aasResult;
        }

        /// <summary>
        /// Acts only when the work holds exactly one dirty item with a "ConfiguredModel" string. If
        /// a connection model with that item's ObjectId exists, the string is stored on it and its
        /// revision is bumped, and the simulation is then saved. Otherwise the task carries
        /// Saved.False.
        /// </summary>
        private Task<Saved> ProcessConnectionModelConfiguration(ISimulation sim)
        {
            Task<Saved> resultTask = Task.FromResult(Saved.False);
            if (work.DirtyItems != null && work.DirtyItems.Count() == 1 && work.DirtyItems[0].Strings != null
                && work.DirtyItems[0].Strings.TryGetValue("ConfiguredModel", out string alternativeConnectionModel))
            {
                // The first connection model whose ObjectId equals the dirty item's ObjectId is
                // used.
                var connectionModelConfigurationModel = sim.ConnectionModels.FirstOrDefault(item => item.ObjectId == work.DirtyItems[0].ObjectId);
                if (connectionModelConfigurationModel != null)
                {
                    connectionModelConfigurationModel.ConfiguredModel = alternativeConnectionModel;
                    connectionModelConfigurationModel.Revision++;
                }

                resultTask = resultTask.With(sim.Save(true));
            }

            return resultTask;
        }

        /// <summary>
        /// Handles extension models in a fixed order: new items, then removed items, then dirty
        /// items. Add and remove calls receive the running task and return the combined one, so
        /// their results accumulate. Dirty-item updates return nothing, and this method does not
        /// save after them.
        /// </summary>
        private Task<Saved> ProcessExtensionModels(ISimulation simulation)
        {
            Task<Saved> resultTask = Task.FromResult(Saved.False);

            // New objects
            if (work.NewItems != null)
            {
                foreach (var itemMsg in work.NewItems)
                {
                    // The task returned here replaces resultTask, so each item's result is chained
                    // onto the ones before it.
                    resultTask = AddExtensionModel(simulation, resultTask, itemMsg);
                }
            }

            // Removed objects
            if (this.work.RemovedItems != null)
            {
                foreach (var itemMsg in this.work.RemovedItems)
                {
                    resultTask = RemoveExtensionModel(simulation, resultTask, itemMsg);
                }
            }

            // Dirty objects
            if (this.work.DirtyItems != null)
            {
                foreach (var itemMsg in this.work.DirtyItems)
                {
                    UpdateExtensionModel(simulation, itemMsg);
                }
            }

            return resultTask;
        }

        /// <summary>
        /// A dirty item changes something only when its Strings map holds "Rename". That value is
        /// the old name and the item's Name is the new one. The renamed object's owner is found
        /// from the work rather than the item, and the rename is wrapped in undo tracking when it
        /// is enabled.
        /// </summary>
        private void UpdateExtensionModel(ISimulation simulation, ItemMsg dirtyItem)
        {
            // Only renaming any dirty attributes.
            if (dirtyItem.Strings != null && dirtyItem.Strings.TryGetValue("Rename", out string oldName))
            {
                // With no owning kernel nothing is renamed and no undo step is started. A found
                // owner is cast to ModelKernel below, so it must be one.
                IModelBase parentKernel = GetOwnerModelKernel(simulation, this.work);
                if (parentKernel != null)
                {
                    if (this.canTrackUndoRedo)
                    {
                        simulation.SimulationUndoRedo.Track(this.work, parentKernel);
                    }

                    ((ModelKernel)parentKernel).RenameModelInstance(dirtyItem.Name, oldName, out var newObj, parentKernel);

                    if (this.canTrackUndoRedo)
                    {
                        simulation.SimulationUndoRedo.CommitTrackChanges();
                    }
                }
            }
        }
    }
}
