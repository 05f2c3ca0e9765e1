/*
 * Login dialog contract. The OpenAsync overloads produce a ConnectionToken and take a prompt flag,
 * an IdentityModel discovery document or an options object. LogoutAsync acts on an
 * IUserConnection, with optional confirmation.
 */
using System.Threading.Tasks;
using IdentityModel.Client;

namespace Melnovo.Connect.Sdk.Authentication
{
    public interface ILoginDialog
    {
        Task LogoutAsync(IUserConnection connection);
        Task LogoutAsync(IUserConnection connection, bool confirm);
        Task<ConnectionToken> OpenAsync();
        Task<ConnectionToken> OpenAsync(bool prompt);
        Task<ConnectionToken> OpenAsync(bool prompt, DiscoveryDocumentResponse disco);
        Task<ConnectionToken> OpenAsync(LoginDialogOpenOptions options);
    }
}
