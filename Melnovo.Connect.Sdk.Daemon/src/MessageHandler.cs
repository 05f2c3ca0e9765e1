/*
 * Answers pipe requests from clients by creating and using authentication connections for each
 * client. Options requests create a connection through the factory and store it under the client
 * ID and usage type. Later token, header, end-session URL, user and store requests look that
 * connection up and call it. Refresh requests use the NonInteractive connection and User requests
 * use the InteractiveLocal one, so a client must send the matching options request first. Failures
 * are caught and returned as a BaseResponse carrying an error message instead of being thrown to
 * the pipe.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Authentication.Daemon.Messages;
using Melnovo.Connect.Sdk.Authentication.Legacy;
using Melnovo.Connect.Sdk.Core;
using Melnovo.Connect.Sdk.Daemon.Factories;
using Melnovo.Connect.Sdk.Pipe;
using Melnovo.Connect.Sdk.Winforms.Edge;

namespace Melnovo.Connect.Sdk.Daemon
{
    public class MessageHandler : IPipeMessageHandler
    {
        /// <summary>
        /// Keyed by ConnectionKey, so each client can hold at most one NonInteractive and one
        /// InteractiveLocal connection at once. This class never removes entries.
        /// </summary>
        private readonly ConcurrentDictionary<string, IConnection> _connections =
            new ConcurrentDictionary<string, IConnection>();

        private readonly IConnectionFactory _connectionFactory;
        private readonly IConnectLogger _logger;
        private readonly IShutdown _shutdown;

        public MessageHandler(IConnectionFactory connectionFactory, IShutdown shutdown, IConnectLogger logger)
        {
            _connectionFactory = connectionFactory;
            // Only shutdown is checked for null. A null connectionFactory or logger fails later,
            // when first used.
            _shutdown = shutdown ?? throw new ArgumentNullException(nameof(shutdown));
            _logger = logger;
        }

        /// <summary>
        /// Content that is not a BaseRequest gets null. Otherwise the caller's thread waits on
        /// .Result until the request finishes. HandleRequestAsync catches every exception, so
        /// failures come back as a response object.
        /// </summary>
        public object HandleMessage(PipeMessage request)
        {
            var content = request.Content;
            return content is BaseRequest
                ? HandleRequestAsync(request).Result
                : null;
        }

        private async Task<object> HandleRequestAsync(PipeMessage message)
        {
            try
            {
                var request = message.Content;

                // Logged before dispatch, so even failing requests leave a trace with their type
                // name.
                _logger.LogInformation($"'{request.GetType().Name}' request for client {message.ClientId}");

                switch (request)
                {
                    // BeginShutdown only starts a timer and returns, so the ShutdownResponse is
                    // still returned.
                    case ShutdownRequest _:
                        _shutdown.BeginShutdown(_logger);
                        return new ShutdownResponse();
                    // IsNewConnection is false when this client already has a NonInteractive
                    // connection. The existing one is then kept.
                    case RefreshOptionsRequest refreshOptionsRequest:
                        return new OptionsResponse()
                        {
                            IsNewConnection = await TryAddConnectionAsync(
                                message.ClientId,
                                refreshOptionsRequest.Options,
                                ApplicationUsageType.NonInteractive)
                        };
                    // The login options start from the request's Options, and the dialog fields
                    // are copied over them. UseDispatcher is set to true for the interactive
                    // connection.
                    case UserOptionsRequest userOptionsRequest:
                        return new OptionsResponse()
                        {
                            IsNewConnection = await TryAddConnectionAsync(
                                message.ClientId,
                                new LoginDialogOptions(userOptionsRequest.Options)
                                {
                                    RedirectUri = userOptionsRequest.DialogOptions.RedirectUri,
                                    Extra = userOptionsRequest
                                        .DialogOptions.Extra,
                                    LoginHint = userOptionsRequest
                                        .DialogOptions.LoginHint,
                                    ForceHints = userOptionsRequest
                                        .DialogOptions.ForceHints,
                                    AccountHint = userOptionsRequest
                                        .DialogOptions.AccountHint,
                                    SolutionHint = userOptionsRequest
                                        .DialogOptions.SolutionHint,
                                    Connection = userOptionsRequest
                                        .DialogOptions.Connection,
                                    AdditionalLogoutUri = userOptionsRequest.DialogOptions.AdditionalLogoutUri,
                                    UseDispatcher = true
                                },
                                ApplicationUsageType.InteractiveLocal)
                        };
                }

                // Any other request needs a connection that already exists.
                return await HandleConnectionRequest(message);
            }
            catch (Exception ex)
            {
                // Each nested exception adds one line. An outer "A" wrapping an inner "B" for
                // client "c1" gives "Error handling request for client c1", then "A", then "B",
                // each on its own line.
                string errorMessage = $"Error handling request for client {message.ClientId}";
                for (var e = ex; e != null; e = e.InnerException)
                {
                    errorMessage += "\n" + e.Message;
                }

                _logger.LogError(ex, errorMessage);

                // The full message chain goes back to the client in ErrorMessage as well as into
                // the log.
                return new BaseResponse()
                {
                    ErrorMessage = errorMessage
                };
            }
        }

        /// <summary>
        /// The factory is called before TryAdd. If the key already exists, TryAdd returns false,
        /// the stored connection stays, and the newly created one is not kept.
        /// </summary>
        private async Task<bool> TryAddConnectionAsync(
            string clientId,
            AuthenticationOptions options,
            ApplicationUsageType usageType)
        {
            return _connections.TryAdd(ConnectionKey(clientId, usageType), await _connectionFactory.CreateAsync(options, usageType));
        }

        /// <summary>
        /// The enum appears by name. Client "abc" with NonInteractive gives "abc+NonInteractive".
        /// </summary>
        private static string ConnectionKey(string clientId, ApplicationUsageType usageType)
        {
            return $"{clientId}+{usageType}";
        }

        /// <summary>
        /// A missing entry throws here. HandleRequestAsync then turns it into an error response for
        /// the client.
        /// </summary>
        private IConnection GetConnection(string clientId, ApplicationUsageType usageType)
        {
            if (!_connections.TryGetValue(ConnectionKey(clientId, usageType), out IConnection connection))
            {
                throw new Exception("Connection missing for client ID: " + clientId);
            }

            return connection;
        }

        /// <summary>
        /// Refresh requests go to the NonInteractive connection and User requests to the
        /// InteractiveLocal one. A request type not listed leaves response null, which is returned
        /// without a log line.
        /// </summary>
        private async Task<BaseResponse> HandleConnectionRequest(PipeMessage message)
        {
            BaseResponse response = null;

            var request = (BaseRequest)message.Content;

            switch (request)
            {
                case RefreshAccessTokenRequest _:
                    response = new AccessTokenResponse()
                    {
                        AccessToken = await this.GetResponseAsync<string>(
                            ApplicationUsageType.NonInteractive,
                            message,
                            c =>
                            {
                                return c.GetAccessTokenAsync();
                            })
                    };
                    break;
                case RefreshAuthorizationHeaderRequest _:
                    response = new AuthorizationHeaderResponse()
                    {
                        AuthorizationHeader = await this.GetResponseAsync<string>(
                            ApplicationUsageType.NonInteractive,
                            message,
                            c =>
                            {
                                return c.GetAuthorizationHeaderAsync();
                            })
                    };
                    break;
                // The cast to IUserConnection throws InvalidCastException if the stored connection
                // lacks it. HandleRequestAsync reports that as an error.
                case RefreshEndSessionUrlRequest endSessionUrlRequest:
                    response = new EndSessionUrlResponse()
                    {
                        Url = await this.GetResponseAsync<Uri>(ApplicationUsageType.NonInteractive,
                            message,
                            c => ((IUserConnection)c).GetEndSessionUrlAsync(
                                endSessionUrlRequest.Confirm))
                    };
                    break;
                case RefreshUserRequest _:
                    // The ClaimsPrincipal from the connection is wrapped directly in the
                    // UserResponse.
                    response = new UserResponse(await this.GetResponseAsync<System.Security.Claims.ClaimsPrincipal>(
                        ApplicationUsageType.NonInteractive,
                        message,
                        c => ((IUserConnection)c).GetUserAsync()));
                    break;
                case RefreshStoreRequest _:
                    // StoreAsync is awaited, so the reply is sent after storing finishes and
                    // any error from storing is reported to the client.
                    response = await this.GetResponseAsync<StoreResponse>(
                        ApplicationUsageType.NonInteractive,
                        message,
                        async c =>
                        {
                            await ((IRestorableConnection)c).StoreAsync();
                            return new StoreResponse();
                        });
                    break;
                case UserAccessTokenRequest _:
                    response = new AccessTokenResponse()
                    {
                        AccessToken = await this.GetResponseAsync<string>(
                            ApplicationUsageType.InteractiveLocal,
                            message,
                            c =>
                            {
                                return c.GetAccessTokenAsync();
                            })
                    };
                    break;
                case UserAuthorizationHeaderRequest _:
                    response = new AuthorizationHeaderResponse()
                    {
                        AuthorizationHeader = await this.GetResponseAsync<string>(
                            ApplicationUsageType.InteractiveLocal,
                            message,
                            c =>
                            {
                                return c.GetAuthorizationHeaderAsync();
                            })
                    };
                    break;
                case UserEndSessionUrlRequest endSessionUrlRequest:
                    response = new EndSessionUrlResponse()
                    {
                        Url = await this.GetResponseAsync<Uri>(
                            ApplicationUsageType.InteractiveLocal,
                            message,
                            c => ((IUserConnection)c).GetEndSessionUrlAsync(
                                endSessionUrlRequest.Confirm))
                    };
                    break;
                case UserRequest _:
                    response = new UserResponse(await this.GetResponseAsync<System.Security.Claims.ClaimsPrincipal>(
                        ApplicationUsageType.InteractiveLocal,
                        message,
                        c => ((IUserConnection)c).GetUserAsync()));
                    break;
                // Same as the RefreshStoreRequest case, but it uses the InteractiveLocal
                // connection.
                case UserStoreRequest _:
                    response = await this.GetResponseAsync<StoreResponse>(ApplicationUsageType.InteractiveLocal,
                        message,
                        async c =>
                        {
                            await ((IRestorableConnection)c).StoreAsync();
                            return new StoreResponse();
                        });
                    break;
            }

            // Logs only requests that matched a case above.
            if (response != null)
            {
                _logger.LogInformation(
                    $"{response.GetType().Name} response to {request.GetType().Name} request for a client {message.ClientId}");
            }

            return response;
        }

        /// <summary>
        /// Shared by every connection request: it finds the connection for the message's client and
        /// usage type, logs the connection's concrete type, then awaits the action on it.
        /// </summary>
        private async Task<TResponse> GetResponseAsync<TResponse>(
            ApplicationUsageType usageType,
            PipeMessage message,
            Func<IConnection, Task<TResponse>> action)
        {
            var connection = GetConnection(message.ClientId, usageType);
            if (connection is null)
            {
                throw new NullReferenceException(
                    $"{usageType} connection not found for client '{message.ClientId}'");
            }

            _logger.LogInformation(
                $"'{message.Content.GetType().Name}' request handled by {connection.GetType().FullName} connection for client ID {message.ClientId}");

            // The action's exceptions pass straight up to HandleRequestAsync's catch.
            return await action(connection);
        }
    }
}
