using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Base implementation of <see cref="IConnection" />
    /// </summary>
    /// <seealso cref="IConnection" />
    public abstract class BaseConnection : IConnection
    {
        /// <summary>
        /// Gets the access token asynchronous.
        /// </summary>
        /// <returns>An access token for use with MELNOVO Data Hub services</returns>
        public abstract Task<string> GetAccessTokenAsync();

        /// <summary>
        /// Gets the authorization header asynchronous.
        /// </summary>
        /// <returns>The header value of the "Authorization" header</returns>
        public async Task<string> GetAuthorizationHeaderAsync()
        {
            // The header is always built with the "Bearer " prefix, even when the token is null,
            // giving "Bearer " with nothing after it.
            var accessToken = await GetAccessTokenAsync();
            return $"Bearer {accessToken}";
        }
    }
}
