/*
 * Starts queued, not-yet-started tasks one after another through a process-wide singleton: the
 * first task starts at once, and each later one is chained to start when the previous tail
 * finishes. taskCount counts started tasks that have not completed, and CompletionTask holds the
 * counting continuation of the most recently started task.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Server.FrontEnd.Commands.Utilities
{
    public class ImmediateTaskStarter : ITaskStarter
    {
        internal static Task CompletionTask { get; set; }

        private static readonly ITaskStarter MyInstance = new ImmediateTaskStarter();
        private static Task lastTask;

        private static int taskCount;
        public static ITaskStarter Instance => MyInstance;
        public static bool HasRunningTasks => 0 < taskCount;

        private ImmediateTaskStarter() { }

        public void Queue(Task task)
        {
            // A task starts at once only if lastTask is still null. Otherwise it waits behind the
            // current tail, and if that tail has already finished the continuation runs right
            // away.
            var otherTask = Interlocked.CompareExchange(ref lastTask, task, null);
            if (otherTask == null)
            {
                Start(task);
            }
            else
            {
                // Makes the new task the tail and chains it onto the previous tail.
                Interlocked.Exchange(ref lastTask, task).ContinueWith(_ =>
                {
                    Start(task);
                }, TaskScheduler.Current);
            }
        }
        static void Start(Task task)
        {
            CompletionTask = task.ContinueWith(_ =>
            {
                Interlocked.Decrement(ref taskCount);
            }, TaskScheduler.Current);

            // The count rises before Start, so HasRunningTasks is true before the task can run;
            // the decrement continuation cannot fire earlier, because the task has not been
            // started.
            Interlocked.Increment(ref taskCount);

            task.Start();
        }
    }
}
