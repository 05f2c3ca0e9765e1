/*
 * Reads each Slate element in the simulation element's Slates container, converts it through the
 * injected slate loader and appends the result to simulation.Slates in document order. The whole
 * pass is timed under the simulation's name.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class SlatesLoader : ISlatesLoader
    {
        private const string SlatesElementPath = "./x:Slates/x:Slate";
        private static readonly System.Xml.XmlNamespaceManager Namespaces;
        private readonly ISlateLoader slateLoader;

        static SlatesLoader()
        {
            // Binds the x prefix used in SlatesElementPath to the schema namespace of the saved
            // elements.
            Namespaces = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        public SlatesLoader() : this(new SlateLoader())
        { }

        public SlatesLoader(ISlateLoader slateLoader)
        {
            this.slateLoader = slateLoader;
        }

        public void LoadSlates(ISimulation simulation, XElement simulationElement)
        {
            using (var sw = LogUtilities.DiagParsing.Measure.Block(simulation.Name, "SlateLoader"))
            {
                // If there is no Slates element, or it has no Slate children, nothing is added to
                // simulation.Slates.
                foreach (var element in simulationElement.XPathSelectElements(SlatesElementPath, Namespaces))
                {
                    var slate = slateLoader.LoadSlate(simulation, element);
                    simulation.Slates.Add(slate);
                }
            }
        }
    }
}
