using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication.Legacy;
using Melnovo.Connect.Sdk.Daemon.Factories;

namespace Melnovo.Connect.Sdk.Daemon.Legacy
{
    /// <summary>
    /// Resolves expiry details for older bearer-token connections. A connection is identified by
    /// its connectionId within the persistent cache, so several such connections can be held at
    /// once; the authority chooses the gateway instance used for the request.
    /// ConnectionCacheDetails lists every bearer-token connection currently stored, not only the
    /// one just queried.
    /// </summary>
    public interface IConnectionHandler
    {
        /// <summary>
        /// Get the date time that the clients connect session is about to expire.
        /// </summary>
        /// <param name="applicationUsageType">Specifies the application usage type. This is used to control how PCA API services types are accessed</param>
        /// <param name="clientDetails">Is the data structure that represents the authentication request need to acquire a valid JWT token</param>
        /// <param name="connectionId">Is the local registered connection Id that is assigned to the connection. This is allows for storing multiple V1 pipe connections in a persistent cache</param>
        /// <param name="authority">Is the Uri authority value controls the active instance of the Connect SSO Web Gateway instance that is being used</param>
        /// <returns>Task<ConnectionDetails></returns>
        Task<ConnectionDetails> GetConnectionDetails(ApplicationUsageType applicationUsageType, ClientDetails clientDetails, string connectionId, string authority);

        /// <summary>
        /// Complete list of all V1 bearer token connections stored in the token cache
        /// </summary>
        List<ConnectionDetails> ConnectionCacheDetails { get; }
    }
}
