using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Ixvoto.Utilities.Logging
{
    /// <summary>
    /// Stopwatch slots that the dynamic run times (a RunStopwatch index).
    /// </summary>
    public enum StopTimerIndex
    {
        AllDynamicResultsProcessed = Stopwatches.Index.AllDynamicResultsProcessed,
    }

    /// <summary>
    /// Stopwatch slots that the optimizer's solve steps time (a RunStopwatch index).
    /// </summary>
    public enum MeasureSolveType
    {
        OptimizerPruneSetup = Stopwatches.Index.OptimizerPruneSetup,
    }

    /// <summary>
    /// The solver performance report written after a solve or a dynamic run while the solver
    /// diagnostics flag (DiagSolver) is on: the solver stopwatches and counters since their last reset.
    /// </summary>
    public static class MeasureSolverReport
    {
        private static readonly (int Index, string Label)[] SolverStopwatches =
        {
            (Stopwatches.Index.Solve, "Solve"),
            (Stopwatches.Index.GetEquationSystem, "Get equation system"),
            (Stopwatches.Index.MakeSolvers, "Make solvers"),
            (Stopwatches.Index.CalculateResid, "Residuals"),
            (Stopwatches.Index.CalculateSlopes, "Jacobian"),
            (Stopwatches.Index.LinearAlgebraTotal, "Linear algebra"),
            (Stopwatches.Index.HomotopySolve, "Homotopy"),
            (Stopwatches.Index.CopyDataFromFlattenedModelToSim, "Copy results to the simulation"),
            (Stopwatches.Index.AllDynamicResultsProcessed, "Dynamic results processed"),
            (Stopwatches.Index.OptimizerPruneSetup, "Optimizer prune setup"),
        };

        /// <summary>
        /// The dynamic run's span and pace; empty while the solver diagnostics are off.
        /// </summary>
        public static string DynamicHeaderReport(double startTime, double endTime, bool isFastTime)
        {
            if (!LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
            {
                return string.Empty;
            }

            return string.Format(CultureInfo.InvariantCulture, "Dynamic run from {0} s to {1} s ({2})", startTime, endTime, isFastTime ? "fast time" : "real time");
        }

        /// <summary>
        /// One line per solver stopwatch (seconds) and the solver counters.
        /// </summary>
        public static string GenericPerformanceReport()
        {
            var aggregates = new List<Stopwatches.Agg>();
            foreach (var (index, label) in SolverStopwatches)
            {
                aggregates.Add(new Stopwatches.Agg(index, label));
            }

            var report = new StringBuilder();
            foreach (string line in Stopwatches.DumpGlobalStopwatches(aggregates))
            {
                report.AppendLine(line);
            }

            report.AppendFormat(CultureInfo.InvariantCulture, "Initialize calls {0}, 1x1 native {1}, 1x1 external {2}",
                Stopwatches.Cnts[Stopwatches.Index.InitializeCounter], Stopwatches.Cnts[Stopwatches.Index.Native1x1Counter], Stopwatches.Cnts[Stopwatches.Index.External1x1Counter]);
            return report.ToString();
        }
    }
}
