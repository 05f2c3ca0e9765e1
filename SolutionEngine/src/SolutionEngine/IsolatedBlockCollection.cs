/*
 * Partitions a model's blocks into groups that can be handled as isolated units. Each start block
 * yielded by IsolatedBlockFilter seeds a depth-first walk over the block sparsity pattern.
 * AcceptBlock checks every visited block against running totals of blocks, equations and distinct
 * parent equation sets, which are held in shared fields that Clear resets before each walk. A walk
 * that stays within those limits is kept when IsIsolatedBlockGroup finds it large enough and
 * isolated under the transposed pattern, and its multi-equation blocks are then excluded as later
 * start points. The constructor passes the result through JoinExternals, which merges groups by
 * their single parent, and the remaining members build log reports and histograms from the final
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using JetBrains.Annotations;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
    {
    /// <summary>
    /// The groups are computed entirely in the constructor and exposed read-only through
    /// IsolatedBlockGroups.
    /// </summary>
    public class IsolatedBlockCollection : IIsolatedBlockCollection
        {
        #region Fields
        private const bool Verbose = false;
        #endregion

        /// <summary>
        /// Inclusive bounds on a group's total equation count: IsIsolatedBlockGroup requires at
        /// least the minimum, and AcceptBlock abandons a walk once its running total exceeds the
        /// maximum.
        /// </summary>
        private readonly int minGroupEquations;
        private readonly int maxGroupEquations;

        /// <summary>
        /// Upper limit, never below 1, on the distinct parent equation-set ids a group may touch;
        /// it is also passed to IsolatedBlockFilter as the per-block limit on unique parent
        /// indexes.
        /// </summary>
        private readonly int maxGroupEES;
        /// <summary>
        /// Largest number of visited blocks a single walk may accept before it is abandoned.
        /// </summary>
        private readonly int maxBlocks;
        /// <summary>
        /// Per-walk counters and parent-id set updated by AcceptBlock; Clear must reset them before
        /// each new walk or totals from the previous start block would carry over.
        /// </summary>
        private int cumulativeNodesVisited;
        private int cumulativeEqnCount;
        private readonly HashSet<string> cumulativeExternalEquationSets = new HashSet<string>();

        private readonly IModelBlockCollection allBlocks;
        /// <summary>
        /// Transpose of allBlocks.BlockSparsityPattern, built once and used by IsIsolatedBlockGroup
        /// for the isolation test.
        /// </summary>
        private readonly IReadOnlyList<int>[] transposedBlockSparsityPattern;

        /// <summary>
        /// The lists of block indexes that form isolated block sets.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<int>> IsolatedBlockGroups { get; }

        public int Count => IsolatedBlockGroups.Count;

        /// <summary>
        /// Negative test arguments select the defaults: a limit of 1000 blocks, and size limits
        /// derived from the data; a maxEES below 1 is raised to 1.
        /// </summary>
        public IsolatedBlockCollection(IModelBlockCollection allBlocks, int minSizeForTesting = -1, int maxSizeForTesting = -1, int maxBlocksForTesting = -1, int maxEES = 0)
            {
            this.allBlocks = allBlocks;

            maxBlocks = maxBlocksForTesting < 0 ? 1000 : maxBlocksForTesting;

            // Both test sizes must be non-negative to override the limits; if either is negative,
            // both come from a histogram of equation counts over blocks with more than one
            // equation, with 12 as the seed minimum.
            if (minSizeForTesting < 0 || maxSizeForTesting < 0)
                {
                (minGroupEquations, maxGroupEquations) = CalculateGroupSizeLimits(allBlocks.Where(b => b.EquationCount > 1).Select(b => b.EquationCount).ToHistogram(), 12);
                }
            else
                {
                minGroupEquations = minSizeForTesting;
                maxGroupEquations = maxSizeForTesting;
                }

            // Built before the group search because IsIsolatedBlockGroup reads it.
            transposedBlockSparsityPattern = allBlocks.BlockSparsityPattern.Transpose();

            maxGroupEES = Math.Max(1, maxEES);

            IsolatedBlockGroups = CalculateIsolatedBlockGroups();
            int dummy = IsolatedBlockGroups.Count;
            // JoinExternals reads IsolatedBlockGroups, so the raw groups must be assigned first;
            // the property is then replaced by the joined result.
            IsolatedBlockGroups = JoinExternals();
            }

        /// <summary>
        /// Example: histogram keys {2, 5, 30} with seed 12 give (12, 29); a largest key of 10 gives
        /// 9, which is raised to the seed, so (12, 12).
        /// </summary>
        internal static (int minGroupEquations, int maxGroupEquations) CalculateGroupSizeLimits(SortedDictionary<int, int> blockHistogram, int seedMinGroupEquations)
            {
            int minGroupEquations = seedMinGroupEquations;

            if (blockHistogram.IsNullOrEmpty())
                {
                // With no multi-equation blocks, both limits equal the seed.
                return (minGroupEquations, minGroupEquations);
                }

            // Past experience has shown that the only sizable individually
            // calculable isolated blocks will take the form of a zero diagonal
            // tridiagonal matrix.  The number of blocks in will
            // only be one less than the number of equations in these matrices.
            int maxGroupEquations = blockHistogram.Last().Key - 1;
            
            if (maxGroupEquations < minGroupEquations)
                {
                maxGroupEquations = minGroupEquations;
                }
            return (minGroupEquations, maxGroupEquations);
            }

        /// <summary>
        /// Resets the per-walk state that AcceptBlock accumulates.
        /// </summary>
        private void Clear()
            {
            cumulativeNodesVisited = 0;
            cumulativeEqnCount = 0;
            cumulativeExternalEquationSets.Clear();
            }

        [NotNull]
        private IReadOnlyList<IReadOnlyList<int>> CalculateIsolatedBlockGroups()
            {
            LogUtilities.WriteLine($"CalculateIsolatedBlockGroups starting with {allBlocks[0].BlockId}.  Is SubBlockCollection = {allBlocks.IsSubBlockCollection}");

            var dfsStopwatch = new Stopwatch();
            var filterStopwatch = new Stopwatch();

            var swTotal = Stopwatch.StartNew();

            var isolatedBlockGroups = new List<IReadOnlyList<int>>();

            // firstDfs collects members of accepted groups whose sparsity row is empty; a later
            // group whose largest index is already there is discarded as a repeat.
            // isolatedFilterHash collects multi-equation blocks already placed in a group, so they
            // are not used as start points again.
            var firstDfs = new HashSet<int>();
            var isolatedFilterHash = new HashSet<int>();

            var stack = new Stack<int>();
            // IsolatedBlockFilter is lazy and checks isolatedFilterHash only as each index is
            // reached, so blocks added to it inside this loop are skipped when the enumeration
            // gets to them later.
            foreach (var blockIndex in IsolatedBlockFilter(allBlocks, isolatedFilterHash, maxGroupEES))
                {
                dfsStopwatch.Start();
                Clear();
                stack.Clear();
                stack.Push(blockIndex);

                var isolatedBlockGroup = new List<int>();
                // A single rejected block abandons the whole group by setting it to null, which
                // IsIsolatedBlockGroup treats as not isolated.
                foreach (var visitedNode in BasicGraph.DepthFirstSearch(stack, allBlocks.BlockSparsityPattern, allBlocks.AlreadyVisitedBlocks, true))
                    {
                    bool accept = AcceptBlock(visitedNode);
                    if (!accept)
                        {
                        isolatedBlockGroup = null;
                        break;
                        }
                    isolatedBlockGroup.Add(visitedNode);
                    }

                dfsStopwatch.Stop();
                
                filterStopwatch.Start();
                if (IsIsolatedBlockGroup(isolatedBlockGroup))
                    {
                    // This removes the cross-connection to other blocks found
                    // in the earlier dfs algorithm run.  With the maximums
                    // involved, it is conceivable that two or more isolated
                    // blocks could occur as a result of that.
                    isolatedBlockGroup.Sort();
                    // After sorting, the last element is the group's largest block index and
                    // serves as the repeat-detection key against firstDfs.
                    int key = isolatedBlockGroup.Last();
                    if (!firstDfs.Contains(key))
                        {
                        isolatedBlockGroups.Add(isolatedBlockGroup);

                        foreach (var nodeId in isolatedBlockGroup)
                            {
                            // Only multi-equation blocks are excluded, which matches the filter,
                            // since it already skips single-equation blocks.
                            if (allBlocks[nodeId].EquationCount > 1)
                                {
                                isolatedFilterHash.Add(nodeId);
                                }

                            if (allBlocks.BlockSparsityPattern[nodeId].Count == 0)
                                {
                                firstDfs.Add(nodeId);
                                }
                            }
                        }
                    }
                filterStopwatch.Stop();
                }
            swTotal.Stop();

            return isolatedBlockGroups;
            }

       

        /// <summary>
        /// Accepts blockIndex into isolatedBlockGroup if it meets various criteria
        /// </summary>
        /// <param name="visitedNode"></param>
        /// <returns>False if node could not be appended, true otherwise</returns>
        private bool AcceptBlock(int visitedNode)
            {
            // The counters rise before the checks, so a rejected block counts toward the totals;
            // that state is discarded anyway when the walk is abandoned.
            var modelBlock = allBlocks[visitedNode];

            cumulativeNodesVisited += 1;
            cumulativeEqnCount += modelBlock.EquationCount;

            // Too many blocks would get messy in a big scene because of the potential number
            // of torn variables they could introduce if their output variables were torn.
            if (cumulativeNodesVisited > maxBlocks)
                {
                return false;
                }

            // Too many equations.
            if (cumulativeEqnCount > maxGroupEquations)
                {
                return false;
                }
                
            // No torn blocks allowed.
            if (modelBlock.IsBlockTorn)
                {
                return false;
                }

            if (!modelBlock.UniqueParentEquationSetIndexes.IsNullOrEmpty())
                {
                foreach (var parentIndex in modelBlock.UniqueParentEquationSetIndexes)
                    {
                    // HashSet.Add returns true only for a new id, so a repeated parent never
                    // counts twice. Example with maxGroupEES 1: the first parent id gives a count
                    // of 1 and is accepted; a second distinct id gives 2 and rejects the block.
                    var parent = modelBlock.GetParentEquationSet(parentIndex);

                    // Total number of parent EqSets.
                    if (cumulativeExternalEquationSets.Add(parent.Id) && cumulativeExternalEquationSets.Count > maxGroupEES)
                        {
                        return false;
                        }
                    }
                }
            return true;
            }

        /*
         * Cost of this location:  Implement once, as opposed to twice
         *                         return as enumeration.
         *
         * Reject:  None of these are ever useful.
         *
         */
        internal static IEnumerable<int> IsolatedBlockFilter(IReadOnlyList<IModelBlock> blocks, HashSet<int> excluded, int maxEES)
            {
            // Yields indexes in ascending order, skipping single-equation or torn blocks, blocks
            // whose unique parent index count exceeds maxEES, and excluded indexes. A null
            // parent-index list makes the lifted comparison false, so that test does not skip such
            // a block.
            for (int indx = 0; indx < blocks.Count; indx++)
                {
                var modelBlock = blocks[indx];
                if (modelBlock.EquationCount == 1 || modelBlock.IsBlockTorn)
                    {
                    continue;
                    }
                // Big block ee set:
                if (modelBlock.UniqueParentEquationSetIndexes?.Count > maxEES)
                    {
                    continue;
                    }
                // The exclusion check uses the block index, which is what the caller adds to this
                // set.
                if (excluded.Contains(indx))
                    {
                    continue;
                    }
                    
                yield return indx;
                }
            }
        

        /// <summary>
        /// Logs the header when it is non-empty. Only if groups exist does it then log totals of
        /// equations, blocks and single-equation blocks across all groups, followed by the
        /// equation-count histogram and the limits in use.
        /// </summary>
        private void WriteReport(string header)
            {
            if (!(header.IsNullOrEmpty()))
                {
                LogUtilities.WriteLine(header);
                }
            if (IsolatedBlockGroups.Count == 0)
                {
                int numBlocks = allBlocks.AllEquations.Count;
                return;
                }

            LogUtilities.WriteLine("IsolatedBlockCollection report. Starting block: " + allBlocks[0].BlockId);

            int totalEquations = 0;
            int totalBlocks = 0;
            int num1x1Blocks = 0;
            foreach(var group in IsolatedBlockGroups)
                {
                int eqCount = group.Sum(b => allBlocks[b].EquationCount);
                int j = group.Count(b => allBlocks[b].EquationCount == 1);
                if (group.Count > 0)
                    {
                    totalBlocks += group.Count;
                    }
                totalEquations += eqCount;
                num1x1Blocks += j;
                }

            LogUtilities.WriteLine($"Isolated Block Groups: {IsolatedBlockGroups.Count,6}");
            LogUtilities.WriteLine($"Isolated Eqns        : {totalEquations,6}");
            LogUtilities.WriteLine($"Isolated Blocks      : {totalBlocks,6}");
            LogUtilities.WriteLine($"  Isolated 1x1 Blocks: {num1x1Blocks,6}");
            LogUtilities.WriteLine(SummaryHistogram());
            LogUtilities.WriteLine($"   MaxEES = {maxGroupEES}.   MinEqns = {minGroupEquations}." + $"   MaxEqns = {maxGroupEquations}.  MaxBlocks = {maxBlocks}.\r\n");
            }
        

        /// <summary>
        /// Conditional("DEBUG") means calls to this method are compiled only when DEBUG is defined;
        /// its body is empty.
        /// </summary>
        [Conditional("DEBUG")]
        private static void WriteRejectMessage(int blockId, Func<string> msg)
            {
            }

        /// <summary>
        /// Also DEBUG-conditional, with an empty body.
        /// </summary>
        [Conditional("DEBUG")]
        void WriteVerboseLine(IReadOnlyList<int> blockGroup, int indx)
            {
            }
        

        /// <summary>
        /// Returns true only for a non-null, non-empty group whose total equation count reaches
        /// minGroupEquations and which BasicGraph.IsIsolatedGroup accepts under the transposed
        /// pattern. Example: with minGroupEquations 12, blocks of 5 and 6 equations total 11, so
        /// the group fails before the graph test.
        /// </summary>
        bool IsIsolatedBlockGroup(IReadOnlyList<int> dependencies)
            {
            if (dependencies.IsNullOrEmpty())
                {
                return false;
                }

            bool sizeCriteriaSatisfied = dependencies.Sum(j => allBlocks[j].EquationCount) >= minGroupEquations;
            if (!sizeCriteriaSatisfied)
                {
                return false;
                }

            // This is the same as the complementary set to "DepthFirstSearch", but we already know
            // the set of nodes in both the visited set and its complement.
            if (BasicGraph.IsIsolatedGroup(dependencies, transposedBlockSparsityPattern, false))
                {
                return true;
                }
            return false;
            }

        /// <summary>
        /// Union of parent ids over the given blocks; an id shared by several blocks appears once.
        /// </summary>
        private HashSet<string> CalculateParents(IEnumerable<int> blockIndexes)
            {
            var parents = new HashSet<string>();
            foreach (var idx in blockIndexes)
                {
                parents.UnionWith(allBlocks[idx].GetParentIds());
                }

            return parents;
            }

        /// <summary>
        /// Groups with no parents pass through unchanged, and groups with exactly one distinct
        /// parent are concatenated per parent id. For example, {3,4} and {9} under parent P become
        /// {3,4,9}, left unsorted. Groups with two or more parents match neither branch and are not
        /// carried into the result. Parentless groups come first in the output, followed by the
        /// merged lists.
        /// </summary>
        private List<IReadOnlyList<int>> JoinExternals()
            {
            var joinedBlockGroups = new List<IReadOnlyList<int>>(IsolatedBlockGroups.Count);
            var extEqAssociatedGroups = new Dictionary<string, List<int>>(IsolatedBlockGroups.Count);

            // Split into two lists
            foreach (var blockGroup in IsolatedBlockGroups)
                {
                HashSet<string> parents = CalculateParents(blockGroup);

                // No parents, just add the block to the final list
                if (parents.IsNullOrEmpty())
                    {
                    joinedBlockGroups.Add(blockGroup);
                    continue;
                    }
                
                if (parents.Count == 1)
                    {
                    string parent = parents.First();
                    if (extEqAssociatedGroups.TryGetValue(parent, out List<int> existingGroup))
                        {
                        existingGroup.AddRange(blockGroup);
                        }
                    else
                        {
                        // ToList copies the group, so later AddRange calls extend the copy rather
                        // than the stored group.
                        extEqAssociatedGroups[parent] = blockGroup.ToList();
                        }
                    }
                }

            // Join groups which share parents
            foreach (var kv in extEqAssociatedGroups)
                {
                var joinedList = kv.Value;
                joinedBlockGroups.Add(joinedList);
                }

            return joinedBlockGroups;
            }

        /// <summary>
        /// Keys are per-group equation totals, and values are the number of groups with that total.
        /// </summary>
        private string SummaryHistogram()
            {
            var histigramByGroupEqnCount =
                IsolatedBlockGroups
                    .Select(group => group.Sum(i => allBlocks[i].EquationCount))
                    .ToHistogram();

            return HistogramToString(histigramByGroupEqnCount, "Summary of Isolated Blocks", "#Groups");
            }

        /// <summary>
        /// Rows are right-aligned to width 8 using the invariant culture. The total row sums key
        /// times count and sums the counts; for example, {4: 2, 7: 1} gives 15 and 3.
        /// </summary>
        private static string HistogramToString(SortedDictionary<int, int> histogram, string title, string header2 = "# Blocks")
            {
            var sb = new StringBuilder();
            sb.AppendLine(title);

            sb.AppendLine(CultureInfo.InvariantCulture, $"       {"# Eqns",8}   {header2,8}");

            int totalNum = 0;
            int numBlocks = 0;
            foreach (KeyValuePair<int, int> kv in histogram)
                {
                totalNum += kv.Key * kv.Value;
                numBlocks += kv.Value;
                sb.AppendLine(CultureInfo.InvariantCulture, $"       {kv.Key,8}   {kv.Value,8}");
                }

            sb.AppendLine(CultureInfo.InvariantCulture, $" Total {totalNum,8}   {numBlocks,8}");

            return sb.ToString();
            }
        #region Debug Report
        /// <summary>
        /// Selects blocks with at most one equation that are neither FixedInput nor classified
        /// NonSolvableParent; calls to it are compiled only in DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        // ReSharper disable once MemberCanBePrivate.Global
        public static void FindRemaining1x1(IModelBlockCollection allBlocks)
            {
            var remaining = allBlocks.AllBlockIndexes.Where(blockIndex =>
                allBlocks[blockIndex].EquationCount <= 1
                && allBlocks[blockIndex].SolvedState != SolvedStatus.FixedInput
                && allBlocks[blockIndex].SolvabilityClassification != SolvabilityClassification.NonSolvableParent);
            }

        /// <summary>
        /// DEBUG-conditional like the method above, so calls to it exist only in DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        // ReSharper disable once MemberCanBePrivate.Global
        public static void Write1x1Report(IModelBlockCollection subBlocks)
            {
            }
            #endregion
        }
    }
