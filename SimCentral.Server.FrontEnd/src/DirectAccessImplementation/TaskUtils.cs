/*
 * Runs an async response producer under a time limit and blocks the caller until it finishes or
 * the limit passes. On completion it cancels the shared token and returns the result as a finished
 * task. On timeout it throws TimeoutException without cancelling the token itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation
{
    static internal class TaskUtils
    {
        public static Task<Response> ExecuteTask(Func<Task<Response>> func, int timeOut, CancellationTokenSource cancelationTokenSource)
        {
            Response retVal = null;
            // The task sets the captured retVal, which is read only after the task has been seen
            // to finish.
            var task = Task.Run(async () => retVal = await func.Invoke().ConfigureAwait(false), cancelationTokenSource.Token);
            if (ReferenceEquals(Task.WhenAny(task, Task.Delay(timeOut, cancelationTokenSource.Token)).Result, task))
            {
                LogUtilities.LogDebug("ExecuteTask Completed");
                cancelationTokenSource.Cancel();
                task.Wait(cancelationTokenSource.Token);
                return Task.FromResult(retVal);
            }

            throw new TimeoutException();
        }
    }
}
