using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Melnovo.Connect.Sdk.AccountManagement;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;
using Melnovo.Connect.Sdk.Core;
using Melnovo.Connect.Sdk.Winforms.Edge;

namespace Melnovo.Connect.Sdk.Example
{
    /// <summary>
    /// Signs in with the login dialog, hands the session to the auth daemon (started here when it
    /// does not run) and lists the accounts of the Account Management API with the daemon's tokens.
    /// Arguments: AUTHORITY CLIENT_ID CLIENT_SECRET ACCOUNT_MANAGEMENT_URL
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            // The dialog's awaits resume through this thread's message loop, as in any WinForms program.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var run = RunAsync(args);
            run.ContinueWith(_ => Application.ExitThread(), TaskScheduler.FromCurrentSynchronizationContext());
            Application.Run();
            try
            {
                run.GetAwaiter().GetResult();
            }
            catch (LoginException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            return 0;
        }

        private static async Task RunAsync(string[] args)
        {
            var options = new LoginDialogOptions
            {
                Authority = args[0],
                ClientId = args[1],
                ClientSecret = args[2],
                Scopes = new[] { "openid", "offline_access" },
                RedirectUri = new Uri("http://127.0.0.1/signed-in")
            };

            // The session is kept where the daemon's refresh-token connections read it.
            using (var http = new HttpClient())
            using (var dialog = new LoginDialog(options, http))
            {
                var signIn = new UserConnection(options, http, dialog, new ProgramDataRefreshTokenStorage(options.ClientId), new DefaultConnectionTokenCache());
                await signIn.GetAccessTokenAsync();
                await signIn.StoreAsync();
            }

            var connection = Authentication.Daemon.DaemonConnectionFactory.CreateRefreshTokenConnection(options);
            Console.WriteLine("Signed in through the daemon on pipe " + Authentication.Daemon.Environment.AuthPipe);

            using (var http = new HttpClient { BaseAddress = new Uri(args[3]) })
            {
                var client = new AccountManagementClient(connection, http, new DefaultConnectLogger());
                foreach (var account in await client.GetAccountsAsync())
                {
                    Console.WriteLine($"{account.Id}  {account.Name}");
                }
            }

            connection.Shutdown();
        }
    }
}
