/*
 * Loads a simulation's slates from its simulation XML element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ISlatesLoader
    {
        void LoadSlates(ISimulation simulation, XElement simulationElement);
    }
}
