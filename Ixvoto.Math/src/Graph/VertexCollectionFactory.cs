/*
 * Turns a sequence of values into a VertexCollection of new vertices without edges; a repeated
 * value hash code throws while the collection is being filled.
 */
#region using

using System.Collections.Generic;

#endregion using

namespace Ixvoto.Math.Graph
{
    public static class VertexCollectionFactory
    {
        public static VertexCollection<T> CreateVertexCollection<T>(IEnumerable<T> values)
        {
            var vertex = VertexFactory.CreateVertices(values);
            var result = new VertexCollection<T>(vertex);
            return result;
        }
    }
}
