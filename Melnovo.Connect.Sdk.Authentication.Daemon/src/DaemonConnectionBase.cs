/*
 * Base class for a client connection to the daemon over a named pipe. Connect waits up to one
 * second for the pipe, records the pipe name in the process environment, then sends the options
 * request that the subclass builds. Connect and Shutdown both return the reply's Success flag.
 * Subclasses supply the token methods.
 */
using Melnovo.Connect.Sdk.Authentication.Daemon.Messages;
using Melnovo.Connect.Sdk.Pipe;

using System;
using System.Threading.Tasks;

namespace Melnovo.Connect.Sdk.Authentication.Daemon
{
    public abstract class DaemonConnectionBase : IDaemonConnection
    {
        public IPipeClient Pipe { get; private set; }
        protected AuthenticationOptions AuthenticationOptions { get; private set; }

        /// <summary>
        /// A new GUID string for each instance, fixed for the life of the object.
        /// </summary>
        public string ConnectionId { get; } = Guid.NewGuid().ToString();

        protected DaemonConnectionBase(IPipeClient pipe, AuthenticationOptions options)
        {
            Pipe = pipe;
            AuthenticationOptions = options;
        }

        public bool Connect()
        {
            if (!Pipe.WaitForConnection(1000))
            {
                return false;
            }

            // This is written only after the wait succeeds, and before the options exchange, so
            // the variable is set even if that exchange then fails.
            Environment.AuthPipe = Pipe.PipeName;

            var optionsResponse = Pipe.Send<OptionsResponse>(CreateOptionsRequest());

            return optionsResponse.Success;
        }

        public bool Shutdown()
        {
            var response = Pipe.Send<ShutdownResponse>(new ShutdownRequest());

            return response.Success;
        }

        protected abstract BaseOptionsRequest CreateOptionsRequest();

        public abstract Task<string> GetAccessTokenAsync();

        public abstract Task<string> GetAuthorizationHeaderAsync();
    }
}
