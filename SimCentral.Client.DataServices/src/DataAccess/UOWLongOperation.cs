/*
 * Pairs each long operation with a TaskCompletionSource stored in a dictionary under an increasing
 * id. CreateLongOperationTask registers one and returns its task, and ProcessLongOperation removes
 * it and completes it with the first new item of the message. Both methods lock the dictionary,
 * and one instance is exported as shared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;
using Dbg = System.Diagnostics.Debug;

namespace SimCentral.Client.DataServices.DataAccess
{
    [Export(typeof(IUOWLongOperation))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UOWLongOperation : IUOWLongOperation
    {

        public void ProcessLongOperation(long operationId, Messages.UnitOfWorkMsg work)
        {
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(operationId, out TaskCompletionSource<Messages.ItemMsg> source))
                {
                    // An unknown id throws here, and so does a reused one, because each id is
                    // removed on its first completion.
                    throw new ArgumentException("operation id is not recognize", nameof(operationId));
                }

                callbacks.Remove(operationId);
                source.SetResult(work.NewItems[0]);                
            }
        }

        public (long operationId, Task<Messages.ItemMsg> result) CreateLongOperationTask()
        {
            lock (callbacks)
            {
                // The field starts at zero, so the first operation gets id 1, the next 2, and so
                // on.
                long operationId = Interlocked.Increment(ref longOperationId);
                callbacks[operationId] = new TaskCompletionSource<Messages.ItemMsg>();
                return (operationId, callbacks[operationId].Task);
            }
        }

        private readonly Dictionary<long, TaskCompletionSource<Messages.ItemMsg>> callbacks = new Dictionary<long, TaskCompletionSource<Messages.ItemMsg>>();
        private long longOperationId;
    }
}
