namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Runs a polling action again and again on the thread pool.
    /// </summary>
    public static class SchedulingUtils
    {
        /// <summary>
        /// Runs the action, waits the interval and runs it again until the token is cancelled;
        /// the task ends then (or with the action's failure).
        /// </summary>
        public static Task Run(Action action, TimeSpan interval, CancellationToken cancellationToken)
        {
            return Task.Run(async () =>
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    action();
                    try
                    {
                        await Task.Delay(interval, cancellationToken).ConfigureAwait(false);
                    }
                    catch (TaskCanceledException)
                    {
                        return;
                    }
                }
            });
        }
    }
}
