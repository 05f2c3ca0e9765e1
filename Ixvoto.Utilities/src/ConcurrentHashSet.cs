/*
 * Wraps a HashSet so each member locks it before reading or changing it, which lets threads share
 * one set; Dispose only empties it.
 */
using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// A hash set that many threads may use at once (each call takes a lock).
    /// </summary>
    public class ConcurrentHashSet<T> : IDisposable
    {
        private readonly HashSet<T> items = new HashSet<T>();

        public int Count
        {
            get
            {
                lock (this.items)
                {
                    return this.items.Count;
                }
            }
        }

        public bool Add(T item)
        {
            lock (this.items)
            {
                return this.items.Add(item);
            }
        }

        public bool Remove(T item)
        {
            lock (this.items)
            {
                return this.items.Remove(item);
            }
        }

        /// <summary>
        /// The match predicate runs inside the lock, so a slow predicate holds up every other
        /// caller until it returns.
        /// </summary>
        public int RemoveWhere(Predicate<T> match)
        {
            lock (this.items)
            {
                return this.items.RemoveWhere(match);
            }
        }
    
        /// <summary>
        /// Nothing marks the set as disposed, so later calls still work on the emptied set.
        /// </summary>
        public void Dispose()
        {
            lock (this.items)
            {
                this.items.Clear();
            }
        }
    }
}
