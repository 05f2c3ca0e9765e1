/*
 * Names the two kinds of queue change, and a queue contract that can be enumerated and raises an
 * event when the queue changes.
 */
using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities.ObservableQueue
{
    public enum NotifyQueueChangedAction
    {
        Enqueue,
        Dequeue
    }

    public interface IObservableConcurrentQueue<T> : IEnumerable<T>
    {
        event EventHandler<NotifyQueueChangedEventArgs<T>> QueueChangedEventHandler;
    }
}
