/*
 * Builds and caches the per-index solution equation elements that an engineering equation hands to
 * the solver: a residual, a derivative, a formula and variable ids for each expanded index.
 * GetSolnEquationElements is the entry point: it rebuilds only when the cache is null or empty,
 * and picks a path from the expansion types, the start iterator and the pseudo parameters. It then
 * loops over containerSize or the inclusive iterator range and calls the inner generator once per
 * index. The fields solnEquationElements, containerSize, startIteratorValue, endIteratorValue and
 * commonIndices are shared; the sizing helpers set containerSize before the generation loops read
 * it, and GetSolnEquationElements finally overwrites it with the element count.
 * UpdateOnParameterValueChange and InvalidateSolnEquationElements drop the cache so the next call
 * regenerates it.
 */
namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Ixvoto.Math;
    using Ixvoto.Math.ParseTreeVisitors;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using MoreLinq;
    using SimCentral.Server.LibraryManagement.Engineering.Parser;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Solver.Interfaces;
    using LibraryManagement = SimCentral.Server.LibraryManagement;
    using Ixvoto.WWTG.Objects;

    /// <summary>
    /// Engineering equations that are built from library templates.
    /// </summary>
    public partial class Equation : SimCentral.Server.SimulationBuilding.Interfaces.IEquation, SimCentral.Server.SimulationBuilding.Interfaces.IErrorState
    {
        private void CalculateContainerSizeForEquationThatUseSet(in Variable variable, LibraryManagement.Engineering.Equations.EquationTemplate equationTemplate, IReadOnlyList<string> elements)
        {
            int arraySize = variable.ArraySize;
            short containerSize = (short)arraySize;

            for (int varCounter = 0; varCounter < arraySize; varCounter++)
            {
                string elementComponentName = variable.GetElementComponentName(varCounter, false);

                if (!equationTemplate.ElementsInSet.Contains(elementComponentName, StringComparer.OrdinalIgnoreCase))
                {
                    containerSize--;
                }
            }

            // The field takes the set count here; the first, last and splitter steps below adjust
            // the field, not the local.
            this.containerSize = containerSize;

            // Add elements pecified using first or last function
            ILmReadOnlySimObjectDictionary<IFluidComponent> componentDict = variable.GetElementComponentNames();
            // A null function list means neither @first nor @last appears in the set, so only the
            // set count and the splitter slots apply.
            if (equationTemplate.FunctionsUsedInSet != null)
            {
                if (equationTemplate.FunctionsUsedInSet.Contains((int)LibraryManagement.Engineering.Variables.SetFunction.sFirst))
                {
                    IFluidComponent firstComponent = componentDict.First();
                    // The extra slot is added only when the first component is not already listed,
                    // so a component named both explicitly and through @first is counted once.
                    if (!elements.Contains(firstComponent.Name, StringComparer.OrdinalIgnoreCase))
                    {
                        ++this.containerSize;
                    }
                }

                // Same rule for @last: for example, set {B} with both functions over components
                // A..E gives 1 + 1 (A) + 1 (E) = 3.
                if (equationTemplate.FunctionsUsedInSet.Contains((int)LibraryManagement.Engineering.Variables.SetFunction.sLast))
                {
                    IFluidComponent lastComponent = componentDict.Last();
                    if (!elements.Contains(lastComponent.Name, StringComparer.OrdinalIgnoreCase))
                    {
                        ++this.containerSize;
                    }
                }
            }

            // Элементы SPLITTER breaks the assumption on which the above code was built
            if (equationTemplate.ParameterIndexesForElementsInSet != null)
            {
                // One extra slot per parameter index named in the set, on top of the
                // component-based count.
                this.containerSize += (short)equationTemplate.ParameterIndexesForElementsInSet.Count;
            }
        }

        private void CalculateContainerSizeForEquationThatUseSetComplementary(in Variable variable, LibraryManagement.Engineering.Equations.EquationTemplate equationTemplate, IReadOnlyList<string> elements)
        {
            int arraySize = variable.ArraySize;
            int containerSize = arraySize;

            // 1. Calculate the new container size by subtracting the size of the elements in the set from the total number of elements (using the upper dimension of the analogous variable).
            for (int varCounter = 0; varCounter < arraySize; varCounter++)
            {
                if (equationTemplate.ElementsInSet.Contains(variable.GetElementComponentName(varCounter, false), StringComparer.OrdinalIgnoreCase))
                {
                    containerSize--;
                }
            }

            // An array size of -1 is kept as -1 and not treated as a count; any other value
            // becomes the complement count.
            this.containerSize = (short)(arraySize == -1 ? -1 : containerSize);

            // 2. Iterate over the elements in the complement set and Subtract from containerSize
            //    if there was a @first or @last function and the set does not contain the FIRST or LAST component
            if (equationTemplate.FunctionsUsedInSet != null)
            {
                ILmReadOnlySimObjectDictionary<IFluidComponent> componentDict = variable.GetElementComponentNames();
                if (equationTemplate.FunctionsUsedInSet.Contains((int)LibraryManagement.Engineering.Variables.SetFunction.sFirst))
                {
                    IFluidComponent firstComponent = componentDict.First();
                    if (!elements.Contains(firstComponent.Name, StringComparer.OrdinalIgnoreCase))
                    {
                        --this.containerSize;
                    }
                }

                if (equationTemplate.FunctionsUsedInSet.Contains((int)LibraryManagement.Engineering.Variables.SetFunction.sLast))
                {
                    IFluidComponent lastComponent = componentDict.Last();
                    if (!elements.Contains(lastComponent.Name, StringComparer.OrdinalIgnoreCase))
                    {
                        --this.containerSize;
                    }
                }
            }

            // 3. Subtract containerSize by the number of SPLITTER elements
            // Элементы SPLITTER breaks the assumption on which the above code was built
            if (equationTemplate.ParameterIndexesForElementsInSet != null)
            {
                this.containerSize -= (short)equationTemplate.ParameterIndexesForElementsInSet.Count;
            }
        }

        /// <summary>
        /// Called when [parameter value change].
        /// </summary>
        public void UpdateOnParameterValueChange()
        {
            // Iterator bounds are recomputed only when the template has a start iterator and
            // parameter values are bound; otherwise only the invalidation, dimension update and
            // revision bump below run.
            if (this.type.StartIteratorInfo != null
                && this.iteratorParamDictionary != null)
            {
                // update new iterator values and invalidate soln equation elements
                this.startIteratorValue = (short)this.type.StartIteratorInfo.Item2(this.iteratorParamDictionary);
                this.endIteratorValue = (short)this.type.EndIteratorInfo.Item2(this.iteratorParamDictionary);

                // If nonsense data is provided the values are updated assuming ascending order for iterator.
                if (this.endIteratorValue < this.startIteratorValue)
                {
                    // Both bounds are held in temporaries before the swap, so start 5 and end 2
                    // become start 2 and end 5, and the inclusive loops still run 4 times.
                    short temp = this.endIteratorValue;
                    short temp2 = this.startIteratorValue;
                    this.startIteratorValue = temp;
                    this.endIteratorValue = temp2;
                }

                this.InvalidateSolnEquationElements();
            }

            // The cache is dropped on every call, then the dimension is recomputed from the owner,
            // and Revision goes up once per call.
            this.InvalidateSolnEquationElements();
            this.UpdateDimension(this.owner);
            this.Revision++;
        }
        /// <summary>
        /// Invalidates the soln equation elements.
        /// </summary>
        public void InvalidateSolnEquationElements()
        {
            // Errors from the last build are cleared along with the cache, so the next
            // GetSolnEquationElements call starts from a clean error state.
            this.ClearErrors();
            this.solnEquationElements = null;
        }

        /// <summary>
        /// Removes the soln equation elements to support testing.
        /// If we do not clear soln equation elements then subsequent call to GetSolnEquationElement does not generate a soln equation element.
        /// Hence we are explicitly exposing this internal method for testing to call.
        /// </summary>
        internal void RemoveTheSolnEquationElementsForTestingOnly()
        {
            // Unlike InvalidateSolnEquationElements, this leaves the recorded errors in place.
            this.solnEquationElements = null;
        }

        /// <summary>
        /// Gets the soln equation elements for solution engine.
        /// </summary>
        /// <value>
        /// The soln equation elements.
        /// </value>
        public IEnumerable<ISolnEquationElement> SolutionEquationElements
        {
            get
            {
                // Returns the cache without building it, so this is null until
                // GetSolnEquationElements has run and again after each invalidation.
                return this.solnEquationElements;
            }
        }

        /// <summary>
        /// Gets the soln equation elements.
        /// </summary>
        /// <returns>List of soln Equation elements.</returns>
        public IEnumerable<ISolnEquationElement> GetSolnEquationElements(ISimulationInternal simulation)
        {
            // A null cache becomes an empty list, and the empty-list check below then triggers
            // generation.
            if (this.solnEquationElements == null)
            {
                this.solnEquationElements = new List<ISolnEquationElement>();
            }

            // Only an empty list is rebuilt; a list that already holds elements is returned
            // unchanged, while an earlier build that produced nothing is attempted again on each
            // call.
            if (this.solnEquationElements.Count == 0)
            {
                ExpansionType[] expansionTypes = this.GetExpansionTypes(simulation);
                bool hasHorizontalExpansion = false;
                bool hasVerticalExpansion = false;
                // Turns the per-variable expansion types into two flags; one horizontal variable
                // is enough to take the horizontal path, even when vertical ones are also present.
                for (int i = 0; i < expansionTypes.Length; i++)
                {
                    hasHorizontalExpansion |= expansionTypes[i] == ExpansionType.Horizontal;
                    hasVerticalExpansion |= expansionTypes[i] == ExpansionType.Vertical;
                }

                // WSCS 3.0 #127583: refactoring equation expansion. All equations are expanded and equation elements are generated based on container sizes
                if (hasHorizontalExpansion)
                {
                    Dictionary<int, string> varMap = ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.VariableMaps;
                    Dictionary<string, IVariableInfo> variableData = new Dictionary<string, IVariableInfo>(StringComparer.OrdinalIgnoreCase);
                    Dictionary<string, List<string>> containerElementsIndexNames = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

                    this.GenerateVariableData(simulation, expansionTypes, varMap, variableData, containerElementsIndexNames, hasVerticalExpansion);

                    this.GenerateSolnEquationElementsWithNewResidualFunction(simulation, expansionTypes, varMap, variableData, containerElementsIndexNames);
                }
                else if (hasVerticalExpansion || this.startIteratorValue > 0)
                {
                    Dictionary<int, string> varMap = ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.VariableMaps;
                    Dictionary<string, IVariableInfo> variableData = new Dictionary<string, IVariableInfo>(StringComparer.OrdinalIgnoreCase);

                    Dictionary<string, List<string>> containerElementsIndexNames = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

                    // A false result means the expression-based generation cannot be used here, so
                    // the else branch falls back to plain per-index elements.
                    if (this.GenerateVariableData(simulation, expansionTypes, varMap, variableData, containerElementsIndexNames, hasVerticalExpansion))
                    {
                        try
                        {
                            this.GenerateSolnEquationElementsWithNewResidualFunction(simulation, expansionTypes, varMap, variableData, containerElementsIndexNames);
                        }
                        catch (MissingVariableException dmvex)
                        {
                            // The missing variable is recorded and propagated, the partial list is
                            // emptied and containerSize is set to 1. The early return skips the
                            // final containerSize assignment, so the size stays 1.
                            this.AddMissingVariableAndPropagate(dmvex.VariableName);
                            this.solnEquationElements.Clear();
                            this.containerSize = 1;
                            return this.solnEquationElements;
                        }
                        catch (Exception ex)
                        {
                            // If exception arise during the parsing process we need to remove the soln Equation elements.
                            LogUtilities.WriteDebug(ex.ToString());
                            // Any other failure is only written to the debug log; the equation
                            // then reports no elements and a size of 1.
                            this.solnEquationElements.Clear();
                            this.containerSize = 1;
                            return this.solnEquationElements;
                        }
                    }
                    else
                    {
                        this.GenerateSolnEquationElementsBasedOnContainerSize(simulation, expansionTypes);
                    }
                }
                else if (this.pseudoParameterInfo != null && this.IsScalar == false)
                {
                    // We have to evaluate the dimension to know if there has been a vertical re-expansion, due to non-uniform unit pseudo attribute
                    Dictionary<int, string> varMap = ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.VariableMaps;
                    Dictionary<string, IVariableInfo> variableData = new Dictionary<string, IVariableInfo>(StringComparer.OrdinalIgnoreCase);
                    Dictionary<string, List<string>> containerElementsIndexNames = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

                    this.GenerateVariableData(simulation, expansionTypes, varMap, variableData, containerElementsIndexNames, hasVerticalExpansion);

                    this.GenerateSolnEquationElementsWithNewResidualFunction(simulation, expansionTypes, varMap, variableData, containerElementsIndexNames);
                }

                // An equation that is not part of the solution gives an empty list and a size of
                // 1, whatever the branches above produced.
                if (this.isEquationPartOfSolution == false)
                {
                    this.solnEquationElements.Clear();
                    this.containerSize = 1;
                    return this.solnEquationElements;
                }
            }

            // The size tracks what was actually produced: 4 elements give a containerSize of 4,
            // even when a sizing helper computed something else.
            this.containerSize = (short)this.solnEquationElements.Count;
            return this.solnEquationElements;
        }

        /// <summary>
        /// Adds plain elements without a rebuilt expression tree. Without a start iterator
        /// expression, the indices run from 0 to containerSize - 1. With one, they run over the
        /// inclusive range from startIteratorValue to endIteratorValue, so 2..5 gives the indices
        /// 2, 3, 4 and 5. An ArrayNotExpandedException empties every element added so far,
        /// including those from earlier indices.
        /// </summary>
        private void GenerateSolnEquationElementsBasedOnContainerSize(ISimulationInternal simulation, ExpansionType[] expansionTypes)
        {
            try
            {
                if (string.IsNullOrEmpty(((LibraryManagement.Interfaces.ILmEquation)this.type).StartIteratorExpression))
                {
                    for (int i = 0; i < this.containerSize; i++)
                    {
                        this.AddSolnEquationElement(simulation, expansionTypes, i);
                    }
                }
                else
                {
                    for (short i = this.startIteratorValue; i <= this.endIteratorValue; i++)
                    {
                        this.AddSolnEquationElement(simulation, expansionTypes, i);
                    }
                }
            }
            catch (ArrayNotExpandedException exe)
            {
                LogUtilities.WriteDebug(exe.Message);
                this.solnEquationElements.Clear();
            }
        }

        /// <summary>
        /// Gives the index names a vertical variable should expand over. If the template declares
        /// subsets and maps this variable to a set, the set name is parsed into an index type and a
        /// parameter name. The components of that type are taken from the first matching fluid type
        /// parameter on the owner. With variable indices [A, B, C] and set components [B, C, D],
        /// the plain set gives [B, C] and the complement gives [A]. Variables with no set keep
        /// their own indices.
        /// </summary>
        private List<string> SetCommonIndicesBasedOnDimension(string varName, IVariableInfo varInfo)
        {
            // if Variable is declared as part of SET then we just take the indices which is calculated by intersection/difference with common indices of the SET
            if (this.type.IsSubsetSpecified && ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.SetVariablesMap.TryGetValue(varName, out (string setName, bool useComplement) mapValue))
            {
                // only functions are not allowed. so it is valid ArrayIndexType
                ArrayIndexType indexType = FluidComponentsHelper.ParseArrayIndexType(mapValue.setName, out string paramName);
                // A parameter that is not a FluidTypeParameter gives a null fluid type through the
                // conditional access.
                IFluidType fluidType = (owner.FindParameters(paramName).First().Param as FluidTypeParameter)?.FluidType;
                IEnumerable<string> fluidComponents = fluidType?.GetFluidComponents(indexType).Select(a => a.Name);

                // Intersect keeps the order of the fluid components, while Except keeps the order
                // of the variable's own indices.
                return mapValue.useComplement
                    ? varInfo.VariableIndices.Except(fluidComponents).ToList()
                    : fluidComponents.Intersect(varInfo.VariableIndices).ToList();
            }

            // no set
            return varInfo.VariableIndices;
        }

        /// <summary>
        /// Reduces every vertically expanded variable to the single index list they all share and
        /// writes that list back into variableData. It also stores the list in commonIndices and,
        /// for vertical expansion, takes containerSize from its length. For example, [A, B, C] and
        /// [B, C, D] give [B, C] and a size of 2. Set-complement templates then resize again from
        /// the first vertical variable.
        /// </summary>
        private void DoIntersectionOfCommonIndexes(Dictionary<string, IVariableInfo> variableData, bool hasVerticalExpansion)
        {
            // take the variables which has vertical expansion
            IEnumerable<KeyValuePair<string, IVariableInfo>> verticalExpansionVariables = variableData.Where(a => a.Value.VarType == VariableVectorType.Vertical);

            // loop through the dimension of each variable and store the dimension. Intersect it with all other results and take the final value
            IEnumerable<List<string>> varListWithCommonIndexes = verticalExpansionVariables.Select(a => this.SetCommonIndicesBasedOnDimension(a.Key, a.Value));

            // taking intersection of indexes of variable vertical expansion for commonindexes calculation
            List<string> foundCommonIndexes = varListWithCommonIndexes.Any() ? varListWithCommonIndexes.Aggregate((previousList, nextList) => previousList.Intersect(nextList).ToList()) : Array.Empty<string>().ToList();

            // Every vertical variable is given the same list instance, so a later change to one
            // variable's indices is seen by all of them and by commonIndices.
            foreach (var variableToReplaceVariableInfo in verticalExpansionVariables)
            {
                // replacement of variableIndices which may be intersection/complement of fluid type and found common indexes of this equation
                variableData[variableToReplaceVariableInfo.Key].VariableIndices = foundCommonIndexes;
            }

            this.commonIndices = foundCommonIndexes;
            if (hasVerticalExpansion)
            {
                this.containerSize = (short)this.commonIndices.Count;
            }

            LibraryManagement.Engineering.Equations.EquationTemplate equationTemplate = (LibraryManagement.Engineering.Equations.EquationTemplate)this.type;

            if (equationTemplate.IsSetComplementaryUsed)
            {
                IReadOnlyList<string> elements = equationTemplate.ElementsInSet;
                VariableXHandle varhandle = this.VerticalInfo.FirstOrDefault().Value; // there should be only one variable
                // Resizing runs only when the handle points at a real model slot; a varIndex of -1
                // marks an unresolved variable.
                if (varhandle.model != null && varhandle.varIndex != -1)
                {
                    // The variable is taken by reference from the model array and passed on with
                    // in, so the struct is read in place.
                    ref Variable variable = ref varhandle.model.Variables.A[varhandle.varIndex];
                    this.CalculateContainerSizeForEquationThatUseSetComplementary(in variable, equationTemplate, elements);
                }
            }
        }

        /// <summary>
        /// Drives the expression-based generation: it builds one element per container index, or
        /// one per value in the inclusive iterator range when the template has a start iterator
        /// expression. Each index is delegated to the inner generator, which shares the same
        /// variableData and containerElementsIndexNames across calls.
        /// </summary>
        private void GenerateSolnEquationElementsWithNewResidualFunction(ISimulationInternal simulation, ExpansionType[] expansionTypes, Dictionary<int, string> varMap, Dictionary<string, IVariableInfo> variableData, Dictionary<string, List<string>> containerElementsIndexNames)
        {
            // If any of the missing variables is present in the expression then no elements are generated
            if (this.missingVariables?.Count > 0)
            {
                // A missing variable matters only if the equation's variable map names it
                // (compared case-insensitively); in that case the method returns without adding
                // any element.
                foreach (string missVar in this.missingVariables)
                {
                    if (varMap.Values.Any(value => string.Equals(value, missVar, StringComparison.OrdinalIgnoreCase)))
                    {
                        return;
                    }
                }
            }

            if (string.IsNullOrEmpty(((LibraryManagement.Interfaces.ILmEquation)this.type).StartIteratorExpression))
            {
                // The bound is re-read each pass, and the pseudo-attribute fallback in the inner
                // generator resets containerSize.
                for (int i = 0; i < this.containerSize; ++i)
                {
                    this.InnerGenerateSolnEquationElementsWithNewResidualFunction(simulation, expansionTypes, varMap, variableData, i, containerElementsIndexNames);
                }
            }
            else
            {
                for (short i = this.startIteratorValue; i <= this.endIteratorValue; i++)
                {
                    this.InnerGenerateSolnEquationElementsWithNewResidualFunction(simulation, expansionTypes, varMap, variableData, i, containerElementsIndexNames);
                }
            }
        }

        /// <summary>
        /// Called for a scalar equation that uses a pseudo parameter.
        /// </summary>
        public void ExpandPseudoParameterForScalarEquation(ISimulationInternal simulation, ref bool missingVariable)
        {
            if (this.PseudoParameterInfo == null)
            {
                return;
            }

            FluidTypeParameter fluidParam = null;
            Dictionary<int, string> varMap = ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.VariableMaps;
            Dictionary<string, IVariableInfo> variableData = new Dictionary<string, IVariableInfo>(StringComparer.OrdinalIgnoreCase);

            Dictionary<string, List<string>> containerElementsIndexNames = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<int, string> expr in varMap)
            {
                if (this.pseudoParameterInfo != null && this.pseudoParameterInfo.TryGetValue(expr.Value, out fluidParam))
                {
                    this.GenerateVariableDataForPseudoParameter(simulation, variableData, expr.Value, fluidParam);
                }
            }

            Dictionary<int, string> variableMap = new Dictionary<int, string>();
            List<(int varId, int index)> localVarIndexes = new List<(int varId, int index)>();
            // The capacity equals the number of iterator variables in the template; this
            // dictionary and the maps above it are filled while the expression is created.
            Dictionary<string, Tuple<string, bool>> iteratorVarNames = new Dictionary<string, Tuple<string, bool>>(this.type.VariablesWithIterator.Count);
            try
            {
                Expression<Func<double[], bool>> basicEquationWithPN = Expression.Lambda<Func<double[], bool>>(
                    this.CreateExpression(simulation, variableData, 0, containerElementsIndexNames, variableMap, localVarIndexes, varMap, iteratorVarNames),
                    ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.EqnExpression.Parameters);

                // The per-component path reads Residual and Derivative from the equation right
                // after this same call, so the conversion leaves its output on the equation
                // itself.
                ConvertEquationToResidualExpression(basicEquationWithPN);
            }
            catch (MissingVariableException mvex)
            {
                this.AddMissingVariable(mvex.VariableName);
                missingVariable = true;
            }
            catch (VariableIndexException)
            {
                this.GenerateSolnEquationsForBasedOnFluidTypePseudoAttribute(varMap, variableData, containerElementsIndexNames, variableMap, localVarIndexes, iteratorVarNames);
            }

            foreach (string varNameInInvinsysFormat in this.pseudoParameterInfo.Keys)
            {
                this.RemoveMissingVariables(varNameInInvinsysFormat);
            }
        }

        /// <summary>
        /// Generate soln equation keeping simple variablename as key.
        /// </summary>
        /// <param name="variableData">variable map.</param>
        private void GenerateSolnEquationsForBasedOnFluidTypePseudoAttribute(Dictionary<int, string> baseVarMap, Dictionary<string, IVariableInfo> variableData, Dictionary<string, List<string>> containerElementsIndexNames, Dictionary<int, string> variableMap, List<(int varId, int index)> localVarIndexes, Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            // The cache is replaced outright, so elements built earlier in the same generation
            // pass are discarded.
            this.solnEquationElements = new List<ISolnEquationElement>();

            Expression expressionTree = ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.EqnExpression.Body;
            Dictionary<int, string> horVarNameMap = ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.HorizontalVarNamesMap;

            // Get the var ids for this equation's variables
            List<(long varId, int index)> varIdsAndIndexes = new List<(long varId, int index)>(variableObjectIdMap.Count);
            // Each name recorded in variableMap is split into attribute ids and looked up on the
            // owner. Only the first match's object id is kept, always with index 0; names that
            // match nothing are skipped.
            foreach (KeyValuePair<int, string> variableKeyValuePair in variableMap)
            {
                string varNameInInvinsysFormat = variableKeyValuePair.Value;
                List<int> attrIds = SimObjectNameParser.NameSplitterIndex(varNameInInvinsysFormat);

                List<VariableXHandle> foundVariables = owner.FindVariables(
                    varNameInInvinsysFormat,
                    attrIds,
                    null,
                    null);

                if (foundVariables.Count > 0)
                {
                    VariableXHandle variable = foundVariables.First();
                    ref Variable varModel = ref variable.model.Variables.A[variable.varIndex];
                    // This one list is assigned to every element created below, so all of them
                    // share the same variable ids.
                    varIdsAndIndexes.Add((varModel.ObjectId, 0));
                }
            }

            // One block of elements per pseudo parameter; containerSize becomes that parameter's
            // value count. With 3 values the block has elements 0, 1 and 2. A second pseudo
            // parameter appends its own block, again numbered from 0, and containerSize ends as
            // the last block's count.
            foreach (var pseudoComponentInfo in this.pseudoParameterInfo)
            {
                IVariableInfo varInfo = variableData[pseudoComponentInfo.Key];
                this.containerSize = (short)varInfo.VariableValues.Count;
                for (int i = 0; i < this.containerSize; ++i)
                {
                    // The visitor rewrites the equation body for the i-th index name of this
                    // pseudo variable, so each element refers to one component.
                    Expression updatedVariableEquationTree = IndexBasedVariableNamesVisitor.CreateExpression(expressionTree, variableData, varInfo.VariableIndices[i], variableMap, baseVarMap, horVarNameMap, containerElementsIndexNames, iteratorVarNames, localVarIndexes);
                    Expression<Func<double[], bool>> basicEquationWithPN = Expression.Lambda<Func<double[], bool>>(updatedVariableEquationTree, ((LibraryManagement.Interfaces.ILmEquation)this.type).SolnEquation.EqnExpression.Parameters);

                    // The conversion runs again for each rewritten tree, and the Residual and
                    // Derivative copied just after it belong to this index alone.
                    this.ConvertEquationToResidualExpression(basicEquationWithPN);
                    EquationElement solnEqnElement = new EquationElement(this, (ushort)i)
                    {
                        VarIdsAndIndexes = varIdsAndIndexes,
                        Residual = this.Residual,
                        Derivative = this.Derivative,
                        Formula = EquationToStringVisitor.CreateFormula(string.Empty, updatedVariableEquationTree, variableData, variableMap, containerElementsIndexNames),
                    };

                    this.solnEquationElements.Add(solnEqnElement);
                }
            }
        }

        /// <summary>
        /// Generate soln equation element with the residual function and derivative function.
        /// </summary>
        /// <param name="simulation">simulation object.</param>
        /// <param name="expansionTypes">expansion types information.</param>
        /// <param name="varMap">variable map.</param>
        /// <param name="variableData">variabledata</param>
        /// <param name="j">iterator index.</param>
        private void InnerGenerateSolnEquationElementsWithNewResidualFunction(ISimulationInternal simulation, ExpansionType[] expansionTypes, Dictionary<int, string> varMap, Dictionary<string, IVariableInfo> variableData, int j, Dictionary<string, List<string>> containerElementsIndexNames)
        {
            // Builds the element for container or iterator index j. When the template has iterator
            // variables, it first works on a copy of the variable map and replaces each iterator
            // placeholder in brackets with its value at j. For example, a name ending in "[k]"
            // whose expression gives 3 becomes "...[3]". The renamed variables are also registered
            // in variableData, and then the expression tree and the element are built.
            Dictionary<int, string> variableMap = new Dictionary<int, string>();
            List<(int varId, int index)> localVarIndexes = new List<(int varId, int index)>();

            Dictionary<int, string> baseVarMap = varMap;
            Dictionary<string, Tuple<string, bool>> iteratorVarNames = null;
            if (this.type.VariablesWithIterator.Count > 0)
            {
                iteratorVarNames = new Dictionary<string, Tuple<string, bool>>(this.type.VariablesWithIterator.Count);
                // The copy keeps the caller's varMap unrenamed, so every j starts from the
                // template names.
                baseVarMap = varMap.ToDictionary();
                foreach (var expr in this.type.VariableIteratorExpressionCompiledCode)
                {
                    // For iterator variables
                    this.iteratorParameter.RawUpdateInstanceValue(j);
                    int iteratorValue = expr.Value.Item2(this.iteratorParamDictionary, j);
                    string iteratorVal = this.type.VariablesWithIterator[expr.Key];
                    string iteratorValInNameFormat = "[" + iteratorVal + "]";
                    string iteratorReplacementVal_0Based = "[" + iteratorValue.ToString() + "]";
                    string newVariableName = expr.Key.Replace(iteratorValInNameFormat, iteratorReplacementVal_0Based);
                    // The entry is found by an exact, case-sensitive match on the template name,
                    // and its value is replaced with the renamed form.
                    KeyValuePair<int, string> pair = baseVarMap.First(e => e.Value == expr.Key);
                    baseVarMap[pair.Key] = newVariableName;
                    iteratorVarNames[expr.Key] = Tuple.Create(newVariableName, true);

                    // variableData is shared across all indices, so renamed entries from earlier
                    // values of j stay in it.
                    if (variableData.TryGetValue(expr.Key, out IVariableInfo iteratorVariableInfo))
                    {
                        if (newVariableName.EndsWith(iteratorReplacementVal_0Based, StringComparison.Ordinal))
                        {
                            // A name ending in the replaced suffix is also registered without the
                            // suffix, so "X[3]" is reachable as "X" as well; Replace removes every
                            // occurrence of the suffix.
                            variableData[newVariableName.Replace(iteratorReplacementVal_0Based, "")] = iteratorVariableInfo;
                        }

                        variableData[newVariableName] = iteratorVariableInfo;
                    }
                }
            }

            try
            {
                // The empty variableMap and localVarIndexes are handed to CreateExpression and
                // then reused by the element builder or by the fallback.
                Expression updatedVariableEquationTree = this.CreateExpression(simulation, variableData, j, containerElementsIndexNames, variableMap, localVarIndexes, baseVarMap, iteratorVarNames);
                this.GenerateSolnEquationElementBasedOnUpdatedVariableMap(simulation, expansionTypes, varMap, variableData, j, containerElementsIndexNames, variableMap, localVarIndexes, baseVarMap, updatedVariableEquationTree);
            }
            catch (VariableIndexException)
            {
                // The fallback rebuilds the whole cache from the pseudo components and resets
                // containerSize, so it replaces any elements already made for earlier indices.
                this.GenerateSolnEquationsForBasedOnFluidTypePseudoAttribute(baseVarMap, variableData, containerElementsIndexNames, variableMap, localVarIndexes, iteratorVarNames);
            }
        }
    }
}
