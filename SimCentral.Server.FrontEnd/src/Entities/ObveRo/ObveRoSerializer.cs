/*
 * Writes and reads a simulation's plant area as part of its XML. Assemble adds the ObveRo element
 * only for a non-empty area, and Load sets the area through GetObveRoInfo, creating the extension
 * when needed.
 */
using System.ComponentModel.Composition;
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.FrontEnd.Entities.ObveRo
{
    /// <summary>
    /// Saves a simulation's plant area with it (&lt;ObveRo&gt;&lt;PlantArea&gt;, only when one is set) and loads it
    /// back.
    /// </summary>
    [Export(typeof(ISimulationSerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ObveRoSerializer : ISimulationSerializer
    {
        private const string ObveRoNode = "ObveRo";
        private const string PlantAreaNode = "PlantArea";

        public void Assemble(ISimulation simulation, XNamespace ns, XElement element)
        {
            var info = simulation.GetExtension<ObveRoInfo>();
            // The ?. covers a simulation without the extension. An empty area writes nothing, so
            // loading the result never creates an extension.
            if (!string.IsNullOrEmpty(info?.PlantArea))
            {
                element.Add(new XElement(ns + ObveRoNode, new XElement(ns + PlantAreaNode, info.PlantArea)));
            }
        }

        public void Load(ISimulation simulation, XElement element)
        {
            var ns = element.Name.Namespace;
            // Both lookups use the loaded element's own namespace; a missing ObveRo node stops the
            // chain at null.
            var plantArea = element.Element(ns + ObveRoNode)?.Element(ns + PlantAreaNode);
            if (plantArea != null)
            {
                // An empty PlantArea element sets an empty area.
                simulation.GetObveRoInfo().PlantArea = plantArea.Value;
            }
        }
    }
}
