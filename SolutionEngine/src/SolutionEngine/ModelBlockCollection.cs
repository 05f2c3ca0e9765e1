/*
 * Holds a model's blocks in solve order and derives the maps that lead from an equation or
 * variable to its block, and from a block to the blocks downstream of it. CalculateMaps builds
 * those maps from each block's equations, assigned variables and known variables. It runs at
 * construction and again after blocks are appended or torn, and it also reallocates the
 * visited-flags array that the graph searches share. FinishCreatingSolvableModelsCollection then
 * numbers and classifies the blocks. During a solve, NextNotSkippedModel yields blocks while
 * MarkDependentBlocksToSkip and DeferIsolatedBlockGroups add to the skipped set it reads, and
 * ResetStatus empties that set before the next solve.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Math;
using Ixvoto.Math.Exceptions;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// The blocks of a model in solve order, with the maps between blocks, equations and variables
    /// that the system solver, the reports and re-solves use. BlockSparsityPattern[i] holds the
    /// blocks that block i depends on (those that assign one of its known variables); the blocks
    /// that depend on a block are found through the transpose.
    /// </summary>
    public class ModelBlockCollection : IModelBlockCollection
    {
        /// <summary>
        /// Indexes of the blocks NextNotSkippedModel leaves out: those downstream of a failed
        /// block, or those deferred as isolated groups. Only ResetStatus empties it.
        /// </summary>
        private readonly HashSet<int> skipped = new HashSet<int>();
        /// <summary>
        /// Indexes of failed blocks in the order they were reported; a block reported twice appears
        /// twice.
        /// </summary>
        private readonly List<int> failedToSolveModels = new List<int>();
        /// <summary>
        /// Maps each equation to the index of its block. If an equation sits in two blocks, the
        /// later block wins, because CalculateMaps overwrites in block order.
        /// </summary>
        private Dictionary<int, int> equationToBlock;
        /// <summary>
        /// Maps each variable to the block that solves for it, with the same later-block-wins rule.
        /// </summary>
        private Dictionary<int, int> assignedToBlock;
        /// <summary>
        /// Maps a variable that some block knows but no block assigns to every block that reads it;
        /// such a variable is fixed for this collection.
        /// </summary>
        private Dictionary<int, HashSet<int>> fixedVariableAppearsInBlock;
        private List<HashSet<int>> blockSparsityPattern;
        /// <summary>
        /// For each block, the blocks that read one of its assigned variables; the dependency
        /// searches walk this graph.
        /// </summary>
        private IReadOnlyList<int>[] dependents;
        private List<int> allEquations;
        private List<int> allAssignedVariables;
        /// <summary>
        /// -1 marks a top-level collection rather than the sub-blocks of a torn block.
        /// </summary>
        private int parentTornBlockId = -1;
        /// <summary>
        /// When set, DeferIsolatedBlockGroups uses it instead of building an
        /// IsolatedBlockCollection.
        /// </summary>
        private IIsolatedBlockCollection isolatedBlocksForTesting;

        public ModelBlockCollection(IEnumerable<IModelBlock> blocks)
        {
            Blocks = blocks.ToList();
            // Every lookup and search needs the maps, so they are built before the constructor
            // returns.
            CalculateMaps();
        }

        public string Name { get; set; } = "Model Blocks";

        public List<IModelBlock> Blocks { get; }

        /// <summary>
        /// Builds a new list on each read, as do BigBlocks, ClosedFormSolvable and
        /// ClosedFormGroups, so reading them in a loop repeats the work.
        /// </summary>
        public IReadOnlyList<int> AllBlockIndexes => Enumerable.Range(0, Count).ToList();

        public int Count => Blocks.Count;

        public IModelBlock this[int index] => Blocks[index];

        public IEnumerator<IModelBlock> GetEnumerator() => Blocks.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public double BlockSparsityPatternMicroseconds { get; private set; }

        public IReadOnlyList<int> AllEquations => allEquations;

        public IReadOnlyList<int> AllAssignedVariables => allAssignedVariables;

        public IReadOnlyList<int> FailedToSolveModels => failedToSolveModels;

        /// <summary>
        /// Setting it numbers the blocks as sub-blocks of that torn block.
        /// </summary>
        public int ParentTornBlockId
        {
            get => parentTornBlockId;
            set
            {
                parentTornBlockId = value;
                // Renumbers every block at once, so each id stays equal to its position i paired
                // with the new parent.
                for (int i = 0; i < Blocks.Count; i++)
                {
                    Blocks[i].BlockId = new BlockId(i, value);
                }
            }
        }

        /// <summary>
        /// Top-level collections keep the -1 default.
        /// </summary>
        public bool IsSubBlockCollection => ParentTornBlockId != -1;

        public IReadOnlyList<IModelBlock> BigBlocks => Blocks.Where(b => b.EquationCount > 1).ToList();

        public IReadOnlyDictionary<int, HashSet<int>> FixedVariableAppearsInBlock => fixedVariableAppearsInBlock;

        public IReadOnlyList<HashSet<int>> BlockSparsityPattern => blockSparsityPattern;

        public IReadOnlyDictionary<int, int> AssignedToBlock => assignedToBlock;

        public IReadOnlyList<IModelBlock> ClosedFormSolvable => Blocks.Where(b => b.SolvabilityClassification == SolvabilityClassification.ClosedFormSolvable).ToList();

        /// <summary>
        /// Keys are the sets, grouped by the set's own equality. Each value lists block indexes in
        /// ascending order, because the range is walked upward.
        /// </summary>
        public IReadOnlyDictionary<IClosedFormSolvableEquationSet, List<int>> ClosedFormGroups =>
            Enumerable.Range(0, Count).Where(i => Blocks[i].ClosedFormSolvableEquationSet != null)
                .GroupBy(i => Blocks[i].ClosedFormSolvableEquationSet).ToDictionary(g => g.Key, g => g.ToList());

        public bool HasBeenAppended { get; set; }

        /// <summary>
        /// Scratch flags shared by the graph searches, one per block. CalculateMaps reallocates the
        /// array, so its length matches Count only after each rebuild.
        /// </summary>
        public bool[] AlreadyVisitedBlocks { get; private set; }

        /// <summary>
        /// The last index NextNotSkippedModel yields, inclusive; the default lets every block
        /// through.
        /// </summary>
        public int StopSolvingAfterBlock { get; set; } = int.MaxValue;

        private void CalculateMaps()
        {
            var watch = Stopwatch.StartNew();
            equationToBlock = new Dictionary<int, int>();
            assignedToBlock = new Dictionary<int, int>();
            fixedVariableAppearsInBlock = new Dictionary<int, HashSet<int>>();
            // The first pass must fill both index maps completely, because the second pass uses
            // them to tell assigned known variables from fixed ones.
            for (int i = 0; i < Blocks.Count; i++)
            {
                foreach (var e in Blocks[i].Equations)
                {
                    equationToBlock[e] = i;
                }

                foreach (var v in Blocks[i].AssignedVariables)
                {
                    assignedToBlock[v] = i;
                }
            }

            blockSparsityPattern = new List<HashSet<int>>(Blocks.Count);
            for (int i = 0; i < Blocks.Count; i++)
            {
                var predecessors = new HashSet<int>();
                // Example: block 0 assigns x; block 1 knows x and p, and no block assigns p. Then
                // blockSparsityPattern[1] = {0} and fixedVariableAppearsInBlock[p] = {1}.
                foreach (var v in Blocks[i].KnownVariables)
                {
                    if (assignedToBlock.TryGetValue(v, out int j))
                    {
                        // A known variable that the block itself assigns adds no self-edge and is
                        // not recorded as fixed.
                        if (j != i)
                        {
                            predecessors.Add(j);
                        }
                    }
                    else
                    {
                        if (!fixedVariableAppearsInBlock.TryGetValue(v, out var inBlocks))
                        {
                            fixedVariableAppearsInBlock[v] = inBlocks = new HashSet<int>();
                        }

                        inBlocks.Add(i);
                    }
                }

                blockSparsityPattern.Add(predecessors);
            }

            dependents = BasicGraph.Transpose(blockSparsityPattern);
            allEquations = Blocks.SelectMany(b => b.Equations).ToList();
            allAssignedVariables = Blocks.SelectMany(b => b.AssignedVariables).ToList();
            // Reallocated on every rebuild, so a search never indexes past the end after blocks
            // are appended.
            AlreadyVisitedBlocks = new bool[Blocks.Count];
            // Elapsed milliseconds times 1000; for example, 2.5 ms is stored as 2500.
            BlockSparsityPatternMicroseconds = watch.Elapsed.TotalMilliseconds * 1000;
        }

        /// <summary>
        /// Numbers the blocks and classifies each one: torn blocks are solved by tearing; the
        /// blocks whose equations all belong to one external set are solved in closed form when
        /// the set can solve for all they assign from the rest of its variables (those the set's
        /// blocks don't assign); any other block is solved as a general nonlinear block.
        /// </summary>
        public void FinishCreatingSolvableModelsCollection()
        {
            var closedForm = new Dictionary<IClosedFormSolvableEquationSet, bool>();
            // Only non-torn blocks that report one shared external set are grouped. The
            // classification loop below filters the same way, so its closedForm[set] lookup always
            // finds an entry.
            foreach (var group in Blocks.Where(b => !b.IsBlockTorn).GroupBy(b => b.GetExternalEquationSetUsedByAllEquations()).Where(g => g.Key != null))
            {
                // These are the variables the group reads but none of its blocks assigns. Example:
                // the group assigns a and b and knows a, c and d, so the set is asked whether it
                // can solve from c and d.
                var known = group.SelectMany(b => b.KnownVariables).Except(group.SelectMany(b => b.AssignedVariables)).Distinct().ToList();
                // The first block's maps and statuses stand for the whole group.
                var first = group.First();
                closedForm[group.Key] = CanSolve(group.Key, known, first);
            }

            for (int i = 0; i < Blocks.Count; i++)
            {
                var block = Blocks[i];
                block.BlockId = new BlockId(i, ParentTornBlockId);
                var set = block.IsBlockTorn ? null : block.GetExternalEquationSetUsedByAllEquations();
                // Being torn takes precedence: set is forced to null for a torn block, so it is
                // never closed-form even if its equations share one set.
                if (block.IsBlockTorn)
                {
                    block.SetTearSolvable();
                }
                else if (set != null && closedForm[set])
                {
                    block.SetClosedFormSolvable();
                }
                else
                {
                    block.SetGeneralSolvable();
                }
            }

            // ClosedFormGroups reads each block's ClosedFormSolvableEquationSet, so the ordering
            // is built only after every block has been classified.
            MakeOrderedClosedFormVariables();
        }

        /// <summary>
        /// Asks the set by the variables' object ids, the lookup the name table prefers; a set that keeps its
        /// variables by name (085's ExternalEquationSetContainer) refuses that with NotSupportedException and is
        /// asked by name.
        /// </summary>
        private static bool CanSolve(IClosedFormSolvableEquationSet set, List<int> known, IModelBlock first)
        {
            try
            {
                return set.CanSolve(known, first.VariableIdIndexMap, first.AllVariableStatuses);
            }
            catch (NotSupportedException)
            {
                return set.CanSolve(known, first.VariableNameToIndex, first.AllVariableStatuses);
            }
        }

        public void MakeOrderedClosedFormVariables()
        {
            foreach (var group in ClosedFormGroups)
            {
                // Variables are listed in block order, then in each block's assigned order; for a
                // set spread over blocks 3 and 7, block 3's variables come first.
                group.Key.OrderedClosedFormVariables = group.Value.SelectMany(i => Blocks[i].AssignedVariables).ToList();
            }
        }

        public void AdjustForTornBlocksSparsityPattern()
        {
            // Rebuilds every map, the dependents graph and the visited flags from the blocks as
            // they now stand.
            CalculateMaps();
        }

        public IReadOnlyList<int> GetDependentBlocksFromBlock(int startingBlock)
        {
            // Results are sorted ascending. DependentBlocksSummary and MarkDependentBlocksToSkip
            // remove the start block from the list themselves.
            return BasicGraph.GetBlockPathFromBlock(startingBlock, dependents, AlreadyVisitedBlocks).OrderBy(b => b).ToList();
        }

        public IReadOnlyList<int> GetDependentBlocksFromVariable(int variableIndex)
        {
            return GetDependentBlocksFromVariables(new[] { variableIndex });
        }

        public IReadOnlyList<int> GetDependentBlocksFromVariables(IList<int> variableIndexes)
        {
            var stack = new Stack<int>();
            // Inputs are pushed in reverse, and each fixed variable's blocks highest first, so the
            // lowest start ends on top of the stack. An assigned variable starts from its one
            // block, a fixed one from every block that reads it, and a variable in neither map
            // adds nothing.
            foreach (var v in variableIndexes.Reverse())
            {
                if (assignedToBlock.TryGetValue(v, out int block))
                {
                    stack.Push(block);
                }
                else if (fixedVariableAppearsInBlock.TryGetValue(v, out var blocks))
                {
                    foreach (var b in blocks.OrderByDescending(b => b))
                    {
                        stack.Push(b);
                    }
                }
            }

            // With no start blocks there is no search: the result is an empty list, not an error.
            return stack.Count == 0 ? new List<int>() : BasicGraph.DepthFirstSearch(stack, dependents, AlreadyVisitedBlocks).OrderBy(b => b).ToList();
        }

        public IReadOnlyList<int> GetAssignedVariablesFromBlocks(IReadOnlyList<int> theBlocks)
        {
            return theBlocks.SelectMany(b => Blocks[b].AssignedVariables).ToList();
        }

        public string DependentBlocksSummary(bool showBlockIndexMapping = true, bool showEquationAppearsInSummary = true, bool showEmpty = false)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < Count; i++)
            {
                var deps = GetDependentBlocksFromBlock(i).Where(b => b != i).ToList();
                if (deps.Count == 0 && !showEmpty)
                {
                    continue;
                }

                // For index 4 with dependents 5 and 9, this writes 4 padded to six characters and
                // the block id in parentheses; the next line adds " -> 5, 9".
                sb.Append(showBlockIndexMapping ? string.Format(CultureInfo.InvariantCulture, "{0,-6} ({1})", i, Blocks[i].BlockId) : i.ToString(CultureInfo.InvariantCulture));
                sb.Append(" -> ").AppendLine(string.Join(", ", deps));
                if (showEquationAppearsInSummary)
                {
                    sb.AppendLine("   equations: " + string.Join(", ", Blocks[i].Equations.Select(Blocks[i].GetEquationName)));
                }
            }

            return sb.ToString();
        }

        public string BlockSummary()
        {
            var sb = new StringBuilder();
            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} blocks, {2} equations", Name, Count, AllEquations.Count));
            foreach (var block in Blocks)
            {
                sb.AppendLine(block.SummaryOneLine(5));
            }

            return sb.ToString();
        }

        public HashSet<IClosedFormSolvableEquationSet> GetAllClosedFormSolvableEquationSets()
        {
            return new HashSet<IClosedFormSolvableEquationSet>(Blocks.Select(b => b.ClosedFormSolvableEquationSet).Where(s => s != null));
        }

        public HashSet<IClosedFormSolvableEquationSet> GetAllExternalEquationSets()
        {
            return new HashSet<IClosedFormSolvableEquationSet>(Blocks.SelectMany(b => b.UniqueParentEquationSetIndexes.Select(b.GetParentEquationSet)).Where(s => s != null));
        }

        /// <summary>
        /// The blocks in order, leaving out those marked to skip and those after
        /// StopSolvingAfterBlock.
        /// </summary>
        public IEnumerable<IModelBlock> NextNotSkippedModel()
        {
            // The bound and the skipped set are checked lazily at each step, so blocks marked to
            // skip while the caller is still iterating are left out when reached.
            for (int i = 0; i < Count && i <= StopSolvingAfterBlock; i++)
            {
                if (!skipped.Contains(i))
                {
                    yield return Blocks[i];
                }
            }
        }

        public void ResetStatus(bool isDynamicMode)
        {
            // This also clears the groups deferred by DeferIsolatedBlockGroups, so deferral has to
            // be repeated after each reset.
            skipped.Clear();
            failedToSolveModels.Clear();
            foreach (var block in Blocks)
            {
                block.ResetStatus(isDynamicMode);
            }
        }

        public void ClearAllErrors()
        {
            foreach (var block in Blocks)
            {
                block.ClearEquationErrors();
            }
        }

        public string VariableSummary()
        {
            var sb = new StringBuilder();
            foreach (var block in Blocks)
            {
                foreach (var v in block.AssignedVariables)
                {
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0,-8} {1,-40} {2}", block.BlockId, block.GetVariableName(v), block.GetEquationSystem().AllVariableValues[v]));
                }
            }

            return sb.ToString();
        }

        public string ToStringSummary()
        {
            var sb = new StringBuilder();
            foreach (var block in Blocks)
            {
                sb.AppendLine(block.ToStringSummary());
            }

            return sb.ToString();
        }

        public int GetBlockEquationAppearsIn(int eqnNumber)
        {
            return equationToBlock.TryGetValue(eqnNumber, out int block) ? block : -1;
        }

        public VariableInBlockInfo GetBlockVariableIsAssignedTo(int variableNumber)
        {
            return assignedToBlock.TryGetValue(variableNumber, out int block)
                ? new VariableInBlockInfo(VariableInBlock.Assigned, block)
                : new VariableInBlockInfo(fixedVariableAppearsInBlock.ContainsKey(variableNumber) ? VariableInBlock.Fixed : VariableInBlock.NotFound);
        }

        /// <summary>
        /// A variable that no block of this collection solves for is known here.
        /// </summary>
        public bool IsVariableFixedInThisContext(int variableGlobalIndex)
        {
            // Also true for a variable that no block uses at all.
            return !assignedToBlock.ContainsKey(variableGlobalIndex);
        }

        /// <summary>
        /// The blocks that depend on a failed block can't be solved; they are skipped for the rest
        /// of this solve.
        /// </summary>
        public void MarkDependentBlocksToSkip(IModelBlock modelThatFailedToSolve)
        {
            // IndexOf matches by the block's equality; a block not in this collection changes
            // nothing.
            int failed = Blocks.IndexOf(modelThatFailedToSolve);
            if (failed < 0)
            {
                return;
            }

            failedToSolveModels.Add(failed);
            // skipped.Add is false for a block already skipped, so its state is set only once; the
            // failed block keeps its own state.
            foreach (var b in GetDependentBlocksFromBlock(failed).Where(b => b != failed))
            {
                if (skipped.Add(b))
                {
                    Blocks[b].SolvedState = SolvedStatus.Skipped;
                }
            }
        }

        public string HistogramToString(string message = "", bool showTiming = true)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(message))
            {
                sb.AppendLine(message);
            }

            sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0,8} {1,8}{2}", "Size", "Blocks", showTiming ? "       ms" : ""));
            foreach (var group in Blocks.GroupBy(b => b.EquationCount).OrderBy(g => g.Key))
            {
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0,8} {1,8}", group.Key, group.Count()));
                if (showTiming)
                {
                    // Converts ticks to milliseconds: 25,000 ticks at a frequency of 10,000,000
                    // per second gives 2.5 ms. Blocks with no statistics count as zero.
                    sb.Append(string.Format(CultureInfo.InvariantCulture, " {0,8:F3}", group.Sum(b => b.SolverStats?.SolverTicks ?? 0) * 1000.0 / Stopwatch.Frequency));
                }

                sb.AppendLine();
            }

            return sb.ToString();
        }

        public string GetVariableName(int localIndex)
        {
            // localIndex is a position in AllAssignedVariables, which joins the blocks in order.
            // If block 0 assigns [5, 7] and block 1 assigns [2], index 2 is variable 2, named
            // through block 1.
            int variable = AllAssignedVariables[localIndex];
            return Blocks[assignedToBlock[variable]].GetVariableName(variable);
        }

        /// <summary>
        /// Runs each block's Select() ramp diagnostics and gathers the lines they report.
        /// </summary>
        public List<Tuple<SelectClassification, string>> SelectRampCheck(string rampReportFmt)
        {
            var results = new List<Tuple<SelectClassification, string>>();
            foreach (var block in Blocks)
            {
                // The flag passed is true for every solved state other than
                // NotConvergedSuccessfully.
                block.GetEquationSystem().SelectFunctionPostRunDiagnostics(block.SolvedState != SolvedStatus.NotConvergedSuccessfully, results, rampReportFmt);
            }

            return results;
        }

        /// <summary>
        /// For each external set with phase fraction variables (VF, LF, L1F, L2F), their global
        /// indexes (-1 for one the set lacks) and the set's id.
        /// </summary>
        public List<(int aIndex0, int aIndex1, int zIndex, int valueIndex, string msgFormat)> GetPhaseFracGlobalIndexes()
        {
            var result = new List<(int, int, int, int, string)>();
            foreach (var set in GetAllExternalEquationSets())
            {
                // Goes from name to local index through the set's name map, then from local to
                // global through ExternalVariableIndex. The result is -1 when either map is
                // missing, the name is absent, or the local index is past the end.
                int Global(string name) => set.ExternalVariableNameToIndex != null && set.ExternalVariableNameToIndex.TryGetValue(name, out int local)
                    && set.ExternalVariableIndex != null && local < set.ExternalVariableIndex.Length ? set.ExternalVariableIndex[local] : -1;
                var indexes = (Global("VF"), Global("LF"), Global("L1F"), Global("L2F"), set.Id);
                // Sets that have none of the four names are left out.
                if (indexes.Item1 >= 0 || indexes.Item2 >= 0 || indexes.Item3 >= 0 || indexes.Item4 >= 0)
                {
                    result.Add(indexes);
                }
            }

            return result;
        }

        /// <summary>
        /// Appends the blocks of an incremental analysis after these, renumbering them.
        /// </summary>
        public void AppendIncremental(IModelBlockCollection other, IAnalyzable fullFlattenedModel)
        {
            foreach (var block in other)
            {
                // Blocks.Count grows with each Add, so each appended block receives its own new
                // index: with 10 blocks already present, the first gets 10 and the next 11.
                block.AdjustForAppend(Blocks.Count, fullFlattenedModel);
                Blocks.Add(block);
            }

            HasBeenAppended = true;
            // The rebuild brings the appended blocks into the maps and grows the visited flags to
            // the new count.
            CalculateMaps();
        }

        /// <summary>
        /// Installs the lookup that external sets use when they initialize: the set's variables
        /// that are known when its block is solved (fixed, or solved in an earlier block), and the
        /// (global, local) indexes of those the block solves for.
        /// </summary>
        public void SetupGetKnownVariablesForInitialize(Func<BlockId, IClosedFormSolvableEquationSet, ExternalVarInfo> theFunc = null)
        {
            // A null argument installs this collection's own lookup.
            theFunc = theFunc ?? KnownVariablesForInitialize;
            foreach (var set in GetAllExternalEquationSets())
            {
                set.GetKnownVariablesForInitialize = theFunc;
            }
        }

        private ExternalVarInfo KnownVariablesForInitialize(BlockId blockId, IClosedFormSolvableEquationSet set)
        {
            // If no block has that id, thisBlock is -1, and only variables that no block assigns
            // come back as known.
            int thisBlock = Blocks.FindIndex(b => b.BlockId.Equals(blockId));
            var known = new List<int>();
            var assigned = new List<Tuple<int, int>>();
            for (int local = 0; local < set.ExternalVariableIndex.Length; local++)
            {
                int global = set.ExternalVariableIndex[local];
                // Example: locals 0, 1 and 2 map to globals 10, 11 and 12; 10 is assigned nowhere,
                // 11 in block 2 and 12 in block 5. For block 5, known is [0, 1] and assigned is
                // [(12, 2)]; a variable of a later block would be in neither list.
                if (!assignedToBlock.TryGetValue(global, out int block) || block < thisBlock)
                {
                    known.Add(local);
                }
                else if (block == thisBlock)
                {
                    assigned.Add(Tuple.Create(global, local));
                }
            }

            return new ExternalVarInfo(known, assigned);
        }

        /// <summary>
        /// Groups of blocks that nothing else depends on, to be solved apart (in parallel) after
        /// the other blocks; they are left out of NextNotSkippedModel. None when ShouldExecute is
        /// false.
        /// </summary>
        public IReadOnlyList<IReadOnlyList<int>> DeferIsolatedBlockGroups(bool ShouldExecute, int MaxEES)
        {
            if (!ShouldExecute || Count == 0)
            {
                return new List<IReadOnlyList<int>>();
            }

            // A testing substitute, if set, is used instead of building the groups here.
            var groups = (isolatedBlocksForTesting ?? new IsolatedBlockCollection(this, maxEES: MaxEES)).IsolatedBlockGroups;
            // Marking the groups skipped keeps NextNotSkippedModel off them until ResetStatus
            // clears the set.
            skipped.UnionWith(groups.SelectMany(g => g));
            return groups;
        }

        public void SetIsolatedBlocksForTesting(IIsolatedBlockCollection isolatedBlocks)
        {
            isolatedBlocksForTesting = isolatedBlocks;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1} blocks", Name, Count);
        }
    }
}
