/*
 * Turns one equation formula on a model or flowsheet into the solver equations it stands for. The
 * results live in a concurrent map from index name to EquationData, where the empty key holds the
 * scalar, unexpanded form. RealizeEquationArrayElements drives the work in order: it parses the
 * formula or reuses the template's parse, records each referenced variable with its index text,
 * classifies the equation by visiting the parse tree, and then rebuilds the map. The rebuilt map
 * has one entry per array element, one per iterator value, or a single scalar entry. baseEquation,
 * the variable list, the container name list and the expansion type are shared state that each
 * step reads and rewrites, so they must be refreshed before entries are rebuilt. Incompatible
 * array shapes fall back to the scalar entry with a specification error, and iterator values out
 * of range mark the affected element.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml.Linq;
using Ixvoto.Math;
using Ixvoto.Math.Parser;
using Ixvoto.Math.ParseTreeVisitors;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SetFunction = SimCentral.Server.LibraryManagement.Engineering.Variables.SetFunction;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Shared;
using SolutionEngine.Factory;
using EquationTemplate = SimCentral.Server.LibraryManagement.Engineering.Equations.EquationTemplate;
using Ixvoto.WWTG.Objects;

namespace SimCentral.Server.SimulationBuilding.Engineering.Equations
{
    /// <summary>
    /// Holds the parsed base equation and the per-element EquationData entries for one equation.
    /// Error reporting is gathered in a NonLeafErrorState that the Child...Changed methods at the
    /// end of the class feed.
    /// </summary>
    [DebuggerDisplay("{" + nameof(Name) + "} {" + nameof(Formula) + "} Equation Instance")]
    [Obsolete("Equation is deprecated in perf, replace with usage of NewCode.Equation")]
    public class EquationInstance : Equation, IErrorReport
    {
        /// <summary>
        /// The visitor-based checks set Horizontal, Vertical and HorizontalAndVertical from name
        /// counts, and DetermineAndValidateTargetVariableArray sets Vector when any array variable
        /// is present. None is an alias of Scalar, so the two compare equal.
        /// </summary>
        public enum EquationExpansionType
        {
            Scalar,
            Vector,
            Horizontal,
            Vertical,
            HorizontalAndVertical,
            None = Scalar,
        }

        /// <summary>
        /// Keyed by element index name, or by a running number for iterator elements; the
        /// empty-string key holds the scalar equation. AddEquationData uses GetOrAdd, so an
        /// existing key keeps its old entry, and callers must remove a key before re-adding it.
        /// </summary>
        private readonly ConcurrentDictionary<string, EquationData> equationDataDictionary = new ConcurrentDictionary<string, EquationData>();
        /// <summary>
        /// Each referenced variable paired with the index text that followed it in the formula, or
        /// null when it had none. AddVariable keeps the pairs unique, and GetVariables returns only
        /// the unindexed ones.
        /// </summary>
        private readonly List<System.Tuple<IVariableInstance, string>> variables = new List<System.Tuple<IVariableInstance, string>>();
        /// <summary>
        /// Parsed form of the whole formula, from which every element equation is generated. It is
        /// null after a parse failure, and the realize methods then stop after clearing entries.
        /// </summary>
        private ISolnEquation baseEquation;
        /// <summary>
        /// Current formula text. For templates with parameter-based indexes it is regenerated from
        /// the template formula with the parameter values substituted.
        /// </summary>
        private string formula;
        private readonly NonLeafErrorState errorState;
        /// <summary>
        /// Library template this instance was made from. It is null for instances built from a bare
        /// formula, which turns off container, iterator, set and subset handling.
        /// </summary>
        private SimCentral.Server.LibraryManagement.Engineering.Equations.EquationTemplate equationType;
        /// <summary>
        /// Prefix-qualified container variable names such as "M.Trays.T", built from the template.
        /// Null means no container expansion, and several paths set it to null when they fall back
        /// to a scalar equation.
        /// </summary>
        private string[] containerVariableNameList;
        /// <summary>
        /// Maps each pseudo-variable name to its index names and numeric values. It is passed as
        /// the FluidProperty set, where each entry becomes a FluidProperty VariableInfo.
        /// </summary>
        private Dictionary<string, Dictionary<string, double>> specialVarMapForPseudoVariables = new Dictionary<string, Dictionary<string, double>>();
        /// <summary>
        /// Result of the last classification. DetermineAndValidateTargetVariableArray and the
        /// visitor checks write it; IsEquationPartOfSolution, RemoveArrayEquations and the element
        /// builders read it.
        /// </summary>
        private EquationExpansionType equationExpansionType;
        /// <summary>
        /// Horizontal name map copied from the template's solver equation when containers are
        /// present; it is passed to every ExpansionNamesVisitor.
        /// </summary>
        private Dictionary<int, string> horizontalVariableMap;
        /// <summary>
        /// Set when component arrays use differing fluids or when vertical names disagree in
        /// dimension and port. When set, the scalar fallback runs and an error message is raised.
        /// </summary>
        private bool incompatibleArrayVariables;
        private HashSet<string> missingComponents;

        /// <summary>
        /// Combined with the expansion check in IsEquationPartOfSolution; it defaults to true.
        /// </summary>
        public override bool CanEquationBePartOfSolution { get; set; } = true;

        /// <summary>
        /// This is used for creating UdfStub for the Component Equation namearray (sum(), weightfrac, volfrac etc)
        /// </summary>
        internal EquationInstance(ISimObject owner, string name, string formula)
            : base(owner, name)
        {
            // No template is stored, so container, iterator and set features stay off. No entries
            // exist until Initialize or a realize call adds them.
            errorState = new NonLeafErrorState(this);
            this.formula = formula;
        }

        internal EquationInstance(ISimObject owner, string name, SimCentral.Server.LibraryManagement.Engineering.Equations.EquationTemplate source)
            : base(owner, name, source)
        {
            errorState = new NonLeafErrorState(this);
            // BaseSetUp must run before the formula steps. UpdateFormulaForParameterIndexes only
            // rewrites the formula when equationType is already set, and it starts from the
            // template formula.
            BaseSetUp(source);
            this.formula = source.Formula;
            UpdateFormulaForParameterIndexes();
            GetMapOfFluidPropertiesInEquation();
        }

        /// <summary>
        /// Stores the template and resets the expansion to Scalar. When the template lists
        /// container variables it also builds containerVariableNameList. It leaves the entries
        /// unchanged.
        /// </summary>
        public void BaseSetUp(SimCentral.Server.LibraryManagement.Engineering.Equations.EquationTemplate source)
        {
            equationType = source;
            equationExpansionType = EquationExpansionType.Scalar;

            if (HasContainerVariables)
                SetContainerVariableNames();
        }

        public SimCentral.Server.LibraryManagement.Engineering.Equations.EquationTemplate EquationTemplate { get { return equationType; } }

        /// <summary>
        /// True only while the last classification left the equation Scalar; Vector and every other
        /// kind count as array equations.
        /// </summary>
        public override bool IsScalar { get { return ExpansionType == EquationExpansionType.Scalar; } }

        /// <summary>
        /// Returns the first entry's solver equation, not baseEquation; the result is null when
        /// there are no entries.
        /// </summary>
        public override ISolnEquation GetBaseSolnEquation()
        {
            return SolnEquation;
        }

        /// <summary>
        /// Throws every time it is called, as do SolutionEquationElements and VariableNames.
        /// Element access on this class goes through EquationData, GetIndexName, GetFormula and
        /// GetVariableNames instead.
        /// </summary>
        public override IEnumerable<ISolnEquationElement> GetSolnEquationElements(ISimulationInternal simulation)
        {
            throw new NotImplementedException("This class is not supposed to be used in New perf code base");
        }

        public override IEnumerable<ISolnEquationElement> SolutionEquationElements
        {
            get { throw new NotImplementedException("This class is not supposed to be used in New perf code base"); }
        }

        public override HashSet<string> VariableNames
        {
            get { throw new NotImplementedException("This class is not supposed to be used in New perf code base"); }
        }

        public override void AssembleIntoXml(XNamespace ns, XContainer xmlElement)
        {
            xmlElement.Add(EquationImportExportMethods.AssembleSimulationXmlMsg(this, ns));
        }

        internal bool IncompatibleArrayVariables { get { return incompatibleArrayVariables; } }
        /// <summary>
        /// Rebuilds the whole list from the template on each call. For example, prefix "M" and
        /// container variable "Trays.T" give "M.Trays.T". The list order follows the template's
        /// HashSet enumeration.
        /// </summary>
        private void SetContainerVariableNames()
        {
            HashSet<string> containerVariableNames = equationType.ContainerVariableNames;
            containerVariableNameList = new string[containerVariableNames.Count];
            int i = 0;
            foreach (string v in containerVariableNames)
            {
                containerVariableNameList[i++] = EquationPrefix + "." + v;
            }
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        internal EquationInstance(ISimObject owner, string name, EquationInstance source)
            : base(owner, name, source)
        {
            // Only the formula and the entries are copied here. Each EquationData is cloned with
            // index -1 under the same key. This constructor leaves the template, base equation,
            // variable list and expansion type unset.
            errorState = new NonLeafErrorState(this);
            formula = source.formula;

            foreach (var varData in source.equationDataDictionary)
            {
                string key = varData.Key;
                EquationData value = varData.Value;
                var eqData = new EquationData(this, index: -1, source: value); // copy constructor
                AddEquationData(key, eqData);
            }
        }

        public void Initialize()
        {
            // Creates the scalar entry from the current formula, takes baseEquation from that
            // entry and fills the variable list.
            AddScalarFormula();
        }

        #region Overrides of Equation

        public override string Description
        {
            get { return equationType?.Description; }
            set
            {
            }
        }
        #region Implementation of IEquationView

        /// <summary>
        /// Exposes the live map for tests. EquationDataDictionaryAccessor also returns the live
        /// map, while EquationData returns a snapshot copy.
        /// </summary>
        public ConcurrentDictionary<string, EquationData> EquationDataDictionaryModifiableForTest
        {
            get { return equationDataDictionary; }
        }

        public IReadOnlyDictionary<string, EquationData> EquationDataDictionaryAccessor
        {
            get { return equationDataDictionary; }
        }

        /// <summary>
        /// A copy taken at call time, so callers can enumerate it while the instance removes or
        /// adds entries.
        /// </summary>
        public IReadOnlyDictionary<string, EquationData> EquationData { get { return new ConcurrentDictionary<string, EquationData>(equationDataDictionary); } }

        public override bool EquationError
        {
            // An equation with no entries counts as failed, as does one where any entry reports an
            // error.
            get { return equationDataDictionary.IsEmpty || equationDataDictionary.Values.Any(data => data.EquationError); }
        }

        public override ErrorType EquationErrorType
        {
            get
            {
                // Checks run in priority order. No entries, or an entry without a solver equation,
                // gives Unknown. Any solver error comes next, then the type of the first entry
                // with a non-None type, and otherwise None.
                if (equationDataDictionary.IsEmpty || equationDataDictionary.Values.Any(data => data.SolnEquation == null))
                    return ErrorType.Unknown;

                if (equationDataDictionary.Values.Any(data => data.ErrorState.HasSolverError))
                    return ErrorType.SolverError;
                
                var equationWithError = equationDataDictionary.Values.FirstOrDefault(e => e.SolnEquation.EquationErrorType != ErrorType.None);
                if (equationWithError != null)
                    return equationWithError.EquationErrorType;

                return ErrorType.None;
            }
        }

        /// <summary>
        /// Requires a template; an instance built from a bare formula never has container
        /// variables.
        /// </summary>
        public bool HasContainerVariables { get { return equationType != null && equationType.ContainerVariableNames.Count > 0; } }

        public bool HasVariablesBasedOnStreamList { get { return equationType != null && equationType.HasVariablesBasedOnStreamList; } }

        /// <summary>
        /// True when the template has at least one compiled iterator expression; this switches
        /// realization to the iterator paths.
        /// </summary>
        public bool HasIteratorVariables { get { return equationType?.VariableIteratorExpressionCompiledCode != null && equationType.VariableIteratorExpressionCompiledCode.Count > 0; } }

        public override string Formula
        {
            get { return formula; }
            set
            {
                // Setting the same text returns early, so nothing is reparsed. Otherwise the whole
                // expansion is rebuilt, and then each remaining entry is given the new raw
                // formula.
                if (formula == value) return;
                formula = value;

                RealizeEquationArrayElements();
                foreach (EquationData data in equationDataDictionary.Values) data.Formula = formula;
            }
        }

        public ISolnEquation BaseEquation { get { return baseEquation; } }


        /// <summary>
        /// <para>This property returns the ISolnEquation of the first equation data, or null when there is none.</para>
        /// </summary>
        public override ISolnEquation SolnEquation
        {
            get
            {
                // Which entry counts as first follows the concurrent dictionary's enumeration
                // order.
                if (equationDataDictionary.IsEmpty)
                    return null;

                return equationDataDictionary.Values.First().SolnEquation;
            }
            set
            {
                // Throws InvalidOperationException from First when there are no entries.
                equationDataDictionary.Values.First().SolnEquation = value;
            }
        }

        public override List<ISolnEquation> SolnEquations
        {
            get
            {
                // Skips entries without a solver equation and sorts by formula text, so the list
                // order doesn't depend on dictionary enumeration.
                return equationDataDictionary.Values
                    .Where(e => e.SolnEquation != null)
                    .Select(e => e.SolnEquation)
                    .OrderBy(e => e.Formula).ToList();
            }
        }

        public override string ToolTip
        {
            get
            {
                // A parser error short-circuits. A single entry reports its own message, and
                // several entries report a pointer to the child equations.
                if (errorState.HasParserError && SolnEquation != null)
                {
                    if (equationDataDictionary.Count <= 1)
                        return SolnEquation.ErrorMessage;
                    else
                        return "One or more array equations have errors.  Go to the child equation for additional information.";
                }

                var pooledStringBuilder = PooledStringBuilder.GetInstance();
                StringBuilder stringBuilder = pooledStringBuilder.Builder;
                string error;
                // Reading the tooltip can change equationExpansionType, because
                // VectorBasedOnComponentErrorMessage runs NeedsVerticalExpansion, which rewrites
                // the expansion type.
                if (EquationError && VectorBasedOnComponentErrorMessage(out error))
                    return error;
                
                // Otherwise the non-blank tooltips of all entries are joined with no separator,
                // and an empty result is reported as null.
                foreach (var equationData in equationDataDictionary.Values.Where(data => !string.IsNullOrWhiteSpace(data.ToolTip)))
                {
                    stringBuilder.Append(equationData.ToolTip);
                }
                var tooltip = pooledStringBuilder.ToStringAndFree();
                return tooltip.Length > 0 ? tooltip : null;
            }
        }

        public override IEnumerable<System.Tuple<IVariableInstance, string>> Variables
        {
            get { return variables; }
        } 
        #endregion


        /// <summary>
        /// Looks the name up in the model's variable dictionary. Unknown names are ignored, and a
        /// (variable, index) pair that is already present is not added again.
        /// </summary>
        private void AddVariable(ModelBase model, string name, string indexName)
        {
            if (model.VariableDictionary.TryGetSimObject(name, out var variable))
            {
                if (!variables.Any(e => e.Item1 == variable && e.Item2 == indexName))
                    variables.Add(Tuple.Create(variable, indexName));
            }
        }

        /// <summary>
        /// Walks the child models named by the key's path after the owner's name and returns the
        /// deepest model with the last segment as the variable name. Example: owner "FS.P1" and key
        /// "FS.P1.Sub.V" strip to "Sub.V", step into child "Sub", and return that model with name
        /// "V". It returns null when any segment isn't a ModelBase child.
        /// </summary>
        private static ModelBase GetModelAndUpdateName(ModelBase model, RelativeKey varName, out string name)
        {
            string ownerName = model.OriginalFullName + ".";
            var names = varName.OriginalFullName.Substring(ownerName.Length).Split('.');
            for (int i = 0; i < names.Length - 1; i++)
            {
                string partialName = names[i];
                if (model.TryGetChildByName(partialName, out var child) && (model = child as ModelBase) != null)
                {
                    continue;
                }

                model = null;
                break;
            }

            name = names.Last();
            return model;
        }

        /// <summary>
        /// Produces a message only when some entry is component-vectored and NeedsVerticalExpansion
        /// returns true for the component array names. The message text comes from
        /// CompBasedErrorMessage.
        /// </summary>
        private bool VectorBasedOnComponentErrorMessage(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (equationDataDictionary.Values.Any(data => data.VarDataVectorType == ArraySupportVectorType.Component))
            {
                var componentVarNameArray =
                    GetVariables(ArraySupportVectorType.Component).Select(var => var.FlattenName()).ToArray();
                HashSet<string> verticalExpansionVariables;
                HashSet<string> verticalBracketedExpansionVariables;
                if (NeedsVerticalExpansion(componentVarNameArray, out verticalExpansionVariables,
                    out verticalBracketedExpansionVariables))
                {
                    var componentBasedVariables = GetVariables(ArraySupportVectorType.Component).ToList();
                    if (CompBasedErrorMessage(ref errorMessage, componentBasedVariables))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any non-empty list yields true. Equal ArraySize on all variables gives the "did not
        /// solve" message, and differing sizes give the "cannot be created" message. For example,
        /// sizes 3 and 3 give the first, and 3 and 4 give the second.
        /// </summary>
        private static bool CompBasedErrorMessage(ref string errorMessage, List<IVariableInstance> compBasedVariables)
        {
            if (compBasedVariables.Count > 0)
            {
                var arraySize = compBasedVariables.First().ArraySize;
                if (compBasedVariables.All(var => Equals(var.ArraySize, arraySize)))
                {
                    errorMessage = "One or more array equations did not solve. Go to the child equation for additional information.";
                    return true;
                }

                errorMessage = "The array equations cannot be created because the array variables are incompatible.";
                return true;
            }

            return false;
        }

        #region Overrides of SimObject

        /// <summary>
        /// Entries are deleted through a snapshot before the map is cleared. Then the base equation
        /// is deleted and the variable list emptied, so no references to the removed variables
        /// remain here.
        /// </summary>
        public override void PreDelete()
        {
            base.PreDelete();
            foreach (EquationData equationData in EquationData.Values)
            {
                equationData.PreDelete();
            }

            ClearEquationData();
            baseEquation?.PreDelete();
            variables.Clear();
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            VisitEquationInstance(visitor as ISimObjectVisitor);
        }

        public void VisitEquationInstance(ISimObjectVisitor visitor)
        {
            visitor.VisitEquationInstance(this);
        }

        public override bool ClearParserError()
        {
            // The non-short-circuit | makes every entry clear its error even after one returns
            // true; the result is true if any entry changed.
            return equationDataDictionary.Values.Aggregate(false, (current, equationData) => current | equationData.ClearParserError());
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new EquationInstance(parent, newName, this);
        }
        #endregion Overrides of SimObject

        #endregion Overrides of Equation



        #region Private Members

        /// <summary>
        /// Only unindexed references count. A formula that uses X[1] therefore doesn't make X an
        /// array variable for expansion.
        /// </summary>
        private IEnumerable<IVariableInstance> GetVariables(ArraySupportVectorType vectorType)
        {
            return variables.Where(keyTuple => string.IsNullOrEmpty(keyTuple.Item2) &&
                                                keyTuple.Item1.VariableVectorType == vectorType)
                .Select(key => key.Item1);
        }

        /// <summary>
        /// Each call re-parses the formula into baseEquation and re-collects the variables before
        /// any expansion runs, so the expansion always works from the current formula and
        /// parameters.
        /// </summary>
        public void RealizeEquationArrayElements(bool needToSetupBaseEquation = true)
        {
            SetupBaseEquation();
            SetupVariableNamesInEquation();
            
            // With no parser error the full expansion runs and Revision is bumped.
            if (!errorState.HasParserError)
            {
                RealizeEquationArrayElementsForModel();
                Revision++;
                return;
            }
            
            //In case of Parser Errors we want to give the engineer to see atleast the scalar error, becauase it would lead to a scalar error after he fixes the parser error
            if (equationExpansionType != EquationExpansionType.Scalar)
            {
                RealizeEquationArrayElementsForModel();
                Revision++;
                return;
            }

            // A scalar equation with a parser error clears the incompatible flag and keeps only
            // the scalar entry, without bumping Revision.
            incompatibleArrayVariables = false;
            SetupScalarFormula();
        }

        /// <summary>
        /// <para>This method expands the formula, which the user has imposed on a model, into specific
        /// formulae for specific array elements (the vector and/or horizontal).
        /// The algorithm is best explained by showing an example of what it would do.
        /// If the user had in his model: <code>A = B + C</code>
        /// And for the sake of the example the model only had 1 port (the "_in" port, which was vectored) and 2 array elements: a and b
        /// Then we would get the equations:
        /// <code>A[a] = B[a] + C[a]
        /// A[b] = B[b] + C[b]</code></para>
        /// </summary>
        
        
        public void RealizeEquationArrayElementsForModel()
        {
            // Case-insensitive, so variable names that differ only in case share one VariableInfo.
            var variableData = new Dictionary<string, IVariableInfo>(StringComparer.OrdinalIgnoreCase);
            // Iterator templates take a separate path that redoes the container setup and
            // classification itself.
            if (HasIteratorVariables)
            {
                RealizeEquationArrayWithIterators();
                return;
            }

            if (HasContainerVariables)
            {
                // Container names are rebuilt on each pass because a previous scalar fallback may
                // have cleared the list.
                SetContainerVariableNames();
                if (equationType.SolnEquation?.HorizontalVarNamesMap != null)
                    horizontalVariableMap = equationType.SolnEquation.HorizontalVarNamesMap;
            }

            var variableVectorInfo = new VariableArrayInfo();
            DetermineAndValidateTargetVariableArray(variableVectorInfo);
            // Mismatched component fluids end the expansion here with the scalar entry plus an
            // error message.
            if (incompatibleArrayVariables)
            {
                SetupScalarFormula();
                RaiseErrorMessageForIncompatibleArrayVariables();
                return;
            }

            // For a scalar result, an equation that had container names drops them and replaces
            // all entries with a fresh scalar entry. Otherwise the non-scalar keys are removed,
            // and the scalar entry is kept or created.
            if (equationExpansionType == EquationExpansionType.Scalar)
            {
                if (containerVariableNameList != null)
                {
                    containerVariableNameList = null;
                    RemoveEquationDataElementsAndAddScalarEquation();
                    return;
                }

                SetupScalarFormula();
                return;
            }

            // Array path: collect each variable's index data, then expand. The expansion can
            // itself find incompatible vertical names, which leads to the same scalar fallback
            // below.
            SetVariableDataRealizeEquations(variableVectorInfo, variableData);
            if (incompatibleArrayVariables)
            {
                SetupScalarFormula();
                RaiseErrorMessageForIncompatibleArrayVariables();
            }

        }

        /// <summary>
        /// Fills variableData in a fixed order: component, integer, stream, container, then fluid
        /// property. A later writer overwrites a key set by an earlier one. The expansion runs
        /// afterwards.
        /// </summary>
        private void SetVariableDataRealizeEquations(VariableArrayInfo variableVectorInfo,
            Dictionary<string, IVariableInfo> variableData)
        {
            AddArrayIndexVariableInfoToVariableData(variableVectorInfo.ComponentArray, variableData, VariableVectorType.Component);
            AddArrayIndexVariableInfoToVariableData(variableVectorInfo.IntegerArray, variableData, VariableVectorType.IntegerArray);
            AddStreamVariableInfoToVariableData(variableVectorInfo.StreamArray, variableData);
            AddArraySubModelInfoToVariableData(variableVectorInfo.ContainerElementsIndexNames, variableData);
            AddArrayFluidPropertiesInfoToVariableData(variableVectorInfo.FluidProperty, variableData, VariableVectorType.FluidProperty);
            RealizeEquationArrayElementsProcess(variableData, variableVectorInfo.ContainerElementsIndexNames);
        }

        /// <summary>
        /// Keys are flattened variable names, rewritten for model references. The counter pairs
        /// each key with the variable at the same position, so the rewrite must keep the order and
        /// the count.
        /// </summary>
        private void AddArrayIndexVariableInfoToVariableData(IList<IVariableInstance> indexArray, Dictionary<string, IVariableInfo> variableData, VariableVectorType type)
        {
            if (!indexArray.IsNullOrEmpty())
            {
                IEnumerable<string> indexVariableNames = indexArray.Select(var => var.FlattenName());
                indexVariableNames = ModifyIndexNamesForModelReferences(indexVariableNames);

                
                // Subset templates take the subset path, whose index names are empty when no base
                // equation has been parsed.
                if (type == VariableVectorType.Component && EquationTemplate != null && EquationTemplate.IsSubsetSpecified)
                {
                    ApplySubsetForIndexNames(indexArray, variableData, type, indexVariableNames);
                    return;
                }

                int flag = 0;
                foreach (string keyString in indexVariableNames)
                {
                    List<string> indexNames = GetIndexNamesForArrayVariable(indexArray[flag++]);
                    var variable = new VariableInfo
                    { VarType = type, VariableIndices = indexNames };
                    variableData[keyString] = variable;
                }
            }
        }

        /// <summary>
        /// Substitutes each model reference's own name for its kernel owner's name. Example: kernel
        /// owner "Lib.Pump" and reference "FS.P1" turn "Lib.Pump.X" into "FS.P1.X". Names are left
        /// as they are when the owner has no model references.
        /// </summary>
        private IEnumerable<string> ModifyIndexNamesForModelReferences(IEnumerable<string> indexVariableNames)
        {
            if (base.Owner is ModelBase ownerModelBase && ownerModelBase.ModelInstanceDictionary.Any(a => a.IsModelReference))
            {
                var names = indexVariableNames.ToList();
                foreach (var modelReferenceInstance in ownerModelBase.ModelInstanceDictionary)
                {
                    if (modelReferenceInstance.IsModelReference)
                    {
                        for (int i = 0; i < names.Count; i++)
                        {
                            names[i] = names[i].Replace(modelReferenceInstance.Kernel?.Owner.FlattenName(),
                                modelReferenceInstance.FlattenName());
                        }
                    }
                }
                indexVariableNames = names;
            }

            return indexVariableNames;
        }

        /// <summary>
        /// Pairs keys with variables by position, as the normal path does, but takes the index
        /// names from the single-variable overload below.
        /// </summary>
        private void ApplySubsetForIndexNames(IList<IVariableInstance> indexArray, Dictionary<string, IVariableInfo> variableData, VariableVectorType type, IEnumerable<string> indexVariableNames)
        {
            int flag = 0;
            foreach (string keyString in indexVariableNames)
            {
                string varName = string.Empty;

                List<string> indexNames = ApplySubsetForIndexNames(indexArray[flag], varName);
                var variable = new VariableInfo
                { VarType = type, VariableIndices = indexNames };
                variableData[keyString] = variable;
                flag++;
            }
        }

        /// <summary>
        /// With no parsed base equation the index list is empty, which leaves nothing to expand for
        /// that variable; otherwise the normal index lookup is used.
        /// </summary>
        private List<string> ApplySubsetForIndexNames(IVariableInstance variable, string varName)
        {
            if (baseEquation == null)
                return new List<string>();
            
            return GetIndexNamesForArrayVariable(variable);
        }

        private static string RemoveIndexExpressionFromVariableName(string varName)
        {
            int i = varName.IndexOf('.');
            if (i> 0 && varName.Length > i + 1)
            {
                varName = varName.Substring(i + 1);
                string[] tokens = varName.Split('.');
                if (tokens.Length == 2)// Need to check the index in model
                {
                    int i1 = tokens[0].IndexOf('[');
                    if (i1 > 0 )
                    {
                        varName = tokens[0].Substring(0, i1) + "." + tokens[1];
                    }
                }
            }
            return varName;
        }

        /// <summary>
        /// Each stream-vectored variable is keyed by its flattened name. The first segment of its
        /// Dimension, e.g. "In" from "In.StreamList", becomes its port name, which
        /// IsVerticalAndHorizontalExpansionCompatible compares between variables.
        /// </summary>
        private void AddStreamVariableInfoToVariableData(IList<IVariableInstance> streamArray, Dictionary<string, IVariableInfo> variableData)
        {
            foreach (IVariableInstance variableVectorInfo in streamArray)
            {
                List<string> indexNames = GetIndexNamesForArrayVariable(variableVectorInfo);
                var variable = new VariableInfo
                {
                    VarType = VariableVectorType.Stream,
                    VariableIndices = indexNames,
                    PortOrSubModelName = variableVectorInfo.Dimension.Split('.').First(),
                    Dimension = variableVectorInfo.Dimension
                };
                var keyString = variableVectorInfo.FlattenName();
                variableData[keyString] = variable;
            }
        }

        /// <summary>
        /// Adds a ModelInstanceOrPort entry for each container variable name, with a dimension
        /// taken from the owning model. When the container has element names, it also fills in
        /// per-element indices.
        /// </summary>
        private void AddArraySubModelInfoToVariableData(Dictionary<string, List<string>> containerElementsIndexNames, Dictionary<string, IVariableInfo> variableData)
        {
            if (containerVariableNameList == null)
                return;

            var ownerModel = (ModelBase)base.Owner;
            foreach (string containerVarName in containerVariableNameList)
            {
                string[] names = containerVarName.Split('.');
                // The second-to-last segment is the container, e.g. "Trays" in "M.Trays.T".
                string modelContainerName = names[names.Length - 2];

                string dimension = null;
                
                // A submodel container gets a dimension only when a multiport sizes it. Failing
                // that, a multiple port gives "<port>.StreamList", and otherwise the dimension
                // stays null.
                if (ownerModel.ModelInstanceDictionary.TryGetSimObject(modelContainerName, out var instance))
                {
                    if (instance is ModelInstanceContainer container)
                        if (container.MultiportUsedForDimensioning != null) 
                            dimension = container.Dimension;
                }

                if (dimension == null && ownerModel.PortInstanceDictionary.TryGetSimObject(modelContainerName, out instance))
                {
                    if (instance is PortInstance portInstance)
                        if (portInstance.IsMultiple) 
                            dimension = portInstance.Name + ".StreamList";
                }

                var variable = new VariableInfo
                {
                    VarType = VariableVectorType.ModelInstanceOrPort,
                    VariableIndices = null,
                    PortOrSubModelName = modelContainerName,
                    Dimension = dimension
                };
                
                variableData[containerVarName] = variable;

                string elementVariableName = modelContainerName + "." + names[names.Length - 1];
                // Element indices are attached only when the container appears in the element map,
                // whose keys are lower-cased but compared case-insensitively.
                if (containerElementsIndexNames != null && containerElementsIndexNames.ContainsKey(modelContainerName))
                {
                    var indexNames = containerElementsIndexNames[modelContainerName];
                    UpdateVarInfoWhenExpansionIsBasedOnIntVarArrayAndSubModelArray(variableData, ownerModel, modelContainerName, containerVarName);
                    AddVariableIndicesOfSubmodelArrayVariableToVarData(indexNames, elementVariableName, ownerModel, modelContainerName, names, variable);
                }
            }
        }

        /// <summary>
        /// Each entry becomes a FluidProperty VariableInfo whose indices and values come from the
        /// same inner dictionary, so they line up position by position.
        /// </summary>
        private static void AddArrayFluidPropertiesInfoToVariableData(Dictionary<string, Dictionary<string, double>> fluidProperties, Dictionary<string, IVariableInfo> variableData, VariableVectorType type)
        {
            if (!fluidProperties.IsNullOrEmpty())
            {
                foreach (var property in fluidProperties)
                {
                    var variable = new VariableInfo
                    {
                        VarType = type,
                        VariableIndices = property.Value.Keys.ToList(),
                        VariableValues = property.Value.Values.ToList()
                    };
                    variableData[property.Key] = variable;
                }
            }
        }

        /// <summary>
        /// For a container that is a library submodel, gives each integer-array entry that has
        /// indices but no port or submodel the submodel's name. Those variables then compare as
        /// belonging to that container during compatibility checks.
        /// </summary>
        private static void UpdateVarInfoWhenExpansionIsBasedOnIntVarArrayAndSubModelArray(Dictionary<string, IVariableInfo> variableData, ModelBase ownerModel, string subModelName, string containerName)
        {
            var submodel = ownerModel.SubmodelsAndPorts.FirstOrDefault(s => s.Name.Equals(subModelName, StringComparison.OrdinalIgnoreCase));
            if (submodel != null)
            {
                if (submodel.Implementation == ModelImplementationType.Library)//UdfStub (submodel) inside a library equation
                {
                    if (variableData.Count > 1)
                    {
                        foreach (var varInfo in variableData)
                        {
                            if (IsExpansionBasedOnIntVarArrayAndSubModelArray(varInfo, containerName))
                            {
                                varInfo.Value.PortOrSubModelName = subModelName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects integer-array entries, other than the container entry itself, that have indices
        /// but no port or submodel name yet.
        /// </summary>
        private static bool IsExpansionBasedOnIntVarArrayAndSubModelArray(KeyValuePair<string, IVariableInfo> varInfo, string containerName)
        {
            return varInfo.Key != containerName && string.IsNullOrEmpty(varInfo.Value.PortOrSubModelName) &&
                   varInfo.Value.VariableIndices.Count > 0 &&
                   varInfo.Value.VarType == VariableVectorType.IntegerArray;
        }

        /// <summary>
        /// Applies only when the element variable, e.g. "Trays.T", is one of the template's
        /// container array variables. It finds the first element model "Trays[&lt;first index&gt;]"
        /// and copies the index names from that element's variable, applying the subset rule when
        /// the template specifies one. If that element lacks the variable, the indices are left
        /// unchanged.
        /// </summary>
        private void AddVariableIndicesOfSubmodelArrayVariableToVarData(List<string> indexNames, string varName, ModelBase model, string containerName, string[] name, VariableInfo variableInfo)
        {
            if (indexNames.Count > 0 && equationType.ContainerArrayVariableNames.Contains(varName, StringComparer.OrdinalIgnoreCase))
            {
                var modelArray = model.SubmodelsAndPorts;
                foreach (var childModel in modelArray)
                {
                    if (childModel.Name == containerName + "[" + indexNames[0] + "]")//By Convention
                    {
                        varName = name[name.Length - 1];
                        if (childModel.TryGetVariable(varName, out var variable))
                        {
                            if (variable.VariableVectorType == ArraySupportVectorType.Component && variable.CurrentFluidType != null && EquationTemplate != null && EquationTemplate.IsSubsetSpecified)
                            {
                                variableInfo.VariableIndices = ApplySubsetForIndexNames(variable, containerName + "." + varName);
                                return;
                            }
                            variableInfo.VariableIndices = GetIndexNamesForArrayVariable(variable);
                            return;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only equations that count as part of the solution get the message. The first entry's
        /// solver equation is flagged with a structural error and a specification status.
        /// </summary>
        private void RaiseErrorMessageForIncompatibleArrayVariables()
        {
            if (IsEquationPartOfSolution())
            {
                base.AddErrorMessage("Error occurred in Equation Instance");
                if (SolnEquation != null)
                {
                    SolnEquation.HasStructuralError = true;
                    SolnEquation.SetSolvedStatus(ErrorType.SpecificationError, "The array equations cannot be created because the array variables are incompatible.");
                }
            }
        }

        /// <summary>
        /// Without a fluid type, the index names are the non-empty component names from the
        /// variable's data, ordered by Index. With a fluid type, they are the fluid's components:
        /// ordered by SequenceId when the template uses fluid properties or set functions,
        /// otherwise in the dictionary's name order.
        /// </summary>
        private List<string> GetIndexNamesForArrayVariable(IVariableInstance targetVarArray)
        {
            if (targetVarArray.CurrentFluidType == null)
            {
                return targetVarArray.VariableDataList.Where(a => !string.IsNullOrEmpty(a.ComponentName)).OrderBy(a => a.Index).Select(a => a.ComponentName).ToList();
            }

            if ((EquationTemplate != null && EquationTemplate.HasFluidProperties)
                || EquationTemplate?.FunctionsUsedInSet != null && EquationTemplate.FunctionsUsedInSet.Count > 0)
            {
                return targetVarArray.CurrentFluidType.FluidComponentDictionary.OrderBy(a => a.SequenceId)
                    .Select(fluidComponent => fluidComponent.Name).ToList();
            }

            return targetVarArray.CurrentFluidType.FluidComponentDictionary.Names.ToList();
        }

        /// <summary>
        /// Gathers the unindexed component, integer and stream arrays, the container element map
        /// and the fluid-property map. Any of them, or container variables, makes the equation
        /// Vector. Otherwise it becomes Scalar, and a previously Horizontal equation first drops
        /// its container names and entries.
        /// </summary>
        private void DetermineAndValidateTargetVariableArray(VariableArrayInfo variableVectorInfo)
        {
            variableVectorInfo.ComponentArray = GetVariables(ArraySupportVectorType.Component).ToList();
            variableVectorInfo.IntegerArray = GetVariables(ArraySupportVectorType.Integer).ToList();
            variableVectorInfo.StreamArray = GetVariables(ArraySupportVectorType.Stream).ToList();
            variableVectorInfo.ContainerElementsIndexNames = GetMapOfSubModelContainerNameAndElementNamesUsedInEquation();
            variableVectorInfo.FluidProperty = specialVarMapForPseudoVariables;

            if (variableVectorInfo.ComponentArray.Count > 0 || variableVectorInfo.IntegerArray.Count > 0 || variableVectorInfo.StreamArray.Count > 0 || variableVectorInfo.FluidProperty.Count > 0 || HasContainerVariables)
            {
                equationExpansionType = EquationExpansionType.Vector;
            }

            else
            {
                if (equationExpansionType == EquationExpansionType.Horizontal)
                {
                    containerVariableNameList = null;
                    RemoveEquationDataElementsAndAddScalarEquation();
                }

                equationExpansionType = EquationExpansionType.Scalar;
            }

            CheckAndSetForIncompatibleUseOfArrayVariables(variableVectorInfo);
        }

        /// <summary>
        /// The default argument lets CheckEquationInModelInstance recheck from scratch. Every
        /// component variable must have a fluid type matching the first one's, either equal or with
        /// the same component names; otherwise the flag is set. The exception is a template with a
        /// solver equation and a subset, where RealizeEquationExpansion intersects the indices
        /// instead.
        /// </summary>
        private void CheckAndSetForIncompatibleUseOfArrayVariables(VariableArrayInfo variableVectorInfo = null)
        {
            incompatibleArrayVariables = false;
            variableVectorInfo = variableVectorInfo ?? new VariableArrayInfo();
            variableVectorInfo.ComponentArray = variableVectorInfo.ComponentArray ?? GetVariables(ArraySupportVectorType.Component).ToList();
            if (variableVectorInfo.ComponentArray.Where(x => x.CurrentFluidType != null).Any())
            {
                var fluidType = variableVectorInfo.ComponentArray.First().CurrentFluidType;
                if (!variableVectorInfo.ComponentArray.All(var => var.CurrentFluidType != null && var.CurrentFluidType.EqualsOrHasSameComponentNamesAs(fluidType)))
                {
                    if (EquationTemplate != null && EquationTemplate.SolnEquation != null && EquationTemplate.IsSubsetSpecified)
                        return;
                    incompatibleArrayVariables = true;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no owning model, template or container list. Otherwise it
        /// maps each lower-cased container name to its element index names.
        /// </summary>
        private Dictionary<string, List<string>> GetMapOfSubModelContainerNameAndElementNamesUsedInEquation()
        {
            var model = base.Owner as ModelBase;
            if (model == null || equationType == null || containerVariableNameList == null)
                return null;

            var elementNamesMap = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            AddSubmodelContainerAndElementsMap(model, elementNamesMap);
            return elementNamesMap;
        }

        public void GetMapOfFluidPropertiesInEquation()
        {
        }

        /// <summary>
        /// For each original variable name that carries a pseudo attribute, resolves the named
        /// fluid parameter in the owner model and looks up the fluid type named by its value. Each
        /// resolved fluid type gains that variable mapped to its property, and the returned map
        /// links the fluid parameter to the fluid's full name. Adding the same variable twice under
        /// one fluid type throws, because Dictionary.Add is used.
        /// </summary>
        internal Dictionary<string, string> GetFluidPropertiesInEquation(IDictionary<IFluidType, Dictionary<string, string>> fluidProperties)
        {
            var components = new Dictionary<string, string>();
            foreach (var varPara in ((LmEquation)EquationTemplate).SolnEquation.OriginalVarNamesInEquation)
            {
                if (EquationTemplate.ParameterNamesWithPseudoAttribute.TryGetValue(varPara, out var pseudoFluid))
                {
                    var owner = (ModelBase)Owner;
                    var fluidParameter = pseudoFluid.Item1;
                    var parameter = new RelativeKey(owner, new[] { fluidParameter }).SimObject as Parameters.Parameter;
                    if (parameter != null)
                    {
                        var fluidType = ((ModelBase)parameter.Owner).FindFluidType(parameter.InstanceValue.ToString(), true);
                        if (fluidType != null)
                        {
                            if (!fluidProperties.ContainsKey(fluidType))
                                fluidProperties.Add(fluidType, new Dictionary<string, string>());
                            fluidProperties[fluidType].Add(varPara, pseudoFluid.Item2);
                            components[fluidParameter] = fluidType.OriginalFullName;
                        }
                    }
                }
            }

            return components;
        }

        /// <summary>
        /// Containers with no element names, or an empty set, are left out of the map, so they
        /// don't trigger indexed expansion. Only the first submodel or port whose name matches is
        /// examined.
        /// </summary>
        private void AddSubmodelContainerAndElementsMap(ModelBase model, IDictionary<string, List<string>> elementNamesMap)
        {
            foreach (string containerVarName in containerVariableNameList)
            {
                var name = containerVarName.Split('.');
                var modelContainerName = name[name.Length - 2];
                foreach (var submodel in model.SubmodelsAndPorts)
                {
                    if (submodel.Name.Equals(modelContainerName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (submodel.ElementsIndexNames == null)
                            break;
                        var indexNames = submodel.ElementsIndexNames.ToList();
                        if (indexNames.Count <= 0)
                            break;

                        elementNamesMap[modelContainerName.ToLower(CultureInfo.InvariantCulture)] = indexNames;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every entry, including the scalar one, and then builds a new scalar entry, which
        /// also resets baseEquation and the variable list.
        /// </summary>
        public void RemoveEquationDataElementsAndAddScalarEquation()
        {
            RemoveEquationDataElements();
            AddScalarFormula();
        }

        private void RemoveEquationDataElements()
        {
            // The keys are copied first so that removal doesn't change the collection being
            // enumerated.
            foreach (var keyString in equationDataDictionary.Keys.ToList())
            {
                RemoveEquationData(keyString);
            }
        }

        /// <summary>
        /// Runs the ExpansionNamesVisitor over the parsed equation to split the array names into
        /// vertical and horizontal-vertical sets, and updates equationExpansionType from the
        /// counts. With no parsed equation, the visitor is created but never visits anything.
        /// </summary>
        private bool NeedsVerticalExpansion(string[] arrayVariableNames, out HashSet<string> verticalExpansionVariables,
            out HashSet<string> verticalBracketedExpansionVariables)
        {
            ExpansionNamesVisitor visitor;
            if (baseEquation != null)
            {
                Dictionary<string, string> variablesWithIterator = null;
                // Parameter-based templates have their iterator variable names rewritten with
                // parameter values, e.g. "X[n]" with n = 3 becomes "x[3]", so they match the names
                // in the parsed equation.
                if (equationType != null)
                    if (equationType.HasVariablesBasedOnParameters)
                    {
                        variablesWithIterator = new Dictionary<string, string>();
                        foreach (var e in equationType.VariablesWithIterator)
                        {
                            string key2 = UpdateVariableName(e.Key, e.Key);
                            variablesWithIterator.Add(key2, e.Value);
                        }
                    }
                    else
                    {
                        variablesWithIterator = equationType.VariablesWithIterator;
                    }
                visitor = new ExpansionNamesVisitor(arrayVariableNames, baseEquation.VariableMaps, horizontalVariableMap, variablesWithIterator);
                visitor.Visit(baseEquation.EqnExpression);
            }
            else
                visitor = new ExpansionNamesVisitor(arrayVariableNames, new Dictionary<int, string>(), horizontalVariableMap);

            verticalExpansionVariables = visitor.Vertical;
            verticalBracketedExpansionVariables = visitor.HorizontalVertical;
            SetEquationExpansionType(visitor);
            // One equation per element is needed unless the only expansions are horizontal and
            // there are no iterators. Example: horizontal 2, vertical 0 and no iterators returns
            // false, while horizontal 0 returns true.
            return visitor.HorizontalCount <= 0 || visitor.VerticalCount > 0
                   || visitor.HorizontalVerticalCount > 0 ||
                   visitor.HorizontalCount > 0 && HasIteratorVariables;
        }

        /// <summary>
        /// Example: 2 horizontal and 1 vertical names, or any name that expands both ways, give
        /// HorizontalAndVertical; 2 horizontal and 0 vertical give Horizontal.
        /// </summary>
        private void SetEquationExpansionType(ExpansionNamesVisitor visitor)
        {
            if (visitor.HorizontalCount > 0 && visitor.VerticalCount > 0 || visitor.HorizontalVerticalCount > 0)
                equationExpansionType = EquationExpansionType.HorizontalAndVertical;
            else if (visitor.HorizontalCount > 0)
                equationExpansionType = EquationExpansionType.Horizontal;
            else if (visitor.VerticalCount > 0)
                equationExpansionType = EquationExpansionType.Vertical;
            else equationExpansionType = EquationExpansionType.Scalar;
        }

        /// <summary>
        /// Returns false without a parsed equation. It also updates equationExpansionType from what
        /// the visitor finds.
        /// </summary>
        private bool NeedsHorizontalExpansion(string[] arrayVariableNames)
        {
            if (baseEquation == null) return false;
            var visitor = new ExpansionNamesVisitor(arrayVariableNames, baseEquation.VariableMaps, horizontalVariableMap);
            visitor.Visit(baseEquation.EqnExpression);
            SetEquationExpansionType(visitor);
            return visitor.HorizontalCount > 0;
        }

        /// <summary>
        /// The visitor sees the per-iteration names: each variable-map name with an iterator
        /// substitution is replaced by its indexed form, e.g. "m.x[i+1]" becomes "m.x[3]".
        /// </summary>
        private void SetExpansionTypeWhenIteratorsAreInUse(string[] arrayVariableNames, Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            if (baseEquation == null) return;
            var variablesAndParams = new Dictionary<int, string>();
            foreach (var v in baseEquation.VariableMaps)
            {
                iteratorVarNames.TryGetValue(v.Value, out var value);
                variablesAndParams.Add(v.Key, value != null ? value.Item1 : v.Value);
            }

            var visitor = new ExpansionNamesVisitor(arrayVariableNames, variablesAndParams, horizontalVariableMap);
            visitor.Visit(baseEquation.EqnExpression);
            SetEquationExpansionType(visitor);
        }
        /// <summary>
        /// Indexed variables or container elements lead to per-element expansion, or to a single
        /// equation when vertical expansion isn't needed. Otherwise iterators or horizontal names
        /// lead to one combined equation, and anything else resets to a scalar entry.
        /// </summary>
        public void RealizeEquationArrayElementsProcess(Dictionary<string, IVariableInfo> variablesData, Dictionary<string, List<string>> containerElementsIndexNames = null)
        {
            string[] arrayVariableNames = variablesData.Keys.ToArray();
            var needsVerticalExpansion = NeedsVerticalExpansion(arrayVariableNames, out var verticalExpansionVariables, out var verticalHorizontalExpansionVariables);

            if (variablesData.Values.Any(x => x.VariableIndices != null && x.VariableIndices.Count > 0) ||
                containerElementsIndexNames != null && containerElementsIndexNames.Count > 0)
            {
                RealizeWhenEquationHasIndices(variablesData, containerElementsIndexNames, needsVerticalExpansion, verticalExpansionVariables, verticalHorizontalExpansionVariables);
            }

            else if (HasIteratorVariables || NeedsHorizontalExpansion(arrayVariableNames))
            {
                RealizeEquationSingle(variablesData, containerElementsIndexNames);
            }

            else
            {
                RemoveEquationDataElementsAndAddScalarEquation();
            }
        }

        /// <summary>
        /// Removes entries, then rebuilds a single empty-key entry from a freshly parsed base
        /// equation plus the totalized variable names. When no base equation exists, only Revision
        /// is bumped.
        /// </summary>
        internal void RealizeTotalizedEquation(IDictionary<string, IList<string>> totalizedVarNames)
        {
            foreach (var keyString in equationDataDictionary.Keys.Where(_ => !Equals(string.Empty)).ToList())
            {
                RemoveEquationData(keyString);
            }

            if (baseEquation == null)
            {
                Revision++;
                return;
            }

            // The base equation is reparsed, from the template's solver equation when there is a
            // template and otherwise from the formula text.
            baseEquation = equationType != null ? SolutionEngineFactory.Instance.GetSolnEquation(EquationPrefix, this.FlattenName(), equationType.SolnEquation) :
                                                    SolutionEngineFactory.Instance.GetSolnEquation(EquationPrefix, this.FlattenName(), Formula, Owner is Flowsheet);
            var equationData = new EquationData(this, baseEquation, totalizedVarNames);
            AddEquationData(string.Empty, equationData);
            Revision++;
        }

        private void RealizeWhenEquationHasIndices(Dictionary<string, IVariableInfo> variablesData, Dictionary<string, List<string>> containerElementsIndexNames, bool expandVertically, HashSet<string> verticalExpansionVariables, HashSet<string> verticalBracketedExpansionVariables)
        {
            if (expandVertically)
            {
                RealizeEquationExpansion(variablesData, verticalExpansionVariables, verticalBracketedExpansionVariables, containerElementsIndexNames);
                // If the expansion produced no entries, e.g. because of incompatible vertical
                // names or no index names, a scalar entry is created so the equation still has
                // one.
                if (EquationData.Count == 0)
                    AddScalarFormula();
            }
            else
                RealizeEquationSingle(variablesData, containerElementsIndexNames);
        }

        /// <summary>
        /// Non expanded version of the equation
        /// </summary>
        private void RealizeEquationSingle(Dictionary<string, IVariableInfo> variablesData, Dictionary<string, List<string>> containerElementsIndexNames)
        {
            foreach (var keyString in equationDataDictionary.Keys.Where(_ => !Equals(string.Empty)).ToList())
            {
                RemoveEquationData(keyString);
            }

            // Revision is bumped before the null check, so a failed parse still counts as a
            // change.
            Revision++;
            if (baseEquation == null)
                return;

            AddVariableKeysForContainerElementVariables(containerElementsIndexNames);
            // An existing scalar entry is kept and only its formula is regenerated from the base
            // equation and variable data. Otherwise a new single entry is created, or the iterator
            // elements are added.
            if (equationDataDictionary.TryGetValue(string.Empty, out var data))
            {
                var newFormula = SolutionEngineFactory.Instance.EquationFormula(EquationPrefix, baseEquation, variablesData, string.Empty, (int)equationExpansionType, containerElementsIndexNames);
                data.Formula = newFormula;
            }
            else if (!HasIteratorVariables)
            {
                var name = this.FlattenName();
                data = new EquationData(this, name, baseEquation, variablesData, string.Empty, (int)equationExpansionType, containerElementsIndexNames);
                AddEquationData(string.Empty, data);
            }
            else
            {
                AddEquationElementsBasedOnIterator(containerElementsIndexNames);
            }
        }

        /// <summary>
        /// Builds one element equation per value of the template's iterator, evaluated from the
        /// owner's integer parameters.
        /// </summary>
        private void AddEquationElementsBasedOnIterator(Dictionary<string, List<string>> containerElementsIndexNames)
        {
            var owner = (ModelBase)Owner;
            var startIterator = ComputeValueFromLambdaExpression(equationType.StartIteratorInfo.Item2, owner);
            var endIterator = ComputeValueFromLambdaExpression(equationType.EndIteratorInfo.Item2, owner);
            var swapIterator = endIterator;
            // Reversed bounds are swapped, so start 5 and end 2 loop over 2, 3, 4, 5.
            if (endIterator < startIterator)
            {
                endIterator = startIterator;
                startIterator = swapIterator;
            }
            var iteratorVarNames = new Dictionary<string, Tuple<string, bool>>();

            int eqnIndex = 1;
            // The variable list is cleared once and then grows across iterations, since each pass
            // registers that iteration's indexed names.
            variables.Clear();
            for (int i = startIterator; i <= endIterator; i++)
            {
                var iteratorVariableError = CalculateIteratorExpressionValues(iteratorVarNames, owner, i);
                SetupVariableNamesInEquation(iteratorVarNames);
                var variableData = new Dictionary<string, IVariableInfo>(StringComparer.OrdinalIgnoreCase);
                var vectorVarInfo = new VariableArrayInfo { IntegerArray = GetVariables(ArraySupportVectorType.Integer).ToList() };
                AddArrayIndexVariableInfoToVariableData(vectorVarInfo.IntegerArray, variableData, VariableVectorType.IntegerArray);
                var arrayVariableNames = variableData.Keys.ToArray();
                SetExpansionTypeWhenIteratorsAreInUse(arrayVariableNames, iteratorVarNames);
                // Keys run 1, 2, 3 by iteration, not by iterator value, so start 2 to end 4 gives
                // keys "1" to "3", and element names end in "[1]" to "[3]".
                EquationData equationData = AddArrayEquation(variableData, containerElementsIndexNames, i.ToString(CultureInfo.InvariantCulture), iteratorVarNames, eqnIndex++);
                // A non-positive iterator expression marks that element's solver equation with a
                // specification error; the element is kept.
                if (iteratorVariableError)
                {
                    equationData.SolnEquation.HasStructuralError = true;
                    equationData.SolnEquation.SetSolvedStatus(ErrorType.SpecificationError, "Iterator expression value outside of variable array bounds.");
                }
            }

            // Iterator equations never end as Scalar, so IsScalar reports them as arrays.
            if (equationExpansionType == EquationExpansionType.Scalar)
                equationExpansionType = EquationExpansionType.Vector;
        }

        /// <summary>
        /// For each template container that has element names, registers the element-specific
        /// variables, e.g. "M.Trays[1].T" and "M.Trays[2].T".
        /// </summary>
        private void AddVariableKeysForContainerElementVariables(Dictionary<string, List<string>> containerElementsIndexNames)
        {
            var template = equationType;
            if (template != null && containerElementsIndexNames != null)
            {
                foreach (string containerName in template.ContainerNames)
                {
                    if (containerElementsIndexNames.TryGetValue(containerName, out var indexNames))
                    {
                        AddVariableKeys(containerName, indexNames);
                    }
                }
            }
        }

        /// <summary>
        /// Narrows component indices for set or subset templates, picks the index names from the
        /// vertical names or the variable data, and removes stale entries. It then rebuilds the
        /// surviving entries and adds new ones, or runs the iterator variant.
        /// </summary>
        private void RealizeEquationExpansion(Dictionary<string, IVariableInfo> variableData, HashSet<string> verticalExpansionVariables, 
                                                HashSet<string> horizontalVerticalExpansionVariables, 
                                                Dictionary<string, List<string>> containerElementsIndexNames)
        {
            if (baseEquation != null && EquationTemplate != null)
            {
                if (EquationTemplate.IsDifferentSets || EquationTemplate.IsSubsetSpecified)
                {
                    DoIntersectionOfCommonIndexes(variableData);
                }
            }

            // The list returned may be a VariableIndices list from variableData itself, so the
            // later set handling changes that list in place.
            var indexNames = IsVerticalAndHorizontalExpansionCompatible(variableData, verticalExpansionVariables, horizontalVerticalExpansionVariables, out var containerName);
            if (incompatibleArrayVariables)
            {
                return;
            }

            if (indexNames == null || indexNames.Count == 0)
                indexNames = GetIndexNames(variableData, containerElementsIndexNames, containerName);

            // Stale keys go first, and Revision is bumped even when the base equation is missing.
            RemoveArrayEquations(indexNames);
            Revision++;
            if (baseEquation == null)
            {
                return;
            }

            indexNames = CalculateIndexNamesIfSetNotationIsUsed(indexNames);
            // Entries that already exist are removed and rebuilt, because AddEquationData keeps an
            // existing key's entry.
            foreach (string keyString in indexNames.Where(equationDataDictionary.ContainsKey).ToList())
            {
                // equationData exists, need to update the variable keyStrings for containerElements
                UpdateVariableKeysForContainerElements(containerElementsIndexNames, keyString);
                RemoveEquationData(keyString);
                AddArrayEquation(variableData, containerElementsIndexNames, keyString);
            }

            if (HasIteratorVariables)
            {
                RealizeExpansionOfEquationHavingIteratorVariables(variableData, containerElementsIndexNames, indexNames);
            }
            else
            {
                foreach (string keyString in indexNames.Where(key => !equationDataDictionary.ContainsKey(key)))
                {
                    UpdateVariableKeysForContainerElements(containerElementsIndexNames, keyString);
                    AddArrayEquation(variableData, containerElementsIndexNames, keyString);
                }
            }
        }

        /// <summary>
        /// Gives every component variable the indices common to all of them. Example: [a,b,c] and
        /// [b,c,d] become [b,c] for both, as one shared list. It needs at least one component
        /// entry, since Aggregate throws on an empty sequence.
        /// </summary>
        private static void DoIntersectionOfCommonIndexes(Dictionary<string, IVariableInfo> variableData)
        {
            var varInfo = variableData.Values.Where(a => a.VarType == VariableVectorType.Component).ToList();
            var indexNames = varInfo.Select(a => a.VariableIndices).Aggregate((previousList, nextList) => previousList.Intersect(nextList).ToList());
            for (int i = 0; i < varInfo.Count; i++)
            {
                varInfo[i].VariableIndices = indexNames;
            }
        }

        /// <summary>
        /// Without a template, or without valid set notation, the index names pass through
        /// unchanged.
        /// </summary>
        private List<string> CalculateIndexNamesIfSetNotationIsUsed(List<string> indexNames)
        {
            //If it is equation based on set, only reqd indexes are to be used in generating the equations
            if (EquationTemplate == null)
                return indexNames;

            if (EquationTemplate.IsValidSetNotationUsed)
            {
                if (EquationTemplate.IsSetComplementaryUsed)
                {
                    CalculateIndexNamesWhenSetComplementIsUsed(indexNames);
                }
                else
                {
                    indexNames = CalculateIndexNamesWhenSetComplementIsNotUsed(indexNames);
                }
            }

            return indexNames;
        }

        /// <summary>
        /// Replaces the indices with the set's elements, keeping the first and last originals when
        /// sFirst or sLast are used. Example: [a,b,c,d] with both functions and set [b,c] gives
        /// [a,b,c,d], while set [b,c] with neither function gives [b,c]. The passed list is changed
        /// in place.
        /// </summary>
        private List<string> CalculateIndexNamesWhenSetComplementIsNotUsed(List<string> indexNames)
        {
            string firstElementInCollection = string.Empty;
            string lastElementInCollection = string.Empty;
            if (EquationTemplate.FunctionsUsedInSet != null)
            {
                if (indexNames.Count > 0 && EquationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sFirst))
                {
                    firstElementInCollection = indexNames[0];
                }

                if (indexNames.Count > 0 && EquationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sLast))
                {
                    lastElementInCollection = indexNames[indexNames.Count - 1];
                }
            }

            indexNames.Clear();
            indexNames.AddRange(EquationTemplate.ElementsInSet);

            if (!string.Empty.Equals(firstElementInCollection, StringComparison.Ordinal))
            {
                if (!(indexNames.Count > 0 && indexNames[0].Equals(firstElementInCollection, StringComparison.OrdinalIgnoreCase)))
                {
                    indexNames.Insert(0, firstElementInCollection);
                }
            }

            if (!string.Empty.Equals(lastElementInCollection, StringComparison.Ordinal))
            {
                if (!(indexNames.Count > 0 && indexNames[indexNames.Count - 1].Equals(lastElementInCollection, StringComparison.OrdinalIgnoreCase)))
                {
                    // The last element is appended, so it ends up at the end of the list.
                    indexNames.Add(lastElementInCollection);
                }
            }
            return indexNames;
        }

        /// <summary>
        /// Removes the sFirst and sLast elements and then each set element, one match each.
        /// Example: [a,b,c,d] with sFirst and set [c] gives [b,d]. The passed list is changed in
        /// place.
        /// </summary>
        private void CalculateIndexNamesWhenSetComplementIsUsed(List<string> indexNames)
        {
            if (EquationTemplate.FunctionsUsedInSet != null)
            {
                if (indexNames.Count > 0 && EquationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sFirst))
                {
                    indexNames.RemoveAt(0);
                }

                if (indexNames.Count > 0 && EquationTemplate.FunctionsUsedInSet.Contains((int)SetFunction.sLast))
                {
                    indexNames.RemoveAt(indexNames.Count - 1);
                }
            }

            foreach (string elementInSet in EquationTemplate.ElementsInSet)
            {
                int indexInIndexNamesToRemoveElement = indexNames.FindIndex(a => a.Equals(elementInSet, StringComparison.OrdinalIgnoreCase));
                if (indexInIndexNamesToRemoveElement >= 0)
                {
                    indexNames.RemoveAt(indexInIndexNamesToRemoveElement);
                }
            }
        }

        /// <summary>
        /// For each iterator value, adds an equation for each index name that every
        /// iterator-indexed variable contains, keyed by a running counter. Example: iterator 1 to 2
        /// with indices [a,b] gives keys "1" to "4". With no index names, all entries are cleared
        /// and one entry per iterator value is keyed by that value.
        /// </summary>
        private void RealizeExpansionOfEquationHavingIteratorVariables(Dictionary<string, IVariableInfo> variableData, Dictionary<string, List<string>> containerElementsIndexNames, List<string> indexNames)
        {
            var model = Owner as ModelBase;
            if (model == null)
                return;

            var startIterator = ComputeValueFromLambdaExpression(equationType.StartIteratorInfo.Item2, model);
            var endIterator = ComputeValueFromLambdaExpression(equationType.EndIteratorInfo.Item2, model);
            var swapIterator = endIterator;
            if (endIterator < startIterator)
            {
                endIterator = startIterator;
                startIterator = swapIterator;
            }
            var iteratorVarNames = new Dictionary<string, Tuple<string, bool>>();
            var indexVariables = new List<IVariableInstance>();
            if (indexNames.Count == 0)
                RemoveEquationDataElements();
            int iter = 1;
            for (int i = startIterator; i <= endIterator; i++)
            {
                indexVariables.Clear();
                CalculateIteratorExpressionValues(iteratorVarNames, model, i, indexVariables);
                var originalIndexNames = indexNames;
                if (indexNames.Count != 0)
                {
                    {
                        foreach (var indexName in originalIndexNames)
                        {
                            bool isIndexNameNotPresentInAllVariabes = false;
                            foreach (var indexVar in indexVariables)
                            {
                                if (!indexVar.ContainsElement(indexName))
                                {
                                    isIndexNameNotPresentInAllVariabes = true;
                                    break;
                                }
                            }

                            if (!isIndexNameNotPresentInAllVariabes)
                            {
                                AddArrayEquation(variableData, containerElementsIndexNames, indexName, iteratorVarNames, iter++);
                            }
                        }
                    }
                }
                else
                {
                    AddArrayEquation(variableData, containerElementsIndexNames, i.ToString(CultureInfo.InvariantCulture), iteratorVarNames);
                }
            }

            // The variables used by every element are registered afterwards, because each
            // element's formula names different indexed variables.
            foreach (var equationData in equationDataDictionary.Values)
            {
                foreach (var varName in equationData.SolnEquation.VarNamesInEquation)
                {
                    CreateVariableKeys(varName);
                }
            }
        }

        /// <summary>
        /// A template error stops expansion at the scalar entry. Otherwise this repeats the
        /// container setup and classification and runs the normal expansion, which detects the
        /// iterators again.
        /// </summary>
        private void RealizeEquationArrayWithIterators()
        {
            var variableData = new Dictionary<string, IVariableInfo>(StringComparer.OrdinalIgnoreCase);
            if (equationType.HasTemplateError)
            {
                SetupScalarFormula();
                return;
            }
            if (HasContainerVariables)
            {
                SetContainerVariableNames();
            }

            var variableVectorInfo = new VariableArrayInfo();
           
            DetermineAndValidateTargetVariableArray(variableVectorInfo);
            SetVariableDataRealizeEquations(variableVectorInfo, variableData);
        }

        /// <summary>
        /// Returns true if any iterator expression gives a non-positive value, or a value above the
        /// element count of a variable referenced with that expression. Example: x[i+1] for i from
        /// 1 to 3 on a 3-element x fails at i = 3, where the value is 4.
        /// </summary>
        private bool HasIteratorError()
        {
            if (equationType.VariableIteratorExpressionCompiledCode.Count > 0)
            {
                var model = Owner as ModelBase;
                var startIterator = ComputeValueFromLambdaExpression(equationType.StartIteratorInfo.Item2, model);
                var endIterator = ComputeValueFromLambdaExpression(equationType.EndIteratorInfo.Item2, model);
                var swapIterator = endIterator;
                if (endIterator < startIterator)
                {
                    endIterator = startIterator;
                    startIterator = swapIterator;
                }
                for (int i = startIterator; i <= endIterator; i++)
                {
                    foreach (var variableIteratorExpression in equationType.VariableIteratorExpressionCompiledCode)
                    {
                        var expressionValue = ParameterDictionary.ComputeValueFromLambdaExpression(variableIteratorExpression.Value, model, i);
                        var varName = equationType.VariablesWithIterator[variableIteratorExpression.Key];
                        if (expressionValue <= 0)
                            return true;
                        foreach (var key in variables)
                        {
                            if (key.Item2 == varName)
                            {
                                //If the actual variable is scalar(without an array element element), we dont need to check with iterator count because,such a varaible by default has a vector count of 1
                                if (key.Item1.VariableDataList.Count < expressionValue)
                                    return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fills iteratorVarNames with the per-iteration form of each iterator variable and returns
        /// whether any expression was non-positive. Example: prefix "M", variable "x[i+1]",
        /// iterator expression "i+1" and value 3 map "m.x[i+1]" to ("m.x[3]", isVector).
        /// </summary>
        private bool CalculateIteratorExpressionValues(Dictionary<string, System.Tuple<string, bool>> iteratorVarNames, ModelBase owner, int iterator, List<IVariableInstance> iteratorVariableInstances = null)
        {
            // Collects the variable instances behind vector iterator names only when a list was
            // passed and no error has been seen so far.
            void AddIteratorVariableInstance(List<IVariableInstance> n, bool iterError, bool isVector, string value)
            {
                //For instance variable send this list to get filled
                if (n != null && !iterError && isVector)
                {
                    var instanceVariable = ((IFlowsheet)((ISimulation)TopObject).MainFlowsheet).FindVariable(Owner.Name, value);
                    if (instanceVariable != null)
                        n.Add(instanceVariable);
                }
            }

            iteratorVarNames.Clear();
            var iteratorError = false;
            foreach (var variableIteratorExpression in equationType.VariableIteratorExpressionCompiledCode)
            {
                var varName = variableIteratorExpression.Key;
                if (equationType.HasVariablesBasedOnParameters)
                {
                    varName = UpdateVariableName(variableIteratorExpression.Key, varName);
                }

                var expressionValue = ParameterDictionary.ComputeValueFromLambdaExpression(variableIteratorExpression.Value, owner, iterator);
                var iteratorExpression = equationType.VariablesWithIterator[variableIteratorExpression.Key];
                var isVector = equationType.IteratorVectorVariable.Contains(variableIteratorExpression.Key);
                var originalVariableName = EquationPrefix.ToLowerInvariant() + "." + varName;
                var originalIterator = "[" + iteratorExpression + "]";
                var replacedVariableWithIndexNumber = originalVariableName.Replace(originalIterator, "[" + expressionValue.ToString() + "]");
                if (expressionValue <= 0)
                {
                    iteratorError = true;
                }

                iteratorVarNames.Add(originalVariableName, new System.Tuple<string, bool>(replacedVariableWithIndexNumber, isVector));
                AddIteratorVariableInstance(iteratorVariableInstances, iteratorError, isVector, replacedVariableWithIndexNumber);
            }

            return iteratorError;
        }

        /// <summary>
        /// Runs the template's compiled function over the owner model's integer parameters, for
        /// example to get an iterator bound.
        /// </summary>
        public static int ComputeValueFromLambdaExpression(Func<IDictionary<string, ISimObjectInConditionExpressions>, int> function, ModelBase owner)
        {
            var dictionary = ParameterDictionary.DictionaryOfIntegerParametersInOwnerModel(owner);
            return function(dictionary);
        }

        /// <summary>
        /// True when both are null or when both are non-empty and equal ignoring case. An empty
        /// string never matches, and neither does a null paired with a value.
        /// </summary>
        private static bool DoSimObjectsHaveSameDimension(string dimension1, string dimension2)
        {
            if ((dimension1 == null && dimension2 == null) ||
                (!string.IsNullOrEmpty(dimension1) && !string.IsNullOrEmpty(dimension2) && dimension1.Equals(dimension2, StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes the port or submodel, indices and dimension from the first vertical name. A later
        /// vertical name is incompatible only when both its dimension and its port differ.
        /// Horizontal-vertical names then either check their container against that reference or
        /// append their indices. Any conflict sets the flag and returns null.
        /// </summary>
        private List<string> IsVerticalAndHorizontalExpansionCompatible(Dictionary<string, IVariableInfo> variableData,
            HashSet<string> verticalExpansionVariables, HashSet<string> horizontalVerticalExpansionVariables, out string portOrSubmodel)
        {
            List<string> indexNames = null;
            portOrSubmodel = null;
            int i = 0;
            string dimension = string.Empty;
            foreach (string vertical in verticalExpansionVariables)
            {
                if (i == 0)
                {
                    portOrSubmodel = variableData[vertical].PortOrSubModelName;
                    indexNames = variableData[vertical].VariableIndices;
                    dimension = variableData[vertical].Dimension;
                }
                else
                {
                    if (!DoSimObjectsHaveSameDimension(dimension, variableData[vertical].Dimension) && portOrSubmodel != variableData[vertical].PortOrSubModelName)
                    {
                        incompatibleArrayVariables = true;
                        return null;
                    }
                }

                i++;
            }

            foreach (string horizontalVertical in horizontalVerticalExpansionVariables)
            {
                // Example: "Tray.T[]" has "[]" after the first dot, so its container "Tray" is
                // checked. "Trays[].T" has it before the dot, so the indices of "<prefix>.Trays.T"
                // are appended.
                var lastIndexOfDot = horizontalVertical.IndexOf('.');
                if (horizontalVertical.IndexOf("[]", lastIndexOfDot + 1, StringComparison.OrdinalIgnoreCase) > 0)
                {
                    var variablePathForLookUpInVariableMap = GenerateTheFullVariableNameForLookupInVariableDataMap(horizontalVertical);
                    var containerName = horizontalVertical.Substring(0, lastIndexOfDot);
                    if (i == 0)
                    {
                        portOrSubmodel = containerName;
                        i++;
                        continue;
                    }

                    if (DoSimObjectsHaveSameDimension(dimension, variableData[variablePathForLookUpInVariableMap].Dimension) || containerName.Equals(portOrSubmodel, StringComparison.OrdinalIgnoreCase))
                    {
                        i++;
                        continue;
                    }

                    incompatibleArrayVariables = true;
                    return null;
                }

                if (horizontalVertical.IndexOf("[]", 0, lastIndexOfDot, StringComparison.OrdinalIgnoreCase) > 0)
                {
                    var variablePathForLookUpInVariableMap = GenerateTheFullVariableNameForLookupInVariableDataMap(horizontalVertical);
                    if (indexNames != null && indexNames.Count > 0)
                    {
                        if (variableData[variablePathForLookUpInVariableMap].VariableIndices != null)
                            indexNames.AddRange(variableData[variablePathForLookUpInVariableMap].VariableIndices);
                    }
                    else
                        indexNames = variableData[variablePathForLookUpInVariableMap].VariableIndices;
                }
                i++;
            }
            return indexNames;
        }

        /// <summary>
        /// Example: with prefix "M", "Trays[].T" becomes "M.Trays.T".
        /// </summary>
        private string GenerateTheFullVariableNameForLookupInVariableDataMap(string horizontalVerticalVariable)
        {
            var modifiedVar = horizontalVerticalVariable.Replace("[]", string.Empty);
            modifiedVar = EquationPrefix + "." + modifiedVar;
            return modifiedVar;
        }

        /// <summary>
        /// Vertical and horizontal-vertical equations drop all entries. The other kinds drop only
        /// keys missing from the new index names, which includes the scalar key, and drop nothing
        /// when the list is null or empty.
        /// </summary>
        private void RemoveArrayEquations(List<string> indexNames)
        {
            List<string> existingIndexNames;
            if (equationExpansionType == EquationExpansionType.HorizontalAndVertical ||
                equationExpansionType == EquationExpansionType.Vertical)
            {
                existingIndexNames = equationDataDictionary.Keys.ToList();
            }
            else
            {
                existingIndexNames = !CollectionUtilities.IsNullOrEmpty(indexNames) ? equationDataDictionary.Keys.Where(key => !indexNames.Contains(key)).ToList() : new List<string>();
            }

            foreach (var keyString in existingIndexNames)
            {
                RemoveEquationData(keyString);
            }
        }

        /// <summary>
        /// Without a container, the indices come from the first component variable. With one, they
        /// come from the element map. The result is empty when neither applies.
        /// </summary>
        private static List<string> GetIndexNames(Dictionary<string, IVariableInfo> variableData,
            Dictionary<string, List<string>> containerElementsIndexNames, string containerName)
        {
            var indexNames = new List<string>();
            if (containerName == null)
            {
                foreach (IVariableInfo variable in variableData.Values)
                {
                    if (variable.VarType == VariableVectorType.Component)
                    {
                        indexNames = variable.VariableIndices;
                        break;
                    }
                }
            }
            else if (containerElementsIndexNames != null && containerElementsIndexNames.ContainsKey(containerName))
            {
                indexNames = containerElementsIndexNames[containerName.ToLowerInvariant()];
            }

            return indexNames;
        }

        //Creates an array equation corresponding to one new array element on a port.
        private EquationData AddArrayEquation(Dictionary<string, IVariableInfo> variableData,
                        Dictionary<string, List<string>> containerElementsIndexNames, string indexName,
                        Dictionary<string, Tuple<string, bool>> iteratorVarNames = null, int whichElement = -1)
        {
            // Example: name "M.E1" and index "a" give element "M.E1[a]" under key "a". With
            // whichElement 2 it becomes "M.E1[2]" under key "2", while the index name "a" still
            // picks the variable elements.
            string arrayElementName = this.FlattenName() + "[" + indexName + "]";
            if (whichElement != -1)
            {
                arrayElementName = this.FlattenName() + "[" + whichElement.ToString() + "]";
            }
            string keyString = whichElement != -1 ? whichElement.ToString(CultureInfo.InvariantCulture) : indexName;
            var equationData = new EquationData(this, arrayElementName, baseEquation, variableData, indexName,
                                                (int)equationExpansionType, containerElementsIndexNames, iteratorVarNames)
            {
                TargetIndexName = keyString,
                Index = whichElement
            };
            AddEquationData(keyString, equationData);
            return equationData;
        }

        /// <summary>
        /// Registers element variables for the first template container that has element names
        /// only.
        /// </summary>
        private void UpdateVariableKeysForContainerElements(Dictionary<string, List<string>> containerElementsIndexNames, string indexName)
        {
            if (equationType != null && containerElementsIndexNames != null)
            {
                foreach (string containerName in equationType.ContainerNames)
                {
                    if (containerElementsIndexNames.ContainsKey(containerName))
                    {
                        AddVariableKeys(containerName, indexName);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the key to an owning model and a bare variable name, then records the pair. A
        /// resolved key uses its previous object's owner; an unresolved one walks down from this
        /// equation's owner, except on a flowsheet, where the name is left as given.
        /// </summary>
        private void AddToVariables(Tuple<RelativeKey, string> varKeyTuple)
        {
            { 
                SimCentral.Server.SimulationBuilding.Engineering.Models.ModelBase owningModel = null;
                string varName = null; //include suffix index name like "ColumnSection1.Tray[1].H"

                if (varKeyTuple.Item1.SimObject != null)
                {
                    owningModel = varKeyTuple.Item1.PreviousSimObject.Owner as ModelBase;
                    if (owningModel == null)
                        return;

                    varName = varKeyTuple.Item1.RelativePath;
                    var indexOfIndexedEntity = varName.IndexOf('[');
                    int lastIndex;
                    var lastIndexOfDot = varName.LastIndexOf('.');
                    var indexOfUnindexedEntity = varName.IndexOf('[', lastIndexOfDot > 0 ? lastIndexOfDot : 0);
                    if (lastIndexOfDot > 0 && indexOfUnindexedEntity > 0)
                    {
                        lastIndex = indexOfIndexedEntity;
                        indexOfIndexedEntity = varName.LastIndexOf('.', 0, indexOfIndexedEntity);
                    }
                    else
                    {
                        // With no bracket after the last dot, the name after the last dot is used,
                        // e.g. "ColumnSection1.Tray[1].H" gives "H".
                        indexOfIndexedEntity = varName.LastIndexOf('.');
                        lastIndex = varName.Length;
                    }
                    if (indexOfIndexedEntity > 0)
                        varName = varName.Substring(indexOfIndexedEntity + 1, lastIndex - indexOfIndexedEntity - 1);
                }
                else
                {
                    owningModel = Owner as ModelBase;
                    //We wouldnt want to update the parent name of the flowsheet in case of flowsheet variable
                    //because that would be considered a model reference which is not desired
                    if (owningModel != null)
                        if (owningModel.Implementation != ModelImplementationType.Flowsheet)
                            owningModel = GetModelAndUpdateName(owningModel, varKeyTuple.Item1, out varName);
                }

                if (owningModel == null || varName == null)
                    return;

                AddVariable(owningModel, varName, varKeyTuple.Item2);
            }
        }

        /// <summary>
        /// For each container variable name, inserts "[index]" after the segment that matches
        /// indexName. Example: "M.Trays.T" with indexName "Trays" and index "3" gives
        /// "M.Trays[3].T". A deeper name "M.A.Trays.T" gives "M.A.Trays[3].T". The result is then
        /// registered as a variable.
        /// </summary>
        private void AddVariableKeys(string indexName, string index)
        {
            if (containerVariableNameList == null)
                return;

            var flowsheet = ((ISimulation)TopObject).MainFlowsheet;
            foreach (string v in containerVariableNameList)
            {
                int startOfOwnerSimObjectIndex = v.IndexOf('.');
                int pIndex = v.IndexOf('.', startOfOwnerSimObjectIndex + 1);
                int substringLength = (pIndex >= 0 ? pIndex - startOfOwnerSimObjectIndex : v.Length - startOfOwnerSimObjectIndex) - 1;
                int countOfNumberOfDots = v.Count(c => c.Equals('.'));
                var indexNameWithElement = "." + indexName + ".";
                var existingIndexInTheStringWhereIndexWasPresent = v.IndexOf(indexNameWithElement, StringComparison.OrdinalIgnoreCase);
                if (countOfNumberOfDots > 2 && existingIndexInTheStringWhereIndexWasPresent > 0)
                {
                    var newSubModelPortString = v.Insert(existingIndexInTheStringWhereIndexWasPresent + indexNameWithElement.Length - 1, "[" + index + "]");
                    Tuple<RelativeKey, string> stringreplacedWithIndex = new Tuple<RelativeKey, string>(new RelativeKey(flowsheet, new[] { newSubModelPortString }), null);
                    AddToVariables(stringreplacedWithIndex);
                }
                else
                {
                    if (indexName.Length == substringLength && string.Compare(v, startOfOwnerSimObjectIndex + 1, indexName, 0, substringLength, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        var newSubModelPortString = v.Insert(pIndex, "[" + index + "]");
                        Tuple<RelativeKey, string> stringreplacedWithIndex = new Tuple<RelativeKey, string>(new RelativeKey(flowsheet, new[] { newSubModelPortString }), null);
                        AddToVariables(stringreplacedWithIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Same insertion as the single-index overload, repeated for each index, e.g. ["1","2"]
        /// gives "M.Trays[1].T" and "M.Trays[2].T".
        /// </summary>
        private void AddVariableKeys(string indexName, List<string> indexes)
        {
            if (containerVariableNameList == null)
                return;

            var flowsheet = ((Simulation)TopObject).MainFlowsheet;
            foreach (string v in containerVariableNameList)
            {
                int startOfOwnerSimObjectIndex = v.IndexOf('.');
                int pIndex = v.IndexOf('.', startOfOwnerSimObjectIndex + 1);
                int substringLength = (pIndex >= 0 ? pIndex - startOfOwnerSimObjectIndex : v.Length - startOfOwnerSimObjectIndex) - 1;
                int countOfNumberOfDots = v.Count(c => c.Equals('.'));
                var indexNameWithElement = "." + indexName + ".";
                var existingIndexInTheStringWhereIndexWasPresent = v.IndexOf(indexNameWithElement, StringComparison.OrdinalIgnoreCase);
                if (countOfNumberOfDots > 2 && existingIndexInTheStringWhereIndexWasPresent > 0)
                {
                    foreach (string i in indexes)
                    {
                        var newSubModelPortString = v.Insert(existingIndexInTheStringWhereIndexWasPresent + indexNameWithElement.Length - 1, "[" + i + "]");
                        Tuple<RelativeKey, string> stringreplacedWithIndex = new Tuple<RelativeKey, string>(new RelativeKey(flowsheet, new[] { newSubModelPortString }), null);
                        AddToVariables(stringreplacedWithIndex);
                    }
                }
                else
                {
                    if (indexName.Length == substringLength && string.Compare(v, startOfOwnerSimObjectIndex + 1, indexName, 0, substringLength, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        foreach (string i in indexes)
                        {
                            var newSubModelPortString = v.Insert(pIndex, "[" + i + "]");
                            Tuple<RelativeKey, string> stringreplacedWithIndex = new Tuple<RelativeKey, string>(new RelativeKey(flowsheet, new[] { newSubModelPortString }), null);
                            AddToVariables(stringreplacedWithIndex);
                        }
                    }
                }
            }
        }

        public override bool SetParserError(string message)
        {
            // The non-short-circuit | sets the message on every entry; the result is true if any
            // entry changed.
            return equationDataDictionary.Values.Aggregate(false,
                                                    (current, equationData) => current | equationData.SetParserError(message));
        }

        public override string ToString()
        {
            // Example: Name "E1" and ObjectId 26 give "      E1 0x001A ..." because the name is
            // right-aligned to 8 characters.
            var id = ObjectId.ToString("X4", System.Globalization.CultureInfo.InvariantCulture);
            return "{0,8} 0x{1} {2} {3} {4} {5}".FormatWith(Name, id, ItemType, Formula, ToolTip, EquationError);
        }

        public override void ProcessRename(ISimObject originator)
        {
            base.ProcessRename(originator);
            // A simulation rename changes nothing here, and a port connector only renames the
            // first solver equation and the base equation. Any other rename reparses, re-collects
            // variables and refreshes every entry's formula and error text before Totalize runs.
            if (originator is ISimulation) { return; }
            if (originator is PortConnector)
            {
                //need to do lightweight name updates on port connector
                SolnEquation.Name = this.FlattenName();
                baseEquation.Name = SolnEquation.Name;
                return;
            }
            SetupBaseEquation();
            SetupVariableNamesInEquation();
            foreach (EquationData equationData in equationDataDictionary.Values)
            {
                SetEquationDataFormula(equationData);
                equationData.SolutionEquationError = equationData.SolnEquation != null && equationData.SolnEquation.HasStructuralError;
                equationData.SolutionEquationMessage = equationData.SolnEquation != null ? equationData.SolnEquation.ErrorMessage : string.Empty;
                equationData.ProcessRename();
            }
            
            this.Totalize();
        }

        /// <summary>
        /// Entries whose formula contains sum() or totalize( are forced back to the instance's own
        /// formula.
        /// </summary>
        private void SetEquationDataFormula(EquationData equationData)
        {
            if (equationData.Formula != null)
                if (equationData.Formula.Contains("sum()") || equationData.Formula.Contains("totalize(", StringComparison.OrdinalIgnoreCase))
                    equationData.ForceFormula(this.formula);
        }

        public void AddEquationData(string key, EquationData equationData)
        {
            // If the key already exists, the passed entry is discarded and the existing one stays.
            equationDataDictionary.GetOrAdd(key, equationData);
        }

        public void RemoveEquationData(string key)
        {
            // The indexer throws KeyNotFoundException for a missing key before TryRemove is
            // reached. The entry's leaf error state is cleared before the entry is removed.
            ClearEqnDataErrorState(equationDataDictionary[key]);
            EquationData ed;
            if (!equationDataDictionary.TryRemove(key, out ed))
            {
                throw new InvalidOperationException();
            }
        }

        //This method replaces unresolved totalized(var) calls in this equation with zeros.
        internal void ZeroOutForUnresolvedTotalization(IEnumerable<string> resolvedGroupNames)
        {
            // Example: formula Y = totalize("Flow") + 1 with group "Flow" unresolved becomes y = 0
            // + 1. The whole formula is lower-cased first, and the scalar entry and variables are
            // rebuilt after each group is replaced.
            var zerofiedFormula = formula.ToLowerInvariant();
            foreach (var group in BaseEquation.TotalizedVariableNames.Except(resolvedGroupNames))
            {
                zerofiedFormula = zerofiedFormula.Replace(@"totalize(""" + group.ToLowerInvariant() + @""")", "0");
                var zerofiedEquationData = new EquationData(this, zerofiedFormula, equationType);
                baseEquation.VarNamesInEquation.Clear();
                foreach (var varName in zerofiedEquationData.SolnEquation.VarNamesInEquation)
                {
                    baseEquation.VarNamesInEquation.Add(varName);
                }
                SetupVariableNamesInEquation();
                ModifyEquationDictionary(zerofiedEquationData);
            }
            SetNeedsSolveAnalyzeForTopObject(true);
        }

        private static void ClearEqnDataErrorState(EquationData equationData)
        {
            // Only leaf error states are cleared; other kinds are left as they are.
            var leafErrorState = equationData.ErrorState as LeafErrorState;
            if (leafErrorState != null)
            {
                leafErrorState.Clear();
            }
        }

        private void ClearEquationData()
        {
            foreach (var equationData in equationDataDictionary.Values)
            {
                ClearEqnDataErrorState(equationData);
            }
            equationDataDictionary.Clear();
        }

        /// <summary>
        /// The scalar entry's solver equation becomes baseEquation, then the variable list is
        /// rebuilt, the empty key is replaced, and the top object is flagged to be solved and
        /// analyzed again.
        /// </summary>
        private void AddScalarFormula()
        {
            var equationData = new EquationData(this, formula, equationType);
            baseEquation = equationData.SolnEquation;
            SetupVariableNamesInEquation();
            ModifyEquationDictionary(equationData);
            SetNeedsSolveAnalyzeForTopObject(true);
        }

        private bool UpdateFormulaForParameterIndexes()
        {
            // Starts from the template formula each time, so repeated calls don't compound.
            // Example: "x[n] = 1" with n = 3 gives "x[3] = 1". Returns true when the text changed.
            var oldFormula = formula;
            if (equationType != null && equationType.HasVariablesBasedOnParameters)
            {
                var owner = (ModelBase)Owner;
                formula = equationType.Formula;

                foreach (string indexStr in equationType.ParameterNames)
                {
                    IParameterInstance parameter;
                    owner.TryGetParameter(indexStr, out parameter);
                    if (parameter != null)
                    {
                        var replaceString = "[" + indexStr + "]";
                        var replaceWithString = "[" + parameter.InstanceValue + "]";
                        formula = formula.Replace(replaceString, replaceWithString, StringComparison.OrdinalIgnoreCase);
                    }
                }
            }
            return oldFormula != formula;
        }

        private void ModifyEquationDictionary(EquationData equationData)
        {
            // The old scalar entry must be removed first because AddEquationData won't replace an
            // existing key.
            foreach (var key in equationDataDictionary.Keys.ToList().Where(string.IsNullOrEmpty))
            {
                RemoveEquationData(key);
            }
            AddEquationData(string.Empty, equationData);
        }

        private void SetupScalarFormula()
        {
            // Keeps only the scalar entry, creating it if it's missing, so an existing scalar
            // entry isn't reparsed.
            foreach (var keyString in equationDataDictionary.Keys.ToList().Where(key => !string.IsNullOrEmpty(key)))
            {
                RemoveEquationData(keyString);
            }

            if (!equationDataDictionary.ContainsKey(string.Empty))
                AddScalarFormula();
        }

        private void SetupBaseEquation()
        {
            try
            {
                var updated = UpdateFormulaForParameterIndexes();
                GetMapOfFluidPropertiesInEquation();

                // The template's parsed equation is reused only when the formula is still the
                // template's and no parameter substitution changed it; otherwise the current
                // formula is parsed.
                if (equationType != null && Formula == equationType.Formula && !updated &&
                    equationType.SolnEquation != null)
                {
                    baseEquation = SolutionEngineFactory.Instance.GetSolnEquation(EquationPrefix, this.FlattenName(), equationType.SolnEquation);
                }
                else
                {
                    baseEquation = SolutionEngineFactory.Instance.GetSolnEquation(EquationPrefix, this.FlattenName(), Formula, Owner is Flowsheet);
                    // A parameter substitution, or a fluid-property template whose formula was
                    // edited, makes the existing entries stale, so they are replaced by a scalar
                    // entry built from the new formula.
                    if (updated || (equationType != null && equationType.HasFluidProperties && Formula != equationType.Formula))
                    {
                        RemoveEquationDataElementsAndAddScalarEquation();
                    }
                }
                RecordTotalizedEquation();
            }
            catch (ArgumentNullException)
            {
                // Parse failures leave baseEquation null, and realization then removes entries
                // without adding expansions.
                baseEquation = null;
            }
            catch (ParserException)
            {
                baseEquation = null;
            }
        }

        // Record in hierarchy whether or not this equation contains totalized calls
        internal void RecordTotalizedEquation(bool delete = false)
        {
            var flowsheet = ((ISimulation)TopObject).MainFlowsheet;
            var key = this.FlattenName();
            var exists = flowsheet.EquationsTotalized.ContainsKey(key);
            if (baseEquation?.TotalizedVariableNames != null && !exists)
            {
                flowsheet.EquationsTotalized.Add(key, this);
                flowsheet.RefreshTotalizedEqnCache = true;
            }
            else if (baseEquation?.TotalizedVariableNames != null && delete)
            {
                flowsheet.EquationsTotalized.Remove(key);
                flowsheet.RefreshTotalizedEqnCache = true;
            }
            else if (baseEquation?.TotalizedVariableNames == null && exists)
            {
                flowsheet.EquationsTotalized.Remove(key);
                flowsheet.RefreshTotalizedEqnCache = true;
            }
        }

        /// <summary>
        /// Rebuilds the variable list from scratch. Plain variable names and der() names both go
        /// through CreateVariableKeys.
        /// </summary>
        private void SetupVariableNamesInEquation()
        {
            variables.Clear();
            if (baseEquation == null)
                return;

            foreach (var varName in baseEquation.VarNamesInEquation)
            {
                CreateVariableKeys(varName);
            }
            if (baseEquation.DerNamesInEquation != null)
            {
                foreach (var varName in baseEquation.DerNamesInEquation)
                {
                    CreateVariableKeys(varName);
                }
            }
        }

        /// <summary>
        /// Doesn't clear the list. Names with an iterator substitution are replaced by their
        /// per-iteration form, while der() names are used unchanged.
        /// </summary>
        private void SetupVariableNamesInEquation(Dictionary<string, Tuple<string, bool>> iteratorVarNames)
        {
            if (baseEquation == null)
                return;

            foreach (var varName in baseEquation.VarNamesInEquation)
            {
                var varNameWithParams = varName;
                if (iteratorVarNames.TryGetValue(varName, out var value))
                {
                    varNameWithParams = value.Item1;
                }
                CreateVariableKeys(varNameWithParams);
            }
            if (baseEquation.DerNamesInEquation != null)
            {
                foreach (var varName in baseEquation.DerNamesInEquation)
                {
                    CreateVariableKeys(varName);
                }
            }
        }

        private void CreateVariableKeys(string varName)
        {
            var varNameUpdated = varName;
            string index = null;
            // Only a bracket after the last dot is split off. Example: "M.Tray.X[2]" is recorded
            // as "M.Tray.X" with index "2", while "data[i].X" has no bracket after its last dot
            // and is kept whole with no index.
            var indexOfIndexedEntity = varNameUpdated.IndexOf('[');
            var lastIndexOfDot = varNameUpdated.LastIndexOf('.');
            if (lastIndexOfDot != -1)
                indexOfIndexedEntity = varNameUpdated.IndexOf('[', lastIndexOfDot);

            if (indexOfIndexedEntity > 0)
            {
                var lastIndex = varNameUpdated.IndexOf(']', indexOfIndexedEntity);
                index = varNameUpdated.Substring(indexOfIndexedEntity + 1, lastIndex - indexOfIndexedEntity - 1); // "data[i].X" -> "i"; 
                varNameUpdated = varNameUpdated.Substring(0, indexOfIndexedEntity);
            }
            Tuple<RelativeKey, string> varKeyTuple =
                new Tuple<RelativeKey, string>(new RelativeKey(((ISimulation)TopObject).MainFlowsheet, new[] { varNameUpdated }), index);
            AddToVariables(varKeyTuple);
        }

        public void CheckEquationInModelInstance()
        {
            // Skips equations that are invalid on a flowsheet, those not in the solution, and
            // those whose iterator or set errors are already reported. It then reports missing
            // variables and parameters on each entry that has a solver equation.
            var model = (ModelBase)Owner;

            if (IsInvalidFlowsheetEquation(model))
                return;

            if (!IsEquationPartOfSolution())
                return;

            //this is to avoid multiple sets of error when using array!=array for eg.   
            if (equationType != null && (equationType.HasIteratorError || HasIteratorError() || equationType.HasSetNotationError))
            {
                //error is already set on equations, therefore no need to check for parser error separately
                return;
            }

            var missingSolverVariables = CheckEquationMissingVarParamsInModel(baseEquation, model);
            foreach (var eqnData in equationDataDictionary)
            {
                if (eqnData.Value.SolnEquation != null)
                {
                    // A set incompatible flag is recomputed from the current component variables
                    // first. Missing names are then reported unless the arrays are incompatible
                    // and nothing is missing; a compatible equation reports even an empty set.
                    if(incompatibleArrayVariables)
                        CheckAndSetForIncompatibleUseOfArrayVariables();
                    if (incompatibleArrayVariables && missingSolverVariables.Count > 0 || !incompatibleArrayVariables)
                        model.SetEquationParserErrorForMissingVarParams(missingSolverVariables, eqnData.Value.SolnEquation);
                }
            }
        }

        private bool IsInvalidFlowsheetEquation(ModelBase modelBase)
        {
            // Only flowsheet equations are checked. Inactive ones get an inactive-mode status, and
            // ones using der() get a specification error; either case stops further checks.
            if (modelBase is IFlowsheet)
            {
                if (!IsActiveInCurrentSimulationMode())
                {
                    foreach (var equationData in equationDataDictionary.Values.Where(equationData => equationData.SolnEquation != null))
                    {
                        equationData.SolnEquation.SetSolvedStatus(ErrorType.DataSetInInactiveMode, "This equation is not active in current simulation mode");
                    }
                    return true;
                }
                if (equationDataDictionary.Values.Any(data => data.SolnEquation?.DerNamesInEquation != null && data.SolnEquation.DerNamesInEquation.Count > 0))
                {
                    SetDerOpErrorForFlowsheetEquations();
                    return true;
                }
            }

            return false;
        }

        private HashSet<string> CheckEquationMissingVarParamsInModel(ISolnEquation eqn, ModelBase model)
        {
            // Collects the prefixed names of original variables and parameters that the model and
            // its immediate submodels don't contain. Pseudo-fluid parameters are skipped unless
            // their component is missing, and so are totalized names, system Σ variables and
            // flowsheet globals.
            var variableParamsInSolver = new HashSet<string>();
            if (eqn?.OriginalVarNamesInEquation != null)
            {
                foreach (var varParam in eqn.OriginalVarNamesInEquation)
                {
                    var varParamNameWithoutPrefix = RemoveModelNamePrefixIfExists(varParam);

                    if (EquationTemplate != null)
                    {
                        // function with fluidtype as argument isn't allowed in parser equations, so they are treated as special casetemplate.
                        if (EquationTemplate.HasFluidProperties && EquationTemplate.ParameterNamesWithPseudoAttribute.TryGetValue(varParamNameWithoutPrefix, out var pseudoFluid))
                        {
                            //Only a component missing from the pseudo fluid is checked further.
                            if (!(pseudoFluid.Item2 != null && missingComponents != null && missingComponents.Contains(EquationTemplate.ParameterNamesWithPseudoAttribute[varParamNameWithoutPrefix].Item2)))
                                continue;
                        }
                    }

                    // fullName starts as the prefixed name. When an iterator expression was
                    // stripped, the bare name replaces both the reported name and the name that is
                    // checked.
                    var fullName = eqn.AddPrefix(varParam);
                    var modifiedVarParam = RemoveIteratorExpressionFromVariableName(varParamNameWithoutPrefix);
                    if (!string.IsNullOrEmpty(modifiedVarParam))
                    {
                        fullName = modifiedVarParam;
                        varParamNameWithoutPrefix = modifiedVarParam;
                    }
                    if (!model.IsChildInSelfOrImmediateSubModels(varParamNameWithoutPrefix))
                    {
                        if (baseEquation?.TotalizedVariableNames != null)
                        {
                            // A totalized variable is skipped: continue moves on, so names
                            // after it are still checked.
                            if (baseEquation.TotalizedVariableNames.Contains(varParam))
                                continue;

                            if (varParam.StartsWith("Σ", StringComparison.OrdinalIgnoreCase) && ((IModelBase)((ISimulation)TopObject).MainFlowsheet).VariableDictionary.FirstOrDefault(a => a is ISystemVariable && ((ISimObject)a).Name.Equals(varParam, StringComparison.OrdinalIgnoreCase)) != null)
                            {
                                continue;
                            }
                        }

                        //Get variable if it is a global var, exists on flowsheet
                        if (model is IFlowsheet && model.VariableDictionary.Contains(varParam))
                        {
                            continue;
                        }

                        variableParamsInSolver.Add(fullName);
                    }
                }
            }

            return variableParamsInSolver;
        }

        public override bool IsEquationCompositional()
        {
            // True when any entry has a non-empty key, that is, when the equation was expanded
            // into elements.
            return this.EquationData.Where(k => !string.IsNullOrEmpty(k.Key)).Select(k => k.Key).Any();
        }

        /// <summary>
        /// ElementSize and the index-based getters below each take a fresh snapshot, so position i
        /// follows that snapshot's enumeration order.
        /// </summary>
        public override int ElementSize { get { return this.EquationData.Count; } }

        public override SimCentral.Server.LibraryManagement.Interfaces.IEquationTemplate GetTemplate()
        {
            return this.equationType;
        }

        public override string GetIndexName(int i)
        {
            return this.EquationData.Keys.ElementAt(i);
        }

        public override string GetFormula(int i, ISimulationInternal simulation)
        {
            return this.EquationData.Values.ElementAt(i).Formula;
        }

        public override List<string> GetVariableNames(int i)
        {
            return this.EquationData.Values.ElementAt(i).GetVariableNames();
        }

        public override bool IsEquationPartOfSolution()
        {
            // A lone scalar entry on an equation classified as Vector, Vertical or
            // HorizontalAndVertical counts as an unexpanded placeholder and is kept out of the
            // solution.
            var isArrayOrUnitProcessEqn = this.EquationData.Count == 1 && string.IsNullOrEmpty(this.EquationData.First().Key) && (equationExpansionType == EquationExpansionType.Vector || equationExpansionType == EquationExpansionType.Vertical || equationExpansionType == EquationExpansionType.HorizontalAndVertical);            
            return (!(isArrayOrUnitProcessEqn) && CanEquationBePartOfSolution);
        }

        private string RemoveIteratorExpressionFromVariableName(string varParamNameWithoutPrefix)
        {
            // Returns the name with its "[expression]" removed when it matches a
            // variable-with-iterator key, e.g. "x[i+1]" gives "x". It returns an empty string when
            // nothing matches or the template has an iterator error.
            if (equationType != null && equationType.VariablesWithIterator.Count > 0 && !equationType.HasIteratorError)
            {
                foreach (var variableIteratorExpression in equationType.VariablesWithIterator)
                {
                    var varName = variableIteratorExpression.Key;
                    if (equationType.HasVariablesBasedOnParameters)
                    {
                        varName = UpdateVariableName(variableIteratorExpression.Key, varName);
                    }

                    if (varName == varParamNameWithoutPrefix)
                    {
                        var iteratorExpression = equationType.VariablesWithIterator[variableIteratorExpression.Key];
                        var originalIterator = "[" + iteratorExpression + "]";
                        return varParamNameWithoutPrefix.Replace(originalIterator, string.Empty);
                    }
                }
            }
            return string.Empty;
        }

        private string UpdateVariableName(string variableName, string keyString)
        {
            // Substitutes each template parameter's value into "[param]" and lower-cases the
            // result after each substitution. Example: "X[n]" with n = 3 gives "x[3]". A name with
            // no matching parameter keeps its case.
            var ownerModel = (ModelBase)Owner;
            foreach (var paramName in equationType.ParameterNames)
            {
                IParameterInstance parameterInstance;
                ownerModel.TryGetParameter(paramName, out parameterInstance);
                if (parameterInstance != null)
                {
                    if (!Equals(parameterInstance.InstanceValue, null) && !string.IsNullOrEmpty(parameterInstance.InstanceValue.ToString()))
                    {
                        var replaceString = "[" + paramName + "]";
                        var replaceWithString = "[" + parameterInstance.InstanceValue + "]";
                        // Each match is applied to keyString, so every parameter that is found
                        // and has a non-empty value takes effect.
                        keyString = keyString.Replace(replaceString, replaceWithString, StringComparison.OrdinalIgnoreCase).ToLowerInvariant();
                    }
                }
            }
            return keyString;
        }

        //remove model name prefix from parameter/variables for unit process equation and nested model equations
        private string RemoveModelNamePrefixIfExists(string varParamName)
        {
            // When the parsed equation has no prefix and the owner isn't a flowsheet, names carry
            // the owner's name, so "Pump1.Speed" with owner "Pump1" becomes "Speed".
            if (baseEquation.PrefixLength == 0 && !(Owner is IFlowsheet))
            {
                var ownerModelName = ((ModelBase)Owner).FlattenName();
                varParamName = varParamName.Remove(0, ownerModelName.Length + 1);
            }

            return varParamName;
        }

        private void SetDerOpErrorForFlowsheetEquations()
        {
            // Each entry that has a solver equation is marked with a structural error and a
            // specification status.
            foreach (var equationData in equationDataDictionary.Values.Where(equationData => equationData.SolnEquation != null))
            {
                equationData.SolnEquation.HasStructuralError = true;
                equationData.SolnEquation.SetSolvedStatus(ErrorType.SpecificationError, "der() operator is not permitted for flowsheet equations.\r\n");
            }
        }

        public string DebugName { get { return this.Name; } }

        public override IErrorState ErrorState
        {
            get { return errorState; }
        }

        public IErrorReport ErrorStateOwner
        {
            get { return Owner as IErrorReport; }
        }

        public EquationExpansionType ExpansionType
        {
            get { return equationExpansionType; }
        }

        /// <summary>
        /// These methods pass a child's error changes to the shared NonLeafErrorState, which backs
        /// ErrorState and the HasParserError checks used above.
        /// </summary>
        public void ChildInputErrorChanged(bool hasError)
        {
            errorState.ChildInputErrorChanged(hasError);
        }

        public void ChildParserErrorChanged(bool hasError)
        {
            errorState.ChildParserErrorChanged(hasError);
        }

        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildInputOutOfRangeErrorChanged(hasError);
        }

        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            errorState.ChildCorrOutOfRangeErrorChanged(hasError);
        }

        public void ChildSpecificationErrorChanged(bool hasError)
        {
            errorState.ChildSpecificationErrorChanged(hasError);
        }

        public void ChildStaleErrorChanged(bool hasError)
        {
            errorState.ChildStaleErrorChanged(hasError);
        }

        public void ChildSolverErrorChanged(bool hasError)
        {
            errorState.ChildSolverErrorChanged(hasError);
        }
        #endregion Private Members
    }
}
