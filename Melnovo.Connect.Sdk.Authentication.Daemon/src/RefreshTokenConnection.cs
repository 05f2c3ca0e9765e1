/*
 * Passes each refresh-token operation through the pipe client. Each call builds a refresh-specific
 * request message, sends it synchronously with Pipe.Send, and wraps one field of the typed
 * response in an already-completed task. The pipe and authentication options reach the base
 * constructor, and an override packs those options into a refresh options request.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Pipe;

namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    /// <summary>
    /// Associated with the Refresh Token flow
    /// </summary>
    public class RefreshTokenConnection : DaemonConnectionBase, IDaemonRefreshTokenConnection
    {
        /// <inheritdoc />
        public RefreshTokenConnection(IPipeClient pipe, AuthenticationOptions options) : base(pipe, options)
        {

        }
        /// <inheritdoc />
        public override Task<string> GetAccessTokenAsync() =>
            Task.FromResult(Pipe.Send<Messages.AccessTokenResponse>(new Messages.RefreshAccessTokenRequest()).AccessToken);

        /// <inheritdoc />
        public override Task<string> GetAuthorizationHeaderAsync() =>
            Task.FromResult(Pipe.Send<Messages.AuthorizationHeaderResponse>(new Messages.RefreshAuthorizationHeaderRequest()).AuthorizationHeader);

        /// <inheritdoc />
        public Task<Uri> GetEndSessionUrlAsync(bool confirm) =>
            Task.FromResult(Pipe.Send<Messages.EndSessionUrlResponse>(new Messages.RefreshEndSessionUrlRequest { Confirm = confirm }).Url);

        /// <inheritdoc />
        public Task<Uri> GetEndSessionUrlAsync() => GetEndSessionUrlAsync(false);
        /// <inheritdoc />
        public Task<ClaimsPrincipal> GetUserAsync() =>
            Task.FromResult(Pipe.Send<Messages.UserResponse>(new Messages.RefreshUserRequest()).ClaimsPrincipal);

        public Task StoreAsync()
        {
            // The StoreResponse is only awaited as the reply to the exchange, and none of its
            // content is used.
            Pipe.Send<Messages.StoreResponse>(new Messages.RefreshStoreRequest());

            // Send has already returned by this point, so the store is finished before the task is
            // handed back.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Packs the current AuthenticationOptions into the refresh form of the options request the
        /// base class asks for.
        /// </summary>
        protected override Messages.BaseOptionsRequest CreateOptionsRequest() => new Messages.RefreshOptionsRequest { Options = AuthenticationOptions };
    }
}
