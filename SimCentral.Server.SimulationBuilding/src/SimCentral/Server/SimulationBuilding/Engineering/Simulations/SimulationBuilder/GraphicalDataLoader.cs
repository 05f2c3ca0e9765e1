/*
 * Reads a model's graphical XML into the model: variable, trend and profile references, shapes,
 * canvas fill colour and icons. Readers for variable references, shapes, icons and trends are
 * injected, or default ones are used, and each matching XML element is passed to them one at a
 * time. Profile references, canvas properties and graphical object icons are handled here or
 * through GraphicalDataImportExportMethods. Every XPath query uses the shared namespace manager
 * with prefix x.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using GraphicalContainer = NewCode.GraphicalContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class GraphicalDataLoader : IGraphicalDataLoader
    {
        /// <summary>
        /// Namespaces is public, so other code can evaluate the same x-prefixed paths.
        /// </summary>
        static GraphicalDataLoader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace(NamespaceDefinition, NamespaceUri);
        }

        public GraphicalDataLoader()
            : this(new VariableReferenceReader(), new ShapeReader(), new IconReader(), new TrendLoader())
        {

        }

        /// <summary>
        /// All four readers are kept for the instance's lifetime and reused on every call.
        /// </summary>
        public GraphicalDataLoader(IVariableReferenceReader variableReferenceReader, IShapeReader shapeReader, IIconReader iconReader, ITrendLoader trendLoader)
        {
            this.variableReferenceReader = variableReferenceReader;
            this.shapeReader = shapeReader;
            this.iconReader = iconReader;
            this.trendLoader = trendLoader;
        }

        public void LoadShapeVarRefTrendRefProfileRef(IModelBase model, XElement graphicalDataElement)
        {
            LoadVariableReferences(model, graphicalDataElement);

            LoadShapes(model, graphicalDataElement);

            LoadTrendReferences(model, graphicalDataElement);

            LoadProfileReferences(model, graphicalDataElement);

            LoadCanvasProperties(model, graphicalDataElement);
        }

        /// <summary>
        /// Only the first Icon child is used, and a missing one passes null on. The object's owner
        /// must implement IFlowsheet, or the cast throws.
        /// </summary>
        public void LoadGraphicalObjectIcons(ICanvasGraphicalObject graphicalObject, XElement graphicalDataElement)
        {
            XNamespace xmlns = NamespaceUri;

            var iconElement = graphicalDataElement.XPathSelectElement(IconPath, Namespaces);
            GraphicalDataImportExportMethods.CreateModelGraphicalData(graphicalObject, xmlns, iconElement, (IFlowsheet)graphicalObject.Owner);
        }

        private static void LoadCanvasProperties(IModelBase model, XElement graphicalDataElement)
        {
            const string CanvasFillColorPath = "./x:Canvas/x:Fill/x:Color";

            // If several fill colours are present, each overwrites the previous one, so the last
            // one wins.
            foreach (var canvasFillColorElement in graphicalDataElement.XPathSelectElements(CanvasFillColorPath, Namespaces))
            {
                model.CanvasBackgroundColor = canvasFillColorElement.Value;
            }
        }

        private void LoadVariableReferences(IModelBase model, XElement graphicalDataElement)
        {
            foreach (var variableRefElement in graphicalDataElement.XPathSelectElements(ReferencePath, Namespaces))
            {
                variableReferenceReader.CreateVariableReference(model, variableRefElement);
            }
        }

        private void LoadTrendReferences(IModelBase model, XElement graphicalDataElement)
        {
            foreach (var trendRefElement in graphicalDataElement.XPathSelectElements(TrendPath, Namespaces))
            {
                trendLoader.LoadTrendGraphicData(model, trendRefElement);
            }
        }

        private static void LoadProfileReferences(IModelBase model, XElement graphicalDataElement)
        {
            XNamespace xmlns = NamespaceUri;
            foreach (var profileRefElement in graphicalDataElement.XPathSelectElements(ProfilePath, Namespaces))
            {
                // Name is null when the reference has no Name child, and it is passed on as is.
                var name = (string)profileRefElement.Element(xmlns + "Name");
                GraphicalDataImportExportMethods.CreateProfileReferenceFromXml(model, xmlns, profileRefElement, name);
            }
        }

        private void LoadShapes(IModelBase model, XElement graphicalDataElement)
        {
            foreach (var shapeElement in graphicalDataElement.XPathSelectElements(ShapePath, Namespaces))
            {
                shapeReader.CreateShape(model, shapeElement);
            }
        }

        /// <summary>
        /// isDefaultIconElementPresent stays null when no Icon elements are found, becomes false
        /// once any is found, and becomes true if any icon lacks a Name, which marks it as the
        /// default icon. For example, icons named A and B leave it false; adding one without a Name
        /// makes it true.
        /// </summary>
        public void LoadIcons(IModelBase model, XElement modelElement)
        {
            bool? isDefaultIconElementPresent = null;
            XNamespace xmlns = NamespaceUri;
            foreach (XElement graphicDataElement in modelElement.XPathSelectElements(GraphicDataPath, Namespaces))
            {
                foreach (XElement iconElement in graphicDataElement.XPathSelectElements(IconPath, Namespaces))
                {
                    if (!isDefaultIconElementPresent.HasValue)
                    {
                        isDefaultIconElementPresent = false;
                    }
                    if (iconElement.Element(xmlns + "Name") == null)
                    {
                        isDefaultIconElementPresent = true;
                    }
                    // Every icon, named or not, is created.
                    iconReader.CreateIcon(model, iconElement);
                }
            }
            RemoveDefaultCanvasObjectIfNotPresent(model, isDefaultIconElementPresent);
        }

        private void RemoveDefaultCanvasObjectIfNotPresent(IModelBase model, bool? isDefaultIconElementPresent)
        {
            // Only the false case removes ParentCanvas, meaning icons exist but none is the
            // default; with no icons at all the canvas object stays. In that case the model must
            // be a Submodel whose container is a NewCode GraphicalContainer.
            if (isDefaultIconElementPresent != null && isDefaultIconElementPresent != true)
            {
                ((GraphicalContainer)((Submodel)model).GraphicalContainer).RemoveGraphicalObject("ParentCanvas", out _);
            }
        }

        /// <summary>
        /// Reference elements are told apart by their Type child: Variable, Trend or Profile.
        /// </summary>
        private const string ReferencePath = "./x:References/x:Reference[x:Type='Variable']";
        private const string ShapePath = "./x:Shapes/x:Shape";
        private const string IconPath = "./x:Icon";
        private const string TrendPath = "./x:References/x:Reference[x:Type='Trend']";
        private const string ProfilePath = "./x:References/x:Reference[x:Type='Profile']";
        private const string GraphicDataPath = "./x:GraphicData";
        private readonly IIconReader iconReader;
        public static readonly XmlNamespaceManager Namespaces;
        private const string NamespaceDefinition = "x";
        private const string NamespaceUri = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
        private readonly IShapeReader shapeReader;
        private readonly ITrendLoader trendLoader;
        private readonly IVariableReferenceReader variableReferenceReader;
    }
}
