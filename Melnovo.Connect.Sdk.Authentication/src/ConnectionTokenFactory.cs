using IdentityModel.Client;
using System;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Connection Token Factory
    /// </summary>
    internal static class ConnectionTokenFactory
    {
        /// <summary>
        /// Creates the specified token response.
        /// </summary>
        /// <param name="tokenResponse">The token response.</param>
        /// <param name="previousRefreshToken">The refresh token from the previous response. This supports the old OIDC providers that don't return a new refresh token.</param>
        /// <returns>ConnectionToken.</returns>
        public static ConnectionToken Create(TokenResponse tokenResponse, string previousRefreshToken = null)
        {
            // When the response carries no refresh token, the previous one is kept, so a refresh
            // does not drop the session.
            return new ConnectionToken
            {
                AccessToken = tokenResponse.AccessToken,
                RefreshToken = string.IsNullOrWhiteSpace(tokenResponse.RefreshToken) ? previousRefreshToken : tokenResponse.RefreshToken,
                IdentityToken = tokenResponse.IdentityToken,
                ExpiresAt = DateTime.Now.AddSeconds(tokenResponse.ExpiresIn)
            };
        }
    }
}
