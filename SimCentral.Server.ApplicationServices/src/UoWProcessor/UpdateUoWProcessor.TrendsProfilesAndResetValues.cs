/*
 * Applies unit-of-work messages to a simulation: trend time series, profiles, profile items,
 * descriptions, graphical object renames, resets to default values, and inserting a model onto an
 * existing connector. Most handlers follow the same sequence. They find the simulation by name,
 * track the target object for undo/redo when canTrackUndoRedo is set, apply the entries held in
 * this.work (NewItems, DirtyItems or RemovedItems), commit the tracked changes, then save. The
 * processor's work message, simulationManager and canTrackUndoRedo flag are shared by every
 * handler, so each call acts on the unit of work the processor currently holds. The reset and
 * insert paths also re-analyze and solve the simulation after the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using NewCode;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.ApplicationServices.UndoEngine;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        #region Add New Trend Item

        /// <summary>
        /// Adds one time series per entry in work.NewItems to the trend whose ObjectId matches the
        /// request. The trend is taken from the main flowsheet cast to NewCode.Flowsheet, which
        /// exposes Trends. Nothing happens when no simulation has the requested name.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddTrendTimeSeries(TrendTimeSeriesData trendTimeSeriesData)
        {
            var saved = Task.FromResult(Saved.No);

            var simulation = this.simulationManager.FindSimulation(trendTimeSeriesData.SimulationName);
            if (simulation != null)
            {
                var trend =
                    ((NewCode.Flowsheet)simulation.MainIFlowsheet).Trends.FirstOrDefault(
                        b => b.ObjectId == trendTimeSeriesData.TrendObjectId);

                if (this.canTrackUndoRedo)
                {
                    // Track runs before any series is created, so the undo step records the trend
                    // as it was; CommitTrackChanges after the loop closes that step.
                    simulation.SimulationUndoRedo.Track(this.work, trend);
                }

                // Add requested trend items
                foreach (var item in this.work.NewItems)
                {
                    // VariablePrimaryKey is read with the indexer and so must be present, while
                    // SeriesColor and Axis are optional and pass on as null when missing.
                    var variablePrimaryKey = item.Strings["VariablePrimaryKey"];
                    item.Strings.TryGetValue("SeriesColor", out var seriesColor);
                    item.Strings.TryGetValue("Axis", out var axis);
                    trend.CreateTrendTimeSeries(variablePrimaryKey, seriesColor, axis);
                }

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.CommitTrackChanges();
                }

                // Saving comes after the commit, so the saved state includes every series added in
                // this call.
                simulation.Save(true);
            }

            return saved;
        }

        #endregion

        #region Delete Trend Item

        /// <summary>
        /// Mirrors AddTrendTimeSeries, but hands the whole work.RemovedItems collection to the
        /// trend in a single call instead of looping item by item.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> DeleteTrendTimeSeries(TrendTimeSeriesData trendTimeSeriesData)
        {
            var saved = Task.FromResult(Saved.No);

            var simulation = this.simulationManager.FindSimulation(trendTimeSeriesData.SimulationName);
            if (simulation != null)
            {
                var trend =
                    ((NewCode.Flowsheet)simulation.MainIFlowsheet).Trends.FirstOrDefault(
                        b => b.ObjectId == trendTimeSeriesData.TrendObjectId);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.Track(this.work, trend);
                }

                // Remove Requested Trend items
                trend.RemoveTrendTimeSeries(this.work.RemovedItems);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.CommitTrackChanges();
                }

                simulation.Save(true);
            }

            return saved;
        }

        #endregion

        #region Update Description (from Detail Drawer)

        /// <summary>
        /// Uses only the first dirty item. Its Name is looked up as a model instance first and then
        /// as a connector. The description is applied only when the instance is a Submodel, but
        /// Revision is raised for whatever object was found, so 4 becomes 5 even if the text did
        /// not change. Unlike the other handlers, this one does no undo tracking and returns the
        /// task from Save(false).
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> UpdateDescription(ISimulationInternal simulation)
        {
            var itemMsg = this.work.DirtyItems[0];

            var modelInstance = simulation.MainIFlowsheet.FindModelInstance(itemMsg.Name);
            if (modelInstance == null)
            {
                modelInstance = simulation.MainIFlowsheet.FindConnectorByName(itemMsg.Name);
            }
            // The new text comes from the item's Strings under the UpdateUoWProcessor.Description
            // key.
            var description = itemMsg.Strings[UpdateUoWProcessor.Description];
            if (modelInstance is Submodel submodel)
            {
                // Comparing first means the setter is only invoked when the text actually differs.
                if (submodel.Description != description)
                {
                    submodel.Description = description;
                }
            }
            modelInstance.Revision = modelInstance.Revision + 1;

            return simulation.Save(false);
        }

        #endregion

        #region Add New Profile Item

        /// <summary>
        /// Resolves the profile by ProfileObjectId through GetProfile and lets it consume the work
        /// message's NewItems itself. When NewItems is null the profile is left alone, but
        /// tracking, commit and save still run.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddProfileItemData(ProfileData profileItemData)
        {
            var saved = Task.FromResult(Saved.No);

            var simulation = this.simulationManager.FindSimulation(profileItemData.SimulationName);
            if (simulation != null)
            {
                var profile = GetProfile(profileItemData.ProfileObjectId, simulation);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.Track(this.work, profile);
                }

                if (this.work.NewItems != null)
                {
                    profile.UpdateFromUnitOfWorkNewItems(work);
                }

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.CommitTrackChanges();
                }

                simulation.Save(true);
            }

            return saved;
        }

        #endregion

        #region Update Profile Item

        /// <summary>
        /// The request carries only the item's id, so the item is searched across every profile on
        /// the main flowsheet rather than inside one known profile.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> UpdateProfileItemData(ProfileItemData profileItemData)
        {
            var saved = Task.FromResult(Saved.No);

            var simulation = this.simulationManager.FindSimulation(profileItemData.SimulationName);
            if (simulation != null)
            {
                var profiles = ((NewCode.Flowsheet)simulation.MainIFlowsheet).Profiles;
                var profileItem = GetProfileItem(profileItemData.ProfileItemObjectId, profiles);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.Track(this.work, profileItem);
                }

                // The profile item reads the work message's DirtyItems itself; this method only
                // provides the undo scope and the save around that call.
                profileItem.UpdateFromUnitOfWorkDirtyItems(work);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.CommitTrackChanges();
                }

                simulation.Save(true);
            }

            return saved;
        }

        /// <summary>
        /// Flattens the items of all profiles in their listed order and returns the first whose
        /// ObjectId matches, or null. For example, with profile P1 holding items 10 and 11 and P2
        /// holding item 12, id 12 yields P2's item. The profile carried in the anonymous pair plays
        /// no part in the result.
        /// </summary>
        private static ProfileItem GetProfileItem(long profileItemObjectId, IEnumerable<Profile> profiles)
        {
            return profiles.SelectMany(profile => profile.ProfileItems,
                    (profile, item) => new { profile, item })
                .Where(b => b.item.ObjectId == profileItemObjectId).Select(b => b.item).FirstOrDefault();
        }

        #endregion

        #region Delete Profile Item

        /// <summary>
        /// Removes items from the profile matching ProfileObjectId by letting it read
        /// work.RemovedItems, within the same track, commit and save sequence as the add handler.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> DeleteProfileItem(ProfileData profileItemData)
        {
            var saved = Task.FromResult(Saved.No);

            var simulation = this.simulationManager.FindSimulation(profileItemData.SimulationName);
            if (simulation != null)
            {
                var profile = GetProfile(profileItemData.ProfileObjectId, simulation);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.Track(this.work, profile);
                }

                profile.UpdateFromUnitOfWorkRemovedItems(work);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.CommitTrackChanges();
                }

                simulation.Save(true);
            }

            return saved;
        }

        /// <summary>
        /// Returns the first profile on the main flowsheet with the given ObjectId, or null; the
        /// cast to NewCode.Flowsheet is what gives access to Profiles.
        /// </summary>
        private static Profile GetProfile(long objectId, ISimulation simulation)
        {
            return ((NewCode.Flowsheet)simulation.MainIFlowsheet).Profiles.FirstOrDefault(b => b.ObjectId == objectId);
        }

        #endregion

        #region Add New Profile Variable Item

        /// <summary>
        /// work.ItemType decides which kind of owner receives the new entries. "Profile" looks
        /// OwnerObjectId up among the profiles, and "ProfileItem" looks it up among the items of
        /// all profiles. Any other item type changes nothing, yet the commit and save still run.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddProfileVariableItemData(ProfileVariableItemData profileVariableItemData)
        {
            var saved = Task.FromResult(Saved.No);

            var simulation = this.simulationManager.FindSimulation(profileVariableItemData.SimulationName);
            if (simulation != null)
            {
                ProfileItem profileItem = null;
                var profiles = ((NewCode.Flowsheet)simulation.MainIFlowsheet).Profiles;

                switch (work.ItemType)
                {
                    case "Profile":
                        var findProfile = profiles.FirstOrDefault(b => b.ObjectId == profileVariableItemData.OwnerObjectId);
                        // Tracking goes through TrackTheChanges here because each branch tracks a
                        // different object type and only knows that object after its own lookup.
                        TrackTheChanges(simulation, findProfile);
                        findProfile.UpdateFromUnitOfWorkNewItems(work);
                        break;
                    case "ProfileItem":
                        profileItem = GetProfileItem(profileVariableItemData.OwnerObjectId, profiles);
                        TrackTheChanges(simulation, profileItem);
                        profileItem.UpdateFromUnitOfWorkNewItems(work);
                        break;
                }

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.CommitTrackChanges();
                }

                simulation.Save(true);
            }

            return saved;
        }

        /// <summary>
        /// Wraps Track in the canTrackUndoRedo check so callers can pass any ISimObject without
        /// repeating the guard. It does not commit; the caller must call CommitTrackChanges
        /// afterwards.
        /// </summary>
        private void TrackTheChanges(ISimulation simulation, ISimObject simObject)
        {
            if (this.canTrackUndoRedo)
            {
                simulation.SimulationUndoRedo.Track(this.work, simObject);
            }
        }

        #endregion

        #region Delete Profile Variable Item

        /// <summary>
        /// OwnerObjectId is always treated as a profile item id here, unlike the add path, which
        /// can also resolve a profile owner from work.ItemType.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> DeleteProfileVariableItemData(ProfileVariableItemData profileItemData)
        {
            var saved = Task.FromResult(Saved.No);

            var simulation = this.simulationManager.FindSimulation(profileItemData.SimulationName);
            if (simulation != null)
            {
                var profiles = ((NewCode.Flowsheet)simulation.MainIFlowsheet).Profiles;
                var profileItem = GetProfileItem(profileItemData.OwnerObjectId, profiles);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.Track(this.work, profileItem);
                }

                profileItem.UpdateFromUnitOfWorkRemovedItems(work);

                if (this.canTrackUndoRedo)
                {
                    simulation.SimulationUndoRedo.CommitTrackChanges();
                }

                simulation.Save(true);
            }

            return saved;
        }

        #endregion

        #region Process Graphical Container Object Rename

        /// <summary>
        /// Process the changes made to a Graphical Container Object by renaming it and save the simulation.
        /// </summary>
        /// <param name="parsedData">All the data to process an update to a Graphical Container</param>
        /// <param name="renameGraphicalContainerObject">renameGraphicalContainerObject parameter is used to determine whether it's a GCO or GO. By default it's GCO</param>
        private Task<Saved> ProcessGraphicalContainerObjectRename(IBaseSimulationData parsedData, bool renameGraphicalContainerObject = true)
        {
            var saved = Task.FromResult(Saved.No);

            var simulationName = parsedData.SimulationName;

            // UserName carries the old and new names joined by a dot. For "Tank1.Tank2",
            // currentName is Tank1 and newName is Tank2; for "Tank.A.B", newName would be only
            // "A", since segments after the second are dropped.
            var names = parsedData.UserName.Split('.');
            var currentName = names[0];
            var newName = names[1];
            // This lookup goes through this.FindSimulation rather than simulationManager, and the
            // as-cast yields null for a simulation that is not an ISimulationInternal, which skips
            // the rename.
            var simulation = this.FindSimulation(simulationName) as ISimulationInternal;
            if (simulation != null)
            {
                var flowsheet = simulation.MainIFlowsheet;

                if (this.canTrackUndoRedo)
                {
                    // The whole flowsheet is tracked here rather than a single object.
                    TrackFlowsheet(simulation);
                }

                if (renameGraphicalContainerObject)
                {
                    ((NewCode.Flowsheet)flowsheet).RenameGraphicalContainerObject(currentName, newName);
                }
                else
                {
                    flowsheet.RenameGraphicalObject(currentName, newName);

                    // After the rename, the object is found again under its new name, ignoring
                    // case, and its Revision is raised so it reads as changed.
                    var canvasGraphicalObject =
                        simulation.MainIFlowsheet.GraphicalObjects.FirstOrDefault(
                            go => go.Name.Equals(newName, StringComparison.OrdinalIgnoreCase));

                    canvasGraphicalObject.Revision = canvasGraphicalObject.Revision + 1;
                }
                
                // Here the save happens before CommitTrackChanges, the reverse of the order used
                // by the trend and profile handlers.
                simulation.Save(true);

                if (this.canTrackUndoRedo)
                {
                    CommitTrackChanges(simulation);
                }
            }

            return saved;
        }

        #endregion

        #region Reset Values Processor

        /// <summary>
        /// The simulation name is the part of work.NameKey before the first dot, so
        /// "Sim1.Flowsheet" gives "Sim1". Reset tracking starts on the main flowsheet before
        /// anything is read. The names to reset come as a comma-separated list under
        /// ResetValuesToDefaultKey on the first dirty item. When that key is absent, nothing is
        /// reset and Saved.No is returned, although TrackResetToDefault has already been called.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ResetValues()
        {
            var simulationName = this.work.NameKey.Split('.')[0];

            var simulation = this.simulationManager.FindSimulation(simulationName);
            var isFluidTypeParameter = false;
            var isDtParameter = false;
            if (simulation != null)
            {
                simulation.UndoRedoService.TrackResetToDefault(this.work, simulation.MainIFlowsheet);

                if (work.DirtyItems[0].Strings.TryGetValue(UpdateUoWProcessor.ResetValuesToDefaultKey, out var unparsedItemsToReset))
                {
                    var itemsToReset = StringUtilities.SplitComma(unparsedItemsToReset);

                    // Every reset in the list runs inside one CompilingActivity scope, which is
                    // disposed before history is refreshed and the changes are committed.
                    using (new CompilingActivity(simulation))
                    {
                        foreach (var nameToReset in itemsToReset)
                        {
                            var flowsheet = simulation.MainIFlowsheet;

                            // Splits each requested name into the parameter or variable name and,
                            // via elementName, the array element it targets, using the simulation
                            // and flowsheet names.
                            var prmName = SimObjectNameParser.GetArrayElementAndVarParamName(nameToReset, simulation.Name, flowsheet.Name, out var elementName);

                            // A name that resolves to a parameter on the main flowsheet is reset
                            // as a parameter; anything else is handed to VariableHelpers as a
                            // variable.
                            if (flowsheet.FindParameter(prmName) is IParameterInstance prm)
                            {
                                // Both flags accumulate with |=, so one matching name anywhere in
                                // the list is enough to trigger the related history refresh.
                                isFluidTypeParameter |= prm.LmParameterDataType == LmParameterDataType.FluidCategory;

                                isDtParameter |= prm == simulation.Dt;

                                this.ResetParameterValueToDefault(prm, elementName, simulation);
                            }
                            else
                            {
                                VariableHelpers.ResetVariableValueToDefault(prmName, elementName, simulation);
                            }
                        }
                    }

                    // History is refreshed once, after all names have been reset, rather than once
                    // per name.
                    RefreshHistoryIfDtOrFluidTypeParameterIsChanged(simulation, isFluidTypeParameter, isDtParameter);

                    ((ISimulationInternal)simulation).UndoRedoService.CommitTrackChanges();

                    // The returned task is the save started by TriggerSaveAnalyzeAndSolve, which
                    // runs only after the commit.
                    return TriggerSaveAnalyzeAndSolve(simulation);
                }
            }

            return Task.FromResult(Saved.No);
        }

        /// <summary>
        /// A Dt change re-adds the default history configuration. A fluid-category change refreshes
        /// history only when the simulation is in Dynamics mode. Both can happen in the same call.
        /// </summary>
        private static void RefreshHistoryIfDtOrFluidTypeParameterIsChanged(ISimulation simulation, bool isFluidTypeParameter, bool isDtParameter)
        {
            if (isDtParameter)
            {
                HistoryLoader.AddDefaultHistoryConfiguration(simulation);
            }

            if (isFluidTypeParameter && simulation.CurrentSimulationMode == SimulationMode.Dynamics)
            {
                simulation.SimulationDynamic.RefreshHistory();
            }
        }

        /// <summary>
        /// Stops integration before anything else, marks the solution simulation as needing
        /// flattening and analysis so the next solve rebuilds it, runs analyze-and-solve with no
        /// extra argument, and returns the save task.
        /// </summary>
        private static Task<Saved> TriggerSaveAnalyzeAndSolve(ISimulation simulation)
        {
            simulation.StopIntegrating();
            simulation.SolnSimulation.NeedsFlattening = true;
            simulation.SolnSimulation.NeedsAnalyzing = true;
            simulation.AnalyzeAndSolveSimulation(null);

            return simulation.Save(true);
        }

        /// <summary>
        /// Writes DefaultValue into the parameter, passing its owner cast to IModelInstance. Global
        /// parameters are synced only when the whole parameter is reset; a reset of one array
        /// element skips that sync.
        /// </summary>
        private void ResetParameterValueToDefault(IParameterInstance parameter, string arrayElementName, ISimulation simulation)
        {
            parameter.UpdateInstanceValueBeforeSolve(DefaultValue, simulation, (IModelInstance)parameter.Owner, arrayElementName);
            if (string.IsNullOrEmpty(arrayElementName))
            {
                simulation.GlobalsContainer.SyncGlobalParametersFrom(parameter);
            }
        }
        #endregion

        /// <summary>
        /// This method is used to add submodel to the simulation and block insert functionality is used.
        /// When the flag BlockInsertion is true , it performs blockinsert.
        /// </summary>
        /// <param name="addModelAndConnectorsToSimulationData">To hold AddModelAndConnectorsToSimulationData.</param>
        /// <param name="syncMode">To indicate whether call is synchronous.</param>
        /// <param name="simulationInternal">To hold the active simulation.</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> AddModelAndConnectorsToSimulation(AddModelAndConnectorsToSimulationData addModelAndConnectorsToSimulationData, bool syncMode, ISimulationInternal simulationInternal)
        {
            // The steps run in a fixed order: add the model, cache the overrides of the model cut
            // off by the insert, add or update the connectors, restore those overrides, then style
            // the connectors. Only after that does the method either solve on a tracked task or
            // just save.
            var simulation = (ISimulation)simulationInternal;

            var unitOfWorkMsg = this.work.CreateUowMsgHeader();

            // Turn off SOS as it can cause unwanted cascading behavior and block insert
            // that finishes after apparent on of an additonal reverse block insert
            // can cause the property menus to not be displayed
            (bool isSOS_OffAlready, bool isEMM_OnBefore) = TurnSOSOff_EMMOn(simulation);

            // The remainingModelKernel produced here is what the connector step further down uses
            // to wire the inserted model in.
            var addModelToSimulationTask = AddModelToSimulation(addModelAndConnectorsToSimulationData, unitOfWorkMsg, simulation, true, out var remainingModelKernel);

            // Overrides are cached after the model is added but before the connectors are rewired,
            // while the connector being split still exists under its old name.
            CacheDisconnectedModelValues(simulation, out var connectorOnWhichInsertIsPerformed, out var disconnectedModel, out var disconnectedModelCacheValues);

            addModelToSimulationTask = addModelToSimulationTask.With(AddUpdateFifoConnectors(addModelAndConnectorsToSimulationData, remainingModelKernel, syncMode, simulation));

            RestoreDisconnectedModelCacheValues(simulation, connectorOnWhichInsertIsPerformed, disconnectedModel, disconnectedModelCacheValues);

            var mainFlowsheet = (IFlowsheet)simulation.MainIFlowsheet;

            SetStyleForConnectors(mainFlowsheet);

            // isSOS_OffAlready means SOS was off before this call, so it is not switched back on.
            // Instead, the earlier EMM state is passed to
            // UpdateExtendedManualModeToAvoidMutipleAnalyzeSolve and the simulation is only saved.
            if (!isSOS_OffAlready)
            {
                // Performing the Insert in async, as error is thrown while performing Insert Model when SOS is ON
                return addModelToSimulationTask.With(
                           simulation.SimManager.TrackedTaskFactory.StartNew(
                               () =>
                               {
                                   // Restores SOS and EMM and runs analyze-and-solve on a tracked
                                   // task; the save task travels inside the result alongside the
                                   // solve status.
                                   AnalyzeAndSolveStatus analyzeAndSolveStatus = TurnSosOnEmmOffAnalyzeAndSolve(simulation, isEMM_OnBefore);
                                   return new AnalyzeAndSolveResult
                                   {
                                       AnalyzeAndSolveStatus = analyzeAndSolveStatus,
                                       SavedTask = simulation.Save(true)
                                   };
                               }));
            }
            else
            {
                simulation.UpdateExtendedManualModeToAvoidMutipleAnalyzeSolve(isEMM_OnBefore);
                return addModelToSimulationTask.With(simulation.Save(true));
            }
        }

        /// <summary>
        /// The connector named by the first dirty item is the one the insert splits. When its
        /// ToPortModel is a port element, the disconnected model is the owner of FromPortModel;
        /// otherwise it is the owner of ToPortModel. That model's user overrides are cached so they
        /// can be restored once rewiring is done.
        /// </summary>
        private void CacheDisconnectedModelValues(ISimulation simulation, out IPortConnector connectorOnWhichInsertIsPerformed, out ModelKernel disconnectedModel, out ModelUserSpecifiedVarsParamsHelper disconnectedModelCacheValues)
        {
            var mainFlowsheet = (IFlowsheet)simulation.MainIFlowsheet;

            connectorOnWhichInsertIsPerformed =
                mainFlowsheet.FindConnectorByName(this.work.DirtyItems[0].Name);

            disconnectedModel =
                (ModelKernel)(((ModelKernel)connectorOnWhichInsertIsPerformed.ToPortModel).IsPortElement
                    ? connectorOnWhichInsertIsPerformed.FromPortModel.Owner
                    : connectorOnWhichInsertIsPerformed.ToPortModel.Owner);

            disconnectedModelCacheValues = disconnectedModel.CacheOverridesOnModel(simulation);
        }

        /// <summary>
        /// The second new item, at index 1, names the connector that takes over from the split one,
        /// so work.NewItems must hold at least two entries. Cached references are renamed from the
        /// old connector's display name to the new one's before the overrides are restored onto the
        /// model.
        /// </summary>
        private void RestoreDisconnectedModelCacheValues(ISimulation simulation, IPortConnector connectorOnWhichInsertIsPerformed, ModelKernel disconnectedModel, ModelUserSpecifiedVarsParamsHelper disconnectedModelCacheValues)
        {
            var mainFlowsheet = (IFlowsheet)simulation.MainIFlowsheet;

            var A_A2Port =
                mainFlowsheet.FindConnectorByName(this.work.NewItems[1].Name);
            disconnectedModelCacheValues.UpdateNamesForDeletedConnector(connectorOnWhichInsertIsPerformed.GetConnectorDisplayName(),
                A_A2Port.GetConnectorDisplayName());

            disconnectedModel.RestoreFromCache(simulation, disconnectedModelCacheValues);
        }
    }
}
