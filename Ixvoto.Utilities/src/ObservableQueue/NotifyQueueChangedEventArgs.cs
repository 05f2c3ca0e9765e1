/*
 * Event data for a queue change: which action happened and the item that was enqueued or dequeued,
 * both fixed at construction.
 */
using System;
using System.Collections.Concurrent;

namespace Ixvoto.Utilities.ObservableQueue
{
    public class NotifyQueueChangedEventArgs<T> : EventArgs
    {
        public NotifyQueueChangedAction Action { get; private set; }
        public T Item { get; private set; }

        public NotifyQueueChangedEventArgs(NotifyQueueChangedAction action, T item)
        {
            Action = action;
            Item = item;
        }
    }
}
