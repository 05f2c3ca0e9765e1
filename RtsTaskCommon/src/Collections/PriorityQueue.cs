/*
 * Keeps the pairs in a List laid out as an array-backed binary tree: node i has children 2i+1 and
 * 2i+2, and its parent is (i-1)/2. Enqueue appends and sifts the new pair up. TryDequeue moves the
 * last pair to the root and sifts it down. Priorities are compared with
 * Comparer<TPriority>.Default. UnorderedItems enumerates the list itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace RtsTaskCommon.Collections
{
    /// <summary>
    /// Elements with priorities, taken out lowest priority first (a binary min-heap). Not thread
    /// safe. Elements of equal priority come out in no set order.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    [DebuggerTypeProxy(typeof(PriorityQueueDebugView<,>))]
    public class PriorityQueue<TElement, TPriority>
    {
        /// <summary>
        /// Invariant: no child's priority is lower than its parent's, so heap[0] holds the lowest
        /// priority.
        /// </summary>
        private readonly List<(TElement Element, TPriority Priority)> heap = new List<(TElement Element, TPriority Priority)>();

        public PriorityQueue()
        {
            Comparer = Comparer<TPriority>.Default;
            UnorderedItems = new UnorderedItemsCollection(this);
        }

        public int Count => heap.Count;

        public IComparer<TPriority> Comparer { get; }

        /// <summary>
        /// The elements in storage order, not priority order.
        /// </summary>
        public UnorderedItemsCollection UnorderedItems { get; }

        /// <summary>
        /// Example: with heap priorities [1,5,3], enqueuing 2 puts it at index 3. Its parent is
        /// index 1 (5), so they swap; the next parent is index 0 (1), so the loop stops, giving
        /// [1,2,3,5].
        /// </summary>
        public void Enqueue(TElement element, TPriority priority)
        {
            heap.Add((element, priority));
            int index = heap.Count - 1;
            while (index > 0)
            {
                int parent = (index - 1) / 2;
                // Stopping on equal priorities means a new element never climbs past one of the
                // same priority.
                if (Comparer.Compare(heap[index].Priority, heap[parent].Priority) >= 0)
                {
                    break;
                }
                Swap(index, parent);
                index = parent;
            }
        }

        /// <summary>
        /// Returns the root without removing it.
        /// </summary>
        public TElement Peek()
        {
            if (heap.Count == 0)
            {
                throw new InvalidOperationException("Queue empty.");
            }
            return heap[0].Element;
        }

        public bool TryDequeue(out TElement element, out TPriority priority)
        {
            if (heap.Count == 0)
            {
                element = default;
                priority = default;
                return false;
            }
            (element, priority) = heap[0];
            // With a single element, this copies the root onto itself and the next line empties
            // the list; the loop then finds no children and returns true.
            heap[0] = heap[heap.Count - 1];
            heap.RemoveAt(heap.Count - 1);
            int index = 0;
            while (true)
            {
                int smallest = index;
                // Example: with [9,2,4] after the move, both children are lower than the root and
                // 2 is the lowest, so it swaps with index 1 and the list becomes [2,9,4].
                foreach (int child in new[] { 2 * index + 1, 2 * index + 2 })
                {
                    if (child < heap.Count && Comparer.Compare(heap[child].Priority, heap[smallest].Priority) < 0)
                    {
                        smallest = child;
                    }
                }
                if (smallest == index)
                {
                    return true;
                }
                Swap(index, smallest);
                index = smallest;
            }
        }

        private void Swap(int i, int j) => (heap[i], heap[j]) = (heap[j], heap[i]);

        [DebuggerDisplay("Count = {Count}")]
        [DebuggerTypeProxy(typeof(PriorityQueueDebugView<,>))]
        public sealed class UnorderedItemsCollection : IReadOnlyCollection<(TElement Element, TPriority Priority)>
        {
            internal readonly PriorityQueue<TElement, TPriority> _queue;

            internal UnorderedItemsCollection(PriorityQueue<TElement, TPriority> queue) => _queue = queue;

            public int Count => _queue.Count;

            /// <summary>
            /// Enumerates the list directly, so changing the queue during enumeration makes List's
            /// enumerator throw InvalidOperationException.
            /// </summary>
            public IEnumerator<(TElement Element, TPriority Priority)> GetEnumerator() => _queue.heap.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
