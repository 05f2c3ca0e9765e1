/*
 * Holds graph vertices in a list-backed collection that ignores repeat additions and finds a
 * vertex by value or by predicate. A factory builds an int collection from raw values through
 * VertexFactory. A lookup returns null when nothing matches and the vertex when exactly one
 * matches. It throws DoesNotExecuteException when several vertices match.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixvoto.Utilities;

namespace Ixvoto.Math.Graph
{
    public class AdjacencyCollection<T> : Collection<IVertex<T>>
    {
        public AdjacencyCollection()
        {
        }

        /// <summary>
        /// Collection&lt;T&gt; wraps the given list rather than copying it, so later changes
        /// through either reference are seen by both, and items already in the list are not checked
        /// for duplicates.
        /// </summary>
        public AdjacencyCollection(IList<IVertex<T>> list) : base(list)
        {
        }

        /// <summary>
        /// Finds the vertex whose value equals <paramref name="value"/>; throws when more than one vertex matches.
        /// </summary>
        public IVertex<T> Find(T value)
        {
            Func<IVertex<T>, bool> predicate = vertex => vertex.Value.Equals(value);
            return Find(predicate);
        }

        public IVertex<T> Find(Func<IVertex<T>, bool> predicate)
        {
            // Materialising all matches lets the switch tell zero, one and many apart; the whole
            // collection is scanned even after a first hit.
            var foundVertices = this.Where(predicate).ToList();
            var count = foundVertices.Count;
            switch (count)
            {
                case 0:
                    return null;
                case 1:
                    return foundVertices[0];
                default:
                    throw new Utilities.DoesNotExecuteException($"count = {foundVertices.Count}");
            }
        }

        /// <summary>
        /// Declared with new rather than override, so the duplicate check runs only when Add is
        /// called through an AdjacencyCollection reference; an item already contained makes the
        /// call a silent no-op.
        /// </summary>
        public new void Add(IVertex<T> value)
        {
            if (Contains(value))
            {
                return;
            }

            base.Add(value);
        }
    }

    public static class AdjacencyCollectionFactory
    {
        public static AdjacencyCollection<int> CreateAdjacencyCollection(IEnumerable<int> values)
        {
            var collection = VertexFactory.CreateVertices(values);
            var adjacencyCollection = new AdjacencyCollection<int>(collection);
            return adjacencyCollection;
        }
    }
}
