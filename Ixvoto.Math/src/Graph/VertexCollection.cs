/*
 * Holds the vertex set in a dictionary keyed by the hash code of each vertex's value, so lookup,
 * membership and removal by value are hash lookups that never call Equals. Two values with the
 * same hash code count as one vertex: Add throws on the second one, and Find or ContainsValue
 * returns the stored one. Predicate search and positional access walk the dictionary instead, in
 * its enumeration order.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#endregion using

namespace Ixvoto.Math.Graph
{
    /// <summary>
    /// set of Dependency Vertices
    /// </summary>
    public class VertexCollection<T> : IEnumerable<IVertex<T>>, IEnumerable
    {
        /// <summary>
        /// The key is Value.GetHashCode() of the vertex stored under it.
        /// </summary>
        private readonly Dictionary<int, IVertex<T>> vertices;

        #region constructors

        public VertexCollection()
        {
            this.vertices = new Dictionary<int, IVertex<T>>();
        }

        public VertexCollection(IEnumerable<IVertex<T>> list)
            : this()
        {
            foreach (var item in list)
            {
                // Same rule as Add, so a repeated hash code throws ArgumentException from the
                // dictionary.
                this.vertices.Add(item.Value.GetHashCode(), item);
            }
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// number of vertices in the collection
        /// </summary>
        public int Count
        {
            get
            {
                return this.vertices.Count;
            }
        }

        /// <summary>
        /// get vertex with the specified key
        /// </summary>
        public IVertex<T> this[T key]
        {
            get
            {
                // Throws KeyNotFoundException when no vertex has this key's hash code, whereas
                // Find returns null instead.
                var result = this.vertices[key.GetHashCode()];
                return result;
            }

            set
            {
                // Stores under the key's hash code whether or not value.Value hashes the same, and
                // replaces any vertex already there.
                this.vertices[key.GetHashCode()] = value;
            }
        }

        /// <summary>
        /// gets the vertex at the specified iteration index
        /// </summary>
        public IVertex<T> this[int index]
        {
            get
            {
                // Copies all keys on each call, so a loop over indexes costs time quadratic in the
                // count. Index order is the dictionary's key order, which is the order enumeration
                // yields the values.
                var keys = this.vertices.Keys.ToArray();
                var key = keys[index];
                var result = vertices[key];
                return result;
            }
        }

        #endregion properties

        #region public methods

        public void Add(IVertex<T> vertex)
        {
            // Dictionary.Add throws ArgumentException when the hash code is already a key, and a
            // null Value throws before that.
            this.vertices.Add(vertex.Value.GetHashCode(), vertex);
        }

        public bool ContainsValue(T value)
        {
            var result = this.vertices.ContainsKey(value.GetHashCode());
            return result;
        }

        public IVertex<T> Find(T value)
        {
            IVertex<T> result;
            var found = this.vertices.TryGetValue(value.GetHashCode(), out result);
            return found ? result : null;
        }

        public IVertex<T> Find(Func<IVertex<T>, bool> predicate)
        {
            // Scans every vertex; when several match, the first in enumeration order is returned,
            // just as with exactly one match.
            var result = this.vertices.Values.Where(predicate).ToList();

            switch (result.Count)
            {
                case 0:
                    return null;

                case 1:
                    return result[0];

                default:
                    return result[0];
            }
        }

        public IEnumerator<IVertex<T>> GetEnumerator()
        {
            // The dictionary's value enumerator is a struct, and the cast boxes it through its
            // IEnumerator interface.
            return (IEnumerator<IVertex<T>>)this.vertices.Values.GetEnumerator();
        }

        public bool Remove(T key)
        {
            var result = this.vertices.Remove(key.GetHashCode());
            return result;
        }

        public bool Remove(IVertex<T> value)
        {
            // Removes whatever vertex is stored under this value's hash code, which need not be
            // this object.
            var result = this.vertices.Remove(value.Value.GetHashCode());
            return result;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion public methods
    }
}
