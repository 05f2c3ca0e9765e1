using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using JetBrains.Annotations;

namespace Ixvoto.Math
{
    /// <summary>
    ///     Utility class for manipulating and making queries of graphs represented as directed adjacency lists.
    /// </summary>
    public static class BasicGraph
    {
        /// <summary>
        ///     Returns the nodes of a graph in the order in which they are visited in a depth-first search starting at <paramref name="startingNodes" />.
        /// </summary>
        /// <param name="startingNodes">The starting nodes.</param>
        /// <param name="incidence">The indexed list of nodes to which each node has a link.</param>
        /// <param name="alreadyVisited">When not NULL, this can be used to send in a state where some nodes have already been visited.</param>
        /// <param name="clearVisited">Only valid when <paramref name="alreadyVisited" /> != NULL.  When TRUE, will clear <paramref name="alreadyVisited" />  to zeros instead of assuming zeroed.  Otherwise, assumed it's already sent in zeroed.</param>
        /// <returns>IEnumerable&lt;System.Int32&gt;.</returns>
        public static IEnumerable<int> DepthFirstSearch(Stack<int> startingNodes, IReadOnlyList<IReadOnlyCollection<int>> incidence, bool[] alreadyVisited = null, bool clearVisited = true)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(46))
            {
                Stopwatches.Cnts[8]++;
                // The caller's stack is used and emptied in place, so after enumeration
                // startingNodes is empty; pass a copy if it is needed again.
                var stack = startingNodes;
                if (alreadyVisited == null)
                {
                    alreadyVisited = new bool[incidence.Count];
                }
                else if (clearVisited)
                {
                    Array.Clear(alreadyVisited, 0, alreadyVisited.Length);
                }

                // Every start node is marked visited before any pop, so a start node reachable
                // from another start is still returned only once.
                foreach (var node in startingNodes)
                {
                    if (node >= incidence.Count || node < 0)
                    {
                        LogUtilities.LogError(new ArgumentException($"Index error in DepthFirstSearch. StartingNode ({node}) is outside the bounds of Incidence (0-->{incidence.Count})"));
                        // An out-of-range start node ends the sequence with nothing yielded
                        // instead of throwing; the error is only logged.
                        yield break;
                    }

                    alreadyVisited[node] = true;
                }

                while (stack.Count > 0)
                {
                    var current = stack.Pop();
                    var childNodes = incidence[current];
                    // The yield comes after the child lookup, so an out-of-range current index
                    // throws before the node is returned.
                    yield return current;

                    // Children are marked visited when pushed, not when popped, so each node is
                    // pushed at most once and the stack never holds duplicates.
                    foreach (var node in childNodes.Where(node => !alreadyVisited[node]))
                    {
                        stack.Push(node);
                        alreadyVisited[node] = true;
                    }
                }
            }
        }

        /// <summary>
        ///     Verifies the format of the incidence adjacency list:  That all values are in range and that it does not have
        ///     any member equal to its self.
        /// </summary>
        /// <param name="incidence">The assumed square adjacency list.</param>
        /// <returns><c>true</c> if valid, <c>false</c> otherwise, logs errors to the console.</returns>
        [MustUseReturnValue]
        public static bool ValidateIncidence(IReadOnlyList<IEnumerable<int>> incidence)
        {
            // Ensure incidence.Count is consistent with the data in incidence in terms of rows and columns
            for (var row = 0; row < incidence.Count; row++)
            {
                // A self-link is rejected first, before the range check, so a row that both
                // contains itself and has out-of-range values reports only the self-link.
                if (!incidence[row].Contains(row))
                {
                    continue;
                }

                System.Console.WriteLine("Error: Incidence should not have its self as  a member. E.g. incidence[4] should not contain 4");
                System.Console.WriteLine($"     incidence[{row}] contains {row}]");
                return false;
            }

            var units = incidence.Count;
            var flat = incidence.SelectMany(l => l).ToList();
            // For an empty or all-empty incidence both bounds stay zero, which passes the range
            // check when at least one row exists.
            var maxFlat = 0;
            var minFlat = 0;
            if (flat.Count > 0)
            {
                maxFlat = flat.Max();
                minFlat = flat.Min();
            }

            // Values must lie in 0..Count-1; for Count = 3, entries 0, 1 and 2 pass and 3 or -1
            // fail.
            if (maxFlat >= units || minFlat < 0)
            {
                System.Console.WriteLine("Error: Incidence has values out of required range (0--{0}). Actual Min = {1}  Max = {2}".FormatWith(units, minFlat, maxFlat));
                return false;
            }

            return true;
        }

        /// <summary>
        ///     Returns a directed adjacency list from the given <paramref name="incidence" /> list, but which is
        ///     made undirected by combining the Incidence and Transposed Incidence lists into a full incidence list.
        /// </summary>
        /// <param name="incidence">The directed adjacency list, which will be combined with its transpose to create a full undirected adjacency list.</param>
        /// <returns>HashSet&lt;int&gt;[], an undirectional adjacency list.</returns>
        public static HashSet<int>[] Undirected(IReadOnlyList<IEnumerable<int>> incidence)
        {
            var directedReversedIncidence = new HashSet<int>[incidence.Count];
            // Transpose indexes by target node, so any out-of-range entry throws here; callers
            // should validate first.
            var transpose = Transpose(incidence);
            for (var i = 0; i < incidence.Count; i++)
            {
                // Each row becomes a set, so a link present in both directions appears once in the
                // undirected row.
                var hs = new HashSet<int>(incidence[i]);
                hs.UnionWith(transpose[i]);
                directedReversedIncidence[i] = hs;
            }

            return directedReversedIncidence;
        }

        /// <summary>
        ///     Transposes the given <paramref name="incidence" /> list.
        /// </summary>
        /// <param name="incidence">The input list to transpose.</param>
        /// <returns>IReadOnlyList&lt;System.Int32&gt;[].</returns>
        public static IReadOnlyList<int>[] Transpose(this IReadOnlyList<IEnumerable<int>> incidence)

        {
            var count = incidence.Count;
            var sw = Stopwatch.StartNew();
            var transposedList = new List<int>[count];
            for (var index = 0; index < count; index++)
            {
                transposedList[index] = new List<int>();
            }

            for (var row = 0; row < count; row++)
            {
                foreach (var column in incidence[row])
                {
                    // Rows are visited in ascending order, so each transposed list comes out
                    // sorted by source node.
                    transposedList[column].Add(row);
                }
            }

            sw.Stop();

            return transposedList;
        }

        /// <summary>
        ///     Determines whether the specified node is isolated from its in-bound group in the given directed dependency graph.
        ///     <seealso cref="https://en.wikipedia.org/wiki/Isolated_group" />
        /// </summary>
        /// <param name="nodeGroup">The node group.</param>
        /// <param name="inBoundNodes">The transposed graph, with in-bound nodes listed for each node.</param>
        /// <param name="Verbose">When set to <c>true</c> [was independent].</param>
        /// <returns><c>true</c> if the specified node is isolated from its in-bound group; otherwise, <c>false</c>.</returns>
        public static bool IsIsolatedGroup					
            (IReadOnlyList<int> nodeGroup															, 
            IReadOnlyList<IEnumerable<int>> inBoundNodes											, 
            bool Verbose = false)
        {
            // Min throws on an empty group.
            var lowest = nodeGroup.Min(i => i);
            foreach (var n in nodeGroup)
            {
                foreach (var inBoundNode in inBoundNodes[n])
                {
                    // In-bound links from nodes at or below the group's lowest index are ignored;
                    // only a link from a higher-numbered node outside the group breaks isolation.
                    if (inBoundNode <= lowest || nodeGroup.Contains(inBoundNode))
                    {
                        continue;
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     Implements a topological ordering on the given tearing calculation graph.
        /// </summary>
        /// <param name="incidence">The ordered directed adjacency list.</param>
        /// <returns>The layers of independent tasks in a topological ordering of the incidence graph, in order.</returns>
        /// <exception cref="ArgumentException">Thrown if there is a cycle in the graph</exception>
        public static IEnumerable<IList<int>> TopologicalSort(IReadOnlyList<IReadOnlyCollection<int>> incidence)
        {
            // This algorithm is taken from Wikipedia page in Topological sorting.
            var inDegree = InitializeInDegree(incidence);
            // Layers are taken as whole snapshots of the queue, so every node in a layer has all
            // its predecessors in earlier layers.
            var nodesReadyToVisit = InitializeQueue(inDegree);
            var nodesFullyProcessed = 0;
            while (nodesFullyProcessed != incidence.Count)
            {
                var copyQueue = nodesReadyToVisit.ToArray();
                // An empty layer while nodes remain means every remaining node still has an
                // incoming link, which only a cycle can cause; the call below always throws.
                if (copyQueue.Length == 0)
                {
                    ProcessCycleErrorInTopologicalSort(inDegree);
                }

                // The list of nodes in a "layer" are independent tasks, and will never change dynamically as others layers are processed.
                yield return copyQueue;

                nodesReadyToVisit.Clear();
                foreach (var node in copyQueue)
                {
                    // Counting happens per node in the snapshot, so the loop ends once every node
                    // has been emitted in exactly one layer.
                    nodesFullyProcessed++;
                    foreach (var adjacentNode in incidence[node])
                    {
                        // Duplicate entries in a row decrement more than once, matching
                        // InitializeInDegree, which also counts duplicates.
                        inDegree[adjacentNode]--;
                        if (inDegree[adjacentNode] == 0)
                        {
                            nodesReadyToVisit.Enqueue(adjacentNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Processes a cycle error in a topological sort, collecting the nodes involved
        ///     and throwing an <see cref="ArgumentException" />.
        /// </summary>
        /// <param name="inDegree">The in degree list used in the <see cref="TopologicalSort" /> method.</param>
        /// <exception cref="ArgumentException">ERROR: Topological Sort detected cycles in the input graph.</exception>
        private static void ProcessCycleErrorInTopologicalSort(IList<int> inDegree)
        {
            var culprits = new List<int>();
            for (var i = 0; i < inDegree.Count; i++)
            {
                // Nodes with nonzero in-degree include those on cycles and those only downstream
                // of a cycle.
                if (inDegree[i] != 0)
                {
                    culprits.Add(i);
                }
            }

            // Throw the new exception.
            throw new ArgumentException("ERROR: Topological Sort detected cycles in the input graph. Check these blocks:\r\n   " +
                                        string.Join(", ", culprits) + ".\r\n Probably caused by Closed-Form models. To prevent this, change DiagnosticSettings.ForceOpenFormSolve to 1");
        }

        /// <summary>
        ///     Initializes a queue for use in the Topological Sort method, taking a list of in degrees as an argument.
        ///     Upon completion, returns a queue containing the index of each node whose in degree is zero.
        /// </summary>
        /// <param name="inDegree">The in degree list used in the <see cref="TopologicalSort" /> method.</param>
        /// <returns>
        ///     <see cref="Queue{int}" /> containing the index of each node whose in degree is zero, used in the
        ///     topological sort method
        /// </returns>
        private static Queue<int> InitializeQueue(IList<int> inDegree)
        {
            var queue = new Queue<int>();
            for (var i = 0; i < inDegree.Count; i++)
            {
                if (inDegree[i] == 0)
                {
                    queue.Enqueue(i);
                }
            }

            return queue;
        }

        /// <summary>
        /// Initializes the in degree list used in the <see cref="TopologicalSort"/> method.
        /// </summary>
        /// <param name="graph">The graph parameter used in the <see cref="TopologicalSort" /> method.</param>
        /// <returns>The <see cref="T:int[]" /> in degree list used in the <see cref="TopologicalSort" /> method.</returns>
        private static int[] InitializeInDegree(IReadOnlyList<IReadOnlyCollection<int>> graph)
        {
            var inDegree = new int[graph.Count];
            for (var row = 0; row < graph.Count; row++)
            {
                foreach (var transposedColumn in graph[row])
                {
                    // Self-links are not counted, but TopologicalSort still decrements for them,
                    // so a node listing itself could reach -1 and never be queued.
                    if (transposedColumn != row)
                    {
                        inDegree[transposedColumn]++;
                    }
                }
            }

            return inDegree;
        }


        /// <summary>
        ///     Given a directed adjacency list (graph), collects the nodes reachable from each node which has not yet
        ///     been placed in a group, following the direction of the links.
        /// </summary>
        /// <param name="incidence">The directed adjacency list.</param>
        /// <returns>The list of groups, each holding the node indexes reached from its starting node.</returns>
        public static List<List<int>> ConnectedGroups(IReadOnlyList<IReadOnlyCollection<int>> incidence)
        {
            var islands = new List<List<int>>();
            // This visited array is shared across searches without clearing, so a later search
            // stops at nodes reached earlier and a group holds only newly reached nodes.
            var alreadyVisited = new bool[incidence.Count];
            var stack = new Stack<int>();
            // Marks nodes already placed in some group so they are not used again as starting
            // nodes.
            var allAlreadyVisited = new bool[incidence.Count];
            for (var i = 0; i < allAlreadyVisited.Length; i++)
            {
                if (allAlreadyVisited[i])
                {
                    continue;
                }

                var startingNode = i;
                stack.Clear();
                stack.Push(startingNode);
                var constituents = DepthFirstSearch(stack, incidence, alreadyVisited, false).ToList();
                foreach (var index in constituents)
                {
                    allAlreadyVisited[index] = true;
                }

                islands.Add(constituents);
            }

            return islands;
        }


        public static IEnumerable<int> GetBlockPathFromBlock(int startingBlock, IReadOnlyList<int>[] transposedBlockSparsityPattern,
            bool[] AlreadyVisited = null)
        {
            var stack = new Stack<int>();
            stack.Push(startingBlock);
            // The search follows the array's links, so with the transposed pattern it walks
            // against the original link direction.
            return DepthFirstSearch(stack, transposedBlockSparsityPattern, AlreadyVisited);
        }




        /// <summary>
        ///     Gets the graph islands formed by the fully connected groups of the directed graph <paramref name="directedGraph" />
        /// </summary>
        /// <param name="directedGraph">The directed adjacency list.</param>
        /// <returns>List&lt;List&lt;System.Int32&gt;&gt;.</returns>
        public static List<List<int>> GetIslands(IReadOnlyList<IEnumerable<int>> directedGraph)
        {
            if (directedGraph == null)
            {
                return new List<List<int>>();
            }

            var sw = Stopwatch.StartNew();
            var maximum = directedGraph.Count;

            var undirectedReversedGraph = Undirected(directedGraph);

            var alreadyVisited = new bool[maximum];
            var groups = new List<List<int>>();

            // The filter is evaluated lazily while the searches fill alreadyVisited, so nodes
            // reached by an earlier island are skipped as starting points.
            foreach (var i in Enumerable.Range(0, maximum).Where(j => !alreadyVisited[j]))
            {
                var bStack = new Stack<int>();
                bStack.Push(i);
                // clearVisited is false so the shared visited state carries over between islands,
                // making each node belong to exactly one island.
                var group = DepthFirstSearch(bStack, undirectedReversedGraph, alreadyVisited,false);
                // Sorting forces the lazy search to run before the next filter check, which the
                // visited bookkeeping relies on.
                groups.Add(group.OrderBy(a => a).ToList());
            }

            sw.Stop();

            LogUtilities.WriteLine($"GetIslands for {maximum} nodes found {groups.Count} islands in {sw.Elapsed.TotalMilliseconds:G5} ms");

            return groups;
        }
        /// <summary>
        ///     Prunes the given directed graph, extracting an ordered list of blocks from the given back assumed to be better
        ///     connected
        /// </summary>
        /// <param name="incidence">The incidence.</param>
        /// <param name="blocksContainingFixedIndependentVars">The blocks containing fixed independent variables by index..</param>
        /// <param name="objectiveBlock">The objective block.</param>
        /// <param name="blocksWithFreeBounds">The blocks with free bounds.</param>
        /// <returns>Prunable blocks.</returns>
        public static (List<int> orderedBlocks, List<int> prunableBlocks, List<int> independentFixedBlocksFoundToBeDisconnectedFromTheObjectiveFunction) PruneGraphForOptimization(
            IReadOnlyList<IEnumerable<int>> incidence, 
            Dictionary<int, HashSet<int>> blocksContainingFixedIndependentVars, 
            int objectiveBlock, 
            List<int> blocksWithFreeBounds)
        {
            var sw = Stopwatch.StartNew();

            var alreadyVisited = new bool[incidence.Count];
            var directedTransposedIncidence = Transpose(incidence);

            //Start at the Objective Block and find what's connected through the downstream direction (U -->in direction of the arrow)
            var stack = new Stack<int>(blocksWithFreeBounds); // Start from upstream blocks connected to a free variable...
            stack.Push(objectiveBlock);          //.. and from the objective block.

            // Distinct drops an objective block that is also a free-bound block; Reverse keeps the
            // stack order, because a Stack built from a sequence puts its last item on top.
            var objectiveBlocksFollowingDownstream = DepthFirstSearch(new Stack<int>(stack.Distinct().Reverse()), directedTransposedIncidence, alreadyVisited, false).ToList()
                                                      .OrderBy(x => x).ToList();                //Depth first search starting at the objective block and following downstream direction

            //Check for any IndependentFixed variables not connected to the objective.
            var independentFixedBlocksFoundToBeDisconnectedFromTheObjectiveFunction = new List<int>();

            foreach (var v in blocksContainingFixedIndependentVars)
            {
                var block = v.Key;
                var connectedBlocks = v.Value;
                // alreadyVisited was filled by the search above, so a fixed block counts as
                // connected if any of its listed blocks was reached.
                var isConnected = connectedBlocks.Any(b => alreadyVisited[b]);
                if (isConnected)
                {
                    continue;
                }

                //This variable is IndependentFixed but is not connected to the objective.
                LogUtilities.WriteLine($"WARNING: FixedIndependent variable '{block}' cannot affect the objective function.");
                independentFixedBlocksFoundToBeDisconnectedFromTheObjectiveFunction.Add(block);
            }

            // Prunable blocks are all indexes not reached from the objective or free-bound blocks.
            var prunable = Enumerable.Range(0, incidence.Count).Except(objectiveBlocksFollowingDownstream).ToList();

            sw.Stop();

            LogUtilities.WriteLine($"Core PruneGraphForOptimization():  {incidence.Count} blocks. Removed {prunable.Count} blocks in {sw.Elapsed.TotalMilliseconds:G5} ms");

            return (objectiveBlocksFollowingDownstream, prunable, independentFixedBlocksFoundToBeDisconnectedFromTheObjectiveFunction);
        }

        /// <summary>
        ///     Prunes the given directed graph, extracting an ordered list of blocks from upstream and downstream which
        ///     are not connected to the blocks through the top.
        /// </summary>
        /// <param name="blockSparsityPattern">The block sparsity pattern.</param>
        /// <param name="getIsPrunable">Function taking a block index, returning true if it is applicable for pruning.</param>
        public static (List<int> prunable, HashSet<int> notPrunable) PruneGraph(
            IReadOnlyList<IEnumerable<int>> blockSparsityPattern, 
            Func<int, bool> getIsPrunable)
        {
            var prunable = new List<int>();
            var notPrunable = new HashSet<int>();
            var transposedSparsityPattern = Transpose(blockSparsityPattern);

            try
            {
                var bStack = new Stack<int>();

                // Layers come in topological order of the transposed pattern, so a block is
                // decided only after every block feeding it in that order.
                foreach (var row in TopologicalSort(transposedSparsityPattern))
                {
                    // Blocks already reached from a non-prunable block are skipped and never added
                    // as prunable.
                    foreach (var block in row.Where(x => !notPrunable.Contains(x)))
                    {
                        if (getIsPrunable(block))
                        {
                            prunable.Add(block);
                        }
                        else
                        {
                            bStack.Clear();
                            bStack.Push(block);
                            // Everything reachable from a non-prunable block is marked
                            // non-prunable, including the block itself.
                            var newNotPrunables = DepthFirstSearch(bStack, transposedSparsityPattern).ToList();
                            notPrunable.UnionWith(newNotPrunables);
                        }
                    }
                }
            }
            catch (ArgumentException x)
            {
                var msg = x.Message;
                LogUtilities.LogError(x);
            }

            LogUtilities.WriteLine($"+++++++ PruneGraph() found {prunable.Count} prunable blocks and {notPrunable.Count} un-prunable");
            return (prunable, notPrunable);
        }

        /// <summary>
        ///     Generates a report on the topological sort for a given directed adjacency list.
        /// </summary>
        /// <param name="incidence">The directed adjacency list.</param>
        /// <returns>A string describing a topological sort.</returns>
        public static string TopologicalSortReport(IReadOnlyList<IReadOnlyCollection<int>> incidence)
        {
            var sb = new StringBuilder();
            foreach (var orderedGroup in TopologicalSort(incidence))
            {
                // Each layer appears as <a,b,c>, for example <0,2> <1> <3>. A cycle throws out of
                // this method.
                sb.Append("<" + string.Join(",", orderedGroup) + "> ");
            }

            return sb.ToString();
        }
    }
}
