/*
 * Publishes the default Rx scheduler as a shared MEF export for other parts to import.
 */
using System.Composition;
using System.Composition.Hosting;
using System.Reactive.Concurrency;

namespace ScriptHost
{
    [Export]
    [Shared]
    public class Bootstrap
    {
        [Export]
        public IScheduler DefaultScheduler => System.Reactive.Concurrency.Scheduler.Default;
    }
}
