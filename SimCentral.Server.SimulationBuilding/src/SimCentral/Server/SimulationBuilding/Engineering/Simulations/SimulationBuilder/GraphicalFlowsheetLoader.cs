using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Reads saved flowsheet XML in two passes, first registering every sub-flowsheet on the main
    /// flowsheet and then attaching each one's graphic data to the object found by name.
    /// </summary>
    public class GraphicalFlowsheetLoader : IFlowsheetLoader
    {
        /// <summary>
        /// The path of Flowsheet GraphicData from the model XML
        /// </summary>
        const string GraphicDataPath = "./x:GraphicData";

        /// <summary>
        /// The XPATH of flowsheet element Name from the model XML
        /// </summary>
        public const string NamePath = "./x:Name";

        /// <summary>
        /// Binds the "x" prefix used in NamePath and GraphicDataPath; an XPath call without this
        /// manager could not resolve that prefix.
        /// </summary>
        public static readonly XmlNamespaceManager Namespaces;

        readonly GraphicalDataLoader graphicalDataLoader;

        static GraphicalFlowsheetLoader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        public GraphicalFlowsheetLoader() : this(new GraphicalDataLoader())
        {
        }

        public GraphicalFlowsheetLoader(GraphicalDataLoader graphicalDataLoader)
        {
            this.graphicalDataLoader = graphicalDataLoader;
        }
         
        /// <summary>
        /// Load a graphical flowsheet data (CanvasModelName=Flowsheet)
        /// </summary>
        /// <param name="mainFlowsheet">IInternalFlowsheet of main flowsheet which load to (Work on subflowsheet too)</param>
        /// <param name="flowsheetElements">Flowsheet xml element</param>
        public void LoadGraphicalFlowsheet(IInternalFlowsheet mainFlowsheet, IEnumerable<XElement> flowsheetElements)
        {
            // Materialised once because the elements are walked twice, and a lazy query would
            // otherwise be evaluated again on the second pass.
            var flowsheetElementList = flowsheetElements.ToList();
            //Add the subflowsheet first, since there will be dynamic references that require subflowsheets to be loaded before 
            //the deeper flowsheets
            foreach (var flowsheetElement in flowsheetElementList)
            {
                // Every sub-flowsheet must exist before any graphic data loads, because the second
                // pass finds its target only among already added sub-flowsheets.
                AddGraphicalFlowsheet(mainFlowsheet, flowsheetElement);
            }

            foreach (var flowsheetElement in flowsheetElementList)
            {
                LoadGraphicalFlowsheetData(mainFlowsheet, flowsheetElement);
            }
        }

        private static void AddGraphicalFlowsheet(IInternalFlowsheet mainFlowsheet, XElement flowsheetElement)
        {
            // A missing Name element casts to null, and that null name is passed straight to
            // AddSubFlowsheet.
            var flowsheetName = (string)flowsheetElement.XPathSelectElement(NamePath, Namespaces);
            // The typed null picks the GraphicalProperties overload; the graphics come later from
            // the second pass.
            mainFlowsheet.AddSubFlowsheet(flowsheetName, (GraphicalProperties)null);
        }

        /// <summary>
        /// Load a graphical flowsheet icon data (CanvasModelName=Flowsheet)
        /// </summary>
        /// <param name="flowsheetElement">Flowsheet xml element</param>
        /// <param name="flowsheet">Model flowsheet need loading</param>
        private void LoadGraphicalFlowsheetIcon(XElement flowsheetElement, ICanvasGraphicalObject flowsheet)
        {
            // An element with no GraphicData leaves the flowsheet without icons and raises no
            // error.
            var graphicalData = flowsheetElement.XPathSelectElement(GraphicDataPath, Namespaces);
            if (graphicalData != null)
                graphicalDataLoader.LoadGraphicalObjectIcons(flowsheet, graphicalData);
        }

        /// <summary>
        /// Load a flowsheet graphical data including flowsheet icon, supporting any subflowsheet
        /// </summary>
        /// <param name="flowsheet">IInternalFlowsheet of work flowsheet</param>
        /// <param name="flowsheetElement">Element of flowsheet</param>
        private void LoadGraphicalFlowsheetData(IInternalFlowsheet flowsheet, XElement flowsheetElement)
        {
            // Matched case-insensitively against sub-flowsheet names, so "Sub1" and "SUB1" resolve
            // to the same flowsheet and the first match wins.
            var flowsheetName = (string)flowsheetElement.XPathSelectElement(NamePath, Namespaces);

            var workFlowsheet = flowsheetElement.XPathSelectElement(GraphicDataPath, Namespaces);
            if (workFlowsheet != null)
            {
                //Find flowsheet in sub flowsheets
                var loadFlowsheet = flowsheet.SubFlowsheets
                     .FirstOrDefault(
                    a => a.Name.Equals(flowsheetName, System.StringComparison.OrdinalIgnoreCase));
                //Note can not use flowsheet.GetGraphicalObject("Flowsheet");
                //Data from second time or deeper, like in this :
                //<FlowsheetGraphicalDataData>
                //<Flowsheet>...</Flowsheet> <-- Set into main flowsheet here
                //<SubFlowsheet>...</SubFlowsheet> <-- When a subflowsheet meet this, find flowsheet in subflowsheets
                //</FlowsheetGraphicalDataData>

                if (loadFlowsheet != null)
                {
                    // Reached only when GraphicData exists and a same-named sub-flowsheet was
                    // found; any other element is skipped silently.
                    LoadGraphicalFlowsheetIcon(flowsheetElement, loadFlowsheet);
                }
            }
        }
    }
}
