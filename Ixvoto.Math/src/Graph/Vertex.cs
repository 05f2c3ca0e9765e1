/*
 * Stores one value with two adjacency collections: in for the vertices with edges into it, and out
 * for the vertices it points to. Graph keeps both sides in step when edges change. Degrees are the
 * counts of those collections, and the source, sink and leaf flags plus the text forms are
 * delegated to VertexHelpers so that other vertex types can share them.
 */
#region using

using System.Linq;

#endregion using

namespace Ixvoto.Math.Graph
{
    /// <summary>
    /// vertex, item of a tree
    /// </summary>
    public class Vertex<T> : IVertex<T>
    {
        public Vertex()
        {
            // Each vertex owns its lists from the start, so Indegree and Outdegree are 0 on a new
            // vertex rather than failing.
            this.InAdjacencyList = new AdjacencyCollection<T>();
            this.OutAdjacencyList = new AdjacencyCollection<T>();
        }

        public Vertex(T data)
            : this(data, new AdjacencyCollection<T>(), new AdjacencyCollection<T>())
        {
        }

        /// <summary>
        /// Calls this() first, which makes one pair of lists, and then replaces them with the ones
        /// passed in.
        /// </summary>
        private Vertex(T data, AdjacencyCollection<T> inAdjacencyVertices, AdjacencyCollection<T> outAdjacencyVertices)
            : this()
        {
            this.Value = data;

            this.InAdjacencyList = inAdjacencyVertices;
            this.OutAdjacencyList = outAdjacencyVertices;
        }

        /// <summary>
        /// Setters are private, so the list objects never change after construction; only their
        /// contents do.
        /// </summary>
        public AdjacencyCollection<T> InAdjacencyList { get; private set; }

        public AdjacencyCollection<T> OutAdjacencyList { get; private set; }

        public int Indegree
        {
            get
            {
                return this.InAdjacencyList.Count;
            }
        }

        public bool IsLeaf
        {
            get
            {
                return VertexHelpers.GetIsLeaf(this);
            }
        }

        public bool IsSink
        {
            get
            {
                return VertexHelpers.GetIsSink(this);
            }
        }

        public bool IsSource
        {
            get
            {
                // True when no edge enters the vertex, whatever its out edges.
                return VertexHelpers.GetIsSource(this);
            }
        }

        /// <summary>
        /// get number of children (out vertices)
        /// </summary>
        public int Outdegree
        {
            get
            {
                return this.OutAdjacencyList.Count;
            }
        }

        /// <summary>
        /// value held by the vertex
        /// </summary>
        public T Value { get; set; }

        public string ToStringSimple()
        {
            return VertexHelpers.ToStringSimple(this);
        }

        public string ToStringWithAdjacencyList()
        {
            return VertexHelpers.ToStringWithAdjacencyList(this);
        }
    }

    /// <summary>
    /// static helpers shared by vertex implementations
    /// </summary>
    public static class VertexHelpers
    {
        public static bool GetIsLeaf<T>(IVertex<T> vertex)
        {
            // True when the vertex has no outgoing edges, so an isolated
            // vertex counts as a leaf.
            return vertex.IsSink;
        }

        public static bool GetIsSink<T>(IVertex<T> vertex)
        {
            return vertex.Outdegree == 0;
        }

        public static bool GetIsSource<T>(IVertex<T> vertex)
        {
            return vertex.Indegree == 0;
        }

        /// <summary>
        /// listing
        /// </summary>
        public static string ToStringSimple<T>(IVertex<T> vertex)
        {
            // Throws NullReferenceException when Value is a null reference.
            return vertex.Value.ToString();
        }

        public static string ToStringWithAdjacencyList<T>(IVertex<T> vertex)
        {
            // Example: a vertex valued 1 with out neighbours 2 and 3 gives 1:  2,3.
            var strings = vertex.OutAdjacencyList.Select(v => v.Value);
            var outAdjacencyListString = string.Join(",", strings);

            var result = vertex.ToStringSimple() + ":  " + outAdjacencyListString;
            return result;
        }

        /// <summary>
        /// Extension method that writes the out values and then the in values, one per line, each
        /// block after its heading, ending with a blank line.
        /// </summary>
        public static string ToStringWithBothAdjacencyList<T>(this IVertex<T> vertex)
        {
            var outStrings = vertex.OutAdjacencyList.Select(v => v.Value);
            var outAdjacencyListString = string.Join(System.Environment.NewLine, outStrings);

            var inStrings = vertex.InAdjacencyList.Select(v => v.Value);
            var inAdjacencyListString = string.Join(System.Environment.NewLine, inStrings);

            var result =
               vertex.ToStringSimple() + System.Environment.NewLine +
               "Out Adjacency values : " + System.Environment.NewLine +
               outAdjacencyListString + System.Environment.NewLine +
               "In Adjacency values : " + System.Environment.NewLine +
               inAdjacencyListString + System.Environment.NewLine +
               System.Environment.NewLine;

            return result;
        }
    }
}
