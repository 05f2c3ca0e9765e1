using Melnovo.Connect.Sdk.ApiClientCore;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    /// <summary>
    /// Account ids are passed to these calls as strings; only the update call rejects a blank one
    /// itself.
    /// </summary>
    public interface IAccountManagementClient
    {
        /// <summary>
        /// List the Accounts matching the given filter.
        /// </summary>
        /// <returns>All Accounts matching the given filter</returns>
        Task<IEnumerable<Account>> GetAccountsAsync(AccountQueryFilter filter);

        /// <summary>
        /// List the Accounts without a filter.
        /// </summary>
        /// <returns>All Accounts returned without a filter</returns>
        Task<IEnumerable<Account>> GetAccountsAsync();

        /// <summary>
        /// List the Accounts matching the given filter, one page at a time.
        /// </summary>
        /// <returns>The page of Accounts matching the given filter</returns>
        Task<PagedQueryResponse<Account>> GetAccountsAsync(PagedQuery<AccountQueryFilter> pagedQuery);

        /// <summary>
        /// Queries for an Account by Id.
        /// </summary>
        /// <param name="id">Account id</param>
        Task<Account> GetAccountAsync(string id);

        /// <summary>
        /// Queries for an Account icon by Account Id. 
        /// </summary>
        /// <param name="id">Account id</param>
        Task<Stream> GetAccountIconAsync(string id);

        /// <summary>
        /// Deletes an Account by Id.
        /// </summary>
        /// <param name="id">Account id</param>
        Task DeleteAccountAsync(string id);

        /// <summary>
        /// Creates a new Account.
        /// </summary>
        Task<Account> CreateAccountAsync(Account account);

        /// <summary>
        /// Updates an existing Account.
        /// </summary>
        /// <param name="id">Account id</param>
        Task<Account> UpdateAccountAsync(string id, AccountUpdateRequest accountUpdateRequest);

        /// <summary>
        /// Gets a list of supported Datacenters for the Connect instance
        /// </summary>
        Task<IEnumerable<Region>> GetRegionsAsync();
    }
}
