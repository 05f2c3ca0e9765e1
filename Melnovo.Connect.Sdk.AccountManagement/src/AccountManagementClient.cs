/*
 * Talks to the accounts API through the shared base client: each public method turns its arguments
 * into a relative path, calls a base-class request helper, and turns the JSON reply into SDK types
 * through ConnectJsonConvert. Filters become query strings through GetAccountQueryPath, which both
 * list overloads share. Unpaged lists with ids go through BatchQuery, while the paged list puts
 * every id into one query parameter. The two private query helpers read lists from the reply's
 * embedded "accounts" collection.
 */
using Melnovo.Connect.Sdk.ApiClientCore;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    public class AccountManagementClient : BaseApiClient, IAccountManagementClient
    {
        public AccountManagementClient(IConnection connection, HttpClient httpClient, IConnectLogger logger) : base(connection, httpClient, logger)
        {
        }

        public async Task<Account> CreateAccountAsync(Account account)
        {
            return await PostAsync<Account>("accounts", ConnectJsonConvert.SerializeObject(account));
        }

        public async Task<Account> GetAccountAsync(string id)
        {
            // The response is disposed once its body has been read; deserialization then works on
            // the buffered string.
            using (var response = await GetAsync(UriHelper.CombinePathSegments("accounts", id)))
            {
                var content = await response.Content.ReadAsStringAsync();

                return ConnectJsonConvert.DeserializeObject<Account>(content);
            }
        }

        public async Task<Stream> GetAccountIconAsync(string id)
        {
            return await GetAsStreamAsync(UriHelper.CombinePathSegments("accounts", id, "icon"));
        }

        public async Task<IEnumerable<Account>> GetAccountsAsync()
        {
            // The cast picks the filter overload, since a bare null would match both it and the
            // paged overload; the filter overload then builds an empty filter.
            return await GetAccountsAsync((AccountQueryFilter)null);
        }

        public async Task DeleteAccountAsync(string id)
        {
            await DeleteAsync(UriHelper.CombinePathSegments("accounts", id), id);
        }

        public async Task<PagedQueryResponse<Account>> GetAccountsAsync(PagedQuery<AccountQueryFilter> pagedQuery)
        {
            pagedQuery = pagedQuery ?? new PagedQuery<AccountQueryFilter>();
            var path = GetAccountQueryPath(pagedQuery.Filter);
            // Ids are not batched here: all of them go into a single "ids" parameter on the same
            // path, so only one page is requested.
            if (pagedQuery.Filter.Ids != null && pagedQuery.Filter.Ids.Any())
                path = UriHelper.SetQueryParam(path, "ids", pagedQuery.Filter.Ids);

            return await QueryAsyncWithPaging(path, pagedQuery.Paging, null);
        }

        public async Task<IEnumerable<Account>> GetAccountsAsync(AccountQueryFilter filter)
        {
            filter = filter ?? new AccountQueryFilter();

            var path = GetAccountQueryPath(filter);
            // With ids, the path goes to BatchQuery, with QueryAsync as the call it makes for each
            // request; without ids, one query runs. An empty id list counts as no ids.
            if (filter.Ids != null && filter.Ids.Any())
                return await BatchQuery(filter.Ids, path, "ids", x => QueryAsync(x, null));

            return await QueryAsync(path, null);
        }

        public async Task<Account> UpdateAccountAsync(string id, AccountUpdateRequest accountUpdateRequest)
        {
            // Both arguments are checked before any request is made, so a blank id or a null body
            // throws without touching the network.
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException("id cannot be null or empty", nameof(id));
            if (accountUpdateRequest == null)
                throw new ArgumentNullException(nameof(accountUpdateRequest));

            return await PutAsync<Account>($"accounts/{id}", ConnectJsonConvert.SerializeObject(accountUpdateRequest));
        }

        private static string GetAccountQueryPath(AccountQueryFilter filter)
        {
            var path = "accounts";
            path = UriHelper.SetQueryParam(path, "connection", filter.Connection);
            path = UriHelper.SetQueryParam(path, "name", filter.Name);
            path = UriHelper.SetQueryParam(path, "number", filter.Number);
            path = UriHelper.SetQueryParam(path, "globalCompanyId", filter.GlobalCompanyId);
            path = UriHelper.SetQueryParam(path, "manager", filter.Manager);
            path = UriHelper.SetQueryParam(path, "domain", filter.Domain);
            // Set only when a value is given; bool.ToString gives "True" or "False", so true is
            // sent as includePersonal=true.
            if (filter.IncludePersonal.HasValue)
                path = UriHelper.SetQueryParam(path, "includePersonal", filter.IncludePersonal.ToString().ToLowerInvariant());

            return path;
        }

        private async Task<IEnumerable<Account>> QueryAsync(string path, string account = null)
        {
            return await QueryAsyncWithEmbeddedResponse<Account>(path, "accounts", account);
        }

        private async Task<PagedQueryResponse<Account>> QueryAsyncWithPaging(string path, Paging paging, string account = null)
        {
            return await QueryAsyncWithEmbeddedResponseAndPaging<Account>(path, "accounts", paging, account);
        }

        public async Task<IEnumerable<Region>> GetRegionsAsync()
        {
            // Unlike the account lists, regions come back as a bare JSON array and are
            // deserialized straight into a list.
            using (var response = await GetAsync("regions"))
            {
                var content = await response.Content.ReadAsStringAsync();

                return ConnectJsonConvert.DeserializeObject<List<Region>>(content);
            }
        }
    }
}
