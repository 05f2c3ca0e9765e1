namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Names under which the system solver times its sections; each is a Stopwatches index.
    /// </summary>
    public static class SW
    {
        public const int SolveDeferredBlocks = Stopwatches.Index.SolveDeferredBlockGroups;
        public const int SetSolverParameters = Stopwatches.Index.SetSolverParameters;
        public const int PreSolveBlockDiagnostics = Stopwatches.Index.PrePostSolveDiagnostics;
        public const int PostSolveBlockDiagnostics = Stopwatches.Index.PrePostSolveDiagnostics;
        /// <summary>
        /// Its own slot past the named ones, since the solver reads its elapsed ticks.
        /// </summary>
        public const int PreSolveTicks = 52;
    }

    /// <summary>
    /// Sections of the residual evaluation of an equation system, as Stopwatches indexes.
    /// </summary>
    public enum StopwatchSection
    {
        CalculateResiduals = Stopwatches.Index.CalculateResid,
        CalculateResidual = Stopwatches.Index.SolverEvaluateResid,
        CalculateResidualNative = Stopwatches.Index.CalculateResidNative,
        CalculateResidualExt = Stopwatches.Index.CalculateResidExternal,
        CalcResidualsForNative = Stopwatches.Index.CalculateResid1X1Native,
        CalcResidualsForEES = Stopwatches.Index.CalculateResid1X1External,
        SetValues = Stopwatches.Index.ExternalSetValues,
        MakeDerivativeDestinations = Stopwatches.Index.MakeDerivativeDestinations,
    }

    /// <summary>
    /// Solver sections timed by category.
    /// </summary>
    public enum DiagCategory
    {
        ReuseJacobian = Stopwatches.Index.CalculateReuseJacobian,
    }

    /// <summary>
    /// Operations of the 1x1 solver, as Stopwatches indexes.
    /// </summary>
    public enum DiagSolverOperation
    {
        ResidCalc = Stopwatches.Index.CalculateResid1X1,
    }
}
