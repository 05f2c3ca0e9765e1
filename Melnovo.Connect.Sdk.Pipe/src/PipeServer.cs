/*
 * Runs a named-pipe server that accepts clients on one background thread and serves each connected
 * client on a thread of its own. Each received frame goes through PipeSerializer to the handlers,
 * and exactly one reply frame is written back for it. The listener keeps one stream waiting for a
 * connection in _listening. The constructor creates the first one, and each accepted stream is
 * replaced by a fresh instance before it is handed to a serving thread. A client counter and a
 * last-activity timestamp, shared by all threads through Interlocked, feed IsInactive.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Melnovo.Connect.Sdk.Pipe
{
    /// <summary>
    /// Serves any number of clients at once, each on its own thread. A message goes to the
    /// handlers in order and the first non-null reply is sent back; an exception from a handler
    /// is sent back as the reply.
    /// </summary>
    public class PipeServer : IDisposable
    {
        private readonly string _pipeName;
        private readonly PipeServerOptions _options;
        private readonly IPipeMessageHandler[] _handlers;
        /// <summary>
        /// Clients currently being served: the listener increments it on accept and each serving
        /// thread decrements it when it ends, so it reads 0 only when no Serve call is running.
        /// </summary>
        private int _connectedClients;
        /// <summary>
        /// UTC ticks of the last activity, kept as a long so every thread can read and write it
        /// atomically with Interlocked; it starts at construction, so a server that never gets a
        /// client turns inactive once the given time has passed since it was created.
        /// </summary>
        private long _lastActivityTicks = DateTime.UtcNow.Ticks;
        /// <summary>
        /// Volatile so the listener thread sees a Dispose made on another thread without taking a
        /// lock.
        /// </summary>
        private volatile bool _disposed;
        /// <summary>
        /// The instance currently waiting for a connection; it is replaced after each accept and is
        /// the one Dispose closes.
        /// </summary>
        private NamedPipeServerStream _listening;

        public PipeServer(string pipeName, PipeServerOptions options, IPipeMessageHandler[] handlers)
        {
            _pipeName = pipeName ?? throw new ArgumentNullException(nameof(pipeName));
            _options = options ?? new PipeServerOptions();
            _handlers = handlers ?? throw new ArgumentNullException(nameof(handlers));
            // The first instance is made here, so a name already taken fails the constructor.
            _listening = CreateStream();
            // A background thread, so the listen loop does not keep the process alive.
            new Thread(Listen) { IsBackground = true, Name = "Pipe " + pipeName }.Start();
        }

        /// <summary>
        /// True when no client is connected and nothing has happened on the pipe for the given
        /// time.
        /// </summary>
        public bool IsInactive(int milliseconds)
        {
            // Example: with milliseconds 5000, no clients and the last activity 6 s ago, 6 s
            // exceeds 5 s and the result is true; one connected client makes it false whatever the
            // time.
            return Volatile.Read(ref _connectedClients) == 0
                && DateTime.UtcNow - new DateTime(Interlocked.Read(ref _lastActivityTicks)) > TimeSpan.FromMilliseconds(milliseconds);
        }

        public void Dispose()
        {
            // The flag is set before the stream is disposed, so the exception this raises in the
            // blocked WaitForConnection matches Listen's filter and is swallowed.
            _disposed = true;
            _listening?.Dispose();
        }

        private void Listen()
        {
            try
            {
                while (!_disposed)
                {
                    var stream = _listening;
                    stream.WaitForConnection();
                    Interlocked.Increment(ref _connectedClients);
                    Touch();
                    // A new instance is created right after the accept, so another client can
                    // connect while this one is served.
                    _listening = CreateStream();
                    // stream is local to the loop body, so each lambda captures its own
                    // connection.
                    new Thread(() => Serve(stream)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) when (_disposed)
            {
            }
        }

        private void Serve(NamedPipeServerStream stream)
        {
            try
            {
                using (stream)
                {
                    string frame;
                    // A null frame ends the loop, and the using block then closes the connection.
                    while ((frame = PipeSerializer.ReadFrame(stream)) != null)
                    {
                        Touch();
                        // Declared outside the try so the reply still echoes ClientId and
                        // RequestId when a handler throws; if Deserialize itself fails, both stay
                        // null.
                        PipeMessage request = null;
                        object reply;
                        try
                        {
                            request = PipeSerializer.Deserialize(frame);
                            reply = Handle(request);
                        }
                        catch (Exception e)
                        {
                            // The exception object becomes the reply content, so the client
                            // receives the failure and the connection stays open.
                            reply = e;
                        }

                        // A reply goes out for every frame, with null content when no handler
                        // answered.
                        PipeSerializer.Write(stream, new PipeMessage { Content = reply, ClientId = request?.ClientId, RequestId = request?.RequestId });
                        Touch();
                    }
                }
            }
            catch (IOException)
            {
                // the client went away
            }
            finally
            {
                // Runs on every exit from Serve, so each increment in Listen is matched.
                Interlocked.Decrement(ref _connectedClients);
                Touch();
            }
        }

        /// <summary>
        /// Tries the handlers in array order and stops at the first non-null reply, so array order
        /// sets priority; with no handlers, or when all return null, the result is null.
        /// </summary>
        private object Handle(PipeMessage message)
        {
            foreach (var handler in _handlers)
            {
                var reply = handler.HandleMessage(message);
                if (reply != null)
                {
                    return reply;
                }
            }

            return null;
        }

        private void Touch()
        {
            Interlocked.Exchange(ref _lastActivityTicks, DateTime.UtcNow.Ticks);
        }

        private NamedPipeServerStream CreateStream()
        {
            // Outside Windows the pipe gets no access rules.
            if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return new NamedPipeServerStream(_pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            }

            var security = new PipeSecurity();
            security.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User, PipeAccessRights.FullControl, AccessControlType.Allow));
            if (!_options.AllowNetworkUsers)
            {
                // An explicit deny on the network group; Windows checks deny entries before allow
                // entries, so a network logon is refused even for the current user.
                security.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.NetworkSid, null), PipeAccessRights.FullControl, AccessControlType.Deny));
            }
            return new NamedPipeServerStream(_pipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Byte, PipeOptions.None, 0, 0, security);
        }
    }
}
