/*
 * Extends IHelper with simulation lookup and lifecycle. It finds simulations by handle key or
 * name, tries lookups in general or within the session, and opens and closes them. It also exposes
 * the simulation manager and a settable session id.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;
using System.Threading.Tasks;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    [System.CLSCompliant(false)]
    public interface ISimManagerHelper : IHelper
    {
        ISimulation FindSimulation(long handleKey);
        /// <summary>
        /// Returns the simulation paired with a Task that callers can observe.
        /// </summary>
        System.Tuple<ISimulation, Task> OpenSimulation(string simulationName);

        bool TryFindingSimulation(string name, out ISimulation simulation);

        bool TryFindingSimulationInSession(string simName, out ISimulation simulation);
        void CloseSimulation(string simName);

        ISimulationManager SimulationManager { get; }
        int SessionId { get; set; }
    }
}
