using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using System.Globalization;
using Ixvoto.WWTG.Objects;

namespace NewCode
{
    public partial class Equation : SimCentral.Server.SimulationBuilding.Interfaces.IEquation, ISimObject, ISolnEquation, SimCentral.Server.SimulationBuilding.Interfaces.IErrorState, SimCentral.Server.SimulationBuilding.Interfaces.IErrorReport
    {
        ///<summary>
        ///Generate SolnEquationElement.
        ///</summary>
        private void GenerateSolnEquationElementBasedOnUpdatedVariableMap(
            ISimulationInternal simulation, ExpansionType[] expansionTypes, Dictionary<int, string> varMap,
            Dictionary<string, IVariableInfo> variableData, int j,
            Dictionary<string, List<string>> containerElementsIndexNames,
            Dictionary<int, string> variableMap, List<(int, int)> localVarIndexes,
            Dictionary<int, string> baseVarMap, Expression expression)
        {
            // The element counts as an array only when the first local variable has as many
            // indices as there are local variable indexes.
            bool isArray = false;
            if (localVarIndexes.Count > 0)
            {
                var firstVariable = localVarIndexes[0].Item1;
                var variableIndices = variableData[baseVarMap[firstVariable]].VariableIndices;
                if (variableIndices != null && variableIndices.Count == localVarIndexes.Count)
                {
                    isArray = true;
                }
            }
            var solnEquation = AddSolnEquationElement(simulation, expansionTypes, j, localVarIndexes, isArray, null, default);

            // generate formula if variable order has been changed after CheckAndRearrangeArrayVariablesForHorizontalExpansion
            if (variableMap.Count != varMap.Count || (((ILmEquation)this.type).SolnEquation.HorizontalVarNamesMap != null && ((ILmEquation)this.type).SolnEquation.HorizontalVarNamesMap.Count > 0) || HorizontalInfo != null)
            {
                var solnEquationVarIds = new List<(long, int)>();
                Dictionary<int, string> partialParameterSubst = new Dictionary<int, string>();
                // When iterator variables exist the map is copied, so the visit runs over a
                // snapshot that later edits of variableMap cannot disturb.
                var variablesToVisit = this.type.VariablesWithIterator.Count > 0 ? new Dictionary<int, string>(variableMap) : variableMap;

                foreach (var pair in variablesToVisit)
                {
                    string varName = pair.Value;
                    if (this.type.HasVariablesBasedOnParameters)
                    {
                        varName = UpdateVariableName(varName);
                    }

                    int iteratorParameterPosition, indexMapPosition;
                    string subModelName;
                    List<int> hashCodes;
                    List<VariableXHandle> varIdInformation;
                    List<KeyValuePair<string, string>> iteratorMap;
                    int iteratorIndex;                 

                    if (varName.EndsWith(']'))
                    {
                        //SomeModel or SomeVariable Name contains '.'
                        iteratorParameterPosition = varName.IndexOf('.') > 0 ? varName.LastIndexOf('[') : varName.IndexOf('[');

                        //SomeFluid.Pressure[IG]
                        indexMapPosition = varName.IndexOf('.');

                        //for SomeFluid.EnergyWeightMix[SomeFluid.MolePercentsMix[iterator]]
                        if(indexMapPosition > 0 && iteratorParameterPosition < indexMapPosition)
                        {
                            // For a nested index such as
                            // "SomeFluid.EnergyWeightMix[SomeFluid.MolePercentsMix[iterator]]" the
                            // first '[' comes before the first '.', so the split moves to the last
                            // '[' and only the innermost index is read.
                            iteratorParameterPosition = varName.LastIndexOf('[');
                        }

                        subModelName = varName.Substring(0, iteratorParameterPosition);// stream.P
                        // The bracket contents after the split point become the element name, e.g.
                        // "SomeFluid.Pressure[IG]" gives "SomeFluid.Pressure" and "IG"; the
                        // trailing ']' is dropped by the length minus two.
                        string indexName = varName.Substring(iteratorParameterPosition + 1, varName.Length - iteratorParameterPosition - 2);// 0 or IG or IG2
                        
                        if ((this.type.VariablesWithIterator.Count > 0))
                        {
                            iteratorMap =  this.type.VariablesWithIterator.Where(v=>v.Value == indexName).ToList();
                            if(iteratorMap.Count > 0)
                            { 
                                var compiledExpression = this.type.VariableIteratorExpressionCompiledCode[iteratorMap.First().Key];
                                // The iterator parameter is set to the current element before the
                                // compiled iterator expression runs, so the computed index belongs
                                // to element j.
                                iteratorParameter.RawUpdateInstanceValue(j);
                                iteratorIndex = compiledExpression.Item2(iteratorParamDictionary, j);                       
                                // The computed index is written with the invariant culture so the
                                // element name lookup below never sees a culture-specific number
                                // format.
                                indexName = iteratorIndex.ToString(CultureInfo.InvariantCulture);                           
                            }                            
                        }                                                
                        hashCodes = SimObjectNameParser.NameSplitterIndex(subModelName);
                        varIdInformation = owner.FindVariables(subModelName, hashCodes, null, null);                        
                        if (varIdInformation.Count > 0)
                        {
                            VariableXHandle varData = varIdInformation.First();
                            ref var variable = ref varData.model.Variables.A[varData.varIndex];
                            solnEquationVarIds.Add((variable.ObjectId, VariableSvc.GetElementIndexBasedOnDisplayName(ref variable, indexName)));
                        }
                        else
                        {
                          //Add missing variables
                          AddMissingVariableAndPropagate(subModelName);
                          // The whole element is abandoned here; no formula, variable list or
                          // residual is set once a referenced variable cannot be found.
                          return;
                        }    
                    }
                    else
                    {
                       //SomeVariable.SomeChildVariable.ThirdChildVar
                       List<int> objectIdHashCodes = SimObjectNameParser.NameSplitterIndex(varName);
                       List<VariableXHandle> varData = owner.FindVariables(varName, objectIdHashCodes, null, null);
                        if (varData.Count > 0)
                        {
                            // A single match serves every element; with several matches the j-th
                            // match is taken, so the match count must cover every element index j.
                            var varIdAndIndexInfo = varData[varData.Count == 1 ? 0 : j];
                            ref var variable = ref varIdAndIndexInfo.model.Variables.A[varIdAndIndexInfo.varIndex];
                            solnEquationVarIds.Add((variable.ObjectId, 0));
                        }
                        // ST-71587: Solver needs to find the variable corresponding to Sys.t
                        else if (varName[0] == '\u03A3')
                        {                        
                            solnEquationVarIds.Add((FindVariableIdForSysVarName(owner, varName), 0));
                        }
                        //ST-72030: Solver needs to find parameters within the Equations[something, index] expression
                        else
                        {
                            var matchParams = owner.FindParameters(varName, objectIdHashCodes, null, null);
                            if (matchParams.Count > 0)
                            {
                                var paramHashCode = matchParams[matchParams.Count == 1 ? 0 : j];
                                solnEquationVarIds.Add((paramHashCode.Param.ObjectId, 0));
                                // The parameter array name in the formula is rewritten to its j-th
                                // element, e.g. "P" becomes "P[name of element j]".
                                partialParameterSubst[pair.Key] = variableMap[pair.Key] + "[" + paramHashCode.Param.GetElementComponentName(j) + "]";
                            }
                        }
                    }
                }
                solnEquation.VarIdsAndIndexes = solnEquationVarIds;
                // Replace specific parameter array name with a specific element name
                foreach (var replaceElement in partialParameterSubst)
                {
                    // Substitutions are applied only after the loop, because variablesToVisit may
                    // be variableMap itself and cannot be changed while it is being enumerated.
                    variableMap[replaceElement.Key] = replaceElement.Value;
                }
                solnEquation.Formula = EquationToStringVisitor.CreateFormula("", expression, variableData, variableMap,containerElementsIndexNames, null);
            }

            // The residual is always built from the expanded expression, whether or not a new
            // formula was generated above.
            var convertedLambda = Expression.Lambda<Func<double[], bool>>(expression, ((ILmEquation)this.type).SolnEquation.EqnExpression.Parameters);
            ConvertEquationToResidualExpression(convertedLambda, solnEquation, expansionTypes);
        }

        /// <summary>
        ///  Creates the expression for the equation.
        /// </summary>
        /// <param name="simulation">Represents the simulation.</param>
        /// <param name="variableData">Represents variable information.</param>
        /// <param name="j">Represents the number of the index.</param>
        /// <param name="containerElementsIndexNames">Represents the container element index name (argument parameter).</param>
        /// <param name="variableMap">Represents the variable mapping.</param>
        /// <param name="localVarIndexes">Represents the local variable indexes.</param>
        /// <param name="baseVarMap">Represents basevariable mapping.</param>
        /// <param name="iteratorVarNames">Represents the variables within the iterator.</param>
        /// <returns>Returns the expression.</returns>
        protected virtual Expression CreateExpression(
            ISimulationInternal simulation, Dictionary<string, IVariableInfo> variableData, int j,
            Dictionary<string, List<string>> containerElementsIndexNames, Dictionary<int, string> variableMap,
            List<(int, int)> localVarIndexes, Dictionary<int, string> baseVarMap,
            Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            var (createdExpression, isPartOfSolution) = IndexBasedVariableNamesVisitor.CreateExpression3(((ILmEquation)this.type).SolnEquation.EqnExpression.Body, variableData, this.GetIndexName(j), variableMap, baseVarMap, ((ILmEquation)this.type).SolnEquation.HorizontalVarNamesMap, containerElementsIndexNames, iteratorVarNames, localVarIndexes, null);
            // The solution flag is kept on the instance so that later steps, such as the pseudo
            // parameter handling, can decide whether to report missing variables.
            this.isEquationPartOfSolution = isPartOfSolution;
            return createdExpression;
        }

        /// <summary>
        /// Determines whether the submodel in variable name input parameter is a single model (as opposed to an array of models).
        /// </summary>
        /// <param name="submodel">The containing submodel from the current level.</param>
        /// <param name="submodelNameFromVarName">The submodel name portion of the variable name</param>
        private bool SubmodelNameIsSingleModel(IModelBase submodel, string submodelNameFromVarName)
        {
            // An array submodel still counts as a single model when its name ends with an index
            // such as "SomeModel[0]"; an empty "[]" means the whole array.
            return !(submodel.IsArray()) || (submodelNameFromVarName[submodelNameFromVarName.Length - 1] == ']') && (submodelNameFromVarName[submodelNameFromVarName.Length - 2]!= '[');
        }

        /// <summary>
        /// Generates the variable data for the variable.
        /// </summary>
        /// <param name="targetVariable">Represents the variable.</param>
        /// <param name="expansionType">Represents the expansion type.</param>
        /// <param name="anyVerticalVariableNotExpanded">Represents whether vertical variable is not expanded.</param>
        /// <param name="parentModelKernel">Represents the parent model kernel.</param>
        /// <param name="varName">Represents the variable name.</param>
        /// <param name="variableData">Represents the variable information.</param>
        /// <param name="containerElementsIndexNames">Represents the container element index names.</param>
        /// <param name="isVerticalExpansion">Is this equation a vertical expansion?</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Reviewed")]
        private void GenVarDataForVariableThatHasObjectIdMap(
            ref Variable targetVariable, ExpansionType expansionType, out bool anyVerticalVariableNotExpanded, ModelKernel parentModelKernel, 
            string varName, Dictionary<string, IVariableInfo> variableData, Dictionary<string, List<string>> containerElementsIndexNames, ref bool isVerticalExpansion)
        {
            anyVerticalVariableNotExpanded = false;
            int arraySize = targetVariable.ArraySize;

            // if variable is array and expansionType is vertical, we need to check if array is expanded or not. 
            // If not expanded, then return nothing.
            if (expansionType == ExpansionType.Vertical
                && !targetVariable.IsScalar && arraySize <= 0)
            {
                anyVerticalVariableNotExpanded = true;
                return;
            }

            if (!targetVariable.IsScalar)
            {
                var firstDotIdx = varName.IndexOf('.');

                if (firstDotIdx > 0)
                {
                    // submodel array
                    IModelBase containerModel = parentModelKernel.container;
                    string submodelNameFromVarName = GetSubModelNameFromVarName(varName, firstDotIdx);

                    //If submodel name is typed with array index name , for ex: SomeModel[0].Temperature
                    if (SubmodelNameIsSingleModel(containerModel, submodelNameFromVarName))
                    {
                        GenVarDataForVariableArray(in targetVariable, varName, variableData, arraySize);
                       
                        // When the array size differs from the container size already in force,
                        // the container size is worked out again and the method returns before
                        // touching containerElementsIndexNames.
                        if (expansionType == ExpansionType.Vertical && this.containerSize != arraySize)
                        {
                            CalculateContainerSizeForArrayVariable(ref targetVariable);
                            return;
                        }
                    }
                    else
                    {
                        var varInfo = GenVarDataForSubmodelOrPortArray(varName, firstDotIdx, containerModel, targetVariable.IsScalar);
                        string portOrSubmodelNameWithArrayIndex = varInfo.PortOrSubModelName + "[]";
                        // An array submodel or port named in the horizontal variable map, e.g.
                        // "Stream[]...", is expanded vertically over the variable's own array
                        // instead, and the container size follows that array.
                        if (!isVerticalExpansion && verticalInfo == null && ((ILmEquation)this.type).SolnEquation.HorizontalVarNamesMap.Any(vName => vName.Value.StartsWith(portOrSubmodelNameWithArrayIndex, StringComparison.OrdinalIgnoreCase)))
                        {
                            GenVarDataForVariableArray(in targetVariable, varName, variableData, arraySize);
                            this.containerSize = (short)arraySize;
                            isVerticalExpansion = true;
                        }
                        else 
                        {
                            variableData.Add(varName, varInfo);
                        }

                        // The container's element names are stored under the bare submodel or port
                        // name, overwriting any earlier entry for that name.
                        containerElementsIndexNames[varInfo.PortOrSubModelName] = varInfo.VariableIndices;
                    }
                }
                else if (varName[varName.Length - 1] != ']' || varName[varName.Length - 2] == '[')
                {
                    GenVarDataForVariableArray(in targetVariable, varName, variableData, arraySize);
                }
            }
            else
            {
                // port and submodel of parent array model too

                ////parentmodel.submodel.submodelvar, don't handle parentmodel.varname because it is class var
                int firstDotIdx = varName.IndexOf('.');

                if (firstDotIdx > 0)
                {
                    IModelBase containerModel = parentModelKernel.container;
                    string submodelNameFromVarName = GetSubModelNameFromVarName(varName, firstDotIdx);
                    if (!SubmodelNameIsSingleModel(containerModel, submodelNameFromVarName))
                    {
                        var varInfo = GenVarDataForSubmodelOrPortArray(varName, firstDotIdx, containerModel, targetVariable.IsScalar);
                        variableData.Add(varName, varInfo);
                        containerElementsIndexNames[varInfo.PortOrSubModelName] = GenVarDataVariableIndices(containerModel);
                    }
                }
            }
        }

        /// <summary>
        /// Return the submodel(or port) name from given variable name.
        /// </summary>
        /// <param name="varName"> name of the variable.</param>
        /// <param name="nameIndex">the string index in which the '.' is found.</param>
        /// <returns>submodels name</returns>
        private static string GetSubModelNameFromVarName(string varName, int nameIndex)
        {
            string submodelNameFromVarName=string.Empty;
            // With brackets, the name is cut between the last two split positions from the name
            // parser; with a single split position it runs to the end of the string.
            if (varName.Contains('['))
            {
                    List<int> hashCodes = SimObjectNameParser.NameSplitterIndex(varName);
                    int end = hashCodes.LastOrDefault();
                    int start = end;
                    if (hashCodes.Count == 1)
                    {
                        end = varName.Length;
                    }
                    else
                    {
                        start = hashCodes[hashCodes.Count - 2];
                    }

                   // The character at the start position is skipped and the one at the end
                   // position excluded, which leaves just the text between them.
                   submodelNameFromVarName = varName.Substring(start + 1, end - 1 - start);             
             }
            else
            {
                 // Without brackets the submodel name is everything before the first '.', e.g.
                 // "Stream.Temperature" gives "Stream".
                 submodelNameFromVarName = varName.Substring(0, nameIndex);
            }
            return submodelNameFromVarName;
        }

        /// <summary>
        /// Generates the variable data for the variable.
        /// </summary>
        /// <param name="targetVariable">The target variable.</param>
        /// <param name="varName">Name of the variable.</param>
        /// <param name="variableData">The variable data.</param>
        /// <param name="arraySize">Size of the array.</param>
        private static void GenVarDataForVariableArray(in Variable targetVariable, string varName, Dictionary<string, IVariableInfo> variableData, int arraySize)
        {
            var varInfo = new VariableInfo
            {
                VariableIndices = new List<string>(4),
                VarType = targetVariable.Arr.IndexType == ArrayIndexType.Port ? VariableVectorType.PortContainer : VariableVectorType.ArrayContainer
            };

            // A name already present keeps its first entry; the new VariableInfo is simply
            // discarded.
            if (!variableData.ContainsKey(varName))
            {
                variableData.Add(varName, varInfo);
                for (int i = 0; i < arraySize; i++)
                {
                    varInfo.VariableIndices.Add(targetVariable.GetElementComponentName(i, false));
                }
            }
        }

        /// <summary>
        /// Generates the variable data for submodel or port array.
        /// </summary>
        /// <param name="varName">Name of the variable.</param>
        /// <param name="nameIndex">Index of the name.</param>
        /// <param name="submodel">Represents the submodel.</param>
        /// <param name="isVarScalar">Is variable scalar?</param>
        /// <returns>Returns the variable information.</returns>
        private static VariableInfo GenVarDataForSubmodelOrPortArray(string varName, int nameIndex, IModelBase submodel, bool isVarScalar)
        {
            var varInfo = new VariableInfo
            {
                VarType = VariableVectorType.SubmodelContainer,
                PortOrSubModelName = nameIndex == -1 ? varName : varName.Substring(0, nameIndex)
            };

            // Scalar variables leave VariableIndices null; callers that read the index list must
            // allow for that.
            if (!isVarScalar)
            {
                varInfo.VariableIndices = GenVarDataVariableIndices(submodel);
            }

            return varInfo;
        }

        /// <summary>
        /// Generates the variable indices for variable.
        /// </summary>
        /// <param name="submodel">Represents the submodel.</param>
        /// <returns>Returns the variable indices.</returns>
        private static List<string> GenVarDataVariableIndices(IModelBase submodel)
        {
            var variableIndices = new List<string>();
            if (submodel is Submodel model)
            {
                var size = model.ArraySize();
                for (int i = 0; i < size; i++)
                {
                    variableIndices.Add(SubmodelSvc.GetElementComponentName(model, i));
                }
            }
            else if (submodel is Port port)
            {
                var size = port.ArraySize();
                for (int i = 0; i < size; i++)
                {
                    variableIndices.Add(port.GetElementComponentName(i));
                }
            }
            // Any container that is neither a Submodel nor a Port gives an empty list, not null.
            return variableIndices;
        }

        /// <summary>
        /// Generates the variable data for the variable.
        /// </summary>
        /// <param name="targetVariable">Represents the variable.</param>
        /// <param name="expansionType">Represents the expansion type.</param>
        /// <param name="anyVerticalVariableNotExpanded">Represents whether vertical variable is not expanded.</param>
        /// <param name="parentModelKernel">Represents the parent model kernel.</param>
        /// <param name="varName">Represents the variable name.</param>
        /// <param name="variableData">Represents the variable information.</param>
        /// <param name="containerElementsIndexNames">Represents the container element index names.</param>
        private void GenVarDataForVariableThatHasParentObjectIdMap(ref Variable targetVariable, ExpansionType expansionType, out bool anyVerticalVariableNotExpanded, ModelKernel parentModelKernel, string varName, Dictionary<string, IVariableInfo> variableData, Dictionary<string, List<string>> containerElementsIndexNames)
        {
            anyVerticalVariableNotExpanded = false;
            int arraySize = targetVariable.ArraySize;

            // if variable is array and expansionType is vertical, we need to check if array is expanded or not. 
            // If not expanded, then return nothing.
            if (expansionType == ExpansionType.Vertical && arraySize <= 0)
            {
                anyVerticalVariableNotExpanded = true;
                return;
            }

            if (!targetVariable.IsScalar)
            {
                GenVarDataForVariableArray(in targetVariable, varName, variableData, arraySize);
            }
            else
            {
                var varInfo = new VariableInfo
                {
                    VarType = VariableVectorType.SubmodelContainer
                };

                variableData.Add(varName, varInfo);
            }

            int firstDotIdx = varName.IndexOf('.');

            if (firstDotIdx >= 0)
            {
                var parentModel = parentModelKernel.container;

                // submodel array
                if (!(parentModel.IsArray()))
                {
                    return;
                }

                // The dot test above already excludes -1, so the key is always the text before the
                // first '.'.
                containerElementsIndexNames[firstDotIdx == -1 ? varName : varName.Substring(0, firstDotIdx)] = GenVarDataVariableIndices(parentModel);
            }
        }

        /// <summary>
        /// Generates the variable data based on expansion types.
        /// </summary>
        /// <param name="simulation">Represents the simulation.</param>
        /// <param name="expansionTypes">Represents the expansion type.</param>
        /// <param name="varMap">Represents the variable mapping.</param>
        /// <param name="variableData">Represents the variable information.</param>
        /// <param name="containerElementsIndexNames">Represents the container element index names.</param>
        /// <param name="hasVerticalExpansion">Represents whether the container has vertical expansion.</param>
        /// <returns>Returns true if had pseudo param and fluidtype info is available; otherwise false.</returns>
        private bool GenerateVariableData(
            ISimulationInternal simulation, ExpansionType[] expansionTypes, Dictionary<int, string> varMap,
            Dictionary<string, IVariableInfo> variableData,
            Dictionary<string, List<string>> containerElementsIndexNames,
            bool hasVerticalExpansion)
        {
            bool anyVerticalVariableNotExpanded = false;
            bool hadPseudoParam = false;
            bool arrayVariableWithNoElementsDetected = false;

            for (int i = 0; i < expansionTypes.Length; i++)
            {
                string varName = varMap[i];
                FluidTypeParameter fluidTypeParameter = null;
                // A name found in pseudoParameterInfo may still map to a null parameter; the
                // pseudo parameter step then looks it up by name.
                var isPseudoParameter = this.pseudoParameterInfo != null && this.pseudoParameterInfo.TryGetValue(varName, out fluidTypeParameter);

                var isHorizontalExpansion = expansionTypes[i] == ExpansionType.Horizontal;
                var isVerticalExpansion = expansionTypes[i] == ExpansionType.Vertical; // Then it mean this is a vertical variable

                // Vertical variables take this branch even when they are pseudo parameters;
                // horizontal pseudo parameters go to the fluid property step instead.
                if ((!isPseudoParameter && isHorizontalExpansion) || isVerticalExpansion)
                {
                    (ISimObject, int) primaryVariable;
                    var hasObjectIdMap = simulation.PrimaryKeyVariableDictionary.TryGetValue(variableObjectIdMap[i], out primaryVariable);

                    if (hasObjectIdMap)
                    {
                        // Each variable overwrites the not-expanded flag, so only the last array
                        // variable's result survives the loop; the no-elements flag is only ever
                        // set to true.
                        anyVerticalVariableNotExpanded = GenerateVariableDataBasedOnVariableArray(expansionTypes, variableData, containerElementsIndexNames, i, varName, ref isVerticalExpansion, primaryVariable, ref arrayVariableWithNoElementsDetected);
                    }
                    else
                    {
                        anyVerticalVariableNotExpanded = GenerateVariableDataBasedOnSubmodelArray(simulation, expansionTypes, variableData, containerElementsIndexNames, hasVerticalExpansion, anyVerticalVariableNotExpanded, i, varName);
                    }
                }
                else if (isPseudoParameter)
                {
                    hadPseudoParam = GenerateVariableDataForPseudoParameter(simulation, variableData, varName, fluidTypeParameter);
                }
            }

            // Any unexpanded vertical variable or empty array makes the container size zero, which
            // stops expansion of the whole equation.
            if (anyVerticalVariableNotExpanded || arrayVariableWithNoElementsDetected)
            {
                this.containerSize = 0;
            }
            else if (type.IsDifferentSets || type.IsSubsetSpecified)
            {
                // The common index sets are intersected only when the expansion succeeded and the
                // equation uses different sets or a specified subset.
                DoIntersectionOfCommonIndexes(variableData, hasVerticalExpansion);
            }

            return hadPseudoParam;
        }

        /// <summary>
        /// Generates the variable data based on submodel array.
        /// </summary>
        /// <param name="simulation">Represents the simulation.</param>
        /// <param name="expansionTypes">Represents the expansion types.</param>
        /// <param name="variableData">Represents the variable information.</param>
        /// <param name="containerElementsIndexNames">Represents the container element index names.</param>
        /// <param name="hasVerticalExpansion">Represents whether the container has vertical expansion.</param>
        /// <param name="anyVerticalVariableNotExpanded">Represents whether vertical variable is not expanded.</param>
        /// <param name="i">Represents the index of the expansion type.</param>
        /// <param name="varName">Represents the variable name.</param>
        /// <returns>Returns whether the vertical variable is not expanded.</returns>
        private bool GenerateVariableDataBasedOnSubmodelArray(
            ISimulationInternal simulation, ExpansionType[] expansionTypes, Dictionary<string, IVariableInfo> variableData,
            Dictionary<string, List<string>> containerElementsIndexNames, bool hasVerticalExpansion, bool anyVerticalVariableNotExpanded, int i, string varName)
        {
            ISimObject simObject;

            ((ISimObject)simulation).PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(variableObjectIdMap[i], out simObject);
            if (simObject == null)
            {
                var dotIndex = varName.IndexOf('.');
                if (dotIndex > 0)
                {
                    string submodelOrPortName = varName.Substring(0, dotIndex);
                    simObject = owner.Models.FirstOrDefault(m => m.Name.Equals(submodelOrPortName, StringComparison.OrdinalIgnoreCase));
                    if (simObject == null)
                    {
                        simObject = owner.Ports.FirstOrDefault(p => p.Name.Equals(submodelOrPortName, StringComparison.OrdinalIgnoreCase));
                    }
                }
            }

            if (simObject != null)
            {
                var firstDotIdx = varName.IndexOf('.');
                string portOrSubmodelName = firstDotIdx == -1 ? varName : varName.Substring(0, firstDotIdx);

                string horizontalVar = null;

                if ((((ILmEquation)this.type).SolnEquation.HorizontalVarNamesMap != null && ((ILmEquation)this.type).SolnEquation.HorizontalVarNamesMap.TryGetValue(i, out horizontalVar))
                    || portOrSubmodelName.Contains('['))
                {
                    // Probably the case of Children[0].Stream.Temperature vs Stream.Temperature
                    if (horizontalVar == null)
                    {
                        horizontalVar = varName;
                    }

                    // removing the base variable name, Children[0] or $aModelKernel gets removed
                    var searchIndex = horizontalVar.LastIndexOf('.');
                    ModelKernel subModelKernel = null;
                    var submodel = simObject as Submodel;
                    if (submodel != null)
                    {
                        // The first array element's kernel serves as the template whose variables
                        // are searched by name; an empty array leaves it null.
                        subModelKernel = submodel.Arr.Element?[0];
                    }
                    else
                    {
                        var containerPort = simObject as Port;
                        if (containerPort != null)
                        {
                            subModelKernel = containerPort.Arr.Element?[0];
                        }
                    }

                    if (subModelKernel != null)
                    {
                        var remainingVarName = horizontalVar.Substring(searchIndex + 1);
                        var indexVarNameStartIndex = remainingVarName.LastIndexOf('[');
                        string lastHorizontalVar = remainingVarName;
                        // A trailing index is dropped from the last name part, e.g.
                        // "Temperature[IG]" gives "Temperature", so it can match a variable name.
                        if (indexVarNameStartIndex > 0)
                        {
                            lastHorizontalVar = remainingVarName.Substring(0, indexVarNameStartIndex);
                        }

                        for (var j = 0; j < subModelKernel.VariableCount; j++)
                        {
                            ref var variable = ref subModelKernel.Variables.A[j];
                            if (variable.Name.Equals(lastHorizontalVar, StringComparison.OrdinalIgnoreCase))
                            {
                                // VarName here includes the base name
                                GenVarDataForVariableThatHasParentObjectIdMap(
                                    ref variable, expansionTypes[i], out anyVerticalVariableNotExpanded, subModelKernel, varName, variableData, containerElementsIndexNames);

                                if (variableData.TryGetValue(varName, out var variableInfo) && variableInfo.VarType != VariableVectorType.Scalar)
                                {
                                    if (!hasVerticalExpansion)
                                    {
                                        // if variable is scalar then VariableIndices is null
                                        if (variableInfo.VariableIndices == null)
                                        {
                                            this.containerSize = 0;
                                        }
                                        else
                                        {
                                            // Without vertical expansion the container size
                                            // follows this variable's index count; a scalar gives
                                            // zero.
                                            this.containerSize = (short)variableInfo.VariableIndices.Count;
                                        }
                                    }

                                    if (this.verticalInfo != null)
                                    {
                                        // Only the first qualifying variable is recorded in
                                        // verticalInfo; later matches leave it unchanged.
                                        break;
                                    }

                                    this.verticalInfo = new Dictionary<string, VariableXHandle>
                                    {
                                        { varName, new VariableXHandle { model = subModelKernel, varIndex = (short)j } }
                                    };
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // problem with horizontal (port or sub model) array
                        if (!(hasVerticalExpansion))
                        {
                            // A horizontal array with no element kernel cannot expand, so the
                            // container size is cleared unless a vertical expansion decides it.
                            this.containerSize = 0;
                        }
                    }
                }
                else
                {
                    // Scalar variable
                    var variableDataInfo = new VariableInfo
                    {
                        VariableIndices = new List<string>(),
                        VarType = VariableVectorType.SubmodelContainer,
                        PortOrSubModelName = portOrSubmodelName
                    };
                    var simObjectModel = simObject as Submodel;
                    var port = simObject as Port;

                    if (simObjectModel != null)
                    {
                        var varSize = simObjectModel.ArraySize();
                        for (int j = 0; j < varSize; j++)
                        {
                            variableDataInfo.VariableIndices.Add(SubmodelSvc.GetElementComponentName(simObjectModel, j));
                        }
                    }
                    else if (port != null)
                    {
                        var varSize = port.ArraySize();
                        for (int j = 0; j < varSize; j++)
                        {
                            variableDataInfo.VariableIndices.Add(port.GetElementComponentName(j));
                        }
                    }

                    // Add throws if the name is already present, so each variable name is expected
                    // only once per pass.
                    variableData.Add(varName, variableDataInfo);
                    containerElementsIndexNames[variableDataInfo.PortOrSubModelName] = variableDataInfo.VariableIndices;
                }
            }

            return anyVerticalVariableNotExpanded;
        }

        /// <summary>
        /// Generates the variable data based on variable array.
        /// </summary>
        /// <param name="expansionTypes">Represents the expansion types.</param>
        /// <param name="variableData">Represents the variable information.</param>
        /// <param name="containerElementsIndexNames">Represents the container element index names.</param>
        /// <param name="i">Represents the index of the expansion type.</param>
        /// <param name="varName">Represents the variable name.</param>
        /// <param name="isVerticalExpansion">Represents whether vertical.</param>
        /// <param name="primaryVariable">Represents the primary variable.</param>
        /// <param name="arrayVariableWithNoElementsDetected"></param>
        /// <returns>Returns whether the vertical variable is not expanded.</returns>
        private bool GenerateVariableDataBasedOnVariableArray(
            ExpansionType[] expansionTypes, Dictionary<string, IVariableInfo> variableData,
            Dictionary<string, List<string>> containerElementsIndexNames,
            int i, string varName, ref bool isVerticalExpansion, (ISimObject, int ) primaryVariable, ref bool arrayVariableWithNoElementsDetected)
        {
            bool anyVerticalVariableNotExpanded = false;
            ref var targetVariable = ref ((ModelKernel)primaryVariable.Item1).Variables.A[primaryVariable.Item2];
            int targetVarArraySize = targetVariable.ArraySize;

            // A rejected variable skips data generation entirely and is reported as not expanded.
            if (IsInvalidVerticalExpansionOfArrayVariables(variableData, ref targetVariable, targetVarArraySize, expansionTypes, i, ref arrayVariableWithNoElementsDetected))
            {
                anyVerticalVariableNotExpanded = true;
            }
            else
            {
                GenVarDataForVariableThatHasObjectIdMap(ref targetVariable, expansionTypes[i], out anyVerticalVariableNotExpanded, (ModelKernel)primaryVariable.Item1, varName, variableData, containerElementsIndexNames, ref isVerticalExpansion);

                if (this.verticalInfo == null && isVerticalExpansion)
                {
                    this.verticalInfo = new Dictionary<string, VariableXHandle>
                    {
                        { varName, new VariableXHandle { model = (ModelKernel)primaryVariable.Item1, varIndex = (short)primaryVariable.Item2 } }
                    };

                    // The first vertical variable fixes both verticalInfo and the container size;
                    // later vertical variables are compared against it.
                    this.containerSize = (short)targetVariable.ArraySize;
                }
            }

            // A variable that is not expanded forces the container size back to zero, even if an
            // earlier variable set it.
            if (anyVerticalVariableNotExpanded && this.containerSize > 0)
            {
                this.containerSize = 0;
            }

            return anyVerticalVariableNotExpanded;
        }

        /// <summary>
        /// Checks whether variable arrays are invalid.
        /// </summary>
        /// <param name="variableData">Represents the variable information.</param>
        /// <param name="targetVariable">Represents the target variable.</param>
        /// <param name="targetVarArraySize">Represents the target variable array size.</param>
        /// <param name="expansionTypes">Represents the expansion types.</param>
        /// <param name="currentVarIndexBeingProcessed">Represents the current variable index being processed.</param>
        /// <param name="arrayVariableWithNoElementsDetected"></param>
        /// <returns>Returns whether the vertical expansion is valid.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Reviewed")]
        private bool IsInvalidVerticalExpansionOfArrayVariables(Dictionary<string, IVariableInfo> variableData, ref Variable targetVariable, int targetVarArraySize, ExpansionType[] expansionTypes, int currentVarIndexBeingProcessed, ref bool arrayVariableWithNoElementsDetected)
        {
            bool anyVerticalVariableNotExpanded = false;
            if (expansionTypes[currentVarIndexBeingProcessed] == ExpansionType.Vertical &&
                !targetVariable.IsScalar)
            {
                if (targetVariable.IsArrayVariableWithNoElements)
                {
                    arrayVariableWithNoElementsDetected = true;
                    // we REALLY don't want to generate any output, so we don't do this condition flagging.
                }
                else if (variableData.Count > 0 && containerSize != targetVarArraySize)
                {
                    for (var i = 0; i < currentVarIndexBeingProcessed; i++)
                    {
                        if (expansionTypes[i] == ExpansionType.Vertical)
                        {
                            var varName = ((ILmEquation)this.type).SolnEquation.VariableMaps[i];
                            IVariableInfo varInfo;
                            // Any earlier vertical variable whose index count differs from this
                            // array, e.g. 3 against 5, makes the vertical expansion invalid.
                            if (variableData.TryGetValue(varName, out varInfo) && varInfo.VariableIndices.Count != targetVarArraySize)
                            {
                                anyVerticalVariableNotExpanded = true;
                                break;
                            }
                        }
                    }
                }
            }

            return anyVerticalVariableNotExpanded;
        }

        /// <summary>
        /// Generates the variable data for pseudo parameter.
        /// </summary>
        /// <param name="simulation">Represents the simulation.</param>
        /// <param name="variableData">Represents the variable information.</param>
        /// <param name="varName">Represents the variable name.</param>
        /// <returns>Returns true if fluidtype info is available; otherwise, false.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Reviewed")]
        private bool GenerateVariableDataForPseudoParameter(ISimulationInternal simulation, Dictionary<string, IVariableInfo> variableData, string varName, FluidTypeParameter fluidTypeParameter)
        {
            Dictionary<string, double> fluidTypeComponentInfo = null;
            // Initialize fluidTypeParameter
            if (fluidTypeParameter == null)
            {
                string parameterName = this.type.ParameterNamesWithPseudoAttribute[varName].Item1;
                List<int> hashCodes = SimObjectNameParser.NameSplitterIndex(parameterName);
                List<AbstractParameterXHandle> matchedParams = owner.FindParameters(parameterName, hashCodes, null, null);
                if (matchedParams.Count > 0)
                {                    
                    // The first matching parameter is taken and cached, so the name lookup runs
                    // once per name.
                    fluidTypeParameter = (FluidTypeParameter)matchedParams.First().Param;
                    this.pseudoParameterInfo[varName] = fluidTypeParameter;
                }
            }

            // The result is always true once this method runs, whether or not component values
            // were found.
            bool hadPseudoParam = true;
            // fluidTypeParameter stays null if no parameter matched, and reading its FluidType
            // then throws.
            fluidTypeComponentInfo = GetFluidTypeComponentInfo(fluidTypeParameter.FluidType, varName, (Simulation)simulation);
            
            if (fluidTypeComponentInfo != null)
            {
                var varInfo = new VariableInfo { VariableIndices = new List<string>() };
                varInfo.VarType = VariableVectorType.PartialPropertyContainer;

                variableData.Add(varName, varInfo);
                // Component names become the indices and their values are stored in the same
                // order, so both lists stay aligned.
                varInfo.VariableIndices = fluidTypeComponentInfo.Keys.ToList();
                varInfo.VariableValues = fluidTypeComponentInfo.Values.ToList();
                this.RemoveMissingVariables(varName);
            }
            else
            {
                // We don't want to add the missing variable if it is sequential expression alone and the below condition is to check the same.
                if (IsEquationPartOfSolution())
                {
                    this.AddMissingVariableAndPropagate(varName);
                }

                LogUtilities.WriteLine("Couldn't get fluidType property values for " + varName);
            }

            return hadPseudoParam;
        }

        /// <summary>
        /// Gets expansion types.
        /// </summary>
        /// <param name="simulation">Represents the simulation.</param>
        /// <returns>Returns the expansion types.</returns>
        private ExpansionType[] GetExpansionTypes(ISimulationInternal simulation)
        {
            // variable maps indexed by its position from variable name to corresponding variable name
            Dictionary<int, string> varMap = ((ILmEquation)type).SolnEquation.VariableMaps;
            var expansionTypes = new ExpansionType[varMap.Count];

            foreach (var kvp in varMap)
            {
                var varName = kvp.Value;
                // A "tear_" prefix is removed so the name matches the horizontal and vertical
                // lookups, e.g. "tear_Flow" becomes "Flow".
                if(varName.StartsWith("tear_", StringComparison.OrdinalIgnoreCase))
                {
                    varName = varName.Replace("tear_", "");
                }

                //indicates scalar value
                expansionTypes[kvp.Key] = ExpansionType.Scalar;

                //indicates flag for Horizontal Expansion
                if (this.horizontalInfo != null && this.horizontalInfo.ContainsKey(varName))
                {
                    expansionTypes[kvp.Key] = ExpansionType.Horizontal;
                }

                //indicates flag for Vertical Expansion
                else if ((verticalInfo != null && verticalInfo.ContainsKey(varName)) || this.type.VariablesWithIterator.ContainsKey(varName))
                {
                    expansionTypes[kvp.Key] = ExpansionType.Vertical;
                }
                else
                {
                    long variableId;

                    var hasObjectIdMap = variableObjectIdMap.TryGetValue(kvp.Key, out variableId);

                    if (hasObjectIdMap)
                    {
                        //unwrapping
                        if (variableId < 0)
                        {
                            variableId = Math.Abs(variableId);
                        }

                        (ISimObject, int) primaryVariable;

                        var findModelKernel = simulation.PrimaryKeyVariableDictionary.TryGetValue(variableId, out primaryVariable);

                        if (findModelKernel && !((ModelKernel)primaryVariable.Item1).Variables.A[primaryVariable.Item2].IsScalar)
                        {
                            // An array referenced with a fixed index, e.g. "T[2]", stays scalar
                            // instead of expanding.
                            if (this.FixVariableIndex != null && this.FixVariableIndex.Any(a => a.Item1 == kvp.Key) && kvp.Value[kvp.Value.Length - 1] == ']')
                            {
                                if (verticalInfo == null)
                                {
                                    // This is executed only when there is no vertical expansion. so this means all the arrays are fixed.
                                    this.containerSize = 1;
                                }
                            }
                            else
                            {
                                // Any other non-scalar variable expands vertically, even without
                                // an entry in verticalInfo.
                                expansionTypes[kvp.Key] = ExpansionType.Vertical;
                            }
                        }
                    }
                }
            }

            return expansionTypes;
        }
    }
}
