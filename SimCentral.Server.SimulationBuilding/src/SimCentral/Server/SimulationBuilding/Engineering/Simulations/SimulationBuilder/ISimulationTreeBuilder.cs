/*
 * Builds a simulation's tree from the simulation root XML element for a given session id.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ISimulationTreeBuilder
    {
        void BuildSimulationTree(int sessionId, ISimulation simulation, XElement simulationRootElement);
    }
}
