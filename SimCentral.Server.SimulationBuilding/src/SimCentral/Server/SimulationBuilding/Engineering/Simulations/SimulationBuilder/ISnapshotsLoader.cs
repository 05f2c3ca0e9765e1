/*
 * Extends ILoader with setting a simulation's default snapshot and deriving a snapshot XML element
 * from a given element.
 */
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface ISnapshotsLoader : ILoader
    {
        void SetDefaultSnapshot(ISimulation simulation, XElement simulationElement);
        XElement GetSnapshotElement(XElement snapshotElement);
    }
}
