/*
 * Reads simulation-level settings from an XML element into a simulation, one method per setting:
 * mode, SolveOnSufficient mode, extended manual mode, slate name, authors and version.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ISimulationMetadataReader
    {
        void LoadSimulationMode(ISimulation simulation, XElement element);
        void LoadSimulationSolveOnSufficientMode(ISimulation simulation, XElement element);
        void LoadSimulationExtendedManualMode(ISimulation simulation, XElement element);
        void LoadSimulationSlateName(ISimulation simulation, XElement element);

        void LoadSimulationAuthors(ISimulation simulation, XElement element);
        void LoadSimulationVersion(ISimulation simulation, XElement element);
    }
}
