using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// IServerCallback interface.
    /// </summary>
    public interface IServerCallback : IRunOneStep
    {
        #region Properties
        /// <summary>
        /// Gets or sets the proxy.
        /// </summary>
        /// <value>
        /// The proxy.
        /// </value>
        Sim.ISimSession Proxy { get; set; }

        #endregion
    }
}
