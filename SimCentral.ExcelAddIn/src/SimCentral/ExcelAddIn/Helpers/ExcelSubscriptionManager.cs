/*
 * Hands an action to SchedulingUtils.Run with a 200 millisecond interval and the token of one
 * shared CancellationTokenSource; Stop cancels that token for every task started since the
 * previous Stop.
 */
using System;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.ExcelAddIn.Helpers
{
    public class ExcelSubscriptionManager
    {
        private static readonly int PollTimeInMilliseconds = 200;

        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

        public Task StartPoll(Action action)
        {
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            return SchedulingUtils.Run(action, TimeSpan.FromMilliseconds(PollTimeInMilliseconds), cancellationToken);
        }

        public void Stop()
        {
            cancellationTokenSource.Cancel();
            cancellationTokenSource.Dispose();
            // A fresh source lets later StartPoll calls run again, while tasks started earlier
            // keep the cancelled token.
            cancellationTokenSource = new CancellationTokenSource();
        }
    }
}
