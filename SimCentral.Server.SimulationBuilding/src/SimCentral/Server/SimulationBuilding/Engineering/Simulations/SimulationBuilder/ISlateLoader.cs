/*
 * Creates and returns a Slate for a simulation from one slate XML element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ISlateLoader
    {
        Slate LoadSlate(ISimulation simulation, XElement slateElement);
    }
}
