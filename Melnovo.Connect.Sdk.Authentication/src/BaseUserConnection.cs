using IdentityModel;
using IdentityModel.Client;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Core;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// Base implementation of <see cref="IUserConnection" />
    /// </summary>
    /// <seealso cref="BaseConnection" />
    /// <seealso cref="IConnection" />
    public abstract class BaseUserConnection : BaseConnection, IUserConnection, IConnection, IRestorableConnection
    {
        /// <summary>
        /// The invalid grant error
        /// </summary>
        protected const string InvalidGrantError = "invalid_grant";

        /// <summary>
        /// The unauthorized error
        /// </summary>
        protected const string UnauthorizedError = "unauthorized";

        /// <summary>
        /// All fields are set once in the constructor; only the token cache contents change over
        /// the connection's life.
        /// </summary>
        private readonly AuthenticationOptions _options;
        private readonly HttpClient _httpClient;
        private readonly IConnectionTokenCache _tokenCache;
        private readonly OidcProtocolHandler _oidcProtocolHandler;
        private readonly IRefreshTokenStorage _refreshTokenStorage;

        /// <summary>
        /// Gets the token cache.
        /// </summary>
        /// <value>The token cache.</value>
        protected IConnectionTokenCache TokenCache { get { return _tokenCache; } }

        /// <summary>
        /// Gets the options.
        /// </summary>
        /// <value>The options.</value>
        protected AuthenticationOptions Options { get { return _options; } }

        /// <summary>
        /// Gets the HTTP client.
        /// </summary>
        /// <value>The HTTP client.</value>
        protected HttpClient HttpClient { get { return _httpClient; } }

        /// <summary>
        /// Gets the oidc protocol handler.
        /// </summary>
        /// <value>The OIDC protocol handler.</value>
        protected OidcProtocolHandler OidcProtocolHandler { get { return _oidcProtocolHandler; } }

        /// <summary>Initializes a new instance of the <see cref="BaseUserConnection" /> class.</summary>
        /// <param name="options">The options.</param>
        /// <param name="httpClient">The HTTP client.</param>
        /// <param name="tokenCache">The token cache.</param>
        /// <param name="refreshTokenStorage">The refresh token storage.</param>
        /// <exception cref="System.ArgumentNullException">
        /// options
        /// or
        /// httpClient
        /// or
        /// tokenCache
        /// </exception>
        protected BaseUserConnection(AuthenticationOptions options, HttpClient httpClient, IConnectionTokenCache tokenCache, IRefreshTokenStorage refreshTokenStorage)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _tokenCache = tokenCache ?? throw new ArgumentNullException(nameof(tokenCache));
            // The protocol handler shares the injected HTTP client rather than creating its own.
            _oidcProtocolHandler = new OidcProtocolHandler(_httpClient);
            _refreshTokenStorage = refreshTokenStorage ?? throw new ArgumentNullException(nameof(refreshTokenStorage));

            // Validation runs last, so a null argument reports its own ArgumentNullException
            // before any option checks.
            ValidateOptions(options);
        }

        /// <summary>
        /// Gets the end session url asynchronous.
        /// </summary>
        /// <param name="confirm">if set to <c>true</c> [confirm].</param>
        /// <returns>Uri.</returns>
        public async Task<Uri> GetEndSessionUrlAsync(bool confirm)
        {
            var disco = await _oidcProtocolHandler.GetDiscoveryDocumentAsync(Options.Authority, Options.ValidateEndpointsInDisoveryDocument);
            var current = TokenCache.Get();
            // Falls back to the authority plus the configured path, e.g. an authority ending in
            // "/" plus "v2/logout".
            string endSessionEndpoint = string.IsNullOrWhiteSpace(disco.EndSessionEndpoint) ? UriHelper.AppendPathSegment(Options.Authority, Options.EndSessionPath) : disco.EndSessionEndpoint;
            // The identity token hint is added only when no confirmation is requested and a
            // non-blank identity token is cached.
            return confirm || current == null || String.IsNullOrWhiteSpace(current.IdentityToken) ? new Uri(endSessionEndpoint) : new Uri(string.Format(CultureInfo.InvariantCulture, "{0}?id_token_hint={1}", endSessionEndpoint, TokenCache.Get().IdentityToken));
        }

        /// <summary>
        /// Gets the end session url asynchronous.
        /// </summary>
        /// <returns>Uri.</returns>
        public async Task<Uri> GetEndSessionUrlAsync()
        {
            return await GetEndSessionUrlAsync(false);
        }

        /// <summary>
        /// Gets the user asynchronous.
        /// </summary>
        /// <returns>ClaimsPrincipal.</returns>
        public async Task<ClaimsPrincipal> GetUserAsync()
        {
            // Each call fetches the discovery document and a fresh access token before asking the
            // user-info endpoint.
            var disco = await _oidcProtocolHandler.GetDiscoveryDocumentAsync(Options.Authority, Options.ValidateEndpointsInDisoveryDocument);
            var accessToken = await GetAccessTokenAsync();
            using var request = new UserInfoRequest
            {
                Address = disco.UserInfoEndpoint,
                Token = accessToken
            };
            var infoResponse = await _oidcProtocolHandler.GetUserInfoAsync(request);
            // The email claim is used as the principal's name and the role claim as its role type.
            return new ClaimsPrincipal(new ClaimsIdentity(infoResponse.Claims, "OIDC", "email", "role"));
        }

        /// <summary>
        /// Stores this instance.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task StoreAsync()
        {
            var currentTokens = TokenCache.Get();
            // Nothing is saved without a refresh token, so existing stored values are left
            // untouched in that case.
            if (currentTokens == null || string.IsNullOrWhiteSpace(currentTokens.RefreshToken))
            {
                return;
            }

            await _refreshTokenStorage.SaveAsync(new RefreshTokenStorageValue
            {
                RefreshToken = currentTokens.RefreshToken,
                AccessToken = currentTokens.AccessToken
            });
        }

        /// <summary>Signs the current connection out.</summary>
        /// <returns>A Task object to signal that the work is completed.</returns>
        public virtual async Task LogoutAsync()
        {
            // Storage is cleared before the cache, so a failing delete leaves the cached tokens in
            // place.
            await _refreshTokenStorage.DeleteAsync();
            TokenCache.Set(null);
        }

        /// <summary>Returns the connection details of the session.</summary>
        /// <returns>The current connection details</returns>
        public ConnectionToken GetCurrentConnectionDetails()
        {
            return TokenCache.Get();
        }

        /// <summary>
        /// Includeses the connect context claims.
        /// </summary>
        /// <param name="jwt">The jwt.</param>
        /// <returns><c>true</c> if the token includes any Connect context claims, <c>false</c> otherwise.</returns>
        protected static bool IncludesConnectContextClaims(System.IdentityModel.Tokens.Jwt.JwtSecurityToken jwt)
        {
            if (jwt == null)
            {
                return false;
            }

            // Match is by claim type prefix, ignoring case; a token with no claims counts as
            // having none.
            return (jwt.Claims ?? new List<Claim>()).Any(x => x.Type.StartsWith("https://connect.melnovo.com/claims/", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether [is error response] [the specified response].
        /// </summary>
        /// <param name="response">The response.</param>
        /// <param name="error">The error.</param>
        /// <returns><c>true</c> if the response is an error response, <c>false</c> otherwise.</returns>
        protected static bool IsErrorResponse(TokenResponse response, string error)
        {
            if (response == null)
            {
                return false;
            }

            // The typed error field is checked first; when it is missing or differs, the raw JSON
            // error property is checked as well.
            if (response.Error == null || !response.Error.Equals(error, StringComparison.OrdinalIgnoreCase))
            {
                if (response.Json != null && response.Json.HasValue && response.Json.Value.TryGetProperty(OidcConstants.TokenResponse.Error, out var jsonError))
                {
                    return (jsonError.ToString().Equals(error, StringComparison.OrdinalIgnoreCase));
                }
                return false;
            }

            return true;
        }

        private static void ValidateOptions(AuthenticationOptions options)
        {
            // Authority and client ID must be non-blank; the secret and scopes are not checked
            // here.
            if (string.IsNullOrWhiteSpace(options.Authority))
            {
                throw new ArgumentException(nameof(options.Authority));
            }

            if (string.IsNullOrWhiteSpace(options.ClientId))
            {
                throw new ArgumentException(nameof(options.ClientId));
            }
        }
    }
}
