/*
 * Builds the plain-text, column-aligned report sections that describe one model instance: its
 * parameters, variable elements, equations, external equations, error state, tooltip candidates,
 * variable connection groups with a histogram, and port connections. Each section method appends
 * to a caller-owned StringBuilder, so the order in which a caller invokes them sets the order of
 * sections in the output. Rows are keyed by flattened names in sorted dictionaries, which keeps
 * the output order the same from run to run. The row formatters take a composite format string
 * whose placeholder count must match the number of arguments they pass, and the section methods
 * build those format strings from the same option flags.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Ixvoto.Math.Graph;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Solver.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Connections;
    using SimCentral.Server.SimulationBuilding.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Engineering.Errors;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public abstract partial class ModelBase : GraphicalContainer, IErrorReport, IIntModelBase, IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer, IModelType
    {
        /// <summary>
        /// Formats one variable-element row; which arguments it passes depends on two flags.
        /// ShowSpecifiedAndError adds Min, Max and VarTypeAttr, and ShowSpecified adds a
        /// Specified/Free column, giving 4, 5, 7 or 8 arguments. The fmt string must be built from
        /// the same flags, as ModelInstanceReportVariablesRecursive does. Otherwise
        /// String.Format-style formatting fails when fmt has more placeholders than arguments, or
        /// silently drops the extra columns.
        /// </summary>
        [JetBrains.Annotations.StringFormatMethod("fmt")]
        static string FormatWithVarTypeValueSolvedStatusWithError(string fmt, string shortName, IVariableData variableElement, IModelInstanceReportStructureOptions options)
        {
            ModelInstanceReportOptions reportOptions = options.ModelInstanceReportOptions;
            bool min_max_solvedStatus = reportOptions.HasFlag(ModelInstanceReportOptions.Model_ModelInstance_ShowSpecifiedAndError);
            bool specifiedDetails = options.ModelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.Model_Variables_ShowSpecified);
            // Stays as the literal "Specified" when the flag is off, but it is only passed to fmt
            // in the branches where the flag is on.
            string specifiedString = "Specified";
            if (specifiedDetails)
            {
                specifiedString = variableElement.IsSpecified ? "Specified" : "Free";
            }

            if (min_max_solvedStatus)
            {
                if (!specifiedDetails)
                {
                    // Min and Max use "G3" with the invariant culture, so they keep three
                    // significant digits with a '.' decimal point whatever the server locale is,
                    // e.g. 12345.6 prints as "1.23E+04" and 0.5 as "0.5".
                    return fmt.FormatWith(
                        shortName,
                        GetDisplayValue(variableElement.Value, options),
                        variableElement.Owner.MinValue.ToString("G3", CultureInfo.InvariantCulture),
                        variableElement.Owner.MaxValue.ToString("G3", CultureInfo.InvariantCulture),
                        variableElement.Owner.VarTypeAttribute,
                        variableElement.SolvedStatus,
                        variableElement.SolverVariable.ErrorMessage);
                }
                else
                {
                    return fmt.FormatWith(
                        shortName,
                        GetDisplayValue(variableElement.Value, options),
                        variableElement.Owner.MinValue.ToString("G3", CultureInfo.InvariantCulture),
                        variableElement.Owner.MaxValue.ToString("G3", CultureInfo.InvariantCulture),
                        variableElement.Owner.VarTypeAttribute,
                        variableElement.SolvedStatus,
                        specifiedString,
                        variableElement.SolverVariable.ErrorMessage);
                }
            }
            else
            {
                if (!specifiedDetails)
                {
                    // Short layout without Specified: name, value, solved status, solver error
                    // message, matching the four-placeholder format.
                    return fmt.FormatWith(
                        shortName,
                        GetDisplayValue(variableElement.Value, options),
                        variableElement.SolvedStatus,
                        variableElement.SolverVariable.ErrorMessage);
                }
                else
                {
                    return fmt.FormatWith(
                        shortName,
                        GetDisplayValue(variableElement.Value, options),
                        variableElement.SolvedStatus,
                        specifiedString,
                        variableElement.SolverVariable.ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Fills a four-column row with the name, VarTypeAttribute, SolvedStatus and the solver
        /// variable's error message; unlike the row above, it writes no value and reads no options.
        /// </summary>
        [JetBrains.Annotations.StringFormatMethod("fmt")]
        static string FormatWithVarTypeAndSolveStatus(string fmt, string shortName, IVariableData variableElement)
        {
            return fmt.FormatWith(
                shortName,
                variableElement.Owner.VarTypeAttribute,
                variableElement.SolvedStatus,
                variableElement.SolverVariable.ErrorMessage);
        }

        /// <summary>
        /// Writes a parameter row with an empty string in the value column, followed by the
        /// solved-status reason and message from GetSolvedStatusAndErrorMsg.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "will never happen")]
        [JetBrains.Annotations.StringFormatMethod("fmt")]
        static string FormatWithSolvedStatus(string fmt, string shortName, IParameterInstance param)
        {
            var (solvedStatusReason, solvedStatusErrorMessage) = GetSolvedStatusAndErrorMsg(param);
            return fmt.FormatWith(
                shortName,
                string.Empty,
                solvedStatusReason,
                solvedStatusErrorMessage);
        }

        /// <summary>
        /// Formats one parameter row to match the parameter header layout. In the wide layout the
        /// Min, Max and VarTypeAttr columns are filled with empty strings, because parameters carry
        /// no such values here. This keeps the placeholder count at seven.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "will never happen")]
        [JetBrains.Annotations.StringFormatMethod("fmt")]
        static string FormatWithSolvedStatusErrorMessage(string fmt, string shortName, IParameterInstance param, IModelInstanceReportStructureOptions options)
        {
            ModelInstanceReportOptions reportOptions = options.ModelInstanceReportOptions;
            var (solvedStatusReason, solvedStatusErrorMessage) = GetSolvedStatusAndErrorMsg(param);

            if (reportOptions.HasFlag(ModelInstanceReportOptions.Model_ModelInstance_ShowSpecifiedAndError))
            {
                if (param.ParameterDataType == ParameterDataType.Number)
                {
                    return fmt.FormatWith(
                        shortName,
                        GetDisplayValue(Convert.ToDouble(param.InstanceValue, CultureInfo.InvariantCulture), options),
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        solvedStatusReason,
                        solvedStatusErrorMessage);
                }
                else
                {
                    return fmt.FormatWith(
                        shortName,
                        param.InstanceValue,
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        solvedStatusReason,
                        solvedStatusErrorMessage);
                }
            }
            else
            {
                if (param.ParameterDataType == ParameterDataType.Number)
                {
                    return fmt.FormatWith(
                        shortName,
                        GetDisplayValue(Convert.ToDouble(param.InstanceValue, CultureInfo.InvariantCulture), options),
                        solvedStatusReason,
                        solvedStatusErrorMessage);
                }
                else
                {
                    return fmt.FormatWith(
                        shortName,
                        param.InstanceValue,
                        solvedStatusReason,
                        solvedStatusErrorMessage);
                }
            }
        }

        /// <summary>
        /// Appends the parameter table for this instance and, recursively, for its submodels. When
        /// there are no parameters it returns before writing anything, not even the leading blank
        /// line, so the section simply disappears.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "will never happen")]
        void ModelInstanceReportParametersRecursive(string prefix, StringBuilder sb, IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            // Gets all Parameters in the model instance.
            // Includes both Global and Local Parameters.

            SortedDictionary<string, IParameterInstance> sortedParameters = GetSortedParametersRecursive(reportStrutureOptions);

            if (sortedParameters.Count == 0)
            {
                return;
            }

            sb.AppendLine();
            ModelInstanceReportOptions reportOptions = reportStrutureOptions.ModelInstanceReportOptions;
            var showMinMaxVarTypeAttrSolvedStatus =
                reportOptions.HasFlag(ModelInstanceReportOptions.Model_ModelInstance_ShowSpecifiedAndError);

            // The widths come from the options, and a negative alignment left-justifies. With a
            // name width of 30, nameFmt becomes "     {0,-30} ": five spaces of indent, then the
            // name padded to 30 characters.
            var nameFmt = "     {0,-" + reportStrutureOptions.VariableOrParameterNameWidth + "} ";
            var valueFmt = "{1,-" + reportStrutureOptions.VariableOrParameterValueWidth + "} ";
            // The wide layout has seven placeholders and the narrow one four. The header below and
            // every row from FormatWithSolvedStatusErrorMessage must pass exactly that many
            // values.
            var eqnFmt = showMinMaxVarTypeAttrSolvedStatus ?
                            nameFmt + valueFmt + "{2,-9} {3,-9} {4,-14} {5,-25} {6}" :
                            nameFmt + valueFmt + "{2,-25} {3}";

            if (showMinMaxVarTypeAttrSolvedStatus)
            {
                sb.AppendLine(eqnFmt.FormatWith(
                    "Parameter",
                    "Value",
                    "Min",
                    "Max",
                    "VarTypeAttr",
                    "SolvedStatus",
                    "Message"));
            }
            else
            {
                sb.AppendLine(eqnFmt.FormatWith(
                    "Parameter",
                    "Value",
                    "SolvedStatus",
                    "Message"));
            }

            foreach (var kv in sortedParameters)
            {
                var param = kv.Value;
                // Each row shows the dictionary key after StringRight with the caller's prefix,
                // not the parameter's own name property.
                var paramShortName = kv.Key.StringRight(prefix);

                sb.AppendLine(FormatWithSolvedStatusErrorMessage(eqnFmt, paramShortName, param, reportStrutureOptions));
            }
        }

        /// <summary>
        /// Returns the same pair, NotEvaluated with an empty message, whatever parameter is passed.
        /// Parameter rows therefore always show that status.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "will never happen")]
        static (SolvedStatusReason solvedStatusReason, string errorMessage) GetSolvedStatusAndErrorMsg(IParameterInstance parameter)
        {
            return (SolvedStatusReason.NotEvaluated, string.Empty);
        }

        /// <summary>
        /// Appends the variable table: one header row, then one row per variable element from
        /// GetSortedVariables. Unlike the parameter table, it writes its header even when there are
        /// no variables, and it writes no leading blank line.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "will never happen")]
        void ModelInstanceReportVariablesRecursive(StringBuilder sb, string prefix, IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            ModelInstanceReportOptions reportOptions = reportStrutureOptions.ModelInstanceReportOptions;
            var showMinMaxVarTypeAttrSolvedStatus = 
                                reportOptions.HasFlag(ModelInstanceReportOptions.Model_ModelInstance_ShowSpecifiedAndError);

            var nameFmt = "     {0,-" + reportStrutureOptions.VariableOrParameterNameWidth + "} ";
            var valueFmt = "{1,-" + reportStrutureOptions.VariableOrParameterValueWidth + "} ";
            string eqnFmt;

            bool showSpecifiedDetails = reportStrutureOptions.ModelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.Model_Variables_ShowSpecified);

            // All Variables are actually arrays. 
            // Most non-array variables will just have one "element"
            // In such cases, the "variable element short name" is just the variable name.
            // But in the cases of an actual declared array, the "variable element short name" is .Name(index).

            if (!showSpecifiedDetails)
            {
                // The format string is chosen from both flags, giving four layouts with 4, 5, 7 or
                // 8 placeholders. FormatWithVarTypeValueSolvedStatusWithError picks its argument
                // list from the same two flags, so both places must change together.
                eqnFmt = showMinMaxVarTypeAttrSolvedStatus ?
                            nameFmt + valueFmt + "{2,-9} {3,-9} {4,-14} {5,-25} {6}" :
                            nameFmt + valueFmt + "{2,-25} {3}";
            }
            else
            {
                // When the Specified column is added, the SolvedStatus column narrows from 25 to
                // 20 characters to make room for the 15-wide "Specified?" column.
                eqnFmt = showMinMaxVarTypeAttrSolvedStatus ?
                            nameFmt + valueFmt + "{2,-9} {3,-9} {4,-14} {5,-20} {6,-15} {7}" :
                            nameFmt + valueFmt + "{2,-20} {3, -15} {4}";
            }


            // Header labels are passed in column order and must equal the placeholder count of the
            // chosen eqnFmt.
            if (showMinMaxVarTypeAttrSolvedStatus)
            {
                if(!showSpecifiedDetails) 
                {
                    sb.AppendLine(eqnFmt.FormatWith(
                            "Variable",
                            "Value",
                            "Min",
                            "Max",
                            "VarTypeAttr",
                            "SolvedStatus",
                            "Message"
                    ));
                }
                else
                {
                    sb.AppendLine(eqnFmt.FormatWith(
                            "Variable",
                            "Value",
                            "Min",
                            "Max",
                            "VarTypeAttr",
                            "SolvedStatus",
                            "Specified?",
                            "Message"
                    ));
                }
            }
            else
            {
                if (!showSpecifiedDetails)
                {
                    sb.AppendLine(eqnFmt.FormatWith(
                        "Variable",
                        "Value",
                        "SolvedStatus",
                        "Message"
                ));
                }
                else
                {
                    sb.AppendLine(eqnFmt.FormatWith(
                            "Variable",
                            "Value",
                            "SolvedStatus",
                            "Specified?",
                            "Message"
                    ));
                }
            }

            // Rows come out in key order of the sorted dictionary, so elements of one array
            // variable usually appear next to each other.
            foreach (KeyValuePair<string, IVariableData> kv in GetSortedVariables())
            {
                var variableShortName = kv.Key.StringRight(prefix);
                sb.AppendLine(FormatWithVarTypeValueSolvedStatusWithError(eqnFmt, variableShortName, kv.Value, reportStrutureOptions));
            }
        }

        /// <summary>
        /// Collects every element of every variable in this model and its submodels into a
        /// dictionary keyed by flattened name, sorted with the default string comparer. Array
        /// variables with no elements are skipped, so they produce no rows at all.
        /// </summary>
        SortedDictionary<string, IVariableData> GetSortedVariables()
        {
            SortedDictionary<string, IVariableData> sortedVariables = new SortedDictionary<string, IVariableData>();
            foreach (IVariableInstance variable in VariablesRecursive)
            {
                if (!variable.IsArrayVariableWithNoElements)
                {
                    foreach (IVariableData elem in variable.VariableDataList)
                    {
                        string key = elem.FlattenNameBasedOn(variable);
                        // Add throws ArgumentException if two elements flatten to the same key, so
                        // flattened element names must be unique across the whole recursive set.
                        sortedVariables.Add(key, elem);
                    }
                }
            }
            return sortedVariables;
        }

        void ModelInstanceReportExternalEquationsRecursive(StringBuilder sb)
        {
            // External Equations ==========================================
            SortedDictionary<string, ISolnEquation> sortedExternalEquations = new SortedDictionary<string, ISolnEquation>();
            // Null entries are skipped. The indexer assignment means that when two external
            // equations share a Name, the later one silently replaces the earlier one instead of
            // throwing.
            foreach (ISolnEquation externalEquations in ExternalEquationsRecursive)
            {
                if (externalEquations == null)
                {
                    continue;
                }
                sortedExternalEquations[externalEquations.Name] = externalEquations;
            }
            // The blank line and header are written only when at least one external equation
            // remains, so an empty section leaves no trace.
            if (sortedExternalEquations.Count > 0)
            {
                sb.AppendLine();
                string extEqnFmt = "     {0,-32} {1,-15} {2}";
                sb.AppendLine(extEqnFmt.FormatWith("External Equation", "ErrorType", "Tooltip"));

                foreach (var keyValuePair in sortedExternalEquations)
                {
                    ISolnEquation external = keyValuePair.Value;
                    string shortEqnName = keyValuePair.Key;
                    string toolTip = string.Empty;
                    string eqErrorMessage = external.ErrorMessage;
                    // The δ character is replaced with a plain 'd' before OneLine is applied, so
                    // each tooltip fits on one row of the report.
                    if (!eqErrorMessage.IsNullOrEmpty())
                    {
                        toolTip = eqErrorMessage.Replace("δ", "d");
                    }

                    sb.AppendLine(
                        extEqnFmt.FormatWith(
                            shortEqnName,
                            external.EquationErrorType,
                            toolTip.OneLine()
                    ));
                }
            }
        }

        /// <summary>
        /// Appends the equation table, which unlike the external-equation table writes its header
        /// even when there are no equations. It returns the prefix it built, Name plus ".", so the
        /// caller can shorten other names in the same way.
        /// </summary>
        string ModelInstanceReportEquationsRecursive(StringBuilder sb, bool showTooltip = true)
        {
            // Equations ==========================================
            sb.AppendLine();
            string eqnFmt = "     {0,-11} {1,-20} {2,-15} {3}";
            sb.AppendLine(eqnFmt.FormatWith("Equation", "Formula", "ErrorType", "Tooltip"));

            string prefix = Name + ".";
            var sortedEquations = new SortedDictionary<string, Equation>();
            foreach (Equation eqn in EquationsRecursive)
            {
                var myKey = eqn.FlattenName();
                // Add throws on a duplicate flattened equation name, so flattened names must be
                // unique across all recursive equations.
                sortedEquations.Add(myKey, eqn);
            }

            ModelInstanceReportEquationsRecursiveShowSubmodelWithoutExternalEqs(sb, sortedEquations, prefix, eqnFmt, showTooltip);

            return prefix;
        }

        /// <summary>
        /// Writes one row per equation in sorted-key order: short name, formula, error type and,
        /// when showTooltip is true, the tooltip. The tooltip gets the same δ-to-d replacement and
        /// OneLine as external equations. An empty or missing tooltip leaves the last column empty.
        /// </summary>
        static void ModelInstanceReportEquationsRecursiveShowSubmodelWithoutExternalEqs(StringBuilder sb, SortedDictionary<string, Equation> sortedEquations, string prefix, string eqnFmt, bool showTooltip = true)
        {
            foreach (KeyValuePair<string, Equation> kv in sortedEquations)
            {
                string eqnShortName = kv.Key.StringRight(prefix);
                Equation eq = kv.Value;
                string toolTip = string.Empty;
                // With showTooltip false the tooltip column is always empty, even for equations
                // that have one.
                if (showTooltip && !kv.Value.ToolTip.IsNullOrEmpty())
                {
                    toolTip = eq.ToolTip.Replace("δ", "d");
                }

                sb.AppendLine(
                    eqnFmt.FormatWith(
                        eqnShortName,
                        eq.Formula,
                        eq.EquationErrorType,
                        toolTip.OneLine()
                    ));
            }
        }

        /// <summary>
        /// When asked to, lists every error from ConvertErrorStateToErrorInfo.ModelErrorList
        /// between two banner lines, as "ErrorType:  Tooltip" rows with trailing whitespace
        /// trimmed. If the list is empty, it writes a single line saying so.
        /// </summary>
        void ModelInstanceReportTooltip(bool showModelTooltip, StringBuilder sb)
        {
            // Model Tooltip
            if (showModelTooltip)
            {
                sb.AppendLine();
                sb.AppendLine("=========  Model Error Messages (one of these will be the tooltip) ================");
                // TopObject is passed with an 'as' cast, so when the top object is not an
                // ISimulation the list builder receives null.
                var errorInfoList = ConvertErrorStateToErrorInfo.ModelErrorList(this, TopObject as ISimulation);
                if (errorInfoList.Count > 0)
                {
                    foreach (var info in errorInfoList)
                    {
                        sb.AppendLine(
                            "     {0,-15}:  {1}".FormatWith(
                                info.ErrorType,
                                info.Tooltip.TrimEnd()
                            ));
                    }
                }
                else
                {
                    sb.AppendLine("No error messages found, so tooltip will be empty");
                }

                sb.AppendLine("===================================================================================");
            }
        }

        /// <summary>
        /// Appends the over-specification and under-specification counts of the simulation's main
        /// flowsheet after a blank line.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2208:InstantiateArgumentExceptionsCorrectly", Justification = "will never happen")]
        static void SimulationSpecError(StringBuilder sb, ISimulationInternal simulation)
        {
            sb.AppendLine();
            sb.AppendLine("Number of OverSpecifications: " + simulation.MainIFlowsheet.NumberOfOverSpecifications);
            sb.AppendLine("Number of UnderSpecifications: " + simulation.MainIFlowsheet.NumberOfUnderSpecifications);
        }

        /// <summary>
        /// Writes a line only when the errorState field is set and its summary is non-empty, so a
        /// model with no error state adds nothing.
        /// </summary>
        void ModelInstanceReportErrorState(StringBuilder sb)
        {
            if (errorState != null)
            {
                string errorStateReason = errorState.ErrorStateSummary();
                if (!errorStateReason.IsNullOrEmpty())
                {
                    sb.AppendLine();
                    sb.AppendLine("Model.ErrorState the following are true: {0}".FormatWith(errorStateReason));
                }
            }
        }

        /// <summary>
        /// The exact string "Nothing" is a marker that asks for the default heading naming this
        /// instance. Any other value, including an empty string, is written out as the heading.
        /// </summary>
        void ModelInstanceReportHeader(string header, StringBuilder sb)
        {
            if (header == "Nothing")
            {
                sb.AppendLine("Information about the Model INSTANCE: '{0}'".FormatWith(Name));
            }
            else
            {
                sb.AppendLine(header);
            }
        }

        /// <summary>
        /// Returns the connection report as a new string instead of appending to a caller's
        /// builder. When showConnectionInstances is true and there are no connections, it returns
        /// an empty string at once and skips the variable-group section. When the flag is false,
        /// only the variable groups are reported.
        /// </summary>
        internal string ConnectionReport(string prefix, bool showConnectionInstances = true)
        {
            StringBuilder sb = new StringBuilder();

            // Connection Report ==================================
            if (showConnectionInstances)
            {
                SortedDictionary<string, Connection> sortedConnectionInstances = new SortedDictionary<string, Connection>();
                foreach (Connection connection in ConnectionsRecursive)
                {
                    var myKey = connection.FlattenName();

                    // Add throws on duplicate flattened connection names.
                    sortedConnectionInstances.Add(myKey, connection);
                }

                if (sortedConnectionInstances.Count == 0)
                {
                    return string.Empty;
                }

                ConnectionReportConnections(prefix, sb, sortedConnectionInstances);
            }

            // A set is used because every variable in a connected group yields the same sorted,
            // joined name list. If A, B and C are connected, each of the three produces "A, B, C",
            // and the set keeps just one copy.
            HashSet<string> connectedVariableGroups = new HashSet<string>();

            ConnectionReportVariablesRecursive(prefix, connectedVariableGroups);

            if (connectedVariableGroups.Count > 0)
            {
                ConnectionReportConnectedVariableGroups(sb, connectedVariableGroups);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns a short statistics block, or an empty string when there are no recursive
        /// connections; in that case the port and condition counts are not reported either.
        /// </summary>
        public string ConnectionStats()
        {
            IList<Connection> connections = ConnectionsRecursive;
            if (connections.Count == 0)
            {
                return string.Empty;
            }

            // local function
            void WriteStat(StringBuilder strB, string name, int num)
            {
                strB.AppendLine("{0,22}  {1,6}".FormatWith(name, num));
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Connection Statistics: (For details use ShowFlowsheetInstanceReport)");

            int numVarConnections = 0;
            int numParamConnections = 0;

            foreach (Connection connection in connections)
            {
                // ConnectionType is compared by exact string. A connection whose type is neither
                // "Variable" nor "Parameter" falls in neither count, so TotalConnections is just
                // the sum of the two counts and can be less than the number of connections.
                if (connection.ConnectionType == "Variable")
                {
                    numVarConnections++;
                }
                else if (connection.ConnectionType == "Parameter")
                {
                    numParamConnections++;
                }
            }

            int numTotalConnections = numVarConnections + numParamConnections;

            WriteStat(sb, "VariableConnections:", numVarConnections);
            WriteStat(sb, "ParameterConnections:", numParamConnections);
            WriteStat(sb, "TotalConnections:", numTotalConnections);
            // Port connections are counted from ModelConnectorDictionary and conditions from
            // ConditionsRecursive, not from the connections list counted above.
            WriteStat(sb, "PortConnections:", ModelConnectorDictionary.Count);
            WriteStat(sb, "Conditions:", ConditionsRecursive.Count);

            return sb.ToString();
        }

        /// <summary>
        /// Lists each variable group as "index:  (commaCount)  names", then a histogram of how many
        /// groups have each comma count. Sorting the list first makes the indices and order the
        /// same on every run.
        /// </summary>
        static void ConnectionReportConnectedVariableGroups(StringBuilder sb, IEnumerable<string> connectedVariableGroups)
        {
            sb.AppendLine();
            sb.AppendLine("     Variable connection groups:");
            int connectionCount = 0;
            var list = connectedVariableGroups.ToList();
            list.Sort(); // to ensure these are put in the same order each time

            var connectionHistogram = new SortedDictionary<int, int>();

            foreach (var connectedGroup in list)
            {
                // The comma count is the group size minus one, which is the number of links needed
                // to join the group, e.g. "A, B, C" gives 2.
                var nConn = connectedGroup.Count(c => c == ',');
                sb.AppendLine("     {0}:  ({1})  {2}".FormatWith(connectionCount++, nConn, connectedGroup));

                if (! connectionHistogram.ContainsKey(nConn))
                {
                    connectionHistogram.Add(nConn, 0);
                }
                connectionHistogram[nConn]++;
            }

            if (connectionHistogram.Any())
            {
                sb.AppendLine();
                sb.AppendLine("Variable Connection Histogram");
                sb.AppendLine("{0,6}  {1,12}  {2,8}  {3,8}  {4,12}".FormatWith(string.Empty, "#Connections", "#Groups", "%Groups", "%Connections"));

                // Groups are weighted by their comma count in the connections total. With
                // histogram {1:3, 2:1} there are 4 groups and 1×3 + 2×1 = 5 connections. Key 1
                // then shows 75% of groups and 60% of connections, and key 2 shows 25% and 40%.
                int nTotalGroups = connectionHistogram.Sum(v => v.Value);
                int nTotalConnections = connectionHistogram.Sum(v => v.Key * v.Value);

                foreach (var kv in connectionHistogram)
                {
                    var key = kv.Key;
                    var value = kv.Value;
                    var value_pc_Total = 100.0 * value / nTotalGroups;
                    var value_key_pc_Total = 100.0 * value * key / nTotalConnections;

                    sb.AppendLine("{0,6}  {1,12}  {2,8}  {3,8}  {4,12}".FormatWith(string.Empty, key, value, value_pc_Total.ToString("G3", CultureInfo.InvariantCulture), value_key_pc_Total.ToString("G3", CultureInfo.InvariantCulture)));
                }

                sb.AppendLine("{0,6}  {1,12}  {2,8}  {3,8}  {4,12}".FormatWith("Sum:", nTotalConnections, nTotalGroups, string.Empty, string.Empty));
            }
        }

        /// <summary>
        /// Adds one joined, sorted name string per connected variable to the set. Names come from
        /// OriginalFullName after StringRight with the prefix, so the set's duplicate removal works
        /// only because every member of a group builds the same list.
        /// </summary>
        void ConnectionReportVariablesRecursive(string prefix, HashSet<string> connectedVariableGroups)
        {

            foreach (IVariableInstance variable in VariablesRecursiveHasConnectedVariables())
            {
                // The vertex collection of the connected-variables graph holds the variable itself
                // as well as its partners, which is why every member yields the same group.
                VertexCollection<IVariableInstance> connectedVars = variable.ConnectedVariableInstancesGraph.Vertices;

                var nameList = OriginalFullNames(prefix, connectedVars).ToList();
                nameList.Sort();
                var linked = string.Join(", ", nameList);
                connectedVariableGroups.Add(linked);
            }
        }

        /// <summary>
        /// Appends a table of port connectors, sorted by name with case-insensitive ordinal
        /// comparison. For each connector it shows the connection counts on each side, marked [M]
        /// for multi-port or [S] for single port, and the flattened port names joined by "-&gt;".
        /// </summary>
        [ExcludeFromCodeCoverage]
        internal void AppendPortConnectionsReport(string prefix, StringBuilder sb, ModelBase modelBase)
        {
            sb.AppendLine("Port Connections (shows connection count information. [M] is Multi-port and [S] is Single port):");
            sb.AppendLine(ConnectionCountReportFormat.FormatWith("Name", "Count (From -> To)", "Connection"));

            var listOfPortConnections = new List<(string name, PortConnector)>();

            GetPortConnections(prefix, modelBase, listOfPortConnections);

            foreach (var v in listOfPortConnections.OrderBy(a => a.Item1, StringComparer.OrdinalIgnoreCase))
            {
                // A side is used only when its port is set and its port model is a PortInstance.
                // Otherwise it stays null, and that side shows "?" for the port kind and NULL in
                // the access text.
                PortInstance fromPortInst = v.Item2.FromPort != null ? v.Item2.FromPortModel as PortInstance : null;
                PortInstance toPortInst = v.Item2.ToPort != null ? v.Item2.ToPortModel as PortInstance : null;
                string access = string.Empty;
                string countInfo = string.Empty;
                string fromMS = "?";
                string toMS = "?";
                int numberFrom = 0;
                int numberTo = 0;
                if (fromPortInst != null && toPortInst != null)
                {
                    fromMS = fromPortInst.IsMultiple ? "M" : "S";
                    // A multi-port reports the connection count of its container instead of its
                    // own, e.g. "2 [M] -> 1 [S]".
                    numberFrom = fromPortInst.IsMultiple ? fromPortInst.Container.ConnectionCount : fromPortInst.ConnectionCount;
                    toMS = toPortInst.IsMultiple ? "M" : "S";
                    numberTo = toPortInst.IsMultiple ? toPortInst.Container.ConnectionCount : toPortInst.ConnectionCount;

                    access =  $"{fromPortInst.FlattenName()} -> {toPortInst.FlattenName()}";
                    countInfo = $"{numberFrom} [{fromMS}] -> {numberTo} [{toMS}]";
                }
                else if (fromPortInst != null)
                {
                    fromMS = fromPortInst.IsMultiple ? "M" : "S";
                    numberFrom = fromPortInst.IsMultiple ? fromPortInst.Container.ConnectionCount : fromPortInst.ConnectionCount;
                    access = fromPortInst.FlattenName() + " -> NULL";
                    countInfo = $"{numberFrom} [{fromMS}] -> {0} [{toMS}]";
                }
                else if (toPortInst != null)
                {
                    toMS = toPortInst.IsMultiple ? "M" : "S";
                    numberTo = toPortInst.IsMultiple ? toPortInst.Container.ConnectionCount : toPortInst.ConnectionCount;
                    access = "NULL -> " + toPortInst.FlattenName();
                    countInfo = $"{0} [{fromMS}] -> {numberTo} [{toMS}]";
                }

                // If neither side resolved to a PortInstance, the row is still written, with empty
                // count and connection columns.
                sb.AppendLine(ConnectionCountReportFormat.FormatWith(v.Item1, countInfo, access));
            }
        }

        /// <summary>
        /// Gathers display names and connectors for every non-container connector in modelBase's
        /// recursive connectors. A connector is kept only when at least one side has both a port
        /// and a port model.
        /// </summary>
        void GetPortConnections(string prefix, ModelBase modelBase, List<(string name, PortConnector)> listOfPortConnections)
        {
            foreach (PortConnector pc in modelBase.ConnectorsRecursive)
            {
                if (pc.IsContainer())
                {
                    continue;
                }

                // For a ConnectionModel the display name is the name of the model instance it
                // references, not the connector's own name.
                string connectorName =
                    pc is ConnectionModel pm ?
                                    pm.ReferencedModelInstance.Name :
                                    pc.Name;

                string name = connectorName;

                // Have this so an extra period isnt added when the owner is a flowsheet
                if (pc.Owner is IFlowsheet == false)
                {
                    // The owner's flattened name goes through StringRight with the prefix before
                    // it is joined with "." in front of the connector name.
                    var ownerName = pc.Owner.FlattenName();
                    ownerName = ownerName.StringRight(prefix); 
                    name = string.Join(".", ownerName, connectorName);
                }

                if ((pc.FromPort != null && pc.FromPortModel != null) || (pc.ToPort != null && pc.ToPortModel != null))
                {
                    listOfPortConnections.Add((name, pc));
                }
            }
        }

        /// <summary>
        /// Maps each vertex of the connection graph to its variable's OriginalFullName, passed
        /// through StringRight with the prefix. The result is lazy, so callers materialise it
        /// before sorting.
        /// </summary>
        static IEnumerable<string> OriginalFullNames(string prefix, VertexCollection<IVariableInstance> connectedVars)
        {
            return connectedVars.Select(v => v.Value.OriginalFullName.StringRight(prefix));
        }

        /// <summary>
        /// Lazily filters VariablesRecursive to the variables that report connected variables; it
        /// is evaluated again each time it is enumerated.
        /// </summary>
        IEnumerable<IVariableInstance> VariablesRecursiveHasConnectedVariables()
        {
            return VariablesRecursive.Where(v => v.HasConnectedVariables);
        }
    }
}
