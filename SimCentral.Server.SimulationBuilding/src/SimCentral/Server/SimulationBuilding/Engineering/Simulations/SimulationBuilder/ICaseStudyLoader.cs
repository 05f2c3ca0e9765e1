/*
 * Loads case studies into a simulation from its simulation XML element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ICaseStudyLoader
    {
        void LoadCaseStudies(ISimulation simulation, XElement simulationElement);
    }
}
