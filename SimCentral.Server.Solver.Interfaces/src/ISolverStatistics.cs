namespace SimCentral.Server.Solver.Interfaces
{
    /// <summary>
    /// Counters, timings and iteration history of one block solve.
    /// </summary>
    public interface ISolverStatistics
    {
        SolvabilityClassification Classification { get; set; }

        IIterationHistoryCollection IterationHistory { get; }

        int JacobianEvaluations { get; set; }

        int ResidualEvaluations { get; set; }

        long CalcResidTicks { get; set; }

        long CauchyTicks { get; set; }

        long LinearAlgebraTicks { get; set; }

        long NewtonStepTicks { get; set; }

        long PreSolveTicks { get; set; }

        long SolverSolveTicks { get; set; }

        long SolverTicks { get; set; }

        /// <summary>
        /// Set when the derivative check found a derivative that disagrees with its finite
        /// difference.
        /// </summary>
        bool DerivativeCheckWarning { get; set; }

        bool HasConvergenceProblems();

        string Summary(bool includeProfiling, BlockId blockId);

        string SummaryForDetInfo(bool includeProfiling, BlockId blockId);

        string IterationHistorySummary(string title, BlockId blockId);

        string IterationHistorySummaryForDetInfo(string title, BlockId blockId);
    }
}
