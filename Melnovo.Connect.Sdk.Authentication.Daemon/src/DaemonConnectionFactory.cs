using System;
using Melnovo.Connect.Sdk.Pipe;

namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    /// <summary>
    /// Client side of the daemon: finds the daemon on its pipe, starts it when none answers, and
    /// returns a connection whose options the daemon has accepted.
    /// </summary>
    public static class DaemonConnectionFactory
    {
        private const int StartTimeout = 30000;

        /// <summary>
        /// The pipe a parent process connected to (MELNOVO_CONNECT_AUTH_PIPE, set by Connect), else
        /// one pipe per user.
        /// </summary>
        public static string DefaultPipeName => Environment.AuthPipe ?? "Melnovo.Connect.Sdk.Daemon." + System.Environment.UserName;

        public static IDaemonUserConnection CreateUserConnection(AuthenticationOptions options, DaemonLoginDialogOptions dialogOptions, string pipeName = null)
        {
            var pipe = ConnectPipe(pipeName ?? DefaultPipeName);
            return Connect(new UserConnection(pipe, options, dialogOptions), pipe);
        }

        public static IDaemonRefreshTokenConnection CreateRefreshTokenConnection(AuthenticationOptions options, string pipeName = null)
        {
            var pipe = ConnectPipe(pipeName ?? DefaultPipeName);
            return Connect(new RefreshTokenConnection(pipe, options), pipe);
        }

        /// <summary>
        /// A client on the daemon's pipe, the daemon started first when it does not answer.
        /// </summary>
        public static PipeClient ConnectPipe(string pipeName)
        {
            var pipe = new PipeClient(pipeName);
            if (!pipe.WaitForConnection(100))
            {
                var server = new DaemonServer(pipeName);
                if (!server.IsRunning)
                {
                    server.Start();
                }
                pipe.WaitForConnection(StartTimeout);
            }
            return pipe;
        }

        private static T Connect<T>(T connection, PipeClient pipe) where T : DaemonConnectionBase
        {
            // The daemon keys the connections it holds by the client id of the pipe messages.
            pipe.ClientId = connection.ConnectionId;
            if (!connection.Connect())
            {
                throw new InvalidOperationException($"The daemon on pipe '{pipe.PipeName}' did not accept the connection");
            }
            return connection;
        }
    }
}
