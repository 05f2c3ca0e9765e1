using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.ObveRo.Builder
{
    public class SimxReader
    {
        private readonly XElement simulationRootElement;
        private readonly XmlNamespaceManager ns;
        private readonly string exportFolderLocation;

        // Caching for fluid compnent list
        private IDictionary<string, IReadOnlyList<string>> fluidCache =
            new Dictionary<string, IReadOnlyList<string>>(StringComparer.InvariantCultureIgnoreCase);

        // A very simple constructor, just as the keeper of SIMX
        public SimxReader(string simxFileWithPath, string exportFolderLocation)
        {
            ns = new XmlNamespaceManager(new NameTable());
            // Every XPath query in this class uses the "x" prefix, so it must match the file's
            // default namespace.
            ns.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");

            // The whole file is loaded once here; a missing or malformed file makes the
            // constructor throw.
            var simulationDocument = XDocument.Load(simxFileWithPath);
            simulationRootElement = simulationDocument.Root;
            this.exportFolderLocation = exportFolderLocation;
        }

        // Retrieves the connector instance info - this primary picks up streams
        public IList<ConnectorInstanceInfo> GetConnectionModels()
        {
            var connectorInstanceInfoList = new List<ConnectorInstanceInfo>();
            var libXReader = new LibXReader(this.exportFolderLocation); // Read the .LIB exported from MIMIC
            // Only connections whose Type is "Port" are read; an absent FlowSheet element makes
            // this throw.
            var connectionElements = simulationRootElement
                .XPathSelectElement("./x:FlowSheet", ns)
                .XPathSelectElements("./x:Connections/x:Connection[x:Type='Port']", ns);
            foreach (XElement connectionElement in connectionElements)
            {
                string from = connectionElement.XPathSelectElement("./x:From", ns).Value;
                string to = connectionElement.XPathSelectElement("./x:To", ns).Value;
                var modelElement = connectionElement.XPathSelectElement("./x:Using/x:Model", ns);
                // Connections without a Using/Model element are logged and skipped rather than
                // reported.
                if (modelElement != null)
                {
                    string instanceName = (string)modelElement.XPathSelectElement("./x:Name", ns);
                    string typeName = (string)modelElement.XPathSelectElement("./x:Type", ns);
                    string libraryName = (string)modelElement.XPathSelectElement("./x:Library", ns);
                    var paramter = modelElement.XPathSelectElement("./x:Parameters/x:Parameter[x:Name='FluidType']", ns);
                    string fluidValue;
                    if (paramter != null)
                    {
                        // A FluidType parameter on the instance takes precedence over the default
                        // fluid from the library.
                        fluidValue = paramter.XPathSelectElement("./x:Value", ns).Value;
                    }
                    else
                    {
                        // Get the fluid type from library
                        fluidValue = libXReader.GetDefaultFluidTypeFromModel(libraryName, typeName);
                    }

                    connectorInstanceInfoList.Add(new ConnectorInstanceInfo(libraryName, typeName, instanceName, fluidValue, @from, to));
                }
                else
                {
                    string streamName = (string)connectionElement.XPathSelectElement("./x:Name", ns);
                    LogUtilities.LogDebug($"The stream {streamName} connecting from - {@from} to - {to} is not Process.Stream");
                }
            }

            return connectorInstanceInfoList;
        }

        // Retrieves a list of component list for a given fluid
        public IReadOnlyList<string> GetComponentList(string fluid)
        {
            if (fluidCache.TryGetValue(fluid, out var cachedValue))
            {
                return cachedValue;
            }

            XNamespace schema = ns.LookupNamespace("x");
            // Only the first fluid whose Type matches exactly is used; if none matches, the list
            // is empty.
            var fluidElement = simulationRootElement
                .Elements(schema + "Library")
                .Elements(schema + "Fluid")
                .FirstOrDefault(f => f.Elements(schema + "Type").Any(t => t.Value == fluid));
            var localcomplist = new List<string>();
            var componentElement = fluidElement?.XPathSelectElements("./x:Components/x:Component", ns) ?? Enumerable.Empty<XElement>();
            foreach (XElement component in componentElement)
            {
                string compName = component.XPathSelectElement("./x:Name", ns).Value;
                localcomplist.Add(compName);
            }

            // Cache .SIMX reader results
            fluidCache[fluid] = localcomplist;
            return localcomplist;
        }

        // This function will read the snapshot data object, and return a dictionary of simcentral variable name and its current results value
        // Snapshot to var name: value
        public IDictionary<string, string> GetSnapshotData(string snapshot)
        {
            // Gets all variable and its current value in the snapshot
            const string DATA_ELEMENT = @"./x:Data";
            const string NAME_ELEMENT = @"./x:Name";

            var snapShotData = new Dictionary<string, string>();
            var snapShotElement = simulationRootElement
                .XPathSelectElements("./x:Snapshots/x:Snapshot", ns);
            foreach (XElement snapshotElement in snapShotElement)
            {
                // Snapshot names match without regard to case; only the first match is read.
                if (snapshot.Equals(snapshotElement.XPathSelectElement(NAME_ELEMENT, ns).Value,
                    StringComparison.OrdinalIgnoreCase))
                {
                    // This is the snapshot, we need to read it line by line
                    var dataElement = snapshotElement.XPathSelectElement(DATA_ELEMENT, ns);
                    if (dataElement == null)
                    {
                        // A matching snapshot without a Data element ends the search and returns
                        // an empty dictionary.
                        break;
                    }

                    var textData = dataElement.Value;
                    using (var stringReader = new StringReader(textData))
                    {
                        // Iterating header
                        var line = stringReader.ReadLine();
                        // Reading stops at the first blank or whitespace-only line, so data after
                        // a blank line is ignored.
                        while (!string.IsNullOrWhiteSpace(line))
                        {
                            const int VariableStringIndex = 0;
                            const int ValueStringIndex = 1;
                            const int ColumnNumberForaValidLine = 5;

                            var values = line.Split(',');
                            // Lines with fewer than five comma-separated fields are skipped,
                            // though only the first two are used.
                            if (values.Length >= ColumnNumberForaValidLine)
                            {
                                // A repeated variable name keeps the value from its last line.
                                snapShotData[values[VariableStringIndex]] = values[ValueStringIndex];
                            }

                            line = stringReader.ReadLine();
                        }

                        // We found our snapshot and read it, break the for loop
                        break;
                    }
                }
            }

            return snapShotData;
        }
    }

}
