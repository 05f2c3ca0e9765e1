using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Security.Claims;
using System.Threading.Tasks;
using Ixvoto.Utilities.NotificationObjects;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Authentication.Daemon;
using Melnovo.Connect.Sdk.Authentication.Legacy;
using Melnovo.Connect.Sdk.Authentication.Legacy.Batch;
using Melnovo.Connect.Sdk.Authentication.Legacy.TokenHandler;
using SimCentral.Client.IUIServices.Connect;

namespace SimCentral.Client.Shell.Connect
{
    /// <summary>
    /// MELNOVO Connect for the client, through the Connect SDK's daemon: the user signs in with the daemon's
    /// login dialog; the tokens of the solutions that ConnectServices.cfg (beside the program) names are kept in
    /// the SDK's batch token store under the solution's name.
    /// </summary>
    [Export(typeof(IAVEVAConnect))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MelnovoConnect : NotificationObject, IAVEVAConnect
    {
        private readonly string clientId;
        private readonly Uri redirectUri;
        private readonly HashSet<string> solutions = new HashSet<string>();
        private IDaemonUserConnection connection;
        private ConnectionStatus connectionStatus = ConnectionStatus.Disconnected;

        public MelnovoConnect()
        {
            // ConnectServices.cfg: "Key=Value" lines, '#' starts a comment; ClientId and RedirectUri of the
            // client's sign-in, one Solution line per solution.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ConnectServices.cfg");
            foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : new string[0])
            {
                int split = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || split < 0)
                {
                    continue;
                }

                string value = line.Substring(split + 1).Trim();
                switch (line.Substring(0, split).Trim())
                {
                    case "ClientId": clientId = value; break;
                    case "RedirectUri": redirectUri = new Uri(value); break;
                    case "Solution": solutions.Add(value); break;
                }
            }
        }

        private static string Authority => System.Environment.GetEnvironmentVariable(MELNOVOLicensingConstants.MelnovoConnectAuthorityUrlVariable) ?? MELNOVOLicensingConstants.MelnovoConnectAuthorityUrl;

        public ConnectionStatus ConnectionStatus { get => connectionStatus; private set => SetProperty(ref connectionStatus, value); }

        /// <summary>
        /// The stored token of the solution of that name; for any other name (or none), the user's access token
        /// for that account, signing in first when the daemon holds no session. Null when there is none.
        /// </summary>
        public string GetUserToken(string accountId)
        {
            if (accountId != null && solutions.Contains(accountId))
            {
                return BatchTokens.ReadFromFile().Find(accountId, null)?.RefreshToken;
            }

            connection = connection ?? DaemonConnectionFactory.CreateUserConnection(
                new AuthenticationOptions
                {
                    Authority = Authority,
                    ClientId = clientId,
                    Scopes = new[] { "openid", "offline_access" }
                },
                new DaemonLoginDialogOptions { RedirectUri = redirectUri, AccountHint = accountId });
            string token = connection.GetAccessTokenAsync().Result;
            ConnectionStatus = string.IsNullOrEmpty(token) ? ConnectionStatus.Disconnected : ConnectionStatus.Connected;
            return token;
        }

        public void SetSolutionToken(string solutionName, string token)
        {
            MelnovoConnectService.Instance.SaveTokens(new[] { new BatchToken { Client = solutionName, RefreshToken = token, CreatedAt = DateTime.Now } });
        }

        /// <summary>
        /// Ends the session at the authority in the browser (the daemon's end-session address) and drops it here.
        /// </summary>
        public async Task SignOut()
        {
            if (connection != null)
            {
                Uri endSession = await connection.GetEndSessionUrlAsync(true);
                connection = null;
                Process.Start(new ProcessStartInfo(endSession.ToString()) { UseShellExecute = true });
            }

            ConnectionStatus = ConnectionStatus.Disconnected;
        }

        /// <summary>
        /// The signed-in user's account (tenant), Connect user, subject and name; Connect gives no avatar here.
        /// </summary>
        public (string, string, string, string, Stream) GetUserInfo()
        {
            ClaimsPrincipal user = connection?.GetUserAsync().Result;
            return (user?.FindFirst(ConnectClaimTypes.Account)?.Value, user?.FindFirst(ConnectClaimTypes.User)?.Value,
                user?.FindFirst("sub")?.Value, user?.FindFirst("name")?.Value, null);
        }

        public UriBuilder GetConnectBasePath()
        {
            return new UriBuilder(Authority);
        }
    }
}
