/*
 * Asynchronous persistence for one RefreshTokenStorageValue: load it, save it or delete it.
 */
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    public interface IRefreshTokenStorage
    {
        Task<RefreshTokenStorageValue> LoadAsync();

        Task SaveAsync(RefreshTokenStorageValue value);

        Task DeleteAsync();
    }
}
