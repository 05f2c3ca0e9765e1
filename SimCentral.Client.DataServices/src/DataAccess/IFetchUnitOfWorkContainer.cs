/*
 * Declares a steppable, disposable container of pending fetch items bound to a session proxy.
 * Items are added by PrimaryKey or sim object and removed by key or predicate.
 */
using System;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    public interface IFetchUnitOfWorkContainer : IRunOneStep, IDisposable
    {
        Sim.ISimSession Proxy { get; set; }

        void Add(PrimaryKey primaryKey);

        void Add(ISimObject simObject);

        bool Remove(PrimaryKey primaryKey);

        bool Remove(Predicate<PrimaryKey> match);

        bool Remove(Func<long, long, bool> match);
        int PendingItemCount { get; }
    }
}
