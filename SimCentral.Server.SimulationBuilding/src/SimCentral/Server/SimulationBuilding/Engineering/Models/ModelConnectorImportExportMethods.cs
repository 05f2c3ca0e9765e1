/*
 * Converts port connectors to and from XML. AssembleConnectorXmlMsg builds one Connection element
 * and appends, in order, the name and description, a Using block for connection models, a Type of
 * Port with the From and To port paths, and graphic data from the ParentCanvas object.
 * CreateConnectorFromXml reads these back, can make the name unique in the flowsheet, and lets the
 * given ConnectorCreator build the connector. It also stores the Using model definition in a map
 * so the loader can build that content afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;


namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public static class ModelConnectorImportExportMethods
    {
        /// <summary>
        /// Assembles the connector XML message.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="sim">The sim.</param>
        public static XElement AssembleConnectorXmlMsg(IPortConnector model, XNamespace ns,
            ISimulationInternal sim)
        {
            // The helpers below append straight to this element, so their call order fixes the
            // order of the child elements.
            var connectorElement = new XElement(ns + "Connection");

            AssembleConnectorIdentity(model, ns, connectorElement);
            AssembleConnectionModelMsg(model, ns, connectorElement, sim);
            AssembleConnectorPorts(model, ns, connectorElement);
            // The connector must also implement IModelInstance, because the explicit cast throws
            // otherwise.
            AssembleGraphicData(((IModelInstance)(IModelBase)model).GraphicalContainer, ns, connectorElement);
            return connectorElement;
        }

        private static void AssembleVariables(XNamespace ns, IModelBase model, XElement connectionElement)
        {

            model.AssembleConnectionModelVariables(ns, connectionElement);
        }

        /// <summary>
        /// Assembles the connection model message.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="element">The element.</param>
        /// <param name="sim">The sim.</param>
        internal static void AssembleConnectionModelMsg(IPortConnector model,
            XNamespace ns, XElement element, ISimulationInternal sim)
        {
            // Only connectors that are also connection models get a Using element.
            if (!(model is IConnectionModel connectionModel))
            {
                return;
            }
            // Using is added even when no instance is referenced, so an exported connection model
            // always carries it. On import its presence alone sets hasUsingElement, and an empty
            // Using then maps to null.
            XElement usingElement = new XElement(ns + "Using");
            if (connectionModel.ReferencedModelInstance != null)
            {
                IModelBase connectionModelInstance =
                    (IModelBase)connectionModel.ReferencedModelInstance;
                ILmModelBase modelType = null;
                // The type is looked up only when the instance has a type key: a ModelBase
                // resolves it through its owner, and any other instance uses its SourceModelType.
                // A failed lookup leaves modelType null and skips the prefix.
                if (connectionModelInstance.ModelTypePrimaryKey != null)
                {
                    if (connectionModelInstance is ModelBase)
                    {
                        modelType = ModelCompileMethods.GetModelType(connectionModelInstance.Owner, connectionModelInstance.ModelTypePrimaryKey) as LmModelBase;
                    }
                    else
                    {
                        modelType = connectionModelInstance.SourceModelType;
                    }
                }
                // The element is named Model, which is the name CreateConnectorFromXml reads back
                // from Using.
                var connectionModelElement = ModelImportExportMethods.AssembleModelXmlMsg(connectionModelInstance, ns, "Model",
                    modelType, sim);
                if (modelType != null)
                {
                    ModelImportExportMethods.AddPrefix(ns, true, connectionModelElement, modelType);
                }

                usingElement.Add(connectionModelElement);
            }

            element.Add(usingElement);
        }

        /// <summary>
        /// Assembles the connection model for the pre-configured connection models.
        /// </summary>
        /// <param name="connectionModel">The ConnectionModel containing the connection port name and configured model name.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="element">The element.</param>
        internal static void AssembleConnectionModelsConfiguration(ConnectionModelConfiguration connectionModel,
            XNamespace ns, XElement element)
        {
            // A null configuration, or one with no configured model, writes nothing; otherwise the
            // element is named by ItemTypeString.
            if (connectionModel != null && !string.IsNullOrEmpty(connectionModel.ConfiguredModel))
            {
                XElement connModelElement = new XElement(ns + connectionModel.ItemTypeString);
                XElement port = new XElement(ns + "Port",
                    connectionModel.PortName);
                XElement configuredModel = new XElement(ns + "Model",
                    connectionModel.ConfiguredModel);
                connModelElement.Add(port);
                connModelElement.Add(configuredModel);
                element.Add(connModelElement);
            }
        }

        private static void AssembleGraphicData(IGraphicalContainer model, XNamespace ns, XContainer element)
        {
            var graphicData = new XElement(ns + "GraphicData");
            // The canvas element is added only if it has child nodes, so a connector with no
            // drawing data gets no GraphicData element.
            var modelGraphicElement = GraphicalDataImportExportMethods.AssembleConnectorXmlMsg(model.GetGraphicalObject("ParentCanvas"), ns);
            if (modelGraphicElement.Nodes().Any())
            {
                graphicData.Add(modelGraphicElement);
            }

            if (graphicData.Nodes().Any())
            {
                element.Add(graphicData);
            }
        }

        private static void AssembleConnectorPorts(IPortConnector model, XNamespace ns, XContainer element)
        {
            // Type is always written as Port; an unset From or To end is left out.
            var connectorType = new XElement(ns + "Type", "Port");
            element.Add(connectorType);
            if (model.FromPort != null)
            {
                AddPortToXml(model.FromPort, ns + "From", element);
            }

            if (model.ToPort != null)
            {
                AddPortToXml(model.ToPort, ns + "To", element);
            }
        }

        private static void AddPortToXml(RelativeKey relativeKey, XName portElementName, XContainer element)
        {
            // When the key resolves to a PortInstance marked as a port element, the container's
            // path replaces the key's own path.
            string portName = relativeKey.RelativePath;
            var port = relativeKey.SimObject as PortInstance;
            if (port != null && port.IsPortElement)
            {
                portName = port.Container.RelativePath;
            }

            var fromNode = new XElement(portElementName, portName);
            element.Add(fromNode);
        }

        private static void AssembleConnectorIdentity(ISimObject model, XNamespace ns, XContainer element)
        {
            // Null or empty values are omitted rather than written as empty elements.
            if (!string.IsNullOrEmpty(model.Name))
            {
                var nameElement = new XElement(ns + "Name", model.Name);
                element.Add(nameElement);
            }

            if (!string.IsNullOrEmpty(model.Description))
            {
                var descriptionElement = new XElement(ns + "Description",
                    model.Description);
                element.Add(descriptionElement);
            }
        }

        /// <summary>
        /// Creates the connector from XML.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="element">The element.</param>
        /// <param name="connectionModelToUsingModelMap">
        /// An OUT param, a map of created connection models and xml definition of using models for the connection
        /// models;
        /// should be processed by the caller (loader) to create the connection model content.
        /// </param>
        internal static IModelBase CreateConnectorFromXml(
            IInternalFlowsheet flowsheet, XElement element,
            bool requiredUniqueName, ConnectorCreator connectionCreator, Dictionary<string, XElement> connectionModelToUsingModelMap = null)
        {
            // Lookups use this fixed namespace, so elements in any other namespace read as absent.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string description = (string)element.Element(ns + "Description");
            string name = (string)element.Element(ns + "Name");
            // Unique naming counts from 1 unless NameStartingNumber sets another start; its int
            // conversion throws on non-integer text.
            int initialNameIndex = 1;
            var nameStartingNumberElement = element.Element(ns + "NameStartingNumber");
            if (nameStartingNumberElement != null)
            {
                initialNameIndex = (int)nameStartingNumberElement;
            }

            XElement usingElement = element.Element(ns + "Using");
            bool hasUsingElement = usingElement != null;

            // Without requiredUniqueName the XML name is used as is, and a missing Name gives
            // null.
            string klass = requiredUniqueName ? ModelImportExportMethods.GetUniqueName((ISimulation)flowsheet.Owner, (IModelBase)flowsheet, name, initialNameIndex) : name;
            IPortConnector connection = connectionCreator.Create(flowsheet, klass, description, hasUsingElement);

            if (hasUsingElement)
            {
                // The definition is keyed by the final connector name. The map must be non-null
                // whenever a Using element is present.
                connectionModelToUsingModelMap[klass] = usingElement.Element(ns + "Model");
            }

            ConnectorLoader.CreateModelGraphicalData(connection, element);

            return (IModelBase)connection;
        }
    }
}
