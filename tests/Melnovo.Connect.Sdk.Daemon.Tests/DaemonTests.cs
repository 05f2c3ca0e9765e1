/*
 * Runs the daemon round trip: a refresh-token connection from the factory reaches a daemon on a
 * unique pipe, which serves the token, the authorization header and the user, stores the tokens,
 * and shuts down on request. The test saves a refresh token to machine-wide storage beforehand and
 * deletes it in finally.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ConnectStubs;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Authentication.Daemon;
using Melnovo.Connect.Sdk.Authentication.Daemon.Messages;
using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;
using Melnovo.Connect.Sdk.Pipe;
using Xunit;

namespace Melnovo.Connect.Sdk.Daemon.Tests
{
    public class DaemonTests : IDisposable
    {
        private readonly IdentityProvider _identityProvider = new IdentityProvider();

        public DaemonTests()
        {
            _identityProvider.AddClient("daemon-tests", "daemon-secret");
            _identityProvider.AddUser("ada@example.com", "Ada");
        }

        public void Dispose() => _identityProvider.Dispose();

        [Fact]
        public async Task TheClientStartsTheDaemonWhichServesTokensTheUserAndStoreUntilShutdown()
        {
            // The daemon's refresh-token connections read the machine-wide storage.
            var storage = new ProgramDataRefreshTokenStorage("daemon-tests");
            // The stub issues a refresh token directly, so the daemon can renew the session
            // without a sign-in.
            await storage.SaveAsync(new RefreshTokenStorageValue { RefreshToken = _identityProvider.IssueRefreshToken("daemon-tests", "ada@example.com", "openid offline_access") });
            // A unique pipe name keeps this daemon apart from any other daemon already running.
            var pipeName = "daemon-tests-" + Guid.NewGuid().ToString("N");
            try
            {
                var options = new AuthenticationOptions { Authority = _identityProvider.Authority, ClientId = "daemon-tests", ClientSecret = "daemon-secret" };
                // Requests made through this connection are served by a daemon listening on the
                // given pipe.
                var connection = DaemonConnectionFactory.CreateRefreshTokenConnection(options, pipeName);

                var accessToken = await connection.GetAccessTokenAsync();
                // The header is "Bearer " plus the token just returned, so both calls get the same
                // token.
                Assert.Equal("Bearer " + accessToken, await connection.GetAuthorizationHeaderAsync());
                // Mono cannot read back a ClaimsPrincipal with claims from its binary form, so the
                // user reply is checked in the bytes that GetUserAsync would read.
                var user = ((DaemonConnectionBase)connection).Pipe.Send<UserResponse>(new RefreshUserRequest());
                // The email in the raw bytes shows that the reply carries the test user.
                Assert.Contains("ada@example.com", Encoding.UTF8.GetString(user.BinaryData));
                await connection.StoreAsync();
                // Shutdown returns true once the daemon has accepted the request.
                Assert.True(connection.Shutdown());

                // The daemon ends a little after its reply; on a loaded machine that takes a while.
                var stopped = Stopwatch.StartNew();
                // Polls every 500 ms while the pipe still accepts connections, giving up after 30
                // s.
                while (new PipeClient(pipeName).WaitForConnection(500) && stopped.Elapsed < TimeSpan.FromSeconds(30))
                {
                    Thread.Sleep(500);
                }

                // Fails if the daemon is still accepting connections after the wait.
                Assert.False(new PipeClient(pipeName).WaitForConnection(500));
                // The stored access token equals the one the daemon served, which shows that
                // StoreAsync wrote the current tokens.
                Assert.Equal(accessToken, (await storage.LoadAsync()).AccessToken);
            }
            finally
            {
                await storage.DeleteAsync();
            }
        }
    }
}
