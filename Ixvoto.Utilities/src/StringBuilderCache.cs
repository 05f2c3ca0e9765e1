/*
 * Keeps at most one StringBuilder per thread for reuse. Acquire hands out the cached builder when
 * its capacity suffices, clearing it and emptying the slot so it is never given out twice; Release
 * stores a builder only if its capacity is at most 360.
 */
using System;
using System.Text;

namespace Ixvoto.Utilities
{
    internal static class StringBuilderCache
    {
        private const int MaxBuilderSize = 360;

        /// <summary>
        /// ThreadStatic gives each thread its own slot, so no locking is needed.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder cachedInstance;

        public static StringBuilder Acquire(int capacity = 16)
        {
            if (capacity <= MaxBuilderSize)
            {
                var sb = cachedInstance;
                if (sb != null)
                {
                    // Get the StringBuilder out of the cache
                    if (capacity <= sb.Capacity)
                    {
                        cachedInstance = null;
                        sb.Clear();
                        return sb;
                    }
                }
            }
            return new StringBuilder(capacity);
        }

        public static void Release(StringBuilder sb)
        {
            // Larger builders are dropped; releasing replaces any builder already cached.
            if (sb.Capacity <= MaxBuilderSize)
            {
                cachedInstance = sb;
            }
        }

        public static string GetStringAndRelease(StringBuilder sb)
        {
            var result = sb.ToString();
            Release(sb);
            return result;
        }
    }
}
