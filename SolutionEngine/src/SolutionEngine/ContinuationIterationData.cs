/*
 * Records one continuation step as a set of outcome values fixed at construction, plus three
 * per-variable arrays and a largest-slope pair that the caller attaches afterwards. A list of
 * steps becomes text through three static report methods that only read the list. Every number is
 * formatted with the invariant culture, so the tables read the same under any machine locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// One step of a continuation (homotopy) solve: the value tried, whether it converged, how far
    /// it went, and the inner solver's counts; with the report tables made from a list of steps.
    /// </summary>
    public class ContinuationIterationData
    {
        /// <summary>
        /// Per-variable arrays for the detailed report. Each stays null until its setter is called,
        /// and a null array prints as empty cells.
        /// </summary>
        private double[] initialGuesses;
        private double[] variableValues;
        private double[] slope;

        /// <summary>
        /// Fixes the step's outcome values, which cannot change later. The per-variable arrays and
        /// the largest slope are attached afterwards through the setters.
        /// </summary>
        public ContinuationIterationData(bool converged, double homotopyVariableValue, double psi, long runtime,
            ContinuationPredictor.BoundExtrapolationData boundData, string variableName, double stepAttempted, int iteration,
            double cosine, double totalDistanceCovered, bool failedUsingFailFast, int reusedJacobians, BlockId failedBlockId,
            int failedBlockSize, int callsToInitialize, int lastFailedCount, int totalFailedCount)
        {
            Converged = converged;
            HomotopyVariableValue = homotopyVariableValue;
            Runtime = runtime;
            VariableName = variableName;
            FractionStepAttempted = stepAttempted;
            Iteration = iteration;
            Cosine = cosine;
            TotalDistanceCovered = totalDistanceCovered;
            FailedBlockId = failedBlockId;
            IterationCount = totalFailedCount;
        }

        public bool Converged { get; }

        public double HomotopyVariableValue { get; }

        public long Runtime { get; }

        public string VariableName { get; }

        public double FractionStepAttempted { get; }

        public int Iteration { get; }

        public double Cosine { get; }

        public double TotalDistanceCovered { get; }

        public BlockId FailedBlockId { get; }

        /// <summary>
        /// The inner solver's iterations in this step.
        /// </summary>
        public int IterationCount { get; }

        /// <summary>
        /// Stays null and 0 until SetLargestSlope is called, so the iteration table shows an empty
        /// name and 0 for a step that never got one.
        /// </summary>
        public string LargestSlopeVariable { get; private set; }

        public double LargestSlope { get; private set; }

        /// <summary>
        /// Stores the caller's array itself, not a copy, so later writes into that array show up in
        /// the report.
        /// </summary>
        public void SetInitialGuesses(double[] values) => initialGuesses = values;

        public void SetVariableValues(double[] values) => variableValues = values;

        public void SetSlope(double[] values) => slope = values;

        public void SetLargestSlope(string variableName, double value)
        {
            LargestSlopeVariable = variableName;
            LargestSlope = value;
        }

        /// <summary>
        /// Per step, the initial guess, converged value and slope of each variable, for the steps
        /// that kept them (see OkToShowDataAtThisIteration).
        /// </summary>
        public static string MakeContinuationIterationReport(List<ContinuationIterationData> iterations, Func<int, string> getVariableName, int showFullIterationReport)
        {
            var sb = new StringBuilder();
            foreach (var it in iterations)
            {
                // A step with neither guesses nor converged values is left out of the report
                // entirely, even if a slope was set for it.
                if (it.initialGuesses == null && it.variableValues == null)
                {
                    continue;
                }

                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Iteration {0}: {1} = {2:G10} {3}", it.Iteration, it.VariableName, it.HomotopyVariableValue, it.Converged ? "converged" : "failed"));
                // Rows run to the longer of the two arrays. For example, 3 guesses and no
                // converged values give 3 rows whose converged-value column is empty.
                int count = Math.Max(it.initialGuesses?.Length ?? 0, it.variableValues?.Length ?? 0);
                for (int i = 0; i < count; i++)
                {
                    // getVariableName receives the position within the arrays, so the arrays of
                    // every step must follow the same variable order.
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  {0,-30} {1,16:G10} {2,16:G10} {3,16:G10}", getVariableName(i),
                        Value(it.initialGuesses, i), Value(it.variableValues, i), Value(it.slope, i)));
                }
            }

            return sb.ToString();
        }

        public static string IterationTable(List<ContinuationIterationData> iterations, string boundOption, double minPercentStep, double maxPercentStep, int maxIterations, double finishingValue)
        {
            var sb = new StringBuilder();
            // The header names ten columns. Each row adds the largest slope's value after its
            // variable name, so the last column holds two items.
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0,-5} {1,-9} {2,16} {3,10} {4,10} {5,10} {6,8} {7,8} {8,10} {9}",
                "Iter", "Converged", "Value", "Step", "Total", "Cosine", "InnerIt", "ms", "FailBlock", "LargestSlope"));
            foreach (var it in iterations)
            {
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0,-5} {1,-9} {2,16:G10} {3,10:G4} {4,10:G4} {5,10:G4} {6,8} {7,8} {8,10} {9} {10:G4}",
                    it.Iteration, it.Converged, it.HomotopyVariableValue, it.FractionStepAttempted, it.TotalDistanceCovered, it.Cosine,
                    it.IterationCount, it.Runtime, it.FailedBlockId?.ToString() ?? "", it.LargestSlopeVariable, it.LargestSlope));
            }

            // The footer records the run's settings so the table can be read on its own. The
            // percent steps are printed exactly as passed in.
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "Target {0:G10}, BoundOption {1}, step {2}% to {3}%, at most {4} iterations",
                finishingValue, boundOption, minPercentStep, maxPercentStep, maxIterations));
            return sb.ToString();
        }

        public static string IterationTableShort(List<ContinuationIterationData> iterations, double finishingValue, Func<double, double, bool> areEqual)
        {
            var sb = new StringBuilder();
            foreach (var it in iterations)
            {
                // The caller's areEqual decides whether a value matches the target, so it also
                // sets the tolerance. A matching step gets " (target)" appended.
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0,-5} {1,16:G10} {2}{3}", it.Iteration, it.HomotopyVariableValue,
                    it.Converged ? "converged" : "failed", areEqual(it.HomotopyVariableValue, finishingValue) ? " (target)" : ""));
            }

            return sb.ToString();
        }

        private static string Value(double[] values, int i)
        {
            // Gives an empty string rather than zero for a missing array or an index past its end.
            // This way, absent data cannot be mistaken for a real zero.
            return values != null && i < values.Length ? values[i].ToString("G10", CultureInfo.InvariantCulture) : "";
        }
    }
}
