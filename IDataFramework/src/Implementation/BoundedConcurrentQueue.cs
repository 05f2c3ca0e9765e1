/*
 * Holds items first-in first-out in a thread-safe queue capped at a size, where zero or negative
 * caps become 10. An interlocked counter, updated beside each enqueue and dequeue, supplies Count.
 */
using System.Collections.Concurrent;
using System.Threading;

namespace IDataFramework.Implementation
{
    internal class BoundedConcurrentQueue<T>
    {
        private readonly ConcurrentQueue<T> queue = new ConcurrentQueue<T>();
        private readonly int maxSize;
        private int currentCount;

        public BoundedConcurrentQueue(int maxSize)
        {
            this.maxSize = maxSize > 0 ? maxSize : 10; // Default to 10 if invalid
        }

        public bool IsEmpty => queue.IsEmpty;

        public int Count => currentCount;

        public void Enqueue(T item)
        {
            // CompareExchange swapping 0 for 0 only reads the counter atomically; with a cap of 3
            // and three items held, the oldest is removed before the fourth goes in.
            if (Interlocked.CompareExchange(ref currentCount, 0, 0) >= maxSize)
            {
                // Remove oldest item to maintain size limit
                if (queue.TryDequeue(out _))
                {
                    Interlocked.Decrement(ref currentCount);
                }
                else
                {
                    // Queue is empty, the new item is not added
                    return;
                }
            }

            queue.Enqueue(item);
            Interlocked.Increment(ref currentCount);
        }

        public bool TryDequeue(out T item)
        {
            if (queue.TryDequeue(out item))
            {
                Interlocked.Decrement(ref currentCount);
                return true;
            }
            return false;
        }
    }
}
