/*
 * Loads optimization sets into a simulation from its simulation XML element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IOptimizationSetLoader
    {
        void LoadOptimizationSets(ISimulation simulation, XElement simulationElement);
    }
}
