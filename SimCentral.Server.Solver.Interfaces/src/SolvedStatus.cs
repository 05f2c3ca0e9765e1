namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Solve state of a block or equation. Stale is a name of the converged state: the solver sets a block that
    /// converged to ConvergedSuccessfully, and ModelBlock's setter marks the block's assigned variables Solved on Stale.
    /// </summary>
    public enum SolvedStatus
    {
        NotSolved = 0,
        Unsolved = NotSolved,
        Solved,
        SolvedSuccess = Solved,
        ConvergedSuccessfully = Solved,
        Stale = Solved,
        NotConvergedSuccessfully,
        SolvedFailedDerivativeCheck,
        Skipped,
        Deferred,
        Pruned,
        FixedInput,
        NotApplicable,
        StartOfSim
    }
}
