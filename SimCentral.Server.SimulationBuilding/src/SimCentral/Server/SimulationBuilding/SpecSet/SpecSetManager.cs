/*
 * Keeps, for each simulation mode, two tables: the specification sets, each marked OPEN or LOADED,
 * and the set each specified variable or array element belongs to. SpecChange is the edit path. It
 * adds a newly specified variable to the mode's open set, creating one when none is open, or
 * removes it. Removing a member of a loaded set merges the open set into that loaded set. Loading
 * from a file goes through LoadSpecificationSet, AddSpecSetForID and LoadSpecSetForArrayVariables,
 * while RefreshSpecificationSetCache drops any set that no variable entry points to. Many members
 * act on the simulation's current mode, read afresh on each call; others take the mode as a
 * parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using System.Runtime.CompilerServices;
using SimCentral.Server.Solver.Interfaces;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using NewCode;

namespace SimCentral.Server.SimulationBuilding.SpecSet;

public class SpecSetManager : ISpecSetManager
{
    /// <summary>
    /// Supplies the current simulation mode and the PrimaryKeyVariableDictionary lookup from object
    /// id to kernel and variable slot.
    /// </summary>
    private readonly ISimulation simulation;

    public SpecSetManager(ISimulation simulation)
    {
        this.simulation = simulation;
        // Only these three modes are pre-created, so indexing either table with any other mode
        // throws KeyNotFoundException.
        SpecificationSets = new Dictionary<SimulationMode, IDictionary<int, SpecSetStatus>>
        {
            { SimulationMode.Process, new Dictionary<int, SpecSetStatus>() },
            { SimulationMode.FluidFlow, new Dictionary<int, SpecSetStatus>() },
            { SimulationMode.Dynamics, new Dictionary<int, SpecSetStatus>() }
        };
        VariableSpecificationInfo = new Dictionary<SimulationMode, IDictionary<VariableObjIdArrayIndex, int>>
        {
            { SimulationMode.Process, new Dictionary<VariableObjIdArrayIndex, int>() },
            { SimulationMode.FluidFlow, new Dictionary<VariableObjIdArrayIndex, int>() },
            { SimulationMode.Dynamics, new Dictionary<VariableObjIdArrayIndex, int>() }
        };
    }
    /// <summary>
    /// Per mode, maps a set id to its status; at most one set is expected to be OPEN, and new
    /// specifications go into it.
    /// </summary>
    public IDictionary<SimulationMode, IDictionary<int, SpecSetStatus>> SpecificationSets { get; }

    /// <summary>
    /// Per mode, maps each specified variable or element to the id of the set it belongs to; set
    /// ids with no entry here are pruned from SpecificationSets by RefreshSpecificationSetCache.
    /// </summary>
    public IDictionary<SimulationMode, IDictionary<VariableObjIdArrayIndex, int>> VariableSpecificationInfo { get; }

    /// <summary>
    /// Value-equality key for the tables; ArrayIndex -1 stands for a scalar or a whole array
    /// variable, and 0 and up for one element.
    /// </summary>
    public readonly record struct VariableObjIdArrayIndex(long ObjectId, int ArrayIndex);

    /// <summary>
    /// Set id 0 is the default set, which LoadSpecificationSet treats as open unless another set is
    /// loaded as OPEN.
    /// </summary>
    const int DefaultSpecName = 0;

    /// <summary>
    /// Adds the variable (or the named array element) to a SpecSet of the current mode
    /// when it is specified/overridden in that mode, otherwise removes it.
    /// </summary>
    public void SpecChange(ISpecSet specData, string arrayIndexName)
    {
        // Stays -1 when no element name is given, so the change applies to the whole variable.
        int arrayIndex = -1;
        var isSpecifiedOverridden = false;

        if (!string.IsNullOrEmpty(arrayIndexName))
        {
            // specData must be a VariableWrapper; any other ISpecSet throws InvalidCastException
            // here and in the other casts below.
            var arrayElement = ((VariableWrapper)specData).GetArrayElement(arrayIndexName);
            arrayIndex = arrayElement.Index;
            isSpecifiedOverridden = arrayElement.IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode);
        }
        else
        {
            isSpecifiedOverridden = ((VariableWrapper)specData).IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode);
        }

        if (isSpecifiedOverridden)
        {
            AddSpecSet(specData, arrayIndex);
        }
        else
        {
            RemoveSpecSet(specData, arrayIndex);
        }
    }

    private void AddSpecSet(ISpecSet specData, int arrayIndex)
    {
        // Despite the name, this is true when no set in the current mode is OPEN, which is the
        // case where a new set id must be created.
        var isCurrentSpecSetOpen = SpecificationSets[simulation.CurrentSimulationMode].All(a => a.Value != SpecSetStatus.OPEN);
        var objectId = ((VariableWrapper)specData).ObjectId;
        ref var variable = ref ((VariableWrapper)specData).VariableRef;
        // Matches the exact (object, index) key, so an element key does not block adding the
        // whole-variable key or the reverse.
        if (CheckIfVariableExists(objectId, arrayIndex)) //already specified
        {
            return;
        }

        int specID;
        if (isCurrentSpecSetOpen)
        {
            // CreateSpecID is called before the variable is added, so the new id comes from the
            // ids in use at this moment.
            specID = CreateSpecID();
        }
        else
        {
            specID = SpecificationSets[simulation.CurrentSimulationMode].FirstOrDefault(a => a.Value == SpecSetStatus.OPEN).Key;
        }

        // Known variables and non-positive object ids record nothing, and in that case the chosen
        // set is not marked OPEN either.
        if (((VariableWrapper)specData).SolvedStatus != SolvedStatusReason.Known && objectId > 0)
        {
            AddSpecSetForID(objectId, specID, simulation.CurrentSimulationMode, arrayIndex);
            if (!variable.IsScalar)
            {
                // Each connected variable is given the same keys as this one, so the whole group
                // lands in one set.
                var connectedVariables = GetConnectedVariables(in variable);
                AddConnectedVariablesToSpecSet(connectedVariables, arrayIndex, specID);
                // A whole-array change also adds every element. With ArraySize 3, the keys -1, 0,
                // 1 and 2 are written for this variable and for each connected one.
                if (arrayIndex < 0)
                {
                    var arraySize = variable.ArraySize;
                    for (int i = 0; i < arraySize; i++)
                    {
                        AddSpecSetForID(objectId, specID, simulation.CurrentSimulationMode, i);
                        AddConnectedVariablesToSpecSet(connectedVariables, i, specID);
                    }
                }
                // Moves any element entries this object already had, possibly in another set, into
                // the current set so the array stays in one set.
                UpdateSpecIDForArrayElements(objectId, specID);
                UpdateSpecIDForConnectedVarArrayElements(connectedVariables, arrayIndex, specID);
            }
            // AddSpecSetForID registers a new id as LOADED; this marks it as the open set.
            SpecificationSets[simulation.CurrentSimulationMode][specID] = SpecSetStatus.OPEN;
        }

    }

    private IEnumerable<long> GetConnectedVariables(in Variable variable)
    {
        IEnumerable<long> connectedVariables = Enumerable.Empty<long>();
        if (variable.State != null && !variable.State.ConnectedVariableGroup.IsNullOrEmpty())
        {
            // Except is lazy and yields distinct ids minus the variable's own, and the sequence is
            // re-evaluated each time a caller enumerates it.
            connectedVariables = variable.State.ConnectedVariableGroup.Except(new[] { variable.ObjectId });
        }
        return connectedVariables;
    }

    private void AddConnectedVariablesToSpecSet(IEnumerable<long> connectedVariables, int arrayIndex, int specID)
    {
        foreach (var item in connectedVariables)
        {
            AddSpecSetForID(item, specID, simulation.CurrentSimulationMode, arrayIndex);
        }
    }

    private void UpdateSpecIDForConnectedVarArrayElements(IEnumerable<long> connectedVariables, int arrayIndex, int specID)
    {
        foreach (var item in connectedVariables)
        {
            UpdateSpecIDForArrayElements(item, specID);
        }
    }

    private void UpdateSpecIDForArrayElements(long objectId, int specID)
    {
        // The matching keys are copied with ToArray before the loop, so the dictionary can be
        // written while iterating over the copy.
        if (VariableSpecificationInfo[simulation.CurrentSimulationMode].Any(a => a.Key.ObjectId.Equals(objectId)))
        {
            var existingArrayElements = VariableSpecificationInfo[simulation.CurrentSimulationMode].Where(a => a.Key.ObjectId.Equals(objectId)).Select(a => a.Key).ToArray();
            foreach (var variableKey in existingArrayElements)
            {
                VariableSpecificationInfo[simulation.CurrentSimulationMode][variableKey] = specID;
            }
        }
    }

    /// <summary>
    /// Used while loading saved sets to register one element of an array variable, and the same
    /// element of its connected variables, in a given mode without touching set status.
    /// </summary>
    public void LoadSpecSetForArrayVariables(in Variable variable,
                                         int specID,
                                         SimulationMode simulationMode,
                                         int arrayIndex)
    {
        AddSpecSetForID(variable.ObjectId, specID, simulationMode, arrayIndex);
        var connectedVariables = GetConnectedVariables(in variable);
        AddConnectedVariablesToSpecSet(connectedVariables, arrayIndex, specID);
    }

    public void AddSpecSetForID(long variableObjectID, int specID, SimulationMode currentSimulationMode, int arrayIndex = -1)
    {
        var newKey = new VariableObjIdArrayIndex(variableObjectID, arrayIndex);

        //Ensure that the scalar variableObjectID exist if the variable is an array variable
        if (arrayIndex > -1 && !VariableSpecificationInfo[currentSimulationMode].ContainsKey(new VariableObjIdArrayIndex(variableObjectID, -1)))
        {
            // The whole-variable key only gets this set id when it is missing, so an existing -1
            // entry keeps its original set.
            VariableSpecificationInfo[currentSimulationMode][new VariableObjIdArrayIndex(variableObjectID, -1)] = specID;
        }

        VariableSpecificationInfo[currentSimulationMode][newKey] = specID;

        // Existing set statuses are never overwritten here; only unseen ids start as LOADED.
        if (!SpecificationSets[currentSimulationMode].ContainsKey(specID))
        {
            SpecificationSets[currentSimulationMode][specID] = SpecSetStatus.LOADED;
        }
    }

    private bool CheckIfVariableExists(long objectID, int arrayIndex)
    {
        // True when any entry has this object id and this index; with no entries for the object,
        // All returns true and the result is false.
        return !VariableSpecificationInfo[simulation.CurrentSimulationMode]
                .Where(a => a.Key.ObjectId.Equals(objectID))
                .All(a => a.Key.ArrayIndex != arrayIndex); //If none of the elements contains the objectID - it doesn't exist .
    }

    public void RemoveVariableFromSet(long variableObjectID, SimulationMode simulationMode, bool isScalar, int arrayIndex)
    {
        // Scalars are always stored under index -1, so the given arrayIndex is ignored for them.
        var index = isScalar ? -1 : arrayIndex;
        var key = new VariableObjIdArrayIndex(variableObjectID, index);
        // Uses the simulationMode parameter, which may differ from the current simulation mode.
        var specSetsOfCurrentMode = VariableSpecificationInfo[simulationMode];
        // Only the variable entry is removed; SpecificationSets is not pruned here, so an emptied
        // set id stays until a later refresh.
        if (specSetsOfCurrentMode.ContainsKey(key))
        {
            specSetsOfCurrentMode.Remove(key);
        }
    }

    /// <summary> SHOULD ONLY BE CALLED BY SpecChange </summary>
    private void RemoveSpecSet(ISpecSet specData, int arrayIndex)
    {
        var variableObjectID = ((VariableWrapper)specData).ObjectId;
        var specSetsOfCurrentMode = VariableSpecificationInfo[simulation.CurrentSimulationMode];
        var specSetInMode = SpecificationSets[simulation.CurrentSimulationMode];

        var removedFromOpenSet = false;
        var variableKey = new VariableObjIdArrayIndex(variableObjectID, arrayIndex);
        // removedSpecID is only meaningful inside this branch; when the key is absent it stays 0
        // and removedFromOpenSet stays false.
        if (specSetsOfCurrentMode.TryGetValue(variableKey, out var removedSpecID))
        {
            // Despite its name, the flag is true when the variable came from a LOADED set; the
            // indexer throws if the set id is not in SpecificationSets.
            removedFromOpenSet = specSetInMode[removedSpecID].Equals(SpecSetStatus.LOADED);
            specSetsOfCurrentMode.Remove(variableKey);
        }

        if (removedFromOpenSet)
        {
            // Example: open set 2 holds A and loaded set 1 holds B and C. Removing B moves A into
            // set 1, and set 1 becomes OPEN. The refresh below then drops set 2, because no
            // entries remain in it.
            MergeSpecSets(specSetsOfCurrentMode, specSetInMode, removedSpecID);
            if (SpecificationSets[simulation.CurrentSimulationMode].ContainsKey(removedSpecID))
            {
                SpecificationSets[simulation.CurrentSimulationMode][removedSpecID] = SpecSetStatus.OPEN;
            }
        }

        // Also drops the variable's former set when this removal left it without entries.
        RefreshSpecificationSetCache(simulation.CurrentSimulationMode);
    }

    private void RefreshSpecificationSetCache(SimulationMode simulationMode)
    {
        var usedSpecIDs = VariableSpecificationInfo[simulationMode].Select(a => a.Value).ToHashSet();

        // ToList snapshots the unused ids so the dictionary can be modified inside the loop.
        foreach (var specID in SpecificationSets[simulationMode].Keys.Except(usedSpecIDs).ToList())
        {
            SpecificationSets[simulationMode].Remove(specID);
        }
    }

    /// <summary>
    /// This method is called when a variable of a loaded set is removed from the SpecificationSets.
    /// The variables of the open set are moved into that set.
    /// </summary>
    private void MergeSpecSets(IDictionary<VariableObjIdArrayIndex, int> specSetsOfCurrentMode, IDictionary<int, SpecSetStatus> specSetInMode, int currentSpecID)
    {
        // With no open set, nothing is merged, but the caller still reopens the loaded set.
        if (specSetInMode.Any(a => a.Value == SpecSetStatus.OPEN))
        {
            var openSet = specSetInMode.FirstOrDefault(a => a.Value == SpecSetStatus.OPEN);

            foreach (var specSet in specSetsOfCurrentMode.Where(a => a.Value.Equals(openSet.Key)).Select(a => a.Key).ToList())
            {
                specSetsOfCurrentMode[specSet] = currentSpecID;
                // Each moved variable's Revision is incremented in the kernel's storage, since
                // GetVariable's result is modified directly. Variables missing from the lookup
                // keep their new set id without a revision change.
                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(specSet.ObjectId, out var variableRef))
                {
                    ((ModelKernel)variableRef.Item1).GetVariable(variableRef.Item2).Revision++;
                }
            }
        }
    }

    #region specification set accessors

    public int CreateSpecID()
    {
        var usedSpecIDs = VariableSpecificationInfo[simulation.CurrentSimulationMode].Select(a => a.Value);
        // Picks the smallest positive id not used by any variable entry of the current mode. For
        // example, used ids {1, 3} give 2. Set ids that appear only in SpecificationSets are not
        // counted.
        var newSpecID = Enumerable.Range(1, int.MaxValue).Except(usedSpecIDs).First();
        return newSpecID;
    }

    /// <summary> 
    /// Called on startup by the simulation to load specifications from the SpecSets file 
    /// </summary>
    /// <param name="name"> SpecSet name. </param>
    public void LoadSpecificationSet(int name, string mode, SpecSetStatus setStatus)
    {
        // Modes that fail to parse are ignored. Enum.TryParse here is case-sensitive and also
        // accepts numeric strings.
        if (Enum.TryParse(mode, out SimulationMode modeInformation))
        {
            var specificationSets = SpecificationSets[modeInformation];
            if (setStatus == SpecSetStatus.OPEN)
            {
                // Loading another set as OPEN demotes the default set, so only one
                // default-vs-loaded set is open. For example, (0, LOADED) is stored as OPEN, and a
                // later (5, OPEN) turns 0 into LOADED.
                if (specificationSets.ContainsKey(DefaultSpecName))
                {
                    specificationSets[DefaultSpecName] = SpecSetStatus.LOADED;
                }
            }
            else if (name == DefaultSpecName)
            {
                setStatus = SpecSetStatus.OPEN;
            }
            specificationSets[name] = setStatus;
        }
    }

    public void CloseSpecificationSet()
    {
        var variablesOfCurrentMode = VariableSpecificationInfo[simulation.CurrentSimulationMode];
        var specSetInMode = SpecificationSets[simulation.CurrentSimulationMode];
        // The open ids are listed first so statuses can be written without changing the collection
        // being queried. After closing, the next AddSpecSet starts a new set.
        var opensetsInMode = specSetInMode.Where(a => a.Value.Equals(SpecSetStatus.OPEN)).Select(a => a.Key).ToList();
        foreach (var openSet in opensetsInMode)
        {
            specSetInMode[openSet] = SpecSetStatus.LOADED;
        }
    }

    public void ClearEmptySpecSets()
    {
        var specSetsOfCurrentMode = VariableSpecificationInfo[simulation.CurrentSimulationMode];
        var variablesToBeRemoved = new List<VariableObjIdArrayIndex>();

        // Removals are gathered and applied after the loop, so the dictionary is not changed while
        // it is enumerated.
        foreach (var variableSpecInfo in specSetsOfCurrentMode)
        {
            if (simulation.PrimaryKeyVariableDictionary.TryGetValue(variableSpecInfo.Key.ObjectId, out var variableRef))
            {
                var arrayIndex = variableSpecInfo.Key.ArrayIndex;

                ref var variable = ref ((ModelKernel)variableRef.Item1).GetVariable(variableRef.Item2);
                // Scalar and whole-array entries are dropped when the variable is no longer
                // specified or overridden in the current mode; their element entries are checked
                // on their own.
                if ((variable.IsScalar || arrayIndex < 0) &&
                    !variable.IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode))
                {
                    variablesToBeRemoved.Add(variableSpecInfo.Key);
                    continue;
                }

                if (arrayIndex > -1)
                {
                    var arraySize = variable.ArraySize;
                    // An element entry is dropped when its index is past a known array size (for
                    // example, index 4 with size 3) or when that element is no longer specified. A
                    // size of 0 skips only the range check.
                    if ((arraySize > 0 && arraySize <= arrayIndex)
                        || !variable.IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode, arrayIndex))
                    {
                        variablesToBeRemoved.Add(variableSpecInfo.Key);
                    }
                }
            }
            else
            {
                // Entries whose object id no longer resolves to a variable are dropped.
                variablesToBeRemoved.Add(variableSpecInfo.Key);
            }
        }

        foreach (var variableToRemove in variablesToBeRemoved)
        {
            specSetsOfCurrentMode.Remove(variableToRemove);
        }

        // Sets left without any variable entries after the removals are deleted.
        RefreshSpecificationSetCache(simulation.CurrentSimulationMode);
    }

    public IDictionary<SimulationMode, int> GetOpenSpecificationSets()
    {
        var modeToVar = new Dictionary<SimulationMode, int>();
        // Covers every value of SimulationMode and skips modes with no open set.
        foreach (var modeInfo in (SimulationMode[])Enum.GetValues(typeof(SimulationMode)))
        {
            var openSetName = GetOpenSetName(modeInfo);
            if (openSetName != -1)
            {
                modeToVar.Add(modeInfo, openSetName);
            }
        }
        return modeToVar;
    }

    /// <summary>
    /// Returns the open spec set name in a particular mode.
    /// If the mode doesn't have an open set, -1 is returned.
    /// </summary>
    private int GetOpenSetName(SimulationMode mode)
    {
        var openSetName = -1;
        var sets = SpecificationSets[mode];
        // When several sets are OPEN, the first one enumerated is returned.
        if (sets.Any(a => a.Value == SpecSetStatus.OPEN))
        {
            openSetName = sets.First(a => a.Value == SpecSetStatus.OPEN).Key;
        }
        return openSetName;
    }

    /// <summary>
    /// Returns the names of all the variables overridden within a spec set, separated by commas.
    /// </summary>
    public string GetVariablesBySpecSet(int specSet)
    {
        // Set ids of 0 or below, including the default set 0, yield an empty string.
        if (specSet <= 0)
        {
            return string.Empty;
        }
        // Only entries of the current mode are listed, even though set ids are per mode.
        var variablesInSet = VariableSpecificationInfo[simulation.CurrentSimulationMode].Where(a => a.Value == specSet);
        var variableNames = GetOverriddenVariablesNames(variablesInSet);
        var variableNamesInSet = string.Join(", ", variableNames);
        return variableNamesInSet;
    }

    private List<string> GetOverriddenVariablesNames(IEnumerable<KeyValuePair<VariableObjIdArrayIndex, int>> variablesInSet)
    {
        // 100 is only the initial capacity; the list grows as needed.
        var variableNames = new List<string>(100);
        foreach (var variableInSet in variablesInSet)
        {
            if (simulation.PrimaryKeyVariableDictionary.TryGetValue(variableInSet.Key.ObjectId, out var variableRef))
            {
                var kernel = (ModelKernel)variableRef.Item1;
                ref var variable = ref kernel.GetVariable(variableRef.Item2);

                // Whole-array entries with index -1 are skipped, so an array contributes only its
                // element entries, named like "Submodel.Var[element]".
                if (!variable.IsScalar)
                {
                    if (variableInSet.Key.ArrayIndex >= 0)
                    {
                        var elementName = variable.GetElementComponentName(variableInSet.Key.ArrayIndex, false);
                        variableNames.Add($"{kernel.GetSubmodelFullName()}.{variable.Name}[{elementName}]");
                    }
                }
                else
                {
                    // Scalars are named "Submodel.Var", or just "Var" when the submodel full name
                    // is empty.
                    var submodelFullName = kernel.GetSubmodelFullName();
                    if (string.IsNullOrEmpty(submodelFullName))
                    {
                        variableNames.Add(variable.Name);
                    }
                    else
                    {
                        variableNames.Add(string.Join(".", submodelFullName, variable.Name));
                    }
                }
            }
        }
        return variableNames;
    }

    /// <summary>
    /// Returns -1 if not Spec'ed / No spec roots. 
    /// OR the SpecSetNo that the specified variable lies in. 
    /// </summary>
    public int GetSpecSetForVariable(long variableObjID, SimulationMode simulationMode, bool isSpecifiedOverridden, bool isScalar, int arrayIndex = -1)
    {
        // The caller's specified/overridden flag decides first; a stale entry for an unspecified
        // variable still yields -1.
        if (!isSpecifiedOverridden)
        {
            return -1;
        }

        // Scalars are always stored under index -1, so any passed index is replaced.
        if (isScalar)
        {
            arrayIndex = -1;
        }

        if (!VariableSpecificationInfo[simulationMode].TryGetValue(new VariableObjIdArrayIndex(variableObjID, arrayIndex), out var specID))
        {
            return -1;
        }
        return specID;
    }


    #endregion
    public void RefreshVariablesOnModeChange()
    {
        // Object ids from all modes and all element keys are collected into one set, so each
        // variable's Revision is incremented once.
        var refreshedVariables = VariableSpecificationInfo
                                .Values.SelectMany(a => a.Keys.Select(b => b.ObjectId)).ToHashSet();

        foreach (var variableId in refreshedVariables)
        {
            if (simulation.PrimaryKeyVariableDictionary.TryGetValue(variableId, out var variableRef))
            {
                ref var variable = ref ((ModelKernel)variableRef.Item1).GetVariable(variableRef.Item2);
                variable.Revision++;
            }
        }
    }
}
