/*
 * Gathers the bounds a solver block reports and prints them as iteration summaries, end-of-run
 * reports and diagnostics. Bounds are kept in insertion order and are sorted by descending
 * absolute Delta only when first enumerated after an Add. BoundInfoCutback, when set, is always
 * yielded ahead of them and is counted in Count. CalculateValidatedActiveBounds narrows the list
 * to bounds still near the solution. Once ValidatedActiveBounds is set, the report methods print
 * that list instead of the sorted one.
 */
namespace SolutionEngine.SolutionEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Ixvoto.Utilities;
    using SimCentral.Server.Solver.Interfaces;

    public class BoundInfoCollection : IBoundInfoCollection
    {
        private readonly List<IBoundInfo> boundInfo = new List<IBoundInfo>();

        public List<IBoundInfo> ValidatedActiveBounds { get; set; }

        public IBoundInfo BoundInfoCutback { get; set; }

        /// <summary>
        /// True while the list needs no re-sort. Add clears it and SortedValues sets it again.
        /// </summary>
        private bool sorted = true;

        public static IBoundInfoCollection EmptyBoundInfoCollection { get; } = new EmptyBoundInfoCollection();

        public BoundInfoCollection()
        {
        }

        public BoundInfoCollection(params IBoundInfo[] bi)
        {
            foreach (var singleBoundInfo in bi)
            {
                this.Add(singleBoundInfo);
            }
        }

        public void Add(IBoundInfo boundInformation)
        {
            this.boundInfo.Add(boundInformation);
            this.sorted = false;
        }

        /// <summary>
        /// A list of 0 or 1 entries never needs sorting, whatever the flag says.
        /// </summary>
        private bool NeedsSorting => this.boundInfo.Count > 1 && this.sorted == false;

        /// <summary>
        /// As an iterator, this method sorts when enumeration starts, not when it is called.
        /// </summary>
        private IEnumerable<IBoundInfo> SortedValues()
        {
            if (this.NeedsSorting == true)
            {
                // Sorts descending by |Delta|, so deltas -5, 2, 8 come out as 8, -5, 2. List.Sort
                // is unstable, so ties may change order.
                this.boundInfo.Sort((a, b) => Math.Abs(b.Delta).CompareTo(Math.Abs(a.Delta)));
                this.sorted = true;
            }

            if (this.BoundInfoCutback != null)
            {
                yield return this.BoundInfoCutback;
            }

            foreach (var bound in this.boundInfo)
            {
                yield return bound;
            }
        }

        public int Count
        {
            get
            {
                int result = this.boundInfo.Count;
                if (this.BoundInfoCutback != null)
                {
                    result++;
                }

                return result;
            }
        }

        public void Clear()
        {
            this.boundInfo.Clear();
            this.BoundInfoCutback = null;
            // An empty list counts as sorted.
            this.sorted = true;
        }

        /// <summary>
        /// Entries are keyed by VariableIndex, so a later bound on the same variable overwrites the
        /// earlier message. The log still gets one line per bound.
        /// </summary>
        public void CreateBoundsError(Dictionary<int, string> diagBoundDictionary, Action<string> solverLogAdd)
        {
            foreach (var bi in this.SortedValues())
            {
                // The BoundType name is lower-cased, so Min becomes "min".
                var max = StringUtilities.FormatWith("{0}", bi.BoundType).ToLowerInvariant();
                diagBoundDictionary[bi.VariableIndex] =
                    StringUtilities.FormatWith(
                        "This variable is unsolved because it is on its {0} bound of {1}.", max, bi.BoundValue);
                solverLogAdd(
                    StringUtilities.FormatWith(
                        "Variable {0} is unsolved because it is on its {1} bound of {2}.",
                        bi.VariableName,
                        max,
                        bi.BoundValue));
            }
        }

        /// <summary>
        /// fmtIterations needs at least seven placeholders: the first six are blanked and the
        /// message goes in {6}.
        /// </summary>
        public void WriteIterationSummary(int maxBoundsToPrint, string fmtIterations, StringBuilder sb)
        {
            foreach (IBoundInfo bi in this.SortedValues().Take(maxBoundsToPrint))
            {
                var msg = bi.ShortMessage();
                var str = StringUtilities.FormatWith(fmtIterations, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, msg);
                sb.AppendLine(str);
            }

            // For example, Count 12 with maxBoundsToPrint 10 adds "... and 2 more". Count includes
            // the cutback entry.
            if (this.Count > maxBoundsToPrint)
            {
                var msg = StringUtilities.FormatWith("... and {0} more", this.Count - maxBoundsToPrint);
                sb.AppendLine(StringUtilities.FormatWith(fmtIterations, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, msg));
            }
        }

        public string WriteBoundsReport(BlockId blockId)
        {
            // Only the main list is checked, so a collection holding just a cutback bound yields
            // an empty report.
            if (CollectionUtilities.IsNullOrEmpty(this.boundInfo) == true)
            {
                return string.Empty;
            }

            var pooledBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledBuilder.Builder;
            var headerWritten = false;

            // The header is written just before the first row, so an empty ValidatedActiveBounds
            // produces an empty string.
            void WriteHeaderIfNeeded()
            {
                if (headerWritten == true)
                {
                    return;
                }

                // The header count is the validated list's size when one exists, else Count, even
                // though at most 50 rows follow.
                var count = this.Count;
                if (this.ValidatedActiveBounds != null)
                {
                    count = this.ValidatedActiveBounds.Count;
                }

                sb.AppendLine(StringUtilities.FormatWith("At end of run, block {0} has {1} actively bound variables:", blockId, count));
                sb.AppendLine("        " + BoundInfo.Header());
                headerWritten = true;
            }

            if (this.ValidatedActiveBounds == null)
            {
                foreach (var bi in this.SortedValues().Take(50))
                {
                    WriteHeaderIfNeeded();
                    sb.AppendLine("        " + bi.Message());
                }
            }
            else
            {
                foreach (var bi in this.ValidatedActiveBounds.Take(50))
                {
                    WriteHeaderIfNeeded();
                    sb.AppendLine("        " + bi.Message());
                }
            }

            return pooledBuilder.ToStringAndFree();
        }

        public string WriteVariablesOnBoundReport()
        {
            var pooledBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledBuilder.Builder;
            sb.AppendLine("Variables on their bounds:");

            if (this.ValidatedActiveBounds == null)
            {
                foreach (var bi in this.SortedValues())
                {
                    sb.AppendLine(bi.DiagnosticMessage());
                }
            }
            else
            {
                foreach (var bi in this.ValidatedActiveBounds)
                {
                    sb.AppendLine(bi.DiagnosticMessage());
                }
            }

            return pooledBuilder.ToStringAndFree();
        }

        /// <summary>
        /// values and testValues are indexed by VariableIndex and must cover every bound. The
        /// result keeps the SortedValues order, with the cutback first.
        /// </summary>
        public void CalculateValidatedActiveBounds(double[] values, double[] testValues, double boundTolerance)
        {
            var validatedActiveBounds = new List<IBoundInfo>();

            foreach (IBoundInfo t in this.SortedValues())
            {
                int variableIndex = t.VariableIndex;

                // distance from the current value to the bound
                double distancefromBound = Math.Abs(values[variableIndex] - t.BoundValue);

                // distance of the test solution from the bound.
                double distancefromTestValue = Math.Abs(testValues[variableIndex] - t.BoundValue);

                // A bound is kept if either the current or the test value lies strictly within
                // boundTolerance. For example, bound 0 with tolerance 1e-6 keeps a value of 5e-7
                // but not 1e-6.
                if (distancefromBound < boundTolerance || distancefromTestValue < boundTolerance)
                {
                    validatedActiveBounds.Add(t);
                }
            }

            this.ValidatedActiveBounds = validatedActiveBounds;
        }
    }
}
