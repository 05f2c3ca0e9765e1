/*
 * Extends IConnection with token and header lookups per audience id, plus a token request that
 * names an audience and scopes directly.
 */
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    public interface IServiceToServiceConnection : IConnection
    {
        Task<string> GetAccessTokenAsync(string audienceId);

        Task<string> GetAuthorizationHeaderAsync(string audienceId);

        Task<string> GetAccessTokenAsync(string audience, string scopes);
    }
}
