namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Solve state of a block or equation.
    /// </summary>
    public enum SolvedStatus
    {
        NotSolved = 0,
        Unsolved = NotSolved,
        Solved,
        SolvedSuccess = Solved,
        ConvergedSuccessfully = Solved,
        NotConvergedSuccessfully,
        SolvedFailedDerivativeCheck,
        Skipped,
        Deferred,
        Pruned,
        FixedInput,
        NotApplicable,
        Stale,
        StartOfSim
    }
}
