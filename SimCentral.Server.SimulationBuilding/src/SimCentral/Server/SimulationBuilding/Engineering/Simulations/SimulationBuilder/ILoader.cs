/*
 * Single-method contract for loading into a simulation from its XML element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ILoader
    {
        void Load(ISimulation simulation, XElement simulationElement);
    }
}
