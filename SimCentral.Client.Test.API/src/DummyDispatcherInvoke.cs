/*
 * Runs every dispatched action at once on the calling thread and ignores the priority.
 * ExecuteAsync returns an already completed task, so exceptions from the action surface
 * synchronously.
 */
using SimCentral.Client.Utilities;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace SimCentral.Client.Test.API
{
    public class DummyDispatcherInvoke : IDispatcherInvoke
    {
        public void Execute(Action action)
        {
            action();
        }

        public void Execute(Action action, DispatcherPriority dispatcher)
        {
            action();
        }

        public Task ExecuteAsync(Action action)
        {
            action();
            return Task.CompletedTask;
        }
    }
}
