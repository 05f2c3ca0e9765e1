using System;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    /// <summary>
    /// A refresh-token connection held by the daemon, which renews the tokens without a dialog.
    /// </summary>
    public interface IDaemonRefreshTokenConnection : IDaemonConnection, IRestorableConnection
    {
        Task<Uri> GetEndSessionUrlAsync(bool confirm);

        Task<Uri> GetEndSessionUrlAsync();

        Task<ClaimsPrincipal> GetUserAsync();
    }
}
