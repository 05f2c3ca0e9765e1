/*
 * Resolves an equation's variable and parameter names to object ids and tracks the equation's
 * error state. AddToVariableIdMap first strips or resolves array subscripts in the name. It then
 * tries model variables, then tear names prefixed "tear_", then names starting with Σ, and finally
 * parameters, and most branches record the result in variableObjectIdMap keyed by the variable
 * index. A fixed subscript also adds a (key, element) pair to FixVariableIndex, and long.MaxValue
 * marks a name that resolved to nothing. SetSolvedStatus keeps the per-type child error counters
 * in step with EquationErrorType, and the case-insensitive missingVariables list drives ToolTip
 * and the structural error flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math.Parser;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using ErrorHelper = SimCentral.Server.SimulationBuilding.Engineering.Errors.ErrorHelper;
using StringResources = SimCentral.Server.SimulationBuilding.Resources.StringResources;

namespace NewCode
{
    public partial class Equation : IEquation
    {
        /// <summary>
        /// This method creates the unique map of abstract variables with a combination of owner submodel and variable: For example there
        /// could be variables with same name in different parts of the submodels but those variables will be unique in a solution.  
        /// </summary>
        /// <param name="m">Owner model</param>
        /// <param name="originalVarName">Original name of the variable (can be pseudo attribute and scripted name)</param>
        /// <param name="key">Variable index</param>
        /// <param name="tearVars">Tear variable names</param>
        /// <param name="varsInfo">List of variable model containing metadata information that could be required by variables</param>
        private bool AddToVariableIdMap(ModelKernel m, string originalVarName, int key, List<string> tearVars,
            out List<VariableXHandle> varsInfo, out bool isTear)
        {
            string indexString = string.Empty; //<! If variable is indexed with a parameter instead of fixed value
            isTear = false;
            var variableName = originalVarName;
            bool varNameIsPseudoAttribute = false;
            bool hasFixedIndexIntoVariable = false;
            // splits is computed from the raw name here; the translation step below replaces it
            // when it rewrites a submodel subscript inside the name.
            var splits = SimObjectNameParser.NameSplitterIndex(variableName);
            // On return a trailing subscript has been cut off, e.g. "T[2]" leaves variableName
            // "T", indexString "2" and hasFixedIndexIntoVariable true, while a subscript inside a
            // path is replaced by its parameter value.
            TranslateArrayIndexIntoFixValueForVariableName(originalVarName, ref indexString, ref variableName, ref varNameIsPseudoAttribute,
                ref hasFixedIndexIntoVariable, ref splits);

            // long.MaxValue is the not-found sentinel that IsVariableIdBeValidForVariableIdMap
            // tests for, so every branch that fails to resolve leaves it in place.
            long varObjectId = long.MaxValue;
            var result = m.FindVariablesForEquation(variableName, splits);
            varsInfo = result.Variables;
            // When the lookup reports a submodel iterator, the key is later mapped to the owning
            // container's object id instead of the variable's.
            var intendedAsArrayOfSubmodels = result.IsSubmodelIterator;
            // The branches run in priority order: a real variable match wins, so a name is treated
            // as a tear only when no variable matches and a tear list was supplied.
            if (varsInfo.Count > 0)
            {
                varObjectId = FindVariableIdForVariableName(key, varsInfo, ref indexString, hasFixedIndexIntoVariable, intendedAsArrayOfSubmodels);
            }
            else if (tearVars != null && variableName.StartsWith("tear_", StringComparison.Ordinal))
            {
                varObjectId = FindVariableIdForTearVariableName(m, key, tearVars, out varsInfo, out isTear, variableName, out splits, varObjectId);
            }
            else if (variableName[0] == '\u03A3') //Disabled System variable- WARNING
            {
                // The result is recorded unconditionally, so this key is mapped even when the
                // lookup returns -1 or long.MaxValue.
                varObjectId = FindVariableIdForSysVarName(m, variableName);
                variableObjectIdMap.Add(key, varObjectId);
            }
            else
            {
                varObjectId = FindParameterIdForParameterName(m, key, variableName, splits, varObjectId);
            }
            // The boolean tells the caller whether the name resolved. The out values varsInfo and
            // isTear stay usable either way.
            return IsVariableIdBeValidForVariableIdMap(originalVarName, varNameIsPseudoAttribute, varObjectId);
        }

        /// <summary>
        /// Searches only the main flowsheet's model variables that carry an LmVariableType,
        /// matching the name case-insensitively. It returns -1 when that model has no variables,
        /// long.MaxValue when none match, and otherwise the first match's ObjectId.
        /// </summary>
        internal long FindVariableIdForSysVarName(ModelKernel m, string variableName)
        {
            var flowsheet = (Flowsheet)m.GetSimulation().MainFlowsheet();
            if (flowsheet.Model.VariableCount <= 0)
                return -1;
            return flowsheet.Model.Variables.A.Where(a => a.LmVariableType != null && a.Name.Equals(variableName, StringComparison.OrdinalIgnoreCase))
                .Select(a => a.ObjectId).DefaultIfEmpty(long.MaxValue).First();
        }

        internal bool IsCompositeEqnInvalid()
        {
            // A null solnEquationElements list is the marker for an invalid composite equation.
            return solnEquationElements == null;
        }
        /// <summary>
        /// Check for pseudo attribute, and container variables
        /// </summary>
        protected virtual bool IsVariableIdBeValidForVariableIdMap(string originalVarName, bool varNameIsPseudoAttribute, long varObjectId)
        {
            // A name is accepted when it resolved to an id, when it is a parameter pseudo
            // attribute, or when it is a container variable that the template expands
            // horizontally. Any other name is reported as unresolved.
            return varObjectId != long.MaxValue || varNameIsPseudoAttribute ||
                   (type.VariableNeedsHorizontalExpansion(originalVarName) &&
                    type.ContainerVariableNames.Contains(originalVarName, StringComparer.OrdinalIgnoreCase)) ;
        }

        private long FindParameterIdForParameterName(ModelKernel m, int key, string variableName, List<int> splits, long varObjectId)
        {
            // Only the first matching parameter handle is used; its ObjectId becomes the mapped
            // value.
            var parameterXHandles = m.FindParameters(variableName, splits);
            if (parameterXHandles.Count > 0)
            {
                varObjectId = parameterXHandles[0].Param.ObjectId;
                variableObjectIdMap.Add(key, varObjectId);
            }
            else
            {
                // This is a fix for when script calls parameter with pseudo attribute - for parameters we return sub sequent 
                // keys which actually don't exist. Refinery code is not able to resolve these parameters and the list was becoming
                // too big!
                if (type.ParameterNamesWithPseudoAttribute == null ||
                    !type.ParameterNamesWithPseudoAttribute.ContainsKey(variableName))
                    variableObjectIdMap.Add(key, varObjectId);
            }

            // When no parameter matched, the caller's long.MaxValue comes back unchanged, so the
            // name counts as invalid unless it was flagged as a pseudo attribute.
            return varObjectId;
        }

        /// <summary>
        /// Matches a "tear_"-prefixed name against the supplied tear list, looks the bare name up
        /// in the owner model and maps the key to the negated object id. An array tear entry also
        /// records its element position in FixVariableIndex.
        /// </summary>
        private long FindVariableIdForTearVariableName(ModelKernel m, int key, 
            List<string> tearVars, 
            out List<VariableXHandle> varsInfo, out bool isTear, string variableName, out List<int> splits, long varObjectId)
        {
            isTear = true;
            var tearVariableName = "";
            // 5 is the length of the "tear_" prefix. For "tear_Flow" (9 characters) remainingLen
            // is 4, and the compare below checks "Flow" against the name from offset 5.
            var remainingLen = variableName.Length - 5;
            string nameWithSubscript = string.Empty;
            foreach (var v in tearVars)
            {
                var tvName = v;
                nameWithSubscript = string.Empty;
                if (v.Contains('[')) //For arrays tearvars are stored in formatA[i,j]
                {
                    // For an array entry such as "Flow[2]" the bare name is taken before the
                    // bracket. ExtractNameAndSubscript then supplies the name and subscript used
                    // for matching and indexing.
                    tvName = v.Substring(0, v.IndexOf('['));
                    SimObjectNameParser.ExtractNameAndSubscript(v, out tvName, ref nameWithSubscript);
                }
                // The length test makes the comparison a whole-name match, so "Flow" does not
                // match "tear_FlowIn". Case is ignored.
                if (tvName.Length == remainingLen &&
                    string.Compare(tvName, 0, variableName, 5, remainingLen, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    tearVariableName = tvName;
                    break;
                }
            }

            // The model lookup uses the bare tear name, without prefix or subscript, so an array
            // tear resolves to the whole array variable.
            splits = SimObjectNameParser.NameSplitterIndex(tearVariableName);
            varsInfo = m.FindVariables(tearVariableName, splits);
            if (varsInfo.Count > 0)
            {
                // Taken by ref from the model's variable array, and only the first handle is
                // consulted.
                ref var v = ref varsInfo[0].model.Variables.A[varsInfo[0].varIndex];
                varObjectId = v.ObjectId;
                // The negative sign is what marks this entry as a tear in VariableObjectIdMap,
                // e.g. object id 42 is stored as -42 while the method itself returns 42.
                variableObjectIdMap.Add(key, -varObjectId);
                // nameWithSubscript holds the subscript of the matched entry only, so a matched
                // scalar gets no index.
                if (!string.IsNullOrEmpty(nameWithSubscript))
                {
                    // The display subscript is converted to an element position and stored with
                    // the key. Both are narrowed to short, so keys and positions must fit that
                    // range.
                    var sub = v.GetArrayIndexBasedOnDisplayIndexName(nameWithSubscript);
                    if (FixVariableIndex == null)
                    {
                        FixVariableIndex = new List<(short, short)>();
                    }
                    FixVariableIndex.Add(new ValueTuple<short, short>((short)key, (short)sub));
                }
            }
            else
                variableObjectIdMap.Add(key, varObjectId);
            return varObjectId;
        }

        /// <summary>
        /// Maps the key to the first handle's variable, or to its container for submodel iterators.
        /// With a fixed subscript it also converts the index text into an element position stored
        /// in FixVariableIndex. The returned id becomes long.MaxValue when that index cannot be
        /// resolved.
        /// </summary>
        private long FindVariableIdForVariableName(int key, List<VariableXHandle> varsInfo, ref string indexString, 
            bool hasFixedIndexIntoVariable, bool intendedAsArrayOfSubmodels)
        {
            long varObjectId;
            // Only the first handle is considered even when the lookup returned several.
            ref var v = ref varsInfo[0].model.Variables.A[varsInfo[0].varIndex];
            varObjectId = v.ObjectId;
            if (intendedAsArrayOfSubmodels)
                variableObjectIdMap.Add(key, varsInfo[0].model.container.ObjectId);
            else
                variableObjectIdMap.Add(key, varObjectId);
            if (hasFixedIndexIntoVariable)
            {
                if (FixVariableIndex == null)
                {
                    FixVariableIndex = new List<(short, short)>();
                }
                // A parameter name used as index is replaced by its value first, e.g. "n" with
                // integer value 3 becomes "3".
                indexString = TryGetIntegerParameterValue(indexString);

                var sub = v.GetArrayIndexBasedOnDisplayIndexName(indexString);
                // Any earlier entry for this key is replaced. Find returns a default tuple when
                // nothing matches, hence the Item1 comparison before removing.
                var span = FixVariableIndex.Find(e => e.Item1 == key);
                if (span.Item1 == key)
                    FixVariableIndex.Remove(span);
                // Indexed arrays fall back to a plain number when the display name is not found.
                if (v.Arr.IndexType != ArrayIndexType.None)
                {
                    if (sub == -1)
                    {
                        // The numeric subscript is treated as 1-based and stored 0-based, e.g. "3"
                        // is stored as element 2.
                        if (short.TryParse(indexString, out var subscript))
                            FixVariableIndex.Add(new ValueTuple<short, short>((short)key, (short)(subscript - 1)));
                        else
                        {
                            // The key stays mapped in variableObjectIdMap, but the sentinel return
                            // makes AddToVariableIdMap report the name as unresolved unless it is
                            // a pseudo attribute or expanded container.
                            varObjectId = long.MaxValue;
                            LogUtilities.WriteDebug("Fixed Variable index: " + indexString + " is not found. Equation: " + this.Name + 
                                " Formula: " + ((ILmEquation)type).Formula);
                        }
                    }
                    else
                        FixVariableIndex.Add(new ValueTuple<short, short>((short)key, (short)sub));
                }
                else
                {
                    // Without an index type there is no numeric fallback: an unknown subscript
                    // invalidates the id, yet the (key, -1) pair is still added.
                    if (sub == -1)
                        varObjectId = long.MaxValue;
                    FixVariableIndex.Add(new ValueTuple<short, short>((short)key, (short)sub));
                }


            }

            return varObjectId;
        }

        /// <summary>
        /// Separates a subscript from the variable name before lookup. Parameters listed with
        /// pseudo attributes skip parsing entirely and are only flagged. variableName equals
        /// originalVarName on entry, which is why the substrings below can be cut from
        /// originalVarName.
        /// </summary>
        private void TranslateArrayIndexIntoFixValueForVariableName(string originalVarName, ref string indexString,
            ref string variableName, ref bool varNameIsPseudoAttribute, ref bool hasFixedIndexIntoVariable, ref List<int> splits)
        {
            if (type.ParameterNamesWithPseudoAttribute == null ||
                !type.ParameterNamesWithPseudoAttribute.ContainsKey(variableName))
            {
                // Only the last '[' is examined, so for "a[1].b[2]" the "[2]" is the candidate
                // subscript.
                var lastBraceIndex = variableName.LastIndexOf('[');
                if (lastBraceIndex > -1)
                {
                    //Encore treats subscript value in abc[:] as container join so it correctly split variable name as abc as container
                    //Other possiblity is abc[1] where 1 is the array index. In that case last index be smaller than last split
                    if (splits == null || splits.Count == 0 || lastBraceIndex > splits[splits.Count - 1])
                    {
                        // A bracket after the last split position is a trailing element index,
                        // e.g. "T[2]" yields name "T" and index text "2". The same applies when
                        // the name produced no splits at all.
                        variableName = originalVarName.Substring(0, lastBraceIndex);
                        var lastCloseBrace = originalVarName.LastIndexOf(']');
                        // The index text is everything between the last '[' and the last ']'.
                        indexString = originalVarName.Substring(lastBraceIndex + 1, lastCloseBrace - lastBraceIndex - 1);
                        hasFixedIndexIntoVariable = true;
                    }
                    else if (lastBraceIndex < splits[splits.Count - 1])
                    {
                        // A bracket before the last split sits inside a path, e.g. "sub[n].T".
                        // With parameter n = 3 the name becomes "sub[3].T", which selects a
                        // submodel rather than an array element.
                        var lastCloseBrace = originalVarName.LastIndexOf(']');
                        indexString = originalVarName.Substring(lastBraceIndex + 1, lastCloseBrace - lastBraceIndex - 1);
                        var paramValue = TryGetIntegerParameterValue(indexString);
                        variableName = originalVarName.Replace("[" + indexString + "]", "[" + paramValue + "]");
                        // No fixed index is recorded in this case. splits is recomputed because
                        // substituting the value can change the name's length and split positions.
                        hasFixedIndexIntoVariable = false;
                        splits = SimObjectNameParser.NameSplitterIndex(variableName);
                    }
                }
            }
            else
                varNameIsPseudoAttribute = true;


        }

        /// <summary>
        /// Turns a parameter name used as a subscript into that parameter's value text. Text that
        /// already parses as an integer is returned unchanged, e.g. "2" stays "2".
        /// </summary>
        private string TryGetIntegerParameterValue(string indexString)
        {
            if (!int.TryParse(indexString, out _))
            {
                // The owner's parameters are searched by case-insensitive name, and the first
                // match is used.
                var para = owner.GetParameters()
                    .FirstOrDefault(a => a.Name.Equals(indexString, StringComparison.OrdinalIgnoreCase));
                // Only Integer parameters, or Decimal ones whose value text is non-empty, are
                // substituted. Otherwise the original text is returned, so callers may still see a
                // non-numeric name.
                if (para != null && (para.LmParameterDataType == LmParameterDataType.Integer ||
                                      (para.LmParameterDataType==LmParameterDataType.Decimal &&
                                          !string.IsNullOrEmpty(para.InstanceValue.ToString()))))
                    indexString = para.InstanceValue.ToString();
            }

            return indexString;
        }

        /// <summary>
        /// Points both the vertical and horizontal info entries for this name at the new variable
        /// index, narrowed to short. Each entry is written back after editing so the change also
        /// persists if the stored info is a value type.
        /// </summary>
        public void UpdateVerticalAndHorizontalInfo(string variableName, int oldVariableIndex, int newVariableIndex)
        {
            if (verticalInfo != null && verticalInfo.TryGetValue(variableName, out var info))
            {
                info.varIndex = (short)newVariableIndex;
                verticalInfo[variableName] = info;
            }

            if (horizontalInfo != null && horizontalInfo.TryGetValue(variableName, out var info1))
            {
                info1.varIndex = (short)newVariableIndex;
                horizontalInfo[variableName] = info1;
            }
        }
        /// <summary>
        /// True when the template's formula defines a start iterator expression.
        /// </summary>
        private bool HasIteratorInType => !((ILmEquation)type).StartIteratorExpression.IsNullOrEmpty();
        #region ISolnEquation members

        string ISolnEquation.Name
        {
            get
            {
                // Returns the plain equation name; the dotted name qualified by submodel comes
                // from GetFlattenName.
                return Name;
            }

            set
            {
                throw new NotSupportedException("flatten name can be fetched by using GetFlattenName method");
            }
        }

        public List<string> MissingVariablesCollection
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public List<string> InvalidParametersCollection
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void SetMissingVariablesCollection(List<string> variables)
        {
            throw new NotImplementedException();
        }

        public void SetInvalidParametersCollection(List<string> parameters)
        {
            throw new NotImplementedException();
        }

        public HashSet<string> VarNamesInEquation
        {
            get
            {
                throw new NotSupportedException("Use ObjectId based property");
            }
        }

        public SetInfo SetInfo
        {
            get
            {
                throw new NotImplementedException();
            }
        }



        public IAnalyzeStatus NotifyStatus
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public HashSet<string> DerNamesInEquation
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public HashSet<string> TearNamesInEquation
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public HashSet<string> VariblesBothTearAndNonTear
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public HashSet<string> TotalizedVariableNames
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IReadOnlyCollection<string> MissingVariables(ICollection<string> expectedVariableNames)
        {
            throw new NotImplementedException();
        }

        public IClosedFormSolvableEquationSet ParentEquationSet
        {
            get
            {
                return null;
            }
        }

        public void SetErrorOnOwners()
        {
            throw new NotImplementedException();
        }

        public Expression<Func<double[], bool>> EqnExpression
        {
            get
            {
                throw new NotSupportedException("this is not required for solution equation");
            }
        }

        public Expression<Func<double[], double>> ResidExpression
        {
            get
            {
                throw new NotSupportedException("Only residual is required not residual expression");
            }
        }

        public FunctionFormula Residual { get; private set; }
        public int Index { get; set; }

        public Dictionary<int, string> VariableMaps
        {
            get
            {
                throw new NotSupportedException("use VariableObjectIdMap");
            }
            set
            {
                throw new NotSupportedException("use VariableObjectIdMap");
            }
        }

        /// <summary>
        /// Read-only view of the key-to-object-id map built by AddToVariableIdMap; negative values
        /// mark tear variables.
        /// </summary>
        public IReadOnlyDictionary<int, long> VariableObjectIdMap => variableObjectIdMap;

        public IEnumerable<string> UnderivableVariables
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool HasUnderivableVariable
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool ExpressionModified
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void ClearUnderivableVariables()
        {
            throw new NotImplementedException();
        }

        public void AddUnderivableVariable(string variableName)
        {
            throw new NotImplementedException();
        }

        public void UpdateVariableMap(KeyValuePair<string, string> pair)
        {
            throw new NotSupportedException();
        }

        public int EquationIndex
        {
            get
            {
                return -1;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public HashSet<string> OriginalVarNamesInEquation
        {
            get
            {
                // Delegates to the template's solution equation and yields null when the template
                // has none.
                return ((ILmEquation)type).SolnEquation?.OriginalVarNamesInEquation;
            }
        }

        public string AddPrefix(string v)
        {
            throw new NotSupportedException();
        }

        public int PrefixLength
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public Dictionary<int, string> HorizontalVarNamesMap
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public int[] ExternalVariableIndex
        {
            get
            {
                return null;
            }
        }

        public int[] Incidence { get; set; }
        /// <summary>
        /// Created lazily on the first fixed subscript, so it stays null for equations without one.
        /// Each pair holds the variable key and the element position.
        /// </summary>
        public List<(short variableIndex, short elementIndex)> FixVariableIndex { get; private set; }

        public Dictionary<string, (string, bool)> SetVariablesMap
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string EquationPrefix
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public ISolnEquation SolnEquation
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public List<ISolnEquation> SolnEquations
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void SetFormulaToAvoidDuplicateString(string formula)
        {
            throw new NotSupportedException();
        }

        #endregion

        public virtual string GetFlattenName()
        {
            // Qualifies the name with the owner's submodel path, e.g. submodel "Pump1" and
            // equation "E1" give "Pump1.E1". Owner must be a ModelKernel.
            return string.Join(".", ((ModelKernel)Owner).GetSubmodelFullName(), Name);
        }

        public string GetFormula(object simulation)
        {
            return Formula;
        }

        public int FindIndexOfElementInTheSet(string elementName)
        {
            // Element names local to this instance take priority; otherwise the template's set is
            // searched. IndexOf yields -1 for an unknown name.
            if (commonIndices == null)
            {
                return ((EquationTemplate)type).FindIndexOfElementInTheSet(elementName);
            }

            return commonIndices.IndexOf(elementName);
        }

        public override string ToString()
        {
            // Renders as 'flatten name': 'formula', e.g. 'Pump1.E1': 'x = y'.
            return StringUtilities.FormatWith("'{0}': '{1}'", this.GetFlattenName(), this.Formula);
        }

        #region ErrorHandling

        /// <summary>
        /// These counters are changed only through ErrorHelper in the Update*ErrorStatus methods,
        /// and the Has*Error properties below are derived from them.
        /// </summary>
        public int ChildrenWithSolverErrors => childrenWithSolverErrors;

        public int ChildrenWithParserErrors => childrenWithParserErrors;

        public int ChildrenWithSpecificationErrors => childrenWithSpecificationErrors;

        public int ChildrenWithStaleErrors => childrenWithStaleErrors;

        public ErrorType EquationErrorType { get; private set; }

        public bool HasTemplateError => type.HasTemplateError;

        public bool HasStructuralError { get; set; }

        public string ErrorMessage { get; private set; }

        public Action<SolutionEngineErrorState> ErrorStateChangedCallback
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public string ToolTip
        {
            get
            {
                // Tooltip precedence: missing names first, then an explicit error message, then
                // the element messages of a vector equation in error or stale state, and finally
                // the template's own tooltip.
                if (missingVariables != null)
                    return "Missing variables/parameters: " + string.Join(", ", missingVariables);
                if (!string.IsNullOrEmpty(ErrorMessage))
                    return ErrorMessage;
                if(solnEquationElements != null && (EquationError || HasStaleError))
                {
                    var tooltip = Ixvoto.Utilities.PooledStringBuilder.GetInstance();
                    var str = tooltip.Builder;
                    foreach (ISolnEquationElement elem in solnEquationElements)
                    {
                        // Element messages are concatenated in element order without any
                        // separator.
                        str.Append(elem.ErrorMessage);
                    }
                    return tooltip.ToStringAndFree();
                }
                return ((ILmEquation)type).ToolTip;
            }
            private set { }
        }

        /// <summary>
        /// Returns specific missing variable name
        /// </summary>
        public IList<string> GetMissingVariableNames(string variable)
        {
            // An exact case-insensitive hit returns just the requested name. Otherwise every entry
            // containing "name[" is returned, e.g. "T" yields "T[1]" and "T[2]". The result is
            // null when no list exists.
            if (missingVariables?.Find(v => v.Equals(variable, StringComparison.OrdinalIgnoreCase)) != null)
                return new[] { variable };
            else
            {
                string name = variable + "[";
                return missingVariables?.FindAll(v => StringUtilities.Contains(v, name, StringComparison.OrdinalIgnoreCase));
            }
        }

        private KeyValuePair<int, string> GetVariableMapForVarName(string varName)
        {
            // (-1, varName) is the not-found result when no map entry matches.
            KeyValuePair<int, string> variableMap = new KeyValuePair<int, string>(-1, varName);
            foreach (var v in ((ILmEquation)type).SolnEquation.VariableMaps)
            {
                // Iterator indices are removed from each mapped name before the case-insensitive
                // comparison, so an iterated entry can match a plain name.
                if (RemoveIteratorIndex(v.Value).Equals(varName, StringComparison.OrdinalIgnoreCase))
                {
                    variableMap = new KeyValuePair<int, string>(v.Key, v.Value);
                    break;
                }
            }
            return variableMap;
        }

        public bool IsContainMissingVariable()
        {
            return missingVariables != null && missingVariables.Any();
        }

        public IList<string> VariableThatUseSubmodel(string submodelNamePrefix)
        {
            // Null when the template has no solution equation or no name set.
            var vars = ((ILmEquation)type).SolnEquation?.VarNamesInEquation;
            if (vars != null)
                return vars.Select(v => v)
                    .Where(v => v.StartsWith(submodelNamePrefix + ".", StringComparison.OrdinalIgnoreCase)
                                || v.StartsWith(submodelNamePrefix + "[", StringComparison.OrdinalIgnoreCase)).ToList();
            return null;
        }

        /// <summary>
        /// Combines the structural flag, this equation's own error type and, for vector equations,
        /// the counters of element errors. A stale error alone does not count.
        /// </summary>
        public bool EquationError => HasStructuralError || EquationErrorType == ErrorType.SpecificationError ||
                                     EquationErrorType == ErrorType.SolverError || EquationErrorType == ErrorType.MissingIOError ||
                                     EquationErrorType == ErrorType.MissingVariableError || (solnEquationElements !=null &&
                                    (HasParserError || HasSpecificationError || HasSolverError));

        public void SetSolvedStatus(ErrorType solvedStatus, string message)
        {
            // Identical repeated statuses are ignored, so the counters are not incremented twice.
            if (NoChangeInSolvedStatus(solvedStatus, message))
            {
                return;
            }

            // Counters must be updated before EquationErrorType is overwritten, because each
            // Update method reads the old type to decide what to decrement. Reversing the order
            // would leave stale counts behind.
            RaiseSolvedStateChangeEvent(solvedStatus);

            this.EquationErrorType = solvedStatus;
            this.ErrorMessage = message;
        }

        /// <summary>
        /// Each error type belongs to exactly one counter, so at most one decrement and one
        /// increment happen across the four calls. Moving from MissingIOError to
        /// MissingVariableError decrements and re-increments the parser counter, for a net change
        /// of zero.
        /// </summary>
        private void RaiseSolvedStateChangeEvent(ErrorType solvedStatus)
        {
            UpdateSolvedErrorStatus(solvedStatus);
            UpdateSpecificationErrorStatus(solvedStatus);
            UpdateParserErrorStatus(solvedStatus);
            UpdateStaleErrorStatus(solvedStatus);
        }

        /// <summary>
        /// Removes the old solver error from the counter, then adds the new one if the new status
        /// is a solver error.
        /// </summary>
        private void UpdateSolvedErrorStatus(ErrorType newSolvedStatus)
        {
            // Remove the error status and if the new one is an error status then add the new error status.
            if (EquationErrorType == ErrorType.SolverError)
            {
                ErrorHelper.ChildSolverErrorChanged(false, ref childrenWithSolverErrors, owner);
            }

            if (newSolvedStatus == ErrorType.SolverError)
            {
                ErrorHelper.ChildSolverErrorChanged(true, ref childrenWithSolverErrors, owner);
            }
        }

        private void UpdateSpecificationErrorStatus(ErrorType newSolvedStatus)
        {
            if (EquationErrorType == ErrorType.SpecificationError)
            {
                ErrorHelper.ChildSpecificationErrorChanged(false, ref childrenWithSpecificationErrors, owner);
            }

            if (newSolvedStatus == ErrorType.SpecificationError)
            {
                ErrorHelper.ChildSpecificationErrorChanged(true, ref this.childrenWithSpecificationErrors, this.owner);
            }
        }

        private void UpdateParserErrorStatus(ErrorType newSolvedStatus)
        {
            // Both missing-variable and missing-IO statuses count as parser errors.
            if (EquationErrorType == ErrorType.MissingVariableError || EquationErrorType == ErrorType.MissingIOError)
            {
                ErrorHelper.ChildParserErrorChanged(false, ref childrenWithParserErrors, owner);
            }

            if (newSolvedStatus == ErrorType.MissingVariableError || newSolvedStatus == ErrorType.MissingIOError)
            {
                ErrorHelper.ChildParserErrorChanged(true, ref this.childrenWithParserErrors, this.owner);
            }
        }
        private void UpdateStaleErrorStatus(ErrorType newSolvedStatus)
        {
            if (EquationErrorType == ErrorType.StaleError)
            {
                ErrorHelper.ChildStaleErrorChanged(false, ref childrenWithStaleErrors, owner);
            }

            if (newSolvedStatus == ErrorType.StaleError)
            {
                ErrorHelper.ChildStaleErrorChanged(true, ref this.childrenWithStaleErrors, this.owner);
            }
        }

        /// <summary>
        /// This method does return error against a specific array element that exists in a vector or dimensioned equation. This extra 
        /// method is required because the EquationErrorType property returns the error type against all the elements in the vector so
        /// user cannot be informed of error against only the element he wants.
        /// </summary>
        public (ErrorType, string) GetEquationElementError(string arrayElementName)
        {
            if (solnEquationElements != null)
            {
                // An element name that cannot be found reports no error rather than failing.
                int index = GetIndexForElementName(arrayElementName);
                if (index == -1)
                    return (ErrorType.NoError, string.Empty);

                // An index past the current element list is logged and reported as no error, since
                // the elements can change after a caller has obtained the name.
                if (index >= solnEquationElements.Count)
                {
                    LogUtilities.LogDebug("Need to investigate why IData subscription exists for equation element that is no longer exists.");
                    return (ErrorType.NoError, string.Empty);
                }
                ISolnEquationElement solnEquationElement = solnEquationElements[index];
                return (solnEquationElement.EquationErrorType, solnEquationElement.ErrorMessage);
            }
            return (ErrorType.NoError, string.Empty);
        }

        public void SetWarning(bool status, string message)
        {
            throw new NotImplementedException();
        }

        public void UpdateMissingVariable(int variableIndex, string paramName = null)
        {
            // Marks the equation structurally broken before recording the name. The name comes
            // from paramName when given, else from the template's variable map at variableIndex.
            HasStructuralError = true;
            var mvName = paramName ?? ((ILmEquation)type).SolnEquation.VariableMaps[variableIndex];
            AddMissingVariableAndPropagate(mvName);
            string tooltip = StringResources.EquationMissingVarParamMessage.FormatWith(mvName);

            // Propagation may already have set MissingIOError with a null message; this call
            // supplies the formatted text shown in tooltips.
            SetSolvedStatus(ErrorType.MissingIOError, tooltip);
            Index = -5;
        }

        public void AddMissingVariable(string variableName)
        {
            // Records the name without touching error status, ignoring case-insensitive
            // duplicates. AddMissingVariableAndPropagate also raises the error.
            if (missingVariables == null)
                missingVariables = new List<string>{ variableName };
            else
            {
                //Avoid adding duplicate missing variable
                if (!missingVariables.Any(v => v.Equals(variableName, StringComparison.OrdinalIgnoreCase)))
                    missingVariables.Add(variableName);
            }
        }
        public void AddMissingVariableAndPropagate(string variableName)
        {
            // Propagation happens only when the list actually changes, so a repeated name does not
            // re-raise the error.
            bool propagate = false;
            if (missingVariables == null)
            {
                missingVariables = new List<string> {variableName};
                propagate = true;
            }
            else
            {
                //Avoid adding duplicate missing variable
                if (!missingVariables.Any(v => v.Equals(variableName, StringComparison.OrdinalIgnoreCase)))
                {
                    missingVariables.Add(variableName);
                    propagate = true;
                }
            }
            if (propagate)
            {
                PropagateMissingVariablesError();
            }
        }


        internal void ResetMissingVariables()
        {
            // Acts only when a missing list exists, clearing the list, the structural flag and the
            // error status together.
            if(missingVariables != null)
            {
                HasStructuralError = false;
                missingVariables = null;
                
                // Remove the error status.
                SetSolvedStatus(ErrorType.NoError, null);
            }
        }
        /// <summary>
        /// For models no missing variable maintained, just remove the error status if any
        /// </summary>
        private void ResetStructuralError()
        {
            // Clears the status only if the structural flag was set; otherwise the current error
            // type is kept.
            if(HasStructuralError)
            {
                HasStructuralError = false;
                // Remove the error status.
                SetSolvedStatus(ErrorType.NoError, null);
            }
        }
        public void PropagateMissingVariablesError()
        {
            // Equations outside the current solution keep their missing list but receive no error
            // status.
            if (IsEquationPartOfSolution())
            {
                HasStructuralError = true;
                SetSolvedStatus(ErrorType.MissingIOError, null);
            }
        }

        private void RemoveMissingVariables(string varName)
        {
            if (missingVariables != null)
            {
                // The first case-insensitive match is removed, and a name not in the list is
                // ignored.
                var var = missingVariables.FirstOrDefault(v => v.Equals(varName, StringComparison.OrdinalIgnoreCase));
                if (var != null)
                    missingVariables.Remove(var);
                // An emptied list is dropped and the error cleared. A list with names left
                // re-raises the error if the structural flag had been cleared in the meantime.
                if(missingVariables.Count == 0)
                {
                    missingVariables = null;
                    HasStructuralError = false;

                    // Remove the error status.
                    SetSolvedStatus(ErrorType.NoError, null);
                }
                else if(missingVariables.Count > 0 && !HasStructuralError)
                {
                    PropagateMissingVariablesError();
                }
            }
        }


        public bool HasInputError => throw new NotSupportedException("An equation does not have input required error");

        /// <summary>
        /// Each of these flags is true whenever the matching child counter is above zero.
        /// </summary>
        public bool HasParserError => ChildrenWithParserErrors > 0;

        public bool HasInputOutOfRangeError => throw new NotSupportedException("An equation does not have out of range error");

        public bool HasCorrOutOfRangeError => throw new NotImplementedException("An equation does not produce warnings");

        public bool HasSpecificationError => ChildrenWithSpecificationErrors > 0;

        public bool HasStaleError => ChildrenWithStaleErrors > 0;

        public bool HasSolverError => ChildrenWithSolverErrors > 0;

        public string ErrorStateSummary()
        {
            throw new NotImplementedException();
        }

        public string ErrorStateSummaryWithNumberOfChildrenInError()
        {
            throw new NotImplementedException();
        }

        bool IErrorState.Equals(IErrorState otherErrorState)
        {
            throw new NotImplementedException();
        }

        public IErrorState CreatePersistedErrorState()
        {
            throw new NotImplementedException();
        }

        #endregion
        public string DebugName
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IErrorState ErrorState
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public IErrorReport ErrorStateOwner
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public void ChildInputErrorChanged(bool hasError)
        {
            throw new NotSupportedException("Input error is not applicable to equations.");
        }

    }
}
