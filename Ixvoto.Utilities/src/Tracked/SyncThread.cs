/*
 * Runs actions one at a time on an exclusive scheduler, through one lazily created shared
 * instance.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Ixvoto.Utilities.Tracked
{
    public class SyncThread
    {
        // Defer instantiation until this is needed - which could be never
        public static Lazy<SyncThread> Instance { get; } = new Lazy<SyncThread>(() => new SyncThread());

        readonly TaskFactory exclusiveTaskFactory = new TaskFactory(new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler);

        /// <summary>
        /// Blocks until the action finishes; Wait rethrows a failure of the action wrapped in an
        /// AggregateException.
        /// </summary>
        public void RunSync(Action action) => RunSyncAsync(action).Wait();

        public Task RunSyncAsync(Action action) => exclusiveTaskFactory.StartNew(action);
    }
}
