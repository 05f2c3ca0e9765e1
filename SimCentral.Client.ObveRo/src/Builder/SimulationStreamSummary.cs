/*
 * Builds a per-stream report from snapshot values. For each connection in connectionModelList, it
 * reads the variable mappings for the stream's type and resolves the fluid's component list. It
 * then looks each variable up in snapshotData. Both connectionModelList and snapshotData must be
 * assigned before GenerateStreamSummary runs, and results are exposed read-only through
 * AllStreamsSummary.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.ObveRo.Builder
{
    // This class will generate a summary of all streams in an snapshot

    public class SimulationStreamSummary : ISimulationStreamSummary
    {
        private readonly LibrariesDefinition librariesDefinition;
        private readonly SimxReader simXReader;
        private readonly LibXReader libXReader;
        public IDictionary<string,string> snapshotData;
        /// <summary>
        /// Keyed by "Library:Type:Instance". Only GenerateStreamSummary adds to it and nothing
        /// clears it, so a second call on the same instance throws on the first repeated key.
        /// </summary>
        private readonly Dictionary<string, StreamSummary> allStreamsSummary;

        public SimulationStreamSummary(LibrariesDefinition librariesDefinition, SimxReader simxReader, LibXReader libXReader, string publishedSnapshotName)
        {
            this.librariesDefinition = librariesDefinition;
            this.simXReader = simxReader;
            this.libXReader = libXReader;
            allStreamsSummary = new Dictionary<string, StreamSummary>();
        }

        public IReadOnlyDictionary<string, StreamSummary> AllStreamsSummary => allStreamsSummary;

        public IList<ConnectorInstanceInfo> connectionModelList { get; set; }

        // This function generates the stream summary
        public void GenerateStreamSummary()
        {
            foreach(var conn in connectionModelList)
            {
                StreamSummary currentStreamReport = new StreamSummary(){ToPort = conn.ToPort, FromPort = conn.FromPort};

                // This lookup runs for every connection, including ones the fluid-type check below
                // then skips.
                var mappingVariableList = this.librariesDefinition.GetInfo(conn.LibraryName).GetDefinition(conn.TypeName);
                // Streams with no fluid type are only logged and are left out of AllStreamsSummary
                // entirely.
                if (string.IsNullOrEmpty(conn.FluidType))
                {
                    LogUtilities.LogDebug($"Stream {conn.InstanceName} does not have the fluid type, so there will not be respective data.");
                }
                else
                {
                    IReadOnlyList<string> compList;
                    // A dotted fluid type names a library and a data source, e.g. "Lib.Water"
                    // reads components of source "Water" from library "Lib". Any segments after
                    // the second are ignored.
                    if (conn.FluidType.Contains("."))
                    {
                        var split = conn.FluidType.Split('.');
                        string library = split[0];
                        string fromDataSource = split[1];
                        compList = libXReader.GetComponentList(library, fromDataSource);
                    }
                    else
                    {
                        compList = simXReader.GetComponentList(conn.FluidType);
                    }

                    foreach (var variable in mappingVariableList)
                    {
                        string simCentralVariableName = variable.SimCentralVariableName;
                        string simCentralVariableFullNameConsolidated = conn.InstanceName + "." + simCentralVariableName;

                        // Component-list variables become one array entry holding a value per
                        // component. Every other variable is a single value looked up by
                        // "Instance.Variable".
                        if (variable.SimCentralVariableDimension.Equals("CompList"))
                        {
                            // The phase must be one of the keys StreamSummary creates, or the
                            // indexer throws KeyNotFoundException.
                            currentStreamReport.Properties[variable.Phase].Add(GenerateStreamReportEntry(compList, variable, simCentralVariableFullNameConsolidated));
                        }
                        else
                        {
                            var simCentralValue = string.Empty;
                            if (this.snapshotData.TryGetValue(simCentralVariableFullNameConsolidated, out simCentralValue))
                            {
                                currentStreamReport.Properties[variable.Phase].Add(new StreamReportEntry(variable.NameTag, variable.UOMTag, false, simCentralValue, null,
                                    variable.StreamDetails));
                            }
                            else
                            {
                                // A variable missing from the snapshot still gets a row with an
                                // empty value, so each mapping yields one entry per stream.
                                currentStreamReport.Properties[variable.Phase].Add(new StreamReportEntry(variable.NameTag, variable.UOMTag, false, string.Empty, null,
                                    variable.StreamDetails));
                            }
                        }
                    }

                    var key = conn.LibraryName + ":" + conn.TypeName + ":" + conn.InstanceName;
                    allStreamsSummary.Add(key, currentStreamReport);
                }
            }
        }

        // This function will create streamReportEntry, to be consumed by the stream report
        private StreamReportEntry GenerateStreamReportEntry(IReadOnlyList<string> compList, Mapping variable, string variableFullName)
        {
            var dictionary = new Dictionary<string, string>();
            foreach (var comp in compList)
            {
                // Each key appends the component in brackets, e.g. "Feed.Flow" and "Methane" give
                // "Feed.Flow[Methane]". A repeated component name makes Add throw.
                string simCentralFullName = variableFullName + "[" + comp + "]";
                var currentValue = string.Empty;
                if (this.snapshotData.TryGetValue(simCentralFullName, out currentValue))
                {
                    dictionary.Add(comp, currentValue);
                }
                else
                {
                    dictionary.Add(comp, string.Empty);
                }
            }

            // Array entries carry an empty scalar Value and leave StreamDetails at false.
            return new StreamReportEntry(variable.NameTag, variable.UOMTag, true, string.Empty, dictionary);
        }
    }
}
