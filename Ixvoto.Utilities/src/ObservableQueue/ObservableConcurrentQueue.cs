/*
 * Wraps a ConcurrentQueue and raises QueueChangedEventHandler after each enqueue and each
 * successful dequeue, passing the action and the item. Handlers run synchronously on the thread
 * that changed the queue, after the change, so other threads may already have changed it again.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Ixvoto.Utilities.ObservableQueue
{
    public class ObservableConcurrentQueue<T> : IObservableConcurrentQueue<T>
    {
        private readonly ConcurrentQueue<T> exceptionQueue;

        public event EventHandler<NotifyQueueChangedEventArgs<T>> QueueChangedEventHandler;


        public ObservableConcurrentQueue()
        {
            exceptionQueue = new ConcurrentQueue<T>();
        }

        public int Count => exceptionQueue.Count;

        public bool IsEmpty => exceptionQueue.IsEmpty;

        public void Enqueue(T item)
        {
            exceptionQueue.Enqueue(item);
            OnQueueChangedEventHandler(new NotifyQueueChangedEventArgs<T>(NotifyQueueChangedAction.Enqueue, item));
        }

        /// <summary>
        /// Peeking leaves the queue unchanged and raises no event.
        /// </summary>
        public bool TryPeak(out T item)
        {
            return exceptionQueue.TryPeek(out item);
        }

        public bool TryDequeue(out T item)
        {
            var result = exceptionQueue.TryDequeue(out item);
            // A dequeue that fails because the queue is empty raises no event.
            if (result)
            {
                OnQueueChangedEventHandler(new NotifyQueueChangedEventArgs<T>(NotifyQueueChangedAction.Dequeue, item));
            }
            return result;
        }

        private void OnQueueChangedEventHandler(NotifyQueueChangedEventArgs<T> e)
        {
            QueueChangedEventHandler?.Invoke(this, e);
        }

        #region IEnumerable
        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates a moment-in-time snapshot of the queue, which later enqueues and dequeues
            // do not affect.
            return exceptionQueue.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
