using System;
using System.Threading;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Utilities
{
    /// <summary>
    /// The result of an asynchronous operation the service revision does not offer: it is complete
    /// at once, and its callback is called at once.
    /// </summary>
    public class UnsupportOperationAsyncResult : IAsyncResult
    {
        private readonly ManualResetEvent completed = new ManualResetEvent(true);

        public UnsupportOperationAsyncResult(AsyncCallback callback, object asyncState)
        {
            this.AsyncState = asyncState;
            if (callback != null)
            {
                callback(this);
            }
        }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return this.completed; }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }
    }
}
