/*
 * User connection: adds end-session URLs, the signed-in user as a ClaimsPrincipal, logout and
 * current token details, and can store its state through IRestorableConnection.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication
{
    public interface IUserConnection : IConnection, IRestorableConnection
    {
        Task<Uri> GetEndSessionUrlAsync(bool confirm);

        Task<Uri> GetEndSessionUrlAsync();

        Task<ClaimsPrincipal> GetUserAsync();

        Task LogoutAsync();

        ConnectionToken GetCurrentConnectionDetails();
    }
}
