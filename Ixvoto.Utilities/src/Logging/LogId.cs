namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Solver stopwatch ids (slots of <see cref="Stopwatches.Sws"/>) under the names the solver
    /// factory times them by.
    /// </summary>
    public static class LogId
    {
        public const int BeginCreateSolver = Stopwatches.Index.MakeSolvers;
        public const int CreateNonlinearSolver = Stopwatches.Index.MakeEquationSolver;
        public const int GetEquationSystem = Stopwatches.Index.GetEquationSystem;
        public const int UnMapEquationSystem = Stopwatches.Index.GetEquationSystem1X1;
        public const int Create1X1Solver = Stopwatches.Index.Make1X1Solver;
    }
}
