using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RtsTaskCommon.Collections;
using SimCentral.Rts.ServerLib.RunInfo;

namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    /// A thread safe priority queue for RunRequests. 
    /// Items in the queue are dequeued in order of priority 
    /// regardless in the order they were enqueued.
    /// </summary>
    public class ScriptHostQueue
    {
        /// <summary>
        /// Counts the items that are available, so that a waiting DequeueAsync wakes once for each
        /// enqueued item.
        /// </summary>
        private readonly SemaphoreSlim queueCountSemaphore = new(0);
        /// <summary>
        /// The PriorityQueue is not thread safe by itself; Enqueue, TryDequeue, Peek and UnorderedItems
        /// lock on queueLock here.
        /// </summary>
        private readonly PriorityQueue<ScheduledRunInfo, int> queue = new();
        private readonly object queueLock = new();

        /// <summary>
        /// Gets the number of elements in the queue.
        /// This only be used to determine if the queue
        /// is empty, not use a length of a line.
        /// </summary>
        public int Count => queue.Count;

        public ScheduledRunInfo Peek()
        {
            lock (queueLock)
            {
                return queue.Peek();
            }
        }

        /// <summary>
        /// Returns an unordered readonly collection of the queue's contents. This is being used
        /// here to expose the queue contents but should not exposed through the interface.
        /// </summary>
        public IReadOnlyCollection<(ScheduledRunInfo Element, int Priority)> UnorderedItems
        {
            get
            {
                lock (queueLock)
                {
                    return queue.UnorderedItems.ToArray();
                }
            }
        }

        /// <summary>
        /// Lower priority values are dequeued first. Release is called once for the whole batch, so
        /// an empty call releases nothing.
        /// </summary>
        public void Enqueue(params ScheduledRunInfo[] scheduledRunInfos)
        {
            var queueCounter = 0;
            lock (queueLock)
            {
                foreach (var scheduledRunInfo in scheduledRunInfos)
                {
                    var priority = scheduledRunInfo.SequenceSettings.priority;

                    queue.Enqueue(scheduledRunInfo, priority);
                    queueCounter++;
                }
            }

            // Releasing zero would throw, so a call with no items releases nothing.
            if (queueCounter > 0)
            {
                queueCountSemaphore.Release(queueCounter);
            }
        }

        public async Task<ScheduledRunInfo> DequeueAsync(CancellationToken ct = default)
        {
            // If the queue is empty even though the semaphore was taken, the loop waits again
            // instead of returning null.
            while (true)
            {
                // Cancelling the token ends the wait with an OperationCanceledException.
                await queueCountSemaphore.WaitAsync(ct).ConfigureAwait(false);
                lock (queueLock)
                {
                    if (queue.TryDequeue(out var item, out _))
                    {
                        return item;
                    }
                }
            }
        }
    }
}
