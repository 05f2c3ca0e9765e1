namespace SimCentral.Server.SimulationBuilding
{
    using System.Xml.Linq;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    /// <summary>
    /// define methods to serialize/deserialize Simulation.
    /// </summary>
    public interface ISimulationSerializer
    {
        /// <summary>
        /// Take the Simulation state and serialize it into the provided structure.
        /// </summary>
        /// <param name="simulation">The simulation to be serialized.</param>
        /// <param name="ns">The namespace that is required.</param>
        /// <param name="element">The XML element to which the serialized data is to be written.</param>
        void Assemble(ISimulation simulation, XNamespace ns, XElement element);

        /// <summary>
        /// Take the structure and deserialize it into the current Simulation.
        /// </summary>
        /// <param name="simulation">The simulation to be deserialized.</param>
        /// <param name="element">The element that holds the data to be deserialized.</param>
        void Load(ISimulation simulation, XElement element);
    }
}
