namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// The kind of a solver variable, as the model's attribute gives it.
    /// </summary>
    public enum SolverVariableType
    {
        None,
        Unknown,
        State,
        Derivative,
        Differential,
        Algebraic,
        Undefined,

        // The names the browse attributes give the plain (unmarked) variable, shown as no type.
        Regular = None,
        V = None,
        Invalid = None,
    }
}
