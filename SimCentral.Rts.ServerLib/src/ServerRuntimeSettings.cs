/*
 * Holds the runtime flag for whether the server runs as a service.
 */
namespace SimCentral.Rts.ServerLib
{
    public class ServerRuntimeSettings
    {
        public bool RunningAsService { get; set; }
    }
}
