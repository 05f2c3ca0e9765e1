/*
 * Records a license error message per session id and exposes them as a read-only dictionary keyed
 * by int.
 */
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public interface ISimulationLicenseState
    {
        IReadOnlyDictionary<int, object> GetLicenseErrors();
        void SetLicenseError(int sessionId, string errorMsg);
    }
    
}
