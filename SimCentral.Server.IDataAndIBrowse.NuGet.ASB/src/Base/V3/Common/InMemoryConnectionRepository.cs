using System;
using System.Collections.Concurrent;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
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
