/*
 * Holds one named pipe stream to a local server and reconnects when the stream is missing or
 * broken. Each Send writes a message stamped with ClientId and a new RequestId, then reads the
 * next frame as its reply. Both steps happen under the same lock, so concurrent callers never
 * interleave frames. The reply content is returned as T directly, converted through JSON, or
 * thrown when it is an exception.
 */
using System;
using System.IO;
using System.IO.Pipes;
using Newtonsoft.Json.Linq;

namespace Melnovo.Connect.Sdk.Pipe
{
    /// <summary>
    /// Keeps one connection to the server and sends one message at a time over it.
    /// </summary>
    public class PipeClient : IPipeClient, IDisposable
    {
        /// <summary>
        /// Guards the stream for connecting, writing and reading together.
        /// </summary>
        private readonly object _lock = new object();
        private NamedPipeClientStream _stream;

        public PipeClient(string pipeName)
        {
            PipeName = pipeName;
        }

        public string PipeName { get; }

        /// <summary>
        /// Sent with every message; the server keys what it holds for this client by it.
        /// </summary>
        public string ClientId { get; set; } = Guid.NewGuid().ToString();

        public bool WaitForConnection(int timeout)
        {
            lock (_lock)
            {
                // A live connection returns at once, so Send can call this before every message
                // cheaply.
                if (_stream != null && _stream.IsConnected)
                {
                    return true;
                }

                // Drops a broken stream before making a new one; a closed server end leaves
                // IsConnected false.
                _stream?.Dispose();
                _stream = new NamedPipeClientStream(".", PipeName, PipeDirection.InOut);
                try
                {
                    _stream.Connect(timeout);
                    return true;
                }
                catch (Exception e) when (e is TimeoutException || e is IOException)
                {
                    // A failed attempt leaves the stream null, so the next call starts from
                    // scratch.
                    _stream.Dispose();
                    _stream = null;
                    return false;
                }
            }
        }

        public T Send<T>(object request)
        {
            string frame;
            lock (_lock)
            {
                // The lock is re-entrant, so taking it again inside WaitForConnection does not
                // block.
                if (!WaitForConnection(1000))
                {
                    throw new IOException($"No server answers on pipe '{PipeName}'");
                }

                PipeSerializer.Write(_stream, new PipeMessage { Content = request, ClientId = ClientId, RequestId = Guid.NewGuid().ToString() });
                // The reply is read right after the write, so it is taken as the answer to this
                // request.
                frame = PipeSerializer.ReadFrame(_stream) ?? throw new IOException($"Pipe '{PipeName}' closed before the reply");
            }

            // Deserializing happens outside the lock, letting other callers use the pipe
            // meanwhile.
            var reply = PipeSerializer.Deserialize(frame).Content;
            switch (reply)
            {
                case null:
                    // Null content gives the default of T: null for classes, 0 for numbers.
                    return default(T);
                case T typed:
                    return typed;
                case Exception error:
                    throw error;
                default:
                    // Content of another type is mapped member by member. For example, an integer
                    // that arrives as a long is converted to int, and a reply class with matching
                    // property names is converted to T.
                    return JToken.FromObject(reply).ToObject<T>();
            }
        }

        public void Dispose()
        {
            _stream?.Dispose();
        }
    }
}
