/*
 * Turns one Slate XML element into a Slate object for the given simulation by delegating to
 * SlateSerialization.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Repository;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class SlateLoader : ISlateLoader
    {
        public Slate LoadSlate(ISimulation simulation, XElement slateElement)
        {
            return SlateSerialization.ToSlate(slateElement, simulation);
        }
    }
}
