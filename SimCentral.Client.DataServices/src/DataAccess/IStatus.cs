using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// Interface for response to actions
    /// </summary>
    public interface IStatus
    {
        /// <summary>
        /// The operation summary comes back through the out parameter, and the call result is
        /// returned separately.
        /// </summary>
        Sim.ArchestrAResult GetStatus(out Sim.OperationSummary status);
    }
}
