using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Implementation of <see cref="IConnection" /> based on an access token
    /// </summary>
    /// <seealso cref="Melnovo.Connect.Sdk.Authentication.IConnection" />
    public class AccessTokenConnection : BaseConnection
    {
        /// <summary>
        /// The token is stored as given and never checked, so a null or empty value is handed back
        /// unchanged on every call.
        /// </summary>
        private readonly string _accessToken;

        /// <summary>
        /// Initializes a new instance of the <see cref="AccessTokenConnection"/> class.
        /// </summary>
        /// <param name="accessToken">The access token</param>
        public AccessTokenConnection(string accessToken)
        {
            _accessToken = accessToken;
        }

        /// <summary>Gets the access token asynchronous.</summary>
        /// <returns>An access token for use with MELNOVO Data Hub services</returns>
        public override Task<string> GetAccessTokenAsync()
        {
            // No refresh or expiry handling happens here; the same value is returned for the
            // lifetime of the connection.
            return Task.FromResult(_accessToken);
        }
    }
}
