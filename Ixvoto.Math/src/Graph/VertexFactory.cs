/*
 * Wraps each value in its own new Vertex with empty adjacency lists, eagerly and in input order.
 */
#region using

using System.Collections.Generic;
using System.Linq;

#endregion using

namespace Ixvoto.Math.Graph
{
    public static class VertexFactory
    {
        public static List<IVertex<T>> CreateVertices<T>(IEnumerable<T> values)
        {
            var result = values.Select<T, IVertex<T>>(v => new Vertex<T>(v)).ToList();
            return result;
        }
    }
}
