using SimCentral.Server.Solver.Interfaces;

using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using EngineStopwatches = Ixvoto.Utilities.Logging.LogUtilities.DiagSolver;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Keep track of iteration history to enable diagnostics for failures
    /// </summary>
    public sealed class IterationHistoryCollection : IList<ISolverIterationData>, IIterationHistoryCollection 
    {
        /// <summary>
        /// Number of iterations to use when updating the moving average residual's diagnostic
        /// </summary>
        public static int MovingAverageSize { get; set; } = 4;
        /// <summary>
        /// Minimum block size before the moving-average queue is filled and the stuck-at-bounds
        /// test runs. Smaller blocks skip both.
        /// </summary>
        public static int MinimumStuckSize { get; set; } = 500;


        /// <summary>
        /// A Bound collection in place at the end of the solve. Empty if solve succeeded.
        /// This should only be used for diagnostic messages
        /// </summary>
        IBoundInfoCollection? activeBoundsAtEndOfFailedSolve;

        /// <summary>
        /// Fixed at construction. Compared with MinimumStuckSize and printed in the summary header.
        /// </summary>
        readonly int blockSize;

        /// <summary>
        /// Written only by SetHasConvergenceProblems, which exists only in DEBUG builds, so in
        /// other builds this stays false.
        /// </summary>
        bool convergenceProblems;

        /// <summary>
        /// Backing list for the IList implementation. Entries stay in the order they were added.
        /// </summary>
        List<ISolverIterationData> values;

        /// <summary>
        /// Stays null while blockSize is below MinimumStuckSize, because the queue is created
        /// lazily on the first Add that passes that check.
        /// </summary>
        Queue<ISolverIterationData>? lastNiterations;


        /// <summary>
        /// The history starts empty and no queue exists until the first qualifying Add.
        /// </summary>
        public IterationHistoryCollection(int blockSize)
        {
            this.blockSize = blockSize;
            values = new List<ISolverIterationData>();
        }

        public bool ClosedFormSolve { get; set; }

        public void SetActiveBounds(IBoundInfoCollection activeBounds)
        {
            activeBoundsAtEndOfFailedSolve = activeBounds;
        }

        public bool Solved { get; set; }

        // NOTE: The following two methods use the same look & format between them.
        // KEEP THEM THAT WAY.

        /// <summary>
        /// Create a summary string of this IterationHistoryCollection.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="blockId"></param>
        /// <returns></returns>
        public string Summary(string title, BlockId blockId)
        {
            var builderClass = PooledStringBuilder.GetInstance();
            var builder = builderClass.Builder;

            builder.AppendLine(title);
            if (ClosedFormSolve)
            {
                builder.AppendLine(StringUtilities.FormatWith("Block {0}. Solved = {1}   Using closed-form solve", blockId, Solved));

                if (Iterations > 0)
                {
                    // A closed-form solve prints only the bounds report and lists no per-iteration
                    // rows.
                    builder.Append(this.BoundsReport(blockId));
                }

                return builderClass.ToStringAndFree();
            }

            var solutionStatus = Solved ? "Converged" : "Not Converged";
            builder.AppendLine(StringUtilities.FormatWith("Block {0} ({1}) Iteration History  Status = {2}.", blockId, this.blockSize, solutionStatus));

            if (Iterations > 0)
            {
                builder.AppendLine(SolverIterationData.IterationHeader());

                // Rows are printed in insertion order under the header line. Keep this layout
                // matching SummaryForDetInfo.
                foreach (ISolverIterationData iterData in this)
                {
                    builder.AppendLine(iterData.IterationSummary());
                }

                builder.Append(this.BoundsReport(blockId));
            }

            return builderClass.ToStringAndFree();
        }


        /// <summary>
        /// Create a summary string of this IterationHistoryCollection that also lists the Determinant
        /// sign changes (etc).
        /// </summary>
        public string SummaryForDetInfo(string title, BlockId blockId)
        {
            var sbClass = PooledStringBuilder.GetInstance();
            var sb = sbClass.Builder;

            sb.AppendLine(title);

            if (Iterations > 0)
            {
                sb.AppendLine("List of Determinant sign changes (Determinant = detMain * (1.0e10)^detFactor)");
                sb.AppendLine(SolverIterationData.IterationHeaderForDetInfo());

                foreach (ISolverIterationData iterData in this)
                {
                    // If it has DetInfo data, there are always two rows

                    SolverIterationData thisIterData = (SolverIterationData)iterData;
                    // The cast throws if an entry is not a SolverIterationData. Entries without
                    // DetInfoData are left out of the report entirely.
                    if (thisIterData.DetInfoData != null)
                    {
                        sb.AppendLine(iterData.IterationSummaryForDetInfo(iterationPrevious: true));  // Just a reminder, this is true
                        sb.AppendLine(iterData.IterationSummaryForDetInfo(iterationPrevious: false)); // Just a reminder, this is false
                        sb.AppendLine("");
                    }
                }
            }

            return sbClass.ToStringAndFree();
        }


        /// <summary>
        /// Returns the most recently added iteration data.
        /// </summary>
        ISolverIterationData IIterationHistoryCollection.Last()
        {
            // Throws when the collection is empty. Callers check Count before using it.
            return this[Count - 1];
        }

        /// <summary>
        /// Queue that keeps a record of the last N iteration records...
        /// </summary>
        public Queue<ISolverIterationData>? LastNiterations
        {
            get => lastNiterations;
            set => lastNiterations = value;
        }

        /// <summary>
        /// Adds an object to the IterationHistoryCollection
        /// </summary>
        /// <param name="iterData">the object to be added to the collection</param>
        public void Add(ISolverIterationData iterData)
        {
            // Must run before values.Add, because it enqueues the entry that was last before this
            // one. Swapping the two lines would queue the new entry and make the duplicate check
            // compare the entry with itself.
            this.UpdateLastNiterations(iterData);
            values.Add(iterData);
        }

        /// <summary>
        /// Update the circular buffer used for the "moving average" detection moving average residual calculation.
        /// </summary>
        private void UpdateLastNiterations(ISolverIterationData iterData)
        {
            if (blockSize < MinimumStuckSize)
            {
                return;
            }

            if(LastNiterations == null)
            {
                lastNiterations = new Queue<ISolverIterationData>();
            }

            // On the first Add there is no previous entry yet, so nothing is queued. The queue
            // therefore always trails the list by one iteration.
            if (Count == 0)
            {
                return;
            }

            // Don't add duplicate iterations
            if (iterData.IterationNumber == this.Last().IterationNumber)
            {
                // A repeated iteration number means the previous record is being replaced by a
                // re-run, so it is not queued. The list still receives both records.
                return;
            }

            // Join the queue
            LastNiterations.Enqueue(this.Last());

            // Don't keep more than we need to...
            if (LastNiterations.Count > MovingAverageSize)
            {
                // Pull the oldest value off of the queue...
                LastNiterations.Dequeue();
            }

            // With the default size of 4, the queue holds the four entries before the newest one.
            return;

        }



        /// <summary>
        /// Returns a diagnostic message listing any bounds that were in bounds at the end of the failed solution, or nothing if one was not provided.
        /// </summary>
        private string BoundsReport(BlockId blockId)
        {
            if (this.activeBoundsAtEndOfFailedSolve == null)
            {
                return string.Empty;
            }

            return this.activeBoundsAtEndOfFailedSolve.WriteBoundsReport(blockId);
        }

        /// <summary>
        /// Used in Solclosure to predict whether it makes sense to try fail-fast-converge after
        /// an Ixvoto.Math convergence failure.
        /// </summary>
        /// <returns>true if the attempt at a failed converge is expected to succeed</returns>
        public bool PredictWillFailFastConverge()
        {
            // Fewer than 4 points cannot support the 4-step ratio used below.
            if (this.Count < 4)
            {
                return true;   // We only have a few iterations; perhaps an unlucky choice at start. Retry.
            }

            // First, check for a string of uphill iterations:
            int consecutiveUphillIterations = this.ConsecutiveUphillIterations();
            // A trailing run of uphill steps takes precedence over every residual-based rule
            // below.
            if (consecutiveUphillIterations > 0)
            {
                return PredictWillUphillFailFastSucceed(consecutiveUphillIterations);
            }

            // Residual at start of last iteration
            double startingResid = this.Last().ResidualMaxNorm;


            // Thresholds are ordered from tightest to loosest residual. Returning false here means
            // the solve is close but moving too slowly for a short retry to finish. Example: a
            // variable ratio of 0.995 with a 4-step residual ratio of 0.96 gives false.
            if (startingResid < 1.0e-4)
            {
                // We are close enough that we just need to keep going.
                // Fix bug 29929 -- With a stringent attempt of success try, it may not bother to continue
                // with a ConvergenceFactor > 0.99 (the check below), but the check for nearlyDone will catch
                // most cases where this change kicks in. Bug 31086 is a case we've seen where this causes the
                // failFastTooHard case to kick in.

                // And fix bug 31236 -- We seem to have some hiccups gettin by this below point: .9'ers not enough for limited iterations
                // to make a try at pulling away. Reduce the point below which we go .96-> .94 -- pick the hiccup case (#6)

                // Customer case of 40549: iterations run to 87 from 23 with many of the convergence ratios in the 0.98/0.97 
                // range. (0.95 for Moving Average is not enough.) 
                var nearlyDone = (
                    this.GetVariableConvergenceRatio() > 0.99 &&
                    this.GetConvergenceRatio(4) > 0.95
                    );

                if (nearlyDone)
                {
                    return false;
                }

                return true;
            }

            // Between 1e-4 and 1e-2 the 4-step residual ratio is compared with 0.9. Example:
            // residuals 1e-3 then 9.5e-4 four steps later give a ratio of 0.95, which exceeds 0.9,
            // so the result is false.
            if (startingResid < 1.0e-2)
            {
                // We are closer to solution. Check for a Moving Average convergence rate better than 0.9
                if (this.GetConvergenceRatio(4) > 0.9)
                {
                    return false;
                }

                return true;
            }

            // The looser limit applies when no Jacobian was calculated on the last iteration.
            var rateBytes = this.Last().JacobianCalculated ? 0.9 : 0.99;
            if (this.GetConvergenceRatio() > rateBytes)
            {
                return false;
            }

            return true;
        }




        /// <summary>
        /// This method predicts whether Fail-Fast uphill on this run is likely to succeed when taken.
        /// </summary>
        /// <returns></returns>
        internal bool PredictWillUphillFailFastSucceed(int consecutiveUphillIterations = -1,
            int softMaxUphillIterations = 4,
            int hardMaxUphillIterations = 10,
            double requiredConvergenceRateForDownhillSteps = 0.8)
        {
            // A negative argument means "count the uphill steps now". Non-negative values are used
            // as given.
            if (consecutiveUphillIterations < 0)
            {
                // Default
                consecutiveUphillIterations = this.ConsecutiveUphillIterations();
            }

            // If we are beyond the Hard #, we retry automatically
            if (consecutiveUphillIterations > hardMaxUphillIterations)
            {
                return false;
            }


            // If we are past the soft # (but less than the hard #)
            //  Check how the downhill moves to find the local minimum are doing
            if (consecutiveUphillIterations > softMaxUphillIterations)
            {
                // Between the soft and hard limits, a one-step residual ratio above the required
                // rate predicts failure. A ratio of zero, returned when there is too little data
                // or a zero residual, counts as success.
                var convergenceRate = this.GetConvergenceRatio();
                if (convergenceRate > requiredConvergenceRateForDownhillSteps)
                {
                    // Worse than requiredConvergenceRate (default 0.8)
                    return false;
                }
            }
            // We're within the soft max, assume success...


            return true;
        }




        /// <summary>
        /// Return the number of consecutive iterations where we were going uphill. 
        /// Return zero if the residuals are still decreasing
        /// </summary>
        private int ConsecutiveUphillIterations()
        {
            int uphillCount = 0;
            // Walks backward from the newest entry and stops at the first downhill step. An empty
            // collection returns 0.
            for (int i = this.Count - 1; i >= 0; --i)
            {
                if (!this[i].Uphill)
                {
                    return uphillCount;
                }

                uphillCount += 1;
            }

            return uphillCount;
        }

        /// <summary>
        /// Return convergence rate based on max norm residuals. Close to zero is good. Close to 1.0 is bad.
        /// </summary>
        /// <returns></returns>
        private double GetConvergenceRatio(int gap = 1)
        {
            // Both guards return 0.0, which reads as fast convergence. Callers comparing against a
            // threshold therefore treat missing data as good progress.
            if (gap <= 0)
            {
                return 0.0;
            }

            // We need at least gap+1 points in the calculation...
            if (gap >= this.Count)
            {
                return 0.0;
            }

            int last = this.Count - 1;

            // The denominator cannot be zero. If it is, return 0 --Fail-Fast way to handle that.
            // Undefined could be understood too.
            double latestResid = this[last].ResidualMaxNorm;
            double previousResid = this[last - gap].ResidualMaxNorm;
            if (previousResid == 0.0)
            {
                return 0.0;
            }

            // Example: with gap 4, residuals 2e-3 and then 1e-3 give 0.5.
            return latestResid / previousResid;
        }


        /// <summary>
        /// Return convergence rate based on the variable values (which could be temperatures, flows, pressures).
        /// </summary>
        /// <returns></returns>
        private double GetVariableConvergenceRatio(int gap = 1)
        {
            if (gap <= 0)
            {
                return 0.0;
            }

            // We need at least gap+1 points in the calculation...
            if (gap >= this.Count)
            {
                return 0.0;
            }

            int last = this.Count - 1;

            // The denominator cannot be zero. If it is, return 0 --Fail-Fast way to handle that.
            // Undefined could be understood too.
            double latestNorm = this[last].VariableL1Norm;
            double previousNorm = this[last - gap].VariableL1Norm;
            if (previousNorm == 0.0)
            {
                return 0.0;
            }

            // Same ratio as GetConvergenceRatio but using VariableL1Norm. Example: 100 then 99.5
            // gives 0.995.
            return latestNorm / previousNorm;
        }



        /// <summary>
        /// The argument is ignored. The stored flag is returned as is.
        /// </summary>
        public bool HasConvergenceProblems(double minimumConvergenceRate)
        {
            return this.convergenceProblems;
        }
        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed from non-DEBUG
        /// builds.
        /// </summary>
        [Conditional("DEBUG")]
        [ExcludeFromCodeCoverage]
        // NOTE: This method should only be called in DEBUG, because the performance overhead is undesireable for normal operation.
        private void SetHasConvergenceProblems()
        {
            // We have convergence problems if we did not finish successfully
            this.convergenceProblems = this.Solved == false;

            // However, if we used a closed-form solve it's not a convergence problem
            if (this.ClosedFormSolve)
            {
                this.convergenceProblems = false;
            }

            // if the block size is greater than 1 check for LinearAlgebraFailures.
            if (this.blockSize > 1)
            {
                // Single-equation blocks are exempt from the linear-algebra failure check.
                if (this.Any(d => d.LinearAlgebraFailure))
                {
                    this.convergenceProblems = true;
                }
            }
        }

        public int Iterations => Count;

        /// <summary>
        /// Sums cutbacks over all stored iterations, including any duplicates.
        /// </summary>
        public int TotalLineSearchCalls => this.Sum(iter => iter.NumberLineSearchCutbacks);

        public bool HasInfiniteNorms()
        {
            // NaN or infinity in either L2 norm of any iteration counts as infinite.
            if (this.Select(iterData => iterData.ResidualL2Norm).Any(d => d.IsInfinityOrNan()))
            {
                return true;
            }

            if (this.Select(iterData => iterData.VariableL2Norm).Any(d => d.IsInfinityOrNan()))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Assign the string lists to the variable and equation data
        /// </summary>
        public void AssignNames(Func<int, string> getVariableName, Func<int, string> getEquationName)
        {
            foreach (ISolverIterationData d in this)
            {
                d.AssignNames(getVariableName, getEquationName);
            }
        }


        /// <summary>
        /// Clears the iteration data
        /// </summary>
        public void ClearAll()
        {
            // Clears the list and the moving-average queue, so no queued entries carry into the
            // next run.
            this.Clear();
            this.lastNiterations?.Clear();
            this.Solved = false;
            // Clears the shared bounds object itself rather than dropping the reference.
            this.activeBoundsAtEndOfFailedSolve?.Clear();
        }



        /// <summary>
        /// Is this Fail-Fast run STUCK AT BOUNDS???
        /// </summary>
        /// <returns>true if STUCK AT BOUNDS</returns>
        /// <remarks>This is a very very heuristic method to determine if a Fail Fast run is
        /// not going to find a solution anywhere near bounds in any reasonable period of time.</remarks>
        public bool IsStuckAtBounds(double tolerance, BlockId blockId, bool isDynamic)
        {
            // This is a very expensive method to run every iteration.
            using var _ = EngineStopwatches.RunStopwatch(47);

            // Dynamic runs are never reported as stuck.
            if (isDynamic)
            {
                return false;
            }

            // Needs to be considerably larger than the size we monitor...
            if (this.blockSize < MinimumStuckSize)
            {
                return false;
            }

            // Fix bug 29646: If we have fewer values for this iteration count than the moving avg size, return false;
            if (this.Iterations < MovingAverageSize)
            {
                // These guards keep the queue from being read before it can hold MovingAverageSize
                // entries. The queue is non-null here because blockSize passed the
                // MinimumStuckSize check.
                return false;
            }

            var iteration = this.Last().IterationNumber;

            // We need enough values printed to have confidence in ths Stuck at Bounds method.
            if (iteration < MovingAverageSize)
            {
                return false;
            }

            // The sign of tolerance is a flag: a negative value turns on tracing, and the
            // magnitude is the actual tolerance.
            var doTrace = tolerance < 0.0;
            tolerance = Math.Abs(tolerance);
            if (tolerance <= 1.0e-16)
            {
                // Ignore this test.
                return false;
            }

            // ** INSTRUMENTATION **
            ++Stopwatches.Cnts[11];

            // Collect the residual norms
            var residualNorms = this.LastNiterations.Select(m => m.ResidualMaxNorm).ToList();
            // Item1, Item2 and Item3 are used here as mean, standard deviation and coefficient of
            // variation, matching the msg labels.
            var residualCov = SimSciMath.CalculateCoefficientOfVariation(residualNorms);


            var trace = doTrace
                ? msg("Resid", residualCov.Item1,
                      residualCov.Item2,
                      residualCov.Item3
                      )
                : string.Empty;

            // The raw norms are appended even when tracing is off, but then the string is never
            // written.
            trace += "  <" + string.Join(", ", residualNorms.Select(m => m.ToString("G6", CultureInfo.InvariantCulture))) + ">";

            // If either the Variable or the Residuals are changing more than the tolerance, we are not finished...
            // Fix Bug 31084, need to add Variable Norms
            if (residualCov.Item3 < tolerance)
            {
                // Stuck means both the residual and the variable norms have a coefficient of
                // variation below tolerance over the queued iterations. A still residual alone is
                // not enough.
                var coefOfVar = SimSciMath.CalculateCoefficientOfVariation(
                    this.LastNiterations.Select(m => m.VariableL1Norm).ToList());
                var varr1 = doTrace ? msg("Var", coefOfVar.Item1, coefOfVar.Item2, coefOfVar.Item3)
                    : string.Empty;

                if (doTrace)
                {
                    var coefArr = SimSciMath.CalculateCoefficientOfVariation(this.LastNiterations.Select(m => m.DeltaL1Norm).ToList());
                    var deltaArr = msg("Delta", coefArr.Item1, coefArr.Item2, coefArr.Item3);

                    LogUtilities.WriteLine(string.Format("{0,6}  Iter {1,3}.  {2,50}    {3,50}    {4,50}",
                        blockId, iteration, trace, varr1, deltaArr));
                }

                // Example: with a tolerance of 1e-3, variable norms of 10.000, 10.001, 10.000 and
                // 10.002 have a coefficient of variation near 1e-4, so the run is reported as
                // stuck.
                if (coefOfVar.Item3 < tolerance)
                {
                    LogUtilities.WriteLine(
                        string.Format("{0}  Iter {1}.", blockId, iteration)
                        + "  RUN IS STUCK.  Variables and residuals are changing very slowly:   <" +
                        string.Join(", ", residualNorms.Select(m => m.ToString("G6", CultureInfo.InvariantCulture))) + ">");
                    return true;
                }
            }
            else
            {
                if (doTrace)
                {
                    LogUtilities.WriteLine(string.Format("{0,6}  Iter {1,3}.  {2,50}",
                        blockId, iteration, trace));
                }
            }

            return false;

            string msg(string header, double mean, double stdDev, double cov)
            {
                return string.Format("{0} ={1,10:G4}  +- {2,10:G4}  COV={3,10:G4}", header, mean, stdDev, cov);
            }
        }

        /// <summary>
        /// Get a read only view of the List of iteration data objects.
        /// Used by the debugger.
        /// </summary>
        public IReadOnlyList<ISolverIterationData> IterationData => this.values;

        #region IList<ISolverIterationData> implementation
        /// <summary>
        /// The explicit interface casts forward every member to the underlying List.
        /// </summary>
        public int Count => ((ICollection<ISolverIterationData>)values).Count;

        public bool IsReadOnly => ((ICollection<ISolverIterationData>)values).IsReadOnly;

        public ISolverIterationData this[int index]
        {
            get => ((IList<ISolverIterationData>)values)[index];
            // Setting, inserting, removing or clearing through these members bypasses the
            // moving-average queue, which is updated only by Add.
            set => ((IList<ISolverIterationData>)values)[index] = value;
        }

        public int IndexOf(ISolverIterationData item)
        {
            return ((IList<ISolverIterationData>)values).IndexOf(item);
        }

        public void Insert(int index, ISolverIterationData item)
        {
            ((IList<ISolverIterationData>)values).Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            ((IList<ISolverIterationData>)values).RemoveAt(index);
        }

        public void Clear()
        {
            ((ICollection<ISolverIterationData>)values).Clear();
        }

        public bool Contains(ISolverIterationData item)
        {
            return ((ICollection<ISolverIterationData>)values).Contains(item);
        }

        public void CopyTo(ISolverIterationData[] array, int arrayIndex)
        {
            ((ICollection<ISolverIterationData>)values).CopyTo(array, arrayIndex);
        }

        public bool Remove(ISolverIterationData item)
        {
            return ((ICollection<ISolverIterationData>)values).Remove(item);
        }

        public IEnumerator<ISolverIterationData> GetEnumerator()
        {
            return ((IEnumerable<ISolverIterationData>)values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)values).GetEnumerator();
        }
        #endregion
    }
}
