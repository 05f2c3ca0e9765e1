/*
 * Adds an ApsServer process id, unset by default, and its shutdown event name to ConnectionInfo.
 */
namespace SimCentral.Rts.Shared.Port
{
    public class ScriptHostConnectionInfo : ConnectionInfo
    {
        public int ApsServerProcessId { get; set; } = INVALID;
        public string ApsServerShutdownEventName { get; set; }
    }
}
