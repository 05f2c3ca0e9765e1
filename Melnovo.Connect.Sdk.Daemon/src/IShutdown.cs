/*
 * Contract for starting a shutdown that reports through the given logger.
 */
using Melnovo.Connect.Sdk.Core;

namespace Melnovo.Connect.Sdk.Daemon
{
    public interface IShutdown
    {
        void BeginShutdown(IConnectLogger logger);
    }
}
