/*
 * Buffers timer-tick exceptions and server error messages, then hands them to a consumer when it
 * calls the Move methods. Add stores at most one pending exception. MoveExceptionsToUiThread
 * shifts that exception into a second queue and raises ExceptionAddedToUi, after which
 * TryGetException reads it. PropagateErrorMessageToBalloon splits server failure text into a title
 * and a message and queues the pair. MoveAllErrorMessagesToUiThread drains that queue into
 * ErrorMessageReceived.
 */
namespace SimCentral.Client.DataServices.DataAccess
{
    using System;
    using System.Collections.Concurrent;

    public class CommunicationExceptionCollection : ICommunicationExceptionCollection, IDisposable
    {
        /// <summary>
        /// Capacity is 1, so while one exception waits, TryAdd in Add returns false and later
        /// exceptions are dropped until MoveExceptionsToUiThread takes it.
        /// </summary>
        private readonly BlockingCollection<TimerTickException> exceptions = new BlockingCollection<TimerTickException>(1);
        private readonly ConcurrentQueue<Tuple<string, string>> pendingErrorMessage = new ConcurrentQueue<Tuple<string, string>>();
        private readonly ConcurrentQueue<TimerTickException> uiExceptions = new ConcurrentQueue<TimerTickException>();

        private readonly object ErrorLock = new object();

        public event Action<TimerTickException> ExceptionAddedToUi;

        public void Add(TimerTickException exception)
        {
            this.exceptions.TryAdd(exception);
        }

        public bool TryGetException(out TimerTickException exception)
        {
            return this.uiExceptions.TryDequeue(out exception);
        }

        public void PropagateErrorMessageToBalloon(string message)
        {
            lock (this.ErrorLock)
            {
                var content = ServerFailureMessageParser.Parse(message, StringComparison.Ordinal);

                if (!string.IsNullOrEmpty(content))
                {
                    // A '+' separates the title from the message; for example "Title+a+b" gives
                    // title "Title" and message "a+b", because the three-part case rejoins the
                    // last two pieces.
                    var messageSplits = content.Split('+');

                    // With no '+' nothing is queued, and four or more parts keep the title but
                    // send an empty message.
                    if (messageSplits.Length > 1)
                    {
                        var contentMessage = string.Empty;

                        if (messageSplits.Length == 2)
                        {
                            contentMessage = messageSplits[1];
                        }
                        else if (messageSplits.Length == 3)
                        {
                            contentMessage = messageSplits[1] + "+" + messageSplits[2];
                        }

                        this.AddErrorMessage(messageSplits[0], contentMessage);
                    }
                }
            }
        }

        public void AddErrorMessage(string title, string message)
        {
            // The pair is queued only while ErrorMessageReceived has a subscriber; otherwise it is
            // discarded.
            if (this.ErrorMessageReceived != null)
            {
                this.pendingErrorMessage.Enqueue(new Tuple<string, string>(title, message));
            }
        }

        public bool TryGetErrorMessage(out Tuple<string, string> message)
        {
            return this.pendingErrorMessage.TryDequeue(out message);
        }

        public void MoveExceptionsToUiThread()
        {
            // Moves at most one exception per call, matching the single slot in the blocking
            // collection.
            if (this.exceptions.TryTake(out TimerTickException exception))
            {
                this.uiExceptions.Enqueue(exception);
                this.RaiseExceptionAddedToUiEvent(exception);
            }
        }

        public event ErrorMessageReceivedEventHandler ErrorMessageReceived;

        private void RaiseExceptionAddedToUiEvent(TimerTickException exception)
        {
            this.ExceptionAddedToUi?.Invoke(exception);
        }

        public void MoveAllErrorMessagesToUiThread()
        {
            if (this.ErrorMessageReceived != null)
            {
                while (this.TryGetErrorMessage(out Tuple<string, string> message))
                {
                    this.ErrorMessageReceived.Invoke(message.Item1, message.Item2);
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~CommunicationExceptionCollection()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Only the blocking collection is disposed here, and the finalizer passes false so it
        /// releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.exceptions.Dispose();
            }
        }
    }
}
