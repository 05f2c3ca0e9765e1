/*
 * Counts pending work and lets a thread wait until the count falls to zero. The event starts set;
 * Increment resets it whenever the count is above zero, and Decrement sets it when the count
 * reaches zero.
 */
using System.Threading;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public class PendingTasksMonitor
    {
        private int pendingCount;

        private ManualResetEventSlim pendingCountEvent = new ManualResetEventSlim(true);

        private readonly object countLock = new object();

        public void Increment()
        {
            lock (countLock)
            {
                Interlocked.Increment(ref pendingCount);
                if (Interlocked.CompareExchange(ref pendingCount, 0, 0) > 0)
                {
                    pendingCountEvent.Reset();
                }
            }
        }

        public void Decrement()
        {
            lock (countLock)
            {
                Interlocked.Decrement(ref pendingCount);
                if (Interlocked.CompareExchange(ref pendingCount, 0, 0) == 0)
                {
                    pendingCountEvent.Set();
                }
            }
        }

        /// <summary>
        /// Returns after at most 60000 ms by default even if work is still pending, and the caller
        /// gets no sign of which case happened.
        /// </summary>
        public void Wait(int timeout = 60000)
        {
            pendingCountEvent.Wait(timeout);
        }
    }
}
