namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Error states reported for an equation or variable; several can be set at once.
    /// </summary>
    [System.Flags]
    public enum SolutionEngineErrorState
    {
        None = 0,
        NoError = None,
        Warning = 1,
        Flagged = 2,
        Stale = 4,
        EvalError = 8,
        ParserError = 16,
        SettingsError = 32,
        DependencyError = 64,
        Unsolvable = 128,
        Ok = None,
        ChildNoError = None,
        FormulaParsingError = ParserError,
        SolverError = EvalError,
        UnderOrOverSpecified = Unsolvable,
        ChildInputError = 256,
        ChildReadOnlyError = 512,
        CorrOutOfRangeError = 1024,
        HasOptimizationVarInfo = 2048,
        HasOptimizationVarWarning = 4096,
        IsObsolete = 8192
    }
}
