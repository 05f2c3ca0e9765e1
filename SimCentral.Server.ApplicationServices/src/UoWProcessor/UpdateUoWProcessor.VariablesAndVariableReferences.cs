/*
 * Parses incoming change messages for simulation variables and variable references, then applies
 * them to the matching simulation. The parse methods read the shared `work` item. Its NameKey is
 * split on dots, with the first segment always naming the simulation. They fill a data object and
 * return a MessageType, or MessageType.Unknown when the message should be ignored. The apply
 * methods take that data object, look up the simulation by name and find the target on its main
 * flowsheet. They track the change for undo/redo when enabled, update the target and save,
 * returning a Task<Saved>. Variable-reference changes also bump revision counters and commit
 * tracked changes after saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    //This class is responsible to process the object for update and save
    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        /// <summary>
        /// Takes the first key containing "Value[" in enumeration order and returns the text
        /// between the first '[' and the final character as the array index. For example
        /// "Value[3]": '[' is at 5, length 8, so Substring(6, 1) gives "3". An empty index such as
        /// "Value[]" falls through to the plain "Value" lookup.
        /// </summary>
        private static bool ParseParameterValue<T>(Dictionary<string, T> messages, out string arrayIndexName, out T v)
        {
            // Cleared up front so every return path leaves the out parameter null unless an array
            // element matched.
            arrayIndexName = null;
            if (messages == null)
            {
                v = default;
                return false;
            }

            var keyValuePair = messages.FirstOrDefault(b => b.Key.Contains("Value["));
            if (!string.IsNullOrEmpty(keyValuePair.Key))
            {
                var indexOfOpenSquareBraket = keyValuePair.Key.IndexOf('[');
                var arrayIndexNameIn = keyValuePair.Key.Substring(indexOfOpenSquareBraket + 1, keyValuePair.Key.Length - indexOfOpenSquareBraket - 2);
                if (!string.IsNullOrEmpty(arrayIndexNameIn))
                {
                    arrayIndexName = arrayIndexNameIn;
                    v = keyValuePair.Value;
                    return true;
                }
            }

            // TryGetValue sets v to default when "Value" is absent, so a false result always comes
            // with a default value.
            return messages.TryGetValue("Value", out v);
        }

        /// <summary>
        /// The parameter is found by ParameterId on the flowsheet alone.
        /// </summary>
        private static IParameterInstance GetParameter(ChangeParameterData changeParameterData, ISimObject model, IFlowsheet flowsheet)
        {
            return flowsheet.FindParameterWithParameterId(changeParameterData.ParameterId);
        }

        /// <summary>
        /// Undo/redo tracking is recorded against the current work item, and only when tracking is
        /// enabled for this processor.
        /// </summary>
        private void TrackParameterChanges(ISimulation simulation, ISimObject model)
        {
            if (canTrackUndoRedo)
            {
                simulation.SimulationUndoRedo.Track(work, model);
            }
        }

        /// <summary>
        /// Returns a completed default Saved task for each early exit: unknown simulation,
        /// unresolved model, missing variable or no effective change. Those cases therefore save
        /// nothing and record no step.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangeVariable(ChangeVariableData changeVariableData)
        {
            var result = Task.FromResult<Saved>(default);
            var simulation = FindSimulation(changeVariableData.SimulationName);
            if (simulation == null) return result;
            IModelInstance modelInstance;
            // Variables owned by the flowsheet itself resolve to the main flowsheet; otherwise the
            // parent name is tried as a model instance first, then as a connector.
            if (IsFlowsheetItem(changeVariableData.VariableFlattenName, changeVariableData.ParentModel, simulation.MainIFlowsheet.Name))
                modelInstance = simulation.MainIFlowsheet;
            else
            {
                modelInstance = simulation.MainIFlowsheet.FindModelInstance(changeVariableData.ParentModel)
                                ?? (IModelInstance)simulation.MainIFlowsheet.FindConnectorByName(changeVariableData.ParentModel);
            }

            // The resolved instance must also be an IModelBase, because the undo/redo tracking
            // below needs a model.
            if (modelInstance is not IModelBase model)
                return result; // We can't find our model.

            IVariableInstance variable = null;
            // Make sure we grab the right variable instance:
            // variables registered by primary key are looked up directly, all others by their structural name.
            if (simulation.PrimaryKeyVariableDictionary.TryGetValue(changeVariableData.ObjectId, out var container))
            {
                // A primary-key hit stores a kernel and a second item, which are wrapped into a
                // variable instance. The flattened name is used only when the ObjectId is not
                // registered.
                variable = new NewCode.VariableWrapper((NewCode.ModelKernel)container.Item1, container.Item2);
            }
            else
            {
                variable = simulation.MainIFlowsheet.FindVariable(changeVariableData.VariableFlattenName);
            }
            if (variable == null) return result;

            //Check if variable instance is indeed changed or not else return.
            if (!IsVariableInstanceChanged(changeVariableData, variable))
                return result;

            // Tracking happens before the update so the undo state captures the variable as it was
            // before the change.
            if (canTrackUndoRedo)
            {
                simulation.UndoRedoService.TrackModel(work, model);
            }

            // The display units are copied back after the update, so the message data reflects the
            // units the variable ended up with.
            result =  UpdateVariableAndSaveSimulation(changeVariableData, variable, simulation);
            changeVariableData.DisplayUnits = variable.DisplayUnits;

            //After all variable updates ODS and CS should be parsed.
            simulation.OptimizationSetManager.ParseOptimizationSets();
            // Optimization sets and case studies are re-parsed after every applied variable
            // change, since they may refer to the changed variable.
            simulation.CaseStudyManager.ParseCaseStudies();

            // The step is recorded only when an update was actually attempted.
            RecordStep(changeVariableData, MessageType.ChangeVariable, simulation);
            return result;
        }

        /// <summary>
        /// Only the first dirty item is examined. Bool keys win over double keys, and double keys
        /// win over string keys. Among strings the order is display units, minimum, maximum,
        /// variable type, then rename, and the first key found decides PropertyType.
        /// </summary>
        private MessageType ParseChangeVariableMessage(out IBaseSimulationData result)
        {
            var changeVariableData = new ChangeVariableData();
            var snapshotNameArray = work.NameKey.Split('.');
            changeVariableData.SimulationName = snapshotNameArray[0];
            // A NameKey with a single segment, or whose second segment is "Models", is not a
            // variable change and is reported as Unknown.
            if (snapshotNameArray.Length < 2 || snapshotNameArray[1] == "Models")
            {
                result = null;
                return MessageType.Unknown;
            }

            var simulation = FindSimulation(snapshotNameArray[0]);
            if (simulation == null)
            {
                result = null;
                return MessageType.Unknown;
            }
            // The simulation must be resolved first, because building the parent and flattened
            // names needs the main flowsheet's name.
            ParseConstructParsed(changeVariableData, snapshotNameArray, simulation.MainIFlowsheet.Name);

            var bools = work.DirtyItems[0].Bools;
            // The bool parser can record IsSetByUser and IsUomSetByUser and still return false.
            // Those flags then travel with a Value or DisplayUnits change matched further down.
            if (ParseChangeVariableMessageForBools(changeVariableData, bools))
            {
                result = changeVariableData;
                return MessageType.ChangeVariable;
            }

            var doubles =  work.DirtyItems[0].Doubles;
            if (ParseChangeVariableMessageForDoubles(changeVariableData, doubles))
            {
                result = changeVariableData;
                return MessageType.ChangeVariable;
            }

            var strings = work.DirtyItems[0].Strings;
            if (strings != null)
            {
                if (strings.TryGetValue("ServerDisplayUnits", out var displayUnits))
                {
                    changeVariableData.DisplayUnits = displayUnits;
                    changeVariableData.PropertyType = "DisplayUnits";
                    result = changeVariableData;
                    return MessageType.ChangeVariable;
                }

                if (strings.TryGetValue("MinimumValue", out var minimumValue))
                {
                    changeVariableData.MinValue = minimumValue;
                    changeVariableData.PropertyType = "MinValue";
                    result = changeVariableData;
                    return MessageType.ChangeVariable;
                }

                if (strings.TryGetValue("MaximumValue", out var maximumValue))
                {
                    changeVariableData.MaxValue = maximumValue;
                    changeVariableData.PropertyType = "MaxValue";
                    result = changeVariableData;
                    return MessageType.ChangeVariable;
                }

                if (strings.TryGetValue("ServerVarType", out var varType))
                {
                    changeVariableData.VarType = varType;
                    changeVariableData.PropertyType = "VarType";
                    result = changeVariableData;
                    return MessageType.ChangeVariable;
                }

                if (strings.TryGetValue("Rename", out var vatToRename))
                {
                    changeVariableData.NewName = vatToRename;
                    changeVariableData.PropertyType = "Rename";
                    result = changeVariableData;
                    return MessageType.ChangeVariable;
                }
            }

            //If we have a change that we do not want to respond to.
            result = null;
            return MessageType.Unknown;
        }


        /// <summary>
        /// For "Sim1.X.Pump1.Inlet" with dirty item name "T": ParentModel is "Pump1", ModelName is
        /// "Inlet" and VariableFlattenName gains "Pump1.Inlet.T". A two-segment key such as
        /// "Sim1.X" makes the flowsheet the parent and appends only "T".
        /// </summary>
        private void ParseConstructParsed(ChangeVariableData parsed, string[] nameKeyList, string flowsheetName)
        {
            parsed.ParentModel = nameKeyList.Length == 2 ? flowsheetName : nameKeyList[2];
            // When the parent is the flowsheet, the model name is the flowsheet name rather than
            // the last key segment.
            parsed.ModelName = parsed.ParentModel == flowsheetName ? flowsheetName : nameKeyList[nameKeyList.Length - 1];

            ParseConstructVariableFlattenName(nameKeyList, parsed);
            // The item name is appended after the dotted path, which already ends with a '.' when
            // any path segments were present.
            parsed.VariableFlattenName += work.DirtyItems[0].Name;
            // The ObjectId lets ChangeVariable try the primary-key lookup before the name lookup.
            parsed.ObjectId = work.DirtyItems[0].ObjectId;
        }

        private static void ParseConstructVariableFlattenName(string[] nameKeyList, ChangeVariableData parsed)
        {
            // Segments from index 2 onward form the dotted path; segment 0 is the simulation and
            // segment 1 is skipped.
            foreach (var name in nameKeyList.Skip(2))
            {
                parsed.VariableFlattenName = parsed.VariableFlattenName + name + ".";
            }
        }

        /// <summary>
        /// Returns true only for a Fixed change (scalar or array element) or for favorite/tracking
        /// flags. Any other bool keys just annotate the data for a later double or string match.
        /// </summary>
        private static bool ParseChangeVariableMessageForBools(ChangeVariableData parsed, Dictionary<string, bool> bools)
        {
            if (bools != null)
            {
                if (bools.TryGetValue("Fixed", out var isFixed))
                {
                    parsed.IsFixed = isFixed;
                    parsed.PropertyType = "IsFixed";
                    return true;
                }

                // "Fixed[2]" yields index "2". An empty index such as "Fixed[]" yields "", which
                // is treated as no match here.
                var (arrayIndexName,  bvalue) = GetArrayElementName(bools, "Fixed[");
                if (!string.IsNullOrEmpty(arrayIndexName))
                {
                    parsed.ArrayIndexName = arrayIndexName;
                    parsed.IsFixed = bvalue;
                    parsed.PropertyType = "IsFixed";
                    return true;
                }

                //We set always the IsSetByUser here so that are state is in sync with the request.
                if (bools.TryGetValue("IsSetByUser", out var isSetByUser))
                {
                    parsed.IsSetByUser = isSetByUser;
                }

                // Only these three flags are collected; PropertyType becomes the first one added,
                // and later code reads that flag's value through it.
                foreach (var kvp in bools)
                {
                    var boolPropertyName = kvp.Key;
                    var boolPropertyValue = kvp.Value;
                    if (boolPropertyName == "IsFavorite" || boolPropertyName == "IsFavoriteOverridden" ||
                        boolPropertyName == "IsTrackingGlobalOff")
                        parsed.BoolProperties.Add(boolPropertyName, boolPropertyValue);
                }

                if (parsed.BoolProperties.Any())
                {
                    parsed.PropertyType = parsed.BoolProperties.First().Key;
                    return true;
                }

                // The array form can overwrite IsSetByUser and sets ArrayIndexName, so a following
                // "Value" change targets that element.
                var (arrayIndexName1, bvalue1) = GetArrayElementName(bools, "IsSetByUser[");
                if (!string.IsNullOrEmpty(arrayIndexName1))
                {
                    parsed.ArrayIndexName = arrayIndexName1;
                    parsed.IsSetByUser = bvalue1;
                }

                if (bools.TryGetValue("IsUomSetByUser", out var isUomSetByUser))
                {
                    parsed.IsUomSetByUser = isUomSetByUser;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same bracket extraction as ParseParameterValue, but returns the index even when
        /// it is empty. The result is (null, false) when no key contains the target text.
        /// </summary>
        private static (string arrayIndexName, bool bvalue) GetArrayElementName(Dictionary<string,bool> bools, string targetAttribute)
        {
            var keyValuePair = bools.FirstOrDefault(b => b.Key.Contains(targetAttribute));
            if (!string.IsNullOrEmpty(keyValuePair.Key))
            {
                var indexOfOpenSquareBraket = keyValuePair.Key.IndexOf('[');
                var arrayIndexNameIn = keyValuePair.Key.Substring(indexOfOpenSquareBraket + 1, keyValuePair.Key.Length - indexOfOpenSquareBraket - 2);
                return (arrayIndexNameIn, keyValuePair.Value);
            }
            return default;
        }

        /// <summary>
        /// A plain "Value" key takes precedence over any "Value[...]" key; for the array form, an
        /// empty bracket content is ignored.
        /// </summary>
        private static bool ParseChangeVariableMessageForDoubles(ChangeVariableData parsed, Dictionary<string, double> doubles)
        {
            if (doubles != null)
            {
                if (doubles.TryGetValue("Value", out var value))
                {
                    parsed.Value = value;
                    parsed.PropertyType = "Value";
                    return true;
                }

                // try to find Value[ and process arrayIndex
                var keyValuePair = doubles.FirstOrDefault(b => b.Key.Contains("Value["));
                if (!string.IsNullOrEmpty(keyValuePair.Key))
                {
                    var indexOfOpenSquareBraket = keyValuePair.Key.IndexOf('[');
                    var arrayIndexName = keyValuePair.Key.Substring(indexOfOpenSquareBraket + 1, keyValuePair.Key.Length - indexOfOpenSquareBraket - 2);
                    if (!string.IsNullOrEmpty(arrayIndexName))
                    {
                        parsed.ArrayIndexName = arrayIndexName;
                        parsed.Value = keyValuePair.Value;
                        parsed.PropertyType = "Value";
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Defaults to true, so any property type without a case (IsFixed, VarType, Rename,
        /// IsFavoriteOverridden) is always applied.
        /// </summary>
        private static bool IsVariableInstanceChanged(ChangeVariableData changeVariableData, IVariableInstance variable)
        {
            var isVariableInstanceChanged = true;
            switch (changeVariableData.PropertyType)
            {
                case "DisplayUnits":
                    isVariableInstanceChanged = IsUoMChanged(changeVariableData, variable);
                    break;
                case "IsFavorite":
                    isVariableInstanceChanged = IsFavoriteChanged(changeVariableData, variable);
                    break;
                case "IsTrackingGlobalOff":
                    // PropertyType equals the first BoolProperties key here, so First().Value is
                    // the requested tracking flag.
                    isVariableInstanceChanged = variable.IsTrackingGlobalOff != changeVariableData.BoolProperties.First().Value;
                    break;
                // Value, MaxValue and MinValue always count as changed, since the same number may
                // mean a different quantity after unit conversion.
                case "Value":
                case "MaxValue":
                case "MinValue":
                    // if the value is being updated the value shouldn't check to be different because of the unit conversion
                    break;
            }
            return isVariableInstanceChanged;
        }

        /// <summary>
        /// Reports a change if any requested favorite flag is missing from the variable or differs
        /// from it; an empty request reports no change.
        /// </summary>
        private static bool IsFavoriteChanged(ChangeVariableData changeVariableData, IVariableInstance variable)
        {
            bool isVariableInstanceChanged = false;
            var variableBools = variable.GetIsFavorite();
            foreach (var changeVariableDataBool in changeVariableData.BoolProperties)
            {
                if (!variableBools.ContainsKey(changeVariableDataBool.Key) || variableBools[changeVariableDataBool.Key] != changeVariableDataBool.Value)
                {
                    isVariableInstanceChanged = true;
                    break;
                }
            }
            return isVariableInstanceChanged;
        }

        /// <summary>
        /// The units are unchanged only when the unit strings match exactly (ordinal,
        /// case-sensitive) and the user-set flag matches via object.Equals. A change to either
        /// value marks the variable for update.
        /// </summary>
        private static bool IsUoMChanged(ChangeVariableData changeVariableData, IVariableInstance variable)
        {
            var isVariableInstanceChanged = true;

            //check if Variable Instance itself is changed then mark it as dirty and make a case Database Entry
            var variableDisplayUnits = variable.DisplayUnits;
            var variableIsUomSetByUser = variable.IsUomSetByUser;
            if (string.Equals(variableDisplayUnits, changeVariableData.DisplayUnits, StringComparison.Ordinal) && Equals(changeVariableData.IsUomSetByUser, variableIsUomSetByUser))
            {
                isVariableInstanceChanged = false;
            }
            return isVariableInstanceChanged;
        }

        /// <summary>
        /// The switch runs inside a CompilingActivity scope, which is disposed on every exit path,
        /// including the early return for IsTrackingGlobalOff.
        /// </summary>
        private void UpdateVariableInstance(ChangeVariableData changeVariableData, IVariableInstance variable, ISimulationInternal sim)
        {
            if (variable == null) return;

            // if we are not in a compiling activity then we need to start one so the global calculations 
            // that don't register can be done afterwards
            using (new CompilingActivity(sim))
            {
                var propertyType = changeVariableData.PropertyType;
                switch (propertyType)
                {
                    case "Value":
                        variable.UpdateValue(changeVariableData.Value, changeVariableData.IsSetByUser, sim.CurrentSimulationMode, changeVariableData.ArrayIndexName);
                        break;
                    case "MaxValue":
                        // A maximum linked to a fluid type in the connected group is left
                        // untouched, and the requested value is dropped without notice.
                        if(variable.HasFluidTypeLinkMaxInConnectedGroup)
                        {
                            break;
                        }

                        variable.UpdateMaxValue(changeVariableData.MaxValue);
                        break;
                    case "MinValue":
                        if(variable.HasFluidTypeLinkMinInConnectedGroup)
                        {
                            break;
                        }

                        variable.UpdateMinValue(changeVariableData.MinValue);
                        break;
                    case "DisplayUnits":
                        variable.UpdateDisplayUnits(changeVariableData.DisplayUnits, changeVariableData.IsUomSetByUser, sim);
                        break;
                    case "IsFixed":
                        // The specification flag is set for the current simulation mode and
                        // optional array element before the spec-set manager is told. The manager
                        // receives null when the variable is not an ISpecSet.
                        variable.UpdateIsSpecifiedInMode(sim.CurrentSimulationMode, changeVariableData.IsFixed, changeVariableData.ArrayIndexName, sim);

                        sim?.MainIFlowsheet.GetSpecSetManager().SpecChange(variable as ISpecSet, changeVariableData.ArrayIndexName);

                        // Search suggestions are refreshed only when the "Search" experimental
                        // feature exists and is on; a null feature service skips it.
                        if (experimentalFeatures?.IsExperimentalFeatureOn("Search") == true)
                        {
                            sim.MainIFlowsheet.GetSearchManager().SuggestQuery();
                        }

                        break;
                    case "IsFavorite":
                        variable.UpdateIsFavorite(changeVariableData.BoolProperties);
                        break;
                    case "IsTrackingGlobalOff":
                        if (sim == null)
                        {
                            return;
                        }
                        // Reads the flag by key, which relies on the parser having stored
                        // "IsTrackingGlobalOff" in BoolProperties.
                        sim.GlobalsContainer.OverrideIsTrackingGlobalOff(variable, changeVariableData.BoolProperties["IsTrackingGlobalOff"]);
                        break;
                    case "VarType":
                        variable.VarType = changeVariableData.VarType;
                        break;
                    case "Rename":
                        // Renaming applies only to flowsheet variables; a rename of any other
                        // variable is ignored.
                        if (variable.IsFlowSheetVariable())
                        {
                            sim.MainIFlowsheet.RenameFlowsheetVarParam(variable, changeVariableData.NewName);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Tracking must start before the layout changes so new items exist when values are set.
        /// Clients are notified before the revision bump, and tracked changes are committed last.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ChangeVariableReferenceGraphicalAttribute(LayoutChangeGraphicalAttributeData layoutChangeGraphicalAttributeData)
        {
            var result = Task.FromResult<Saved>(default);
            var simulation = FindSimulation(layoutChangeGraphicalAttributeData.SimulationName);
            if (simulation == null) return result;

            var flowsheet = simulation.MainIFlowsheet;
            TrackFlowsheet(simulation);  // Make sure the NewItem is created before we set the values (so the ModelKernel finds the trackable in the simulation).

            result = ProcessLayoutChange(layoutChangeGraphicalAttributeData, flowsheet, simulation);
            // Now notify the clients of the change
            GetSessionService().NotifyClients(simulation, work);
            simulation.Revision += 1;
            CommitTrackChanges(simulation);
            return result;
        }

        /// <summary>
        /// The returned task combines the save tasks from each item, so waiting on it waits for
        /// every save triggered by the batch.
        /// </summary>
        [MustUseReturnValue]
        private static Task<Saved> ProcessLayoutChange(LayoutChangeGraphicalAttributeData layoutChangeGraphicalAttributeData, IFlowsheet flowsheet, ISimulationInternal simulation)
        {
            var result = Task.FromResult<Saved>(default);
            foreach (var layoutChangeGraphicalItem in layoutChangeGraphicalAttributeData.LayoutChangeGraphicalData)
            {
                var variableReference = flowsheet.FindVariableReference(layoutChangeGraphicalItem.InstanceName);
                var existingStrings = variableReference.GetGraphicalStrings();

                //we are checking if the name is changed so that we can cache the Iobject and can set width after changing the name.
                // Otherwise we will get wrong width size.
                existingStrings.TryGetValue("Name", out var nameVariable);
                if (layoutChangeGraphicalItem.StringProperties.TryGetValue("Name", out var name))
                {
                    if (!string.Equals(nameVariable, name , StringComparison.Ordinal))
                    {
                        variableReference.CacheReferencedObjectId(simulation, name);
                        variableReference.UpdateReferenceWidth(simulation, name);
                    }
                }

                result = result.With(SetGraphicalProperties(layoutChangeGraphicalItem, existingStrings, variableReference, simulation));
            }
            return result;
        }

        /// <summary>
        /// Does nothing when the incoming strings do not differ from the existing ones. Otherwise
        /// it bumps the revision and saves, even if PropertyType matches neither case.
        /// </summary>
        [MustUseReturnValue]
        private static Task<Saved> SetGraphicalProperties(ChangeGraphicalAttributeData changeGraphicalAttributeDataData, Dictionary<string, string> existingStrings,
            IVariableReference variableReference,
            ISimulationInternal simulation)
        {
            var result = Task.FromResult<Saved>(default);
            if (!IsChangedStrings(changeGraphicalAttributeDataData.StringProperties, existingStrings))
                return result;

            switch (changeGraphicalAttributeDataData.PropertyType)
            {
                case "StyleColorLabel":
                    variableReference.SetGraphicalStyleColorLabel(changeGraphicalAttributeDataData.DoubleProperties, changeGraphicalAttributeDataData.StringProperties);
                    break;
                case "VarRefUOM":
                    variableReference.SetVarRefUom(changeGraphicalAttributeDataData.DoubleProperties, changeGraphicalAttributeDataData.StringProperties);
                    break;
            }
            variableReference.Revision += 1;
            result = simulation.Save(false);
            return result;
        }

        /// <summary>
        /// The NextVariableRefNumber counter is incremented before saving so the next reference
        /// gets a fresh number.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddVariableReference(AddVariableReferenceData addVariableReferenceData)
        {
            var simulation = FindSimulation(addVariableReferenceData.SimulationName);
            var flowsheet = simulation.MainIFlowsheet;
            TrackFlowsheet(simulation);  // Make sure the NewItem is created before we set the values (so the ModelKernel finds the trackable in the simulation).
            var variableReference = flowsheet.AddVariableReference(addVariableReferenceData.VariableName, addVariableReferenceData.GraphicalProperties,
                addVariableReferenceData.GraphicalProperties.Name);

            simulation.NextVariableRefNumber++;
            var result = simulation.Save(false);
            // The generated name is written back onto the outgoing work item, so the reply carries
            // the name the server actually assigned.
            work.NewItems[0].Name = variableReference.GetName();
            CommitTrackChanges(simulation);
            simulation.Revision += 1;
            return result;
        }

        /// <summary>
        /// Position and size are applied, and the revision is bumped, only when
        /// HasChangeInGraphicalAttributes reports a difference. A new name re-caches the referenced
        /// object through the flowsheet's owning simulation.
        /// </summary>
        private static void ChangeGraphicalAttributesForVariableReferences(IFlowsheet flowsheet, ChangeGraphicalAttributeData changeGraphicalAttributeData)
        {
            var variableReference = flowsheet.FindVariableReference(changeGraphicalAttributeData.InstanceName);
            AssertUtilities.IsNotNull(variableReference);

            var graphicalVariableReference = (ICanvasGraphicalObject)variableReference;

            AssertUtilities.IsNotNull(graphicalVariableReference);

            if (HasChangeInGraphicalAttributes(graphicalVariableReference, changeGraphicalAttributeData))
            {
                graphicalVariableReference.SetGraphicalPositionSize(changeGraphicalAttributeData.DoubleProperties, changeGraphicalAttributeData.StringProperties);

                //we are checking if the name is changed so that we can cache the Iobject and can set width after changing the name. 
                if(changeGraphicalAttributeData.StringProperties.TryGetValue("Name", out var name))
                {
                    variableReference.CacheReferencedObjectId((ISimulationInternal)flowsheet.Owner, name);
                }
                variableReference.Revision += 1;
            }
        }

        /// <summary>
        /// Every dirty item with a non-empty name contributes one change entry, but only if it
        /// carries strings. The result is always set, even when the returned type is Unknown
        /// because no entries were collected.
        /// </summary>
        private MessageType ParseChangeVariableReferenceGraphicalAttributeMessage(out IBaseSimulationData result)
        {
            var simulationName = work.NameKey.Split('.')[0];
            var layoutGraphicalData = new LayoutChangeGraphicalAttributeData(simulationName);

            foreach (var item in work.DirtyItems)
            {
                var changeGraphicalData = new ChangeGraphicalAttributeData
                {
                    SimulationName = simulationName,
                    InstanceName = item.Name
                };

                if (!string.IsNullOrEmpty(changeGraphicalData.SimulationName) && !string.IsNullOrEmpty(changeGraphicalData.InstanceName))
                {
                    PrepareGraphicalStringChanges(item.Strings, changeGraphicalData, layoutGraphicalData);
                }
            }

            result = layoutGraphicalData;
            return layoutGraphicalData.LayoutChangeGraphicalData.Count > 0 ? MessageType.ChangeVariableReferenceGraphicalAttribute : MessageType.Unknown;
        }

        /// <summary>
        /// Every collected change is tagged "StyleColorLabel", so SetGraphicalProperties always
        /// takes that branch for parsed messages.
        /// </summary>
        private static void PrepareGraphicalStringChanges(Dictionary<string, string> strings, ChangeGraphicalAttributeData varRefChanges, LayoutChangeGraphicalAttributeData parsed)
        {
            if (!CollectionUtilities.IsNullOrEmpty(strings))
            {
                foreach (var kvp in strings)
                {
                    varRefChanges.StringProperties.Add(kvp.Key, kvp.Value);
                }
            }

            if (varRefChanges.StringProperties.Count > 0)
            {
                varRefChanges.PropertyType = "StyleColorLabel";
                parsed.LayoutChangeGraphicalData.Add(varRefChanges);
            }
        }

        /// <summary>
        /// The name falls back to ModelType when the item has no name. Missing required keys throw
        /// KeyNotFoundException: Y when the start-point X is present, X and Y otherwise, and Name,
        /// VarRefDisplayUnit and VarRefUnit.
        /// </summary>
        private MessageType ParseAddingVariableReferenceMessage(ItemMsg itemMsg, out IBaseSimulationData result)
        {
            var variableReferenceName = itemMsg.Name ?? itemMsg.ModelType;
            var parsed = new AddVariableReferenceData(work.NameKey.Split('.')[0], variableReferenceName);
            var doubles = itemMsg.Doubles;
            // A start point from the parent canvas fixes Z and Rotation at 0; otherwise they stay
            // unset unless sent explicitly.
            if (doubles.TryGetValue("GD:ParentCanvas:StartPointPositionX", out var startx))
            {
                parsed.GraphicalProperties.X = startx;
                parsed.GraphicalProperties.Y = doubles["GD:ParentCanvas:StartPointPositionY"];
                parsed.GraphicalProperties.Z = 0.0;
                parsed.GraphicalProperties.Rotation = 0.0;
            }
            else
            {
                parsed.GraphicalProperties.X = doubles["X"];
                parsed.GraphicalProperties.Y = doubles["Y"];
                if (doubles.TryGetValue("Z", out var z))
                {
                    parsed.GraphicalProperties.Z = z;
                }
                if (doubles.TryGetValue("Rotation", out var rotation))
                {
                    parsed.GraphicalProperties.Rotation = rotation;
                }
            }

            if (doubles.TryGetValue("Height", out var height))
            {
                parsed.GraphicalProperties.Height = height;
            }

            if (doubles.TryGetValue("Width", out var width))
            {
                parsed.GraphicalProperties.Width = width;
            }

            var strings = itemMsg.Strings;
            parsed.GraphicalProperties.Name = strings["Name"];
            if (strings.TryGetValue("UniqueId", out var uniqueId))
            {
                parsed.GraphicalProperties.UniqueId = uniqueId;
            }
            if (strings.TryGetValue("VariableRefName", out var varName))
            {
                parsed.GraphicalProperties.VariableRefName = varName;
            }
            parsed.GraphicalProperties.VarRefDisplayUnit = strings["VarRefDisplayUnit"];
            parsed.GraphicalProperties.VarRefUnit = strings["VarRefUnit"];
            // These defaults are set before ShowHideAttributeParse, which may replace them with
            // values from the message.
            parsed.GraphicalProperties.ShowSpecification = "Yes";
            parsed.GraphicalProperties.ShowDescription = string.Empty;
            if (strings.TryGetValue("IsUserOverrides", out var userOvrd))
            {
                parsed.GraphicalProperties.IsUserOverrides = userOvrd;
            }

            ShowHideAttributeParse(strings, parsed);

            if (strings.TryGetValue("OwnerFlowsheetId", out var ffId))
            {
                parsed.GraphicalProperties.OwnerFlowsheetId = ffId;
            }

            result = parsed;
            return MessageType.AddVariableReference;
        }

        /// <summary>
        /// The hidden-name, hidden-units and specification settings keep their prior values when
        /// absent.
        /// </summary>
        private static void ShowHideAttributeParse(Dictionary<string, string> strings, AddVariableReferenceData parsed)
        {
            if (strings.TryGetValue("IsNameHidden", out var name))
            {
                parsed.GraphicalProperties.IsNameHidden = name;
            }

            if (strings.TryGetValue("IsUnitsHidden", out var units))
            {
                parsed.GraphicalProperties.IsUnitsHidden = units;
            }

            if (strings.TryGetValue("ShowSpecification", out var specification))
            {
                parsed.GraphicalProperties.ShowSpecification = specification;
            }

            // When ShowDescription is absent, TryGetValue yields null, and that null replaces the
            // empty default set by the caller.
            strings.TryGetValue("ShowDescription", out var description);
            parsed.GraphicalProperties.ShowDescription = description;
        }

        //Returns a Task so that we know when the async function is done. Since this function is voided in Unit of work
        //we are coming here synchronously because ChangeModelType may need the snapshot to be there.
        [MustUseReturnValue]
        internal static Task<AnalyzeAndSolveResult> ConvertModels(ModelConversionData modelConversionData, ISimulationInternal simulation)
        {
            // The snapshot handle from the first step feeds the series conversion, whose task
            // becomes the result. Undo/redo tracking and the conversion check run afterwards, in
            // that order.
            var ohs = ConvertModelsHandleSnapshot(simulation);

            var originalFlowsheet = simulation.MainIFlowsheet;

            var result = ConvertModelsGetConvertModelInSeries(modelConversionData, originalFlowsheet,
                ohs, out var modelInstancesInSeries, out var dependentParameters);

            ConvertModelsUndoRedo(modelConversionData, simulation);

            ConvertModelsCheckModelConversion(modelConversionData, dependentParameters);

            return result;
        }
    }
}
