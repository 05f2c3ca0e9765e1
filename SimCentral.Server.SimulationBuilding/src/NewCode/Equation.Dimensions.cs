/*
 * Resolves every variable an equation references to a concrete object in the owner's model
 * hierarchy and records the result in variableObjectIdMap, keyed by the compiled
 * SolnEquation.VariableMaps entries. UpdateDimension rebuilds this state from scratch. It clears
 * all maps, walks every map entry, strips iterators, substitutes parameter values and fills
 * verticalInfo, horizontalInfo and containerSize. UpdateVariableDimension later re-resolves a
 * single name. It tries the vertical path first, then the horizontal one, and falls back to a
 * generic lookup through submodels, ports and parameters only when neither path wrote the map.
 * Both methods maintain missingVariables, FixVariableIndex and Revision along the way.
 */
using Ixvoto.Math;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;

using Newtonsoft.Json;

using SimCentral.Server.HistorianProvider.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;

using SolutionEngine;
using SolutionEngine.Factory;

using System;
using System.Collections.Generic;
using System.Linq;

namespace NewCode
{
    public partial class Equation : IEquation
    {
        /// <summary>
        /// Returns true only when the equation type has parameter-based variables and the name
        /// carries a '[' that comes before its last '.'. For example, "sm[i].x" has '[' at 2 and
        /// the last '.' at 5, so it returns true; "x[i]" has no dot, so it returns false.
        /// </summary>
        private bool IsIndexedOnArrayOfSubmodels(string variableFlattenName)
        {
            // it's a varuable initialized by a var like dt.$(index) : index not known in Lib
            if (this.type.HasVariablesBasedOnParameters)
            {
                var openBracketIndex = variableFlattenName.IndexOf('[');
                if (openBracketIndex > -1)
                {
                    var lastDotIndex = variableFlattenName.LastIndexOf('.');
                    if (lastDotIndex > openBracketIndex)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Update dimension for a particular variable of this equation.
        /// </summary>
        public void UpdateVariableDimension(string varName, ModelKernel varParentModel)
        {
            // Kept so that, once varName has been rewritten by UpdateVariableName, the
            // missing-variable entry under the name as passed in can also be cleared.
            var originalVarName = varName;
            bool updatedVariableObjectIdMap = false;
            // The vertical path runs first and its result is passed to the horizontal path, which
            // writes the map only if the vertical path did not.
            if (this.verticalInfo != null)
            {
                updatedVariableObjectIdMap = UpdateVariableDimensionThatIsPartOfVerticalExpansion(varName, varParentModel, updatedVariableObjectIdMap);
            }

            if (this.horizontalInfo != null)
            {
                updatedVariableObjectIdMap = UpdateVariableDimensionThatIsPartOfHorizontalExpansion(varName, varParentModel, updatedVariableObjectIdMap);
            }

            // The generic resolution below runs only when neither expansion path wrote the map;
            // without a parent model there is nothing to search, so only Revision is bumped.
            if (!updatedVariableObjectIdMap && varParentModel != null)
            {
                // Starts as the full name and becomes the segment after the last '.' when the name
                // is qualified.
                string vName1 = varName;

                // since names with '.' in the middle of it should be processed
                // within bounds of this method, I don't like this dual meaning of split letters value.
                // whether it's greater than 0 or less than 0 is used in this function
                var nameSplitter = varName.LastIndexOf('.');

                // normalize variable name
                var varNameNoIterator = RemoveIteratorIndex(varName, true);
                // Array-of-submodels names such as "sm[idx].x" get their parameter placeholders
                // replaced by the parameter values, and the split position is recomputed on the
                // rewritten name.
                if (IsIndexedOnArrayOfSubmodels(varNameNoIterator))
                {
                    varName = this.UpdateVariableName(varName);
                    nameSplitter = varName.LastIndexOf('.');
                }

                // A splitter at 0 or -1 means the name is treated as local to varParentModel, and
                // the parent-model resolution below is skipped.
                if (nameSplitter > 0)
                {
                    var varNameNoIteratorRemoved = RemoveIteratorIndex(varName, true);
                    // When iterator removal changed nothing, the original split position is valid.
                    // Otherwise positions shifted, so the last dot of the stripped name is used;
                    // with iterator "i", "m[i].x" becomes "m.x" and the parent name is "m".
                    var parentModelIndex = varNameNoIteratorRemoved == varName ? 
                        nameSplitter : 
                        varNameNoIteratorRemoved.LastIndexOf('.');
                    var newVarParentModelName1 = varNameNoIteratorRemoved.Substring(0, parentModelIndex);

                    vName1 = varName.Substring(nameSplitter + 1, varName.Length - (nameSplitter + 1));
                    // When nothing was stripped, the current parent's own name is compared. When
                    // an iterator was stripped, its container's name (the array of submodels) is
                    // compared instead.
                    var isNoIteratorRemoved = string.Equals(varNameNoIteratorRemoved, varName, StringComparison.Ordinal);
                    if (!GetVarParentModelName(varParentModel, isNoIteratorRemoved).Equals(newVarParentModelName1, StringComparison.OrdinalIgnoreCase))
                    {
                        // The parent is looked up by name only when no iterator was stripped;
                        // otherwise the current parent model is kept.
                        if (isNoIteratorRemoved)
                        {
                            varParentModel = (ModelKernel)this.owner.FindModelKernel(newVarParentModelName1);
                        }
                    }

                    // The parent could not be resolved directly, so submodels are searched first
                    // and ports second. In either case the first array element stands in for the
                    // parent model.
                    if (varParentModel == null)
                    {
                        var ixwlp = SimObjectNameParser.NameSplitterIndex(newVarParentModelName1);
                        // An empty split-position list is passed as null.
                        var smHandle = this.owner.FindSubmodels(newVarParentModelName1, ixwlp.Count == 0 ? null : ixwlp);
                        var substHandle = smHandle.FirstOrDefault();

                        if (substHandle.Submodel == null)
                        {
                            var ftFindArgs = this.owner.FindPorts(newVarParentModelName1, ixwlp.Count == 0 ? null : ixwlp, null, null);
                            var port = ftFindArgs.FirstOrDefault();
                            if (port.Port == null)
                            {
                                // Neither a submodel nor a port matched. The variable is recorded
                                // as missing and the method returns without bumping Revision.
                                AddMissingVariable(varName);
                                return;
                            }

                            varParentModel = port.Port.Arr.Element[0];
                        }
                        else
                        {
                            varParentModel = substHandle.Submodel.Arr.Element[0];
                        }
                    }
                }

                // Separates an explicit index from the short name: "x[3]" yields indexString "3"
                // and vName1 "x". A '[' at position 0 is not treated as an index.
                var indexOpenSquare = vName1.IndexOf('[');
                string indexString = null;
                if (indexOpenSquare > 0)
                {
                    var indexCloseQueare = vName1.LastIndexOf(']');
                    indexString = vName1.Substring(indexOpenSquare + 1, indexCloseQueare - indexOpenSquare - 1);
                    vName1 = vName1.Substring(0, indexOpenSquare);
                }

                var variableMaps = type.SolnEquation.VariableMaps;
                var matchingVarKvPair = GetVariableMapForVarName(varName);
                // Stays string.Empty unless the parameter lookup below runs. Null means a
                // parameter appears in the name but has no usable value, which later skips the
                // object-id assignment.
                var variableNameKeyForGetIndexParameterStringValue = string.Empty;
                // A parameter-based index overrides any literal index text taken from the name.
                if (this.type.HasVariablesBasedOnParameters)
                {
                    variableNameKeyForGetIndexParameterStringValue = GetIndexParameterStringValue(matchingVarKvPair.Value);
                    if (variableNameKeyForGetIndexParameterStringValue != null && variableNameKeyForGetIndexParameterStringValue != string.Empty)
                    {
                        indexString = variableNameKeyForGetIndexParameterStringValue;
                    }
                }

                // True when the parent's container is an array iterated by a non-numeric index and
                // the name was qualified. In that case the map points at the container's object id
                // rather than the variable's.
                var greenFlag = this.IterateOverArrayOfSubmodels(matchingVarKvPair.Value, varParentModel.container) && varName != vName1;
                var vars = varParentModel.Variables;
                bool varFound = false;
                // Every map entry whose text equals the matched entry receives the same object id.
                // Entries named "tear_" followed by that text are tear copies and get the negated
                // id; Substring(5) drops the five-character prefix.
                var varsWithTheSameName = variableMaps.Where(a => a.Value.Equals(matchingVarKvPair.Value, StringComparison.OrdinalIgnoreCase));
                var tears = variableMaps.Where(a => a.Value.StartsWith("tear_", StringComparison.OrdinalIgnoreCase) && matchingVarKvPair.Value.Equals(a.Value.Substring(5, a.Value.Length - 5), StringComparison.OrdinalIgnoreCase));
                // Finds the first case-insensitive name match among the parent model's variables.
                for (int j = 0; j < varParentModel.VariableCount; ++j)
                {
                    ref Variable var = ref vars.A[j];
                    if (vName1.Equals(var.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        varFound = true;
                        var isFixedVarIndex = false;
                        // Skipped when the index parameter existed but had no value, so the map is
                        // left as it was.
                        if (variableNameKeyForGetIndexParameterStringValue != null)
                        {
                            var varObjectId = greenFlag ? varParentModel.container.ObjectId : var.ObjectId;
                            foreach (var ent in varsWithTheSameName)
                            {
                                variableObjectIdMap[ent.Key] = varObjectId;
                                isFixedVarIndex = this.HandleFixVariableIndex(varName, indexString, var, isFixedVarIndex, ent);
                            }

                            // Tear entries are mapped only when the container-level id is not
                            // being used.
                            if (!greenFlag)
                            {
                                foreach (var ent in tears)
                                {
                                    variableObjectIdMap[ent.Key] = -varObjectId;
                                    isFixedVarIndex = this.HandleFixVariableIndex(varName, indexString, var, isFixedVarIndex, ent);
                                }
                            }
                        }

                        // Container size is recalculated only for an array variable in a
                        // non-scalar equation. The variable must not be handled by horizontal
                        // expansion and must not be pinned to a single index in FixVariableIndex.
                        if (!this.IsScalar && !var.IsScalar)
                        {
                            if (this.horizontalInfo == null || !this.horizontalInfo.ContainsKey(vName1))
                            {
                                if (!IsVariableUsedAsScalar(matchingVarKvPair.Key))
                                {
                                    this.CalculateContainerSizeForArrayVariable(ref var);
                                }
                            }
                        }

                        // A variable that was previously missing and has a condition name is
                        // registered as referenced by this equation.
                        if (this.missingVariables != null && this.missingVariables.Contains(varName))
                        {
                            if (!string.IsNullOrEmpty(var.LmVariableType.ConditionName))
                            {
                                var.AddReferencedByEquation(varName, this.objectId);
                            }
                        }

                        // An index that could not be resolved leaves the variable in the missing
                        // state, so the missing entries are deliberately not removed.
                        if (isFixedVarIndex)
                        {
                            break;
                        }
                        // Clears the missing entry under the resolved name and, if it differs,
                        // under the name that was passed in.
                        RemoveMissingVariables(varName);
                        RemoveMissingVariableForUnChangedVarName(originalVarName, varName);
                        break;
                    }
                }

                // not in own variables, lets see whether it exists in parent's paramters
                if (!varFound && varParentModel.Parameters != null)
                {
                    foreach (var p in varParentModel.Parameters)
                    {
                        if (vName1.Equals(p.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            // add it in Variable Map
                            KeyValuePair<int, string> v = variableMaps.First(entry => entry.Value.Equals(varName, StringComparison.OrdinalIgnoreCase));
                            // Maps the entry to the parameter's id, registers the reference,
                            // clears the missing state, bumps Revision and returns early.
                            variableObjectIdMap[v.Key] = p.ObjectId;
                            p.LmParameterType.AddReferencedBy(this.objectId, ReferenceByType.ReferencedByEquation);
                            RemoveMissingVariables(varName);
                            RemoveMissingVariableForUnChangedVarName(originalVarName, varName);
                            this.Revision++;
                            return;
                        }
                    }
                }
            }

            // Reached on every path except the early returns: the missing-port return, which does
            // not bump Revision, and the parameter match, which bumps its own.
            this.Revision++;
        }

        /// <summary>
        /// Key is the VariableMaps key; entries are compared after casting the key to short, the
        /// same truncation HandleFixVariableIndex applies when adding them.
        /// </summary>
        private bool IsVariableUsedAsScalar(int indexPositionKeyInVariableMap)
        {
            return FixVariableIndex != null && FixVariableIndex.Exists(a => a.Item1.Equals((short)indexPositionKeyInVariableMap));
        }


        /// <summary>
        /// Gets the model name from the varParentModel instance.The object 
        /// model with submodel like model1[index] have container named
        /// model1 having iterator information.
        /// </summary>
        /// <param name="varParentModel">The model instance.</param>
        /// <param name="isNoIteratorRemoved">Bool value having indication whether
        /// iterator information is removed or not.</param>
        /// <returns>Not null String instance.</returns>
        private string GetVarParentModelName(ModelKernel varParentModel, bool isNoIteratorRemoved)
        {
            // Returns the container's name when an iterator was stripped, since the stripped
            // parent name refers to the array of submodels.
            return isNoIteratorRemoved ? varParentModel.Name : varParentModel.container.Name;
        }

        /// <summary>
        /// Method to remove missing variables with the original varaible name and
        /// updated variable name.
        /// </summary>
        /// <param name="originalVarName">Original variable name.</param>
        /// <param name="updatedVarName">Updated variable name.</param>
        private void RemoveMissingVariableForUnChangedVarName(string originalVarName, string updatedVarName)
        {
            // Avoids a redundant removal when the name was not rewritten.
            if (originalVarName != updatedVarName)
            {
                RemoveMissingVariables(originalVarName);
            }
        }

        /// <summary>
        /// Method to handle fix variable index.
        /// </summary>
        /// <param name="varName">Variable name instanse.</param>
        /// <param name="indexString">Index string instance.</param>
        /// <param name="variableInstance">Variable object instance.</param>
        /// <param name="missingVariable">Bool indicatior having missing variable information.</param>
        /// <param name="matchingVarKvPair">Key value pair having matching variable information.</param>
        /// <returns>Boolean indication having missing variable information.</returns>
        private bool HandleFixVariableIndex(string varName, string indexString, in Variable variableInstance, bool missingVariable, KeyValuePair<int, string> matchingVarKvPair)
        {
            // With no index there is nothing to pin, so the flag is returned unchanged.
            if (indexString == null)
            {
                return missingVariable;
            }

            int arrayIndex;
            if (FixVariableIndex != null)
            {
                // Replaces any earlier pin for the same key. Find returns a default tuple when
                // nothing matches, hence the key comparison before Remove.
                var matchedValue = FixVariableIndex.Find(e => e.Item1 == matchingVarKvPair.Key);
                if (matchedValue.Item1 == matchingVarKvPair.Key)
                {
                    FixVariableIndex.Remove(matchedValue);
                }
            }
            else
            {
                FixVariableIndex = new List<ValueTuple<short, short>>();
            }

            // The display index name is converted to an array position, and the pair (map key,
            // position) is recorded even when the position is -1.
            arrayIndex = variableInstance.GetArrayIndexBasedOnDisplayIndexName(indexString);
            FixVariableIndex.Add(new ValueTuple<short, short>((short)matchingVarKvPair.Key, (short)arrayIndex));
            if (arrayIndex == -1)
            {
                // An unresolved index marks the variable missing and propagates the error. The
                // exception is when an iterator parameter exists and indexString is one of the
                // type's iterator names.
                if (iteratorParameter == null || (iteratorParameter != null && !this.type.VariablesWithIterator.ContainsValue(indexString)))
                {
                    AddMissingVariableAndPropagate(varName);
                    missingVariable = true;
                }
            }

            return missingVariable;
        }

        /// <summary>
        /// Method to update the variable dimension that is part of horizontal expansion.
        /// </summary>
        /// <param name="varName">Variable name.</param>
        /// <param name="varParentModel">Variable parent model object instance.</param>
        /// <param name="updatedVariableObjectIdMap">The bool value to identify whether the variable object idmap is updated.</param>
        /// <returns>Boolean true value if updated with variable object id.</returns>
        /// <exception cref="EvaluationException"></exception>
        /// <exception cref="CompilerException"></exception>
        private bool UpdateVariableDimensionThatIsPartOfHorizontalExpansion(string varName, ModelKernel varParentModel, bool updatedVariableObjectIdMap)
        {
            // long.MaxValue is a sentinel meaning no object id has been found yet.
            long varOrSubmodelObjectId = long.MaxValue;

            // to be recalculated
            this.InvalidateSolnEquationElements();

            VariableXHandle horizontalVariableInfo;
            // Only names registered for horizontal expansion are handled; for any other name, the
            // incoming flag is returned unchanged.
            if (this.horizontalInfo.TryGetValue(varName, out horizontalVariableInfo))
            {
                // A null parent clears the handle so it is re-acquired on a later call; the
                // object-id map is not touched.
                if (varParentModel == null)
                {
                    horizontalVariableInfo.model = null;
                    horizontalVariableInfo.varIndex = -1;
                    this.horizontalInfo[varName] = horizontalVariableInfo;
                }
                else
                {
                    // Shortcut: the same array container with an already resolved index needs no
                    // further work, and true stops the generic path from running.
                    if (horizontalVariableInfo.model != null && varParentModel.container.IsArray() && varParentModel.container.ObjectId == horizontalVariableInfo.model.container.ObjectId)
                    {
                        if (horizontalVariableInfo.varIndex > -1)
                        {
                            return true;
                        }
                    }

                    // Re-resolves a stale handle: no model, a different model, no index, or a
                    // variable at that index whose name differs from the full varName.
                    if (horizontalVariableInfo.model == null || horizontalVariableInfo.model != varParentModel || horizontalVariableInfo.varIndex == -1 || varParentModel.Variables.A[horizontalVariableInfo.varIndex].Name != varName)
                    {
                        // Tries the fully qualified name first. If that finds nothing and the name
                        // is qualified, it retries with the text after the last split position.
                        var splitPos = SimObjectNameParser.NameSplitterIndex(varName);
                        var in_model_vars = varParentModel.FindVariables(varName, splitPos, null, null);
                        if (in_model_vars.Count == 0 && splitPos.Count > 0)
                        {
                            in_model_vars = varParentModel.FindVariables(varName.Substring(splitPos.Last() + 1), null, null, null);
                        }

                        if (in_model_vars.Count > 0)
                        {
                            // this seems to me to be a slightly sketchy optimization
                            // in that the in_model_vars[0] may not be a gurantee on which variable is pointed to by varName
                            // but since the variable will already be found, I'll keep it.
                            varParentModel = in_model_vars[0].model;
                            horizontalVariableInfo = in_model_vars[0];
                            ref Variable v = ref varParentModel.Variables.A[horizontalVariableInfo.varIndex];
                            v.AddReferencedByEquation(varName, this.objectId);
                            // For a qualified name inside an array container, the container's id
                            // is used rather than the variable's.
                            if (varParentModel.container.IsArray() && splitPos.Count > 0)
                            {
                                varOrSubmodelObjectId = varParentModel.container.ObjectId;
                            }
                            else
                            {
                                varOrSubmodelObjectId = v.ObjectId;
                            }

                            RemoveMissingVariables(varName);
                        }
                    }

                    // The handle is stored with the current parent even when the lookup above
                    // found nothing.
                    horizontalVariableInfo.model = varParentModel;
                    this.horizontalInfo[varName] = horizontalVariableInfo;
                    if (!updatedVariableObjectIdMap)
                    {
                        // The sentinel is still set, so the id is derived from the stored handle.
                        // Failing that, it comes from a parameter whose name equals the full
                        // varName.
                        if (varOrSubmodelObjectId == long.MaxValue)
                        {
                            if (horizontalVariableInfo.varIndex >= 0)
                            {
                                ref Variable var = ref horizontalVariableInfo.model.Variables.A[horizontalVariableInfo.varIndex];
                                if (horizontalVariableInfo.model.container.IsArray() && varName.Contains('.'))
                                {
                                    varOrSubmodelObjectId = horizontalVariableInfo.model.container.ObjectId;
                                }
                                else
                                {
                                    varOrSubmodelObjectId = var.ObjectId;
                                }
                            }
                            else
                            {
                                foreach (var p in varParentModel.Parameters)
                                {
                                    if (varName.Equals(p.Name, StringComparison.OrdinalIgnoreCase))
                                    {
                                        varOrSubmodelObjectId = p.ObjectId;
                                        break;
                                    }
                                }
                            }
                        }

                        // First throws if no map entry's text equals varName. The sentinel may be
                        // written here, but the flag then stays false, so the generic path can
                        // overwrite it.
                        KeyValuePair<int, string> v2 = type.SolnEquation.VariableMaps.First(entry => entry.Value.Equals(varName, StringComparison.OrdinalIgnoreCase));
                        this.variableObjectIdMap[v2.Key] = varOrSubmodelObjectId;
                        // This bool flag is used to update the varOrSubmodelObjectId only incase if its set to long.Max as begin.
                        // OTHERWISE well not have a chance to execute the code outside the IF for horizontalInfo.
                        updatedVariableObjectIdMap = !(varOrSubmodelObjectId == long.MaxValue);
                    }
                }
            }

            return updatedVariableObjectIdMap;
        }

        /// <summary>
        /// Method to update the variable dimension that is part of vertical expansion.
        /// </summary>
        /// <param name="varName">Variable name.</param>
        /// <param name="varParentModel">Variable parent model object instance.</param>
        /// <param name="updatedVariableObjectIdMap">The bool value to identify whether the variable object idmap is updated.</param>
        /// <returns>Boolean true value if updated with variable object id.</returns>
        /// <exception cref="CompilerException"></exception>
        private bool UpdateVariableDimensionThatIsPartOfVerticalExpansion(string varName, ModelKernel varParentModel, bool updatedVariableObjectIdMap)
        {
            // Forces the solver-side elements to be recalculated before any resolution starts.
            this.InvalidateSolnEquationElements();

            VariableXHandle varInfo;
            // Names not registered for vertical expansion leave the incoming flag unchanged.
            if (this.verticalInfo.TryGetValue(varName, out varInfo))
            {
                // Besides clearing the handle, containerSize is set to 0 because the array size is
                // unknown until the variable is re-acquired.
                if (varParentModel == null)
                {
                    // we must re-acquire variable/submodel
                    varInfo.model = null;
                    varInfo.varIndex = -1;
                    this.containerSize = 0;
                    this.verticalInfo[varName] = varInfo;
                }
                else
                {

                    // An exact case-insensitive text match is tried first. The looser
                    // GetVariableMapForVarName lookup is the fallback, and a key of -1 from it
                    // means the variable is not handled here.
                    var v = this.type.SolnEquation.VariableMaps.FirstOrDefault(entry => entry.Value.Equals(varName, StringComparison.OrdinalIgnoreCase));
                    if (v.Value == null)
                    {
                        // since our name resolution works differently on creation vs. at this point when the array size adjusts to 
                        // a lower value than that creation given the initialization of the containers, we will accept a vaiable that
                        // has not yet been allocated into the varparentModel as a match - the check is mostly so that we are not 
                        // actually dealing with a Solver exception and reallocation of strings..
                        v = this.GetVariableMapForVarName(varName);
                    }

                    if (v.Key == -1)
                    {
                        return false;
                    }

                    long varOrSubmodelObjectId = long.MaxValue;

                    string vName = varName;
                    int lastIndex = -1;

                    // vName becomes the text after the last split position, cut at its first '[';
                    // for example, a last segment "x[2]" gives "x".
                    var splitPos = SimObjectNameParser.NameSplitterIndex(varName);

                    if (splitPos.Count > 0)
                    {
                        lastIndex = splitPos.Last();
                        vName = varName.Substring(lastIndex + 1);
                        int openSquare = vName.IndexOf('[');
                        if (openSquare != -1)
                        {
                            vName = vName.Substring(0, openSquare);
                        }
                    }

                    // The parent is re-resolved only when the cached handle points at no model or
                    // at a different one; a false result means the variable was recorded as
                    // missing.
                    if (varInfo.model == null || varInfo.model != varParentModel)
                    {
                        if (!this.UpdateVarParentModelBasedOnVariableSubmodelAccess(varName, ref varParentModel, ref varInfo, ref varOrSubmodelObjectId, vName, splitPos, v.Key))
                        {
                            return false;
                        }
                    }

                    // Finds the variable by name, records its index and id and registers the
                    // reference. The handle is then revalidated and container size derived, which
                    // can replace the id with the container's id for scalar variables.
                    this.SetupEquationReferenceForVariable(varName, varParentModel, ref varInfo, ref varOrSubmodelObjectId, vName);
                    varInfo = SetupVarInfoWithUpdatedVariableInformation(varParentModel, varInfo, vName);
                    this.verticalInfo[varName] = varInfo;

                    varOrSubmodelObjectId = this.SetupContainerSizeBasedOnVarInfo(varParentModel, varInfo, varOrSubmodelObjectId);
                    // Set even when no id was found, so the horizontal and generic paths will not
                    // overwrite this entry.
                    updatedVariableObjectIdMap = true;
                    if (varOrSubmodelObjectId == long.MaxValue && varInfo.varIndex >= 0)
                    {
                        varOrSubmodelObjectId = varInfo.model.Variables.A[varInfo.varIndex].ObjectId;
                    }

                    this.variableObjectIdMap[v.Key] = varOrSubmodelObjectId;
                    RemoveMissingVariables(varName);

                    // A tear copy of the variable is expected at the next map key and receives the
                    // negated id.
                    if (this.type.SolnEquation.TearNamesInEquation != null && this.type.SolnEquation.TearNamesInEquation.Contains(varName))
                    {
                        // Not validating VariableMaps as members are initialized from compiled SolnEquation.VariableMaps
                        // in Equation constructor. In case of error those may be null or incorrect.
                        this.variableObjectIdMap[v.Key + 1] = -varOrSubmodelObjectId;
                    }
                }
            }

            return updatedVariableObjectIdMap;
        }

        /// <summary>
        /// A scalar variable under vertical expansion takes the size of its array container and the
        /// container's id, unless set complement is used, which sets size -1. An array variable is
        /// sized from its set, and an unresolved one gives 0.
        /// </summary>
        private long SetupContainerSizeBasedOnVarInfo(ModelKernel varParentModel, VariableXHandle varInfo, long varOrSubmodelObjectId)
        {
            if (varInfo.varIndex >= 0)
            {
                ref Variable var = ref varParentModel.Variables.A[varInfo.varIndex];
                if (var.LmVariableType.IsScalar)
                {
                    if (((EquationTemplate)this.type).IsSetComplementaryUsed)
                    {
                        this.containerSize = -1;
                    }
                    else
                    {
                        this.containerSize = (short)varParentModel.container.ArraySize();
                        varOrSubmodelObjectId = varParentModel.container.ObjectId;
                    }
                }
                else
                {
                    this.CalculateContainerSizeForArrayVariable(ref var);
                }
            }
            else
            {
                // if variable doesn't exist,
                // we don't know the size of array
                this.containerSize = 0;
            }

            return varOrSubmodelObjectId;
        }

        /// <summary>
        /// Without a set restriction, the whole array length becomes the container size; otherwise
        /// the set or its complement decides.
        /// </summary>
        private void CalculateContainerSizeForArrayVariable(ref Variable variable)
        {
            var compiledSetEquation = (EquationTemplate)this.type;
            var elementsInSet = compiledSetEquation.ElementsInSet;
            if (elementsInSet == null)
            {
                // so full array is assumed
                this.containerSize = (short)variable.ArraySize;
                return;
            }

            if (compiledSetEquation.IsSetComplementaryUsed == true)
            {
                this.CalculateContainerSizeForEquationThatUseSetComplementary(variable, compiledSetEquation, elementsInSet);
            }
            else
            {
                this.CalculateContainerSizeForEquationThatUseSet(variable, compiledSetEquation, elementsInSet);
            }
        }

        /// <summary>
        /// Keeps a cached index only when it is in range and still names vName; otherwise the index
        /// is looked up again by name.
        /// </summary>
        private static VariableXHandle SetupVarInfoWithUpdatedVariableInformation(ModelKernel varParentModel, VariableXHandle varInfo, string vName)
        {
            varInfo.model = varParentModel;
            if (varInfo.varIndex < varParentModel.VariableCount)
            {
                if (varInfo.varIndex < 0)
                {
                    varInfo.varIndex = varParentModel.GetVariableIndex(vName);
                }
                else if (!varParentModel.Variables.A[varInfo.varIndex].Name.Equals(vName, StringComparison.OrdinalIgnoreCase))
                {
                    varInfo.varIndex = varParentModel.GetVariableIndex(vName);
                }
            }
            else
            {
                varInfo.varIndex = varParentModel.GetVariableIndex(vName);
            }

            return varInfo;
        }

        /// <summary>
        /// Only a qualified name whose parent is the owner itself needs resolving. The prefix
        /// before the last split position is searched as a submodel, then as a port, and the
        /// caller's splitPos list is shortened in place.
        /// </summary>
        private bool UpdateVarParentModelBasedOnVariableSubmodelAccess(string varName, ref ModelKernel varParentModel, ref VariableXHandle varInfo, ref long varOrSubmodelObjectId, string vName, List<int> splitPos, int key)
        {
            if (vName != varName && varParentModel == this.owner)
            {
                // it's not containerized (depends on container part) so must find parent
                var parentModelName = varName.Substring(0, splitPos.Last());
                splitPos.RemoveAt(splitPos.Count - 1);

                var smHandle = varParentModel.FindSubmodels(parentModelName, splitPos);
                if (smHandle.Count == 0)
                {
                    var ftFindArgs = varParentModel.FindPorts(parentModelName, splitPos, null, null);
                    if (ftFindArgs.Count == 0)
                    {
                        // Neither a submodel nor a port matched. The variable is marked missing,
                        // the size is set to 0 and the current id is stored before returning
                        // false.
                        AddMissingVariable(varName);
                        this.containerSize = 0;
                        variableObjectIdMap[key] = varOrSubmodelObjectId;
                        return false;
                    }

                    Port p = ftFindArgs[0].Port;
                    // The port's first element is used unless it has no elements or is already the
                    // current container.
                    if (p.Arr.Element != null && p != varParentModel.container)
                    {
                        varParentModel = p.Arr.Element[0];
                    }
                }
                else
                {
                    Submodel m = smHandle[0].Submodel;
                    if (m != varParentModel.container)
                    {
                        // now we are not sure whether it's an array element or it's parent (in tearjob.txt these are to ways of refering model1[0].r in ASPEN way that need deeper analyze in pertutbance logic; because in perturbence we have access to models not arrays of submodels). I decided to refer to element access
                        varParentModel = m.Arr.Element[0];
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Takes the first case-insensitive match, stores its index in verticalInfo and registers
        /// this equation as a referrer.
        /// </summary>
        private void SetupEquationReferenceForVariable(string varName, ModelKernel varParentModel, ref VariableXHandle varInfo, ref long varOrSubmodelObjectId, string vName)
        {
            for (int i = 0; i < varParentModel.VariableCount; ++i)
            {
                ref Variable var = ref varParentModel.Variables.A[i];
                if (var.Name.Equals(vName, StringComparison.OrdinalIgnoreCase))
                {
                    varInfo.varIndex = (short)i;
                    varOrSubmodelObjectId = var.ObjectId;
                    this.verticalInfo[varName] = varInfo;
                    var.AddReferencedByEquation(varName, this.objectId);
                    break;
                }
            }
        }

        /// <summary>
        /// True when the container is an array and the name's parent part has no bracket, or holds
        /// a non-integer index. So "m[i].x" gives true, "m[2].x" gives false, and an unqualified
        /// "x" gives false.
        /// </summary>
        private bool IterateOverArrayOfSubmodels(string fullVarNameInEquation, IModelBase container)
        {
            bool greenFlag = container.IsArray();
            if (greenFlag)
            {
                var lastDotIndex = fullVarNameInEquation.LastIndexOf('.');
                if (lastDotIndex > 0)
                {
                    var modelParentName = fullVarNameInEquation.Substring(0, lastDotIndex);
                    var openBracketIndex = modelParentName.LastIndexOf('[');
                    if (openBracketIndex > 0)
                    {
                        var endBracketIndex = modelParentName.LastIndexOf(']');
                        greenFlag = !int.TryParse(modelParentName.Substring(openBracketIndex + 1, endBracketIndex - openBracketIndex - 1), out _);
                    }
                }
                else
                {
                    // it's a scalar, not a container!
                    greenFlag = false;
                }
            }

            return greenFlag;
        }

        /// <summary>
        /// Method to update the variable dimension for a specific variable.
        /// </summary>
        /// <param name="m">The model instance.</param>
        /// <exception cref="EvaluationException" />
        public void UpdateDimension(ModelKernel m)
        {
            var variableMaps = type.SolnEquation.VariableMaps;
            this.Reinitialize();

            // The tear names are copied once and shared by every AddToVariableIdMap call in the
            // loop.
            var tearInfo = type.SolnEquation.TearNamesInEquation?.ToList();

            var structuralErrorFound = false;
            // The first integer-indexed array variable sets the evaluation size outright; later
            // ones can only lower it.
            bool invalidContainerSize = true;

            foreach (var vit in variableMaps)
            {
                var vName = vit.Value;
                // Iterators are stripped everywhere in the name here, unlike the submodel-only
                // stripping used by UpdateVariableDimension.
                vName = RemoveIteratorIndex(vName, false);
                var isIteratorRemoved = vName;

                // all processing based on paramters like $(index) should
                // occur here;
                if (this.type.HasVariablesBasedOnParameters)
                {
                    vName = UpdateVariableName(isIteratorRemoved);
                }

                // A failed lookup counts as a structural error only when the name itself was
                // valid.
                if (!AddToVariableIdMap(m, vName, vit.Key, tearInfo, out var varsInfo, out bool InvalidVarName))
                {
                    if (!InvalidVarName)
                    {
                        this.AddMissingVariable(vit.Value);
                        structuralErrorFound = true;
                    }
                }

                if (type.VariableNeedsVerticalExpansion(vit.Key))
                {
                    // varsInfo may be null, in which case a default handle with no model is
                    // stored.
                    VariableXHandle varVehicle = varsInfo?.FirstOrDefault() ?? default(VariableXHandle);
                    if (this.verticalInfo == null)
                    {
                        this.verticalInfo = new Dictionary<string, VariableXHandle>(type.VerticalVariableSetCount, StringComparer.OrdinalIgnoreCase);
                    }

                    this.verticalInfo[vName] = varVehicle;

                    // compute array size
                    if (varVehicle.model != null && containerSize != 0)
                    {
                        ref Variable var = ref varVehicle.model.Variables.A[varVehicle.varIndex];
                        if (var.LmVariableType.IsScalar)
                        {
                            // A scalar variable expanded vertically is sized by the number of
                            // matching handles found.
                            containerSize = (short)varsInfo.Count;
                        }
                        else
                        {
                            var set_equation = (EquationTemplate)type;
                            var elementsInSet = set_equation.ElementsInSet;
                            if (elementsInSet == null)
                            {
                                int vsize = var.ArraySize;
                                if (var.Arr.IndexType == ArrayIndexType.Integer)
                                {
                                    // to find evaluation array size
                                    if (invalidContainerSize)
                                    {
                                        // Takes the minimum across integer-indexed variables:
                                        // sizes 5, then 3, then 4 give 3.
                                        this.containerSize = (short)vsize;
                                        invalidContainerSize = false;
                                    }
                                    else if (containerSize > (short)vsize)
                                    {
                                        this.containerSize = (short)vsize;
                                    }
                                }
                                else
                                {
                                    // so full array is assumed
                                    this.containerSize = (short)vsize;
                                }
                            }
                            else
                            {
                                if (set_equation.IsSetComplementaryUsed == true)
                                {
                                    this.CalculateContainerSizeForEquationThatUseSetComplementary(var, set_equation, elementsInSet);
                                }
                                else
                                {
                                    this.CalculateContainerSizeForEquationThatUseSet(var, set_equation, elementsInSet);
                                }
                            }
                        }
                    }
                    else
                    {
                        // if variable doesn't exist,
                        // we don't know the size of array
                        containerSize = 0;
                    }
                }

                if (this.type.VariableNeedsHorizontalExpansion(vit.Key))
                {
                    if (this.horizontalInfo == null)
                    {
                        this.horizontalInfo = new Dictionary<string, VariableXHandle>(type.HorizontalVariableSetCount, StringComparer.OrdinalIgnoreCase);
                    }

                    VariableXHandle varVehicle = varsInfo.FirstOrDefault();
                    // The horizontal map is keyed by the raw map text, while the vertical map uses
                    // the processed name. Dictionary.Add throws on a duplicate key.
                    this.horizontalInfo.Add(vit.Value, varVehicle);
                }
            }

            if (structuralErrorFound)
            {
                PropagateMissingVariablesError();
            }

            this.Revision++;
        }

        private void Reinitialize()
        {
            // Starts at 1 so that the nonzero guard in the sizing loop lets the first vertical
            // variable set the size.
            this.containerSize = 1;
            this.verticalInfo = null;
            this.horizontalInfo = null;
            variableObjectIdMap.Clear();
            this.ResetStructuralError();
            missingVariables?.Clear();
            FixVariableIndex?.Clear();
        }

        /// <summary>
        /// Acts only on names that have both a compiled iterator expression and an iterator entry;
        /// every "[v]" occurrence is removed. With the flag set, a name ending in "[v]" is returned
        /// untouched, so with v "i", "m[i].x" becomes "m.x" but "m[i].x[i]" stays as is.
        /// </summary>
        private string RemoveIteratorIndex(string variableName, bool isRemoveIteratorOnlyFromTheSubmodelName = false)
        {
            if (type.VariableIteratorExpressionCompiledCode.ContainsKey(variableName) && this.type.VariablesWithIterator.TryGetValue(variableName, out string v))
            {
                var iteratorString = "[" + v + "]";
                //Remove iterator string if it is at the end we must take caution that the state has indexer at the end
                if (isRemoveIteratorOnlyFromTheSubmodelName)
                {
                    if (!variableName.EndsWith(iteratorString, StringComparison.OrdinalIgnoreCase))
                    {
                        variableName = variableName.Replace(iteratorString, string.Empty);
                    }
                }
                else
                {
                    variableName = variableName.Replace(iteratorString, string.Empty);
                }
            }

            return variableName;
        }

        /// <summary>
        /// Method to update the index position based on parameter.
        /// </summary>
        /// <param name="variableName">The equation variable.</param>
        /// <returns>Variable name instance.</returns>
        public string UpdateVariableName(string variableName)
        {
            // Replaces each "[p]" with "[value]", case-insensitively, for every type parameter
            // that has a non-empty instance value. For example, with parameter idx set to 3,
            // "sm[idx].x" becomes "sm[3].x".
            string tmpVariableName = variableName;

            IEnumerable<IInternalParameterInstance> parameters = owner.GetParameters();

            foreach (var parameterName in type.ParameterNames)
            {
                IInternalParameterInstance param = parameters.FirstOrDefault(a => a.Name.Equals(parameterName, StringComparison.OrdinalIgnoreCase));
                if (param != null && param.InstanceValue != null && !string.IsNullOrEmpty(param.InstanceValue.ToString()))
                {
                    var key = "[" + parameterName + "]";
                    var newValue = "[" + param.InstanceValue?.ToString() + "]";
                    tmpVariableName = StringUtilities.Replace(tmpVariableName, key, newValue, StringComparison.OrdinalIgnoreCase);
                }
            }

            return tmpVariableName;
        }

        /// <summary>
        /// Method to aquire the string value from the index parameter instance.
        /// </summary>
        /// <param name="variableName"></param>
        /// <returns>Parameter instance value as string.</returns>
        private string GetIndexParameterStringValue(string variableName)
        {
            // The first parameter, in type.ParameterNames order, whose bracketed form appears in
            // the name decides the result.
            IEnumerable<IInternalParameterInstance> parameters = owner.GetParameters();

            foreach (var parameterName in type.ParameterNames)
            {
                if (StringUtilities.Contains(variableName, ("[" + parameterName + "]"), StringComparison.OrdinalIgnoreCase))
                {
                    IInternalParameterInstance param = parameters.FirstOrDefault(a => a.Name.Equals(parameterName, StringComparison.OrdinalIgnoreCase));
                    if (param != null && param.InstanceValue != null && !string.IsNullOrEmpty(param.InstanceValue.ToString()))
                    {
                        return param.InstanceValue.ToString();
                    }

                    // A bracketed parameter was found but had no usable value. Null is distinct
                    // from the empty string returned when no parameter appears.
                    return null;
                }
            }

            return string.Empty;
        }
    }
}
