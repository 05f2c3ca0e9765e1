using System;
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// A user-browser driven connection to Connect
    /// </summary>
    public class UserConnection : BaseUserConnection, ISwitchUserConnection
    {
        private readonly ILoginDialog _loginDialog;
        private readonly IRefreshTokenStorage _refreshTokenStorage;
        /// <summary>
        /// Set on the first pass through the semaphore even if storage returns null, so storage is
        /// read at most once per instance.
        /// </summary>
        private bool _loadedFromStorage = false;
        /// <summary>
        /// Static, so one gate covers every UserConnection in the process, and only one login
        /// dialog or refresh runs at a time.
        /// </summary>
        private static readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// User Connection ctor
        /// </summary>
        /// <param name="options">The authentication options for this user connection</param>
        /// <param name="httpClient">An HTTP client used in communication with the identity provider</param>
        /// <param name="loginDialog">A dialog for user log in with the configured identity provider</param>
        /// <param name="refreshTokenStorage">A storage for refresh tokens</param>
        /// <param name="tokenCache">Cache Storage for connection tokens</param>
        public UserConnection(AuthenticationOptions options, HttpClient httpClient, ILoginDialog loginDialog, IRefreshTokenStorage refreshTokenStorage, IConnectionTokenCache tokenCache)
            : base(options, httpClient, tokenCache, refreshTokenStorage)
        {
            _loginDialog = loginDialog;
            _refreshTokenStorage = refreshTokenStorage;
        }

        /// <inheritdoc/>
        public override async Task<string> GetAccessTokenAsync()
        {
            // The refresh and login path below runs only when the cache is not valid; a valid
            // cache returns without waiting on the semaphore.
            if (!TokenCache.Valid())
            {
                // By making getting/refreshing the credentials serialized, if there is a flood of threads 
                // that all get through the first "valid" check, they will find the cache populated by the first thread once they
                // execute and not proceed to redundantly query for new tokens
                await semaphoreSlim.WaitAsync();
                try
                {
                    // The first time we execute try to read from storage
                    if (!_loadedFromStorage)
                    {
                        var httpToken = await _refreshTokenStorage.LoadAsync();
                        _loadedFromStorage = true;

                        if (httpToken != null)
                        {
                            // A stored token is loaded without an expiry, so the Valid check below
                            // decides whether it can be used directly or needs a refresh.
                            TokenCache.Set(new ConnectionToken { RefreshToken = httpToken.RefreshToken, AccessToken = httpToken.AccessToken });
                        }
                    }

                    // re-evaluate validity once the thread has obtained the semaphore, the prior threads may have already logged in the user
                    if (!TokenCache.Initialized())
                    {
                        return await InitializeTokenCacheFromLoginAsync();
                    }

                    if (!TokenCache.Valid())
                    {
                        var disco = await OidcProtocolHandler.GetDiscoveryDocumentAsync(Options.Authority, Options.ValidateEndpointsInDisoveryDocument);
                        var cachedToken = TokenCache.Get();

                        // Without a refresh token the only way to get new tokens is an interactive
                        // login.
                        if (string.IsNullOrWhiteSpace(cachedToken.RefreshToken))
                        {
                            return await InitializeTokenCacheFromLoginAsync(disco);
                        }

                        using (var request = new RefreshTokenRequest
                        {
                            Address = disco.TokenEndpoint,
                            ClientId = Options.ClientId,
                            ClientSecret = Options.ClientSecret,
                            ClientCredentialStyle = ClientCredentialStyle.PostBody,
                            Scope = string.Join(" ", Options.Scopes),
                            RefreshToken = cachedToken.RefreshToken,
                            Parameters = !string.IsNullOrWhiteSpace(cachedToken.AccessToken)
                            ? new Parameters() { { "previous_token", cachedToken.AccessToken } }
                                : null
                        })
                        {
                            var tokenResponse = await HttpClient.RequestRefreshTokenAsync(request);

                            if (tokenResponse.IsError)
                            {
                                // Only invalid_grant and unauthorized errors fall back to the
                                // login dialog; any other error throws to the caller.
                                if (IsErrorResponse(tokenResponse, InvalidGrantError) || IsErrorResponse(tokenResponse, UnauthorizedError))
                                {
                                    // just fallback to interactive if we cannot refresh
                                    return await InitializeTokenCacheFromLoginAsync(disco);
                                }

                                throw new OidcProtocolException(tokenResponse.HttpErrorReason, tokenResponse.HttpStatusCode);
                            }

                            // With ValidateMissingContextClaims on, a refreshed JWT that lacks the
                            // Connect context claims is discarded and the user is asked to log in
                            // again.
                            if (Options.ValidateMissingContextClaims && StringExtensions.IsJwt(tokenResponse.AccessToken, out var jwt) && !IncludesConnectContextClaims(jwt))
                            {
                                // If we have the wrong claims in the token prompt for login
                                return await InitializeTokenCacheFromLoginAsync(disco);
                            }
                           
                            // The old refresh token is passed along so it can still be kept when
                            // the response does not include a new one.
                            TokenCache.Set(ConnectionTokenFactory.Create(tokenResponse, cachedToken.RefreshToken));
                        }
                    }

                }
                finally
                {
                    semaphoreSlim.Release();
                }
            }

            return TokenCache.Get().AccessToken;
        }

        /// <inheritdoc/>
        public override async Task LogoutAsync() 
        {
            await base.LogoutAsync();
            // The base logout runs first, then the dialog's logout.
            await _loginDialog.LogoutAsync(this);
        }

        /// <summary>
        /// Shows the login dialog popup to acquire tokens from user log in
        /// </summary>
        /// <returns>The access token</returns>
        private async Task<string> InitializeTokenCacheFromLoginAsync(DiscoveryDocumentResponse disco = null)
        {
            // Returns null when no token is obtained, and this becomes a LoginException.
            var loginToken = await _loginDialog.OpenAsync(false, disco);
            if (loginToken == null)
            {
                throw new LoginException();
            }

            TokenCache.Set(loginToken);
            return TokenCache.Get().AccessToken;
        }

        /// <summary>
        /// Unlike GetAccessTokenAsync, the switch methods skip the semaphore and always open the
        /// dialog, overwriting whatever token is cached.
        /// </summary>
        public async Task<string> SwitchUserContextAsync()
        {
            var loginDialogOptions = new LoginDialogOpenOptions
            {
                PromptContext = true
            };

            return await LoginAsync(loginDialogOptions);
        }
        
        public async Task<string> SwitchUserAsync()
        {
            var loginDialogOptions = new LoginDialogOpenOptions
            {
                Prompt = true
            };

            return await LoginAsync(loginDialogOptions);
        }
        
        public async Task<string> SwitchToAccountAsync(string hint, bool force = false)
        {
            var loginDialogOptions = new LoginDialogOpenOptions
            {
                AccountHint = hint,
                ForceHints = force
            };

            return await LoginAsync(loginDialogOptions);
        }
        
        public async Task<string> SwitchToSolutionAsync(string hint, bool force = false)
        {
            var loginDialogOptions = new LoginDialogOpenOptions
            {
                SolutionHint = hint,
                ForceHints = force
            };

            return await LoginAsync(loginDialogOptions);
        }

        private async Task<string> LoginAsync(LoginDialogOpenOptions options)
        {
            // A null result means no token was obtained, so LoginException is thrown and the
            // cached token is left unchanged.
            var loginToken = await _loginDialog.OpenAsync(options);
            if (loginToken == null)
            {
                throw new LoginException();
            }

            TokenCache.Set(loginToken);
            return TokenCache.Get().AccessToken;
        }
    }
}
