// Stand-in: the gRPC log service that this client ships log events to is not part of this tree
// (no .proto or server for it exists here), so starting the client sends nothing. It is started only
// when InternalSettings.enable_remote_logging is true.
using System.Composition;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Logging.GRPC
{
    [Export(typeof(ILogClient))]
    public class LogClient : ILogClient
    {
        public Task StartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
