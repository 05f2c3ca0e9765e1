/*
 * Supplies an access token for a user connection by keeping the token cache fresh through the
 * refresh token grant. GetAccessTokenAsync returns the cached token while it is Valid. Otherwise
 * it runs GetValidAccessToken under a static semaphore, which seeds the cache once from refresh
 * token storage, fetches the discovery document, posts a refresh request to the token endpoint and
 * stores the result. A missing or rejected refresh token raises RefreshTokenException, and other
 * token endpoint errors raise OidcProtocolException.
 */
using System;
using Melnovo.Connect.Sdk.Core;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;

namespace Melnovo.Connect.Sdk.Authentication
{
    public class RefreshTokenConnection : BaseUserConnection
    {
        private readonly IRefreshTokenStorage _refreshTokenStorage;
        private bool _loadedFromStorage;
        /// <summary>
        /// Static, so only one refresh runs at a time across all instances in the process, not just
        /// per connection.
        /// </summary>
        private static readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        public RefreshTokenConnection(AuthenticationOptions options, HttpClient httpClient, IRefreshTokenStorage refreshTokenStorage, IConnectionTokenCache tokenCache) : base(options, httpClient, tokenCache, refreshTokenStorage)
        {
            _refreshTokenStorage = refreshTokenStorage;
        }

        public override async Task<string> GetAccessTokenAsync()
        {
            if (!TokenCache.Valid())
                await GetValidAccessToken();

            return TokenCache.Get().AccessToken;
        }

        private async Task GetValidAccessToken()
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                if (!_loadedFromStorage)
                {
                    var loadResult = await _refreshTokenStorage.LoadAsync();
                    // Set before the result is checked, so an empty store is read only once per
                    // instance.
                    _loadedFromStorage = true;
                    if (loadResult != null)
                    {
                        var accessToken = loadResult.AccessToken;
                        // No ExpiresAt is given here, so whether this entry counts as valid
                        // depends on ConnectionToken's default expiry.
                        TokenCache.Set(new ConnectionToken { RefreshToken = loadResult.RefreshToken, AccessToken = accessToken });
                    }
                }

                if (!TokenCache.Initialized())
                    throw new RefreshTokenException("No token in the cache.");

                // Checked again after the wait, so callers queued behind a refresh reuse its
                // result instead of refreshing a second time.
                if (TokenCache.Valid())
                    return;

                var cachedToken = TokenCache.Get();
                if (string.IsNullOrWhiteSpace(cachedToken.RefreshToken))
                    throw new RefreshTokenException("Cached token invalid");

                DiscoveryDocumentResponse discoveryDocument =
                    await OidcProtocolHandler.GetDiscoveryDocumentAsync(Options.Authority, Options.ValidateEndpointsInDisoveryDocument);
                // previous_token is sent only when an access token is cached, and the client
                // credentials go in the form body.
                using var request = new RefreshTokenRequest
                {
                    Address = discoveryDocument.TokenEndpoint,
                    ClientId = Options.ClientId,
                    ClientSecret = Options.ClientSecret,
                    Scope = string.Join(" ", Options.Scopes),
                    RefreshToken = cachedToken.RefreshToken,
                    ClientCredentialStyle = ClientCredentialStyle.PostBody,
                    Parameters = string.IsNullOrWhiteSpace(cachedToken.AccessToken) ? null : new Parameters { { "previous_token", cachedToken.AccessToken } }
                };

                TokenResponse tokenResponse = await HttpClient.RequestRefreshTokenAsync(request);

                if (tokenResponse.IsError)
                {
                    if (IsErrorResponse(tokenResponse, InvalidGrantError) || IsErrorResponse(tokenResponse, UnauthorizedError))
                        throw new RefreshTokenException("Refresh token has expired");

                    throw new OidcProtocolException(tokenResponse.HttpErrorReason, tokenResponse.HttpStatusCode);
                }

                if (Options.ValidateMissingContextClaims &&
                    tokenResponse.AccessToken.IsJwt(out var accessTokenJwt) &&
                    !IncludesConnectContextClaims(accessTokenJwt))
                    throw new MissingConnectClaimsException();

                // The refresh token used for this request is passed to the factory along with the
                // response.
                TokenCache.Set(ConnectionTokenFactory.Create(tokenResponse, cachedToken.RefreshToken));
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }
    }
}
