/*
 * Holds the state for pasting copied simulation objects into a flowsheet. The constructor parses
 * the pasted XML, reads snapshot variable values from its Data element, builds a ModelLoader, and
 * then walks every Port connection: it creates a connector for each one and records which
 * connector names attach to which ports and which ports belong to which model. A connection whose
 * connector is a connection model with a named Using/Model gets a hidden reference model, loaded
 * from that XML under a unique name. The dictionaries filled here, chiefly NameMap and
 * OverrideParamVarValue, are then read by LoadFluidType, PopulateVariableConnections and
 * LoadModelConnectorOverriddenParameterVariableValues.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.CopyPaste;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public class CopyPasteContext
    {
        /// <summary>
        /// Passed to ModelLoader.Load when reference models for connection models are loaded.
        /// </summary>
        private readonly int sessionId;

        public Dictionary<string, double> VariableValue { get; } = new Dictionary<string, double>();
        /// <summary>
        /// Maps a model name (the text of a port name before its first '.') to the distinct port
        /// names that appear in pasted connections.
        /// </summary>
        public Dictionary<string, List<string>> MapOfModelAndPorts { get; } = new Dictionary<string, List<string>>();
        /// <summary>
        /// Keyed case-insensitively by the connection name from the XML; Add throws on a repeated
        /// name, so two pasted connections cannot share a name.
        /// </summary>
        public Dictionary<string, IPortConnector> PortConnectors { get; } = new Dictionary<string, IPortConnector>(System.StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Key is the new name (the created connector's name or the reference model's unique name),
        /// value is the name read from the XML; Add throws if a new name repeats.
        /// </summary>
        public Dictionary<string, string> MapOfNewAndOldStreamNames { get; } = new Dictionary<string, string>();
        public SortedDictionary<string, string> MapOfFlowsheetVarParams { get; } = new SortedDictionary<string, string>(new LengthComparer());
        /// <summary>
        /// For reference models this is filled under the name read from the XML, before it was made
        /// unique, and the indexer overwrites an earlier entry with the same name.
        /// </summary>
        public Dictionary<string, IModelBase> NameMap { get; } = new Dictionary<string, IModelBase>(System.StringComparer.InvariantCultureIgnoreCase);

        public Dictionary<IModelBase, IList<IVariableInstance>> VariablesCache { get; } = new Dictionary<IModelBase, IList<IVariableInstance>>();
        public Dictionary<IModelBase, IList<IVariableInstance>> VarsCache { get; } = new Dictionary<IModelBase, IList<IVariableInstance>>();
        /// <summary>
        /// Collected by ModelLoader.Load and applied later by
        /// LoadModelConnectorOverriddenParameterVariableValues.
        /// </summary>
        public List<(IModelBase Model, List<XElement> Parameters, List<XElement> Variables, List<XElement> Plot)> OverrideParamVarValue { get; } = new List<(IModelBase Model, List<XElement> Parameters, List<XElement> Variables, List<XElement> Plot)>();

        /// <summary>
        /// Passed into every CreateConnectorFromXml call while connections are read.
        /// </summary>
        public Dictionary<string, XElement> ConnectionModelToUsingModelMap { get; } = new Dictionary<string, XElement>();

        /// <summary>
        /// Order matters: the XML must be parsed before the snapshot is read, and ModelLoader must
        /// exist before the connection walk, because reference models are loaded during that walk.
        /// </summary>
        public CopyPasteContext(string pasteSource, IInternalFlowsheet flowsheet, GraphicalProperties position, int sessionId)
        {
            this.sessionId = sessionId;
            Position = position;
            // The cast throws if the flowsheet's TopObject is not an ISimulation; XElement.Parse
            // below throws on malformed paste text.
            Simulation = (ISimulation)flowsheet.TopObject;
            CopiedSimObjectsXml = XElement.Parse(pasteSource);
            GetValueFromSnapshotData();
            ModelLoader = CreateModelLoader(Simulation);
            PortConnectionsMap = GetMapOfConnectionsOnPorts(flowsheet);
        }

        public ISimulation Simulation { get; }
        public XElement CopiedSimObjectsXml { get; }
        public Dictionary<string, List<string>> PortConnectionsMap { get; set; }
        public IEnumerable<XElement> XmlModels { get; set; }
        public GraphicalProperties Position { get; }
        public List<ISimObject> PastedSimObjects { get; set; }
        /// <summary>
        /// Stored on the simulation's in-progress context, so the flag is shared with other code
        /// reading that context rather than kept in this object.
        /// </summary>
        public bool IsPasteInProgress
        {
            get => Simulation.GetInProgressContext().IsCopyOrPasteInProgress;
            set => Simulation.GetInProgressContext().IsCopyOrPasteInProgress = value;
        }
        public ModelLoader ModelLoader { get; }

        private static ModelLoader CreateModelLoader(ISimulation simulation)
        {
            // The variable reader is bound to the target simulation through its property setter.
            var variableReader = new VariableReader(new VariablePropertySetter
            {
                CurrentSimulation = simulation
            });

            return new ModelLoader(new ParameterReader(), new GraphicalDataLoader(),
                new FluidTypeLoader(), variableReader, new ModelInitializer());
        }

        private void GetValueFromSnapshotData()
        {
            // Looked up with no XML namespace, so only an unqualified Data element matches;
            // without one, VariableValue stays empty.
            var data = CopiedSimObjectsXml.Element("Data");
            if (data != null)
            {
                ModelSnapshot.GetValueFromSnapshot(data.Value, VariableValue);
            }
        }
        /// <summary>
        /// Starts the loader, requests fluid types port by port, depth-first, for each
        /// non-connector model in NameMap, then blocks until all have loaded; a NameMap value that
        /// is not a ModelBase makes the foreach cast throw.
        /// </summary>
        public void LoadFluidType()
        {
            var fluidTypeLoader = new FluidTypeLoader();
            fluidTypeLoader.Start();
            foreach (ModelBase item in NameMap.Values)
            {
                if (!item.IsConnector())
                {
                    item.DeepFirstBrowseModelPorts(m => fluidTypeLoader.LoadFluidType(Simulation, m));
                }
            }

            fluidTypeLoader.WaitForFluidTypeLoadedForAllModels();
        }

        public void PopulateVariableConnections()
        {
            foreach (var model in NameMap.Values)
            {
                ConnectionPopulator.SetUpVariableConnections((ModelBase)model, false);
            }
        }

        private Dictionary<string, List<string>> GetMapOfConnectionsOnPorts(IInternalFlowsheet flowsheet)
        {
            var ns = CreateNextGenSimciNameSpace();
            var portConnectionsMap = new Dictionary<string, List<string>>();
            ISimLoadContext simLoadContext = new SimLoadContext();
            var connectorCreator = new ConnectorCreator();

            // Selects Connection elements whose Type child equals Port; the x prefix must be
            // registered in ns for these queries to match.
            foreach (var xmlConnectorElement in
                CopiedSimObjectsXml.XPathSelectElements("./x:Connections/x:Connection[x:Type='Port']", ns))
            {
                // Casting a missing XElement to string yields null, so absent To or From elements
                // skip the port handling below.
                var toPortName = (string)xmlConnectorElement.XPathSelectElement("./x:To", ns);
                var fromPortName = (string)xmlConnectorElement.XPathSelectElement("./x:From", ns);

                var connectionName = (string)xmlConnectorElement.XPathSelectElement("./x:Name", ns);

                var connModelNameElement = xmlConnectorElement.XPathSelectElement("./x:Using/x:Model/x:Name", ns);
                var connModelUsingModelElement = xmlConnectorElement.XPathSelectElement("./x:Using/x:Model", ns);

                var connector = (IPortConnector)ModelConnectorImportExportMethods.CreateConnectorFromXml(flowsheet, xmlConnectorElement, true, connectorCreator, ConnectionModelToUsingModelMap);
                PortConnectors.Add(connectionName, connector);

                var connectorName = connector.Name;

                // By default the created connector's name is recorded on the ports; a connection
                // model with a non-empty Using/Model/Name records the hidden reference model's
                // unique name instead.
                if (connector is IConnectionModel connectionModel && connModelNameElement != null && !string.IsNullOrEmpty(connModelNameElement.Value))
                {
                    connectorName = CreateConnectionModelRefModel(flowsheet, connModelNameElement, connModelUsingModelElement, connectionModel, simLoadContext);
                }
                else
                {
                    MapOfNewAndOldStreamNames.Add(connector.Name, connectionName);
                }

                SetToAndFromPortOnConnector(flowsheet, toPortName, fromPortName, connector);
                // Example: a connector named S1 from Pump1.Out to Tank1.In adds S1 to the lists
                // for both ports, and adds Pump1.Out under Pump1 and Tank1.In under Tank1.
                if (!string.IsNullOrEmpty(toPortName))
                {
                    MapPortToListOfStreams(MapOfModelAndPorts, portConnectionsMap, toPortName, connectorName);
                }

                if (!string.IsNullOrEmpty(fromPortName))
                {
                    MapPortToListOfStreams(MapOfModelAndPorts, portConnectionsMap, fromPortName, connectorName);
                }
            }

            return portConnectionsMap;
        }

        private string CreateConnectionModelRefModel(IInternalFlowsheet flowsheet, XElement connModelNameElement, XElement connModelUsingModelElement, IConnectionModel connectionModel, ISimLoadContext simLoadContext)
        {
            var name = connModelNameElement.Value;
            var refModelInstance = CreateRefModelFromXml(connModelUsingModelElement, flowsheet, simLoadContext);
            // Casts the loaded instance to NewCode.Submodel and uses the first entry of its
            // Arr.Element as the referenced instance; this throws if that array is empty.
            connectionModel.ReferencedModelInstance = (IModelInstance)((NewCode.Submodel)refModelInstance).Arr.Element[0];
            MapOfNewAndOldStreamNames.Add(refModelInstance.Name, name);
            return refModelInstance.Name;
        }

        private static XmlNamespaceManager CreateNextGenSimciNameSpace()
        {
            // Registers the x prefix used in all XPath queries of the connection walk.
            var ns = new XmlNamespaceManager(new NameTable());
            ns.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
            return ns;
        }

        private static void SetToAndFromPortOnConnector(IInternalFlowsheet flowsheet, string toPortName, string fromPortName,
            IPortConnector connector)
        {
            // The cast only checks the connector's type and throws InvalidCastException if it does
            // not match; the result is discarded.
            _ = (NewCode.Connector)connector;
            var sourceFlowsheet = (NewCode.Flowsheet)flowsheet;

            if (!string.IsNullOrEmpty(fromPortName))
            {
                // The key holds the whole port name, such as Pump1.Out, as a single path segment.
                connector.FromPort = new RelativeKey(sourceFlowsheet.SourceModelType, new[] { fromPortName });
            }

            if (!string.IsNullOrEmpty(toPortName))
            {
                connector.ToPort = new RelativeKey(sourceFlowsheet.SourceModelType, new[] { toPortName });
            }
        }

        private static void MapPortToListOfStreams(Dictionary<string, List<string>> mapOfModelAndPorts, IDictionary<string, List<string>>
            portConnectionsMap, string portName, string streamName)
        {
            // The list is created on first use, so a port is registered even when the stream name
            // is empty.
            portConnectionsMap.TryGetValue(portName, out var streamNames);

            if (streamNames == null)
            {
                streamNames = new List<string>();
                portConnectionsMap[portName] = streamNames;
            }

            if (!string.IsNullOrEmpty(streamName))
            {
                streamNames.Add(streamName);
            }

            // Example: Pump1.Out gives Pump1; a name with no dot maps to itself.
            var modelName = portName.Split('.')[0];
            mapOfModelAndPorts.TryGetValue(modelName, out var ports);

            if (ports == null)
            {
                ports = new List<string>();
                mapOfModelAndPorts[modelName] = ports;
            }

            // Prevents duplicates when one port appears in several connections.
            if (!ports.Contains(portName))
            {
                ports.Add(portName);
            }
        }

        private static string GetUniqueConnectionModelRefModelName(XElement modelXElement, string currentName,
             IInternalFlowsheet flowsheet)
        {
            // Falls back to 1 when NameStartingNumber is missing; a non-integer value makes the
            // int conversion throw.
            var nameStartingNumber = TryGetElementValue(modelXElement, Flowsheet.XNamespaceZaldeLin + "NameStartingNumber");

            return ModelImportExportMethods.GetUniqueName((ISimulation)flowsheet.Owner, flowsheet, currentName, nameStartingNumber);
        }

        private static int TryGetElementValue(XElement modelXElement, XName elementName)
        {
            var element = modelXElement.Element(elementName);
            if (element != null)
            {
                return (int)element;
            }

            return 1;
        }

        /// <summary>
        /// With no Name element nothing is loaded and null is returned; otherwise the Name in the
        /// XML is overwritten with a unique name before loading, so the loaded model takes that
        /// name, is hidden, and is stored in NameMap under its original name.
        /// </summary>
        private IModelInstance CreateRefModelFromXml(XElement modelXml, IInternalFlowsheet flowsheet,
            ISimLoadContext simLoadContext)
        {
            IModelBase modelBase = null;
            var modelNameElement = modelXml.Element(Flowsheet.XNamespaceZaldeLin + "Name");
            if (modelNameElement != null)
            {
                var modelName = modelNameElement.Value;
                var uniqueName = GetUniqueConnectionModelRefModelName(modelXml, modelName, flowsheet);
                modelNameElement.SetValue(uniqueName);

                modelBase = ModelLoader.Load(sessionId, (ISimulation)flowsheet.Owner, flowsheet, modelXml, PortConnectionsMap, MapOfNewAndOldStreamNames, OverrideParamVarValue, simLoadContext);
                ((IModelInstance)modelBase).IsHiddenModel = true;
                NameMap[modelName] = modelBase;
            }

            return (IModelInstance)modelBase;
        }

        /// <summary>
        /// Applies only the overrides gathered so far, so it must run after the models are loaded.
        /// </summary>
        public void LoadModelConnectorOverriddenParameterVariableValues()
        {
            ModelLoader.LoadModelConnectorOverriddenParameterVariableValues(Simulation, OverrideParamVarValue);
        }
    }
}
