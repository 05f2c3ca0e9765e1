/*
 * Loads a library into a simulation from an XML element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ISimulationLibraryLoader 
    {
        void LoadLibrary(ISimulation simulation, XElement element);
    }
}
