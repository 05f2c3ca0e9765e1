using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers.Models;
using Microsoft.IdentityModel.Tokens;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers
{
    /// <summary>
    /// Wraps calls to the identity provider so token checks can use discovery, introspection, user
    /// info and signing keys behind one interface.
    /// </summary>
    public interface IIdentityWrapper
    {
        /// <summary>
        /// Gets the discovery document for the identity provider
        /// </summary>
        /// <returns>A DiscoveryDocumentDetails object containing endpoint details</returns>
        Task<DiscoveryDocumentDetails> GetDiscoveryDocumentAsync();

        /// <summary>
        /// Gets the token information from the identity provider
        /// </summary>
        /// <param name="token">The token to get information about. Cannot be null.</param>
        /// <returns>An IntrospectDetails object containing information about the token</returns>
        Task<IntrospectDetails> IntrospectAsync(string token);

        /// <summary>
        /// Gets the user info associated with the provided token
        /// </summary>
        /// <param name="token">The token for which to get user info.</param>
        /// <returns>The user info object.</returns>
        Task<UserInfoDetails> GetUserInfoAsync(string token);

        /// <summary>
        /// Gets the signing keys from the identity provider
        /// </summary>
        /// <returns>A list of securityKey objects</returns>
        Task<ICollection<SecurityKey>> GetSigningKeys();

        /// <summary>
        /// Validates the Jwt token with the parameters
        /// </summary>
        /// <param name="token">The token to validate</param>
        /// <param name="validationParameters">The set of parameters to validate against</param>
        /// <returns>A list of the claims made on the given token</returns>
        IEnumerable<Claim> ValidateJwtToken(string token, TokenValidationParameters validationParameters);
    }
}
