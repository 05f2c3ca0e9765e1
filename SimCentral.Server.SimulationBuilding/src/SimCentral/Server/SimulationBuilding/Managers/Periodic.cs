/*
 * Runs a background heartbeat that logs when successive polls are more than five minutes apart.
 * Initialize starts a task that calls PeriodicRun and then waits one minute, repeating until the
 * token is cancelled. Dispose cancels that token and waits for the task, swallowing the
 * cancellation exceptions this produces.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    [Export(typeof(IBackgroundSession))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class Periodic : IBackgroundSession
    {
        private readonly ISystemEnvironment sysEnv;

        readonly TimeSpan HeartbeatDelay = TimeSpan.FromMinutes(1);
        readonly TimeSpan MaxDelay = TimeSpan.FromMinutes(5);
        DateTimeOffset lastTimePolled = DateTimeOffset.MinValue;
        CancellationTokenSource tokenSource;
        Task task;

        [ImportingConstructor]
        public Periodic(ISystemEnvironment sysEnv) {
            this.sysEnv = sysEnv;
        }

        public void Dispose() {
            try
            {
                tokenSource?.Cancel();
                task?.Wait();
            }
            catch (OperationCanceledException) { }
            catch (AggregateException ae)
            {
                // Handle rethrows, as a new AggregateException, any inner exception that is not an
                // OperationCanceledException.
                ae.Flatten().Handle(e => e is OperationCanceledException);
            }
        }

        public void Initialize() {
            tokenSource = new CancellationTokenSource();
            var ct = tokenSource.Token;

            task = Task.Run(async () =>
            {
                while(!ct.IsCancellationRequested)
                {
                    PeriodicRun();
                    await Task.Delay(HeartbeatDelay, ct).ConfigureAwait(false);
                }
                if(ct.IsCancellationRequested)
                    ct.ThrowIfCancellationRequested();
            }, ct);
        }

        public void PeriodicRun() {
            // The first call only records the time, so no gap is ever measured from MinValue.
            if (lastTimePolled == DateTimeOffset.MinValue) {
                lastTimePolled = sysEnv.DateTimeUtcNow();
                return;
            }
            var now = sysEnv.DateTimeUtcNow();
            var spanSincePolled = now.Subtract(lastTimePolled);
            // With one-minute waits, two polls six minutes apart give a six-minute span, above the
            // five-minute limit, so it is logged.
            if (spanSincePolled > MaxDelay) {
                LogUtilities.LogInfo("{0} heartbeat was delayed by {1}, exceeding max delay: {2}", HeartbeatDelay, spanSincePolled, MaxDelay);
            }

            lastTimePolled = now;
        }
    }

}
