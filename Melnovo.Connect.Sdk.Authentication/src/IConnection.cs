/*
 * Asynchronous contract that returns either an access token or an authorization header string.
 */
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    public interface IConnection
    {
        Task<string> GetAccessTokenAsync();

        Task<string> GetAuthorizationHeaderAsync();
    }
}
