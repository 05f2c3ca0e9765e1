/*
 * Starts the daemon. It reads the pipe name and the network-user switch from the command line,
 * builds one connection factory shared by a MessageHandler and a LegacyMessageHandler, and serves
 * both over a PipeServer. The main thread then runs a Windows Forms message loop with no form, and
 * its dispatcher goes to the login dialog factory and the legacy handler. A background thread
 * watches the pipe and begins shutdown once IsInactive reports true. A ShutdownRequest handled by
 * MessageHandler begins shutdown too.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Authentication.Legacy.Settings;
using Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage;
using Melnovo.Connect.Sdk.Core;
using Melnovo.Connect.Sdk.Daemon.Factories;
using Melnovo.Connect.Sdk.Daemon.Legacy;
using Melnovo.Connect.Sdk.Pipe;
using Melnovo.Connect.Sdk.Winforms.Edge;
using Melnovo.Connect.Sdk.Authentication.Legacy.TokenHandler;

namespace Melnovo.Connect.Sdk.Daemon
{
    internal static class Program
    {
        private static IConnectLogger _logger;

        [STAThread]
        private static void Main(string[] args)
        {
            var pipeName = GetPipeName(args);
            var pipeServerOptions = GetPipeServerOptions(args);

            // This is the dispatcher of the STA main thread, the same thread that later runs
            // Application.Run.
            var dispatcher = Dispatcher.CurrentDispatcher;

            var loginDialogFactory = new LoginDialogFactory(dispatcher);

            // Assigned before the exception hooks below, because both hooks write through _logger.
            _logger = DaemonLogger.CreateFromEnvironment();
            _logger.LogInformation("Daemon process started");

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;

            var settingsHandler = new SettingsHandler();
            var connectionFactory =
                new ConnectionFactory(new RefreshTokenStorageFactory(), loginDialogFactory);
            
            _logger.LogInformation($"Starting pipe '{pipeName}'...");

            // The same connectionFactory feeds both handlers. Each handler gets its own
            // RefreshTokenStorageFactory path: one inside the factory, and a separate instance for
            // the legacy handler.
            var pipeServer = new PipeServer(
                pipeName,
                pipeServerOptions,
                new IPipeMessageHandler[]
                {
                    new MessageHandler(
                        connectionFactory,
                        new Shutdown(),
                        _logger),
                    new LegacyMessageHandler(
                        settingsHandler,
                        new TokenHandlerFactory(settingsHandler),
                        new ConnectionHandler(connectionFactory),
                        new RefreshTokenStorageFactory(),
                        _logger,
                        dispatcher)
                });

            _logger.LogInformation("Pipe ready to receive connections");

            // Started only after the pipe server exists, since the thread polls it.
            StartInactivityThread(pipeServer, _logger);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // With no form to close, this keeps running until the process exits, as Shutdown does
            // through Environment.Exit.
            Application.Run();
        }

        private static PipeServerOptions GetPipeServerOptions(string[] args)
        {
            return new PipeServerOptions()
            {
                AllowNetworkUsers = GetArgIndex("AllowNetworkUsers", args) >= 0
            };
        }

        private static string GetPipeName(string[] args)
        {
            string pipeName = null;

            var pipeNameArgIndex = GetArgIndex("PIPENAME", args);
            // The name is the argument right after the switch. Args {"-pipename", "abc"} give
            // index 0 and length 2, so the name is "abc". A trailing "-PIPENAME" with nothing
            // after it leaves null.
            if (pipeNameArgIndex >= 0 && args.Length > pipeNameArgIndex + 1)
            {
                pipeName = args[pipeNameArgIndex + 1];
            }

            return pipeName ?? throw new Exception("Pipe name has not been specified");
        }

        /// <summary>
        /// Matches whole arguments with a leading dash, ignoring case, and returns -1 when none
        /// match.
        /// </summary>
        private static int GetArgIndex(string argumentName, string[] args)
        {
            return Array.FindIndex(
                args,
                arg => arg.Equals("-" + argumentName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Milliseconds slept between inactivity checks.
        /// </summary>
        private const int InactivityCheckInterval = 2000;

        private static void StartInactivityThread(PipeServer pipeServer, IConnectLogger logger)
        {
            var thread = new Thread(new ParameterizedThreadStart(InactivityThread))
            {
                IsBackground = true,
                Priority = ThreadPriority.BelowNormal
            };
            // The tuple is passed as object and unpacked in InactivityThread, so both places must
            // use the same element order.
            thread.Start((pipeServer, logger));
        }

        private static void InactivityThread(object obj)
        {
            var (pipeServer, logger) = ((PipeServer, IConnectLogger))obj;

            // Checks every 2000 ms until IsInactive(60_000) returns true. Nothing else ends this
            // loop.
            while (!pipeServer.IsInactive(60_000))
            {
                Thread.Sleep(InactivityCheckInterval);
            }

            new Shutdown().BeginShutdown(logger);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            _logger.LogError(e.Exception, "Unhandled thread exception");
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            _logger.LogError((Exception)e.ExceptionObject, "Unhandled exception");
        }
    }
}
