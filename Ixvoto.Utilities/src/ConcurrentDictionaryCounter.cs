/*
 * Keeps a per-key integer count in a Dictionary guarded by a single lock, so increments,
 * decrements, reads and logging from several threads do not interleave. Entries are created at
 * zero on first use and are never removed, so a key whose count returns to zero still appears in
 * LogCounts.
 */
using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    using Ixvoto.Utilities.Logging;

    public class ConcurrentDictionaryCounter<T> : IDictionaryCounter<T>
    {
        private readonly Dictionary<T, int> viewModelCounts = new Dictionary<T, int>();
        private readonly object thisLock = new object();

        /// <summary>
        /// Runs under the lock and returns the updated count. A key that has not been seen starts
        /// at 0. The operation is applied to the stored value, and the result replaces that value.
        /// </summary>
        private int IncrementDecrementHelper(T item, System.Func<int, int> operation)
        {
            lock (this.thisLock)
            {
                if (!this.viewModelCounts.TryGetValue(item, out int instanceCount))
                {
                    instanceCount = 0;
                    this.viewModelCounts.Add(item, instanceCount);
                }

                this.viewModelCounts.Remove(item);
                int newInstanceCount = operation(instanceCount);
                this.viewModelCounts.Add(item, newInstanceCount);
                return newInstanceCount;
            }
        }

        public int Increment(T item)
        {
            return IncrementDecrementHelper(item, (i) => i+1);
        }

		public int Decrement(T item)
		{
			// Nothing stops the count at zero, so decrementing a new key stores -1.
			return IncrementDecrementHelper(item, (i) => i-1);
		}

        public int GetCount(T value)
        {
            lock (this.thisLock)
            {
                // Keys that have never been counted report 0 without being added.
                return !this.viewModelCounts.TryGetValue(value, out int instanceCount) ? 0 : instanceCount;
            }
        }

        public void LogCounts()
        {
            lock (this.thisLock)
            {
                foreach (var item in this.viewModelCounts)
                {
                    // Logging happens while the lock is held, so other counter calls wait until
                    // all lines are written.
                    LogUtilities.LogDebug(item.Key + " instance count = " + item.Value);
                }
            }
        }
    }
}
