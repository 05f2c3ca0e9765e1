using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Logging;

/// <summary>
/// Sends this process's log events to the remote log endpoint.
/// </summary>
public interface ILogClient
{
    Task StartAsync(CancellationToken cancellationToken);
}
