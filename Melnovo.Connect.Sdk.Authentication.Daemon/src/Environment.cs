/*
 * Exposes the daemon's settings as static properties backed by environment variables that use the
 * MELNOVO_CONNECT_ prefix. Values are read at call time and are never cached. Writes go only to
 * the current process's environment block. Children started later with UseShellExecute false, as
 * in DaemonServer.Start, inherit that block by default. DaemonConnectionBase.Connect writes
 * AuthPipe, and DaemonServer reads ServerLocation.
 */
using System.Diagnostics.CodeAnalysis;

namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    /// <summary>
    /// Reads and writes the process environment variables shared with the daemon.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class Environment
    {
        private const string CLIENT_PID = "MELNOVO_CONNECT_CLIENT_PID";

        private const string AUTH_PIPE = "MELNOVO_CONNECT_AUTH_PIPE";

        private const string REFRESH_TOKEN = "MELNOVO_CONNECT_REFRESH_TOKEN";

        private const string ACCESS_TOKEN = "MELNOVO_CONNECT_ACCESS_TOKEN";

        private const string LOGIN = "MELNOVO_CONNECT_LOGIN";

        private const string STAGE = "MELNOVO_CONNECT_STAGE";

        private const string SERVER_LOCATION = "MELNOVO_CONNECT_SERVER_LOCATION";

        private const string DAEMON_LOG_PATH = "MELNOVO_CONNECT_DAEMON_LOG_PATH";

        public static string ClientPid
        {
            get => Get(CLIENT_PID); set => Set(CLIENT_PID, value);
        }

        public static string AuthPipe
        {
            get => Get(AUTH_PIPE); set => Set(AUTH_PIPE, value);
        }

        public static string RefreshToken
        {
            get => Get(REFRESH_TOKEN); set => Set(REFRESH_TOKEN, value);
        }

        public static string AccessToken
        {
            get => Get(ACCESS_TOKEN); set => Set(ACCESS_TOKEN, value);
        }

        public static string Login
        {
            get => Get(LOGIN); set => Set(LOGIN, value);
        }

        public static string Stage
        {
            get => Get(STAGE); set => Set(STAGE, value);
        }

        public static string ServerLocation
        {
            get => Get(SERVER_LOCATION); set => Set(SERVER_LOCATION, value);
        }

        public static string DaemonLogPath
        {
            get => Get(DAEMON_LOG_PATH); set => Set(DAEMON_LOG_PATH, value);
        }

        private static string Get(string name)
        {
            // Returns null when the variable is not set.
            return System.Environment.GetEnvironmentVariable(name);
        }

        private static void Set(string name, string value)
        {
            // A null or empty value removes the variable from the process environment.
            System.Environment.SetEnvironmentVariable(name, value, System.EnvironmentVariableTarget.Process);
        }
    }
}
