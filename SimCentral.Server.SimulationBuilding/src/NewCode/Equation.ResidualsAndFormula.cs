/*
 * Converts an equation's boolean lambda into a residual formula with exact derivatives for each
 * variable, and builds the readable formula text for one equation instance. Residuals and
 * derivatives are shared across equations through a process-wide cache keyed by the expression.
 * GetFormula fills an argument array with one slot per mapped variable, taken from
 * pseudo-parameter values, element variable ids or plain names.
 * HorizontalExpansionForFormulaString then appends one slot per horizontal sub-formula, expanding
 * array and container variables element by element. Fluid component property values come from an
 * external thermo library created under a shared lock and are stored in the simulation's fluid
 * properties data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.Shared;
using SolutionEngine;
using SimSci.SimCentral.Interfaces;
using ExternalDllInterface = SimCentral.Server.LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface;

namespace NewCode
{
    public partial class Equation : IEquation, ISimObject, ISolnEquation, IErrorState, IErrorReport
    {
        #region Equation Resolution Functions


        /// <summary>
        /// Fills the residual and derivative formulas either on the given element or on the
        /// equation itself. The cache stores a Lazy value, so for each key only the stored Lazy's
        /// factory runs. A caller that finds an existing entry receives the shared FunctionFormula
        /// objects rather than new ones.
        /// </summary>
        private void ConvertEquationToResidualExpression(Expression<Func<double[], bool>> eqnExpression, EquationElement element = null, ExpansionType[] expansionTypes = null)
        {
            // Starts true and is cleared only inside the factory. After reading Value it tells
            // whether this call built the entry; if it did, the targets were already assigned
            // inside the factory.
            var foundInCache = true;

            // Avoid recreating and differentiating equations that already exist in the cache. 
            // Store Lazy so we re-create objects only once across threads, which ensures we calculate the LEC
            // once when each unique equation is first added to the cache, and each model gets the same LEC thru reference for iterator tests.
            var derivativeCache = SolutionEngine.SolutionEngine.Extensions.GetResidualCacheKey(eqnExpression);
            // GetOrAdd may run the outer factory more than once under contention, but only the
            // stored Lazy is evaluated, so the residual and derivatives are computed once per key.
            var residualInfo = SolutionEngine.SolutionEngine.SolnEquation.GetResidualCache().GetOrAdd(derivativeCache, _ => new Lazy<Tuple<FunctionFormula, Expression<Func<double[], double>>, Dictionary<int, FunctionFormula>>>( () =>
            {
                foundInCache = false;

                // Rewrites the boolean equation body into a numeric residual expression that keeps
                // the original double[] parameter.
                var residExpression = Expression.Lambda<Func<double[], double>>(new ConvertToResidVisitor().Visit(eqnExpression.Body), eqnExpression.Parameters);

                // The index form is what gets evaluated, while the name-based residExpression is
                // kept for symbolic differentiation below.
                var residIndexExpression = new ConvertToIndexVisitor(residExpression).Convert();

                // Element path: the formulas are stored on the element, and those same objects go
                // into the cache, so later equations with the same key share them by reference.
                if (element != null)
                {
                    element.Residual = new FunctionFormula(residIndexExpression);
                    // A fresh dictionary must exist before DerivativeExact, which writes one entry
                    // per symbol position into it.
                    element.Derivative = new Dictionary<int, FunctionFormula>();
                
                    DerivativeExact(residExpression, element, expansionTypes);

                    // The cached tuple holds the residual and the derivative map; its middle item
                    // is stored as null.
                    return Tuple.Create(element.Residual, (Expression<Func<double[], double>>)null, element.Derivative);
                }
                
                // Whole-equation path: the results go to this equation's own Residual and
                // Derivative properties.
                Residual = new FunctionFormula(residIndexExpression);
                Derivative = new Dictionary<int, FunctionFormula>();
                
                DerivativeExact(residExpression,null, expansionTypes);
                
                return Tuple.Create(Residual, (Expression<Func<double[], double>>)null, Derivative);

            })).Value;

            // The entry we got from the cache might have been from a different expression than our own, so assign
            // the cached residual and derivatives.
            if (foundInCache)
            {
                // A hit may come from another equation whose expression produced the same key, so
                // the shared objects are assigned by reference to whichever target this call
                // fills.
                if (element != null)
                {
                    element.Residual = residualInfo.Item1;
                    element.Derivative = residualInfo.Item3;
                }
                else
                {
                    Residual = residualInfo.Item1;
                    Derivative = residualInfo.Item3;
                }
            }
        }

        /// <summary>
        /// Gives every variable reference a symbol name and maps each position to that name. It
        /// then differentiates the residual with respect to each name and stores the index-form
        /// result under that position in the target Derivative dictionary. Positions follow the
        /// enumeration order of VarIdsAndIndexes or variableObjectIdMap, and that order is what the
        /// derivative keys mean.
        /// </summary>
        private void DerivativeExact(Expression<Func<double[], double>> residExpression, EquationElement element, ExpansionType[] expansionTypes)
        {
            var symbols = new List<string>();
            // Maps from the index of the symbols list to the variable name string.
            var indexSymbolInfo = new Dictionary<int, string>();
            // Don't use symbolsInUse.Count as refIndex as refIndex will not match the map index once we make references for array elements.
            var refIndex = 0;
            if (element != null)
            {
                // Each element reference becomes either an underscore name or a bracketed
                // one-based name. For id 12 and index 3 these are v12_3 or v12[4]. The underscore
                // form is chosen when some entry of variableObjectIdMap has this id and an
                // expansion type other than Table.
                foreach (var (key, value) in element.VarIdsAndIndexes)
                {
                    var varName = variableObjectIdMap.Any(v => v.Value == key && expansionTypes[v.Key] != ExpansionType.Table) ? "v" + key + "_" + value : "v" + key + "[" + (value + 1) + "]";
                    symbols.Add(varName);
                    indexSymbolInfo.Add(refIndex, varName);
                    refIndex++;
                }
            }
            else
            {
                // Whole-equation names join the object id and the map key, e.g. key 2 holding id
                // 40 gives v40_2.
                foreach (var varInfo in variableObjectIdMap)
                {
                    var varName = "v" + varInfo.Value + "_" + varInfo.Key;
                    symbols.Add(varName);
                    indexSymbolInfo.Add(refIndex, varName);
                    refIndex++;
                }
            }

            // For each symbol, the first position with an equal name receives the derivative and
            // the inner loop stops. If two positions share one name, only the first of them gets
            // an entry.
            foreach (var symbol in symbols)
            {
                foreach (var kvp in indexSymbolInfo)
                {
                        if (kvp.Value == symbol)
                        {
                            // Build the index derivative for this symbol.
                            var derivExpression =
                                new ConvertToIndexVisitor(
                                    Expression.Lambda<Func<double[], double>>(
                                        SetupDerivative(symbol, residExpression, indexSymbolInfo),
                                        residExpression.Parameters));
                            if (element != null)
                                element.Derivative[kvp.Key] = new FunctionFormula(derivExpression.Convert());
                            else
                                Derivative[kvp.Key] = new FunctionFormula(derivExpression.Convert());
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Differentiates the residual body with respect to derName, using varMap to recognise the
        /// symbols. A derivative that reduces to a constant is replaced by one double constant
        /// node, so a linear term gives a plain number rather than a tree.
        /// </summary>
        private static Expression SetupDerivative(string derName, Expression<Func<double[], double>> residExpression,
            Dictionary<int, string> varMap)
        {
            var derivativeExpression =
                new DerivativeExpressionVisitor(derName, varMap).Visit(residExpression.Body);
            if (derivativeExpression.IsConstantDoubleNode(out var constVal))
                derivativeExpression = Expression.Constant(constVal, typeof(double));

            return derivativeExpression;
        }
        #endregion

        #region Initialization

        /// <summary>Determines whether any variable infos is array.</summary>
        /// <param name="varInfos">A collection of variable handles to iterate through looking for evidence of an array. Null is treated as a scaler.</param>
        private bool AnyVarInfosIsArray(Dictionary<string, VariableXHandle> varInfos)
        {
            // A null dictionary counts as scalar, so no array is reported.
            if (varInfos == null) return false;
            // A handle counts as an array only when it has a model and a non-negative variable
            // index, and either its model sits in an array container or its variable isn't scalar.
            // The result is true if any handle qualifies, and false for an empty dictionary.
            return !varInfos.All(v => v.Value.model == null || v.Value.varIndex < 0 ||
                !v.Value.model.container.IsArray() &&
                v.Value.model.Variables.A[v.Value.varIndex].IsScalar);
        }

        /// <summary>
        /// Equations with a structural error or outside the solution are never compositional.
        /// Otherwise an iterator start, or a horizontal or vertical expansion touching an array
        /// handle, makes this true; failing those, having solution elements decides.
        /// </summary>
        public bool IsEquationCompositional()
        {
            if (HasStructuralError || !isEquationPartOfSolution)
                return false;

            // Expanded equations have an extra layer of compositionality from expansion.
            if (type.StartIteratorInfo != null || type.NeedsHorizontalExpansion() && AnyVarInfosIsArray(horizontalInfo)
                                               || type.NeedsVerticalExpansion() && AnyVarInfosIsArray(verticalInfo))
                return true;

            return solnEquationElements != null;
        }

        // For some vertical expansions. any instantiated variables must be an [] array first.
        private bool AreParticipatingVerticalVariablesOfDifferentSizes(in Variable referenceVariable)
        {
            // Compares the reference variable with every other non-scalar variable in the vertical
            // specs, skipping specs with no model or index -1. The first size mismatch returns
            // true; if all sizes match, or there is no such variable, the result is false.
            foreach (var vSpec in verticalInfo.Values)
            {
                if (vSpec.model != null && vSpec.varIndex != -1)
                {
                    ref var nearbyVariable = ref vSpec.model.Variables.A[vSpec.varIndex];
                    if (referenceVariable.ObjectId != nearbyVariable.ObjectId && !nearbyVariable.IsScalar)
                    {
                        var refVar = referenceVariable;
                        if(refVar.ArraySize != nearbyVariable.ArraySize)
                            return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Getter

        /// <summary>Returns the variable names (as strings) for a specific variable in the formula</summary>
        public List<string> GetVariableNames(int i)
        {
            return new List<string>();
        }

        /// <summary>
        /// Returns a map from component name to the named property value for a fluid type, or null
        /// when no external fluid can be made or the library reports an error. Results are kept in
        /// the simulation's FluidPropertiesData under the rewritten key, so repeat calls return the
        /// same dictionary.
        /// </summary>
        public static Dictionary<string, double> GetFluidTypeComponentInfo(IFluidType fluidType, string fluidTypeProperty,
            Simulation simulation)
        {
            var fluidPropertiesData = simulation.FluidPropertiesData;
            // Splits on the last dot: 'Water.Mw[i]' gives fluid type name 'Water' and property
            // 'Mw', with any bracket part dropped. A key with no dot, or with a dot only at
            // position 0, is used whole as the property name.
            var lastDotIndex = fluidTypeProperty.LastIndexOf('.');
            var fluidTypeName = string.Empty;
            var propertyName = fluidTypeProperty;
            if (lastDotIndex > 0)
            {
                fluidTypeName = fluidTypeProperty.Substring(0, lastDotIndex);
                propertyName = fluidTypeProperty.Substring(lastDotIndex + 1);
                var bracketIndex = propertyName.IndexOf('[');
                if (bracketIndex != -1)
                    propertyName = propertyName.Substring(0, bracketIndex);
            }

            // Key the property values by the full name of the fluid type.
            if (fluidType != null && fluidTypeName.Length > 0)
                fluidTypeProperty = fluidTypeProperty.Replace(fluidTypeName, fluidType.OriginalFullName);

            // Fast path outside the lock. By this point the key uses the fluid type's full name
            // whenever a fluid type and a prefix were both present.
            if (fluidPropertiesData.TryGetValue(fluidTypeProperty, out var value)) return value;

            // thermoLock serialises, across threads, every external thermo call made in this
            // block.
            lock (thermoLock)
            {
                // Calling external function to get properties of fluid type components. Can't call Thermo AVL here since it
                // calls ixvoto.utilities which is not multi-thread safe.
                if (CreateExternalFluid(fluidType, out var externalEquationSetType) && externalEquationSetType != null)
                {
                    // The external equation set type is disposed when this block exits, on every
                    // return path inside it.
                    using (externalEquationSetType)

                    {
                        var componentDictionary = fluidType.FluidComponentDictionary;
                        // Component names sorted by SequenceId are paired by position with the
                        // values written into the property array.
                        var propertyValueNames = componentDictionary.OrderBy(a => a.SequenceId).Select(fluidComponent => fluidComponent.Name).ToList();
                        // Sized to the component count and filled in place by GetPropertyValues.
                        var properties = new double[((ICollection)componentDictionary).Count];

                        var severity = externalEquationSetType.GetPropertyValues(propertyName, properties);
                        if (severity == Severity.None)
                        {
                            // We don't know when we're starting the evaluation executions whether we will be able to generate this data or not as it requires
                            // an iterator test to determine if any models are unconnected.
                            if (!fluidPropertiesData.TryGetValue(fluidTypeProperty, out value))
                            {
                                value = new Dictionary<string, double>();
                                for (int i = 0; i < ((ICollection)componentDictionary).Count; i++)
                                    value.Add(propertyValueNames[i], properties[i]);

                                fluidPropertiesData.Add(fluidTypeProperty, value);
                            }
                        }
                        else
                        {
                            // Any severity other than None logs the error text and returns null,
                            // so nothing is stored and a later call tries again.
                            externalEquationSetType.GetErrorInformation(out var errorMessage);
                            LogUtilities.WriteLine("Couldn't get Mw property values for " +
                                                   fluidType.OriginalFullName + " error is " +
                                                   errorMessage);
                            return null;
                        }

                        return value;
                    }
                }
            }

            // Reached when no external fluid could be created, including when fluidType is null.
            return null;
        }

        /// <summary>
        /// Replaces a pseudo-parameter name with the property value of the component named by
        /// indexName. The value is formatted with the invariant culture so it reads as a number in
        /// formula text, e.g. 1.5 rather than 1,5. Names that aren't pseudo-parameters come back
        /// unchanged. A pseudo-parameter whose value isn't found is logged and also comes back
        /// unchanged.
        /// </summary>
        private string TranslatePseudoVariable(string varName, string indexName, Simulation simulation)
        {
            string newVarName;

            if (pseudoParameterInfo != null && pseudoParameterInfo.TryGetValue(varName, out var parameter))
            {
                newVarName = varName;

                var componentInfo = GetFluidTypeComponentInfo(parameter.FluidType, varName, simulation);
                if (componentInfo != null && componentInfo.TryGetValue(indexName, out var propertyValue))
                {
                    newVarName = propertyValue.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    LogUtilities.WriteLine($"Couldn't get fluidType property values for {varName}");
                }
            }
            else
            {
                newVarName = varName;
            }

            return newVarName;
        }
        #endregion
        /// <summary>
        /// Formal equations have a 1:1 mapping between an equation instance and an equation node. The equation references local objects as well as port and param nodes in other kernels.
        /// </summary>
        /// <param name="index">Which index are we resolving the formula for in the case of vertical expansion.</param>
        public string GetFormula(int index, ISimulationInternal simulation)
        {
            // A container size of 0 means one model. The iterator index is index modulo the model
            // count, e.g. index 7 with 3 models gives 2.
            var countContainerModels = containerSize == 0 ? 1 : containerSize;
            var iteratorIndex = index % countContainerModels;
            var numOfParams = ((ILmEquation)type).SolnEquation.VariableMaps.Count;
            // One slot per mapped variable plus one per horizontal sub-formula. The trailing slots
            // are filled starting at position numOfParams.
            var argumentArray = new string[numOfParams + (type.HorizontalFormulaStringList?.Count ?? 0)];
            // Starts at -1 because it is incremented at the top of each pass, so it equals the
            // current variable's slot.
            int stringArrayPos = -1;

            var varMap = ((ILmEquation)type).SolnEquation.VariableMaps;

            // Non-scalar equations need their solution elements before a formula can be looked up
            // or built.
            if (!IsScalar && solnEquationElements == null)
            {
                GetSolnEquationElements(simulation);
            }

            // Return the formula element if it's found.
            if (solnEquationElements != null && solnEquationElements[index].Formula != null)
            {
                // An element that already carries formula text returns it directly, and no
                // arguments are built.
                return solnEquationElements[index].Formula;
            }

            // Create the formula element.
            foreach (var hVarName in varMap)
            {
                stringArrayPos++;
                var varName = hVarName.Value;

                // Pseudo-parameters that aren't horizontally expanded become their numeric
                // component value at this iterator position.
                if (!type.VariableNeedsHorizontalExpansion(varName) && pseudoParameterInfo != null && pseudoParameterInfo.ContainsKey(varName))
                {
                    argumentArray[stringArrayPos] = TranslatePseudoVariable(varName, GetIndexName(iteratorIndex), (Simulation)simulation);
                }
                else if (solnEquationElements != null)
                {
                    // When the map count and element count differ, the pair is found by counting
                    // runs of distinct consecutive ids through GetVarIdsAndIndexes, not by direct
                    // position.
                    var varIdsAndIndexes = solnEquationElements[index].VarIdsAndIndexes;
                    // Note: as of 5/15/18, Numeric parameter nodes syn with IDs (List(n, -1)) so the counts will be off for the translation back from reference count to variable count.
                    // Temporarily filter only getting the direct results to avoid an exception and show these variables as "Unknown".
                    var varIdAndIndex = varMap.Count != varIdsAndIndexes.Count
                        ? GetVarIdsAndIndexes(varIdsAndIndexes, hVarName.Key)
                        : varIdsAndIndexes[hVarName.Key];

                    // A variable id resolves to the model's element name. It is prefixed with the
                    // model name and a dot only when the model isn't this equation's owner.
                    if (simulation.PrimaryKeyVariableDictionary.TryGetValue(varIdAndIndex.VarId, out var iVarHandle))
                    {
                        var model = (ModelKernel)iVarHandle.simObject;

                        
                        if (FixVariableIndex != null)
                        {
                            // FirstOrDefault yields a default tuple when nothing matches, so the
                            // next check compares variableIndex with the key again before
                            // elementIndex is used.
                            var fixIndexExists = FixVariableIndex.FirstOrDefault(e => e.variableIndex == hVarName.Key);
                            if (fixIndexExists.variableIndex == hVarName.Key && IteratorIsNotPartOfVariable(varName))
                            {
                                // A fixed element index replaces the element's own index, and the
                                // loop then moves to the next variable.
                                argumentArray[stringArrayPos] = (!ReferenceEquals(model, owner) ? model.Name + "." : string.Empty) +
                                                                VariableSvc.GetElementName(ref model.Variables.A[iVarHandle.index], model, fixIndexExists.elementIndex);
                                continue;
                            }
                        }   
                        argumentArray[stringArrayPos] = (!ReferenceEquals(model, owner) ? model.Name + "." : string.Empty) + VariableSvc.GetElementName(ref model.Variables.A[iVarHandle.index], model, varIdAndIndex.VarIndex);
                    }
                    else if (simulation.PrimaryKeyParameterDictionary.TryGetValue(varIdAndIndex.VarId, out var iPHandle))
                    {
                        // Parameter ids are written as the parameter's name, with the same
                        // owner-based model prefix rule.
                        var model = (ModelKernel)iPHandle.Owner;
                        argumentArray[stringArrayPos] = (!ReferenceEquals(model, owner) ? model.Name + "." : string.Empty) + iPHandle.Name;
                    }
                }
                else
                {
                    // Without solution elements, the variable id is taken by slot position. A
                    // variable of a model in an array container is written as model name dot
                    // variable name; anything else keeps its formula name.
                    if (simulation.PrimaryKeyVariableDictionary.TryGetValue(variableObjectIdMap[stringArrayPos],
                        out var iVarHandle) && (((ModelKernel)iVarHandle.simObject).container.IsArray()))
                    {
                        var model = (ModelKernel) iVarHandle.simObject;
                        argumentArray[stringArrayPos] = model.Name + "." + model.Variables.A[iVarHandle.index].Name;
                    }
                    else
                        argumentArray[stringArrayPos] = varName;
                }
            }

            // Appends the expanded horizontal sub-formulas after the variable slots; numOfParams
            // is passed by reference and advanced once per sub-formula.
            HorizontalExpansionForFormulaString(simulation, ref numOfParams, varMap, argumentArray, index);

            var tmpFormula = type.FormulaFormatString;
            // Placeholders in the format string refer to argumentArray slots by position.
            return StringUtilities.FormatWith(tmpFormula, argumentArray);
        }

        /// <summary>
        /// True only when the name has at least two '[' characters, a registered iterator and a
        /// dot, and the iterator's IndexOf result lies before the last dot (-1 when absent). For
        /// example, 'M[ix].V[2]' with iterator 'ix' gives 2 &lt; 5, so true.
        /// </summary>
        private bool IteratorIsNotPartOfVariable(string varName)
        {
            if (varName.Count(c => c == '[') >= 2 &&
                type.VariablesWithIterator.TryGetValue(varName, out var iterator))
            {
                var lastIndex = varName.LastIndexOf('.');
                // If ix had passed the model.variable, so it isn't part of a variable.
                if (lastIndex > -1)
                    return varName.IndexOf(iterator, StringComparison.Ordinal) < lastIndex;
            }

            return false;
        }

        /// <summary>
        /// Returns the pair that starts the key-th run of consecutive equal VarIds, so repeated ids
        /// count once. For ids 5, 5, 8, 9 and key 1, the result is the first pair with id 8. A key
        /// beyond the last run returns a default pair (0, 0).
        /// </summary>
        private static (long VarId, int VarIndex) GetVarIdsAndIndexes(IList<(long VarId, int VarIndex)> varIdsAndIndexes, int key)
        {
            var varIndexPair = new ValueTuple<long, int>();
            int refCount = 0;
            long last = -2;
            foreach (var varIndexPair1 in varIdsAndIndexes)
            {
                // Only count numeric IDs as once since their a dup.
                if (last != varIndexPair1.VarId)
                {
                    if (key == refCount)
                    {
                        varIndexPair = varIndexPair1;
                        break;
                    }

                    last = varIndexPair1.VarId;
                    refCount++;
                }
            }
            return varIndexPair;
        }

        /// <summary>
        /// Rewrites each horizontal sub-formula by replacing its {n} placeholders, then writes the
        /// result to argumentArray at parameterPos and advances it. Placeholders for horizontally
        /// expanded variables become comma-separated copies over array elements or container
        /// models; others take the text already in slot n. Returns false, leaving the array
        /// untouched, when the type has no sub-formulas.
        /// </summary>
        private bool HorizontalExpansionForFormulaString(ISimulationInternal simulation, ref int parameterPos, Dictionary<int, string> varMap, string[] argumentArray, int iteratorIndex)
        {
            if (type.HorizontalFormulaStringList != null)
            {
                foreach (var hFormula in type.HorizontalFormulaStringList)
                {
                    string tmpFormula = hFormula;
                    // A placeholder is located by brace positions, and the text between the braces
                    // is parsed as the slot number.
                    int start = tmpFormula.IndexOf('{');
                    int end = -1;
                    if (start > -1)
                    {
                        end = tmpFormula.IndexOf('}', start);
                    }

                    while (start > -1)
                    {
                        var varID = tmpFormula.Substring(start + 1, end - start - 1);
                        int varID2 = varID.ToInt();
                        // Slot numbers at or beyond the map count read text already placed in
                        // argumentArray; smaller numbers read the mapped variable name.
                        string vName = varID2 >= varMap.Count ? argumentArray[varID2] : varMap[varID2];
                        // Pseudo-parameter placeholders are left as they are, and the search
                        // resumes after their closing brace.
                        if (pseudoParameterInfo == null || !pseudoParameterInfo.ContainsKey(vName))
                        {
                            if (horizontalInfo != null && horizontalInfo.TryGetValue(vName, out var varInfo) && varInfo.model != null)
                            {
                                // A negative varIndex marks a scalar handle, which reads the
                                // model's first variable slot.
                                var scalarVariable = varInfo.varIndex < 0;
                                var subModelIndex = !scalarVariable ? varInfo.varIndex : 0;

                                ref var aVar = ref varInfo.model.Variables.A[subModelIndex];
                                const string dummyIndexName = "";
                                // Stays empty unless an expansion writes into it; an empty result
                                // falls back to replacing the placeholder with slot text below.
                                string newFormula = dummyIndexName;

                                if (!scalarVariable && (!aVar.IsScalar || varInfo.model.container.IsArray()))
                                {
                                    // Using an iterator test graph, change the variable name to use the iterator value.
                                    // The iterator variable is indexed in the iterator model instance by number, not by name.
                                    if (type.VariableIteratorExpressionCompiledCode.TryGetValue(vName, out var iteratorExpression))
                                    {
                                        // The iterator parameter is set to the start value plus
                                        // the iterator index before the compiled expression runs.
                                        // Every occurrence of the bracketed iterator name in vName
                                        // is then replaced by the computed value, e.g. 'S[k].T'
                                        // with value 3 becomes 'S[3].T'.
                                        iteratorParameter.RawUpdateInstanceValue((startIteratorValue + iteratorIndex));
                                        var iteratorValue = iteratorExpression.Item2.Invoke(iteratorParamDictionary, iteratorIndex);
                                        var iteratorNumIndexStart = vName.IndexOf('[');
                                        var iteratorNumIndexEnd = vName.IndexOf(']');
                                        var iteratorName = vName.Substring(iteratorNumIndexStart + 1, iteratorNumIndexEnd - iteratorNumIndexStart - 1);
                                        vName = vName.Replace(iteratorName, iteratorValue.ToString(CultureInfo.InvariantCulture));
                                    }

                                    if (varInfo.model.container.IsArray())
                                    {
                                        // names[1] is the second dot-separated part, used as the
                                        // variable name on each container model.
                                        string[] names = vName.Split('.');
                                        int containerSize;
                                        ModelKernel[] containerModels;
                                        // Any container other than a Submodel is cast to Port;
                                        // either way it supplies the element models and the array
                                        // size.
                                        switch (varInfo.model.container)
                                        {
                                            case Submodel submodel:
                                                containerModels = submodel.Arr.Element;
                                                containerSize = submodel.ArraySize();
                                                break;
                                            default:
                                            {
                                                var port = (Port)varInfo.model.container;
                                                containerModels = port.Arr.Element;
                                                containerSize = port.ArraySize();
                                                break;
                                            }
                                        }
                                        // Needed for array variables in an array container that does not have a Dimension
                                        // attribute such as MoleFrac. Otherwise you would replace e.g. MoleFrac with MoleFrac(:).
                                        if (aVar.IsScalar || vName.LastIndexOf(']') == vName.Length - 1
                                            || ((ILmEquation)type).SolnEquation.HorizontalVarNamesMap.TryGetValue(varID2, out var translatedArrayVarNames) && translatedArrayVarNames.Contains("[]."))
                                        {
                                            // Expands across every container model, giving one
                                            // copy of the sub-formula per model.
                                            ExpandHorizontalBySubmodel(simulation, varMap, tmpFormula, varID, ref vName, ref newFormula, ref aVar, containerModels, containerSize, names[1], iteratorIndex);
                                        }
                                        else
                                        {
                                                // Otherwise only the model at the iterator index is
                                                // used, and its array variable is expanded element
                                                // by element.
                                                vName = containerModels[iteratorIndex].Name + "." + names[1];
                                                ExpandHorizontalByVar(simulation, varMap, tmpFormula, varID, vName, ref aVar, ref newFormula, iteratorIndex);
                                        }
                                    }
                                    else
                                        ExpandHorizontalByVar(simulation, varMap, tmpFormula, varID, vName, ref aVar, ref newFormula);
                                }
                                else
                                    newFormula = TranslateArrayVariable(simulation, varMap, tmpFormula, varID, vName, varInfo, newFormula);
                                    
                                // Expanded text replaces the whole sub-formula; without it, only
                                // this placeholder is swapped for its slot text.
                                tmpFormula = newFormula.Length > 0 ? newFormula : tmpFormula.Replace("{" + varID + "}", argumentArray[varID2]);
                            }
                            else
                                tmpFormula = tmpFormula.Replace("{" + varID + "}", argumentArray[varID2]);

                            // The search restarts from the beginning because replacement shifts
                            // every later position.
                            end = 0;
                        }

                        start = tmpFormula.IndexOf('{', end);
                        if (start > -1)
                        {
                            end = tmpFormula.IndexOf('}', start);
                        }
                    }

                    // The finished sub-formula fills the next trailing slot, so later sub-formulas
                    // can refer to it by slot number.
                    argumentArray[parameterPos] = tmpFormula;
                    parameterPos++;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds one copy of the sub-formula per model, separated by commas, e.g. models A and B
        /// with end name 'T' give copies using 'A.T' and 'B.T'. An element index name is added only
        /// for an array variable whose name doesn't end in ']'. varName is left holding the last
        /// model's name, and an array size of 0 adds nothing.
        /// </summary>
        private void ExpandHorizontalBySubmodel(ISimulationInternal simulation, Dictionary<int, string> varMap, string hFormula,
            string argumentIndexString, ref string varName, ref string newFormula, ref Variable aVar, ModelKernel[] models,
            int arraySize, string endVarName, int varIndex)
        {
            var indexName = aVar.IsScalar || varName.LastIndexOf(']') == varName.Length - 1
                ? null
                : aVar.GetElementComponentName(varIndex);

            for (var i = 0; i < arraySize - 1; i++)
            {
                varName = models[i].Name + "." + endVarName;
                newFormula += ExpandHorizontalVariable(simulation, indexName, hFormula, varMap, varName,
                                  argumentIndexString, i, varIndex) + ", ";
            }

            if (arraySize > 0)
            {
                varName = models[arraySize - 1].Name + "." + endVarName;
                newFormula +=
                    ExpandHorizontalVariable(simulation, indexName, hFormula, varMap, varName, argumentIndexString, arraySize - 1, varIndex);
            }
        }

        /// <summary>
        /// Builds one comma-separated copy of the sub-formula per element, naming each element by
        /// its component name. count is ArraySize - 1 so the last copy has no trailing comma. A
        /// size of 0 gives -1 and adds nothing, and a scalar variable's last copy has no index
        /// suffix.
        /// </summary>
        private void ExpandHorizontalByVar(ISimulationInternal simulation, Dictionary<int, string> varMap, string hFormula,
            string argumentIndexString, string varName, ref Variable aVar, ref string newFormula, int submodelIndex = -1)
        {
            var count = aVar.ArraySize - 1;
            for (var i = 0; i < count; i++)
            {
                var indexName = aVar.GetElementComponentName(i);
                newFormula += ExpandHorizontalVariable(simulation, indexName, hFormula, varMap, varName,
                                  argumentIndexString, submodelIndex, i) + ", ";
            }

            if (count >= 0)
            {
                string indexName = null;

                if (!aVar.IsScalar)
                    indexName = aVar.GetElementComponentName(count);
                newFormula +=
                    ExpandHorizontalVariable(simulation, indexName, hFormula, varMap, varName, argumentIndexString, submodelIndex, count);
            }
        }

        /// <summary>
        /// For a variable in a Submodel or Port container, replaces the placeholder with varName in
        /// the sub-formula. For any other container the incoming newFormula is returned unchanged.
        /// simulation and varMap aren't read.
        /// </summary>
        private static string TranslateArrayVariable(ISimulationInternal simulation,
            Dictionary<int, string> varMap, string hFormula, string argumentIndexString, string varName,
            VariableXHandle varInfo, string newFormula)
        {
            switch (varInfo.model.container)
            {
                case Submodel _:
                case Port _:
                    newFormula = hFormula.Replace("{" + argumentIndexString + "}", varName);
                    break;
            }

            return newFormula;
        }

        /// <summary>
        /// Puts the expanded variable, with an [indexName] suffix when one is given, in place of
        /// its own placeholder. The remaining placeholders are then resolved for the same element
        /// position.
        /// </summary>
        private string ExpandHorizontalVariable(ISimulationInternal simulation, string indexName,
            string hFormula, Dictionary<int, string> varMap, string varName, string argumentIndexString, int submodelIteratorIndex, int varIndex)
        {
            var value = indexName == null ? varName : $"{varName}[{indexName}]";
            string tmpFormula = hFormula.Replace("{" + argumentIndexString + "}", value);
            return ExpandHorizontalVariableInner(simulation, ref tmpFormula, indexName, varMap, submodelIteratorIndex, varIndex);
        }

        /// <summary>
        /// Replaces each remaining {n} with a name for the same position. Pseudo-parameters become
        /// component values for indexName. A horizontally expanded variable on another model gets
        /// that model's element name, at submodelIndex when the container is an array or multiple
        /// and at element 0 otherwise, plus the element name at varIndex. A non-scalar variable on
        /// the owner gets only the element suffix.
        /// </summary>
        private string ExpandHorizontalVariableInner(ISimulationInternal simulation, ref string tmpFormula, string indexName,
            Dictionary<int, string> varMap, int submodelIndex, int varIndex)
        {
            int start = tmpFormula.IndexOf('{');
            int end = -1;
            if (start > -1)
            {
                end = tmpFormula.IndexOf('}', start);
            }

            while (start > -1)
            {
                var subString = tmpFormula.Substring(start + 1, end - start - 1);
                var subStringIndex = subString.ToInt();
                var varName = varMap[subStringIndex];
                var newVarName = TranslatePseudoVariable(varName, indexName, (Simulation)simulation);
                if (horizontalInfo.TryGetValue(varName, out var varInfo) && varInfo.model != null)
                {
                    ref var aVar = ref varInfo.model.Variables.A[varInfo.varIndex];
                    {
                        if (!ReferenceEquals(varInfo.model, owner))
                        {
                            switch (varInfo.model.container)
                            {
                                case Submodel submodel:
                                {
                                    newVarName = (submodel.IsArray()
                                        ? submodel.Arr.Element[submodelIndex].Name
                                        : submodel.Arr.Element[0].Name) + ".";
                                    break;
                                }
                                default:
                                {
                                    var port = (Port)varInfo.model.container;
                                    newVarName =
                                        (port.IsMultiple
                                            ? port.Arr.Element[submodelIndex].Name
                                            : port.Arr.Element[0].Name) + ".";
                                    break;
                                }
                            }

                            if (aVar.IsScalar)
                            {
                                newVarName += aVar.Name;
                            }
                            else
                            {
                                newVarName = newVarName + aVar.Name + "[" +
                                             aVar.GetElementComponentName(varIndex) + "]";
                            }
                        }
                        else if (!aVar.IsScalar)
                        {
                            newVarName = aVar.Name + "[" + aVar.GetElementComponentName(varIndex) + "]";
                        }
                    }
                }

                tmpFormula = tmpFormula.Replace("{" + subString + "}", newVarName);

                // Search resumes after the substituted text, so text already substituted
                // before it is not scanned again.
                start = tmpFormula.IndexOf('{', start + newVarName.Length);

                if (start > -1)
                {
                    end = tmpFormula.IndexOf('}', start);
                }
            }

            return tmpFormula;
        }

        /// <summary>
        /// Returns true when the fluid's thermo type maps to a loadable external class. An equation
        /// set type with the same dll, class and parameters is reused; otherwise one is created
        /// from the class with its config, or an empty string when there is none. A null fluid, a
        /// missing dll or class, or a load exception (which is logged) gives false. Callers also
        /// test the out value for null.
        /// </summary>
        public static bool CreateExternalFluid(IFluidType fluid, out IExternalEquationSetType externalEquationSetType)
        {
            externalEquationSetType = null;
            if (!ExternalThermoInterface(fluid, out var dllInterface)) return false;
            IExternalClass fluidClass;
            try
            {
                fluidClass = ExternalDllLifetimeManager.GetExternalClass(dllInterface);
            }
            catch (ZaldeLinDllLoadException e)
            {
                LogUtilities.WriteLine(e);
                return false;
            }

            var parametersArray = dllInterface.ExternalParameters();
            var eqnSetKey = new ExternalEqnSetTypeKey(dllInterface.DllName, dllInterface.ClassName, parametersArray);
            if (!ExternalDllLifetimeManager.ExternalEquationSetTypes.TryGetValue(eqnSetKey,
                out externalEquationSetType))
            {
                var config = dllInterface.Config ?? string.Empty;
                fluidClass.CreateEquationSetType(config, parametersArray, out externalEquationSetType);
            }
            return true;
        }

        private static bool ExternalThermoInterface(IFluidType fluid, out ExternalDllInterface thermoDllInterface)
        {
            thermoDllInterface = null;
            if (fluid == null) return false;
            // The thermo type's panel data supplies the dll, class and parameter strings.
            var dllData = ThermoTypeManager.PanelManager(fluid.ThermoType);
            if (string.IsNullOrEmpty(dllData.Dll) || string.IsNullOrEmpty(dllData.Class))
            {
                // Null names are logged as the text 'null' so the message stays readable.
                var dll = dllData.Dll == null ? "null" : dllData.Dll;
                var exClass = dllData.Class == null ? "null" : dllData.Class;
                LogUtilities.WriteLine("Invalid dll or class. Found Dll is " + dll + " Class is " + exClass +
                                       " for thermo type " + fluid.ThermoType);
                return false;
            }

            string paramString = dllData.Parameters;
            // ConfigSimObject carries the fluid into the interface, and Parameters is set only
            // when the panel gives a non-empty string.
            thermoDllInterface = new ExternalDllInterface(null, "Thermo", dllData.Dll, dllData.Class)
            {
                ConfigSimObject = fluid
            };
            if (!string.IsNullOrEmpty(paramString)) thermoDllInterface.Parameters = paramString;
            return true;
        }
    }
}
