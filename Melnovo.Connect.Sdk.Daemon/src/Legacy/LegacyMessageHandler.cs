/*
 * Serves legacy pipe requests by matching each PipeMessage's content by type to a handler.
 * Handlers read and write refresh tokens in file-system storage, get or switch access tokens
 * through connections from the connection handler, validate tokens, report settings, or start a
 * shutdown. Any exception a handler throws is logged with its full inner-exception chain and
 * returned as the response object rather than rethrown. Connection calls that produce tokens run
 * on the supplied Dispatcher with a 180000 ms limit, or directly when the dispatcher is null.
 * Connection lookups use the settings handler's current Authority.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Authentication.Legacy;
using Melnovo.Connect.Sdk.Authentication.Legacy.Batch;
using Melnovo.Connect.Sdk.Authentication.Legacy.Message;
using Melnovo.Connect.Sdk.Authentication.Legacy.Settings;
using Melnovo.Connect.Sdk.Authentication.Legacy.TokenHandler;
using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;
using Melnovo.Connect.Sdk.Core;
using Melnovo.Connect.Sdk.Daemon.Factories;
using Melnovo.Connect.Sdk.Pipe;

namespace Melnovo.Connect.Sdk.Daemon.Legacy
{
    public class LegacyMessageHandler : IPipeMessageHandler
    {
        private readonly ISettingsHandler _settingsHandler;
        private readonly ITokenHandlerFactory _tokenHandlerFactory;
        private readonly IConnectionHandler _connectionHandler;
        private readonly IRefreshTokenStorageFactory _refreshTokenStorageFactory;
        private readonly IConnectLogger _logger;
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Defaults to a new Shutdown instance; the setter lets another IShutdown be used.
        /// </summary>
        public IShutdown Shutdown { get; set; } = new Shutdown();

        public LegacyMessageHandler(
            ISettingsHandler settingsHandler,
            ITokenHandlerFactory tokenHandlerFactory,
            IConnectionHandler connectionHandler,
            IRefreshTokenStorageFactory refreshTokenStorageFactory,
            IConnectLogger logger,
            Dispatcher dispatcher
        )
        {
            _settingsHandler = settingsHandler;
            _tokenHandlerFactory = tokenHandlerFactory;
            _connectionHandler = connectionHandler;
            _refreshTokenStorageFactory = refreshTokenStorageFactory;
            _logger = logger;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Synchronous entry point that blocks on HandleMessageAsync through Result. Handler
        /// exceptions are caught there, so Result hands back the Exception object as the response
        /// instead of throwing, and the send log names that exception's type. A null response, from
        /// unrecognised content, is returned without the send log entry.
        /// </summary>
        public object HandleMessage(PipeMessage request)
        {
            _logger?.LogInformation($"Received legacy: '{request.Content.GetType().Name}' request - RequestId: {request.RequestId}, ClientId {request.ClientId}");
            var response = HandleMessageAsync(request).Result;
            if (response != null)
                _logger?.LogInformation($"Sending legacy: '{response.GetType().Name}' request - RequestId: {request.RequestId}, ClientId {request.ClientId}");
            return response;
        }

        public async Task<object> HandleMessageAsync(PipeMessage message)
        {
            // Only the ping, default and catch paths assign this; every other case returns
            // directly.
            object result;
            try
            {
                var request = message.Content;
                switch (request)
                {
                    case AttachTokenRequest attachTokenRequest:
                        return await OnAttachTokenRequest(message, attachTokenRequest);
                    case GetSettingsRequest getSettingsRequest:
                        return OnGetSettingsRequest(message, getSettingsRequest);
                    case GetTokenRequest getTokenRequest:
                        return await OnGetTokenRequest(message, getTokenRequest);
                    case SwitchUserRequest switchUserRequest:
                        return await OnSwitchUserRequest(message, switchUserRequest);
                    case SwitchUserContextRequest switchUserContextRequest:
                        return await OnSwitchUserContextRequest(message, switchUserContextRequest);
                    case SwitchToAccountRequest switchToAccountRequest:
                        return await OnSwitchToAccountRequest(message, switchToAccountRequest);
                    case SwitchToSolutionRequest switchToSolutionRequest:
                        return await OnSwitchToSolutionRequest(message, switchToSolutionRequest);
                    case IntrospectTokenRequest introspectTokenRequest:
                        return await OnIntrospectTokenRequest(message, introspectTokenRequest);
                    case LoadTokensRequest loadTokensRequest:
                        return await OnLoadTokensRequest(message, loadTokensRequest);
                    case LogoutRequest logoutRequest:
                        return await OnLogoutRequest(message, logoutRequest);
                    case SaveTokensRequest saveTokensRequest:
                        return await OnSaveTokensRequest(message, saveTokensRequest);
                    case ShutdownRequest shutdownRequest:
                        return OnShutdownRequest(message, shutdownRequest);
                    // A PingResponse content is answered with a new PingResponse.
                    case PingResponse pingRequest:
                        result = OnPingRequest(message, pingRequest);
                        break;
                    default:
                        // Unrecognised content produces null, which callers get back as the
                        // response.
                        result = null;
                        break;
                }
            }
            catch (Exception error)
            {
                _logger?.LogError(error, MessageFromException(error));
                // The exception object itself becomes the reply, so the pipe caller receives it
                // instead of an error being thrown.
                result = error;
            }
            return result;
        }

        private PingResponse OnPingRequest(PipeMessage c, PingResponse _1)
        {
            return new PingResponse();
        }

        private GeneralResponse OnShutdownRequest(PipeMessage c, ShutdownRequest _1)
        {
            // Shutdown goes through the replaceable IShutdown, and then an empty GeneralResponse
            // acknowledges the request.
            Shutdown.BeginShutdown(_logger);
            return new GeneralResponse();
        }

        private async Task<GeneralResponse> OnSaveTokensRequest(PipeMessage c, SaveTokensRequest saveTokensRequest)
        {
            // Tokens are saved one at a time into non-interactive storage for each token's client.
            // If one save fails, the tokens before it stay saved, and the exception becomes the
            // response.
            foreach (var batchToken in saveTokensRequest.Tokens)
            {
                var fileSystemRefreshTokenStorage = _refreshTokenStorageFactory.CreateTokenStorage(ApplicationUsageType.NonInteractive, batchToken.Client);
                // The stored value, or an empty one when nothing loads, supplies the access token
                // whenever the batch token carries none. A save that has only a refresh token
                // therefore keeps the previously stored access token.
                var tokenData = await fileSystemRefreshTokenStorage.LoadAsync() ?? new RefreshTokenStorageValue();

                await fileSystemRefreshTokenStorage.SaveAsync(new RefreshTokenStorageValue
                {
                    RefreshToken = batchToken.Key,
                    AccessToken = batchToken.AccessToken ?? tokenData.AccessToken
                });
            }

            return new GeneralResponse();
        }

        private async Task<object> OnLoadTokensRequest(PipeMessage c, LoadTokensRequest _1)
        {
            // No client id is passed, and the result is cast to IBatchRefreshTokenStorage; a
            // storage without that interface makes the cast throw InvalidCastException.
            var tokenStorage = _refreshTokenStorageFactory.CreateTokenStorage(ApplicationUsageType.NonInteractive);

            var tokens  = await ((IBatchRefreshTokenStorage)tokenStorage).GetAllRefreshTokens();
            // Each stored entry's ApplicationId is reported back as the batch token's Client.
            return new LoadTokensResponse(tokens.Select(tokenData => new BatchToken
            {
                RefreshToken    = tokenData.RefreshToken,
                AccessToken     = tokenData.AccessToken,
                Client          = tokenData.ApplicationId
            }));
        }

        private async Task<object> OnIntrospectTokenRequest(PipeMessage c, IntrospectTokenRequest introspectTokenRequest)
        {
            // The handler is created and then validates with the same token, scope and scope
            // secret, and its authentication data is returned unchanged.
            var tokenHandler = _tokenHandlerFactory.Create(introspectTokenRequest.AccessToken, introspectTokenRequest.Scope, introspectTokenRequest.ScopeSecret);
            var authenticationData = await tokenHandler.ValidateToken(introspectTokenRequest.AccessToken, introspectTokenRequest.Scope, introspectTokenRequest.ScopeSecret);

            return new IntrospectTokenResponse
            {
                AuthenticationData = authenticationData
            };
        }

        private GetSettingsResponse OnGetSettingsRequest(PipeMessage c, GetSettingsRequest _1)
        {
            // Settings are reloaded on every request, and only Authority and Stage are copied into
            // the reply.
            _settingsHandler.RefreshSettings();
            var setting = _settingsHandler.Setting;

            return new GetSettingsResponse
            {
                Settings = new Dictionary<string,string>
                {
                    { "Authority", setting.Authority },
                    { "Stage", setting.Stage }
                }
            };
        }

        /// <summary>
        /// Runs fn on the dispatcher's thread and waits up to timeoutMilliseconds for the Task it
        /// returns. BeginInvoke queues fn; operation.Task completes once fn has returned its Task,
        /// and operation.Result is that Task&lt;T&gt;, which is awaited for the value. With a null
        /// dispatcher, fn runs on the caller's context and no timeout applies.
        /// </summary>
        private static async Task<T> DispatchTaskAsync<T>(Dispatcher dispatcher, Func<Task<T>> fn, int timeoutMilliseconds)
        {
            if (dispatcher == null)
                return await fn();

            using var cts = new CancellationTokenSource(timeoutMilliseconds);
            var operation = dispatcher.BeginInvoke(fn);
            var work = Task.Run(async () =>
                {
                    await operation.Task;
                    return await (Task<T>)operation.Result;
                },
                cts.Token);
            // The work races a plain delay. With 180000, if the token call is still pending after
            // 180 seconds, the caller gets a TimeoutException.
            if (await Task.WhenAny(work, Task.Delay(timeoutMilliseconds)) != work)
                throw new TimeoutException();
            return await work;
        }

        private Task<object> OnSwitchUserContextRequest(PipeMessage message, SwitchUserContextRequest switchUserContextRequest)
        {
            // The switch handlers cast the connection to ISwitchUserConnection. A connection
            // without that interface throws InvalidCastException, which HandleMessageAsync returns
            // as the response.
            return OnGetAccessTokenRequest(switchUserContextRequest, connection => ((ISwitchUserConnection)connection).SwitchUserContextAsync());
        }

        private Task<object> OnSwitchUserRequest(PipeMessage message, SwitchUserRequest switchUserRequest)
        {
            return OnGetAccessTokenRequest(switchUserRequest, connection => ((ISwitchUserConnection)connection).SwitchUserAsync());
        }

        private Task<object> OnSwitchToAccountRequest(PipeMessage message, SwitchToAccountRequest switchToAccountRequest)
        {
            return OnGetAccessTokenRequest(switchToAccountRequest, connection => ((ISwitchUserConnection)connection).SwitchToAccountAsync(switchToAccountRequest.AccountId, switchToAccountRequest.ForceHint));
        }

        private Task<object> OnSwitchToSolutionRequest(PipeMessage message, SwitchToSolutionRequest switchToSolutionRequest)
        {
            return OnGetAccessTokenRequest(switchToSolutionRequest, connection => ((ISwitchUserConnection)connection).SwitchToSolutionAsync(switchToSolutionRequest.SolutionId, switchToSolutionRequest.ForceHint));
        }

        private Task<object> OnGetTokenRequest(PipeMessage c, GetTokenRequest getTokenRequest)
        {
            return OnGetAccessTokenRequest(getTokenRequest, connection => connection.GetAccessTokenAsync());
        }
        
        /// <summary>
        /// Shared path for token and switch requests. The connection handler supplies the
        /// connection for the client details and connection id against the current Authority. The
        /// given delegate runs through DispatchTaskAsync with a 180000 ms limit. The reply pairs
        /// the resulting access token with the refresh token and expiry from the connection's token
        /// cache.
        /// </summary>
        private async Task<object> OnGetAccessTokenRequest<TRequest>(TRequest request, Func<IUserConnection, Task<string>> getAccessToken) where TRequest:IClientDetailsMessage
        {
            // Stored refresh tokens serve the request unless the client asks for a sign-in.
            var usageType = request.AuthRefreshTokens ? ApplicationUsageType.NonInteractive : ApplicationUsageType.InteractiveLocal;
            var connectionDetails = await _connectionHandler.GetConnectionDetails(usageType, request.ClientDetails, request.ConnectionId, _settingsHandler.Setting.Authority);

            var accessToken = await DispatchTaskAsync(_dispatcher, () => getAccessToken(connectionDetails.Connection), 180000);
            // The cache is read only after the delegate has finished, so its values are the ones
            // present after that call.
            var authenticationData = new AuthenticationData
            {
                AccessToken = accessToken,
                RefreshToken = connectionDetails.TokenCache.RefreshTokenLegacy,
                AccessTokenExpiresAt = connectionDetails.TokenCache.ExpiryTime,
                Success = true
            };

            return new GetTokenResponse
            {
                ConnectionId = request.ConnectionId,
                AuthenticationData = authenticationData
            };
        }

        /// <summary>
        /// Walks the InnerException chain and writes one line per level, outermost first. For
        /// example, a wrapper exception around one inner exception yields two lines.
        /// </summary>
        private static string MessageFromException(Exception ex)
        {
            var message = new StringBuilder();

            while (ex is not null)
            {
                message.AppendLine(ex.Message);
                ex = ex.InnerException;
            }

            return message.ToString();
        }


        private async Task<object> OnAttachTokenRequest(PipeMessage c, AttachTokenRequest attachTokenRequest)
        {
            // The supplied tokens are saved to this client's non-interactive storage before the
            // connection is looked up, so they are already in storage when the connection is used.
            var fileSystemRefreshToken = _refreshTokenStorageFactory.CreateTokenStorage(ApplicationUsageType.NonInteractive, attachTokenRequest.ClientDetails.ClientId);
            await fileSystemRefreshToken.SaveAsync(new RefreshTokenStorageValue { RefreshToken = attachTokenRequest.RefreshToken, AccessToken = attachTokenRequest.AccessToken });

            var authenticationDetails = attachTokenRequest.ClientDetails;
            var connectionDetails = await _connectionHandler.GetConnectionDetails(ApplicationUsageType.NonInteractive, authenticationDetails, attachTokenRequest.ConnectionId, _settingsHandler.Setting.Authority);

            // The reply's refresh token is read back from storage here, before the access token
            // request below runs.
            var tokenData = await fileSystemRefreshToken.LoadAsync();
            var authenticationData = new AuthenticationData
            {
                AccessToken = await DispatchTaskAsync(_dispatcher, ()=>connectionDetails.Connection.GetAccessTokenAsync(), 180000),
                RefreshToken = tokenData.RefreshToken,
                AccessTokenExpiresAt = connectionDetails.TokenCache.ExpiryTime,
                Success = true
            };

            return new GetTokenResponse
            {
                ConnectionId = attachTokenRequest.ConnectionId,
                AuthenticationData = authenticationData
            };
        }

        private async Task<object> OnLogoutRequest(PipeMessage c, LogoutRequest logoutRequest)
        {
            // Only the client id comes from the request; the redirect URI and the openid and
            // offline_access scopes are fixed.
            var authenticationDetails = new ClientDetails()
            {
                ClientId = logoutRequest.ClientId,
                RedirectUri = new Uri($"partial://partial/"),
                Scopes = new [] { "openid", "offline_access" }
            };

            var connectionDetails = await _connectionHandler.GetConnectionDetails(ApplicationUsageType.InteractiveLocal, authenticationDetails, logoutRequest.ConnectionId, _settingsHandler.Setting.Authority);

            // Only a UserConnection is logged out. A null result or any other connection type goes
            // straight to the LogoutResponse.
            if (connectionDetails?.Connection is UserConnection connection)
            {
                try
                {
                    // LogoutAsync yields no value, so the lambda returns 0 to fit
                    // DispatchTaskAsync's Task<T> signature.
                    await DispatchTaskAsync(_dispatcher, async () =>
                                                               { await connection.LogoutAsync(); return 0;},180000);
                }
                finally
                {
                    // The connection details are removed from the handler's cache whether logout
                    // succeeds, throws or times out, and any exception still propagates.
                    _connectionHandler.ConnectionCacheDetails.Remove(connectionDetails);
                }
            }

            return new LogoutResponse();
        }
    }
}
