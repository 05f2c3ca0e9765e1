/*
 * Collects what one block's solve costs and how it converged, and turns that into report text. The
 * solver sets the counters and tick totals directly, and the iteration history is created sized by
 * blockSize. HasConvergenceProblems joins an iteration-count limit with the history's own rate
 * test, and Summary converts the tick totals to milliseconds for its profiling line.
 */
using System.Diagnostics;
using System.Text;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// The statistics a block's solver fills in: evaluation counts, timings (in stopwatch ticks)
    /// and the iteration history.
    /// </summary>
    public class SolverStatistics : ISolverStatistics
    {
        /// <summary>
        /// A solve that needs more iterations than this has convergence problems; so has one
        /// whose residual norm falls more slowly than this rate per iteration.
        /// </summary>
        private const int ManyIterations = 20;
        private const double MinimumConvergenceRate = 0.1;

        public SolverStatistics(SolvabilityClassification classification, int blockSize)
        {
            Classification = classification;
            IterationHistory = new IterationHistoryCollection(blockSize);
        }

        public SolvabilityClassification Classification { get; set; }

        public IIterationHistoryCollection IterationHistory { get; }

        public int JacobianEvaluations { get; set; }

        public int ResidualEvaluations { get; set; }

        public long CalcResidTicks { get; set; }

        public long CauchyTicks { get; set; }

        public long LinearAlgebraTicks { get; set; }

        public long NewtonStepTicks { get; set; }

        public long PreSolveTicks { get; set; }

        public long SolverSolveTicks { get; set; }

        public long SolverTicks { get; set; }

        public bool DerivativeCheckWarning { get; set; }

        public bool HasConvergenceProblems()
        {
            // Either test alone flags the block: 21 iterations does so regardless of rate, while
            // 20 iterations does so only if the history's rate test fails.
            return IterationHistory.Iterations > ManyIterations || IterationHistory.HasConvergenceProblems(MinimumConvergenceRate);
        }

        public string Summary(bool includeProfiling, BlockId blockId)
        {
            var sb = new StringBuilder();
            // Formats with the current culture, unlike the invariant-culture reports in the block
            // collection.
            sb.AppendLine(string.Format("Block {0} ({1}): {2} iterations, {3} residual and {4} Jacobian evaluations{5}",
                blockId, Classification, IterationHistory.Iterations, ResidualEvaluations, JacobianEvaluations,
                DerivativeCheckWarning ? ", derivative check warning" : ""));
            if (includeProfiling)
            {
                sb.AppendLine(string.Format("   ms: solver {0:F3}, solve {1:F3}, presolve {2:F3}, residuals {3:F3}, linear algebra {4:F3}, Newton step {5:F3}, Cauchy {6:F3}",
                    Ms(SolverTicks), Ms(SolverSolveTicks), Ms(PreSolveTicks), Ms(CalcResidTicks), Ms(LinearAlgebraTicks), Ms(NewtonStepTicks), Ms(CauchyTicks)));
            }

            return sb.ToString();
        }

        public string SummaryForDetInfo(bool includeProfiling, BlockId blockId)
        {
            // Gives the same text as Summary.
            return Summary(includeProfiling, blockId);
        }

        public string IterationHistorySummary(string title, BlockId blockId)
        {
            return IterationHistory.Summary(title, blockId);
        }

        public string IterationHistorySummaryForDetInfo(string title, BlockId blockId)
        {
            return IterationHistory.SummaryForDetInfo(title, blockId);
        }

        /// <summary>
        /// Stopwatch.Frequency is ticks per second, so 25,000 ticks at 10,000,000 per second gives
        /// 2.5 ms.
        /// </summary>
        private static double Ms(long ticks) => 1000.0 * ticks / Stopwatch.Frequency;
    }
}
