/*
 * Describes a connection to a process by port, process id, shutdown event name and service flag,
 * with a port check and a process lookup.
 */
using System.Diagnostics;

namespace SimCentral.Rts.Shared.Port
{
    public interface IConnectionInfo
    {
        int PortNumber { get; set; }
        int ProcessId { get; set; }
        string ShutdownEventName { get; set; }
        bool AsService { get; set; }
        bool IsPortNumberValid();
        Process GetProcess();
    }
}
