/*
 * Keeps a directed graph whose vertices live in one VertexCollection keyed by the hash code of
 * each vertex's value. The edges live on the vertices themselves, as paired out and in adjacency
 * lists. Lookups go either by value, through a hash lookup, or by predicate, through a scan that
 * takes the first match. Most edge methods resolve both ends that way, assert they were found, and
 * then change both lists together, so each edge sits in the source's out list and the target's in
 * list. Removing a vertex first removes its edges from its neighbours and then drops it from the
 * collection. Traversals are lazy iterators, and the text outputs walk the collection in its
 * enumeration order.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

#endregion using

namespace Ixvoto.Math.Graph
{
    /// <summary>
    /// directed graph
    /// </summary>
    public class Graph<T> : IGraph<T>
    {
        /// <summary>
        /// Shared by every method; replacing it through the Vertices setter swaps the whole vertex
        /// set without touching any edges held by the vertices.
        /// </summary>
        private VertexCollection<T> vertexCollection;

        #region constructors

        /// <summary>
        /// constructor
        /// </summary>
        public Graph()
        {
            this.vertexCollection = new VertexCollection<T>();
        }

        /// <summary>
        /// constructor
        /// </summary>
        public Graph(IEnumerable<IVertex<T>> vertices)
            : this()
        {
            // Each vertex goes through VertexCollection.Add, so two vertices whose values share a
            // hash code make the constructor throw.
            this.AddVertices(vertices);
        }

        #endregion constructors

        #region properties


        /// <summary>
        /// number of Dependency elements contained in the Dependency model
        /// </summary>
        public int Count
        {
            get
            {
                return this.vertexCollection.Count;
            }
        }

        /// <summary>
        /// set of Dependency elements stored in the Dependency model
        /// </summary>
        public VertexCollection<T> Vertices
        {
            get
            {
                return this.vertexCollection;
            }
            set
            {
                this.vertexCollection = value;
            }
        }

        #endregion properties


        #region public methods

        /// <summary>
        /// Fails through AssertUtilities when either value has no vertex; the assert message holds
        /// the value that was looked up.
        /// </summary>
        public virtual void AddDirectedEdgeByValue(T fromValue, T toValue)
        {
            // Lookup is by the value's hash code through the collection's dictionary, not by
            // Equals.
            var fromVertex = this.Find(fromValue);
            AssertUtilities.IsNotNull(fromVertex, "from = " + fromValue);

            var toVertex = this.Find(toValue);
            AssertUtilities.IsNotNull(toVertex, "to = " + toValue);

            AddDirectedEdge(fromVertex, toVertex);
        }

        /// <summary>
        /// add directed edge from the specified lineLabels
        /// </summary>
        public void AddDirectedEdgeByValuePredicate(Func<IVertex<T>, bool> fromPredicate, Func<IVertex<T>, bool> toPredicate)
        {
            // Each predicate is matched by a full scan, and the first matching vertex in
            // enumeration order is used even when several match.
            var fromVertex = this.Find(fromPredicate);
            AssertUtilities.IsNotNull(fromVertex, "fromPredicate = " + fromPredicate);

            var toVertex = this.Find(toPredicate);
            AssertUtilities.IsNotNull(toVertex, "toPredicate = " + toPredicate);

            AddDirectedEdge(fromVertex, toVertex);
        }

        /// <summary>
        /// add in order lines to form a directed path (directed graph)
        /// </summary>
        /// <param name="lineLabels"></param>
        public void AddEdgesDirectedPath(params Func<IVertex<T>, bool>[] lineLabels)
        {
            // n predicates give n-1 edges, each joining neighbours in argument order; with fewer
            // than two predicates nothing is added. Example: predicates for a, b and c add a->b
            // and b->c.
            var lineLabelsLength = lineLabels.Length;
            for (int i = 0; i < (lineLabelsLength - 1); i++)
            {
                var iFrom = i;
                var iTo = i + 1;

                var from = lineLabels[iFrom];
                var to = lineLabels[iTo];

                this.AddDirectedEdgeByValuePredicate(from, to);
            }
        }

        /// <summary>
        /// connect the vertices into a directed hamiltonian cycle
        /// </summary>
        public void AddEdgesInOrderToFormDirectedHamiltonianCycle(int startIndex, int endIndex)
        {
            // Keeps endIndex + 1 in the loop bound below from overflowing.
            AssertUtilities.IsTrue(endIndex < (Int32.MaxValue - 1));

            var countShort = this.Vertices.Count;
            // Indexes are positions in the collection's enumeration order, with both ends
            // inclusive, and the modulo wraps the last one back to index 0. Example: with 3
            // vertices, range 0..2 gives 0->1, 1->2 and 2->0, while range 0..1 gives only 0->1 and
            // 1->2.
            for (int iFrom = startIndex; iFrom < (endIndex + 1); iFrom++)
            {
                var iTo = (iFrom + 1) % countShort;
                var from = this.Vertices[iFrom];
                var to = this.Vertices[iTo];

                AddDirectedEdge(from, to);
            }
        }

        public void AddEdgesInOrderToFormDirectedHamiltonianCycle()
        {
            // On an empty graph the range is 0 to -1, so the loop body never runs and the modulo
            // by a zero count is never reached.
            var count = this.Vertices.Count;
            AddEdgesInOrderToFormDirectedHamiltonianCycle(0, (count - 1));
        }

        /// <summary>
        /// add directed edges in both directions between the matching vertices
        /// </summary>
        public void AddUndirectedEdgeByLabel(Func<IVertex<T>, bool> fromPredicate, Func<IVertex<T>, bool> toPredicate)
        {
            // Adds two directed edges, from->to and then to->from, and each call resolves both
            // predicates afresh.
            AddDirectedEdgeByValuePredicate(fromPredicate, toPredicate);
            AddDirectedEdgeByValuePredicate(toPredicate, fromPredicate);
        }

        public void AddVertex(IVertex<T> vertex)
        {
            // Throws when a vertex whose value has the same hash code is already stored, since the
            // collection adds to a dictionary keyed by that hash code.
            this.vertexCollection.Add(vertex);
        }

        public virtual void AddVertexIfNotFound(IVertex<T> vertex)
        {
            // Presence is tested by the value's hash code, so a different vertex object with an
            // equally hashed value counts as found and is not added.
            if (!this.ContainsVertex(vertex))
            {
                this.AddVertex(vertex);
            }
        }

        public void AddVertices(IEnumerable<IVertex<T>> vertices)
        {
            // Unlike AddVertexIfNotFound, no check is made, so a repeated hash code throws partway
            // through and leaves the earlier vertices added.
            foreach (var vertex in vertices)
            {
                this.vertexCollection.Add(vertex);
            }
        }

        public void AssertInboundOutboundCounts(int[] expectedInboundCounts, int[] expectedOutboundCounts)
        {
            // Both arrays must match the vertex count, and entry i is compared with the vertex at
            // index i in the collection's enumeration order.
            AssertUtilities.AreEqual(expectedInboundCounts.Length, expectedOutboundCounts.Length);

            var expectedCount = expectedInboundCounts.Length;
            var actualCount = this.Vertices.Count;
            AssertUtilities.AreEqual(expectedCount, actualCount);

            for (int i = 0; i < this.Vertices.Count; i++)
            {
                var vertex = this.Vertices[i];

                AssertUtilities.AreEqual(expectedInboundCounts[i], vertex.Indegree, "invalid inbound count:  index = " + i);
                AssertUtilities.AreEqual(expectedOutboundCounts[i], vertex.Outdegree, "invalid outbound count:  index = " + i);
            }
        }

        public virtual bool ContainsValue(T value)
        {
            bool result = this.vertexCollection.ContainsValue(value);
            return result;
        }

        public bool ContainsValue(Func<IVertex<T>, bool> predicate)
        {
            var result = this.Find(predicate);
            return (result != null);
        }

        public bool ContainsVertex(IVertex<T> vertex)
        {
            // Matches by value, not by vertex identity.
            var result = ContainsValue(vertex.Value);
            return result;
        }

        public IEnumerable<IVertex<T>> DepthFirstTraversal(T startValue)
        {
            // The assert runs here at call time, while the traversal it returns is lazy and only
            // starts when enumerated.
            var start = this.Vertices.Find(startValue);
            AssertUtilities.IsNotNull(start);
            var result = Graph<T>.DepthFirstTraversal(start);
            return result;
        }

        public IEnumerable<IVertex<T>> DepthFirstTraversal(Func<IVertex<T>, bool> startPredicate)
        {
            var start = this.Find(startPredicate);
            AssertUtilities.IsNotNull(start);
            var result = Graph<T>.DepthFirstTraversal(start);
            return result;
        }

        public IVertex<T> Find(T value)
        {
            var result = this.Vertices.Find(value);
            return result;
        }

        public IVertex<T> Find(Func<IVertex<T>, bool> predicate)
        {
            var result = this.Vertices.Find(predicate);
            return result;
        }

        public void ForEachDfs(IVertex<T> start, Action<IVertex<T>> action)
        {
            var vertices = Graph<T>.DepthFirstTraversal(start);

            // The traversal is lazy; ToArray runs the sequence that DoForEach returns to its end.
            var changedVariables = CollectionUtilities.DoForEach(vertices, action).ToArray();
        }

        public bool HaveEdge(Func<IVertex<T>, bool> fromPredicate, Func<IVertex<T>, bool> toPredicate)
        {
            // Missing vertices are not asserted here; a null end makes the static HaveEdge return
            // false.
            var fromVertex = this.Find(fromPredicate);
            var toVertex = this.Find(toPredicate);

            var result = Graph<T>.HaveEdge(fromVertex, toVertex);
            return result;
        }

        public bool HaveEdge(T fromVariable, T toVariable)
        {
            var fromVertex = this.Find(fromVariable);
            var toVertex = this.Find(toVariable);

            var result = Graph<T>.HaveEdge(fromVertex, toVertex);
            return result;
        }

        public void LogInboundOutboundCounts()
        {
            // Writes a tab-separated header, then one line per vertex in index order with its in
            // and out degree.
            LogUtilities.WriteLine("vertex\tinbound\toutbound");

            for (int i = 0; i < this.Vertices.Count; i++)
            {
                var vertex = this.Vertices[i];

                LogUtilities.WriteLine(vertex.ToStringSimple() + ":\t" + vertex.Indegree + "\t" + vertex.Outdegree);
            }
        }

        public void RemoveDirectedEdge(IVertex<T> fromVector, IVertex<T> toVector)
        {
            AssertUtilities.IsNotNull(fromVector);
            AssertUtilities.IsNotNull(toVector);

            // Both sides are updated so the in and out lists stay mirror images of each other.
            fromVector.OutAdjacencyList.Remove(toVector);
            toVector.InAdjacencyList.Remove(fromVector);
        }

        public virtual void RemoveDirectedEdgeByValue(T valueA, T valueB)
        {
            // Null values or values with no vertex make this a no-op rather than an assert.
            if ((valueA != null) && (valueB != null))
            {
                var vertexA = this.Find(valueA);
                var vertexB = this.Find(valueB);

                if ((vertexA != null) && (vertexB != null))
                {
                    RemoveDirectedEdge(vertexA, vertexB);
                }
            }
        }

        public void RemoveDirectedEdgeByValuePredicate(Func<IVertex<T>, bool> fromPredicate, Func<IVertex<T>, bool> toPredicate)
        {
            var fromVertex = this.Find(fromPredicate);
            AssertUtilities.IsNotNull(fromVertex, "fromPredicate = " + fromPredicate);

            var toVertex = this.Find(toPredicate);
            AssertUtilities.IsNotNull(toVertex, "toPredicate = " + toPredicate);

            RemoveDirectedEdge(fromVertex, toVertex);
        }

        public virtual void RemoveVertexByValue(T value)
        {
            var vertex = this.Find(value);
            if (vertex != null)
            {
                RemoveVertex(vertex);
            }
        }

        /// <summary>
        /// remove a specific vertex from the variable model
        /// </summary>
        public virtual void RemoveVertexWithoutRemovingEdges(T value)
        {
            // Only the collection entry goes; neighbours keep this vertex in their adjacency
            // lists, and it keeps its own lists.
            var vertex = this.Find(value);
            if (vertex != null)
            {
                this.vertexCollection.Remove(vertex);
            }
        }

        public void RemoveVertex(IVertex<T> vertex)
        {
            // ToList takes a copy first because each RemoveDirectedEdge call removes from the very
            // list being walked; in edges are removed from their sources first, then out edges
            // from their targets.
            CollectionUtilities.DoForEach(vertex.InAdjacencyList.ToList(), vertexA => RemoveDirectedEdge(vertexA, vertex)).ToArray();
            CollectionUtilities.DoForEach(vertex.OutAdjacencyList.ToList(), vertexC => RemoveDirectedEdge(vertex, vertexC)).ToArray();

            // Asserts the vertex was stored, matched by its value's hash code.
            AssertUtilities.IsTrue(this.vertexCollection.Remove(vertex));
        }

        public void RemoveVertexByValue(Func<IVertex<T>, bool> predicate)
        {
            var vertex = Find(predicate);
            // Unlike RemoveVertexByValue(T), a missing vertex is asserted rather than ignored.
            AssertUtilities.IsNotNull(vertex);

            RemoveVertex(vertex);
        }

        public virtual void SetValuePropagate(IVertex<T> start, T value)
        {
            Action<IVertex<T>> action = (vertex) =>
            {
                // Replaces Value on each vertex reachable from start along out edges, start
                // included.
                vertex.Value = value;
            };

            this.ForEachDfs(start, action);
        }

        public string ToDotDigraph(string graphName)
        {
            // http://www.webgraphviz.com/

            var builder = PooledStringBuilder.GetInstance();
            var sb = builder.Builder;

            // Graph and node names pass through QuoteDot, so names with spaces or quotes stay
            // valid DOT.
            sb.AppendLine("digraph " + QuoteDot(graphName) + " {");

            foreach (var vertex in this.vertexCollection)
            {
                var adjacencyVertices = vertex.OutAdjacencyList;
                // A vertex with no out edges is written as a lone node line, so isolated vertices
                // show up, and so does a vertex that only receives edges. Example: a single edge
                // a->b gives one edge line from a to b and one lone line for b.
                if (adjacencyVertices.Count == 0)
                {
                    // Quotes in a vertex's text are escaped.
                    sb.AppendLine(QuoteDot(vertex.ToStringSimple()) + ";");
                }
                else
                {
                    foreach (var adjacencyVertex in adjacencyVertices)
                    {
                        sb.AppendLine(QuoteDot(vertex.ToStringSimple()) + " -> " + QuoteDot(adjacencyVertex.ToStringSimple()) + ";");
                    }
                }
            }

            sb.AppendLine("}");

            var result = builder.ToStringAndFree();
            return result;
        }

        public virtual string ToStringWithAdjacencyLists()
        {
            // Each line is the vertex text, a colon and two spaces, then its out neighbours'
            // values joined by commas.
            var result = this.StringWithAdjacencyLists((v) => v.ToStringWithAdjacencyList());
            return result;
        }

        protected string StringWithAdjacencyLists(Func<IVertex<T>, string> selector)
        {
            // One string per vertex in enumeration order, joined by newlines with no trailing
            // newline.
            var strings = this.Vertices.Select(selector).ToArray();
            var result = string.Join(Environment.NewLine, strings);
            return result;
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// add directed edge from vertexA to vertexB
        /// </summary>
        private static void AddDirectedEdge(IVertex<T> from, IVertex<T> to)
        {
            AssertUtilities.IsNotNull(from);
            AssertUtilities.IsNotNull(to);

            // Both lists are changed so the edge is visible from either end; Indegree and
            // Outdegree are the counts of these lists.
            from.OutAdjacencyList.Add(to);
            to.InAdjacencyList.Add(from);
        }

        private static string QuoteDot(string text)
        {
            // A null text becomes empty, and each double quote gets a backslash. Example: the text
            // a"b comes out as "a\"b", outer quotes included.
            return "\"" + (text ?? string.Empty).Replace("\"", "\\\"") + "\"";
        }

        private static bool HaveEdge(IVertex<T> fromVertex, IVertex<T> toVertex)
        {
            // A vertex that was not found gives false, not an assert.
            if ((fromVertex == null) || (toVertex == null))
            {
                return false;
            }

            // Only the out list of fromVertex is checked, so direction matters.
            var result = fromVertex.OutAdjacencyList.Contains(toVertex);
            return result;
        }

        /// <summary>
        /// depth first traversal... linear time, lazily evaluated
        ///
        /// GetDepthFirstTraversal visits all vertices in a G that are in connected component that contains start.
        ///
        /// (marks the vertices)
        ///     pushes start(s) onto a stack
        ///     pop vertex from stack
        ///     visit (mark) it and
        ///     push all unmarked vertices connected to it onto stack
        /// </summary>
        private static IEnumerable<IVertex<T>> DepthFirstTraversal(IVertex<T> start)
        {
            // http://en.wikipedia.org/wiki/Depth-first_search
            AssertUtilities.IsNotNull(start);

            // A vertex reachable along two paths can be pushed twice before it is visited; the
            // second pop is skipped, so it is yielded once.
            var visited = new HashSet<IVertex<T>>();
            // Because this is an iterator, the null assert above runs only when enumeration
            // starts, not when the method is called.
            var stack = new Stack<IVertex<T>>();
            stack.Push(start);
            while (stack.Count != 0)
            {
                var current = stack.Pop();

                if (!visited.Add(current))
                {
                    continue;
                }
                yield return current; // returns the current node

                var unvisited = current.OutAdjacencyList.Where(n => !visited.Contains(n));
                // Neighbours are pushed in reverse so the first one in the out list is popped
                // first. Example: a with out list b, c pushes c and then b, so the order is a, b
                // and b's unvisited descendants, then c if not yet visited.
                var unvisitedReversed = unvisited.Reverse().ToArray();
                foreach (var node in unvisitedReversed)
                {
                    stack.Push(node);
                }
            }
        }

        /// <summary>
        /// depth first traversal that GetConnectedVerticesTraversable.
        /// </summary>
        /// <param name="startValue"></param>
        /// <returns></returns>
        public IEnumerable<IVertex<T>> GetConnectedVerticesTraversable(T startValue)
        {
            // This is an iterator body, so the lookup runs on first enumeration. A value with no
            // vertex yields a single null element instead of an empty sequence.
            var startVertex = default(IVertex<T>);

            startVertex = Find(startValue);
            if (startVertex == null)
            {
                yield return default(IVertex<T>);
                yield break;
            }

            // http://en.wikipedia.org/wiki/Depth-first_search
            var visited = new HashSet<IVertex<T>>();
            var stack = new Stack<IVertex<T>>();
            stack.Push(startVertex);
            while (stack.Count != 0)
            {
                var current = stack.Pop();

                if (!visited.Add(current))
                {
                    continue;
                }
                yield return current; // returns the current node

                // Both directions are followed, so the result is every vertex linked to the start
                // by edges in either direction.
                var unvisitedOutVertices = current.OutAdjacencyList.Where(n => !visited.Contains(n));
                var unvisitedityInVertices = current.InAdjacencyList.Where(n => !visited.Contains(n));
                // Union drops a neighbour that is both an in and an out neighbour. The list is
                // pushed in order, so its last entry is popped first. Example: out neighbour b and
                // in neighbour c push b and then c, so c is visited first.
                var unvisitedReversed = unvisitedOutVertices.Union(unvisitedityInVertices).ToArray();
                foreach (var node in unvisitedReversed)
                {
                    stack.Push(node);
                }
            }
        }

        #endregion private methods
    }
}
