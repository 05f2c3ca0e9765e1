/*
 * Works out which variable ids and element indexes each term of an equation refers to when the
 * equation is expanded over array submodels, ports, array variables and element sets. Each helper
 * either appends an (ObjectId, index) tuple to the current EquationElement.VarIdsAndIndexes or
 * calls AddSolnEquationElement once per extra combination, which yields separate expanded
 * elements. The EquationTemplate's set specification decides which array elements take part:
 * CommonIndices or ElementsInSet, complementary sets, the sFirst/sLast set functions, and element
 * names taken from parameter values. A commonIndexName passed by ref carries the element name
 * chosen for one variable, so later variables in the same element line up with it by display name.
 * ArrayNotExpandedException reports arrays that do not yet have the element an index needs.
 */
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SetFunction = SimCentral.Server.LibraryManagement.Engineering.Variables.SetFunction;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace NewCode
{
    public partial class Equation : IEquation, ISimObject, ISolnEquation, IErrorState, IErrorReport
    {
        /// <summary>
        /// Thrown by the helpers below when an array submodel, port or variable does not have the
        /// element that an iterator or set index asks for.
        /// </summary>
        private class ArrayNotExpandedException : Exception
        {
            public ArrayNotExpandedException(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// Expansion modes. Common is an alias of Scalar, so both compare equal as 0.
        /// </summary>
        private enum ExpansionType
        {
            Scalar = 0,
            Vertical = 1,
            Horizontal = 2,
            Table = 3,
            Common = Scalar,
        }

        /// <summary>
        /// Static, so a single lock object is shared by every Equation instance.
        /// </summary>
        private static object thermoLock = new object();

        // will handle x = F(m[i*5, 2, -1]) -> F(m[0 through 4, 2, 50]) -> F(m[0], m[1], m[2], m[3], m[4], m[2 as common], m[50]) case for any variable that has parent id in map; 
        // i can be any iterator made so far, but for now, [float i/integer i]
        // same logic will be used for array variable in the function
        int HandleArrayOfSubmodelIndexed(ISimulationInternal simulation, ExpansionType[] expansionTypes, int index, IList<ValueTuple<int, int>> computedIndexes, bool fullComputedIndexes, EquationElement element, KeyValuePair<int, long> kvp, string varName, int iteratorIndexValue, int tmpIndex, ModelKernel[] modelKernels, int modelArraySize, int lastIndex)
        {
            // evaluated iterator value starts at 1 -> index - 1 is required
            var submodelIndex = iteratorIndexValue - 1;
            // The iterator value is 1-based. For example, an iterator value of 3 gives kernel 2,
            // which throws if the array holds only 2 kernels.
            if (submodelIndex >= modelKernels.Length)
            {
                // The message names the first kernel's owner because every kernel in the array
                // belongs to the same array submodel or port.
                throw new ArrayNotExpandedException("Array Submodel/Port '" + modelKernels[0].Owner.Name + "' doesn't have element at the index: " + submodelIndex + ". Array Submodel/Port size: " + modelKernels.Length + ". Equation: " + Owner.Name + "." + Name + ": " + type.Formula);
            }
            // Only this kernel is searched for the variable, so the iterator picks a single array
            // element rather than expanding all of them.
            var submodel = modelKernels[submodelIndex]; // submodel to use for the index
                                             // extract variable name 
            varName = varName.Substring(lastIndex + 1, varName.Length - lastIndex - 1);
            // need to extract the index of variable first because of the following cases:
            // when the var is accessed with array index input as a constant F(m[0] in equation, call it outputIndexFromVarStr
            // when the var is accessed with fix index like F(m[50]), the iteratorIndex doesn't matter; call it varFixIndex

            // extract the fix access index if any
            // first extract the index string
            int varFixIndexBracketIndex = varName.LastIndexOf('[');
            // -1 means the variable has no fixed subscript. The array branch then expands over its
            // elements instead of using one index.
            int varFixIndex = -1;
            // The fixed index is looked up by the map key only when FixVariableIndex exists.
            // Without it, a bracketed name keeps -1 and is expanded like an unsubscripted array.
            if (varFixIndexBracketIndex > -1)
            {
                // extract the var name first and then index
                varName = varName.Substring(0, varFixIndexBracketIndex);
                // if the var is accessed with fix index like F(m[50]), the iteratorIndex doesn't matter
                if (FixVariableIndex != null)
                {
                    varFixIndex = FixVariableIndex.First(e => e.Item1 == kvp.Key).Item2;
                }
            }

            // now add the var into the soln eqn
            for (int i = 0; i < submodel.VariableCount; i++)
            {
                // A ref to the array slot lets HandleArrayVariableExpansion take the same variable
                // by ref.
                ref var variable = ref submodel.Variables.A[i];
                // Names match case-insensitively.
                if (variable.Name.Equals(varName, StringComparison.OrdinalIgnoreCase))
                {
                    // one more thing: if the variable is array, and its index is not fixed,  
                    // then this will become 'some' array case and need to be processed later.
                    if (variable.IsScalar)
                    {
                        // Scalars always use index 0. The break stops the search at the first name
                        // match.
                        element.VarIdsAndIndexes.Add((variable.ObjectId, 0));
                        break;
                    }
                    else
                    {
                        // Array variables are delegated. That call returns -1 after spreading the
                        // variable into separate soln elements, or tmpIndex after adding a fixed
                        // index to this element.
                        return HandleArrayVariableExpansion(simulation, expansionTypes, computedIndexes, fullComputedIndexes, element, kvp, ref variable, varFixIndex, tmpIndex, submodel);
                    }
                }
            }

            // When no variable in the kernel has this name, the element is left unchanged and
            // tmpIndex is returned as is.
            return tmpIndex;
        }

        // returns -1 for success with setting the varIndex to -1 to go to the next kvp
        int HandleArrayVariableExpansion(ISimulationInternal simulation, ExpansionType[] expansionTypes, IList<ValueTuple<int, int>> computedIndexes, bool fullComputedIndexes, EquationElement element, KeyValuePair<int, long> kvp, ref Variable variable, int varFixIndex, int tmpIndex, ModelKernel parentModelKernel)
        {
            // With no fixed subscript the variable is spread over several soln equation elements.
            // The current element gets nothing, and -1 is returned.
            if (varFixIndex == -1)
            {
                var et = type as EquationTemplate;
                int n = variable.ArraySize;
                // CommonIndices, when set, takes precedence over the template's own ElementsInSet.
                var elementInSet = CommonIndices ?? et.ElementsInSet;
                if (elementInSet == null)
                {
                    // With no set, every element 0..ArraySize-1 becomes its own combination.
                    for (int k = 0; k < n; k++)
                    {
                        AddSolnEquationElement(simulation, expansionTypes, k, computedIndexes, fullComputedIndexes, kvp.Key, (variable.ObjectId, k));
                    }
                }
                else if (et.IsSetComplementaryUsed)
                {
                    // Complementary set: the range starts at 0 and ends at ArraySize. sFirst drops
                    // the first element and sLast drops the last. For example, ArraySize 5 with
                    // both functions visits indexes 1 to 3.
                    int first = 0;
                    int count = variable.ArraySize;
                    // Parameter values that name elements are excluded as well as the literal set
                    // members.
                    var counterParts = this.GetElementNamesFromParameterValues(parentModelKernel);
                    if (et.FunctionsUsedInSet != null)
                    {
                        if (et.FunctionsUsedInSet.Contains((int)SetFunction.sFirst))
                        {
                            first++;
                        }
                        if (et.FunctionsUsedInSet.Contains((int)SetFunction.sLast))
                        {
                            count--;
                        }
                    }
                    for (int i = first; i < count; i++)
                    {
                        // This check uses the template's ElementsInSet even when CommonIndices
                        // supplied elementInSet above.
                        var currentName = variable.GetElementComponentName(i, false);
                        // add only elements that are neither in the element set nor in the parameter values for the set
                        if (!et.ElementsInSet.Contains(currentName, StringComparer.OrdinalIgnoreCase) && !counterParts.Contains(currentName, StringComparer.OrdinalIgnoreCase))
                        {
                            AddSolnEquationElement(simulation, expansionTypes, i, computedIndexes, fullComputedIndexes, kvp.Key, (variable.ObjectId, i));
                        }
                    }
                }
                else
                {
                    // Combinations are added in order: the first element when sFirst is used, then
                    // each set member in set order, then the last element when sLast is used.
                    if (et.FunctionsUsedInSet != null && et.FunctionsUsedInSet.Contains((int)SetFunction.sFirst))
                    {
                        AddSolnEquationElement(simulation, expansionTypes, 0, computedIndexes, fullComputedIndexes, kvp.Key, (variable.ObjectId, 0));
                    }
                    foreach (var elementName in elementInSet)
                    {
                        // A set member that is a parameter name stands for the element named by
                        // that parameter's value in the owning kernel.
                        if (et.ParameterNamesUsedInSet != null && et.ParameterNamesUsedInSet.Contains(elementName))
                        {
                            var elementValue = this.GetElementNameFromParameterValue(parentModelKernel, elementName);
                            // The element name is turned into an array position by display name.
                            var index = VariableSvc.GetElementIndexBasedOnDisplayName(ref variable, elementValue);
                            AddSolnEquationElement(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, kvp.Key, (variable.ObjectId, index));
                        }
                        else
                        {
                            var index = VariableSvc.GetElementIndexBasedOnDisplayName(ref variable, elementName);
                            AddSolnEquationElement(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, kvp.Key, (variable.ObjectId, index));
                        }
                    }
                    if (et.FunctionsUsedInSet != null && et.FunctionsUsedInSet.Contains((int)SetFunction.sLast))
                    {
                        AddSolnEquationElement(simulation, expansionTypes, variable.ArraySize - 1, computedIndexes, fullComputedIndexes, kvp.Key, (variable.ObjectId, variable.ArraySize - 1));
                    }
                }

                // -1 tells the caller this key has been fully handled through separate soln
                // elements.
                return -1;
            }
            else
            {
                // A fixed subscript adds exactly one tuple to the current element, and tmpIndex is
                // passed back.
                element.VarIdsAndIndexes.Add((variable.ObjectId, varFixIndex));
                return tmpIndex;
            }


        }

        /// <summary>
        /// Collects, as strings, the instance values of the parameters the template lists in
        /// ParameterIndexesForElementsInSet. These values name elements that complementary sets
        /// must exclude.
        /// </summary>
        private IList<string> GetElementNamesFromParameterValues(ModelKernel submodel)
        {
            // Stays empty when the template lists no such parameters or no owning kernel is found.
            var result = new List<string>();
            EquationTemplate currentEquation = type as EquationTemplate;
            if (currentEquation.ParameterIndexesForElementsInSet != null)
            {
                foreach (var index in currentEquation.ParameterIndexesForElementsInSet)
                {
                    // The owner is resolved from the given kernel, so each listed index reads from
                    // the same kernel.
                    var parameterOwner = this.GetParameterOwnerModelKernel(submodel);
                    if (parameterOwner != null)
                    {
                        var parameterValue = parameterOwner.Parameters[index].InstanceValue.ToString();
                        result.Add(parameterValue);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the kernel whose source model type is the template's owner. It checks the given
        /// kernel first, then its direct owner, and returns null when neither matches. It looks no
        /// further up than that.
        /// </summary>
        private ModelKernel GetParameterOwnerModelKernel(ModelKernel submodel)
        {
            EquationTemplate currentEquation = type as EquationTemplate;

            // The kernel itself was built from the model that owns this equation template.
            if (submodel.SourceModelType.ObjectId == currentEquation.Owner.ObjectId)
            {
                return submodel;
            }
            else if (((ModelKernel)submodel.Owner).SourceModelType.ObjectId == currentEquation.Owner.ObjectId)
            {
                return (ModelKernel)submodel.Owner;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the instance value, as a string, of the parameter named parameterName, read from
        /// the owning kernel.
        /// </summary>
        private string GetElementNameFromParameterValue(ModelKernel submodel, string parameterName)
        {
            // This initial value is returned when the template has no parameter indexes or no
            // owning kernel is found.
            var parameterValue = string.Empty;
            EquationTemplate currentEquation = type as EquationTemplate;
            if (currentEquation.ParameterIndexesForElementsInSet != null)
            {
                // ParameterNamesUsedInSet and ParameterIndexesForElementsInSet are read as
                // parallel lists. The position of the name in one gives the parameter index in the
                // other.
                var parameterInSetArrayIndex = currentEquation.ParameterNamesUsedInSet.GetIndexOf(parameterName);
                var parameterInSetIndex = currentEquation.ParameterIndexesForElementsInSet[parameterInSetArrayIndex];
                var parameterOwner = this.GetParameterOwnerModelKernel(submodel);
                if (parameterOwner != null)
                {
                    parameterValue = parameterOwner.Parameters[parameterInSetIndex].InstanceValue.ToString();
                    return parameterValue;
                }
            }

            return parameterValue;
        }

        // x= m[*, *], maybe y= m.X[*]+m.Y[*];
        private int HandleModelArrayVariable(ISimulationInternal simulation, ExpansionType[] expansionTypes, int index, IList<ValueTuple<int, int>> computedIndexes, bool fullComputedIndexes, EquationElement element, KeyValuePair<int, long> kvp, string varName, int tmpIndex, ModelKernel[] modelKernels, int modelArraySize, int lastIndex, int lastSubscriptIndex)
        {
            // extract variable name 
            varName = varName.Substring(lastIndex + 1, lastSubscriptIndex - lastIndex - 1);
            // The variable position is found in kernel 0 only and reused for every kernel, so all
            // kernels are expected to list their variables in the same order.
            var model = modelKernels[0];
            for (var a = 0; a < model.VariableCount; a++)
            {
                if (model.Variables.A[a].Name.Equals(varName, StringComparison.OrdinalIgnoreCase))
                {
                    // Kernels 0 to modelArraySize-2 each produce a separate soln element. For
                    // example, a size of 3 sends kernels 0 and 1 to AddSolnEquationElement, while
                    // kernel 2 fills the current element.
                    for (int j = 0; j < modelArraySize - 1; j++)
                    {
                        // The element index is index - 1, which matches the 1-based index used
                        // elsewhere for iterator values.
                        AddSolnEquationElement(simulation, expansionTypes, index, computedIndexes, fullComputedIndexes, kvp.Key, (modelKernels[j].Variables.A[a].ObjectId, index - 1));
                    }
                    element.VarIdsAndIndexes.Add((modelKernels[modelArraySize - 1].Variables.A[a].ObjectId, index - 1));
                    break;
                }
            }

            // tmpIndex is returned unchanged whether or not the variable name was found.
            return tmpIndex;
        }

        /// <summary>
        /// Rewrites the index part of the nth tuple so it points at the element whose display name
        /// is commonIndexName. The variable id stays the same.
        /// </summary>
        private static void UpdateIndexPartOfSolnElementVarIdsAndIndexes(ISimulationInternal simulation, ISolnEquationElement element, string commonIndexName, int nthItemInSolnElement, long variableId)
        {
            if (simulation.PrimaryKeyVariableDictionary.TryGetValue(variableId, out ValueTuple<ISimObject, int> varInfo))
            {
                // The dictionary maps a variable id to its kernel and its position in that
                // kernel's variable array.
                var arrayIndex = ((ModelKernel)varInfo.Item1).Variables.A[varInfo.Item2].GetArrayIndexBasedOnDisplayIndexName(commonIndexName);
                // When the name is not found, or the variable id is unknown, the tuple keeps its
                // old index.
                if (arrayIndex != -1)
                {
                    element.VarIdsAndIndexes[nthItemInSolnElement] = (variableId, arrayIndex);
                }
            }
        }

        /// <summary>
        /// Fills an element for horizontal expansion. It resolves which variable the key refers to,
        /// optionally adds (kvp.Value, index), and then adds one tuple for every computed index
        /// that belongs to this key.
        /// </summary>
        private void AddHorizontalSolnEquationElement(ISimulationInternal simulation, int index, IList<ValueTuple<int, int>> computedIndexes, bool fullComputedIndexes, EquationElement element, KeyValuePair<int, long> kvp)
        {
            ISimObject submodel1 = null;
            string variableName = null;
            ModelKernel[] mks = null;

            // Defaults to the mapped id. The iterator branch below may replace it with the
            // matching variable in another array element.
            long vId = kvp.Value;
            // submodel or port
            if (simulation.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(kvp.Value, out submodel1))
            {
                variableName = type.SolnEquation.VariableMaps[kvp.Key];
                // for m.y[1] this will remove 'm.Y[' portion to extract 'y'
                var i = variableName.LastIndexOf('.');
                // For an alias like m.Y, only the text after the last dot is kept as the variable
                // name.
                variableName = variableName.Substring(i + 1);

                // mks stays null when the object is neither a Submodel nor a Port. The scalar
                // lookup further down then does not run.
                if (submodel1 is Submodel)
                {
                    mks = ((Submodel)submodel1).Arr.Element;
                }
                else if (submodel1 is Port)
                {
                    mks = ((Port)submodel1).Arr.Element;
                }

            }
            else
            {
                // This is a plain variable id. An iterator expression may still redirect it to
                // another array element.
                variableName = type.SolnEquation.VariableMaps[kvp.Key];
                if (type.VariableIteratorExpressionCompiledCode.TryGetValue(variableName, out Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>> executionPlanTuple))
                {
                    // The iterator parameter is set to the current index before the compiled
                    // expression is invoked with that index.
                    this.iteratorParameter.RawUpdateInstanceValue(index);
                    // The result is treated as 1-based, hence iteratorIndex - 1 below.
                    var iteratorIndex = executionPlanTuple.Item2.Invoke(this.iteratorParamDictionary, index);

                    simulation.PrimaryKeyVariableDictionary.TryGetValue(kvp.Value, out ValueTuple<ISimObject, int> varInfo);
                    var varModel = varInfo.Item1 as ModelKernel;
                    // The variable's kernel container decides whether the variable lives inside an
                    // array submodel or port.
                    var parentModel = varModel.container;
                    // this code is for case when the var belongs to another model in array
                    if (parentModel.IsArray())
                    {
                        if (parentModel is Submodel)
                        {
                            var sm = (Submodel)parentModel;
                            // Same variable position, taken from the array element chosen by the
                            // iterator.
                            vId = sm.Arr.Element[iteratorIndex - 1].Variables.A[varInfo.Item2].ObjectId;
                        }
                        else if (parentModel is Port)
                        {
                            var sm = (Port)parentModel;
                            vId = sm.Arr.Element[iteratorIndex - 1].Variables.A[varInfo.Item2].ObjectId;

                        }
                    }
                }
            }

            // When computedIndexes does not already cover every index, the current index is added
            // first. This uses the original mapped id, kvp.Value, not vId.
            if (!fullComputedIndexes)
            {
                element.VarIdsAndIndexes.Add((kvp.Value, index));
            }

            // now add each combination 
            var indexOfTheScalarVariable = -1;

            // this logic means the index has scalar variable(s)
            if (computedIndexes.Count > 0 && computedIndexes[0].Item1 == kvp.Key && mks != null)
            {
                var submodel = mks[0]; // submodel to use for the index
                for (var i = 0; i < submodel.VariableCount; i++)
                {
                    ref var variable = ref submodel.Variables.A[i];
                    if (variable.Name.Equals(variableName, StringComparison.OrdinalIgnoreCase))
                    {
                        // An array variable with this name leaves the marker at -1, so the loop
                        // below adds indexed tuples instead.
                        indexOfTheScalarVariable = variable.IsScalar ? i : -1;
                        break;
                    }
                }
            }

            // computedIndexes pairs a map key with an index. Only pairs for this key are used, in
            // list order.
            foreach (var item in computedIndexes)
            {
                // if the parent key matches then add values
                if (item.Item1 == kvp.Key)
                {
                    // For a scalar in an array submodel, the index picks the kernel rather than an
                    // array element.
                    if (indexOfTheScalarVariable != -1)
                    {
                        // scalar variable can have only one horizontal element
                        // always get the 0 index
                        ref var scalarVar = ref mks[item.Item2].Variables.A[indexOfTheScalarVariable];
                        element.VarIdsAndIndexes.Add((scalarVar.ObjectId, 0));
                        // Only the first matching computed index is used for a scalar.
                        break;
                    }
                    // Array variables get one tuple per matching computed index. For example,
                    // pairs (k,1) and (k,3) add (vId,1) and (vId,3).
                    element.VarIdsAndIndexes.Add((vId, item.Item2));
                }
            }
        }

        /// <summary>
        /// Adds one tuple to the element for the given index when no iterator drives the variable.
        /// The chosen element name is written back to commonIndexName so later variables can line
        /// up with it.
        /// </summary>
        private void SetupVarIdsAndIndexesWithoutIterator(ISimulationInternal simulation, int index, EquationElement element, KeyValuePair<int, long> kvp, ref string commonIndexName)
        {
            // check for this var in upper submodels case
            if (simulation.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(kvp.Value, out ISimObject submodel))
            {
                // it has the parent var id in primary key map
                // so it must be submodel or port
                this.SetupVarIdsAndIndexesForVariableThatHasParentIdInMap(index, element, kvp, submodel);
                // Submodel and port keys are handled entirely by the helper.
                return;
            }

            var et = type as EquationTemplate;
            // When commonIndexName is still empty, this variable chooses the element. Otherwise
            // the else-if branch aligns it with the name already chosen.
            if (string.IsNullOrEmpty(commonIndexName)) // not yet set, may be from input set spec or name has been specified in output set spec
            {
                // does not have the parent var id in map; should be local var to the model and conditional expressions
                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(kvp.Value, out ValueTuple<ISimObject, int> varInfo))
                {
                    // varInfo holds the variable's kernel and its position in that kernel's
                    // variable array.
                    var parentModel = varInfo.Item1 as ModelKernel;
                    ref var variable = ref parentModel.Variables.A[varInfo.Item2];

                    var elementInSet = CommonIndices ?? et.ElementsInSet;
                    if (variable.IsScalar)
                    {
                        // case of array submodel or port
                        this.SetupVarIndexForArraySubmodelOrPort(index, element, kvp, varInfo, ref commonIndexName, ref parentModel);
                        // Scalars are resolved by picking the array kernel instead of an element.
                        return;
                    }
                    else if (elementInSet == null)
                    {
                        // happens for spec=left other cases m.n.p.v[2].Y[6]==hm also when set definition like set={2-4,5-8} is used
                        if (variable.ArraySize <= index) // not possible at this point, but just in case for future
                        {
                            // An index beyond the array adds nothing.
                            return;
                        }
                        // With no set, the index is used directly, and its element name becomes
                        // the common name.
                        commonIndexName = variable.GetElementComponentName(index, false);
                        element.VarIdsAndIndexes.Add((kvp.Value, index));
                        return;
                    }
                    else if (et.IsSetComplementaryUsed)
                    {
                        // j counts the elements that are in neither the set nor the
                        // parameter-named elements. The element where j reaches index is chosen.
                        // For example, with names A,B,C,D, set {B} and no functions, A, C and D
                        // count as 0, 1 and 2, so index 1 picks C at position 2.
                        var j = -1;
                        int count = variable.ArraySize;
                        var k = 0;
                        var counterParts = this.GetElementNamesFromParameterValues(parentModel);
                        if (et.FunctionsUsedInSet != null)
                        {
                            if (et.FunctionsUsedInSet.Contains((int)SetFunction.sFirst))
                            {
                                k++;
                            }
                            if (et.FunctionsUsedInSet.Contains((int)SetFunction.sLast))
                            {
                                count--;
                            }
                        }
                        // The range is trimmed by sFirst and sLast in the same way as in
                        // HandleArrayVariableExpansion.
                        for (int i = k; i < count; i++)
                        {
                            var currentName = variable.GetElementComponentName(i, false);
                            // First check in element set
                            if (!et.ElementsInSet.Contains(currentName, StringComparer.OrdinalIgnoreCase))
                            {
                                // Then check in parameter variables for set
                                if (!counterParts.Contains(currentName, StringComparer.OrdinalIgnoreCase))
                                {
                                    j++;
                                }
                            }

                            if (j == index)
                            {
                                commonIndexName = currentName;
                                element.VarIdsAndIndexes.Add((kvp.Value, i));
                                break;
                            }
                        }

                        // If no element qualifies for this index, nothing is added.
                        return;
                    }

                    if (et.FunctionsUsedInSet != null)
                    {
                        // With sLast, the final container index maps to the variable's last
                        // element. That position is the component name count minus 1.
                        if (et.FunctionsUsedInSet.Contains((int)SetFunction.sLast) && index == this.containerSize - 1)
                        {
                            var indexOfRight = ((ICollection)parentModel.Variables.A[varInfo.Item2].GetElementComponentNames()).Count - 1;
                            element.VarIdsAndIndexes.Add((kvp.Value, indexOfRight));
                            return;
                        }
                        // With sFirst, index 0 maps to element 0 and later indexes shift down by
                        // one into the set. For example, set {B,C}: 0 gives element 0, 1 gives B
                        // and 2 gives C.
                        if (et.FunctionsUsedInSet.Contains((int)SetFunction.sFirst))
                        {
                            if (index == 0)
                            {
                                element.VarIdsAndIndexes.Add((kvp.Value, 0));
                                return;
                            }
                            index = index - 1;
                        }
                    }

                    // Set members that are parameter names resolve to those parameters' values
                    // before the display-name lookup.
                    commonIndexName = GetElementName(elementInSet[index], parentModel);
                    var iterIndexForVar = VariableSvc.GetElementIndexBasedOnDisplayName(ref parentModel.Variables.A[varInfo.Item2], commonIndexName);
                    element.VarIdsAndIndexes.Add((kvp.Value, iterIndexForVar));
                    return;
                }
            }
            else if (kvp.Value != long.MaxValue) // this value is MaxValue when the key is from unnotified set like inlet=this in configurator.
            {
                // but has commonIndexName specified from notified set like inlet = controller[*]
                var v = simulation.PrimaryKeyVariableDictionary[kvp.Value];
                // v pairs the variable's kernel with its position, as in varInfo above.
                var pmk = v.Item1 as ModelKernel;
                ref var parentVar = ref pmk.Variables.A[v.Item2];
                // The element is looked up by the already chosen common name, so this variable
                // uses the same element as the earlier ones.
                var indexOfLeft = VariableSvc.GetElementIndexBasedOnDisplayName(ref parentVar, commonIndexName);
                if (parentVar.IsScalar)
                {
                    // case of array submodel or port
                    this.SetupVarIndexForArraySubmodelOrPort(index, element, kvp, v, ref commonIndexName, ref pmk);
                }
                else
                {
                    // When the common name is not one of this variable's elements, the plain index
                    // is used instead.
                    element.VarIdsAndIndexes.Add((kvp.Value, indexOfLeft == -1 ? index : indexOfLeft));
                }
                return;
            }


        }

        /// <summary>
        /// Returns the value of the named parameter when elementInSet is a parameter name used in
        /// the set. Otherwise it returns the name as is.
        /// </summary>
        private string GetElementName(string elementInSet, ModelKernel parentModelKernel)
        {
            var et = this.type as EquationTemplate;
            if (et.ParameterNamesUsedInSet != null && et.ParameterNamesUsedInSet.Contains(elementInSet))
            {
                return this.GetElementNameFromParameterValue(parentModelKernel, elementInSet);
            }
            else
            {
                return elementInSet;
            }
        }

        /// <summary>
        /// For a scalar variable whose kernel sits in a submodel or port, picks the kernel for this
        /// index. It updates both parentModelKernel and commonIndexName through ref, and adds the
        /// variable from that kernel with index 0.
        /// </summary>
        private void SetupVarIndexForArraySubmodelOrPort(int index, EquationElement eqnElement, KeyValuePair<int, long> kvp, ValueTuple<ISimObject, int> varInfo, ref string commonIndexName, ref ModelKernel parentModelKernel)
        {
            if (parentModelKernel.container is Submodel submodel)
            {
                // A non-array submodel always uses its only element, 0.
                var indexWithinSubmodel = submodel.IsArray() ? index : 0;

                if (indexWithinSubmodel < submodel.Arr.Element.Length)
                {
                    parentModelKernel = submodel.Arr.Element[indexWithinSubmodel];
                    // The element name of the chosen kernel becomes the common name for the other
                    // variables.
                    commonIndexName = SubmodelSvc.GetElementComponentName(submodel, indexWithinSubmodel);
                }
                else
                {
                    var varAlias = type.SolnEquation.VariableMaps[kvp.Key];
                    // An out-of-range index throws only when the alias is in verticalInfo.
                    // Otherwise the tuple is taken from the original kernel.
                    if (verticalInfo.ContainsKey(varAlias))
                    {
                        throw new ArrayNotExpandedException("Array Variable " + varAlias + " is not yet expanded.  Equation: " + Owner.Name + "." + Name);
                    }
                }

            }
            else if (parentModelKernel.container is Port port)
            {
                // For ports, IsMultiple plays the role that IsArray plays for submodels.
                var indexWithinPort = port.IsMultiple ? index : 0;

                if (indexWithinPort < port.Arr.Element.Length)
                {
                    parentModelKernel = port.Arr.Element[indexWithinPort];
                    commonIndexName = port.GetElementComponentName(indexWithinPort);
                }
                else
                {
                    var varAlias = type.SolnEquation.VariableMaps[kvp.Key];
                    if (verticalInfo.ContainsKey(varAlias))
                    {
                        throw new ArrayNotExpandedException("Array Variable " + varAlias + " is not yet expanded.  Equation: " + Owner.Name + "." + Name);
                    }
                }
            }
            // The variable is taken from the same position in the chosen kernel, so array kernels
            // are expected to share their variable order.
            eqnElement.VarIdsAndIndexes.Add((parentModelKernel.Variables.A[varInfo.Item2].ObjectId, 0));
        }

        /// <summary>
        /// Resolves a key whose value is a submodel or port handle. It picks the kernel for this
        /// index, finds the variable named after the alias's last dot, and adds its id.
        /// </summary>
        private void SetupVarIdsAndIndexesForVariableThatHasParentIdInMap(int index, EquationElement element, KeyValuePair<int, long> kvp, ISimObject submodel)
        {
            ModelKernel mk = null;
            if (submodel is Submodel && ((Submodel)submodel).Arr.Element != null)
            {
                // Array submodels use the index to pick the kernel. Non-array submodels use
                // element 0.
                mk = ((Submodel)submodel).Arr.Element[((Submodel)submodel).IsArray() ? index : 0];
            }
            else if (submodel is Port)
            {
                mk = ((Port)submodel).Arr.Element[((Port)submodel).IsMultiple ? index : 0];
            }
            // A submodel whose Arr.Element is still null leaves mk null, and nothing is added.
            if (mk == null)
            {
                // this will happen for vector variable: need to wait until the submodel array has been expanded.
                return;
            }

            var varAlias = type.SolnEquation.VariableMaps[kvp.Key];
            var i = varAlias.LastIndexOf('.');
            varAlias = varAlias.Substring(i + 1);
            for (var j = 0; j < mk.VariableCount; j++)
            {
                ref var variable = ref mk.Variables.A[j];
                if (variable.Name.Equals(varAlias, StringComparison.OrdinalIgnoreCase))
                {
                    // one more thing: if the variable is array, and its index is not fixed,  
                    // then this will become 'some' array case and need to be processed later.
                    if (variable.IsScalar)
                    {
                        // Scalars use index 0. Array variables use the same index that selected
                        // the kernel.
                        element.VarIdsAndIndexes.Add((variable.ObjectId, 0));
                    }
                    else
                    {
                        element.VarIdsAndIndexes.Add((variable.ObjectId, index));
                    }
                    // Stops at the first case-insensitive name match. If nothing matches, the
                    // element gets no tuple.
                    break;
                }
            }
        }
    }
}
