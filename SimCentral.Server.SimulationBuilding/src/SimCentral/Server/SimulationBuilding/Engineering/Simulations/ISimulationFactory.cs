using System;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    /// Builds simulations from XML for a given session.
    /// </summary>
    public interface ISimulationFactory
    {
        /// <summary>
        /// Creates a new simulation, whereas LoadSimulation fills in one that already exists.
        /// </summary>
        ISimulation CreateSimulationFromXml(int sessionId, XElement element);
        void LoadSimulation(int sessionId, ISimulation simulation, XElement element);
    }

    // Test-only extension of ISimulationFactory.  Its members carry the 'ForTest' suffix so that they
    // stand out at the time of usage.
    public interface ISimulationFactoryForTest : ISimulationFactory
    {
        /// <summary>
        /// The caller supplies the construction delegate, which receives the simulation and
        /// unit-of-measure managers.
        /// </summary>
        ISimulation CallerSuppliedSimForTest(
            Func<ISimulationManager, IUomManager, ISimulation> action);
    }
}
