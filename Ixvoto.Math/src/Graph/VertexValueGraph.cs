/*
 * Specialises the generic graph to string data tagged with a unique id, so callers name vertices
 * by id strings. Most methods build a predicate on UniqueId or Data and hand it to the base
 * predicate methods, which scan every vertex and take the first match. The base collection keys on
 * the VertexValue hash code, which comes from the id alone, so ids must be unique while data may
 * repeat. A lookup by data therefore finds the first vertex holding that text in enumeration
 * order.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;

#endregion using

namespace Ixvoto.Math.Graph
{
    /// <summary>
    /// Dependency Graph that holds string values with unique identifiers, not necessarily unique string values.
    ///
    /// Value is now VertexValue
    /// </summary>
    public class VertexValueGraph : Graph<VertexValue<string>>
    {
        public VertexValueGraph()
            : base()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        public VertexValueGraph(IEnumerable<IVertex<VertexValue<string>>> vertices)
            : base(vertices)
        {
        }

        /// <summary>
        /// Matches on Data by string equality, and several vertices may match.
        /// </summary>
        public static Func<IVertex<VertexValue<string>>, bool> DataPredicate(string data)
        {
            Func<IVertex<VertexValue<string>>, bool> result = (vertex) => vertex.Value.Data == data;
            return result;
        }

        /// <summary>
        /// Lists neighbours by UniqueId, while the vertex itself prints as id:data. Example: vertex
        /// a:x with edges to b and c gives a:x:  b,c.
        /// </summary>
        public static string ToStringWithAdjacencyList<T>(IVertex<VertexValue<T>> vertex)
        {
            var adjaceny = vertex.OutAdjacencyList;
            var strings = adjaceny.Select(v => v.Value.UniqueId);
            var outAdjacencyListString = string.Join(",", strings);

            var result = vertex.ToStringSimple() + ":  " + outAdjacencyListString;
            return result;
        }

        /// <summary>
        /// Generic form for other data types; the string overload below builds the same test.
        /// </summary>
        public static Func<IVertex<VertexValue<TValue>>, bool> UniqueIdPredicate<TValue>(string id)
        {
            Func<IVertex<VertexValue<TValue>>, bool> result = (vertex) => vertex.Value.UniqueId == id;
            return result;
        }

        public static Func<IVertex<VertexValue<string>>, bool> UniqueIdPredicate(string id)
        {
            Func<IVertex<VertexValue<string>>, bool> result = (vertex) => vertex.Value.UniqueId == id;
            return result;
        }

        /// <summary>
        /// add directed edge from the specified lineLabels
        /// </summary>
        public void AddDirectedEdgeByUniqueId(string fromUniqueId, string toUniqueId)
        {
            var fromPredicate = UniqueIdPredicate(fromUniqueId);
            var toPredicate = UniqueIdPredicate(toUniqueId);

            AddDirectedEdgeByValuePredicate(fromPredicate, toPredicate);
        }

        /// <summary>
        /// add in order lines to form a directed path (directed graph)
        /// </summary>
        /// <param name="lineLabels"></param>
        public void AddEdgesDirectedPath(params string[] lineLabels)
        {
            // Example: ids a, b and c add edges a->b and b->c; each id must exist or the base
            // assert fires.
            var predicates = lineLabels.Select(label => UniqueIdPredicate(label)).ToArray();

            base.AddEdgesDirectedPath(predicates);
        }

        /// <summary>
        /// add directed edges in both directions between the vertices with the specified labels
        /// </summary>
        public void AddUndirectedEdgeByLabel(string fromLabel, string toLabel)
        {
            var fromPredicate = UniqueIdPredicate(fromLabel);
            var toPredicate = UniqueIdPredicate(toLabel);

            // Adds one edge in each direction.
            AddUndirectedEdgeByLabel(fromPredicate, toPredicate);
        }

        public void AddVertex(string label, string value)
        {
            // A label already present throws from the collection, since the hash code comes from
            // the label alone.
            var vertex = new Vertex<VertexValue<string>>(new VertexValue<string>(label, value));
            AddVertex(vertex);
        }

        public void AddVertexIfNotFound(string label, string value)
        {
            var vertex = new Vertex<VertexValue<string>>(new VertexValue<string>(label, value));
            // Skips the vertex when the label exists, even if the existing vertex holds different
            // data.
            base.AddVertexIfNotFound(vertex);
        }

        public bool ContainsUniqueId(string uniqueId)
        {
            // Scans by id rather than hashing, unlike the base ContainsValue(T).
            var predicate = UniqueIdPredicate<string>(uniqueId);
            var result = this.ContainsValue(predicate);
            return result;
        }

        public bool ContainsValue(string value)
        {
            // Tests Data, not the id: true if any vertex holds this text.
            var predicate = DataPredicate(value);
            var result = this.ContainsValue(predicate);
            return result;
        }

        public IEnumerable<IVertex<VertexValue<string>>> DepthFirstTraversal(string startUniqueId)
        {
            var predicate = UniqueIdPredicate(startUniqueId);
            // Resolves the id through the base predicate overload, which asserts that the start
            // exists before returning the lazy traversal.
            var result = this.DepthFirstTraversal(predicate);
            return result;
        }

        /// <summary>
        /// find the vertex with the specified unique id
        /// </summary>
        public IVertex<VertexValue<string>> FindByUniqueId(string label)
        {
            var predicate = UniqueIdPredicate(label);
            var result = this.Find(predicate);
            return result;
        }

        public IVertex<VertexValue<string>> FindByValue(string value)
        {
            // When data repeats, the first match in enumeration order wins.
            var predicate = DataPredicate(value);
            var result = this.Find(predicate);
            return result;
        }

        public IEnumerable<IVertex<VertexValue<string>>> GetInboundNeighborsByUniqueId(string label)
        {
            var predicate = UniqueIdPredicate(label);
            // An unknown id gives null here, and the next line then throws NullReferenceException.
            var vertex = this.Find(predicate);
            // Returns the vertex's own collection, not a copy, so later edge changes show through
            // it.
            var result = vertex.InAdjacencyList;
            return result;
        }

        public IEnumerable<IVertex<VertexValue<string>>> GetOutboundNeighborsByUniqueId(string label)
        {
            var predicate = UniqueIdPredicate(label);
            var vertex = this.Find(predicate);
            var result = vertex.OutAdjacencyList;
            return result;
        }

        public bool HaveEdge(string fromUniqueId, string toUniqueId)
        {
            var fromPredicate = UniqueIdPredicate(fromUniqueId);
            var toPredicate = UniqueIdPredicate(toUniqueId);
            // Unknown ids give false.
            var result = this.HaveEdge(fromPredicate, toPredicate);
            return result;
        }

        public void RemoveDirectedEdgeByUniqueId(string fromUniqueId, string toUniqueId)
        {
            var fromPredicate = UniqueIdPredicate(fromUniqueId);
            var toPredicate = UniqueIdPredicate(toUniqueId);
            // Unknown ids trip the base asserts.
            this.RemoveDirectedEdgeByValuePredicate(fromPredicate, toPredicate);
        }

        public void RemoveVertexByLabel(string label)
        {
            // Asserts that the id exists, then removes its edges from both sides before dropping
            // the vertex.
            this.RemoveVertexByValue(UniqueIdPredicate(label));
        }

        public void SetValuePropagate(string startLabel, string value)
        {
            // An unknown id leaves start null, and the traversal's assert fires only when
            // ForEachDfs enumerates it.
            var start = this.FindByUniqueId(startLabel);

            Action<IVertex<VertexValue<string>>> action = (vertex) =>
            {
                // Changes only Data inside the existing VertexValue, so the id, and with it the
                // vertex's key in the collection, stays the same.
                vertex.Value.Data = value;
            };

            this.ForEachDfs(start, action);
        }

        public override string ToStringWithAdjacencyLists()
        {
            // Uses the static id-listing form above for each vertex.
            var result = this.StringWithAdjacencyLists(ToStringWithAdjacencyList);
            return result;
        }
    }
}
