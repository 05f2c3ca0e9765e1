using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Core;
using IdentityModel.Client;

namespace Melnovo.Connect.Sdk.Authentication
{
    /// <summary>
    /// A service (non-browser driven user) to service connection
    /// </summary>
    public class ServiceToServiceConnection : IConnection, IServiceToServiceConnection
    {
        /// <summary>
        /// Tokens are kept per audience id; a null or "Default" id maps to the configured default
        /// audience and scopes.
        /// </summary>
        private readonly IServiceConnectionTokenCache _tokenCache;
        private readonly OidcProtocolHandler _oidcProtocolHandler;
        private readonly IConnectLogger _logger;
        private readonly AuthenticationOptions _options;

        /// <summary>
        /// Service to Service Connection ctor
        /// </summary>
        /// <param name="options">The authentication options for this service connection</param>
        /// <param name="httpClient">An HTTP client used in communication with the identity provider</param>
        /// <param name="tokenCache">The cache to store this connection's tokens</param>
        /// <param name="logger">Logger used internally by the SDK</param>
        public ServiceToServiceConnection(AuthenticationOptions options, HttpClient httpClient, IServiceConnectionTokenCache tokenCache, IConnectLogger logger)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
            // Runs only after options is known to be non-null, so a null options argument gets the
            // ArgumentNullException first.
            ValidateOptions(options);
            _tokenCache = tokenCache ?? throw new ArgumentNullException(nameof(tokenCache));
            _oidcProtocolHandler = new OidcProtocolHandler(httpClient ?? throw new ArgumentNullException(nameof(httpClient)));
            // Logger is not null-checked, yet every GetAccessTokenAsync call writes to it.
            _logger = logger;
        }

        public async Task<string> GetAccessTokenAsync()
        {
            return await GetAccessTokenAsync(null);
        }

        /// <summary>
        /// A null or "Default" audienceId uses Options.Audience and Options.Scopes; any other id
        /// must be a key in AdditionalAudiences or the request fails.
        /// </summary>
        public async Task<string> GetAccessTokenAsync(string audienceId)
        {
            _logger.LogDebug($"GetAccessTokenAsync for client {_options.ClientId}");
            if (!_tokenCache.Valid(audienceId))
            {
                _logger.LogDebug($"GetAccessTokenAsync access token cache not valid for {_options.ClientId}");
                // By making getting/refreshing the credentials serialized, if there is a flood of threads 
                // that all get through the first "valid" check, they will find the cache populated by the first thread once they
                // execute and not proceed to redundantly query for new tokens
                await semaphoreSlim.WaitAsync();
                try
                {
                    // re-evaluate validity once the thread has obtained the semaphore, the prior threads may have already refreshed the tokens
                    if (!_tokenCache.Valid(audienceId))
                    {
                        _logger.LogDebug($"GetAccessTokenAsync inside Semaphore access token cache not valid for {_options.ClientId}");
	
	                    // Audience and scopes are resolved before the discovery call, so an
	                    // unknown audience id throws before any network traffic.
	                    var parameters = new Parameters();
                        var audience = GetAudience(audienceId);
                        var scopes = GetScopes(audienceId);
	                    // An empty default audience sends no audience parameter, leaving the
	                    // token's audience up to the identity provider.
	                    if (!string.IsNullOrWhiteSpace(audience))
	                    {
		                    parameters.Add("audience", audience);
	                    }
                        _logger.LogDebug($"GetAccessTokenAsync get disco from {_options.Authority}");
	                    var disco = await _oidcProtocolHandler.GetDiscoveryDocumentAsync(_options.Authority, _options.ValidateEndpointsInDisoveryDocument);
	                    using (var request = new ClientCredentialsTokenRequest
	                    {
		                    Address = disco.TokenEndpoint,
		                    ClientId = _options.ClientId,
		                    ClientSecret = _options.ClientSecret,
		                    ClientCredentialStyle = ClientCredentialStyle.PostBody,
		                    Scope = string.Join(" ", scopes),
		                    Parameters = parameters
	                    })
	                    {
                            _logger.LogDebug($"GetAccessTokenAsync get access token using client credentials for {_options.ClientId}");
		                    TokenResponse tokenResponse = await _oidcProtocolHandler.RequestClientCredentialsTokenAsync(request);
							// The token is cached under the caller's id as given, so null and
							// "Default" are separate cache keys even though both resolve to the
							// same audience.
							var value = ConnectionTokenFactory.Create(tokenResponse);
		                    _tokenCache.Set(value, audienceId);

                            _logger.LogInformation($"GetAccessTokenAsync successfully got access token for client {_options.ClientId}");
						}
	                }
                }
                finally
                {
                    semaphoreSlim.Release();
                }
            }

            // Read after the semaphore is released; this relies on the cache keeping the entry
            // valid between the Set and this Get.
            return _tokenCache.Get(audienceId).AccessToken;
        }

        /// <summary>
        /// Here the audience string is the requested audience and, with the scopes, the cache key;
        /// scopes are passed through unchanged as a space-separated string.
        /// </summary>
        public async Task<string> GetAccessTokenAsync(string audience, string scopes)
        {
            // Both arguments must be non-blank; whitespace also gets ArgumentNullException.
            if (string.IsNullOrWhiteSpace(audience))
            {
                throw new ArgumentNullException(nameof(audience));
            }
            
            if (string.IsNullOrWhiteSpace(scopes))
            {
                throw new ArgumentNullException(nameof(scopes));
            }

            _logger.LogDebug($"GetAccessTokenAsync for client {_options.ClientId}, audience - {audience}, scopes - {scopes}");

            // The key joins audience and scopes with a line break, so it stays apart from the
            // audience ids and from other scopes for the same audience.
            var cacheKey = audience + "\n" + scopes;
            if (!_tokenCache.Valid(cacheKey))
            {
                _logger.LogDebug($"GetAccessTokenAsync access token cache not valid for {_options.ClientId}");
                // By making getting/refreshing the credentials serialized, if there is a flood of threads 
                // that all get through the first "valid" check, they will find the cache populated by the first thread once they
                // execute and not proceed to redundantly query for new tokens
                await semaphoreSlim.WaitAsync();
                try
                {
                    // re-evaluate validity once the thread has obtained the semaphore, the prior threads may have already refreshed the tokens
                    if (!_tokenCache.Valid(cacheKey))
                    {
                        _logger.LogDebug($"GetAccessTokenAsync inside Semaphore access token cache not valid for {_options.ClientId}");
	
	                    var parameters = new Parameters();
	                    parameters.Add("audience", audience);
                        _logger.LogDebug($"GetAccessTokenAsync get disco from {_options.Authority}");
	                    var disco = await _oidcProtocolHandler.GetDiscoveryDocumentAsync(_options.Authority, _options.ValidateEndpointsInDisoveryDocument);
	                    using (var request = new ClientCredentialsTokenRequest
	                    {
		                    Address = disco.TokenEndpoint,
		                    ClientId = _options.ClientId,
		                    ClientSecret = _options.ClientSecret,
		                    ClientCredentialStyle = ClientCredentialStyle.PostBody,
		                    Scope = scopes,
		                    Parameters = parameters
	                    })
	                    {
                            _logger.LogDebug($"GetAccessTokenAsync get access token using client credentials for {_options.ClientId}");
		                    TokenResponse tokenResponse = await _oidcProtocolHandler.RequestClientCredentialsTokenAsync(request);
							var value = ConnectionTokenFactory.Create(tokenResponse);
		                    _tokenCache.Set(value, cacheKey);

                            _logger.LogInformation($"GetAccessTokenAsync successfully got access token for client {_options.ClientId}");
						}
	                }
                }
                finally
                {
                    semaphoreSlim.Release();
                }
            }

            return _tokenCache.Get(cacheKey).AccessToken;
        }

        public async Task<string> GetAuthorizationHeaderAsync()
        {
            return await GetAuthorizationHeaderAsync(null);
        }

        public async Task<string> GetAuthorizationHeaderAsync(string audienceId)
        {
            var at = await GetAccessTokenAsync(audienceId);
            return $"Bearer {at}";
        }

        /// <summary>
        /// Unknown non-default ids throw InvalidAudienceException instead of falling back to the
        /// default audience.
        /// </summary>
        private string GetAudience(string audienceId)
        {
            if (IsDefaultAudience(audienceId))
            {
                return _options.Audience;
            }
            
            // The double negation is true only when AdditionalAudiences is non-null and contains
            // the key.
            if (!(_options.AdditionalAudiences?.ContainsKey(audienceId) != true))
            {
                return _options.AdditionalAudiences[audienceId];
            }

            throw new InvalidAudienceException(audienceId + " not found");
        }
        
        /// <summary>
        /// Unlike audiences, an unknown id yields an empty scope list, which Join turns into an
        /// empty Scope string.
        /// </summary>
        private IEnumerable<string> GetScopes(string audienceId)
        {
            if (IsDefaultAudience(audienceId))
            {
                return _options.Scopes;
            }

            if (!(_options.AdditionalScopes?.ContainsKey(audienceId) != true))
            {
                return _options.AdditionalScopes[audienceId];
            }

            var noScopes = new List<string>();
            return noScopes;
        }
        
        private static bool IsDefaultAudience(string audienceId)
        {
	        // Null counts as default, because the null-conditional result is null and null !=
	        // false.
	        return audienceId?.Equals("Default", StringComparison.OrdinalIgnoreCase) != false;
        }

        /// <summary>
        /// Static, so one gate is shared by every instance and audience: a slow fetch for one
        /// client delays token fetches for all others in the process.
        /// </summary>
        private static readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        private static void ValidateOptions(AuthenticationOptions options)
        {
            if (string.IsNullOrWhiteSpace(options.Authority)) 
            {
                throw new ArgumentException(nameof(options.Authority));
            }

            if (string.IsNullOrWhiteSpace(options.ClientId))
            {
                throw new ArgumentException(nameof(options.ClientId));
            }

            // Default scopes must be non-empty; audience and secret are not checked here.
            if (options.Scopes == null || !options.Scopes.Any())
            {
	            throw new ArgumentException(nameof(options.Scopes));
            }
        }
    }
}
