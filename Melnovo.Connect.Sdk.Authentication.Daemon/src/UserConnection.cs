/*
 * Daemon connection for the user-login flow. Each call sends one request over the pipe, blocks
 * until the typed reply arrives, and wraps the field it needs in an already-completed task. On
 * Connect it sends a UserOptionsRequest holding the authentication options and the dialog options.
 * The token, header and URL methods return the reply's field as received, without looking at
 * Success. GetCurrentConnectionDetails and LogoutAsync throw NotSupportedException.
 */
using Melnovo.Connect.Sdk.Authentication.Daemon.Messages;
using Melnovo.Connect.Sdk.Pipe;

using System;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    public class UserConnection : DaemonConnectionBase, IDaemonUserConnection
    {
        private readonly DaemonLoginDialogOptions _dialogOptions;

        public UserConnection(IPipeClient pipe, AuthenticationOptions options, DaemonLoginDialogOptions dialogOptions) : base(pipe, options)
        {
            _dialogOptions = dialogOptions;
        }

        /// <summary>
        /// The whole pipe round trip finishes before the task is returned, so awaiting it never
        /// yields.
        /// </summary>
        public override Task<string> GetAccessTokenAsync()
        {
            var response = Pipe.Send<AccessTokenResponse>(new UserAccessTokenRequest());

            return Task.FromResult(response.AccessToken);
        }

        public override Task<string> GetAuthorizationHeaderAsync()
        {
            var response = Pipe.Send<AuthorizationHeaderResponse>(new UserAuthorizationHeaderRequest());

            return Task.FromResult(response.AuthorizationHeader);
        }

        public ConnectionToken GetCurrentConnectionDetails()
        {
            throw new NotSupportedException();
        }

        public Task<Uri> GetEndSessionUrlAsync(bool confirm)
        {
            var response = Pipe.Send<EndSessionUrlResponse>(new UserEndSessionUrlRequest() { Confirm = confirm });

            // The null-forgiving operator passes Url through even when the daemon sent none.
            return Task.FromResult(response.Url!);
        }

        public Task<Uri> GetEndSessionUrlAsync()
        {
            // The parameterless overload sends Confirm as false.
            return GetEndSessionUrlAsync(false);
        }

        public Task<ClaimsPrincipal?> GetUserAsync()
        {
            var response = Pipe.Send<UserResponse>(new UserRequest());

            // Reading ClaimsPrincipal decodes BinaryData right away, so a reply without data
            // throws inside this call, before any task exists.
            return Task.FromResult<ClaimsPrincipal?>(response.ClaimsPrincipal);
        }

        public Task LogoutAsync()
        {
            throw new NotSupportedException();
        }

        public Task StoreAsync()
        {
            var response = Pipe.Send<StoreResponse>(new UserStoreRequest());

            return Task.CompletedTask;
        }

        /// <summary>
        /// Called by Connect; pairs the constructor's dialog options with the base authentication
        /// options.
        /// </summary>
        protected override BaseOptionsRequest CreateOptionsRequest()
        {
            return new UserOptionsRequest
            {
                Options = AuthenticationOptions,
                DialogOptions = _dialogOptions
            };
        }
    }
}
