namespace SimCentral.Server.LibraryManagement.Engineering.Equations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Ixvoto.Math.Parser;
    using SimCentral.Server.LibraryManagement.Engineering.Conditions;
    using SimCentral.Server.LibraryManagement.Engineering.Parser;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// An equation declared in a model type, as the models made from the type expand it. An
    /// equation with a start and an end iterator (integer expressions over the model's
    /// parameters, e.g. "1" and "N") stands once per iteration, expanded vertically; one without
    /// stands once. The formula is used as it is written for every iteration.
    /// </summary>
    public class EquationTemplate : LmEquation, IEquationTemplate
    {
        private string startIteratorExpression;

        private string endIteratorExpression;

        private readonly HashSet<string> iteratorParameters = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public EquationTemplate(ISimObject owner, string name, string formula)
            : base(owner, name, formula)
        {
        }

        /// <summary>
        /// Copy constructor: a model made from a type gets a copy of each of the type's equations.
        /// </summary>
        public EquationTemplate(ISimObject owner, string name, EquationTemplate source)
            : base(owner, name, source)
        {
        }

        public override string StartIteratorExpression
        {
            get => startIteratorExpression;
            set
            {
                startIteratorExpression = value;
                StartIteratorInfo = CompileIterator(value);
            }
        }

        public override string EndIteratorExpression
        {
            get => endIteratorExpression;
            set
            {
                endIteratorExpression = value;
                EndIteratorInfo = CompileIterator(value);
            }
        }

        public bool HasIteratorError { get; private set; }

        public Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> StartIteratorInfo { get; private set; }

        public Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> EndIteratorInfo { get; private set; }

        /// <summary>
        /// Compiles an iterator expression; the parameters it names are the iterator's parameters.
        /// An expression that does not parse is an iterator error.
        /// </summary>
        private Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> CompileIterator(string expression)
        {
            HasIteratorError = false;
            if (string.IsNullOrWhiteSpace(expression))
            {
                return null;
            }

            try
            {
                var lambda = new ExpressionParser(new ExpressionLexer(expression)).BuildArithExpression();
                var parameterNamesVisitor = new ParameterNamesVisitor();
                parameterNamesVisitor.Visit(lambda);
                iteratorParameters.UnionWith(parameterNamesVisitor.VectorParameters);
                return Tuple.Create(lambda, lambda.Compile());
            }
            catch (ParserException)
            {
                HasIteratorError = true;
                return null;
            }
        }

        public HashSet<string> ContainerArrayVariableNames { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public bool HasVariablesBasedOnStreamList => false;

        public bool HasVariablesBasedOnParameters => Variables.Any(v => !v.IsScalar);

        public Dictionary<string, Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>> VariableIteratorExpressionCompiledCode { get; } =
            new Dictionary<string, Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>>(StringComparer.OrdinalIgnoreCase);

        public HashSet<string> IteratorVectorVariable { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, string> VariablesWithIterator { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public bool IsDifferentSets => false;

        public bool IsSubsetSpecified => SolnEquation?.SetVariablesMap?.Count > 0;

        /// <summary>
        /// The formula reads properties of the fluid (parameters named with a pseudo attribute).
        /// </summary>
        public bool HasFluidProperties => ParameterNamesWithPseudoAttribute.Count > 0;

        /// <summary>
        /// A scalar equation (no iterator, no container variables) that names elements of array variables.
        /// </summary>
        public bool ComponentsReferredInScalarExpression => IsScalar && ContainerArrayVariableNames.Count == 0 && Variables.Any(v => !v.IsScalar);

        /// <summary>
        /// Checks the formula under the equation's name.
        /// </summary>
        public void Initialize(string name)
        {
            CheckEquation();
        }

        /// <summary>
        /// The variables to expand: vectors named without an index.
        /// </summary>
        public void SetVariableExpansionInfo(string[] vars)
        {
            ContainerArrayVariableNames.Clear();
            foreach (var name in vars ?? Array.Empty<string>())
            {
                ContainerArrayVariableNames.Add(name);
            }
        }

        public bool NeedsVerticalExpansion() => StartIteratorInfo != null && EndIteratorInfo != null;

        public bool NeedsHorizontalExpansion() => ContainerArrayVariableNames.Count > 0;

        public bool VariableNeedsVerticalExpansion(int i) => NeedsVerticalExpansion();

        public bool VariableNeedsVerticalExpansion(string variableName) => NeedsVerticalExpansion();

        public bool VariableNeedsHorizontalExpansion(int i) => NeedsHorizontalExpansion();

        public bool VariableNeedsHorizontalExpansion(string variableName) => ContainerArrayVariableNames.Contains(variableName);

        public int HorizontalVariableSetCount => 1;

        public int VerticalVariableSetCount => 1;

        public IReadOnlyCollection<string> IteratorParameters => iteratorParameters;

        public string FormulaFormatString => Formula;

        public List<string> HorizontalFormulaStringList => new List<string> { Formula };

        public Dictionary<string, Tuple<string, string>> ParameterNamesWithPseudoAttribute { get; } = new Dictionary<string, Tuple<string, string>>(StringComparer.OrdinalIgnoreCase);

        #region IAnalyzeStatus

        public string GetObjectDescription() => Description;

        public void SetErrorStatusOnOwner()
        {
            (Owner as Models.LmModelBase)?.SetNeedsSolveAnalyzeForTopObject();
        }

        public string GetOwnerName() => Owner?.Name;

        #endregion

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new EquationTemplate(parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            (visitor as ILmSimObjectVisitor)?.VisitEquationTemplate(this);
        }

        /// <summary>The elements named in the formula's set (x[a, "b"]), quotes removed; null when it has no set.</summary>
        public IReadOnlyList<string> ElementsInSet => SolnEquation?.SetInfo?.ElementsInSet?.Select(e => e.Trim('"')).ToList();

        /// <summary>The formula names a set (x[a, "b"]) with no element in it.</summary>
        public bool HasSetNotationError => SolnEquation?.SetInfo != null && !(SolnEquation.SetInfo.ElementsInSet?.Count > 0);

        /// <summary>The formula names a set, and the set has elements.</summary>
        public bool IsValidSetNotationUsed => SolnEquation?.SetInfo != null && !HasSetNotationError;

        public bool IsSetComplementaryUsed => SolnEquation?.SetInfo?.IsSetComplementaryUsed ?? false;

        /// <summary>The set's elements that name a parameter of the owning model; their values stand in the set.</summary>
        public IReadOnlyList<string> ParameterNamesUsedInSet => SolnEquation?.SetInfo?.ParameterNamesInSet?.Where(n => GetParameterIndex(n) >= 0).ToList();

        /// <summary>The positions, in the owning model's parameters, of ParameterNamesUsedInSet.</summary>
        public IReadOnlyList<int> ParameterIndexesForElementsInSet => ParameterNamesUsedInSet?.Select(GetParameterIndex).ToList();

        public IReadOnlyDictionary<string, Tuple<Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>, Func<IDictionary<string, ISimObjectInConditionExpressions>, int, int>>> VariableExpansionInfo => VariableIteratorExpressionCompiledCode;

        public int FindIndexOfElementInTheSet(string elementName) =>
            ElementsInSet?.ToList().FindIndex(e => e.Equals(elementName, StringComparison.OrdinalIgnoreCase)) ?? -1;

        private int GetParameterIndex(string name) =>
            (Owner as Models.LmModelBase)?.ParameterDictionary.Select(p => p.Name).ToList().FindIndex(n => n.Equals(name, StringComparison.OrdinalIgnoreCase)) ?? -1;
    }
}
