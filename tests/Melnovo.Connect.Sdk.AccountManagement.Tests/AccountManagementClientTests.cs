/*
 * Runs the account management client end to end against in-process stubs: an identity provider
 * that issues client-credential tokens and an account API. The constructor registers two client
 * identities and starts the API stub with one of them. It builds the client over a
 * service-to-service connection and an HttpClient whose base address is the stub's. xUnit builds a
 * new instance per test, so accounts created in one test never appear in another. Dispose shuts
 * everything down in reverse order of construction.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ConnectStubs;
using Melnovo.Connect.Sdk.ApiClientCore;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Core;
using Xunit;

namespace Melnovo.Connect.Sdk.AccountManagement.Tests
{
    public class AccountManagementClientTests : IDisposable
    {
        private readonly IdentityProvider _identityProvider = new IdentityProvider();
        private readonly AccountManagementApi _api;
        private readonly HttpClient _http;
        private readonly AccountManagementClient _client;

        public AccountManagementClientTests()
        {
            // One identity is used by the SDK client to sign in; the other is handed to the API
            // stub.
            _identityProvider.AddClient("am-tests", "am-tests-secret");
            _identityProvider.AddClient("am-api", "am-api-secret");
            _api = new AccountManagementApi(_identityProvider.Authority, "am-api", "am-api-secret");
            var options = new AuthenticationOptions { Authority = _identityProvider.Authority, ClientId = "am-tests", ClientSecret = "am-tests-secret" };
            var connection = new ServiceToServiceConnection(options, new HttpClient(), new DefaultConnectionTokenCache(), new DefaultConnectLogger());
            // Account requests go to the stub through this client, while the connection fetches
            // its tokens through its own, separate HttpClient.
            _http = new HttpClient { BaseAddress = _api.BaseAddress };
            _client = new AccountManagementClient(connection, _http, new DefaultConnectLogger());
        }

        public void Dispose()
        {
            _http.Dispose();
            _api.Dispose();
            _identityProvider.Dispose();
        }

        [Fact]
        public async Task ListsGetsCreatesUpdatesAndDeletesAccountsAndListsRegions()
        {
            var contoso = await _client.CreateAccountAsync(new Account { Name = "Contoso", Type = AccountType.Corporate, Domains = new[] { "contoso.com" } });
            var personal = await _client.CreateAccountAsync(new Account { Name = "Ada", Type = AccountType.MyWork });
            // The icon and the region are seeded directly on the stub, not through the client
            // under test.
            _api.SetIcon(contoso.Id, new byte[] { 0x89, 0x50, 0x4E, 0x47 });
            _api.AddRegion("Europe", "eu", "EU");

            // Accounts are listed in the order they were created.
            Assert.Equal(new[] { "Contoso", "Ada" }, (await _client.GetAccountsAsync()).Select(a => a.Name));
            // The domain filter matches only the account that lists that domain, and the id filter
            // matches only the personal account.
            Assert.Equal("Contoso", (await _client.GetAccountsAsync(new AccountQueryFilter { Domain = "contoso.com" })).Single().Name);
            Assert.Equal("Ada", (await _client.GetAccountsAsync(new AccountQueryFilter { Ids = new[] { personal.Id } })).Single().Name);

            // With a limit of 1 over two accounts, the first page holds one account and a token;
            // the second page, requested with that token, holds the other account and no further
            // token.
            var firstPage = await _client.GetAccountsAsync(new PagedQuery<AccountQueryFilter> { Paging = new Paging { Limit = 1 } });
            var lastPage = await _client.GetAccountsAsync(new PagedQuery<AccountQueryFilter> { Paging = new Paging { Limit = 1, NextToken = firstPage.NextToken } });
            Assert.Equal(new[] { "Contoso", "Ada" }, firstPage.Items.Concat(lastPage.Items).Select(a => a.Name));
            Assert.Null(lastPage.NextToken);

            Assert.Equal(AccountType.Corporate, (await _client.GetAccountAsync(contoso.Id)).Type);
            var icon = new MemoryStream();
            (await _client.GetAccountIconAsync(contoso.Id)).CopyTo(icon);
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, icon.ToArray());

            // The update request sets only Name; the Domains that come back unchanged show that
            // fields left unset keep their values.
            var updated = await _client.UpdateAccountAsync(contoso.Id, new AccountUpdateRequest { Name = "Contoso Ltd" });
            Assert.Equal("Contoso Ltd", updated.Name);
            Assert.Equal(new[] { "contoso.com" }, updated.Domains);

            await _client.DeleteAccountAsync(personal.Id);
            // Once the personal account is deleted, only the renamed account is listed.
            Assert.Equal("Contoso Ltd", (await _client.GetAccountsAsync()).Single().Name);

            var region = (await _client.GetRegionsAsync()).Single();
            Assert.Equal(("Europe", "eu", "EU"), (region.Label, region.Value, region.LegacyValue));
        }

        [Fact]
        public async Task ANon2xxReplyThrowsWithItsStatusAndProblemDetail()
        {
            // An unknown id makes the stub reply 404; the client turns the non-2xx reply into
            // ConnectSdkHttpException, with the status and the reply's problem detail in its
            // message.
            var error = await Assert.ThrowsAsync<ConnectSdkHttpException>(() => _client.GetAccountAsync("no-such-account"));

            Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
            Assert.Contains("Account 'no-such-account' not found", error.Message);
        }

        [Fact]
        public async Task AReplyWithoutTheEmbeddedAccountsListsNone()
        {
            // A reply may leave out the entry of an empty collection.
            var options = new AuthenticationOptions { Authority = _identityProvider.Authority, ClientId = "am-tests", ClientSecret = "am-tests-secret" };
            // A separate connection is built because this test replaces the HTTP handler; token
            // requests still reach the identity provider through an ordinary HttpClient.
            var connection = new ServiceToServiceConnection(options, new HttpClient(), new DefaultConnectionTokenCache(), new DefaultConnectLogger());
            // Every request gets the same canned reply whatever its path, so the account API stub
            // is never called.
            using (var http = new HttpClient(new EmptyEmbeddedReply()) { BaseAddress = _api.BaseAddress })
            {
                var client = new AccountManagementClient(connection, http, new DefaultConnectLogger());

                Assert.Empty(await client.GetAccountsAsync());
                // Both the unpaged and the paged listing must treat a missing entry as an empty
                // result.
                Assert.Empty((await client.GetAccountsAsync(new PagedQuery<AccountQueryFilter>())).Items);
            }
        }

        private sealed class EmptyEmbeddedReply : HttpMessageHandler
        {
            /// <summary>
            /// The reply is returned as a completed task, so nothing goes over the network.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{\"_embedded\":{}}") });
        }
    }
}
