using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NewCode;
using Flowsheet = NewCode.Flowsheet;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Encapsulation of load logic for a simulation connector
    /// </summary>
    public class ConnectorLoader : IConnectorLoader
    {
        /// <summary>
        /// Runs once per AppDomain, so every instance shares one namespace manager.
        /// </summary>
        static ConnectorLoader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            // Every XPath constant in this class uses the "x" prefix. XPath 1.0 has no default
            // namespace, so elements in this schema can only be matched through a prefix bound
            // here.
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectorLoader"/> class with default dependencies
        /// </summary>
        public ConnectorLoader() : this(new ConnectorCreator(), new FluidTypeLoader())
        {   
        }

        /// <summary>
        /// Initializes a new connectorLoad instance
        /// </summary>
        /// <param name="connectorCreator">The connector creator.</param>
        /// <param name="fluidTypeLoader">The fluid type loader.</param>
        public ConnectorLoader(IConnectorCreator connectorCreator, IFluidTypeLoader fluidTypeLoader)
        {
            this.connectorCreator = connectorCreator;
            this.fluidTypeLoader = fluidTypeLoader;
        }
        
        /// <summary>
        /// A ModelLoader is required since it is used to create the model that this sim builder uses in it connection.
        /// </summary>
        /// <value>The model loader.</value>
        public IModelLoader ModelLoader { get; set; }

        /// <summary>
        /// Creates a Sim Connector and all of its associated parts
        /// </summary>
        /// <param name="sessionId"> The simulation session identifier.</param>
        /// <param name="mainFlowsheet">The main flowsheet instance.</param>
        /// <param name="connectorElement">The connector element. This can be FlowObject, MaterialFlowConnector or MaterialFlowConnectorWithProps
        /// element type, expected namespace is http://ZaldeLin.Com/NextGenSim/Schema2.0.</param>
        /// <param name="overrideParamVarValue">Information for overriding param var value</param>
        /// <param name="simLoadContext">The load context containing UOM preferences and extended data</param>
        public IModelBase CreateConnector(int sessionId, Engineering.Models.IInternalFlowsheet mainFlowsheet, XElement connectorElement, List<(IModelBase model, List<XElement> filteredParameterList, List<XElement> filteredVariableList, List<XElement> filteredSelectedVariableList)> overrideParamVarValue, ISimLoadContext simLoadContext)
        {
            // The explicit string cast of a null XElement yields null, so a missing Name or
            // Description gives null instead of an exception.
            var name = (string)connectorElement.XPathSelectElement(NamePath, Namespaces);
            var description = (string)connectorElement.XPathSelectElement(DescriptionPath, Namespaces);

            // Create the models that the connection requires before creating the connection 
            IModelBase model = null;
            var usingModelElement = connectorElement.XPathSelectElement(UsingModelPath, Namespaces);
            // The model stays null when there is no Using/Model element or no ModelLoader. The
            // connector is then created without a model instead of failing.
            if (usingModelElement != null && ModelLoader != null)
            {
                model = ModelLoader.CreateModelsFromXml(sessionId, (ISimulation)mainFlowsheet.TopObject, mainFlowsheet, usingModelElement, overrideParamVarValue, simLoadContext);

                // The expected structure created is wrapping the created model in the Submodel after creating a connector model using CSV files.
                // so the below changes revert that behaviour when using Json as input.
                if (mainFlowsheet is Flowsheet && model != null)
                {
                    // The flag is set on the wrapper before unwrapping, so the wrapper stays
                    // hidden while its inner model is used.
                    model.IsHiddenModel = true;
                    // Under a Flowsheet, the returned model is taken to be a Submodel wrapper. The
                    // cast and index assume this, and the connector gets the wrapper's first
                    // element instead of the wrapper.
                    model = ((Submodel)model).Arr.Element[0];
                }
            }

            // Create the connector now and connect the ports
            var connector = connectorCreator.Create(mainFlowsheet, name, description, model);
            // Ports must be assigned before Connect, because Connect works on whatever ports are
            // set at that point. A port whose path is absent or a placeholder is skipped without
            // error.
            LoadPorts(mainFlowsheet, connector, connectorElement);
            connector.Connect(false, false);
            CreateModelGraphicalData(connector, connectorElement);
            return (IModelBase)connector;
        }

        #region "Graphical Object Loading"

        /// <summary>
        /// Creates the connector graphical data based on the element.
        /// </summary>
        /// <param name="portConnector">The connector.</param>
        /// <param name="connectorElement">The connector element.</param>
        public static void CreateModelGraphicalData(IPortConnector portConnector, XElement connectorElement)
        {
            // This assumes the connector also implements IModelBase and IGraphicalContainer.
            // Otherwise the casts throw InvalidCastException.
            var model = (IModelBase)portConnector;

            // Default icon for the model connector if there is no parent canvas
            if (model.GraphicalObjectsDictionary.TryGetValue(IconsName, out ICanvasGraphicalObject iconsGraphicalObject))
            {
                // The default icon is set only when an Icons object already exists. It is never
                // created here.
                iconsGraphicalObject.SetSValue("Default", @"<?xml version=""1.0"" encoding=""UTF-8""?>
                <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
                    <Canvas Name=""svg2"" Width=""48"" Height=""48"">
                        <Canvas Name=""layer1"">
                            <Canvas.RenderTransform>
                                <TranslateTransform X=""0"" Y=""-1004.3622"" />
                            </Canvas.RenderTransform>
                            <Path xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" Name=""path2985"" StrokeThickness=""4"" Stroke=""#FF000000"" StrokeMiterLimit=""4"" StrokeLineJoin=""Miter"" StrokeStartLineCap=""Flat"" StrokeEndLineCap=""Flat"">
                                <Path.Data>
                                    <PathGeometry Figures=""m 4.1108312 1047.5259 15.4760708 0 -0.120907 -35.6675 19.586902 0"" FillRule=""NonZero"" />
                                </Path.Data>
                            </Path>
                        </Canvas>
                    </Canvas>
                </Viewbox>");
            }

            // An existing ParentCanvas is reused, and one is added only when absent, so loading
            // twice does not create a second canvas.
            var parentCanvas = ((IGraphicalContainer)model).GetGraphicalObject(ParentCanvasName) ?? ((IGraphicalContainer)model).AddGraphicalObject(ParentCanvasName);
            var iconXElement = connectorElement.XPathSelectElement(IconPath, Namespaces);

            // Without a GraphicData/Icon element, only the ParentCanvas is ensured and no drawing
            // data is loaded.
            if (iconXElement != null)
            {
                // This URI must match the one registered for the "x" prefix in the static
                // constructor, or the icon children will not be found.
                var nameSpace = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
                GraphicalDataImportExportMethods.CreateConnectorGraphicalData(parentCanvas, nameSpace, iconXElement);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Loads the ports of the connector
        /// </summary>
        /// <param name="mainFlowsheet">The main flowsheet instance.</param>
        /// <param name="connector">"  The connector.</param>
        /// <param name="connectorElement">The connector element.</param>
        /// <returns></returns>
        private void LoadPorts(Engineering.Models.IInternalFlowsheet mainFlowsheet, IPortConnector connector, XElement connectorElement)
        {
            // The To port is assigned before the From port.
            LoadToPort(mainFlowsheet, connector, connectorElement);
            LoadFromPort(mainFlowsheet, connector, connectorElement);
        }

        /// <summary>
        /// Loads the from port.
        /// </summary>
        /// <param name="mainFlowsheet">The main flowsheet instance.</param>
        /// <param name="connector">"  The connector.</param>
        /// <param name="connectorElement">The connector element.</param>
        /// <returns></returns>
        private void LoadFromPort(Engineering.Models.IInternalFlowsheet mainFlowsheet, IPortConnector connector, XElement connectorElement)
        {
            var fromPortPath = (string)connectorElement.XPathSelectElement(FromPortPath, Namespaces);
            if (IsValidPortPath(fromPortPath))
            {
                connectorCreator.SetFromPort(mainFlowsheet, connector, fromPortPath);
            }
        }

        /// <summary>
        /// Loads the to port.
        /// </summary>
        /// <param name="mainFlowsheet">The main flowsheet instance.</param>
        /// <param name="connector">"  The connector.</param>
        /// <param name="connectorElement">The connector element.</param>
        /// <returns></returns>
        private void LoadToPort(Engineering.Models.IInternalFlowsheet mainFlowsheet, IPortConnector connector, XElement connectorElement)
        {
            var toPortPath = (string)connectorElement.XPathSelectElement(ToPortPath, Namespaces);
            if (IsValidPortPath(toPortPath))
            {
                connectorCreator.SetToPort(mainFlowsheet, connector, toPortPath);
            }
        }

        /// <summary>
        /// Determines whether the given port path is valid or not
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        /// <remarks>None of the port paths are required by the schema, so a check is done to handle cases when they are not present.
        ///          CSV input file always has placeholder values and JSON input has actual values.</remarks>
        private static bool IsValidPortPath(string path)
        {
            // Either placeholder is rejected for either port. A missing element casts to null and
            // also fails, so that port is left unset.
            return !string.IsNullOrWhiteSpace(path) && (@"<FromPath>" != path) && (@"<ToPath>" != path);
        }

        #endregion
        #region "Private Fields and Properties"
        private const string NamePath = @"./x:Name";
        private const string DescriptionPath = @"./x:Description";
        private const string ToPortPath = @"./x:To";
        private const string FromPortPath = @"./x:From";
        private const string UsingModelPath = @"./x:Using/x:Model";
        private const string IconPath = "./x:GraphicData/x:Icon";
        private const string IconsName = "Icons";
        private const string ParentCanvasName = "ParentCanvas";
        private static readonly XmlNamespaceManager Namespaces;
        private readonly IConnectorCreator connectorCreator;
        private readonly IFluidTypeLoader fluidTypeLoader;
        #endregion
    }
}
