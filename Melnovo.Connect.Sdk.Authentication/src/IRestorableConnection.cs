/*
 * Contract for a connection whose state can be stored asynchronously.
 */
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    public interface IRestorableConnection
    {
        Task StoreAsync();
    }
}
