/*
 * Counts pending background work by giving each started task an id and holding it in a shared list
 * until the task's body finishes. Add registers an id and raises OnBusy when the list goes from
 * empty to one entry. Each wrapped body calls Remove in a finally block, and Remove raises OnIdle,
 * signals the completion event and starts a garbage collection when the last id leaves. When
 * ParallelChoice is ForceSequential, tasks are built unstarted and chained through RunSequential,
 * so each starts only after the previous one completes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Ixvoto.Utilities.Special;

namespace Ixvoto.Utilities.Tracked
{
    public class TrackedTaskFactory : TrackedTaskFactorySystem
    {
        public TrackedTaskFactory() : base(new MonitoredCollection<int>("PendingCommandTaskCount"))
        {}
    }

    public abstract class TrackedTaskFactoryBase
    {
        /// <summary>
        /// Most recently queued sequential task; it is never reset to null, so once set every later
        /// task chains onto it, and chaining onto a task that has already finished schedules the
        /// new one right away.
        /// </summary>
        Task lastTask;

        protected Task RunSequential(Task task)
        {
            // The atomic swap makes this task the new tail and hands back the old tail, so
            // concurrent callers still form one chain: with A running, queuing B and then C gives
            // A, then B, then C.
            var oldLastTask = Interlocked.Exchange(ref lastTask, task);
            if (oldLastTask is null)
            {
                task.Start();
            }
            else
            {
                // ContinueWith with no options runs this whether the previous task succeeded,
                // faulted or was cancelled, so one failure does not stall the chain.
                void OrphanFunc(Task _)
                {
                    // Start subsequent task only after previous task is complete
                    task.Start();
                }

                // Per documentation of setting TaskScheduler
                // https://docs.microsoft.com/en-us/dotnet/api/system.threading.tasks.task.continuewith?view=netframework-4.7.2#System_Threading_Tasks_Task_ContinueWith_System_Action_System_Threading_Tasks_Task_System_Threading_Tasks_TaskScheduler_
                oldLastTask.ContinueWith(OrphanFunc, TaskScheduler.Current);
            }

            return task;
        }

        protected Task<TResult> RunSequential<TResult>(Task<TResult> task)
        {
            // The cast holds because the base overload returns the same object it was given.
            static Task<TResult> Cast(Task t) => (Task<TResult>)t;

            return Cast(RunSequential((Task)task));
        }
    }

    public class TrackedTaskFactorySystem : TrackedTaskFactoryBase, ITrackedTaskFactoryInternal, IFFTrackedTaskFactory, ITrackedTaskFactory
    {
        public TrackedTaskFactorySystem(IList<int> collection)
        {
            list = collection;
            names = new List<string>();
        }

        /// <summary>
        /// Returns a new id from an incrementing counter, so each call gets a different one.
        /// </summary>
        public int Add(string name = null)
        {
            lock (list)
            {
                // Only named registrations are kept, for the names reported by OnIdle.
                if (name is not null)
                    names.Add(name);

                currentModId++;
                
                list.Add(currentModId);

                // Resetting the event makes PendingTasksCompleted block until the list empties
                // again.
                pendingTasksCompleted.Reset();

                // A count of one right after adding means the factory was idle until now, so
                // OnBusy fires only on that transition; without a name its event args are null.
                if (list.Count == 1)
                    GlobalEvents.FireEvent(OnBusy, null, (name is not null) ? new TrackedTaskEventArgs() { Names = new[] { name } } : null);
                
                return currentModId;
            }
        }

        /// <summary>
        /// Returns false for an id that is not in the list, and then raises no event.
        /// </summary>
        public bool Remove(int modid)
        {
            lock (list)
            {   
                // The count is taken before removing, so a successful removal with count 1 means
                // this call emptied the list.
                var count = list.Count;
            
                var removed = list.Remove(modid);
                if (removed && count == 1)
                {
                    // Handlers receive the names list itself, and that same instance is cleared on
                    // the next line.
                    GlobalEvents.FireEvent(OnIdle, null, new TrackedTaskEventArgs() { Names = names });
                    names.Clear();

                    pendingTasksCompleted.Set();

                    // The collection is started on the thread pool, so Remove, still holding the
                    // lock, does not wait for it.
                    Task.Run(() => GarbageCollectionSupport.Collect());
                }

                return removed;
            }
        }
        
        public int Count
        {
            get
            {
                return list.Count;
            }
        }
        
        /// <summary>
        /// Builds an unstarted task so RunSequential decides when it starts; the finally releases
        /// the id even when the function throws.
        /// </summary>
        private Task<TResult> MakeTask<TResult>(Func<TResult> function, int modid)
        {
            return new Task<TResult>(
                () =>
                {
                    try
                    {
                        return function();
                    }
                    finally
                    {
                        Remove(modid);
                    }
                });
        }

        /// <summary>
        /// The state object is handed to the task and passed on to the function as its argument.
        /// </summary>
        private Task<TResult> MakeTask<TResult>(Func<object, TResult> function, object state, int modid)
        {
            return new Task<TResult>(
                (o) =>
                {
                    try
                    {
                        return function(o);
                    }
                    finally
                    {
                        Remove(modid);
                    }
                }, state);
        }

        private Task MakeTask(Action action, int modid)
        {
            return new Task(
                () =>
                {
                    try
                    {
                        action();
                    }
                    finally
                    {
                        Remove(modid);
                    }
                });
        }

        /// <summary>
        /// The id is registered before the task is created, so Count and OnBusy reflect the work
        /// even before it runs.
        /// </summary>
        public Task StartNew(Action action)
        {
            int modid = Add();
            // In parallel mode the body starts at once on TaskScheduler.Current, which is the
            // scheduler of the calling task if there is one, otherwise the thread pool.
            if (ParallelChoice != ParallelChoice.ForceSequential)
                return Task.Factory.StartNew(
                    () =>
                    {
                        try
                        {
                            action();
                        }
                        finally
                        {
                            Remove(modid);
                        }
                    },
                    CancellationToken.None,
                    TaskCreationOptions.None,
                    TaskScheduler.Current);
            else
                return RunSequential(MakeTask(action, modid));
        }

        public Task<TResult> StartNew<TResult>(Func<TResult> function)
        {
            int modid = Add();
            if (ParallelChoice != ParallelChoice.ForceSequential)
                return Task.Factory.StartNew(
                    () =>
                    {
                        try
                        {
                            return function();
                        }
                        finally
                        {
                            Remove(modid);
                        }

                    },
                    CancellationToken.None,
                    TaskCreationOptions.None,
                    TaskScheduler.Current);
            else
                return RunSequential(MakeTask(function, modid));
        }

        public Task<TResult> StartNew<TResult>(Func<object, TResult> function, object state)
        {
            int modid = Add();
            if (ParallelChoice != ParallelChoice.ForceSequential)
                return Task.Factory.StartNew(
                    (o) =>
                    {
                        try
                        {
                            return function(o);
                        }
                        finally
                        {
                            Remove(modid);
                        }
                    },
                    state,
                    CancellationToken.None,
                    TaskCreationOptions.None,
                    TaskScheduler.Current);
            else
                return RunSequential(MakeTask(function, state, modid));
        }

        /// <summary>
        /// Unlike StartNew, Task.Run in parallel mode always uses the default thread pool
        /// scheduler.
        /// </summary>
        public Task<TResult> Run<TResult>(Func<TResult> function)
        {
	        int modid = Add();
	        if (ParallelChoice != ParallelChoice.ForceSequential)
                return Task.Run(
                    () =>
                    {
                        try
                        {
                            return function();
                        }
                        finally
                        {
                            Remove(modid);
                        }
                    });
            else
                return RunSequential(MakeTask(function, modid));
        }

        public Task Run(Action action)
        {
            int modid = Add();
            if (ParallelChoice != ParallelChoice.ForceSequential)
                return Task.Run(
                    () =>
                    {
                        try
                        {
                            action();
                        }
                        finally
                        {
                            Remove(modid);
                        }
                    });
            else
                return RunSequential(MakeTask(action, modid));
        }

        public event EventHandler OnBusy;
        public event EventHandler OnIdle;

        /// <summary>
        /// Blocks the caller for up to 30 seconds and returns false on timeout; the event starts
        /// set, so it returns true at once before any task is added.
        /// </summary>
        public bool PendingTasksCompleted => pendingTasksCompleted.Wait(30*1000);

        public ParallelChoice ParallelChoice { get; set; }

        /// <summary>
        /// Ids of unfinished tasks; it also serves as the lock guarding names, the id counter and
        /// the completion event.
        /// </summary>
        readonly IList<int> list;
        int currentModId;
        readonly IList<string> names;

        /// <summary>
        /// Set while no tracked task is pending, reset by Add and set again by the Remove that
        /// empties the list.
        /// </summary>
        readonly ManualResetEventSlim pendingTasksCompleted = new(true);
    }

    public class TrackedTaskEventArgs : EventArgs
    {
        /// <summary>
        /// Names given to Add since the last idle transition; OnBusy carries only the single name
        /// just added.
        /// </summary>
        public IList<string> Names;
    }
}
