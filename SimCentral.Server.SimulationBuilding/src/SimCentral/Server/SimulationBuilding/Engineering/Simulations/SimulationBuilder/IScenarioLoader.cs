/*
 * Loads scenarios into a simulation from its simulation XML element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IScenarioLoader
    {
        void LoadScenarios(ISimulation simulation, XElement simulationElement);
    }
}
