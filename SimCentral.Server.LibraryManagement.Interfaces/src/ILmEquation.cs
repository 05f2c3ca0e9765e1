using System.Collections.Generic;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// An equation in a library: its formula, optional iterator range, solver equations and
    /// variables.
    /// </summary>
    public interface ILmEquation : ISimObject
    {
        /// <summary>
        /// True for a single equation, with no iterator range.
        /// </summary>
        bool IsScalar { get; }
        /// <summary>
        /// True when this equation belongs to the flowsheet.
        /// </summary>
        bool IsTypeFlowsheetEqn { get; }
        /// <summary>
        /// Clears the variables linked to this equation.
        /// </summary>
        void ClearVariables();
        IEnumerable<string> GetAllVariableAndParameterNameUsedInEquation();
        /// <summary>
        /// Error flag and error kind from the last equation check.
        /// </summary>
        bool EquationError { get; }
        ErrorType EquationErrorType { get; }

        /// <summary>
        /// Gets or sets the formula.
        /// </summary>
        string Formula { get; set; }

        /// <summary>
        /// Gets or sets the start iterator expression.
        /// </summary>
        string StartIteratorExpression { get; set; }

        /// <summary>
        /// Gets or sets the end iterator expression.
        /// </summary>
        string EndIteratorExpression { get; set; }

        /// <summary>
        /// SolnEquation is the single solver equation; SolnEquations is the list of solver
        /// equations.
        /// </summary>
        ISolnEquation SolnEquation { get; set; }
        List<ISolnEquation> SolnEquations { get; }

        /// <summary>
        /// Tooltip text and accumulated errors.
        /// </summary>
        string ToolTip { get; }
        string ErrorHistory { get; }
        /// <summary>
        /// Variables and derivative variables used by the equation.
        /// </summary>
        IEnumerable<IVariable> Variables { get;  }
        IEnumerable<IVariable> Derivatives { get; }

        /// This hash-set is filled in PopulateEquationSolver
        HashSet<int> FunctionsUsedInSet { get; }

        /// <summary>
        /// Parses and checks the formula, recording any error found.
        /// </summary>
        void CheckEquation();

        /// <summary>
        /// Clears the parser error.
        /// </summary>
        /// <returns></returns>
        bool ClearParserError();

        /// <summary>
        /// Sets the parser error.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        bool SetParserError(string message);

        /// <summary>
        /// Marks the top object as needing solve, analyze or flowsheet equation validation, by
        /// flag.
        /// </summary>
        void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired);
        void AddErrorMessage(string message);
        bool StopIntegratingTopObject();
        List<ISimObject> GetChildrenByName(string childName);
        ISimObject GetChildBySubmodelName(string childName);
        void ProcessNameChange(string oldName);
        T GetDescendent<T>(string path) where T : class, ISimObject;
    }
}
