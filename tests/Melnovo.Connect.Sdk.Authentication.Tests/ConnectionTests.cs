/*
 * Tests two connection types against a stub identity provider: a service-to-service connection
 * that fetches client-credential tokens per audience and per scope, and a refresh-token connection
 * that renews a stored user session. The constructor registers two clients and a user. Each
 * connection gets its own token cache, so no test sees another test's tokens.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ConnectStubs;
using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;
using Melnovo.Connect.Sdk.Core;
using Xunit;

namespace Melnovo.Connect.Sdk.Authentication.Tests
{
    public class ConnectionTests : IDisposable
    {
        private readonly IdentityProvider _identityProvider = new IdentityProvider();

        public ConnectionTests()
        {
            _identityProvider.AddClient("service-tests", "service-secret");
            _identityProvider.AddClient("batch-tests", "batch-secret");
            _identityProvider.AddUser("ada@example.com", "Ada");
        }

        public void Dispose() => _identityProvider.Dispose();

        [Fact]
        public async Task ServiceToServiceTokensAreFetchedAndCachedPerAudience()
        {
            var options = new AuthenticationOptions
            {
                Authority = _identityProvider.Authority,
                ClientId = "service-tests",
                ClientSecret = "service-secret",
                AdditionalAudiences = new Dictionary<string, string> { ["am"] = "https://am.connect.example" }
            };
            var connection = new ServiceToServiceConnection(options, new HttpClient(), new DefaultConnectionTokenCache(), new DefaultConnectLogger());

            var token = await connection.GetAccessTokenAsync();
            var amToken = await connection.GetAccessTokenAsync("am");

            // With no audience key the token carries the default API audience; with "am" it
            // carries the URL mapped to that key in AdditionalAudiences.
            Assert.Equal("https://api.connect.melnovo.com", new JwtSecurityToken(token).Audiences.Single());
            Assert.Equal("https://am.connect.example", new JwtSecurityToken(amToken).Audiences.Single());
            // Asking again without an audience returns the identical token string, so it came from
            // the cache and not from the provider.
            Assert.Equal(token, await connection.GetAccessTokenAsync());
            // A key missing from AdditionalAudiences throws InvalidAudienceException.
            await Assert.ThrowsAsync<InvalidAudienceException>(() => connection.GetAccessTokenAsync("unknown"));
        }

        [Fact]
        public async Task ServiceToServiceTokensForAnAudienceAreCachedPerScopes()
        {
            var options = new AuthenticationOptions
            {
                Authority = _identityProvider.Authority,
                ClientId = "service-tests",
                ClientSecret = "service-secret",
                AdditionalAudiences = new Dictionary<string, string> { ["am"] = "https://am.connect.example" }
            };
            var connection = new ServiceToServiceConnection(options, new HttpClient(), new DefaultConnectionTokenCache(), new DefaultConnectLogger());

            // Caches the unscoped "am" token first, so the scoped requests below must not be
            // served from that cache entry.
            await connection.GetAccessTokenAsync("am");
            var readToken = new JwtSecurityToken(await connection.GetAccessTokenAsync("am", "read"));
            var writeToken = new JwtSecurityToken(await connection.GetAccessTokenAsync("am", "write"));

            // When scopes are given, the token's audience is the key "am" itself, not the mapped
            // URL.
            Assert.Equal("am", readToken.Audiences.Single());
            Assert.Equal("read", readToken.Claims.Single(c => c.Type == "scope").Value);
            // Each scope gets its own token; had the read token been reused, this claim would say
            // "read".
            Assert.Equal("write", writeToken.Claims.Single(c => c.Type == "scope").Value);
        }

        [Fact]
        public async Task ARefreshTokenConnectionRenewsTheStoredSession()
        {
            var storage = new UserProfileRefreshTokenStorage("batch-tests");
            // A refresh token for the test user is saved first, so the connection starts with a
            // session and needs no sign-in.
            await storage.SaveAsync(new RefreshTokenStorageValue { RefreshToken = _identityProvider.IssueRefreshToken("batch-tests", "ada@example.com", "openid offline_access") });
            try
            {
                var options = new AuthenticationOptions { Authority = _identityProvider.Authority, ClientId = "batch-tests", ClientSecret = "batch-secret" };
                var connection = new RefreshTokenConnection(options, new HttpClient(), storage, new DefaultConnectionTokenCache());

                // The connection trades the stored refresh token for an access token.
                Assert.NotEmpty(await connection.GetAccessTokenAsync());
                // The user's name is the email the stub registered.
                Assert.Equal("ada@example.com", (await connection.GetUserAsync()).Identity.Name);
            }
            finally
            {
                // Deletes the saved session so later runs start without it.
                await storage.DeleteAsync();
            }
        }
    }
}
