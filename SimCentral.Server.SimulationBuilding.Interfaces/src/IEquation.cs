namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System;
    using System.Collections.Generic;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// Equation interface.
    /// </summary>
    public interface IEquation : ISimObject
    {
        /// <summary>
        /// Gets or sets the equation formula.
        /// </summary>
        string Formula { get; set; }

        /// <summary>
        /// Readonly equation prefix.
        /// </summary>
        string EquationPrefix { get; }

        /// <summary>
        /// Gets equation error flags.
        /// </summary>
        IErrorState ErrorState { get; }

        /// <summary>
        /// Get the error type of the equation.
        /// </summary>
        ErrorType EquationErrorType { get; }

        /// <summary>
        /// Determine if equation uses compositional variables.
        /// </summary>
        /// <returns>Whether the equation uses compoisional variables.</returns>
        bool IsEquationCompositional();

        /// <summary>
        /// Used for getting the name for an index.
        /// </summary>
        /// <param name="i">Index of interest.</param>
        /// <returns>Textual name for the index.</returns>
        string GetIndexName(int i);

        /// <summary>
        /// Lookup a formula by index.
        /// </summary>
        /// <param name="i">Index of interest.</param>
        /// <param name="simulation">The simulation.</param>
        /// <returns>The formula.</returns>
        string GetFormula(int i, ISimulationInternal simulation);

        /// <summary>Gets the variable names for the specified element index.</summary>
        /// <param name="i">The index of interest.</param>
        /// <returns>The collection of variable names.</returns>
        List<string> GetVariableNames(int i);

        /// <summary>
        /// Obtain all the variables used by the equation.
        /// </summary>
        /// <value>Item1 is the associated <see cref="IVariableInstance" />, Item2 is the variable property name. E.g. T for
        /// Temperature. </value>
        IEnumerable<Tuple<IVariableInstance, string>> Variables { get; }

        /// <summary>
        /// Gets the number of elements in the soln for this equation.
        /// </summary>
        int ElementSize { get; }

        /// <summary>
        /// For flowsheet equations, returns true if currently active in process mode.
        /// For DCBs, always returns true.
        /// </summary>
        bool IsEquationPartOfSolution();

        /// <summary>
        /// Returns the library template this equation was built from.
        /// </summary>
        IEquationTemplate GetTemplate();

        /// <summary>
        /// True when the equation is in error. Details are in ErrorState and EquationErrorType.
        /// </summary>
        bool EquationError { get; }

        /// <summary>
        /// Tooltip text shown for this equation.
        /// </summary>
        string ToolTip { get; }

        /// <summary>
        /// The solution equation for the scalar case. Array equations use SolnEquations.
        /// </summary>
        ISolnEquation SolnEquation { get; }

        /// <summary>
        /// One solution equation per element, for equations that have more than one element.
        /// </summary>
        List<ISolnEquation> SolnEquations { get; }

        /// <summary>
        /// Returns the base solution equation that the element equations derive from.
        /// </summary>
        ISolnEquation GetBaseSolnEquation();

        /// <summary>
        /// True when the equation has a single element rather than an array of them.
        /// </summary>
        bool IsScalar { get; }

        /// <summary>
        /// Gets list of solution equation elements
        /// This is useful if one needs to iterate only over valid set of elements
        /// any element in the assert enabled set is not included.
        /// note: typically only used in the SimulationBuilding project,
        /// <para>
        /// There are already calls to EnsureSolnEquationElementsAreUpdated, so no need to call it *before* calling this.
        /// </para>
        /// </summary>
        IEnumerable<ISolnEquationElement> GetSolnEquationElements(ISimulationInternal simulation);

        /// <summary>
        /// Gets list of solution equation elements
        /// Note, this ensures the list are up to date before giving the request enumerator.
        /// <b>Note:</b> this traverses a child collection that is on this object,
        /// if this list could potentially be mutated while one runs, it is best to make a return copy of this list
        /// for the caller.
        /// </summary>
        IEnumerable<ISolnEquationElement> SolutionEquationElements { get; }

        /// <summary>
        /// Marks the cached element list stale, so the next read of SolutionEquationElements
        /// rebuilds it.
        /// </summary>
        void InvalidateSolnEquationElements();

        /// <summary>
        /// Names of all the variables the equation refers to. As a set, each name appears once.
        /// </summary>
        HashSet<string> VariableNames { get; }
    }
}
