/*
 * Applies graphical-attribute, shape, sub-flowsheet, tag-mapping and model-type edits to a
 * simulation, and decodes the current unit of work into a MessageType with its parsed data. Most
 * edit handlers follow the same sequence: find the simulation by name, fail early when the target
 * is missing or the incoming values match the stored ones, start undo tracking, apply the change,
 * notify clients, raise revisions, commit the tracked changes and save. The handlers share the
 * `work` unit of work and the `canTrackUndoRedo` flag, and several of them write results back into
 * `work`. DecodeMessage picks a decoder from the namespace, item type and which item lists of
 * `work` are filled, falling back to registered parsers and then to per-item-type providers.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using MoreLinq.Extensions;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        /// <summary>
        /// Returns Saved.Failed without tracking or saving when the simulation or shape is missing,
        /// or when no incoming double or string differs from the shape's current values. Only the
        /// "StyleColorLabel" property type writes values to the shape. Any other type that passes
        /// the change check is still tracked, notified, given a raised revision and saved, with the
        /// shape's attributes left as they were.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangeShapeGraphicalAttribute(ChangeShapeGraphicalAttributeData changeShapeGraphicalAttributeData)
        {
            var simulation = FindSimulation(changeShapeGraphicalAttributeData.SimulationName);
            if (simulation != null)
            {
                var graphObject = simulation.MainIFlowsheet.FindShape(changeShapeGraphicalAttributeData.ShapeInstanceName);
                if (graphObject == null)
                {
                    return Task.FromResult(Saved.Failed);
                }
                var existingDoubles = graphObject.GetGraphicalDoubles();
                var existingStrings = graphObject.GetGraphicalStrings();

                // Both checks must report no change for the request to fail, so a change in either
                // the doubles or the strings is enough to proceed.
                if (!IsChangedDoubles(changeShapeGraphicalAttributeData.DoubleProperties, existingDoubles) &&
                    !IsChangedStrings(changeShapeGraphicalAttributeData.StringProperties, existingStrings))
                {

                    return Task.FromResult(Saved.Failed);
                }
                // Tracking starts here, before the shape is modified, and
                // GraphicalAttributeTrackSave commits it after the change and the revision bumps.
                TrackFlowsheet(simulation);

                if (changeShapeGraphicalAttributeData.PropertyType == "StyleColorLabel")
                {
                    graphObject.SetGraphicalStyleColorLabel(changeShapeGraphicalAttributeData.DoubleProperties,
                        changeShapeGraphicalAttributeData.StringProperties);
                }


                return GraphicalAttributeTrackSave(simulation, graphObject);
            }
            return Task.FromResult(Saved.Failed);
        }

        /// <summary>
        /// Reports whether any incoming double is new or differs from the stored value. A key
        /// containing a colon is reduced to its third colon-separated part: "a:b:FillWidth" is
        /// compared as "FillWidth", while "a:FillWidth" has only two parts and is looked up whole.
        /// Returns false for a null or empty input and true at the first differing key. Key
        /// matching follows the comparer of existingDoubles.
        /// </summary>
        public static bool IsChangedDoubles(Dictionary<string, double> newDoubles, IReadOnlyDictionary<string, double> existingDoubles)
        {
            if (newDoubles != null)
            {
                foreach (var d in newDoubles)
                {
                    var key = d.Key;
                    var propertyKey = key;
                    if (key.Contains(':'))
                    {
                        var parts = key.Split(':');
                        if( parts.Length > 2)
                            propertyKey = parts[2];
                    }
                    // A key missing from the stored values counts as a change. Otherwise the
                    // values must differ by more than 0.00001, so 1.000001 against 1.0 (a
                    // difference of 0.000001) is not a change, while 1.0001 against 1.0 is.
                    if (!existingDoubles.ContainsKey(propertyKey) ||
                        existingDoubles.ContainsKey(propertyKey) && Math.Abs(d.Value - existingDoubles[propertyKey]) > 0.00001)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a case-insensitive copy of source with each key reduced by the same colon rule as
        /// IsChangedDoubles. When two keys reduce to names that are equal ignoring case, such as
        /// "x:y:Width" and "width", the one enumerated later overwrites the earlier value.
        /// </summary>
        public static Dictionary<string, T> RemovePrefix<T>(IDictionary<string, T> source)
        {
            var result = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
            foreach (var d in source)
            {
                var key = d.Key;
                var propertyKey = key;
                if (key.Contains(':'))
                {
                    var parts = key.Split(':');
                    if (parts.Length > 2)
                        propertyKey = parts[2];
                }
                result[propertyKey] = d.Value;
            }
            return result;
        }

        /// <summary>
        /// Uses the same key reduction as IsChangedDoubles, but compares values with string
        /// inequality, which is ordinal and case-sensitive, so "Red" against "red" counts as a
        /// change. A null or empty newStrings returns false.
        /// </summary>
        public static bool IsChangedStrings(Dictionary<string, string> newStrings, Dictionary<string, string> existingStrings)
        {
            if (newStrings != null)
            {
                foreach (var keyValuePair in newStrings)
                {
                    var key = keyValuePair.Key;
                    var propertyKey = key;
                    if (key.Contains(':'))
                    {
                        var parts = key.Split(':');
                        if (parts.Length > 2)
                            propertyKey = parts[2];
                    }
                    if (!existingStrings.ContainsKey(propertyKey) ||
                        existingStrings.ContainsKey(propertyKey) && keyValuePair.Value != existingStrings[propertyKey])
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Records a step only when the simulation's undo/redo service also implements IScenarios.
        /// For any other service the call does nothing.
        /// </summary>
        private static void RecordStep(BaseSimulationData baseSimulationData, MessageType messageType, ISimulationInternal simulation)
        {
            if (simulation.UndoRedoService is IScenarios scenariosService)
                scenariosService.RecordStep(baseSimulationData, messageType);
        }

        /// <summary>
        /// Looks up a plot reference by handle in the main flowsheet and applies only its string
        /// properties. The request fails when the handle is not in the flowsheet's primary key
        /// dictionary, when the child is null, or when no incoming string differs from the stored
        /// ones. Tracking starts only after these checks pass, so a rejected request leaves no undo
        /// step.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangePlotReferenceGraphicalAttribute(ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            var result = Task.FromResult(Saved.Failed);
            var simulation = FindSimulation(changeGraphicalAttributeData.SimulationName);
            if (simulation != null)
            {
                var iFlowsheet = simulation.MainIFlowsheet;

                if (LookupPlotReferenceInTopObject(changeGraphicalAttributeData, iFlowsheet))
                {
                    // The explicit cast throws InvalidCastException if the child found by this
                    // handle is not an IPlotReference. A null child passes the cast and is handled
                    // below.
                    var plotReferenceObject = (IPlotReference)iFlowsheet.GetChildByHandle(changeGraphicalAttributeData.Handle);
                    if (plotReferenceObject == null)
                    {
                        return result;
                    }
                    var existingStrings = plotReferenceObject.GetGraphicalStrings();

                    if (IsChangedStrings(changeGraphicalAttributeData.StringProperties, existingStrings) == false)
                    {
                        return result;
                    }
                    ChangePlotReferenceGraphicalAttributeUndoRedoTracking(simulation, plotReferenceObject);
                    result = CommitPlotReferenceChanges(changeGraphicalAttributeData, plotReferenceObject, simulation);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false for a null model, so a simulation without a main flowsheet fails the plot
        /// reference request.
        /// </summary>
        private static bool LookupPlotReferenceInTopObject(ChangeGraphicalAttributeData changeGraphicalAttributeData, IModelBase model)
        {
            return model != null && 
                   model.PrimaryKeyDictionary.ContainsHandle(changeGraphicalAttributeData.Handle);
        }

        /// <summary>
        /// Tracks the plot reference for undo only when tracking is enabled and the simulation is
        /// the engineering ISimulation. Otherwise no undo step is started, and the later commit has
        /// nothing of this change to record.
        /// </summary>
        private void ChangePlotReferenceGraphicalAttributeUndoRedoTracking(ISimulationInternal simulation, IPlotReference plotReferenceObject)
        {
            if (canTrackUndoRedo)
            {
                if (simulation is SimulationBuilding.Engineering.Simulations.ISimulation s)
                {
                    s.SimulationUndoRedo.Track(work, plotReferenceObject);
                }
            }
        }

        /// <summary>
        /// Only the "Margin" property type writes the label strings. Every property type still
        /// notifies clients, raises both the simulation and the plot reference revision, commits
        /// tracking and saves with false, which differs from the true passed by most other handlers
        /// in this class.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> CommitPlotReferenceChanges(ChangeGraphicalAttributeData changeGraphicalAttributeData,
            IPlotReference plotReferenceObject, ISimulationInternal simulation)
        {
            if (changeGraphicalAttributeData.PropertyType == "Margin")
            {
                plotReferenceObject.SetGraphicalLabel(changeGraphicalAttributeData.StringProperties);
            }
            GetSessionService().NotifyClients(simulation, work);
            simulation.Revision++;
            plotReferenceObject.Revision++;
            if (canTrackUndoRedo)
            {
                (simulation as SimulationBuilding.Engineering.Simulations.ISimulation)?.SimulationUndoRedo.CommitTrackChanges();
            }
            return simulation.Save(false);
        }

        /// <summary>
        /// Runs the steps in a fixed order: update the variable instance, let the main flowsheet
        /// apply the change for the property type and array index, reset history when the variable
        /// is named "t", notify clients, commit tracking, and save with the flag returned by
        /// GetPersistDefaultSnapshotFlag.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> UpdateVariableAndSaveSimulation(ChangeVariableData changeVariableData, IVariableInstance variable, ISimulationInternal simulation)
        {
            UpdateVariableInstance(changeVariableData, variable, simulation);
            simulation.MainIFlowsheet.ChangeVariable(variable, changeVariableData.PropertyType, changeVariableData.ArrayIndexName);
            ResetDataHistory(changeVariableData, simulation);
            GetSessionService().NotifyClients(simulation, work);
            CommitTrackChanges(simulation);
            return simulation.Save(GetPersistDefaultSnapshotFlag(simulation));
        }

        /// <summary>
        /// Applies only to a variable whose flatten name is "t", compared ignoring case. The
        /// history buffer reset is skipped when DataHistory is null, but TimeSeriesResetRevision is
        /// raised either way.
        /// </summary>
        private static void ResetDataHistory(ChangeVariableData changeVariableData, ISimulationInternal simulation)
        {
            if (String.Equals(changeVariableData.VariableFlattenName, "t", StringComparison.OrdinalIgnoreCase))
            {
                simulation.DataHistory?.ResetHistoryBuffer();
                simulation.TimeSeriesResetRevision++;
            }
        }

        /// <summary>
        /// True only for a name with no dot whose parsed model name equals the flowsheet name
        /// ignoring case. For example ("P1", "FS", "fs") gives true, while ("M1.P", "FS", "FS")
        /// gives false because of the dot.
        /// </summary>
        private static bool IsFlowsheetItem(string flattenName, string parsedModelName, string flowsheetName)
        {
            return !flattenName.Contains('.') && parsedModelName.Equals(flowsheetName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Looks up the simulation through simulationManager, which yields the engineering
        /// ISimulation needed for ExternalDataManager. The request fails when the simulation or the
        /// named tag collection is missing. Once a collection is found, the main flowsheet is
        /// tracked when tracking is enabled, the action runs, and the changes are committed and
        /// saved with true, even when ActionType matches none of the three cases.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ProcessExternalTagMappingData(ExternalTagMappingData externalTagMappingData)
        {
            var task = Task.FromResult(Saved.Failed);

            var simulation = simulationManager.FindSimulation(externalTagMappingData.SimulationName);
            if (simulation != null)
            {
                var tagCollection = GetMatchingTagCollection(externalTagMappingData, simulation);

                if (tagCollection != null)
                {
                    if (canTrackUndoRedo)
                    {
                        simulation.UndoRedoService.TrackModel(work, simulation.MainIFlowsheet);
                    }
                    switch (externalTagMappingData.ActionType)
                    {
                        // Only "SetTags" re-solves the simulation and notifies clients.
                        // "ScreenTags" and "UpdateLastGoodTags" change the collection and save
                        // without a client notification.
                        case "SetTags":
                            tagCollection.SetTags();
                            simulation.AnalyzeAndSolve(new WorkInProgress(), false);
                            GetSessionService().NotifyClients(simulation, work);
                            break;
                        case "ScreenTags":
                            tagCollection.ScreenTags();
                            break;
                        case "UpdateLastGoodTags":
                            tagCollection.UpdateLastGoodTags();
                            break;
                    }

                    CommitTrackChanges(simulation);
                    return simulation.Save(true);
                }
            }

            return task;
        }

        private static ITagCollection GetMatchingTagCollection(ExternalTagMappingData externalTagMappingData,
            SimulationBuilding.Engineering.Simulations.ISimulation simulation)
        {
            // Matches the collection name ignoring case and takes the first match. With no match
            // this returns null, and the handler fails.
            return simulation.ExternalDataManager.TagCollections.FirstOrDefault(b => b.Name.Equals(externalTagMappingData.TagCollectionName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Logs the command, changes the model type on the main flowsheet, then clears the undo and
        /// redo stacks, so earlier steps cannot be undone or redone after the change. No undo
        /// tracking is started for this change. The cast on the log line throws
        /// InvalidCastException if the simulation is not the engineering ISimulation.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangeModelType(ChangeModelTypeData changeModelTypeData)
        {
            var simulation = FindSimulation(changeModelTypeData.SimulationName);
            if (simulation != null)
            {
                SimManager.LogUserCommand((SimulationBuilding.Engineering.Simulations.ISimulation)simulation, "change model type for " + changeModelTypeData.ModelInstanceName + " " + changeModelTypeData.ModelTypeName, false);
                simulation.MainIFlowsheet.ChangeModelType(changeModelTypeData.ModelInstanceName, changeModelTypeData.ModelTypeName);
                simulation.ClearUndoRedoStacks();
                GetSessionService().NotifyClients(simulation, work);
                return simulation.Save(true);
            }
            return Task.FromResult(Saved.Failed);
        }

        /// <summary>
        /// Fails only when the simulation or the named plot is missing. There is no comparison with
        /// the current values, so a repeated request is tracked, notified, committed and saved
        /// again. Only the plot's revision is raised, inside SetTrendAttributes. The simulation
        /// revision is left unchanged.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangeTrendGraphicalAttribute(ChangeTrendGraphicalAttributeData changeTrendGraphicalAttributeData)
        {
            var result = Task.FromResult(Saved.Failed);

            var simulation = FindSimulation(changeTrendGraphicalAttributeData.SimulationName);
            if (simulation != null)
            {
                var trendInstance = simulation.MainIFlowsheet.FindPlot(changeTrendGraphicalAttributeData.TrendInstanceName);

                if (trendInstance == null)
                {
                    return result;
                }
                TrackFlowsheet(simulation);
                SetTrendAttributes(changeTrendGraphicalAttributeData, trendInstance);
                GetSessionService().NotifyClients(simulation, work);
                CommitTrackChanges(simulation);
                result = simulation.Save(true);
            }
            return result;
        }

        /// <summary>
        /// Fails without tracking when the simulation or plot is missing, or when
        /// IsModelPlotChanged returns true. Despite its name, that method returns true when the
        /// incoming values match the stored ones.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangeModelPlotGraphicalAttribute(ChangeTrendGraphicalAttributeData changeTrendGraphicalAttributeData)
        {
            var result = Task.FromResult(Saved.Failed);

            var simulation = FindSimulation(changeTrendGraphicalAttributeData.SimulationName);
            if (simulation != null)
            {
                var trendInstance = simulation.MainIFlowsheet.FindPlot(changeTrendGraphicalAttributeData.TrendInstanceName);

                if (trendInstance == null)
                {
                    return result;
                }

                // Trace: incoming {"X": 0.5} against a stored {"X": 0.5} makes IsChangedDoubles
                // false, IsModelPlotChanged true, and the request returns Failed.
                if (IsModelPlotChanged(changeTrendGraphicalAttributeData, trendInstance))
                {
                    return result;
                }
                result = ChangeModelTrendGraphicalAttributeActual(changeTrendGraphicalAttributeData, simulation, trendInstance);
            }
            return result;
        }

        /// <summary>
        /// Starts tracking before SetModelTrendAttributes modifies the plot. It then raises the
        /// plot revision before the commit and the simulation revision after it, and saves with
        /// false.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangeModelTrendGraphicalAttributeActual(ChangeTrendGraphicalAttributeData
            changeTrendGraphicalAttributeData, ISimulationInternal simulation, IPlot trendInstance)
        {
            TrackFlowsheet(simulation);
            SetModelTrendAttributes(changeTrendGraphicalAttributeData, trendInstance);
            GetSessionService().NotifyClients(simulation, work);
            trendInstance.Revision++;
            CommitTrackChanges(simulation);
            simulation.Revision++;
            return simulation.Save(false);
        }

        /// <summary>
        /// Applies exactly one property group, chosen by TrendLayoutType. An unrecognised layout
        /// type changes nothing, yet the caller still tracks, raises revisions and saves.
        /// </summary>
        private static void SetModelTrendAttributes(ChangeTrendGraphicalAttributeData changeTrendGraphicalAttributeData, IPlot trendInstance)
        {
            switch (changeTrendGraphicalAttributeData.TrendLayoutType)
            {
                case "PositionXAxis":
                    trendInstance.SetXAxisPosition(changeTrendGraphicalAttributeData.DoubleProperties);
                    break;
                case "Configuration":
                    trendInstance.SetTitleLegendConfiguration(changeTrendGraphicalAttributeData.StringProperties);
                    break;
                case "ShowLegends":
                    trendInstance.SetShowLegends(changeTrendGraphicalAttributeData.BoolProperties);
                    break;
            }
        }

        /// <summary>
        /// Returns true only for "PositionXAxis" or "Configuration" requests whose values all match
        /// the stored ones. "ShowLegends" and any other layout type return false, so they always go
        /// on to be applied.
        /// </summary>
        private static bool IsModelPlotChanged(ChangeTrendGraphicalAttributeData changeTrendGraphicalAttributeData,
            IPlot trendInstance)
        {
            switch (changeTrendGraphicalAttributeData.TrendLayoutType)
            {
                case "PositionXAxis":
                    var existingDoubles = trendInstance.GetXAxisPositionDoubles();
                    if (IsChangedDoubles(changeTrendGraphicalAttributeData.DoubleProperties, existingDoubles) == false)
                        return true;
                    break;
                case "Configuration":
                    var existingStrings = trendInstance.GetTitleLegendConfigurationStrings();
                    if (IsChangedStrings(changeTrendGraphicalAttributeData.StringProperties, existingStrings) == false)
                        return true;
                    break;
            }
            return false;
        }

        [MustUseReturnValue]
        private Task<Saved> AddShape(AddShapeData addShapeData)
        {
            var simulation = FindSimulation(addShapeData.SimulationName);
            // An unknown simulation name fails the request, as in the other handlers.
            if (simulation == null)
            {
                return Task.FromResult(Saved.Failed);
            }
            var flowsheet = simulation.MainIFlowsheet;
            TrackFlowsheet(simulation);
            IShape newShape;
            // Maps "Circle_Content" to a circle and "Rectangle_Content" to a rectangle. Any other
            // template name, including null, adds a textbox.
            switch (addShapeData.TemplateName)
            {
                case "Circle_Content":
                    newShape = flowsheet.AddShape(ShapeType.Circle, addShapeData.GraphicalProperties);
                    break;
                case "Rectangle_Content":
                    newShape = flowsheet.AddShape(ShapeType.Rectangle, addShapeData.GraphicalProperties);
                    break;
                default:
                    newShape = flowsheet.AddShape(ShapeType.Textbox, addShapeData.GraphicalProperties);
                    break;
            }
            
            // Save is called before the shape's generated name is written into the first new item
            // of `work` and before tracking is committed. `work.NewItems` must hold at least one
            // item, or the index throws.
            var result = simulation.Save(false);
            work.NewItems[0].Name = newShape.GetName();
            CommitTrackChanges(simulation);
            return result;
        }

        /// <summary>
        /// Adds a sub-flowsheet (a graphical flowsheet on the main flowsheet, named FS1, FS2, ...)
        /// at the item's position.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddGraphicalFlowsheet(AddShapeData addFlowsheetData)
        {
            var simulation = FindSimulation(addFlowsheetData.SimulationName);
            if (simulation == null)
            {
                return Task.FromResult(Saved.Failed);
            }
            TrackFlowsheet(simulation);
            // AddSubFlowsheet receives null as its first argument and only the graphical
            // properties from the request.
            var subFlowsheet = simulation.MainIFlowsheet.AddSubFlowsheet(null, addFlowsheetData.GraphicalProperties);
            var result = simulation.Save(false);
            // Writes the generated sub-flowsheet name back into the first new item of `work`. This
            // requires `work.NewItems` to hold at least one item.
            work.NewItems[0].Name = subFlowsheet.Name;
            CommitTrackChanges(simulation);
            return result;
        }

        /// <summary>
        /// Returns the decoded message type and sets result to the parsed data. When nothing more
        /// specific is parsed, result falls back to a BaseSimulationData that carries only the
        /// simulation name. Decoding follows an else-if chain, so the first matching branch decides
        /// the type. Inside the first branch, the registered parsers and then the generic providers
        /// are tried.
        /// </summary>
        public MessageType DecodeMessage(out IBaseSimulationData result)
        {
            var messageType = MessageType.Unknown;
            result = null;
            var resultBaseSimulationData = default(BaseSimulationData);
            var isModel = false;
            if (work.Namespace == NamespaceKey.NamespacePrefix.Sim && work.NameKey != null)
            {
                // The first dot-separated segment of NameKey is the simulation name, and a second
                // segment equal to "Models" marks a model path. For example, "Plant1.Models.Pump"
                // gives SimulationName "Plant1" and isModel true, while "Plant1" alone gives
                // isModel false.
                var string_array = work.NameKey.Split('.');
                if (string_array.Length > 1 && string_array[1] != null && string_array[1] == "Models")
                {
                    isModel = true;
                }
                resultBaseSimulationData = new BaseSimulationData { SimulationName = string_array[0] };
            }

            // Takes the first branch when the namespace is not Sim, the item type is not one of
            // the seven listed types, CleanItems or OwnersId is set, NameKey is blank, or the key
            // is a model path. Only Sim items of the listed types with plain keys reach the
            // item-list branches below.
            if ((work.Namespace != NamespaceKey.NamespacePrefix.Sim ||
                 (
                     work.ItemType != "Flowsheet" &&
                     work.ItemType != "Model" &&
                     work.ItemType != "Trend" &&
                     work.ItemType != "Profile" && work.ItemType != "ProfileItem" && work.ItemType != "Table" &&
                     work.ItemType != "TagCollection") ||
                 work.CleanItems != null || work.OwnersId != null ||
                 string.IsNullOrWhiteSpace(work.NameKey)) ||
                isModel)
            {
                if (work.ItemType == "Simulation")
                {
                    // These checks run in order and the first match wins. For example, a single
                    // dirty item holding both "CanvasBackgroundColor" and the reset key decodes as
                    // SetCanvasBackgroundColor. Most checks require exactly one dirty item with a
                    // Strings dictionary. The Snapshot checks look only at the first item of
                    // whichever list is filled.
                    if (work.DirtyItems != null && work.DirtyItems.Length == 1 && work.DirtyItems[0].Strings != null &&
                        work.DirtyItems[0].Strings.ContainsKey("CanvasBackgroundColor"))
                        messageType = MessageType.SetCanvasBackgroundColor;
                    else if (work.DirtyItems != null && work.DirtyItems.Length == 1 && work.DirtyItems[0].Strings != null &&
                        work.DirtyItems[0].Strings.ContainsKey(ResetValuesToDefaultKey))
                        messageType = MessageType.ResetToDefault;
                    else if (work.DirtyItems != null && work.DirtyItems[0].ItemType == "Snapshot")
                        messageType = MessageType.Snapshot;
                    else if (work.NewItems != null && work.NewItems[0].ItemType == "Snapshot")
                        messageType = MessageType.Snapshot;
                    else if (work.RemovedItems != null && work.RemovedItems[0].ItemType == "Snapshot")
                        messageType = MessageType.Snapshot;
                    else if (work.DirtyItems != null && work.DirtyItems.Length == 1 && work.DirtyItems[0].Strings != null &&
                        (work.DirtyItems[0].Strings.ContainsKey(IsLabelPositionLocked) ||
                         work.DirtyItems[0].Strings.ContainsKey(ShowConnectorLabel) ||
                         work.DirtyItems[0].Strings.ContainsKey(ShowModelLabel) ||
                         work.DirtyItems[0].Strings.ContainsKey(AvoidObstacles)))
                        messageType = MessageType.UpdatePreferences;
                    else if (work.DirtyItems != null && work.DirtyItems.Length == 1 && work.DirtyItems[0].Strings != null &&
                        work.DirtyItems[0].Strings.ContainsKey("ConfiguredModel"))
                        messageType = MessageType.ConnectionModelConfiguration;
                    else
                    {
                        // When no simulation-level key matches, the registered simulation parsers
                        // decide the type.
                        SimulationDecodeMessage(ref result, ref messageType);
                    }
                }
                else if (work.ItemType == "Model" && work.DirtyItems != null && work.DirtyItems.Length > 0 && work.DirtyItems[0].Strings != null &&
                         (work.DirtyItems[0].Strings.ContainsKey("ToPort") || work.DirtyItems[0].Strings.ContainsKey("FromPort")))
                {
                    // A Model item whose first dirty item carries a "ToPort" or "FromPort" string
                    // is decoded as a dirty-item change, even though it entered through the first
                    // branch.
                    messageType = DecodeDirtyItemMessage(out result, work.DirtyItems[0]);
                }
                else
                {
                    SimulationDecodeMessage(ref result, ref messageType);
                }

                // Generic providers are consulted only when every earlier check in this branch
                // left the type Unknown. On success the method returns at once with
                // MessageType.Generic. Otherwise it continues to the fallback result at the end.
                if (messageType == MessageType.Unknown && ProcessGeneric(ref result, ref messageType))
                {
                    return messageType;
                }

            }
            else if (work.HasOnlyDirtyItems())
            {
                // Reached only for Sim items of the listed types whose unit of work holds nothing
                // but dirty items. The first dirty item is decoded.
                messageType = DecodeDirtyItemMessage(out result, work.DirtyItems[0]);
            }
            else if (work.NewItems != null && ((work.NewItems.Length == 1 && 
                                               (work.NewItems[0].ItemType == "Variable" || 
                                                work.NewItems[0].ItemType == "Parameter")) || work.NewItems.Length > 1 && (work.NewItems[0].ItemType == "Variable" || work.NewItems[0].ItemType == "Parameter")))
                //Now we handle both single and multiple variables being added.
            {
                // Any non-empty NewItems whose first item is a Variable or Parameter comes here,
                // whether it holds one item or several. An empty array skips this branch.
                messageType = ParseAddFlowsheetVariableData(out result);
            }
            else if (work.NewItems != null && canTrackUndoRedo && work.NewItems.Length == 1 && 
                     work.NewItems[0].ItemType == "Equation")
            {
                // A single new Equation is parsed here only when undo tracking is enabled. With
                // tracking disabled, it reaches ProcessSingleNewItem below.
                messageType = ParseAddFlowsheetEquationData(out result);
            }
            else if (work.NewItems != null && work.NewItems.Length > 1 && canTrackUndoRedo)
            {
                if (messageType == MessageType.Unknown)
                {
                    // Several new items with undo tracking enabled are decoded as models and
                    // connectors.
                    messageType = ProcessModelAndConnectorUow(ref result);
                }
            }
            else if (work.NewItems != null && work.NewItems.Length == 1)
            {
                messageType = ProcessSingleNewItem(work.NewItems[0], out result);
            }
            else if (work.NewItems != null)
            {
                // Reached for several new items with tracking disabled, or for an empty NewItems
                // array. It returns AddMultipleItems with only the simulation name as data.
                result = resultBaseSimulationData;
                return MessageType.AddMultipleItems;
            }
            else if (work.RemovedItems != null)
            {
                // The removed-items decoder returns at once when it produced data. Otherwise the
                // fallback below supplies the base data.
                messageType = removeItemsDecoder.ParseDeletingObjectInSimulationMessage(work, out result);

                if (result != null)
                {
                    return messageType;
                }
            }
            if (result == null)
            {
                // The fallback is null when the namespace was not Sim or NameKey was null, because
                // no base data was built in that case.
                result = resultBaseSimulationData;
            }
            return messageType;
        }

        /// <summary>
        /// Every parser is asked and the loop never breaks early. When several parsers accept the
        /// same unit of work, the last accepting parser in enumeration order sets the result and
        /// type. When none accept, both ref arguments keep their values.
        /// </summary>
        private void SimulationDecodeMessage(ref IBaseSimulationData result, ref MessageType messageType)
        {
            foreach (var parser in simulationMessageParsers.Values)
            {
                if (parser.TryParseSimulationMessage(work, out BaseSimulationData workItemResult))
                {
                    result = workItemResult;
                    messageType = parser.MessageType;
                }
            }
        }

        /// <summary>
        /// Chooses a provider by the item type of the first item in whichever list alone is filled
        /// (dirty, then new, then removed) and asks it to parse `work`. Returns true with
        /// MessageType.Generic only for a non-null parse. A provider that returns null sets result
        /// to null, which DecodeMessage then replaces with the base data.
        /// </summary>
        private bool ProcessGeneric(ref IBaseSimulationData result, ref MessageType decodeMessage)
        {
            // `var _` matches any value, so the cases act as ordered guard checks on `work`. A
            // unit of work with more than one filled list matches none of them and returns false.
            switch (work)
            {
                case var _ when work.HasOnlyDirtyItems():
                    {
                        var itemType = work.DirtyItems[0].ItemType;
                        if (UowProviders.TryGetValue(itemType, out var iUowProvider))
                        {
                            result = iUowProvider.ParseDirtyItem(work);
                            if (result != null)
                            {
                                decodeMessage = MessageType.Generic;
                                return true;
                            }
                        }
                        break;
                    }
                case var _ when work.HasOnlyNewItems():
                    {
                        var itemType = work.NewItems[0].ItemType;
                        if (UowProviders.TryGetValue(itemType, out var iUowProvider))
                        {
                            result = iUowProvider.ParseNewItem(work);
                            if (result != null)
                            {
                                decodeMessage = MessageType.Generic;
                                return true;
                            }
                        }
                        break;
                    }
                default:
                    if(work.HasOnlyRemovedItems())
                    {
                        var itemType = work.RemovedItems[0].ItemType;
                        if (UowProviders.TryGetValue(itemType, out var iUowProvider))
                        {
                            result = iUowProvider.ParseRemovedItem(work);
                            if (result != null)
                            {
                                decodeMessage = MessageType.Generic;
                                return true;
                            }
                        }
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// Ends a tracked change of a graphical object's attributes: clients are told, the revisions
        /// raised, the undo step committed and the simulation saved.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> GraphicalAttributeTrackSave(ISimulationInternal simulation, ISimObject graphObject)
        {
            // Clients are notified before the revisions are raised and before the tracked changes
            // are committed. The save uses true, unlike the plot reference and model plot commits,
            // which pass false.
            GetSessionService().NotifyClients(simulation, work);
            simulation.Revision++;
            graphObject.Revision++;
            CommitTrackChanges(simulation);
            return simulation.Save(true);
        }

        /// <summary>
        /// Applies a trend's changed attributes: the X axis position, the title and legend text and the
        /// legends shown.
        /// </summary>
        private static void SetTrendAttributes(ChangeTrendGraphicalAttributeData changeTrendGraphicalAttributeData, IPlot trendInstance)
        {
            // Each property group is applied on its own whenever it holds entries, so one request
            // can change the X axis, the titles and the legends together. All three collections
            // must be non-null, since Count is read on each.
            if (changeTrendGraphicalAttributeData.DoubleProperties.Count > 0)
            {
                trendInstance.SetXAxisPosition(changeTrendGraphicalAttributeData.DoubleProperties);
            }

            if (changeTrendGraphicalAttributeData.StringProperties.Count > 0)
            {
                trendInstance.SetTitleLegendConfiguration(changeTrendGraphicalAttributeData.StringProperties);
            }

            if (changeTrendGraphicalAttributeData.BoolProperties.Count > 0)
            {
                trendInstance.SetShowLegends(changeTrendGraphicalAttributeData.BoolProperties);
            }

            // The plot revision is raised even when all three groups are empty and nothing was
            // applied.
            trendInstance.Revision++;
        }
    }
}
