using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Ixvoto.Utilities.Errors;

namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// One equation as the solver sees it: its formula, compiled residual and derivatives, incidence and solved status.
    /// </summary>
    public interface ISolnEquation
    {
        string Name { get; set; }

        /// <summary>
        /// The global (flattened) index of the equation.
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// The equation's index inside its external equation set.
        /// </summary>
        int EquationIndex { get; }

        string Formula { get; }

        Expression<Func<double[], bool>> EqnExpression { get; }

        Expression<Func<double[], double>> ResidExpression { get; }

        FunctionFormula Residual { get; }

        /// <summary>
        /// The derivative formula of each incident variable, keyed by the variable's index.
        /// </summary>
        Dictionary<int, FunctionFormula> Derivative { get; }

        /// <summary>
        /// Global indexes of the variables the equation uses.
        /// </summary>
        int[] Incidence { get; set; }

        Dictionary<int, string> VariableMaps { get; }

        Dictionary<int, string> HorizontalVarNamesMap { get; }

        HashSet<string> VarNamesInEquation { get; }

        HashSet<string> DerNamesInEquation { get; }

        HashSet<string> TearNamesInEquation { get; }

        HashSet<string> TotalizedVariableNames { get; }

        HashSet<string> VariblesBothTearAndNonTear { get; }

        /// <summary>
        /// The external equation set the equation belongs to; null for a formula equation.
        /// </summary>
        IClosedFormSolvableEquationSet ParentEquationSet { get; }

        bool IsPruned { get; set; }

        bool HasStructuralError { get; set; }

        ErrorType EquationErrorType { get; }

        string ErrorMessage { get; }

        IAnalyzeStatus NotifyStatus { get; set; }

        /// <summary>
        /// The equation a derivative equation refers to; int.MaxValue when there is none.
        /// </summary>
        int ReferenceEquationIndex { get; set; }

        /// <summary>
        /// Global indexes of the external set's variables; null for a formula equation.
        /// </summary>
        int[] ExternalVariableIndex { get; }

        string GetFlattenName();

        void SetSolvedStatus(ErrorType solvedStatus, string message);

        void SetWarning(bool status, string message);

        void SetErrorOnOwners();

        void ClearUnderivableVariables();

        void AddUnderivableVariable(string variableName);

        IReadOnlyDictionary<int, long> VariableObjectIdMap { get; }

        HashSet<string> OriginalVarNamesInEquation { get; }

        Dictionary<string, (string, bool)> SetVariablesMap { get; }

        Ixvoto.Math.Parser.SetInfo SetInfo { get; }

        Action<SolutionEngineErrorState> ErrorStateChangedCallback { get; set; }

        int PrefixLength { get; }

        string AddPrefix(string v);

        string GetFormula(object simulation);

        void PreDelete();

        void SetFormulaToAvoidDuplicateString(string formula);
    }
}
