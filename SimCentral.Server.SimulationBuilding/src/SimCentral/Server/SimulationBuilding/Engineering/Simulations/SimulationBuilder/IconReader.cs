using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Builds the canvas graphical data for a model or a flowsheet from one icon element.
    /// </summary>
    public class IconReader : IIconReader
    {

        private static readonly XmlNamespaceManager Namespaces;
        static IconReader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        /// <summary>
        /// Load a icon for a model
        /// </summary>
        /// <param name="model">The model that need adding icons</param>
        /// <param name="iconXElement">The xml of Icons</param>
        public void CreateIcon(IModelBase model, XElement iconXElement)
        {
            //Get the icons
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            //We have to get GraphicDataIconName element to get Icon Name from xml
            string graphicDataIconName = (string)iconXElement.Element(ns + "Name");
            // A named icon gets a new graphical object in the model's container; without a Name
            // the data goes onto the model's existing ParentCanvas.
            ICanvasGraphicalObject canvasGo = graphicDataIconName != null
                 ? model.GraphicalContainer.AddGraphicalObject(model, graphicDataIconName)
                 : model.GetGraphicalObject("ParentCanvas");
            // Null when no name is given and the model has no ParentCanvas, in which case the icon
            // element is ignored.
            if (canvasGo != null)
                GraphicalDataImportExportMethods.CreateModelGraphicalData(canvasGo, ns, iconXElement, model);
        }

        /// <summary>
        /// Create icons for Flowsheet
        /// </summary>
        /// <param name="graphicalObject">The ICanvas of Flowsheet</param>
        /// <param name="iconXElement">The xml describing icons</param>
        public void CreateIcon(ICanvasGraphicalObject graphicalObject, XElement iconXElement)
        {
            // The cast throws if the owner of the canvas is not a flowsheet, so this overload is
            // only for flowsheet canvases.
            var flowsheet = (IFlowsheet)graphicalObject.Owner;
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            GraphicalDataImportExportMethods.CreateModelGraphicalData(graphicalObject, ns, iconXElement, flowsheet);
        }
    }
}
