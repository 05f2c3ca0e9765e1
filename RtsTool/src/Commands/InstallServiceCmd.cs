/*
 * Installs the RTS server as an operating system service and logs how to manage it afterwards. Run
 * stores the settings file paths and initializes the shared context with the log client. Execute
 * then asks ServiceSupport to install the service with an empty user name and no password. On
 * success it logs the service status and guidance for the service manager and reports Success;
 * otherwise it reports Error. GetPasswordFromConsole reads a password from the console without
 * showing the typed characters.
 */
using System;
using System.Composition;
using System.Security;
using System.Threading.Tasks;
using SimCentral.Rts.Shared.Container;
using RtsTaskCommon;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using Simcentralrts;
using Serilog;

namespace RtsTool.Commands
{
    [Export(typeof(IInstallServiceCmd))]
    [Shared]
    class InstallServiceCmd : IInstallServiceCmd
    {
        private readonly ContainerSettings containerSettings;
        private readonly CommonContext ctx;
        private readonly ConsoleUtilities consoleUtilities;
        private readonly ServiceSupport serviceSupport;
        private readonly LoggerUtilities loggerUtilities;
        /// <summary>
        /// Resolved on every access, so log calls go to whatever session LoggerUtilities currently
        /// holds.
        /// </summary>
        private ILogger Log => loggerUtilities.LoggerSession.Log;

        [ImportingConstructor]
        public InstallServiceCmd(ContainerSettings containerSettings, CommonContext ctx, ConsoleUtilities consoleUtilities, ServiceSupport serviceSupport, LoggerUtilities loggerUtilities, InternalSettingsService internalSettingsService)
        {
            this.containerSettings = containerSettings;
            this.ctx = ctx;
            this.consoleUtilities = consoleUtilities;
            this.serviceSupport = serviceSupport;
            this.loggerUtilities = loggerUtilities;
        }

        public Task<(string Response, ServerRunStatus ServerRunStatus)> Run(string settingsFile, string internalSettingsFile)
        {
            containerSettings.RtsSettingsFilePath = settingsFile;
            containerSettings.InternalSettingsFilePath = internalSettingsFile;
            ctx.Initialize(startLogClient: true);

            return Execute();
        }

        internal Task<(string Response, ServerRunStatus ServerRunStatus)> Execute() => this.consoleUtilities.WriteCommandResponse(
                () =>
                {
                    SecureString? password = null;
                    var userName = string.Empty;
                    var userDomain = string.Empty;
                    try
                    {
                        // A false result falls through past the finally block to the Error return.
                        if (this.serviceSupport.InstallMelnovoRtsService(userName, password))
                        {
                            this.Log.Information($"Service installed:");
                            // Status details come from ServiceSupport, using the shared context.
                            this.serviceSupport.LogStatus(ctx);
                            this.Log.Information("");
                            this.Log.Information("Using the service manager:");
                            this.Log.Information("  - Reconfigure above settings, such as which user the service runs under.");
                            this.Log.Information("  - Make sure the user under which the service runs can run MELNOVO Process Simulation.");
                            this.Log.Information("  - You can start the service from the service manager or the RTS Start command (e.g. 'rts start --as-service')");

                            return Task.FromResult((string.Empty, Simcentralrts.ServerRunStatus.Success));
                        }
                    }
                    finally
                    {
                        // Runs on both the success return and any exception, so the secure string
                        // is disposed either way.
                        password?.Dispose();
                    }
                    return Task.FromResult((string.Empty, Simcentralrts.ServerRunStatus.Error));
                });

        /// <summary>
        /// Prints the user name, then reads keys without echo until Enter. Printable characters are
        /// appended and shown as '*'. Backspace removes the last character and erases one '*' with
        /// backspace, space, backspace. Other control keys are ignored. For example, typing a, b,
        /// Backspace, c, Enter yields "ac", shown on screen as "**". The caller owns the returned
        /// SecureString and must dispose it.
        /// </summary>
        public static SecureString GetPasswordFromConsole(string username)
        {
            var securePassword = new SecureString();
            Console.WriteLine("Username: {0}", username);
            Console.Write("Password: ");
            ConsoleKeyInfo key;
            do
            {
                key = Console.ReadKey(true);
                if (!char.IsControl(key.KeyChar))
                {
                    securePassword.AppendChar(key.KeyChar);
                    Console.Write("*");
                }
                else if (key.Key == ConsoleKey.Backspace && securePassword.Length > 0)
                {
                    securePassword.RemoveAt(securePassword.Length - 1);
                    Console.Write("\b \b");
                }
            } while (key.Key != ConsoleKey.Enter);
            Console.WriteLine();
            return securePassword;
        }
    }
}
