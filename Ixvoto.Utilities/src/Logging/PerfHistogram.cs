/*
 * Counts how often each state was seen for each block size, and keeps the last parent and block
 * ids set for each size, all under one lock. Increment and SetBlockId fill two separate maps,
 * Report joins them by size into text, and Clear empties both together. The counts map is sorted,
 * so the report lists sizes and then states in ascending order.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Ixvoto.Utilities.Logging
{
    public static class PerfHistograms
    {
        public enum True_False
        {
            False = 0,
            True = 1
        }
    }

    /// <summary>
    /// Counts solver events by block size and state, with the last block seen for each size, for a
    /// report after a run.
    /// </summary>
    public static class PerfHistogram
    {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Maps size to (state to count), with both levels sorted by key.
        /// </summary>
        private static readonly SortedDictionary<int, SortedDictionary<int, long>> Counts = new SortedDictionary<int, SortedDictionary<int, long>>();
        /// <summary>
        /// Keeps only the latest SetBlockId call for each size, because a later call overwrites it.
        /// </summary>
        private static readonly Dictionary<int, (int ParentId, int Id)> Blocks = new Dictionary<int, (int ParentId, int Id)>();

        public static void Increment(int size, int state)
        {
            lock (SyncRoot)
            {
                if (!Counts.TryGetValue(size, out var states))
                {
                    Counts[size] = states = new SortedDictionary<int, long>();
                }

                states.TryGetValue(state, out long count);
                states[state] = count + 1;
            }
        }

        public static void SetBlockId(int size, int parentId, int id)
        {
            lock (SyncRoot)
            {
                Blocks[size] = (parentId, id);
            }
        }

        public static string Report()
        {
            lock (SyncRoot)
            {
                var sb = new StringBuilder("PerfHistogram (size: state=count ... [last block])");
                // Only sizes that have counts get a line, so a block id set for a size that was
                // never incremented is not shown. With no counts, the report is only its header.
                foreach (var size in Counts)
                {
                    sb.AppendLine();
                    sb.Append(size.Key.ToString(CultureInfo.InvariantCulture)).Append(':');
                    sb.Append(string.Concat(size.Value.Select(s => string.Format(CultureInfo.InvariantCulture, " {0}={1}", s.Key, s.Value))));
                    if (Blocks.TryGetValue(size.Key, out var block))
                    {
                        sb.AppendFormat(CultureInfo.InvariantCulture, " [{0}/{1}]", block.ParentId, block.Id);
                    }
                }

                return sb.ToString();
            }
        }

        public static void Clear()
        {
            lock (SyncRoot)
            {
                Counts.Clear();
                Blocks.Clear();
            }
        }
    }
}
