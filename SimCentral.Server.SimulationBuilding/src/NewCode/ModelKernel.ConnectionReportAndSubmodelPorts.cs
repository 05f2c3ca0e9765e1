using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Repository.Interfaces;

    using Ixvoto.Utilities.Utilities;
    using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;

    /// <summary>
    /// This class controls the behavior of the an instance model (i.e. SimModel) at runtime.
    /// </summary>
    public partial class ModelKernel : IIntModelBase
    {
        #region Instance Reports

        private void ModelInstanceReportParametersRecursive(
            StringBuilder sb,
            ISimulation simulation,
            string prefix,
            IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            var parameters = new SortedDictionary<string, IParameterInstance>();
            GetSortedParameters(this, parameters, reportStrutureOptions);
            if (parameters.Count == 0)
            {
                return;
            }

            sb.AppendLine();

            ModelInstanceReportOptions mode = reportStrutureOptions.ModelInstanceReportOptions;
            // All the ParameterStatus bits must be set for the wide, seven-column layout.
            // Otherwise the four-column layout is used.
            bool parameterStatusMode = ((mode) & ModelInstanceReportOptions.ParameterStatus) == ModelInstanceReportOptions.ParameterStatus;

            // Prefix the name and value format.
            string namePrefix = "     {0,-" + reportStrutureOptions.VariableOrParameterNameWidth + "} ";
            string valuePrefix = "{1,-" + reportStrutureOptions.VariableOrParameterValueWidth + "} ";

            // There are 2 reporting modes.
            // Variable and parameter values are reported on the same line when the reporting mode includes the attributes and status.
            // Variable and parameter values are on a separate lines when showing the simple report (used in flowsheet instance reports).
            string fmtLine = parameterStatusMode ? namePrefix + valuePrefix + "{2,-9} {3,-9} {4,-14} {5,-25} {6}" 
                                                 : namePrefix + valuePrefix + "{2,-25} {3}";
                                                
            if (parameterStatusMode)
            {
                sb.AppendLine(StringUtilities.FormatWith(fmtLine, "Parameter", "Value", "Min", "Max", "VarTypeAttr", "SolvedStatus", "Message"));
            }
            else
            {
                sb.AppendLine(StringUtilities.FormatWith(fmtLine, "Parameter", "Value", "SolvedStatus", "Message"));
            }

            foreach (var pairParameters in parameters)
            {
                // Keys are full names, and the prefix is cut off to shorten them. Sorting still
                // uses the full key.
                string n = pairParameters.Key.StringRight(prefix);
                IParameterInstance p = pairParameters.Value;
                sb.AppendLine(FormatWithSolvedStatusErrorMessage(fmtLine, n, p, reportStrutureOptions));
            }
        }

        private void ModelInstanceReportHiddenParametersRecursive(
            StringBuilder sb,
            ISimulation simulation,
            string prefix,
            IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            var parameters = new SortedDictionary<string, IParameterInstance>();
            GetSortedParameters(this, parameters, reportStrutureOptions);
            if (parameters.Count == 0)
            {
                return;
            }

            sb.AppendLine();

            string namePrefix = "     {0,-" + reportStrutureOptions.VariableOrParameterNameWidth + "} ";
            // The hidden-parameter layout has no value column. Its four columns are name,
            // VarTypeAttr, SolvedStatus and Message.
            string fmtLine = namePrefix + "{1,-14} {2,-25} {3}";

            sb.AppendLine(StringUtilities.FormatWith(fmtLine, "Parameter", "VarTypeAttr", "SolvedStatus", "Message"));

            foreach (var pairParameters in parameters)
            {
                string n = pairParameters.Key.StringRight(prefix);
                IParameterInstance p = pairParameters.Value;
                sb.AppendLine(FormatWithSolvedStatus(fmtLine, n, p));
            }
        }

        /// <summary>
        /// Gets an enumeration of instances of IConnection from this ModelKernel and its descendants
        /// which contains references to all Connection instances for the entire flowsheet containing
        /// this ModelKernel.  For a top-level ModelKernel, it will be the complete set of Connection
        /// instances for the flowsheet.  Each Connection instance is accessed from the 
        /// SourceModelType.ConnectionDictionary, so as not to visit the same Connection multiple times
        /// due to Multi instances.
        /// </summary>
        public IEnumerable<IConnection> ConnectionsRecursive
        {
            get
            {
                // Connections are read from the source model type, not per instance. Array
                // elements of the same type therefore each yield the same type-level connections
                // as they recurse.
                foreach (IConnection c in this.SourceModelType.ConnectionDictionary)
                {
                    yield return c;
                }

                foreach (Submodel submodel in this.Models)
                {
                    // Model references are skipped, so a referenced model's connections are not
                    // walked from here. Only owned submodels and each of their array elements are
                    // visited.
                    if (submodel.IsModelReference())
                    {
                        continue;
                    }

                    int submodelCount = submodel.ArraySize();

                    for (int i = 0; i < submodelCount; i++)
                    {
                        var connections = submodel.Arr.Element[i].ConnectionsRecursive;
                        foreach (IConnection connection in connections)
                        {
                            yield return connection;
                        }
                    }
                }
            }
        }

        private static void ConnectionReportConnections(
            string prefix,
            StringBuilder sb,
            string fmtConnection,
            SortedDictionary<string, IConnection> sortedConnectionTypes)
        {
            sb.AppendLine(StringUtilities.FormatWith(fmtConnection, "Connection", "Type", "From", "To"));

            foreach (var p in sortedConnectionTypes)
            {
                string connectionName = p.Key.StringRight(prefix);
                IConnection connection = p.Value;

                string fullName = connection.OriginalFullName;

                // Update prefix for the current connection - every connection can have different root.
                // Have to do it because connection ID is used here instead of name, and when it is observed
                // that a variable from another submodel is being accessed (in a condition for example), the
                // path (prefix) is wrong.
                prefix = fullName.Substring(0, fullName.LastIndexOf('.') + 1);

                string left = connection.ConnectionFrom.ToString().StringRight(prefix);
                string right = connection.ConnectionTo.ToString().StringRight(prefix);

                sb.AppendLine(StringUtilities.FormatWith(fmtConnection, connectionName, connection.ConnectionType, left, right));
            }
        }

        private static void ConnectionReportVariablesRecursive(
            string prefix,
            HashSet<string> connectedVariableGroups,
            ISimulationInternal simulation)
        {
            // Find all of the unique variable states in this simulation.
            var variableStates = new HashSet<VariableState>();
            foreach (var variableReference in simulation.PrimaryKeyVariableDictionary)
            {
                ISimObject modelInstance = variableReference.Value.Item1;
                int variableIndex = variableReference.Value.Item2;
                ModelKernel modelKernel = (ModelKernel)modelInstance;
                var variable = modelKernel.GetVariable(variableIndex);
                // Variables without a state are left out of the groups entirely, so they appear in
                // neither the grouped lines nor the histogram.
                if (variable.State != null)
                {
                    variableStates.Add(variable.State);
                }
            }

            // Create a string for each variable state that has the prettier fully qualified variable names
            // with prefix removed. (prefix is typically <filename>.CurrentSimulation.CurrentFlowsheet)
            foreach (var variableState in variableStates)
            {
                var names = new List<string>();

                foreach (long id in variableState.ConnectedVariableGroup)
                {
                    // Ids in the group that are not in this simulation's dictionary are skipped
                    // silently. A group can therefore list fewer names than its id set holds.
                    if (simulation.PrimaryKeyVariableDictionary.ContainsKey(id))
                    {
                        var variable = simulation.PrimaryKeyVariableDictionary[id];
                        ISimObject modelInstance = variable.Item1;
                        int variableIndex = variable.Item2;
                        ModelKernel modelKernel = (ModelKernel)modelInstance;
                        var theVariable = modelKernel.GetVariable(variableIndex);

                        // Add the submodel name etc. so that the variables can be identified.
                        // Eg. a variable called 'a' in instance 'Submodel' of a type 'FTest' in a file 'Brahma'.
                        // GetVariable will return 'a', but you won't know which instance to look in, GetName
                        // however will return Brahma.CurrentSimulation.CurrentFlowsheet.Submodel.a.
                        // Note that GetName(prefix) can't be used to return the relative name to brahma does not return correctly.
                        string submodelName = modelKernel.GetSubmodelFullName();
                        string name = !string.IsNullOrEmpty(submodelName) ? string.Join(".", submodelName, theVariable.Name)
                                                                          : theVariable.Name;

                        names.Add(name);
                    }
                }

                names.Sort();

                // Track unique connection groups.
                var connectedVariables = string.Join(", ", names);

                // A HashSet is used so that variables sharing one state give a single line. The
                // names were sorted first, so identical groups reached from different members
                // produce the same string.
                connectedVariableGroups.Add(connectedVariables);
            }
        }

        private static void ConnectionReportConnectedVariableGroups(
            StringBuilder sb,
            IEnumerable<string> connectedVariableGroups)
        {
            sb.AppendLine();
            sb.AppendLine("     Variable connection groups:");

            // Write each unique group of connected variables.
            int groupCount = 0;

            var groups = connectedVariableGroups.ToList();
            groups.Sort();

            var groupConnectionHistogram = new SortedDictionary<int, int>();
            foreach (string g in groups)
            {
                // A group's member count is its comma count, which is one less than the number of
                // variables in it. Three joined variables "a, b, c" give 2. A lone variable gives
                // 0 and is skipped. A variable name that itself holds a comma would inflate this
                // count.
                int groupMember = g.Count(c => c == ',');

                // Single variables (no separator) are not reported as groups.
                if (groupMember > 0)
                {
                    sb.AppendLine(StringUtilities.FormatWith("     {0}:  ({1})  {2}", groupCount++, groupMember, g));

                    if (!groupConnectionHistogram.ContainsKey(groupMember))
                    {
                        groupConnectionHistogram.Add(groupMember, 0);
                    }

                    groupConnectionHistogram[groupMember] += 1;
                }
            }

            // Show histogram only if there are any groupings.
            if (groupConnectionHistogram.Any())
            {
                sb.AppendLine();
                sb.AppendLine("Variable Connection Histogram");
                sb.AppendLine(StringUtilities.FormatWith("{0,6}  {1,12}  {2,8}  {3,8}  {4,12}", string.Empty, "#Connections", "#Groups", "%Groups", "%Connections"));

                // Both totals are at least 1 here, because the histogram only holds counts above
                // zero and this block runs only when the histogram is non-empty. So the
                // percentages below never divide by zero.
                var totalGroups = groupConnectionHistogram.Sum(v => v.Value);
                var totalConnections = groupConnectionHistogram.Sum(v => v.Key * v.Value);
                foreach (var pair in groupConnectionHistogram)
                {
                    var numberOfConnections = pair.Key;
                    var numberOfGroups = pair.Value;

                    var percentGroups = 100.0 * numberOfGroups / totalGroups;
                    // Each group with k commas adds k to the connection total. Example: 3 groups
                    // at 1 and 1 group at 2 give totalConnections = 3*1 + 1*2 = 5, so the "1" row
                    // shows 75% of groups and 60% of connections.
                    var percentConnections = 100.0 * numberOfGroups * numberOfConnections / totalConnections;

                    sb.AppendLine(StringUtilities.FormatWith("{0,6}  {1,12}  {2,8}  {3,8}  {4,12}", string.Empty, numberOfConnections, numberOfGroups, percentGroups.ToString("G3", CultureInfo.InvariantCulture), percentConnections.ToString("G3", CultureInfo.InvariantCulture)));
                }

                sb.AppendLine(StringUtilities.FormatWith("{0,6}  {1,12}  {2,8}  {3,8}  {4,12}", "Sum:", totalConnections, totalGroups, string.Empty, string.Empty));
            }
        }

        private void SortedConnections(ModelKernel modelKernel, SortedDictionary<string, IConnection> connectionTypes, Simulation simulation)
        {
            string root = modelKernel.GetSubmodelFullName();

            // The root name is read before the null check. A kernel without a source model type
            // contributes nothing, and neither do its submodels.
            if (modelKernel.SourceModelType == null)
            {
                return;
            }

            foreach (IConnection c in modelKernel.SourceModelType.ConnectionDictionary)
            {
                // Only variable and parameter connections are filtered by their condition. Other
                // connection types are always listed, even if their condition is false.
                if ((c.IsVariableConnection || c.IsParameterConnection) &&
                    !modelKernel.EvaluationCondition(c.ConditionName, simulation))
                {
                    continue;
                }

                string key = string.Join(".", root, c.Name);
                // Add throws if two connections map to the same root-qualified name. Keys are
                // unique only as long as connection names are unique within each submodel
                // instance.
                connectionTypes.Add(key, c);
            }

            foreach (Submodel submodel in modelKernel.Models)
            {
                if (submodel.IsModelReference())
                {
                    continue;
                }

                int submodelCount = submodel.ArraySize();
                for (int i = 0; i < submodelCount; i++)
                {
                    SortedConnections(submodel.Arr.Element[i], connectionTypes, simulation);
                }
            }
        }

        /// <summary>
        /// Prepares connection information report
        /// </summary>
        /// <param name="simulation">Current simulation instance</param>      
        /// <param name="showConnectionInstances">Value that says if the connection instances are to be printed as well</param>
        internal string ConnectionReport(string prefix, Simulation simulation, bool showConnectionInstances = true)
        {
            var sb = new StringBuilder();

            // Connections. Variable connections are excluded from the output, because they are displayed as groups later
            // in the report. Even unconnected variables appear in the later section as one-element lists.
            if (showConnectionInstances)
            {
                var connections = new SortedDictionary<string, IConnection>();
                SortedConnections(this, connections, simulation);
                // When instances are requested and no connections exist, the whole report is
                // empty, including the variable groups. With showConnectionInstances false, the
                // groups are still reported.
                if (connections.Count == 0)
                {
                    return string.Empty;
                }

                string fmtConnection = "     {0,-18} {1,-15} {2,-20} {3}";
                ConnectionReportConnections(prefix, sb, fmtConnection, connections);
            }

            // Get variable links.
            var connectedVariableGroups = new HashSet<string>();

            ConnectionReportVariablesRecursive(prefix, connectedVariableGroups, simulation);

            if (connectedVariableGroups.Count > 0)
            {
                ConnectionReportConnectedVariableGroups(sb, connectedVariableGroups);
            }

            return sb.ToString();
        }


        /// <summary>
        /// This appends a report providing insight into the External EquationSetType caching occurring under
        /// the covers in the ExternalDllLifetimeManager.
        /// Developer-level report notes:
        /// - ExternalEquationSetTypesLoaded dictionary holds only unique defn file paths mapped to their loading context.
        /// - ExternalEquationSetTypes holds the "ExternalKey", which is a concatenation of the defn file path and the
        ///   equation set name, yielding a key that is unique across the model.  This collection is looked up during the
        ///   creation of all external equation instances, but is NOT touched during deletion of the external equation
        ///   instances.  That is, all EquationSetType instances needed by the simulation are built, but NONE are removed,
        ///   even when the entire simulation has been removed from the model.  This accumulation does continue to occur
        ///   because we currently have no good way whereby a content type, such as Epml, can inform another content type
        ///   such as External (this will change with the refactoring/modification to the new composition model).
        ///   Therefore, we can currently assume that these collections will grow with each simulation deletion.
        /// - ExternalKeyReferenceCountMap holds the reference counting that takes place on the creation and destruction
        ///   of the external equation instances.  This holds all keys that the ExternalEquationSetTypes contains.  I am
        ///   not sure why we can't map always to the "known" keys, otherwise, read-only instances could potentially
        ///   increase the count onto keys that never were added to the ExternalEquationSetTypes, so I assume we need
        ///   this rogue condition.
        /// </summary>
        /// <param name="sb">The string builder to which to append the report.</param>
        [ExcludeFromCodeCoverage]
        internal static void AppendExternalEquationSetTypeCacheReport(StringBuilder sb)
        {
            // Both caches are checked. Either one can hold entries while the other is empty, and
            // then the section is still written.
            if (ExternalDllLifetimeManager.ExternalEquationSetTypes.Count == 0 &&
                ExternalDllLifetimeManager.ExternalKeyReferenceCountMap.Count == 0)
            {
                return;
            }

            sb.AppendLine();
            sb.AppendLine("External EquationSetType Cache:");

            sb.AppendLine(StringUtilities.FormatWith("Number of cached external equationSetTypes: {0}", ExternalDllLifetimeManager.ExternalEquationSetTypes.Count));
            string fmtEqnSetTypeInstanceLine = ExternalEquationSetTypeReportFormat;
            sb.AppendLine(StringUtilities.FormatWith(fmtEqnSetTypeInstanceLine, "Name", "Key"));
            foreach (var pair in ExternalDllLifetimeManager.ExternalEquationSetTypes)
            {
                var name = pair.Value;
                var key = pair.Key.ToStringWithoutParameters();
                sb.AppendLine(StringUtilities.FormatWith(fmtEqnSetTypeInstanceLine, name, key));
            }

            sb.AppendLine();
            sb.AppendLine("External equationSetTypes reference count");
            string fmtEqnSetTypeRefCountLine = ExternalEquationSetTypeReferenceCountReportFormat;
            sb.AppendLine(StringUtilities.FormatWith(fmtEqnSetTypeRefCountLine, "RefCount", "Key"));
            foreach (var pair in ExternalDllLifetimeManager.ExternalKeyReferenceCountMap)
            {
                var refCount = pair.Value.ToString(CultureInfo.InvariantCulture);
                var externalKey = pair.Key.ToStringWithoutParameters();
                sb.AppendLine(StringUtilities.FormatWith(fmtEqnSetTypeRefCountLine, refCount, externalKey));
            }
        }
        
        /// <summary>
        /// Lists each connector instance currently configured for this model kernel instance.
        /// For each connector, the count of connections, from and to, are listed.
        /// </summary>
        /// <param name="sb">The string builder that to which to append the port connection report.</param>
        /// <param name="modelKernel">The model kernel from which to obtain port connections.</param>
        [ExcludeFromCodeCoverage]
        internal void AppendPortConnectionsReport(StringBuilder sb, ModelKernel modelKernel)
        {
            sb.AppendLine("Port Connections (shows connection count information. [M] is Multi-port and [S] is Single port):");
            sb.AppendLine(StringUtilities.FormatWith(ConnectionCountReportFormat, "Name", "Count (From -> To)", "Connection"));
            var listOfPortConnections = new List<(string portConnectionName, Connector connectorInstance)>();
            GetPortConnections(modelKernel, listOfPortConnections);
            foreach ((var portConnectionName, Connector connectorInstance) in listOfPortConnections.OrderBy(a => a.portConnectionName, StringComparer.Ordinal))
            {
                var fromPort = (ModelKernel)connectorInstance.FromPortModel;
                var toPort = (ModelKernel)connectorInstance.ToPortModel;
                string connectionAsString = string.Empty;
                string connectionCountString = string.Empty;

                string multiPortBeingReported = "?";
                string toPortType = "?";

                // There should ONLY ever be a case where one of the fromPort or toPort is null.
                if (fromPort != null && toPort != null)
                {
                    multiPortBeingReported = fromPort.IsMultiple ? "M" : "S";
                    toPortType = toPort.IsMultiple ? "M" : "S";
                    connectionAsString = fromPort.GetSubmodelFullName() + " -> " + toPort.GetSubmodelFullName();
                    connectionCountString = string.Format("{0} [{1}] -> {2} [{3}]", fromPort.ConnectionCount, multiPortBeingReported, toPort.ConnectionCount, toPortType);
                }
                else if (fromPort != null && toPort == null)
                {
                    multiPortBeingReported = fromPort.IsMultiple ? "M" : "S";
                    connectionAsString = fromPort.GetSubmodelFullName() + " -> NULL";
                    connectionCountString = string.Format("{0} [{1}] -> 0 [{2}]", fromPort.ConnectionCount, multiPortBeingReported, toPortType);
                }
                else if (toPort != null)
                {
                    toPortType = toPort.IsMultiple ? "M" : "S";
                    connectionAsString = "NULL -> " + toPort.GetSubmodelFullName();
                    connectionCountString = string.Format("0 [{0}] -> {1} [{2}]", multiPortBeingReported, toPort.ConnectionCount, toPortType);
                }
                
                sb.AppendLine(StringUtilities.FormatWith(ConnectionCountReportFormat, portConnectionName, connectionCountString, connectionAsString));
            }
        }

        private void GetPortConnections(ModelKernel modelKernel, List<(string portConnectionName, Connector connectorInstance)> listOfPortConnections)
        {
            string root = modelKernel.GetSubmodelFullName();

            if (modelKernel.SourceModelType == null)
            {
                return;
            }

            if (modelKernel.Connectors != null)
            {
                // Iterate over all connector instances which have port connections and add to list for reporting, in model kernel order.
                foreach (Connector connectorInstance in modelKernel.Connectors)
                {
                    var connector = connectorInstance as ConnectorModel;
                    // For a model connector, the referenced model's name is used, so the row is
                    // labelled by the attached model rather than the connector.
                    var name = connector != null ? connector.ReferencedModelInstance.Name : connectorInstance.Name;

                    string key = string.Join(".", root, name);

                    // A top-level kernel has an empty root, so the connector name is used alone
                    // instead of getting a leading dot.
                    if (string.IsNullOrEmpty(root))
                    {
                        key = name;
                    }

                    // If connector instance has a port connection add it to list for eventual reporting.
                    if (connectorInstance.FromPortModel != null || connectorInstance.ToPortModel != null)
                    {
                        listOfPortConnections.Add((key, connectorInstance));
                    }
                }
            }

            foreach (Submodel submodel in modelKernel.Models)
            {
                if (submodel.IsModelReference())
                {
                    continue;
                }

                int submodelCount = submodel.ArraySize();
                for (int i = 0; i < submodelCount; i++)
                {
                    GetPortConnections(submodel.Arr.Element[i], listOfPortConnections);
                }
            }
        }

        /// <summary>
        /// This will be an enumerator object for all conditions in the model and submodels.
        /// </summary>
        public IEnumerable<IAbstractCondition> ConditionsRecursive
        {
            get
            {
                // Ports are only walked when this kernel has a source model type. A kernel without
                // one yields no conditions at all, even from its submodels.
                if (this.SourceModelType != null)
                {
                    foreach (IAbstractCondition c in this.SourceModelType.ConditionDictionary)
                    {
                        yield return c;
                    }

                    foreach (Submodel submodel in this.Models)
                    {
                        if (submodel.IsModelReference())
                        {
                            continue;
                        }

                        int submodelCount = submodel.ArraySize();
                        for(int i = 0;i < submodelCount;i++)
                        {
                            var conditions = submodel.Arr.Element[i].ConditionsRecursive;
                            foreach (IAbstractCondition c in conditions)
                            {
                                yield return c;
                            }
                        }

                    }

                    foreach (Port port in this.Ports)
                    {
                        int portCount = port.ArraySize();
                        for (int i = 0; i < portCount; i++)
                        {
                            var conditions = port.Arr.Element[i].ConditionsRecursive;
                            foreach (IAbstractCondition c in conditions)
                            {
                                yield return c;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns connection information as string
        /// </summary>
        /// <param name="simulation">Current simulation instance</param>
        /// <returns>Connection information as string</returns>
        public string ConnectionStats(Simulation simulation)
        {
            var connections = new SortedDictionary<string, IConnection>();
            SortedConnections(this, connections, simulation);
            if (0 == connections.Count)
            {
                return (string.Empty);
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Connection Statistics: (For details use ShowFlowsheetInstanceReport)");
            int variableConnectionCount = 0;
            int parameterConnectionCount = 0;

            foreach (var pair in connections)
            {
                // The type is compared as an exact, case-sensitive string. Any other connection
                // type is counted in neither total.
                if (pair.Value.ConnectionType == "Variable")
                {
                    variableConnectionCount++;
                }
                else if (pair.Value.ConnectionType == "Parameter")
                {
                    parameterConnectionCount++;
                }
            }

            int totalConnections = variableConnectionCount + parameterConnectionCount;
            sb.AppendLine(StringUtilities.FormatWith("{0,22}  {1,6}", "VariableConnections:", variableConnectionCount));
            sb.AppendLine(StringUtilities.FormatWith("{0,22}  {1,6}", "ParameterConnections:", parameterConnectionCount));
            sb.AppendLine(StringUtilities.FormatWith("{0,22}  {1,6}", "TotalConnections:", totalConnections));
            // Port connections come from ConnectorCount, not from the sorted connections.
            // Connections of other types do not count toward TotalConnections.
            sb.AppendLine(StringUtilities.FormatWith("{0,22}  {1,6}", "PortConnections:", this.ConnectorCount));
            sb.AppendLine(StringUtilities.FormatWith("{0,22}  {1,6}", "Conditions:", this.ConditionsRecursive.Count()));

            return (sb.ToString());
        }

        /// <summary>
        /// Splits simulation over specifications/under specifications 
        /// </summary>
        /// <param name="simulation">Current simulation instance</param>
        private static void SimulationSpecError(StringBuilder sb, ISimulationInternal simulation)
        {
            sb.AppendLine();
            sb.AppendLine("Number of OverSpecifications: " + simulation.MainIFlowsheet.NumberOfOverSpecifications);
            sb.AppendLine("Number of UnderSpecifications: " + simulation.MainIFlowsheet.NumberOfUnderSpecifications);
        }
        #endregion

        /// <summary>
        /// Add a new submodel to the instance
        /// </summary>
        /// <param name="owner">Owner of the model being added</param>
        /// <param name="submodelTypeObjectId">Submodel type of the submodel to add.</param>
        /// <param name="sim">Simulation that this model kernel resides in</param>
        /// <param name="ownerModelKernel"> Model kernel of the owner</param>
        public void AddSubmodel2(IModelBase owner, Simulation sim, ModelKernel ownerModelKernel, long submodelTypeObjectId)
        {
            // The type id is resolved against the owner's source model type. An unknown id makes
            // this a no-op, and nothing is removed.
            if (!owner.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(submodelTypeObjectId, out ISimObject submodelType))
            {
                return;
            }

            // Remove the old model kernel.
            Submodel submodel = ownerModelKernel.Models.Find(m => string.Equals(m.Name, submodelType.OriginalSubmodelLastName, StringComparison.OrdinalIgnoreCase));
            // Any existing submodel with the same name, compared ignoring case, is removed first.
            // This happens even when the new type has a template error or a false condition, in
            // which case the submodel ends up removed and not replaced.
            if (submodel != null)
            {
                ModelHelpers.InvokeEventHandlersOnRemoveSubModel(ownerModelKernel, submodel.Arr.Element[0]);
                ownerModelKernel.DeleteSubmodel(sim, submodel.Type, false);
            }

            if (submodelType.HasTemplateError || !EvaluationCondition(submodelType.ConditionName, sim))
            {
                return;
            }

            // AddSubmodel is expected to append, so the new submodel is taken as the last entry of
            // Models. A null element array means nothing was instantiated, and setup is skipped.
            ownerModelKernel.AddSubmodel(sim, (IModelType)submodelType, null); // Submodel tables don't exist.
            List<Submodel> submodels = ownerModelKernel.Models;
            if (submodels[submodels.Count - 1].Arr.Element == null)
            {
                return;
            }

            // SetupNewSubmodel updates connections and equations.
            SetupNewSubmodel(sim, ownerModelKernel, submodelType, submodel);
        }

        /// <summary>
        /// Adds the submodel specified
        /// </summary>
        public static void SetupNewSubmodel(Simulation sim, ModelKernel ownerModelKernel, ISimObject submodelType, Submodel alreadyExistingSubmodel)
        {
            // The add handlers run before connections and equations are updated. They see the new
            // element before it is wired in.
            ModelHelpers.InvokeEventHandlersOnAddSubModel(ownerModelKernel, ownerModelKernel.Models.Last().Arr.Element[0]);
            List<Submodel> submodels = ownerModelKernel.Models;
            Submodel newSubmodelAdded = submodels[submodels.Count - 1];

            UpdateConnectionsAndEquations(sim, newSubmodelAdded, ownerModelKernel, submodelType, alreadyExistingSubmodel);
        }

        /// <summary>
        /// Updates the connection and equations dues to submodel being added
        /// </summary>
        public static void UpdateConnectionsAndEquations(
            Simulation sim,
            Submodel submodel,
            ModelKernel ownerModelKernel,
            ISimObject submodelType,
            Submodel alreadyExistingSubmodel)
        {
            // If SubModel is inside of a SubModel then added connections to the interior SubModel connections
            // So connections are Consistent.
            // Note that connection knows what connection are "in scope"
            ownerModelKernel.UpdateRelatedConnection(sim, ((Submodel)ownerModelKernel.container).ConnectionSources, submodelType, null, true, false);

            // Update connections in Owners Owner, if Owner is a SubModel ie Depth change model
            ModelKernel ownerModelKernelOwner = (ModelKernel)ownerModelKernel.Owner;
            Submodel ownerAsSubmodel = ownerModelKernelOwner.container as Submodel;

            // The grandparent update applies only when the owner's owner is itself inside a
            // submodel. The owner's name is then prefixed, so equations there match "Owner.Sub"
            // paths.
            if (ownerAsSubmodel != null)
            {
                // not port
                ownerModelKernelOwner.UpdateRelatedConnection(
                    sim,
                    ownerAsSubmodel.ConnectionSources,
                    submodelType,                   // submodel was added
                    null,                           // not port, so null for second argument (we'll use equations later)
                    true,                           // submodelType passed is Submodel not Port
                    false);                         // not library change propagation happening

                // Since the owner model kernel is hooked up its equation variables referenced above this owner model
                // they need to be associated to this new model
                ModelKernel.AddAndUpdateReferenceForEquationsThatUsePortOrSubmodelVariables(ownerModelKernelOwner, submodelType, ownerAsSubmodel, null, ownerModelKernel.Name);
            }

            // We're done with connections. Now deal with equations.
            // Update Equations
            if (ownerModelKernel.Equations != null)
            {
                ModelKernel.AddAndUpdateReferenceForEquationsThatUsePortOrSubmodelVariables(ownerModelKernel, submodelType, submodel, null);

                if (alreadyExistingSubmodel != null)
                {
                    // Equations that referenced the old submodel are looked up by primary key, and
                    // keys no longer in the simulation are skipped.
                    UpdateEquationsThatUsePortOrSubmodelVariables(sim, alreadyExistingSubmodel.ReferencedByEquation);
                }
            }

            // sync the globals after the submodel creation in case any new globals are used in the submodel which otherwise are not synced
            // For Ex : If R1.x =1 is added in Library where there is another global G1 in the flowsheet instance which is not used anywhere in flowsheet.
            // In this case, if we delete R1.x = 1 then flowsheet will not have variable G1 as i case of submodel deletion we only take care of synching connector states and not globals states.
            sim.GlobalsContainer.SyncGlobalsStates(submodel);
        }

        /// <summary>
        /// Update and Equations that reference the passed in dictionary.
        /// </summary>
        /// <param name="sim">Simulation whose equations are to be updated</param>
        /// <param name="referenceByEquation">Check to see if any Equation reference a port or submodel</param>
        public static void UpdateEquationsThatUsePortOrSubmodelVariables(Simulation sim, Dictionary<string, HashSet<long>> referenceByEquation)
        {
            if (referenceByEquation != null)
            {
                // Get all equation in the simulation that use some port or submodel model instances
                foreach (var equationNameToIdHashSet in referenceByEquation)
                {
                    // Note: VariableName is the submodel.Variable or port.Variable of equation. The same equation can use
                    // multiple variables of either port or submodel
                    var variableName = equationNameToIdHashSet.Key;

                    foreach (long refPrimaryKey in equationNameToIdHashSet.Value)
                    {
                        if (sim.PrimaryKeyEquationDictionary.TryGetValue(refPrimaryKey, out IEquation refEquation))
                        {
                            // Since we're coming from a submodel update, only update the variable here.
                            ((Equation)refEquation).UpdateVariableDimension(variableName, (ModelKernel)((Equation)refEquation).Owner);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update Equations that use port variables
        /// </summary>
        /// <param name="ownerModelKernel">Model Kernel of the model that owns the port or submodel</param>
        /// <param name="submodelOrPortType">Port or Submodel that was Added</param>
        /// <param name="submodel">Submodel that was added</param>
        /// <param name="port">Port that was added</param>
        public static void AddAndUpdateReferenceForEquationsThatUsePortOrSubmodelVariables(ModelKernel ownerModelKernel, ISimObject submodelOrPortType, Submodel submodel, Port port, string ownerModelName = null)
        {
            // Hook Equations.
            // Update Equations linked to host SubModel or its InputPort Cloned Variables
            // Note that connection knows what connection are "in scope"
            if (ownerModelKernel.Equations != null)
            {
                // With an owner name, the searched path becomes "Owner.Sub". This matches
                // equations one level up that refer to the new submodel through its owner.
                string submodelOrPortName = string.IsNullOrEmpty(ownerModelName) ? submodelOrPortType.OriginalSubmodelLastName : ownerModelName + "." + submodelOrPortType.OriginalSubmodelLastName;
                foreach (IEquation equation in ownerModelKernel.Equations)
                {
                    Equation theEquation = (Equation)equation;

                    // an equations uses the subModel/port
                    IList<string> listOfVariables = theEquation.VariableThatUseSubmodel(submodelOrPortName);
                    if (listOfVariables != null)
                    {
                        foreach (string variableName in listOfVariables)
                        {
                            // Because port connection causes addition of source port cloned variables when not in submodel and submodel
                            // variables when in submodel, this equation (and its referencing submodel) was in "selfReferences" and
                            // not and not (and should not be) in this hash table. adding the Owner SubModel connection "in scope"
                            // allows hooking up the equation to the cloned variables. Connection considers and uses the Equation.
                            // update equationInstanceIdToNameHashSet of port or submodel, whichever was passed in.
                            if (port != null)
                            {
                                port.AddReferencedByEquation(variableName, equation.ObjectId);
                            }
                            else
                            {
                                submodel.AddReferencedByEquation(variableName, equation.ObjectId);
                            }
                            theEquation.UpdateVariableDimension(variableName, ownerModelKernel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Added a port to the model instance and updated the connections and equation appropriately
        /// </summary>
        public static void AddPortToInstance(Simulation sim, ModelKernel ownerModelKernel, ISimObject portType)
        {
            ownerModelKernel.AddPort(sim, (IPortType)portType);
            // AddPort is expected to append, so the new port is taken as the last entry of Ports.
            Port portInstance = ownerModelKernel.Ports.Last();

            UpdateConnectionsAndEquationForPort(sim, ownerModelKernel, portType, portInstance);
        }

        /// <summary>
        /// Update connections and equation for a port
        /// </summary>
        public static void UpdateConnectionsAndEquationForPort(Simulation sim, ModelKernel ownerModelKernel, ISimObject portType, Port portInstance, bool isLibraryChangePropagation = false)
        {
            // Update connections in my owner,
            // But Pass port type instead of Submodel type
            // Note: Constructing the template will update connections on the template, but the instance version must also be updated
            ownerModelKernel.UpdateRelatedConnection(sim, ((Submodel)ownerModelKernel.container).ConnectionSources, portType, null, true, isLibraryChangePropagation);

            ModelKernel.AddAndUpdateReferenceForEquationsThatUsePortOrSubmodelVariables(ownerModelKernel, portType, null, portInstance);

            sim.GlobalsContainer.SyncGlobalsStates(portInstance);
        }

        /// <summary>
        /// Remove a port from the model instance
        /// </summary>
        public static void RemovePortFromInstance(Simulation sim, ModelKernel ownerModelKernel, ISimObject portType)
        {
            // The port connector is tracked before deletion, while the port still exists on the
            // kernel.
            ownerModelKernel.TrackPortConnector(sim, (IPortType)portType);
            Port port = ownerModelKernel.DeletePort(sim, (IPortType)portType);
            // DeletePort can return null when nothing was removed. In that case no equations are
            // updated.
            if (port != null)
            {
                UpdateEquationsThatUsePortOrSubmodelVariables(sim, port.ReferencedByEquation);
            }
        }
    }
}
