using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication;

namespace Melnovo.Connect.Sdk.Daemon.Factories
{
    /// <summary>
    /// Interface for creating new connections
    /// </summary>
    public interface IConnectionFactory
    {
        /// <summary>
        /// Create a new connection using the cache
        /// </summary>
        /// <param name="options">The authentication options</param>
        /// <param name="cache">The token cache</param>
        /// <param name="applicationUsageType">Specifies the application usage type. This is used to control how PCA API services types are accessed</param>
        /// <returns>IUserConnection : An instance of the user connection object</returns>
        Task<IUserConnection> CreateAsync(AuthenticationOptions options, IConnectionTokenCache cache, ApplicationUsageType applicationUsageType);

        /// <summary>
        /// Create a new connection without cache
        /// <param name="options">The authentication options</param>
        /// <param name="applicationUsageType">Specifies the application usage type. This is used to control how PCA API services types are accessed</param>
        /// </summary>
        Task<IUserConnection> CreateAsync(AuthenticationOptions options, ApplicationUsageType applicationUsageType);
    }
}
