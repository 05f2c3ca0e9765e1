/*
 * Buffers unit-of-work messages in a ConcurrentQueue so any thread can add them. The pump methods
 * drain them in arrival order, either to a callbacks object or to a delegate.
 */
using System;
using System.Collections.Concurrent;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    public class UnitOfWorkMessageContainer : IUnitOfWorkMessageContainer
    {
        private readonly ConcurrentQueue<Messages.UnitOfWorkMsg> messages =
            new ConcurrentQueue<Messages.UnitOfWorkMsg>();

        public void Add(Messages.UnitOfWorkMsg message)
        {
            messages.Enqueue(message);
        }

        public void PumpMessagesToUiThread(IClientCallbacks callback)
        {
            Messages.UnitOfWorkMsg message;

            // Loops until the queue is empty, so messages enqueued by another thread during the
            // loop are delivered in the same pump.
            while (messages.TryDequeue(out message))
            {
                callback.OnCallbackUnitOfWork(message);
            }
        }

        public void PumpMessagesToUiThread(Action<Messages.UnitOfWorkMsg> callback)
        {
            Messages.UnitOfWorkMsg message;

            while (messages.TryDequeue(out message))
            {
                callback(message);
            }
        }

        public int Count()
        {
            // A snapshot only; it can change at once under concurrent adds or pumps.
            return messages.Count;
        }
    }
}
