using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties;
using System;
using System.ServiceModel;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// A type to store valid connections and provide them to the broker host infrastructure of the ArchestrA Service Bus node
    /// </summary>
    public static class ConnectionRepository
    {
        /// <summary>
        /// The application settings instance to access all global service configuration information
        /// </summary>
        private static readonly Settings ApplicationSettings;

        /// <summary>
        /// The repository instance of the abstract logical repository implementation to use for checking out connection information for connection-by-connection associated state information
        /// </summary>
        private static IRepository<Connection, Guid> connectionRepository;

        /// <summary>
        /// The static class constructor to initialize the connection repository implementation
        /// </summary>
        static ConnectionRepository()
        {
            // This runs once per AppDomain before the first member access. An exception here would
            // surface as a TypeInitializationException on every later call.
            ApplicationSettings = new Settings();
            // The field receives the in-memory store just below. Every caller in the AppDomain
            // shares that one store, and its contents last only as long as the process.
            connectionRepository = null;

            // By default, use the in-memory repository type an store all connection information in memory
            connectionRepository = new InMemoryConnectionRepository();
        }

        /// <summary>
        /// Get a specific connection by ID from the underlying connection repository implementation, if it exists, or null, if it does not.
        /// </summary>
        /// <returns>The Connection instance, if it exists, or null, if it does not</returns>
        public static Connection GetSpecific(Guid connectionId)
        {
            // All three members delegate without locking or checks of their own. Null handling,
            // duplicates and thread safety are whatever the repository instance provides.
            return connectionRepository.GetSpecific(connectionId);
        }

        /// <summary>
        /// Add a connection to the underlying connection repository, according to its canonical connection ID
        /// </summary>
        /// <param name="connection">The specific connection to be added and checked out on demand, or be added to the underlying keystore as a connection with an owner-only archetype of key/value store</param>
        /// <returns>An ArchestrAResult instance with documented error or success code and a relevant message for the caller</returns>
        public static ArchestrAResult Add(Connection connection)
        {
            return connectionRepository.Add(connection);
        }

        /// <summary>
        /// Remove a connection from the underlying connection repository, according to its canonical connection ID
        /// </summary>
        /// <param name="connectionId">The connection ID</param>
        /// <returns>An ArchestrAResult instance with documented error or success code and a relevant message for the caller</returns>
        public static ArchestrAResult Remove(Guid connectionId)
        {
            return connectionRepository.Remove(connectionId);
        }
    }
}
