/*
 * Keeps, for each session, the latest license error reported for a simulation. Each record stores
 * the message together with the simulation's revision at the time it was reported.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System.Collections.Generic;

    using SimCentral.Server.Shared;

    public class SimulationLicenseState : ISimulationLicenseState
    {
        private readonly ISimulation simulation;
        private readonly Dictionary<int, object> licenseErrorSessions = new Dictionary<int, object>();

        public SimulationLicenseState(ISimulation simulation)
        {
            this.simulation = simulation;
        }

        public IReadOnlyDictionary<int, object> GetLicenseErrors()
        {
            return licenseErrorSessions;
        }

        /// <summary>
        /// A second call for the same session overwrites its earlier record. The stored "Revision"
        /// is read before the increment, so a record made at revision 4 holds 4 and leaves the
        /// simulation at 5.
        /// </summary>
        public void SetLicenseError(int sessionId, string errorMsg)
        {
            licenseErrorSessions[sessionId] = new Dictionary<string, object>()
            {
                ["LicenseError"] = errorMsg,
                ["Revision"] = simulation.Revision
            };
            simulation.Revision++;
        }
    }
}
