namespace SimCentral.Server.LibraryManagement.Engineering.Equations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Math.Parser;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// An equation declared in a library model: a formula over the model's variables and
    /// parameters, written with the names the model gives them ("Out.P = In.P - DP", where a
    /// dotted name goes through the model's submodels and ports). Checking the equation parses the
    /// formula and finds each name it uses; an unparsable formula or an unknown name is an error
    /// of the equation.
    /// </summary>
    public class LmEquation : SimObject, ILmEquation
    {
        private readonly List<IVariable> variables = new List<IVariable>();

        private readonly List<IVariable> derivatives = new List<IVariable>();

        private readonly HashSet<string> parameterNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private readonly HashSet<string> containerNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private readonly HashSet<string> containerVariableNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private string formula;

        private string toolTip = string.Empty;

        public LmEquation(ISimObject owner, string name, string formula)
            : base(owner, name, ItemTypes.Equation)
        {
            this.formula = formula ?? string.Empty;
        }

        /// <summary>
        /// Copy constructor: the copy takes the source's formula and iterators.
        /// </summary>
        public LmEquation(ISimObject owner, string name, ILmEquation source)
            : base(owner, name, source, ItemTypes.Equation)
        {
            formula = source?.Formula ?? string.Empty;
            StartIteratorExpression = source?.StartIteratorExpression;
            EndIteratorExpression = source?.EndIteratorExpression;
        }

        public string Formula
        {
            get => formula;
            set
            {
                if (formula != value)
                {
                    formula = value ?? string.Empty;
                    ClearVariables();
                }
            }
        }

        public virtual string StartIteratorExpression { get; set; }

        public virtual string EndIteratorExpression { get; set; }

        /// <summary>
        /// An equation without iterators stands once; with them, once per iteration.
        /// </summary>
        public bool IsScalar => string.IsNullOrEmpty(StartIteratorExpression) && string.IsNullOrEmpty(EndIteratorExpression);

        public bool IsTypeFlowsheetEqn => false;

        public bool EquationError { get; private set; }

        public ErrorType EquationErrorType { get; private set; } = ErrorType.NoError;

        public ISolnEquation SolnEquation { get; set; }

        public List<ISolnEquation> SolnEquations { get; } = new List<ISolnEquation>();

        public string ToolTip => toolTip;

        public IEnumerable<IVariable> Variables => variables;

        public IEnumerable<IVariable> Derivatives => derivatives;

        public HashSet<int> FunctionsUsedInSet => SolnEquation?.SetInfo?.FunctionsUsedInSet ?? new HashSet<int>();

        /// <summary>
        /// The names of the model's parameters the formula uses.
        /// </summary>
        public HashSet<string> ParameterNames => parameterNames;

        /// <summary>
        /// The submodels and ports (first part of a dotted name) the formula goes through.
        /// </summary>
        public HashSet<string> ContainerNames => containerNames;

        /// <summary>
        /// The dotted names of variables of submodels and ports the formula uses.
        /// </summary>
        public HashSet<string> ContainerVariableNames => containerVariableNames;

        public override bool HasTemplateError => EquationError;

        public void ClearVariables()
        {
            variables.Clear();
            derivatives.Clear();
            parameterNames.Clear();
            containerNames.Clear();
            containerVariableNames.Clear();
        }

        public IEnumerable<string> GetAllVariableAndParameterNameUsedInEquation()
        {
            return variables.Select(v => v.Name).Concat(containerVariableNames).Concat(parameterNames).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Parses the formula and looks up each name it uses in the model: a variable or
        /// parameter of the model, or a variable of one of its submodels or ports.
        /// </summary>
        public void CheckEquation()
        {
            ClearVariables();
            ClearParserError();
            if (string.IsNullOrWhiteSpace(formula))
            {
                SetError(ErrorType.Syntax, "The equation has no formula.");
                return;
            }

            try
            {
                SolnEquation = new SolutionEngine.SolutionEngine.SolnEquation(string.Empty, Name, formula);
            }
            catch (ParserException e)
            {
                SolnEquation = null;
                SetParserError(e.Message);
                return;
            }

            // A flowsheet's equations name the simulation's models, which the flowsheet's type does
            // not hold: the simulation's flowsheet binds those names to its models' variables.
            var model = Owner as LmModelBase;
            if (model == null || model.IsFlowsheetModelType)
            {
                return;
            }

            var unknown = new List<string>();
            var derivativeNames = SolnEquation.DerNamesInEquation ?? new HashSet<string>();
            foreach (var name in SolnEquation.VarNamesInEquation.Concat(derivativeNames).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (!Resolve(model, name, derivativeNames.Contains(name)))
                {
                    unknown.Add(name);
                }
            }

            if (unknown.Count > 0)
            {
                SetError(ErrorType.Semantic, string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unknown name(s) in the equation: {0}", string.Join(", ", unknown)));
            }
        }

        private bool Resolve(LmModelBase model, string name, bool isDerivative)
        {
            var path = name.Split(NameKey.PrimaryKeyDelimiterChar);
            if (path.Length == 1)
            {
                if (model.TryGetVariable(name, out IVariable variable))
                {
                    (isDerivative ? derivatives : variables).Add(variable);
                    return true;
                }

                if (model.TryGetParameter(name, out _))
                {
                    parameterNames.Add(name);
                    return true;
                }

                return false;
            }

            var container = model;
            foreach (var submodelName in path.Take(path.Length - 1))
            {
                container = (container.GetChildBySubmodelName(submodelName) ?? TypeOf(container)?.GetChildBySubmodelName(submodelName)) as LmModelBase;
                if (container == null)
                {
                    return false;
                }
            }

            IVariable containerVariable = null;
            var found = false;
            for (var holder = container; holder != null && !found; holder = TypeOf(holder))
            {
                found = holder.TryGetVariable(path[path.Length - 1], out containerVariable) || holder.TryGetParameter(path[path.Length - 1], out _);
            }

            if (!found)
            {
                return false;
            }

            containerNames.Add(path[0]);
            containerVariableNames.Add(name);
            if (containerVariable != null)
            {
                (isDerivative ? derivatives : variables).Add(containerVariable);
            }

            return true;
        }

        /// <summary>
        /// A submodel or port declared in a library model holds no children of its own: its
        /// variables, parameters and ports are those of its model type.
        /// </summary>
        private static LmModelBase TypeOf(LmModelBase model)
        {
            var key = model.ModelTypePrimaryKey;
            var type = key == null ? null : model.FindTypeInLibrary<LmModelBase>(key.FullName);
            return ReferenceEquals(type, model) ? null : type;
        }

        public bool ClearParserError()
        {
            var hadError = EquationError;
            EquationError = false;
            EquationErrorType = ErrorType.NoError;
            toolTip = string.Empty;
            return hadError;
        }

        public bool SetParserError(string message)
        {
            SetError(ErrorType.ParserError, message);
            return true;
        }

        private void SetError(ErrorType errorType, string message)
        {
            EquationError = true;
            EquationErrorType = errorType;
            toolTip = message;
            AddErrorMessage(message);
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new LmEquation(parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            (visitor as ILmSimObjectVisitor)?.VisitEquation(this);
        }
    }
}
