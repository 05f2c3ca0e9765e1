using Ixvoto.Math;
using Ixvoto.Math.Parser;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.WWTG.Objects;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// One parsed equation. It holds the variable maps, the residual and its exact derivatives, and
    /// the name lists used for expansion, renaming and error reporting. Residual and derivative
    /// objects are shared through ResidualsCache and copy constructors, so treat them as read-only.
    /// </summary>
    [DebuggerDisplay("{Name} Equation")]
    public class SolnEquation : ISolnEquation
    {
        /// <summary>
        /// Tear variables are marked only by this leading text in their mapped name. Prefixing and
        /// renaming keep it at the front.
        /// </summary>
        private const string Tear = "tear_";

        /// <summary>
        /// This is null unless the instance was made with a prefix. AddPrefix and PrefixLength
        /// treat null as "no prefix".
        /// </summary>
        private string orignalVariablesInEquationPrefixWithDot;
        private bool hasStructuralError;
        private string errorMsg;
        /// <summary>
        /// Keys are slots in the double[] parameter of the expression. Values are variable names.
        /// Several keys may hold the same name.
        /// </summary>
        private Dictionary<int, string> variableMaps;
        /// <summary>
        /// This is a snapshot taken each time VariableMaps is assigned. UpdateVariableMap looks up
        /// keys here, so both maps must keep the same key set.
        /// </summary>
        private Dictionary<int, string> originalVariableMaps;
        private SolutionEngineErrorState solutionEngineErrorState;

        /// <summary>
        /// Keyed by the expression's residual cache key. The Lazy wrapper makes the residual and
        /// derivative build run at most once per key, even when GetOrAdd races between threads.
        /// Equations with the same structure share one Residual and one Derivative dictionary.
        /// </summary>
        public static readonly ConcurrentDictionary<string, Lazy<Tuple<FunctionFormula, Expression<Func<double[], double>>, Dictionary<int, FunctionFormula>>>> ResidualsCache =
                   new ConcurrentDictionary<string, Lazy<Tuple<FunctionFormula, Expression<Func<double[], double>>, Dictionary<int, FunctionFormula>>>>();

        public FunctionFormula Residual { get; private set; }

        /// <summary>
        /// Assigning a new map also replaces originalVariableMaps. A null value throws here,
        /// because ToDictionary is called on it.
        /// </summary>
        public Dictionary<int, string> VariableMaps
        { 
            get
            {
                return variableMaps;
            }

            set
            {
                // This copies the entries. Later edits to the live map through UpdateVariableMap
                // leave the original names intact.
                this.originalVariableMaps = value.ToDictionary(v => v.Key, v => v.Value);
                variableMaps = value;
            }
        }

        public IReadOnlyDictionary<int, long> VariableObjectIdMap 
        {
            get
            {
                throw new NotSupportedException("Use VariableMaps in Dev");
            }
        }

        /// <summary>
        /// int.MaxValue is the "not set" value.
        /// </summary>
        public int ReferenceEquationIndex { get; set; } = int.MaxValue;

        public Dictionary<int, FunctionFormula> Derivative { get; private set; } = new Dictionary<int, FunctionFormula>();

        public static ConcurrentDictionary<string, Lazy<Tuple<FunctionFormula, Expression<Func<double[], double>>, Dictionary<int, FunctionFormula>>>> GetResidualCache()
        {
            return ResidualsCache;
        }

        public string GetFlattenName()
        {
            return Name;
        }

        public string GetFormula(object simulation)
        {
            return Formula;
        }

        public SetInfo SetInfo { get; set; }

        /// <summary>
        /// Only formula is used. name is passed as the prefix, formula as the equation name, and
        /// the body is empty. modelRefsNamesMap is ignored.
        /// </summary>
        public SolnEquation(string name, string formula, Dictionary<string, string> modelRefsNamesMap = null)
            : this(string.Empty, name, formula) { }

        /// <summary>
        /// Parses body, fills the maps and name lists, then builds or fetches the cached residual.
        /// Throws ParserException when the parsed equation has no variables.
        /// </summary>
        public SolnEquation(string prefix, string name, string body, bool preservedCase = false)
        {
            Name = name;
            Index = -1;
            var eqn = BuildExpressionAndUpdateMap(prefix, body, preservedCase);
            if (VarNamesInEquation.Count == 0)
            {
                throw new ParserException(
                    string.Format(CultureInfo.InvariantCulture,
                        "Equation has no variables. Expression = '{0}'",
                        eqn),
                    null,
                    body,
                    -1
                );
            }
            // Parsed names carry no separate prefix, so AddPrefix returns names unchanged.
            orignalVariablesInEquationPrefixWithDot = null;
            OriginalVarNamesInEquation = new HashSet<string>(VarNamesInEquation);
            // This must run after BuildExpressionAndUpdateMap. The residual build reads
            // EqnExpression, variableMaps and VarNamesInEquation.
            ConvertEquationToResidualExpression(EqnExpression, body);
        }

        /// <summary>
        /// Copies every output of the formula compiler onto this instance and returns the parsed
        /// expression.
        /// </summary>
        private Expression<Func<double[], bool>> BuildExpressionAndUpdateMap(string prefix, string body, bool preservedCase)
        {
            var responseData = FormulaCompiler.BuildExpression(prefix, body, preservedCase);
            EqnExpression = responseData.Expression;
            // This goes through the property setter so the original-name snapshot is taken too.
            VariableMaps = responseData.VariableMaps;
            VarNamesInEquation = responseData.VariableNames;
            DerNamesInEquation = responseData.DerVariableNames;
            TearNamesInEquation = responseData.TearVariableNames;
            VariblesBothTearAndNonTear = responseData.NonTornVariableNames;
            HorizontalVarNamesMap = responseData.HorizontalVarNamesMap;
            this.SetInfo = responseData.SetInfo;
            TotalizedVariableNames = responseData.TotalizedVariableNames;
            SetVariablesMap = responseData.SetVariablesMap;
            return EqnExpression;
        }

        /// <summary>
        /// Builds an equation from an already transformed expression. Unlike the other
        /// constructors, zero variables is not an error here: the instance is left with no
        /// residual, formula or derivatives.
        /// </summary>
        private SolnEquation(string name, Expression<Func<double[], bool>> eqn, Dictionary<int, string> vmap, HashSet<string> varNames, HashSet<string> derNames, HashSet<string> tearNames, HashSet<string> nontearNames, string body)
        {
            eqn.ThrowIfNullArgument("eqn", "SolnEquation constructor");

            Name = name;

            UpdateSolnEquationVariables(eqn, vmap, varNames, derNames, tearNames, nontearNames);

            if (VarNamesInEquation.Count == 0)
            {
                return;
            }

            // instance = true drops EqnExpression and ResidExpression once the residual is built.
            ConvertEquationToResidualExpression(eqn, body, true);
        }

        /// <summary>
        /// The residExp argument is not used. Conversion always starts from this instance's
        /// ResidExpression.
        /// </summary>
        public Expression<Func<double[], int[], double>> ConvertToResidualExpression(Expression<Func<double[], double>> residExp)
        {
            return new ConvertToIndexVisitor(ResidExpression).Convert();
        }

        /// <summary>
        /// Replaces the maps and name lists in one step and resets the original-name data. The new
        /// map therefore becomes the renaming baseline.
        /// </summary>
        private void UpdateSolnEquationVariables(
            Expression<Func<double[], bool>> eqn,
            Dictionary<int, string> vmap,
            HashSet<string> varNames,
            HashSet<string> derNames,
            HashSet<string> tearNames,
            HashSet<string> variblesBothTearAndNonTearNames)
        {
            VariableMaps = vmap;
            VarNamesInEquation = varNames;
            DerNamesInEquation = derNames;
            TearNamesInEquation = tearNames;
            VariblesBothTearAndNonTear = variblesBothTearAndNonTearNames;

            EqnExpression = eqn;
            orignalVariablesInEquationPrefixWithDot = null; // reset...variable maps now have non-parameterized names
            // This is a fresh copy, so later edits to VarNamesInEquation do not change the
            // originals.
            OriginalVarNamesInEquation = new HashSet<string>();
            foreach (var vn in VarNamesInEquation)
            {
                OriginalVarNamesInEquation.Add(vn);
            }
        }

        /// <summary>
        /// Sets Formula, then takes Residual, Derivative and ResidExpression from the shared cache.
        /// They are built on first use of the key.
        /// </summary>
        private void ConvertEquationToResidualExpression(Expression<Func<double[], bool>> eqn, string body, bool instance = false)
        {
            // An empty or null body falls back to the expression's own text.
            Formula = (string.IsNullOrEmpty(body)) ? eqn.Body.ToString() : body;
            var key = eqn.GetResidualCacheKey();
            // The flag stays true unless this call's factory is the one that runs. A Lazy created
            // by another call never runs this closure.
            var foundInCache = true;
            var convertedTPL = ResidualsCache.GetOrAdd(
                key,
                _ => new Lazy<Tuple<FunctionFormula, Expression<Func<double[], double>>, Dictionary<int, FunctionFormula>>>(() =>
                {
                    // The factory assigns straight onto this instance, so the copy-from-cache
                    // block below is skipped.
                    foundInCache = false;
                    var e = new ConvertToResidVisitor().Visit(eqn.Body);
                    ResidExpression = Expression.Lambda<Func<double[], double>>(e, eqn.Parameters);
                    var residFlatExp = new ConvertToIndexVisitor(ResidExpression).Convert();
                    this.Residual = new FunctionFormula(residFlatExp);
                    // This must come before ResidExpression is cleared. SetupDerivative
                    // differentiates ResidExpression.Body.
                    DerivativeExact();
                    //at the end of building ResidExpression, we no longer need 
                    //the EqnExpression so we set it to null to save memory, only if it is an instance of the equation
                    ResidExpression = instance ? null : ResidExpression;
                    EqnExpression = instance ? null : EqnExpression;
                    return Tuple.Create(Residual, ResidExpression, Derivative);
                })).Value;
            // The cached Derivative dictionary is assigned by reference, not copied.
            if (foundInCache)
            {
                ResidExpression = convertedTPL.Item2;
                EqnExpression = instance ? null : EqnExpression;
                this.Residual = convertedTPL.Item1;
                this.Derivative = convertedTPL.Item3;
            }
        }

        /// <summary>
        /// Copy constructor giving the new name.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="baseEquation">Base equation.</param>
        /// <param name="vmap">Variable maps.</param>
        /// <param name="varNames">Variable names</param>
        /// <param name="derNames">Derive name.</param>
        /// <param name="tearNames">Tear names.</param>
        /// <param name="nontearNames">Non tear names</param>
        /// <param name="body">Body.</param>
        private SolnEquation(string name, ISolnEquation baseEquation, Dictionary<int, string> vmap, HashSet<string> varNames, HashSet<string> derNames, HashSet<string> tearNames, HashSet<string> nontearNames, string body)
        {
            // Keeps the base equation's expression, residual and derivatives by reference. Only
            // the names, maps and formula are new.
            Name = name;

            UpdateSolnEquationVariables(baseEquation.EqnExpression, vmap, varNames, derNames, tearNames, nontearNames);

            if (VarNamesInEquation.Count == 0)
            {
                throw new ParserException(
                    string.Format(CultureInfo.InvariantCulture,
                        "Equation has no variables. Expression = '{0}'",
                        this.EqnExpression),
                    null,
                    body,
                    -1
                );
            }
            // An empty body falls back to the expression text.
            Formula = (string.IsNullOrEmpty(body) ? EqnExpression.Body.ToString() : body);
            this.ResidExpression = baseEquation.ResidExpression;
            this.Residual = baseEquation.Residual;
            this.Derivative = baseEquation.Derivative;
            // Copies the status sink so expanded equations report to the same place as their base.
            this.NotifyStatus = baseEquation.NotifyStatus;
        }

        /// <summary>
        /// Clone a new equation from the passed one making it reference it 
        /// in all of its content.  This basically creates a copy of the current
        /// equation that can be added to an iterator expansion.
        /// </summary>
        /// <param name="prefix">Prefix to all contained variables</param>
        /// <param name="name">Name of the new derived equation.</param>
        /// <param name="solnEquation">The solution equation.</param>
        public SolnEquation(string prefix, string name, ISolnEquation solnEquation)
        {
            // Shares everything compiled from the source equation. Only the names are rewritten,
            // and only when prefix is not null.
            Name = name;
            EqnExpression = solnEquation.EqnExpression;
            if (prefix != null)
            {
                // Slot keys stay the same because the compiled residual indexes by slot. Only the
                // names gain the prefix.
                this.VariableMaps = GetVariableMapsFromTemplate(prefix, solnEquation.VariableMaps);
                this.VarNamesInEquation = UpdateNamesWithPrefix(prefix, solnEquation.VarNamesInEquation);
                this.DerNamesInEquation = UpdateNamesWithPrefix(prefix, solnEquation.DerNamesInEquation);
                this.TearNamesInEquation = UpdateNamesWithPrefix(prefix, solnEquation.TearNamesInEquation);
                // Totalized names are copied without the prefix.
                this.TotalizedVariableNames = solnEquation.TotalizedVariableNames;
                this.VariblesBothTearAndNonTear = UpdateNamesWithPrefix(prefix, solnEquation.VariblesBothTearAndNonTear);
                HorizontalVarNamesMap = new Dictionary<int, string>();
                foreach (var item in solnEquation.HorizontalVarNamesMap)
                {
                    // Unlike the other lists, the prefix here keeps its original case.
                    string varName = prefix + "." + item.Value;
                    HorizontalVarNamesMap[item.Key] = varName;
                }

                // Save the original variable names in the equation so that solver error messages can provide accurate
                // information. The variables in the other name lists are not saved, because their use in the code is
                // only to test that they are in the list, and if the expanded name is not found in such a list, then
                //  the original name is used.
                orignalVariablesInEquationPrefixWithDot = prefix.ToLowerInvariant() + ".";
                OriginalVarNamesInEquation = solnEquation.VarNamesInEquation;
            }
            ResidExpression = solnEquation.ResidExpression;
            Residual = solnEquation.Residual;
            Derivative = solnEquation.Derivative;
            Formula = solnEquation.Formula;
            this.NotifyStatus = solnEquation.NotifyStatus;
        }

        /// <summary>
        /// Turns an original variable name into the name used in this expanded equation. With
        /// prefix "Unit1", "t" becomes "unit1.t".
        /// </summary>
        public string AddPrefix(string v)
        {

            // It is ok if this instance was not created with a prefix. The variables in the name lists would not
            // have been updated with prefixes, so needing to find the prefix with the variable names will only occur
            // for a non-empty prefix.
            if (orignalVariablesInEquationPrefixWithDot == null)
            {
                return v;
            }
            return orignalVariablesInEquationPrefixWithDot + v;
        }

        /// <summary>
        /// The number of characters to strip from an expanded name to get back the original. It is
        /// 0 when there is no prefix.
        /// </summary>
        public int PrefixLength
        {
            get
            {
                return (orignalVariablesInEquationPrefixWithDot == null) ? 0 : orignalVariablesInEquationPrefixWithDot.Length;
            }
        }

        /// <summary>
        /// Adds the lowercased prefix after any tear marker, so the marker stays first. Prefix "A"
        /// turns "tear_x" into "tear_a.x" and "y" into "a.y".
        /// </summary>
        private static Dictionary<int, string> GetVariableMapsFromTemplate(string prefix, Dictionary<int, string> variableMapTemplate)
        {
            var newMaps = new Dictionary<int, string>();
            var tearLen = SolnEquation.Tear.Length;

            foreach (var element in variableMapTemplate)
            {
                // The name must be longer than the marker. A name that is exactly "tear_" is
                // prefixed like an ordinary name.
                if ((element.Value.Length > tearLen)
                    && ((element.Value.Substring(0, tearLen) == SolnEquation.Tear)))
                {
                    var newTearName = SolnEquation.Tear + prefix.ToLowerInvariant() + "." + element.Value.Substring(tearLen);
                    newMaps.Add(element.Key, newTearName);
                }
                else
                {
                    var newName = prefix.ToLowerInvariant() + "." + element.Value;
                    newMaps.Add(element.Key, newName);
                }
            }

            return newMaps;
        }

        /// <summary>
        /// Create new variable list with prefixes added.
        /// </summary>
        /// <param name="prefix">Prefix to be added.</param>
        /// <param name="names">Names to be updated.</param>
        /// <returns>The updated prefix list.</returns>
        private static HashSet<string> UpdateNamesWithPrefix(string prefix, IEnumerable<string> names)
        {
            if (names != null)
            {
                prefix = prefix.ToLowerInvariant() + ".";
                var newNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (var eachElement in names)
                {
                    var newName = prefix + eachElement;
                    newNames.Add(newName);
                }
                return newNames;
            }
            return null;
        }

        /// <summary>
        /// Convert a solution equation to an iterative solution equation effectively expanding it ultimately into multiple
        /// equations. This path is largely obsolete. Just covers the iteratorNames.Length != 2
        /// </summary>
        /// <param name="prefix">The name to prefix all variables with.</param>
        /// <param name="name">Equation name</param>
        /// <param name="baseEquation">Ordinary base equation being converted.</param>
        /// <param name="indexName">The name of the index being expanded on.</param>
        /// <returns></returns>
        public static SolnEquation SolnEquationFactory(
             string prefix,
             string name,
             ISolnEquation baseEquation,
             string indexName,
             Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            // variableName is passed both as the variable names and as the tear/non-tear list.
            var variableMaps = SetupVariableMapAndVariableNames(baseEquation, iteratorVarNames, out var variableName);

            var formula = EquationToStringVisitor.CreateFormula(prefix, baseEquation.EqnExpression.Body, varData: null, variableMaps);

            return new SolnEquation(
                name,
                baseEquation,
                variableMaps, variableName, // varNames
                baseEquation.DerNamesInEquation,
                baseEquation.TearNamesInEquation,
                variableName, //variblesBothTearAndNonTear
                formula);
        }

        //iteratorVarNames set in the iterator parsing visitory with segment "a.b[i].c" -> "a.b[1].c
        // index may be 1-based while the variable map (and its indexes) is 0-based. We can override the map with the name computed from index, when we expand over the values. However, if an equation has no vars indexed with the iterator, such an equation can only contain the base var and nothing above it, which is  similar to the non iterate version of the equation. (we only adjusted for base name)
        private static Dictionary<int, string> SetupVariableMapAndVariableNames(ISolnEquation baseEquation, IReadOnlyDictionary<string, Tuple<string, bool>> iteratorVarNames, out HashSet<string> variableName)
        {
            var variableMaps = new Dictionary<int, string>();
            variableName = new HashSet<string>();

            foreach (var baseVar in baseEquation.VariableMaps)
            {
                variableMaps.Add(baseVar.Key, baseVar.Value);
                if (iteratorVarNames.TryGetValue(baseVar.Value, out var newVar))
                {
                    variableMaps[baseVar.Key] = newVar.Item1;// item1 is the new name
                }
            }
            foreach (var baseVar in baseEquation.VarNamesInEquation)
            {
                variableName.Add(iteratorVarNames.TryGetValue(baseVar, out var newVar) ? newVar.Item1 : baseVar); // item1 is the new name
            }
            return variableMaps;
        }

        /// <summary>
        /// Convert a solution equation to an iterative solution equation effectively expanding it ultimately into multiple
        /// equations.
        /// </summary>
        /// <param name="prefix">The name to prefix all variables with.</param>
        /// <param name="name">Equation name</param>
        /// <param name="baseEquation">Ordinary base equation being converted.</param>
        /// <param name="varData">The iterator variable data.</param>
        /// <param name="indexName">The name of the index being expanded on.</param>
        /// <param name="equationExpansionType">The iterator number 1)If equations are to be expanded vertically 2)If equations are to be expanded horizontally</param>
        /// <param name="containerElementsIndexNames">If an equation contains the container as a whole or it is being iterated over</param>
        /// <returns></returns>
        public static (SolnEquation modifedSolnEquation, bool modified) SolnEquationFactory(
            string prefix,
             string name,
             ISolnEquation baseEquation,
             Dictionary<string, IVariableInfo> varData,
             string indexName,
             int equationExpansionType = 1,
             Dictionary<string, List<string>> containerElementsIndexNames = null,
             Dictionary<string, Tuple<string, bool>> iteratorVarNames = null)
        {
            SolnEquation newEquation;
            bool modified = true;
            bool horizontal = (equationExpansionType == 2 || equationExpansionType == 4);
            if (horizontal)
            {
                (newEquation, modified) =
                    SolnEquationForHorizontalExpansionOfEquation(
                      prefix,
                      name,
                      baseEquation,
                      varData,
                      indexName,
                      containerElementsIndexNames,
                      iteratorVarNames);
            }
            else
                newEquation =
                    SolnEquationForVerticalExpansionOfEquation(
                        prefix,
                        name,
                        baseEquation,
                        varData,
                        indexName,
                        containerElementsIndexNames,
                        iteratorVarNames);

            return (newEquation, modified);
        }

        /// <summary>
        /// Builds an equation with totalized names substituted. It also overwrites the base
        /// equation's maps and lists with the totalized ones, so the base must be a SolnEquation or
        /// the cast throws.
        /// </summary>
        public static ISolnEquation MakeTotalizedSolnEqn(
            string prefix,
            ISolnEquation baseSolnEquation,
            IDictionary<string, IList<string>> totalizedVarNames)
        {
            var totalizedVisitor = new TotalizedVariableNamesVisitor(prefix, baseSolnEquation.VariableMaps, totalizedVarNames);
            var tEqn = (Expression<Func<double[], bool>>)totalizedVisitor.Visit(baseSolnEquation.EqnExpression);

            var tVarNames = new HashSet<string>();
            foreach (var indexAndName in totalizedVisitor.VariableMap)
            {
                tVarNames.Add(indexAndName.Value);
            }

            // The cast assumes the visitor's map is a Dictionary<int, string>.
            var tVarMap = (Dictionary<int, string>)totalizedVisitor.VariableMap; // Renamed just for clarity with the names (this the variable maps as a dictionary).

            var formula = EquationToStringVisitor.CreateFormula(null, tEqn.Body, varData: null, tVarMap);

            // Update derNames, tearNames and variblesBothTearAndNoneTear
            // Hint: We need to pass varData to UpdateEquationVariableNames when iterators exist.  But since this path is not used, we do not need to worry for now...
            var derNames = SetUpAllNamesInEquation(baseSolnEquation, varData: null, indexName: null, tVarMap, tVarNames,
                out var tearNames, out var tVariblesBothTearAndNonTearNames);

            var eqn = new SolnEquation(// This is a reassembly of a new equation, just like in the next constructor. The name has to be set at construction time.
                name: baseSolnEquation.Name,
                eqn: tEqn,
                vmap: tVarMap,
                varNames: tVarNames,
                derNames: derNames,
                tearNames: tearNames,
                tVariblesBothTearAndNonTearNames,
                body: formula);

            // Update base equation's lists to include totalized names.
            ((SolnEquation)baseSolnEquation).UpdateSolnEquationVariables(baseSolnEquation.EqnExpression,
                tVarMap, tVarNames, derNames, tearNames, tVariblesBothTearAndNonTearNames);

            return eqn;
        }

        /// <summary>
        /// Appends the index to indexed variables in the map and name lists. It then shares the
        /// base residual, because slots are unchanged.
        /// </summary>
        private static SolnEquation SolnEquationForVerticalExpansionOfEquation(
            string prefix,
            string name,
            ISolnEquation baseEquation,
            Dictionary<string, IVariableInfo> varData,
            string indexName,
            Dictionary<string, List<string>> containerElementsIndexNames,
            Dictionary<string, Tuple<string, bool>> iteratorVarNames = null)
        {

            Dictionary<int, string> variableMaps;
            if (iteratorVarNames != null)
            {
                variableMaps = SetupVariableMapAndVariableNames(baseEquation, iteratorVarNames, out var tmpVarNames);
            }
            else
            {
                variableMaps = new Dictionary<int, string>();
            }

            //update OriginalName and get formula
            var indexNameLower = indexName.ToLowerInvariant();
            SetUpVariableMapFromBaseEquation(baseEquation, indexNameLower, varData, variableMaps, iteratorVarNames);

            var formula = EquationToStringVisitor.CreateFormula(prefix, baseEquation.EqnExpression.Body, varData, variableMaps, containerElementsIndexNames, indexName);
            //if the equation has Variables with Type Container excluding the case where one equation is there with the total container as its only variable
            var variablesWithTypeContainer = varData.Where(x => x.Value.VarType == VariableVectorType.ContainerVector).ToArray();
            // If a container-vector variable is present alongside other variables, the formula is
            // reparsed into a new equation rather than sharing the base residual. An equation
            // whose only variable is the container does not take this path.
            if (variablesWithTypeContainer.Length != 0 && baseEquation.VarNamesInEquation.Count > 1)
            {
                return new SolnEquation(
                  prefix,
                  name,
                  formula);
            }
            var variableName = new HashSet<string>();
            var derNames = new HashSet<string>();
            var tearNames = new HashSet<string>();
            var variblesBothTearAndNonTearNames = new HashSet<string>();

            UpdateNamesFromBaseEquation(indexNameLower, varData, baseEquation.VarNamesInEquation, variableName, iteratorVarNames);
            UpdateNamesFromBaseEquation(indexNameLower, varData, baseEquation.DerNamesInEquation, derNames);
            UpdateNamesFromBaseEquation(indexNameLower, varData, baseEquation.TearNamesInEquation, tearNames);
            UpdateNamesFromBaseEquation(indexNameLower, varData, baseEquation.VariblesBothTearAndNonTear, variblesBothTearAndNonTearNames);

            return new SolnEquation(
                name,
                baseEquation,
                variableMaps, variableName,
                derNames,
                tearNames,
                variblesBothTearAndNonTearNames,
                body: formula);
        }

        /// <summary>
        /// Adds each base name to variableNames in its expanded form. Container variables get the
        /// index moved before the last segment, other indexed variables get "[index]" appended,
        /// iterator variables take their mapped name, and anything else is copied unchanged. A null
        /// list adds nothing.
        /// </summary>
        private static void UpdateNamesFromBaseEquation(
            string lowerIndexName,
            IReadOnlyDictionary<string, IVariableInfo> varData,
            IEnumerable<string> baseNames,
            HashSet<string> variableNames,
            IReadOnlyDictionary<string, Tuple<string, bool>> iteratorVarNames = null)
        {
            if (baseNames == null) return;

            var iterator = "[" + lowerIndexName + "]";

            foreach (var name in baseNames)
            {
                //check if variable exists in the iterator variances list
                if (varData.TryGetValue(name, out var vInfo) && vInfo.VarType == VariableVectorType.Container)
                {
                    var newName = SetUpContainerElementVariableName(lowerIndexName, name);
                    variableNames.Add(newName);
                    continue;
                }
                if (varData.ContainsKey(name))
                {
                    variableNames.Add(name + iterator);
                    continue;
                }
                //if it is part of the iterated variable names list then add it as well
                if (iteratorVarNames != null && iteratorVarNames.TryGetValue(name, out var newVar))
                {
                    var oldname = newVar.Item1;//a.ConcentrationIn[firstIndex] -> Formula.Interpreter.Test_NestedIterationWhichHasContainer
                    var lastDotIdx = oldname.LastIndexOf('.');
                    // Item2 asks for the index to be appended. It is only appended when the last
                    // dotted segment has no '[' yet, so an index is never added twice.
                    if (oldname.IndexOf('[', lastDotIdx) == -1 && newVar.Item2)
                    {
                        oldname = newVar.Item1 + iterator;
                    }
                    var nameWithoutIterator = GetVariableNameAfterRemovingIterator(name);
                    // The container test uses the name with its last "[...]" removed.
                    if (varData.TryGetValue(nameWithoutIterator, out vInfo) && vInfo.VarType == VariableVectorType.Container)
                    {
                        var newName = SetUpContainerElementVariableName(lowerIndexName, oldname);
                        variableNames.Add(newName);
                        continue;
                    }
                    variableNames.Add(oldname);
                }
                else
                {
                    variableNames.Add(name);
                }
            }
        }

        /// <summary>
        /// Moves the index onto the second-to-last segment. With index "i", "a.b.c" becomes
        /// "a.b[i].c" and "a.Reactant" becomes "a[i].Reactant". A name with no dot is returned
        /// unchanged.
        /// </summary>
        private static string SetUpContainerElementVariableName(string lowerIndexName, string baseName)
        {
            //f.Reactant[reactant] = COMPUTE(kr*pow(a.Reactant[reactant],3))
            //base name : kr
            //iterator variance : a.Reactant[reactant]
            //the above can not be handled directly so we convert the iterator variable into a.Chem.Reactant[reactant] and the baseName 'kr' is converted into kr[reactant]
            var names = baseName.Split(new char[] { '.' });
            var count = names.Length;
            var newName = string.Empty;
            for (int i = 0; i < names.Length; i++)
            {
                if (i == count - 2)
                {
                    newName += names[i] + "[" + lowerIndexName + "].";
                    continue;
                }
                if (i == count - 1)
                {
                    newName += names[i];
                    continue;
                }
                newName += names[i] + ".";
            }
            return newName;
        }

        /// <summary>
        /// Strips everything from the last '['. "x[i]" becomes "x". A '[' at position 0 is left in
        /// place.
        /// </summary>
        private static string GetVariableNameAfterRemovingIterator(string varName)
        {
            var nameToSearchIn = varName;
            var lastopeningBracketIndex = nameToSearchIn.LastIndexOf('[');//its iterator[index]
            if (lastopeningBracketIndex > 0)
            {
                nameToSearchIn = nameToSearchIn.Substring(0, lastopeningBracketIndex);
            }

            return nameToSearchIn;

        }

        /// <summary>
        /// Writes the indexed name for each slot into variableMaps. Entries already there from the
        /// iterator setup are kept unless an indexed rule applies. A tear name counts as indexed
        /// when the name without "tear_" is in varData.
        /// </summary>
        private static void SetUpVariableMapFromBaseEquation(
            ISolnEquation baseEquation,
            string indexName,
            IReadOnlyDictionary<string,
            IVariableInfo> varData,
            Dictionary<int, string> variableMaps,
             IReadOnlyDictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            //SimpleTear
            var tearLen = SolnEquation.Tear.Length;
            var indexToUse = "[" + indexName + "]";
            foreach (var baseVar in baseEquation.VariableMaps)
            {
                //if variable exists in variance list
                if (varData.TryGetValue(baseVar.Value, out var vInfo) && vInfo.VarType == VariableVectorType.Container)
                {
                    var newName = SetUpContainerElementVariableName(indexName, baseVar.Value);
                    variableMaps[baseVar.Key] = newName;
                }
                else if (varData.ContainsKey(baseVar.Value)
                    || (baseVar.Value.Length > tearLen) && (baseVar.Value.Substring(0, tearLen) == SolnEquation.Tear) && varData.ContainsKey(baseVar.Value.Substring(tearLen)))
                {
                    variableMaps[baseVar.Key] = baseVar.Value + indexToUse;
                }
                else if (iteratorVarNames != null && iteratorVarNames.TryGetValue(baseVar.Value, out var newVar))
                {
                    var oldname = newVar.Item1;//a.ConcentrationIn[firstIndex] -> Formula.Interpreter.Test_NestedIterationWhichHasContainer
                    var lastDotIdx = oldname.LastIndexOf('.');
                    // The same rule as in UpdateNamesFromBaseEquation: add the index only if the
                    // last segment has none.
                    if (oldname.IndexOf('[', lastDotIdx) == -1 && newVar.Item2)
                    {
                        oldname = newVar.Item1 + indexToUse;
                    }

                    variableMaps[baseVar.Key] = oldname;

                    var nameWithoutIterator = GetVariableNameAfterRemovingIterator(baseVar.Value);
                    if (varData.TryGetValue(nameWithoutIterator, out  vInfo) && vInfo.VarType == VariableVectorType.Container)
                    {
                        var newName = SetUpContainerElementVariableName(indexName, oldname);
                        variableMaps[baseVar.Key] = newName;
                    }
                }
                else if (!variableMaps.ContainsKey(baseVar.Key))
                {
                    variableMaps.Add(baseVar.Key, baseVar.Value);
                }
            }
        }

        /// <summary>
        /// Rewrites the expression itself with the visitor. The result gets a freshly built
        /// residual keyed on the new expression, unlike vertical expansion, which shares the base
        /// residual.
        /// </summary>
        private static (SolnEquation,bool) SolnEquationForHorizontalExpansionOfEquation(
             string prefix,
             string name,
             ISolnEquation baseEquation,
             Dictionary<string, IVariableInfo> varData,
             string indexName,
             Dictionary<string, List<string>> containerElementsIndexNames,
             Dictionary<string, Tuple<string, bool>> iteratorVarNames = null)
        {
            HashSet<string> variableName;
            Dictionary<int, string> variableMaps = new Dictionary<int, string>();
            var baseMap = baseEquation.VariableMaps;

            if (iteratorVarNames != null)
            {
                baseMap = SetupVariableMapAndVariableNames(baseEquation, iteratorVarNames, out variableName);
            }
            // This discards the names from SetupVariableMapAndVariableNames. Only its map,
            // baseMap, is kept, and the names are rebuilt from variableMaps below.
            variableName = new HashSet<string>();

            //get the expression after modification
            var (expression, modified) =
                IndexBasedVariableNamesVisitor.CreateExpression1(
                    baseEquation.EqnExpression.Body,
                    varData,
                    indexName,
                    variableMaps,
                    baseMap,
                    baseEquation.HorizontalVarNamesMap,
                    containerElementsIndexNames,
                    iteratorVarNames);
            var eqnExpression = Expression.Lambda<Func<double[], bool>>(expression, baseEquation.EqnExpression.Parameters);

            //get derNames,tearNames and and variblesBothTearAndNoneTear lists and update variable map
            var derNames = SetUpAllNamesInEquation(baseEquation, varData, indexName, variableMaps, variableName,
                out var tearNames, out var variblesBothTearAndNonTearNames);

            //get the formula for the string
            var formula = EquationToStringVisitor.CreateFormula(prefix, eqnExpression.Body, varData, variableMaps, containerElementsIndexNames);

            return (new SolnEquation(name, eqnExpression, variableMaps, variableName, derNames, tearNames, variblesBothTearAndNonTearNames, formula)
            {
                NotifyStatus = baseEquation.NotifyStatus
            }, modified);

        }

        /// <summary>
        /// Fills variableName from the final map, then removes derivative names that are not also
        /// plain variables, with the index appended when there is one. It returns derivative, tear
        /// and both-kinds lists with "[index]" added where the variable lists that index.
        /// </summary>
        private static HashSet<string> SetUpAllNamesInEquation(
            ISolnEquation baseEquation,
            Dictionary<string, IVariableInfo> varData,
            string indexName,
            IDictionary<int, string> variableMaps,
            HashSet<string> variableName,
            out HashSet<string> tearNames,
            out HashSet<string> variableBothTearAndNoneTear)
        {
            foreach (var item in variableMaps)
            {
                variableName.Add(item.Value);
            }

            if (!baseEquation.DerNamesInEquation.IsNullOrEmpty())
            {
                var derNamesNotInEquation = baseEquation.DerNamesInEquation.Except(baseEquation.VarNamesInEquation).ToList();
                
                if (!indexName.IsNullOrEmpty())
                {
                    for (int stateIndex = 0; stateIndex < derNamesNotInEquation.Count; stateIndex++)
                    {
                        // Lowercased to match the index text the visitor wrote into the map.
                        derNamesNotInEquation[stateIndex] = derNamesNotInEquation[stateIndex] + "[" + indexName.ToLower(CultureInfo.InvariantCulture) + "]";
                    }
                }
                variableName.ExceptWith(derNamesNotInEquation);
            }
             
            var derNames = UpdateEquationVariableNames(varData, indexName, baseEquation.DerNamesInEquation);
            tearNames = UpdateEquationVariableNames(varData, indexName, baseEquation.TearNamesInEquation);
            variableBothTearAndNoneTear =
                UpdateEquationVariableNames(varData, indexName, baseEquation.VariblesBothTearAndNonTear);
            return derNames;
        }

        /// <summary>
        /// Appends "[index]" only when the variable's info lists that index. Names without info are
        /// copied unchanged. A null list returns null.
        /// </summary>
        private static HashSet<string> UpdateEquationVariableNames(Dictionary<string, IVariableInfo> varData, string indexName, HashSet<string> namesInEquationToCheck)
        {
            //Should check derivative as well as tear
            var newNames = new HashSet<string>();
            if (namesInEquationToCheck != null)
            {
                foreach (var varName in namesInEquationToCheck)
                {
                    if (varData.TryGetValue(varName, out var vInfo))
                    {
                        var variableInidex = vInfo.VariableIndices;
                        if (variableInidex != null && variableInidex.Contains(indexName))
                        {
                            var newName = varName + "[" + indexName + "]";
                            newNames.Add(newName);
                        }
                        else
                        {
                            newNames.Add(varName);
                        }
                    }
                    else
                    {
                        newNames.Add(varName);
                    }
                }
                return newNames;
            }
            return null;
        }

        /// <summary>
        /// Returns the formula of an equation object
        /// </summary>
        /// <param name="prefix">The unique id of the iterator sector</param>
        /// <param name="baseEquation">The equation whose equation index variables will be expanded</param>
        /// <param name="varData">variable names with their index names</param>
        /// <param name="indexName">the index name of the iterator</param>
        /// <param name="equationExpansionType">The type of equation expansion if it is done vertically or horizontally or both</param>
        /// <param name="containerElementsIndexNames">If an equation contains the container as a whole or it is being iterated over</param>       
        public static string EquationFormula(string prefix, ISolnEquation baseEquation, Dictionary<string, IVariableInfo> varData, string indexName, int equationExpansionType = 1, Dictionary<string, List<string>> containerElementsIndexNames = null)
        {
            var updatedMap = new Dictionary<int, string>();

            string formula;
            // The same horizontal test as in SolnEquationFactory: types 2 and 4.
            bool modified = (equationExpansionType == 2 || equationExpansionType == 4);
            if (modified)
            {
                //get the expression after modification and the formula for the string
                var eqnExpression = Expression.Lambda<Func<double[], bool>>(
                    IndexBasedVariableNamesVisitor.CreateExpression(baseEquation.EqnExpression.Body, varData, indexName, updatedMap, baseEquation.VariableMaps, baseEquation.HorizontalVarNamesMap, containerElementsIndexNames), baseEquation.ResidExpression.Parameters);
                formula = EquationToStringVisitor.CreateFormula(prefix, eqnExpression.Body, varData, updatedMap, containerElementsIndexNames);
            }
            else
            {
                var smallIndexName = indexName?.ToLowerInvariant();
                foreach (var baseVar in baseEquation.VariableMaps)
                {
                    if (varData.TryGetValue(baseVar.Value, out var vInfo) && vInfo.VarType == VariableVectorType.Container)
                    {
                        var newName = SetUpContainerElementVariableName(smallIndexName, baseVar.Value);
                        updatedMap.Add(baseVar.Key, newName);
                    }
                    else if (varData.ContainsKey(baseVar.Value))
                    {
                        updatedMap.Add(baseVar.Key, baseVar.Value + "[" + smallIndexName + "]");
                    }
                    else
                    {
                        updatedMap.Add(baseVar.Key, baseVar.Value);
                    }
                }
                formula = EquationToStringVisitor.CreateFormula(prefix, baseEquation.EqnExpression.Body, varData, updatedMap, containerElementsIndexNames);
            }
            return formula;
        }

        public int Index { get; set; }
        public IAnalyzeStatus NotifyStatus { get; set; }
        public string Name { get; set; }
        public bool ExpressionModified { get; set; }

        private readonly List<string> underivableVariables = new List<string>();
        public IEnumerable<string> UnderivableVariables
        {
            get { return underivableVariables; }
        }

        public bool HasUnderivableVariable
        {
            get { return underivableVariables.Count > 0; }
        }

        /// <summary>
        /// Returns an explicitly set message first. Otherwise, when there is a structural error, it
        /// builds and caches the message from the missing and invalid lists. The cache lasts until
        /// HasStructuralError is set to false or a new message is set.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (!String.IsNullOrEmpty(errorMsg))
                {
                    return errorMsg;
                }

                if (!HasStructuralError)
                {
                    return string.Empty;
                }
                var pooledStrBuilder = PooledStringBuilder.GetInstance();
                var builder = pooledStrBuilder.Builder;

                if (MissingVariablesCollection != null && MissingVariablesCollection.Count > 0)
                {
                    builder.AppendLine("The variable(s)/parameter(s) '{0}' in equation '{1}' were not found in the list of variables.".FormatWith(string.Join(",", MissingVariablesCollection), Name));
                }
                if (InvalidParametersCollection != null && InvalidParametersCollection.Count > 0)
                {
                    builder.AppendLine("Incorrect parameter data types: " + string.Join(", ", InvalidParametersCollection.Select(p => p)));
                }

                // The cached text no longer follows later changes to the missing or invalid lists.
                this.errorMsg = "Error: " + pooledStrBuilder.ToStringAndFree();

                return errorMsg;
            }
            private set
            {
                errorMsg = value;
            }
        }
        public List<string> MissingVariablesCollection { get; private set; }

        /// <summary>
        /// Parameters of the equation whose data types are incorrect.
        /// </summary>
        public List<string> InvalidParametersCollection { get; private set; }

        /// <summary>
        /// Stores a copy, so the caller's list can change afterwards without affecting this one.
        /// Null clears it.
        /// </summary>
        public void SetMissingVariablesCollection(List<string> variables)
        {
            if (variables != null)
            {
                this.MissingVariablesCollection = new List<string>(variables);
            }
            else
            {
                this.MissingVariablesCollection = null;
            }
        }

        public void SetInvalidParametersCollection(List<string> parameters)
        {
            if (parameters != null)
            {
                this.InvalidParametersCollection = new List<string>(parameters);
            }
            else
            {
                this.InvalidParametersCollection = null;
            }
        }
        public ErrorType EquationErrorType { get; private set; }

        /// <summary>
        /// Setting true marks the type as an equation error. Setting false clears the message and
        /// both error lists but leaves EquationErrorType as it is.
        /// </summary>
        public bool HasStructuralError
        {
            get
            {
                return this.hasStructuralError;
            }
            set
            {
                this.hasStructuralError = value;
                if (value)
                {
                    EquationErrorType = ErrorType.EquationError;
                }
                else
                {
                    errorMsg = string.Empty;
                    this.SetMissingVariablesCollection(null);
                    this.SetInvalidParametersCollection(null);
                }
            }
        }

        /// <summary>
        /// The main expression of the equation.
        /// </summary>
        public Expression<Func<double[], bool>> EqnExpression
        {
            get; private set;
        }

        public Expression<Func<double[], double>> ResidExpression
        {
            get; private set;
        }
        
        public virtual string Formula {
            get;
            protected set;
        }

        /// <summary>
        /// Lets callers assign a shared string instance to the formula.
        /// </summary>
        public void SetFormulaToAvoidDuplicateString(string formula)
        {
            this.Formula = formula;
        }

        public void ClearUnderivableVariables()
        {
            underivableVariables.Clear();
        }

        public void AddUnderivableVariable(string variableName)
        {
            underivableVariables.Add(variableName);
        }

        /// <summary>
        /// Returns the equation and derivative names that are absent from expectedVariableNames,
        /// compared without regard to case. Totalized names are added to the caller's collection
        /// first, so that collection is changed and must be writable.
        /// </summary>
        public IReadOnlyCollection<string> MissingVariables(ICollection<string> expectedVariableNames)
        {
            HashSet<string> namesInEquation = new HashSet<string>();
            namesInEquation.UnionWith(VarNamesInEquation);
            var derNamesInEquation = DerNamesInEquation;
            if (derNamesInEquation != null)
            {
                namesInEquation.UnionWith(derNamesInEquation);
            }

            this.SkipTotalizedVariables(expectedVariableNames);

            var missingNames = namesInEquation.Except(expectedVariableNames, StringComparer.OrdinalIgnoreCase);

            var newMissingNames = new HashSet<string>();
            foreach (var missingName in missingNames)
            {
                if (derNamesInEquation != null)
                {
                    // A missing name that maps to a known derivative name is reported under that
                    // derivative name, unless the derivative name itself is expected.
                    var dn = SolutionHelper.FindDerName(missingName);
                    var n = dn;
                    if ((dn != null) && derNamesInEquation.Contains(n, StringComparer.OrdinalIgnoreCase))
                    {
                        // skip if hasDot expanded name found
                        if (expectedVariableNames.Contains(n, StringComparer.OrdinalIgnoreCase)) continue;
                        newMissingNames.Add(n);
                        continue;
                    }
                }

                newMissingNames.Add(missingName);
            }
            return newMissingNames;
        }

        private void SkipTotalizedVariables(ICollection<string> expectedVariableNames)
        {
            // Add totalized names to the expected list because totalized names are a special case where the next
            // solver update pass will create the values when actual values are built.
            if ((expectedVariableNames != null) && (TotalizedVariableNames != null))
            {
                foreach (var totName in TotalizedVariableNames)
                {
                    expectedVariableNames.Add(totName);
                }
            }
        }

        /// <summary>
        /// The variable names used within the equation.  Each name
        /// will be accessible in the VariableMaps values list.  This
        /// list is used to determine the degrees of freedom of the
        /// solution vector.
        /// </summary>
        public HashSet<string> VarNamesInEquation { get; private set; }
        public Dictionary<int, string> HorizontalVarNamesMap { get; private set; }
        public Dictionary<string, ValueTuple<string, bool>> SetVariablesMap { get; private set; }
        public HashSet<string> OriginalVarNamesInEquation { get; private set; }
        public HashSet<string> DerNamesInEquation { get; private set; }

        public HashSet<string> TearNamesInEquation { get; private set; }

        public HashSet<string> VariblesBothTearAndNonTear { get; private set; }

        public HashSet<string> TotalizedVariableNames { get; private set; }

        /// <summary>
        /// The callback to set the error status of the solution engine.
        /// </summary>
        public Action<SolutionEngineErrorState> ErrorStateChangedCallback { get; set; }

        /// <summary>
        /// The getter always returns -1 and the setter always throws.
        /// </summary>
        public int EquationIndex
        {
            get { return -1; } // Not relevant, this is not something that is created programmatically more than once, except maybe in a simulation server issue that should be ok without research.
            set { throw new NotImplementedException(); }
        }

        public int[] ExternalVariableIndex { get { return null; } } // Not relevant, external variables are not allowed in this layer, and at any higher level the current version of code that refers to this does nothing that has meaning. It may be completely deleteable code in the future.

        public int[] Incidence { get; set; }

        public void SetWarning(bool status, string message)
        {
        }

        // IMPORTANT: Ensure that the variable maps are constructed before this is called

        public void DerivativeExact()
        {
            foreach (var pair in variableMaps)
            {
                var varName = pair.Value;
                if (!VarNamesInEquation.Contains(varName)) continue;
                var derExp = new ConvertToIndexVisitor(Expression.Lambda<Func<double[], double>>(SetupDerivative(varName), EqnExpression.Parameters));
                Derivative[pair.Key] = new FunctionFormula(derExp.Convert());
            }
        }

        private Expression SetupDerivative(string derName)
        {
            // A derivative that folds to a constant is replaced by a plain constant node.
            var derExp = new DerivativeExpressionVisitor(derName, variableMaps).Visit(ResidExpression.Body); // No need for conversion here.
            double d;
            if (derExp.IsConstantDoubleNode(out d))
            {
                derExp = Expression.Constant(d, typeof(double));
            }
            return derExp;
        }

        public override string ToString()
        {
            return "'{0}': '{1}'".FormatWith(Name, Formula);
        }

        /// <summary>
        /// Replaces "Param_0[k]" with the mapped name for readable text. The closing bracket is
        /// included in the match, so "Param_0[1]" does not match inside "Param_0[12]".
        /// </summary>
        public string ToShortString(string expressionBody)
        {
            var s = expressionBody;
            var prefix = "Param_0["; // Parameters have been brought into the expression by lambdas.
            foreach (var vm in VariableMaps)
            {
                var key = prefix + vm.Key.ToString() + "]";
                s = s.Replace(key, vm.Value);
            }
            // Remove beginning and ending parens if they are there around a whole equation.
            if ((s.Length > 2) && (s[0] == '(') && (s[s.Length - 1] == ')'))
            {
                s = s.Substring(1, s.Length - 2);
            }

            return s;
        }

        public IClosedFormSolvableEquationSet ParentEquationSet => null; 
        public bool IsPruned { get; set; }

        public string ToShortStringResid()
        {
            return ToShortString(ResidExpression.Body.ToString());
        }

        /// <summary>
        /// Sends the status only when the current type is an error. This also sets ErrorMessage,
        /// which then overrides the built message.
        /// </summary>
        public void SetErrorOnOwners()
        {
            if (!SolnEquationUtilities.IsError(EquationErrorType)) return;

            this.SetSolvedStatus(this.EquationErrorType, ErrorMessage);
        }

        /// <summary>
        /// Notifies before storing the status. A non-None status must come with a message.
        /// </summary>
        public void SetSolvedStatus(ErrorType solvedStatus, string message)
        {
            RaiseSolvedStateChangeEvent(solvedStatus);
            if (solvedStatus != ErrorType.None)
            {
                AssertUtilities.IsNotNullOrEmpty(message, "Message is missing from error of type {0}".FormatWith(solvedStatus.ToString()));
            }
            this.EquationErrorType = solvedStatus;
            this.ErrorMessage = message;
        }

        /// <summary>
        /// None resets the state. Otherwise the state is replaced only when it does not already
        /// hold every bit of the new state. The callback is called on every call, even when the
        /// state did not change.
        /// </summary>
        private void RaiseSolvedStateChangeEvent(ErrorType solvedStatus)
        {
            if (solvedStatus == ErrorType.None)
            {
                this.solutionEngineErrorState = SolutionEngineErrorState.None;
            }
            else
            {
                var combinedStatus = SolnEquationUtilities.ToSolutionEngineErrorState(solvedStatus);
                if ((this.solutionEngineErrorState & combinedStatus) != combinedStatus)
                {
                    this.solutionEngineErrorState = combinedStatus;
                }
            }

            if (this.ErrorStateChangedCallback != null)
            {
                this.ErrorStateChangedCallback(this.solutionEngineErrorState);
            }
        }

        /// <summary>
        /// Empties the lists in place but keeps them non-null.
        /// </summary>
        public virtual void PreDelete()
        {
            if (MissingVariablesCollection != null)
                MissingVariablesCollection.Clear();

            if (InvalidParametersCollection != null)
                InvalidParametersCollection.Clear();
        }

        /// <summary>
        /// count is the number of slots holding the old name. If other slots still use it, the old
        /// name stays and the new name is added. Otherwise the old name is swapped for the new one.
        /// </summary>
        private static void RemoveAddFromHashSet(HashSet<string> namesInEquation, KeyValuePair<string, string> pair, int count)
        {
            if(namesInEquation != null && namesInEquation.Contains(pair.Key))
            {
                if(count > 1)
                {
                    namesInEquation.Add(pair.Value);
                }
                else
                {
                    namesInEquation.Remove(pair.Key);
                    namesInEquation.Add(pair.Value);
                }
            }
        }

        /// <summary>
        /// Renames a variable by matching its original name against pair.Key. The slot key stays
        /// the same, so the compiled residual and derivatives stay valid. A matching tear name is
        /// renamed too.
        /// </summary>
        public void UpdateVariableMap(KeyValuePair<string, string> pair)
        {
            //In order to preserve the id of the parameter which was renamed we shouldn't update the key of the variableMaps
            var maps = VariableMaps.FirstOrDefault(x => this.originalVariableMaps[x.Key].Equals(pair.Key, StringComparison.OrdinalIgnoreCase));
            var id = VariableMaps[maps.Key];

            // Counted before the map changes. Example: slots 1 and 2 both hold "x" and slot 1 is
            // renamed, so count is 2 and "x" stays in the name lists.
            var count = VariableMaps.Values.Count(v => v == id);

            //Assigning new value
            VariableMaps.Remove(maps.Key);
            VariableMaps.Add(maps.Key, pair.Value);

            //If the parameter has tear, we need to remove the tear also. And give it the new name
            var variableName = maps.Value;
            // The tear is found by the current name, not the original one.
            var tearName = SolnEquation.Tear + variableName;
            var tear = VariableMaps.FirstOrDefault(x => x.Value == tearName);

            if (tear.Value != null)
            {
                var newTearName = SolnEquation.Tear + pair.Value;
                VariableMaps.Remove(tear.Key);
                VariableMaps.Add(tear.Key, newTearName);
            }

            // Removes the current name, not the original, from the name lists.
            var toRemoveOrAddpair = new KeyValuePair<string, string>(maps.Value, pair.Value);

            //Assigning new values in the residual list
            RemoveAddFromHashSet(DerNamesInEquation, toRemoveOrAddpair, count);

            RemoveAddFromHashSet(VarNamesInEquation, toRemoveOrAddpair, count);

            RemoveAddFromHashSet(TearNamesInEquation, toRemoveOrAddpair, count);

            RemoveAddFromHashSet(VariblesBothTearAndNonTear, toRemoveOrAddpair, count);
        }

    }
}
