using System;
using System.Threading;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    /// <summary>
    /// Represents an asynchronous operation that is not supported.
    /// </summary>
    public class UnsupportOperationAsyncResult : IAsyncResult, IDisposable
    {
        #region メンバー変数

        AsyncCallback callbackField;

        object LOCK = 0;

        ManualResetEvent manualResetEvent;

        #endregion

        #region プロパティ

        /// <summary>
        /// Gets a user-defined object that qualifies or contains information about an asynchronous operation.
        /// </summary>
        public object AsyncState { get; private set; }

        /// <summary>
        /// Gets a System.Threading.WaitHandle that is used to wait for an asynchronous operation to complete.
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            // The event is created only on first request, so callers that never wait allocate no
            // handle.
            get
            {
                if (this.manualResetEvent != null)
                    return this.manualResetEvent;

                lock (LOCK)
                {
                    // Checked again under the lock so two threads passing the first check together
                    // create only one event.
                    if (this.manualResetEvent == null)
                         this.manualResetEvent = new ManualResetEvent(this.IsCompleted);
                }

                return this.manualResetEvent;
            }
        }

        /// <summary>
        /// Gets an indication of whether the asynchronous operation completed synchronously.
        /// </summary>
        public bool CompletedSynchronously { get; private set; }

        /// <summary>
        /// Gets an indication whether the asynchronous operation has completed.
        /// </summary>
        public bool IsCompleted { get; private set; }

        #endregion

        public UnsupportOperationAsyncResult(AsyncCallback callback, object state)
        {
            this.callbackField = callback;

            this.AsyncState = state;
            this.LOCK = 0;
            // Both flags are set here and never change, so the event is always created signalled
            // and a wait returns at once.
            this.IsCompleted = true;
            this.CompletedSynchronously = true;

            if (this.callbackField != null)
                this.callbackField(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an event that was requested is released; if none was created, disposing does
            // nothing.
            if (disposing && this.manualResetEvent != null)
                this.manualResetEvent.Dispose();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
