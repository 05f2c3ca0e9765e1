// Shared plumbing of the stand-in servers: an HttpListener on 127.0.0.1 and a free port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ConnectStubs
{
    public abstract class HttpStub : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        protected HttpStub(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Root = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Root + "/");
            _listener.Start();
            Task.Run(ListenAsync);
        }

        /// <summary>
        /// http://127.0.0.1:port, without a trailing slash.
        /// </summary>
        public string Root { get; }

        public void Dispose()
        {
            _listener.Close();
        }

        protected abstract Task HandleAsync(HttpListenerContext context);

        protected static string ReadBody(HttpListenerRequest request)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        protected static void Send(HttpListenerResponse response, int status, string contentType, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        protected static void SendJson(HttpListenerResponse response, int status, object body)
        {
            Send(response, status, "application/json", JsonConvert.SerializeObject(body));
        }

        private async Task ListenAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }

                _ = Task.Run(async () =>
                {
                    try
                    {
                        await HandleAsync(context);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            Send(context.Response, 500, "text/plain", e.ToString());
                        }
                        catch (Exception)
                        {
                            // the response was already sent or the client is gone
                        }
                    }
                });
            }
        }
    }
}
