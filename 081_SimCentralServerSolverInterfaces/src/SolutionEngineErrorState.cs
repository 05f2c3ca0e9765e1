namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Error state reported for an equation or variable.
    /// </summary>
    public enum SolutionEngineErrorState
    {
        None = 0,
        NoError = None,
        Warning,
        Flagged,
        Stale,
        EvalError,
        ParserError,
        SettingsError,
        DependencyError,
        Unsolvable
    }
}
