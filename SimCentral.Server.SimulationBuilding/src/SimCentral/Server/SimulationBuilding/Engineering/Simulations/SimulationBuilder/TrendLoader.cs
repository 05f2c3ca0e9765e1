using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder {
    /// initial class for TrendLoader
    public class TrendLoader : ITrendLoader {
        /// <summary>
        /// The namespace manager built here is kept in locals only, so nothing in this class uses
        /// it; lookups below build their own namespace.
        /// </summary>
        static TrendLoader() {
            XmlNameTable nameTable = new NameTable();
            XmlNamespaceManager namespaces = new XmlNamespaceManager(nameTable);
            namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        public TrendLoader()
            : this((ITrendCreator)new TrendCreator()) {
        }

        /// <param name="trendCreator"></param>
        public TrendLoader(ITrendCreator trendCreator) {
            this.trendCreator = trendCreator;
        }

        /// <summary>Creates new trend</summary>
        /// <param name="mainFlowsheet">Main flowhseet</param>
        /// <param name="modelXElement">Model element to creat trypo in.</param>
        /// <returns>Newly created trend.</returns>
        public Trend CreateTrends(IFlowsheet mainFlowsheet, XElement modelXElement) {
            // The creator always returns a trend; it is added to the flowsheet's graphical
            // container only when no sim object of that name exists, so loading the same trend
            // twice does not add a duplicate.
            Trend trend = (this.trendCreator.CreateTrend(mainFlowsheet, modelXElement));
            if (!mainFlowsheet.HaveSimObject(trend.Name))
                ((Models.IInternalFlowsheet)mainFlowsheet).AddToGraphicalContainerCollection(trend);
            return (trend);
        }

        /// <summary>Loads trend graphic data from the xelement</summary>
        /// <param name="model">Model to read graphical data from</param>
        /// <param name="graphicalDataElement">Xelement containing xml representation of the graphical data</param>
        public void LoadTrendGraphicData(IModelBase model, XElement graphicalDataElement) {
            // Element names must carry this schema namespace, or the Name lookup finds nothing and
            // yields null.
            XNamespace nameSpace = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            // The explicit string cast gives null when the Name element is absent instead of
            // throwing, so a nameless trend reference is passed on with a null name.
            string name = (string)graphicalDataElement.Element(nameSpace + "Name");

            GraphicalDataImportExportMethods.CreateTrendReferenceFromXml(model, nameSpace, graphicalDataElement, name);
        }

        private readonly ITrendCreator trendCreator;
    }
}
