/*
 * Pairs a ManualResetEventSlim with a message id that is fixed at construction and exposed
 * read-only.
 */
using System.Threading;

namespace SimCentral.Client.Test.API
{
    public class UoWManualResetEvent : ManualResetEventSlim
    {
        private readonly long messageId;

        /// <summary>
        /// With initialState true the event starts signaled, so Wait returns at once until Reset.
        /// </summary>
        public UoWManualResetEvent(long messageId, bool initialState) : base(initialState)
        {
            this.messageId = messageId;
        }

        public long MessageId
        {
            get { return this.messageId; }
        }
    }
}
