using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    /// <summary>
    /// Provides access to the collection of connections in the system.  If a persisted repository
    /// were to be offered that wouldn't be expected to hold on to reference components (timers, etc)
    /// then this is where logic would be added to restore state for those objects.
    /// </summary>
    /// 
    /// <remarks>
    /// This is a very basic repository, being a singleton (not a big problem since it isn't 
    /// offered/visible to the outside world).  However, it should be reworked inline with 
    /// newer Core concepts and practices.
    /// </remarks>
    internal class InMemoryConnectionRepository : IRepository<Connection, Guid>
    {
        static private readonly ConcurrentDictionary<Guid, Connection> gConnectionCache = new ConcurrentDictionary<Guid, Connection>();

        static private readonly object CACHE_PURGE_LOCK = new object();
        static private         bool    gPurgeInProcess  = false;

        static private void PurgeConnectionCache()
        {
            Task lPurgeTask = new Task(() =>
            {
                // Only one purge runs at a time; a listing that arrives while one is running
                // returns without purging, and that pass is simply skipped.
                lock (CACHE_PURGE_LOCK)
                {
                    if (gPurgeInProcess)
                        return;

                    gPurgeInProcess = true;
                }

                // Victims are collected first and removed afterwards, so removal does not happen
                // while iterating the dictionary's values.
                List<Connection> lToPurge       = new List<Connection>(gConnectionCache.Values.Count);
                // One timestamp is used for every connection in this pass. Example: created 10:00,
                // lifetime 30 minutes, purge at 10:31 gives an age of 31 minutes, so the
                // connection is purged.
                DateTime         lCompareToDate = DateTime.Now;

                foreach (Connection lConnection in gConnectionCache.Values)
                {
                    TimeSpan lConnectionAge = lCompareToDate - lConnection.TimeCreated;

                    // Only service connections expire; connections in any other role stay until
                    // Remove is called.
                    if (lConnection.Role == ConnectionRole.Service &&
                        lConnectionAge > lConnection.ConnectionLifetime)
                    {
                        lToPurge.Add(lConnection);
                    }
                }

                foreach (Connection lRemoveThis in lToPurge)
                {
                    // The before-disconnect event is raised while the connection is still in the
                    // cache, and the after-disconnect event once it is gone. The removal result is
                    // ignored, so both events fire even if Remove already took it out.
                    Connection.RaiseBeforeDisconnect(lRemoveThis.Id);

                    Connection lConnection;
                    gConnectionCache.TryRemove(lRemoveThis.Id, out lConnection);

                    Connection.RaiseAfterDisconnect(lRemoveThis.Id);
                }

                // Clearing the flag under the lock lets the next listing start a new purge.
                lock (CACHE_PURGE_LOCK)
                {
                    gPurgeInProcess = false;
                }
            });

            lPurgeTask.Start();
        }

        /// <summary>
        /// The Default implementation of the IRepository. Returns 'null'.
        /// </summary>
        /// 
        public Connection Default
        {
            get
            {
                return (null);
            }
        }

        /// <summary>
        /// The Default key value of the IRepository. Returns Guid.Empty
        /// </summary>
        /// 
        public Guid DefaultKey
        {
            get
            {
                return (Guid.Empty);
            }
        }
        public IQueryable<Connection> All
        {
            get
            {
                // The snapshot is taken before the purge starts, so it may still include
                // connections that the purge is about to drop.
                List<Connection> lToReturn = new List<Connection>(gConnectionCache.Values);
                PurgeConnectionCache();

                return (lToReturn.AsQueryable());
            }
        }

        /// <inheritdoc/>
        public Connection GetSpecific(Guid connectionId)
        {
            Connection lToReturn;
            gConnectionCache.TryGetValue(connectionId, out lToReturn);

            return (lToReturn);
        }

        /// <inheritdoc/>
        public ArchestrAResult Add(Connection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            ArchestrAResult lArchestraResult = ArchestrAResult.Create();
            // A duplicate Id is ignored and the existing entry is kept, yet the returned result
            // does not reflect this.
            gConnectionCache.TryAdd(connection.Id, connection);

            return (lArchestraResult);
        }

        /// <inheritdoc/>
        public ArchestrAResult Update(Connection element)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public ArchestrAResult Remove(Guid connectionId)
        {
            ArchestrAResult lArchestraResult = ArchestrAResult.Create();

            Connection lToRemove;
            // Removing an unknown Id does nothing and still returns the same kind of result.
            gConnectionCache.TryRemove(connectionId, out lToRemove);

            return (lArchestraResult);
        }
    }
}
