/*
 * Serves the daemon's regular and legacy message handlers from a pipe server in this process and
 * exercises the legacy requests against a stub identity provider. The constructor registers
 * clients and a user, puts the provider's authority and a stage in process-wide environment
 * variables, and starts the server on a unique pipe name. The tests reach the server either
 * through the service and batch manager wrappers or by sending requests with a PipeClient. The
 * batch tests save tokens to machine-wide storage under the batch client's name and delete them in
 * finally, so later runs start clean.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using ConnectStubs;
using Melnovo.Connect.Sdk.Authentication.Legacy.Batch;
using Melnovo.Connect.Sdk.Authentication.Legacy.Message;
using Melnovo.Connect.Sdk.Authentication.Legacy.Settings;
using Melnovo.Connect.Sdk.Authentication.Legacy.TokenHandler;
using Melnovo.Connect.Sdk.Core;
using Melnovo.Connect.Sdk.Daemon;
using Melnovo.Connect.Sdk.Daemon.Factories;
using Melnovo.Connect.Sdk.Daemon.Legacy;
using Melnovo.Connect.Sdk.Pipe;
using Xunit;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Tests
{
    /// <summary>
    /// The daemon's handlers as its Main joins them, served in this process without a dispatcher:
    /// Mono's WPF dispatcher cannot run the legacy token requests.
    /// </summary>
    public class LegacyTests : IDisposable
    {
        private readonly IdentityProvider _identityProvider = new IdentityProvider();
        /// <summary>
        /// The GUID suffix gives each test instance its own pipe, so servers from other tests or
        /// runs are never reached.
        /// </summary>
        private readonly string _pipeName = "legacy-tests-" + Guid.NewGuid().ToString("N");
        private readonly PipeServer _daemon;

        public LegacyTests()
        {
            _identityProvider.AddClient("legacy-batch", "legacy-batch-secret");
            _identityProvider.AddClient("legacy-api", "legacy-api-secret");
            _identityProvider.AddUser("ada@example.com", "Ada");
            // The variables are set before the handlers are built; the settings test reads these
            // exact values back through the pipe.
            System.Environment.SetEnvironmentVariable("MELNOVO_CONNECT_AUTHORITY_URL", _identityProvider.Authority);
            System.Environment.SetEnvironmentVariable("MELNOVO_CONNECT_STAGE", "test");

            var settingsHandler = new SettingsHandler();
            var connectionFactory = new ConnectionFactory(new RefreshTokenStorageFactory(), null);
            _daemon = new PipeServer(_pipeName, new PipeServerOptions(), new IPipeMessageHandler[]
            {
                new MessageHandler(connectionFactory, new Shutdown(), new DefaultConnectLogger()),
                new LegacyMessageHandler(settingsHandler, new TokenHandlerFactory(settingsHandler), new ConnectionHandler(connectionFactory), new RefreshTokenStorageFactory(), new DefaultConnectLogger(), null)
            });
        }

        public void Dispose()
        {
            // The pipe server is closed before the identity provider it talks to.
            _daemon.Dispose();
            _identityProvider.Dispose();
        }

        [Fact]
        public async Task BatchTokensAreSavedFoundAndTradedForAFreshAccessToken()
        {
            var service = new MelnovoConnectService(new MelnovoConnectServiceOptions { PipeName = _pipeName });
            var details = new ClientDetails { ClientId = "legacy-batch", ClientSecret = "legacy-batch-secret", Scopes = new[] { "openid", "offline_access" } };
            // The stub hands out a refresh token directly, so no interactive sign-in is needed.
            var refreshToken = _identityProvider.IssueRefreshToken("legacy-batch", "ada@example.com", "openid offline_access");
            // Saving through the service sends the tokens over the pipe to the daemon's handlers;
            // the outdated "stale" access token is the one the later request must replace.
            service.SaveTokens(new[] { new BatchToken { Client = "legacy-batch", RefreshToken = refreshToken, AccessToken = "stale" } });
            try
            {
                var manager = new BatchManager(service);
                // The manager looks the saved refresh token up by client id.
                Assert.Equal(refreshToken, manager.GetRefreshToken(details));

                // The request trades the saved refresh token at the provider for a new access
                // token: the refresh token comes back unchanged, and the access token differs from
                // "stale" and expires in the future.
                var response = manager.RequestAccessToken(details);

                Assert.True(response.AuthenticationData.Success);
                Assert.Equal(refreshToken, response.AuthenticationData.RefreshToken);
                Assert.NotEqual("stale", response.AuthenticationData.AccessToken);
                Assert.True(response.AuthenticationData.AccessTokenExpiresAt > DateTime.Now);
            }
            finally
            {
                // Deletes the tokens saved under the batch client's name so that later runs do not
                // find them.
                await new Authentication.RefreshTokenStorage.ProgramDataRefreshTokenStorage("legacy-batch").DeleteAsync();
            }
        }

        [Fact]
        public async Task AnExpiredBatchTokenComesBackAsTheDaemonsError()
        {
            // A zero lifetime makes the refresh token expire as soon as it is issued; the change
            // reaches only this test's own provider instance.
            _identityProvider.RefreshTokenLifetime = TimeSpan.Zero;
            var service = new MelnovoConnectService(new MelnovoConnectServiceOptions { PipeName = _pipeName });
            var details = new ClientDetails { ClientId = "legacy-batch", ClientSecret = "legacy-batch-secret", Scopes = new[] { "openid", "offline_access" } };
            service.SaveTokens(new[] { new BatchToken { Client = "legacy-batch", RefreshToken = _identityProvider.IssueRefreshToken("legacy-batch", "ada@example.com", "openid offline_access"), AccessToken = "stale" } });
            try
            {
                // The expiry error comes back from the daemon over the pipe, and the manager
                // throws it as RefreshTokenException with the daemon's message unchanged.
                var error = Assert.Throws<RefreshTokenException>(() => new BatchManager(service).RequestAccessToken(details));
                Assert.Equal("Refresh token has expired", error.Message);
            }
            finally
            {
                await new Authentication.RefreshTokenStorage.ProgramDataRefreshTokenStorage("legacy-batch").DeleteAsync();
            }
        }

        [Fact]
        public async Task TokensAreValidatedAsSignedJwtsOrByIntrospection()
        {
            var pipe = new PipeClient(_pipeName);
            // The token issued with the API as audience is validated as a signed JWT; the one
            // issued without an audience is validated by introspection.
            var jwt = await ServiceToken("legacy-api");
            var reference = await ServiceToken(null);

            Assert.True(Introspect(pipe, jwt).Success);
            // The same valid token fails when it is checked against a scope other than its
            // audience.
            Assert.False(Introspect(pipe, jwt, "another-api").Success);
            Assert.True(Introspect(pipe, reference).Success);
            // A string that is not a token gives an unsuccessful result instead of an exception.
            Assert.False(Introspect(pipe, "not-a-token").Success);
        }

        [Fact]
        public void SettingsComeFromTheEnvironment()
        {
            var settings = new PipeClient(_pipeName).Send<GetSettingsResponse>(new GetSettingsRequest()).Settings;

            // Both settings come back as the values the constructor put in the environment
            // variables.
            Assert.Equal(_identityProvider.Authority, settings["Authority"]);
            Assert.Equal("test", settings["Stage"]);
        }

        private static AuthenticationData Introspect(PipeClient pipe, string token, string scope = "legacy-api")
        {
            // Every call sends the API's secret as ScopeSecret, so only the token and the scope
            // differ between calls; the default scope matches the JWT's audience.
            return pipe.Send<IntrospectTokenResponse>(new IntrospectTokenRequest { AccessToken = token, Scope = scope, ScopeSecret = "legacy-api-secret" }).AuthenticationData;
        }

        private Task<string> ServiceToken(string audience)
        {
            var options = new AuthenticationOptions { Authority = _identityProvider.Authority, ClientId = "legacy-batch", ClientSecret = "legacy-batch-secret", Audience = audience };
            // A new connection with an empty cache on each call means no earlier token is reused.
            return new ServiceToServiceConnection(options, new HttpClient(), new DefaultConnectionTokenCache(), new DefaultConnectLogger()).GetAccessTokenAsync();
        }
    }
}
