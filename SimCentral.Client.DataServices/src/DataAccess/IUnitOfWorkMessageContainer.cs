/*
 * Declares a queue of unit-of-work messages that are added and later pumped to a callbacks object
 * or a delegate.
 */
using System;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    public interface IUnitOfWorkMessageContainer
    {
        void Add(Messages.UnitOfWorkMsg message);

        void PumpMessagesToUiThread(IClientCallbacks callback);
        void PumpMessagesToUiThread(Action<Messages.UnitOfWorkMsg> callback);

        int Count();
    }
}
