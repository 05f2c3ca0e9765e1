/*
 * Loads tag collections into a simulation from its XML element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ITagCollectionLoader
    {
        void LoadTagCollections(ISimulation simulation, XElement simulationElement);
    }
}
