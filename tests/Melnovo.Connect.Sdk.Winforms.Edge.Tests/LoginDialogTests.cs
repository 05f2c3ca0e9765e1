/*
 * Runs an interactive user connection end to end on a UI thread: sign-in through the login dialog,
 * silent refresh, reading the user, storing the tokens and logging out, with the stub provider's
 * session count checked along the way.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ConnectStubs;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;
using Xunit;

namespace Melnovo.Connect.Sdk.Winforms.Edge.Tests
{
    public class LoginDialogTests : IDisposable
    {
        private readonly IdentityProvider _identityProvider = new IdentityProvider();

        public LoginDialogTests()
        {
            _identityProvider.AddClient("edge-tests", "edge-secret");
            _identityProvider.AddUser("ada@example.com", "Ada");
        }

        public void Dispose() => _identityProvider.Dispose();

        [Fact]
        public Task SignsInInTheDialogRefreshesSilentlyReadsTheUserAndLogsOut() => UiThread.Run(async () =>
        {
            // Tokens live less than the cache's five-minute margin, so every request refreshes.
            _identityProvider.AccessTokenLifetime = TimeSpan.FromMinutes(4);
            var options = new LoginDialogOptions
            {
                Authority = _identityProvider.Authority,
                ClientId = "edge-tests",
                ClientSecret = "edge-secret",
                Scopes = new[] { "openid", "offline_access" },
                RedirectUri = new Uri("http://127.0.0.1/signed-in")
            };
            var storage = new UserProfileRefreshTokenStorage("edge-tests");
            using (var http = new HttpClient())
            using (var dialog = new LoginDialog(options, http))
            {
                // The dialog supplies the interactive sign-in when there is no session yet.
                var connection = new UserConnection(options, http, dialog, storage, new DefaultConnectionTokenCache());

                // The first call has no tokens, so it signs in through the dialog and opens one
                // session at the provider.
                var signedIn = await connection.GetAccessTokenAsync();
                var refreshToken = connection.GetCurrentConnectionDetails().RefreshToken;
                Assert.Equal(1, _identityProvider.ActiveSessions);

                var refreshed = await connection.GetAccessTokenAsync();
                // Because of the short lifetime, the second call refreshes: it returns a new
                // access token but keeps the same refresh token.
                Assert.NotEqual(signedIn, refreshed);
                Assert.Equal(refreshToken, connection.GetCurrentConnectionDetails().RefreshToken);

                var user = await connection.GetUserAsync();
                Assert.Equal("ada@example.com", user.Identity.Name);

                await connection.StoreAsync();
                // StoreAsync writes the current refresh token into the user-profile storage.
                Assert.Equal(refreshToken, (await storage.LoadAsync()).RefreshToken);

                await connection.LogoutAsync();
                // Logout clears the connection's details, deletes the stored tokens and ends the
                // session at the provider, bringing the count back to zero.
                Assert.Null(connection.GetCurrentConnectionDetails());
                Assert.Null(await storage.LoadAsync());
                Assert.Equal(0, _identityProvider.ActiveSessions);
            }
        });
    }
}
