/*
 * Builds multi-line text diagnostics for a model instance: a header, the error state, optional
 * error tooltips, equations, external equations, variables, parameters and, given a simulation,
 * connection details. Each section walks the instance tree recursively and fills a
 * SortedDictionary keyed by dotted full name, so rows come out in key order whatever the tree
 * order is. Submodels that are model references are skipped, and every array element of the others
 * is visited; the variable and parameter collectors also descend into every port element.
 * ModelInstanceReport runs the sections in a fixed order, and the equations section returns the
 * "Name." prefix that the variable sections use to shorten their keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Utilities;

namespace NewCode
{
    public partial class ModelKernel : IIntModelBase
    {
        #region Display

        /// <summary>Append information about the model instance state e.g. errors and warnings to the given StringBuilder.
        /// If the report is empty, nothing is appended.</summary>
        [ExcludeFromCodeCoverage]
        private void AppendModelInstanceErrorReport(StringBuilder sb)
        {
            // Ordinal ordering sorts rows by the character codes of their names;
            // GetSortedErrorReport fills this map from this instance.
            var report = new SortedDictionary<string, string>(StringComparer.Ordinal);
            GetSortedErrorReport(this, report);

            // With no entries the method returns before writing the heading, so the caller's
            // builder is left unchanged.
            if (report.Count == 0) return;

            sb.AppendLine("Model Error Report:");
            // The column titles go through the same format string as the data rows, so the titles
            // line up with the values below them.
            sb.AppendLine(StringUtilities.FormatWith(ErrorReportHeaderFormat, "Name", "Error Information"));

            foreach (KeyValuePair<string, string> pair in report)
            {
                var name = pair.Key;
                var descr = pair.Value;
                sb.AppendLine(StringUtilities.FormatWith(ErrorReportHeaderFormat, name, descr));
            }
        }

        /// <summary>Generate a multi-line report of the information about the model</summary>
        /// <param name="header">first line of the report</param>
        /// <param name="showModelTooltip">generate the error summary, but it may be the tooltip that is wrong .... </param>
        public string ModelInstanceReport(string header = "Nothing", bool showModelTooltip = false,
            bool showVariableValues = true, ISimulationInternal simulation = null)
        {
            // All sections append to this one builder in order, and the finished text is returned
            // as a single string.
            var sb = new StringBuilder();

            ModelInstanceReportHeader(header, sb);

            ModelInstanceReportErrorState(sb);

            ModelInstanceReportTooltip(showModelTooltip, sb);

            // The equations section is always written and returns the prefix, e.g. Name "Pump1"
            // gives "Pump1.", which the later sections reuse for their keys.
            var prefix = ModelInstanceReportEquationsRecursive(sb);

            ModelInstanceReportExternalEquationsRecursive(sb);

            sb.AppendLine();

            // The value layout passes ShowVoltAmpReactiveUnits and RoundModeInstanceDisplayValues
            // but not ShowSpecifiedFree, so variables get the seven-column Value/Min/Max layout
            // and values are rounded through G3. The other branch passes All and lists only types
            // and statuses.
            if(showVariableValues)
            {
                // Unambiguous unless we have max size of double
                var reportStructureOptions = new ModelInstanceReportStructureOptions(
                    ModelInstanceReportOptions.ShowVoltAmpReactiveUnits |
                    ModelInstanceReportOptions.RoundModeInstanceDisplayValues, "G3");
                
                ModelInstanceReportVariablesRecursive(sb, prefix, reportStructureOptions);
                
                // A null simulation stays null through this cast, so the parameter section can be
                // reached without a simulation.
                ModelInstanceReportParametersRecursive(sb, (ISimulation)simulation, prefix, reportStructureOptions);
            }
            else
            {
                // Unambiguous unless we have max size of double
                var reportStructureOptions = new ModelInstanceReportStructureOptions(
                    ModelInstanceReportOptions.All, "G3");

                ModelInstanceReportHiddenVariablesRecursive(sb, prefix, reportStructureOptions);

                ModelInstanceReportHiddenParametersRecursive(sb, (ISimulation)simulation, prefix, reportStructureOptions);
            }

            // The connection sections run only with a simulation, and the casts need the concrete
            // Simulation type; any other ISimulationInternal implementation throws
            // InvalidCastException here.
            if (simulation != null)
            {
                // Each connection text is appended only when it is non-empty, so a model without
                // connections adds no blank lines.
                sb.AppendLineIfNotNullOrEmpty(ConnectionReport(prefix, (Simulation) simulation, true));
                sb.AppendLineIfNotNullOrEmpty(ConnectionStats((Simulation)simulation));
            }
            return sb.ToString();
        }

        private void ModelInstanceReportHeader(string header, StringBuilder sb)
        {
            // "Nothing" is also the parameter's default, so passing it explicitly still gives the
            // generated line naming this instance.
            if (header == "Nothing")
            {
                sb.AppendLine("Information about the Model INSTANCE: '{0}'".FormatWith(Name));
            }
            else
            {
                sb.AppendLine(header);
            }
        }

        [ExcludeFromCodeCoverage]
        private static string GetFullName(ModelKernel modelKernel)
        {
            // A top-level model has an empty submodel full name, so its plain Name is used
            // instead.
            var fullName = modelKernel.GetSubmodelFullName();
            if (string.IsNullOrEmpty(fullName))
            {
                fullName = modelKernel.Name;
            }

            return fullName;
        }
        
        private void ModelInstanceReportErrorState(StringBuilder sb)
        {
            var errorStateSummary = this.ErrorStateSummary();
            // A null or empty summary writes nothing, not even the blank separator line.
            if (!errorStateSummary.IsNullOrEmpty())
            {
                sb.AppendLine();
                sb.AppendLine("Model.ErrorState the following are true: {0}".FormatWith(errorStateSummary));
            }
        }

        private void ModelInstanceReportTooltip(bool showModelTooltip, StringBuilder sb)
        {
            if (showModelTooltip)
            {
                sb.AppendLine();
                sb.AppendLine("=========  Model Error Messages (one of these will be the tooltip) ================");

                // The list is built from this instance and its own simulation, not from any
                // simulation passed to ModelInstanceReport.
                var errors = ConvertErrorStateToErrorInfo.ModelErrorList(this, GetSimulation());
                if (errors.Count > 0)
                {
                    foreach (ErrorInfo<ModelErrorType> error in errors)
                    {
                        // The error type is left-aligned in 15 characters, and trailing whitespace
                        // is trimmed from the tooltip so each error stays on its row.
                        sb.AppendLine("     {0,-15}:  {1}".FormatWith(error.ErrorType,
                            error.Tooltip.TrimEnd()));
                    }
                }
                else
                {
                    // An explicit line is written when the list is empty, so an empty tooltip can
                    // be told apart from a disabled section.
                    sb.AppendLine("No error messages found, so tooltip will be empty");
                }

                sb.AppendLine("===================================================================================");
            }
        }

        #endregion

        #region Equations

        /// <summary>
        /// Depth-first recursion: this kernel's equations are added first, then every element of
        /// each non-reference submodel is visited with the same map.
        /// </summary>
        private void GetSortedEquations(ModelKernel modelKernel, SortedDictionary<string, IEquation> equations)
        {
            // A null Equations collection adds nothing, but the submodels below are still walked.
            if (modelKernel.Equations != null)
            {
                var fullName = modelKernel.GetSubmodelFullName();

                foreach (var eqn in modelKernel.Equations)
                {
                    // The key is the submodel full name joined with the equation name, e.g.
                    // "Plant.Pump" and "Flow" give "Plant.Pump.Flow"; a kernel with an empty full
                    // name is keyed by the equation name alone.
                    var key = fullName != string.Empty
                        ? string.Join(".", fullName, eqn.Name)
                        : eqn.Name;
                    // Add throws ArgumentException if two equations produce the same key under the
                    // map's comparer.
                    equations.Add(key, eqn);
                }
            }

            foreach (Submodel submodel in modelKernel.Models)
            {
                if(!submodel.IsModelReference())
                {
                    // Each array element is a separate kernel, so a submodel array of size 3 is
                    // visited three times and size 0 adds nothing.
                    var submodelCount = submodel.ArraySize();
                    for (var i = 0; i < submodelCount; i++)
                    {
                        GetSortedEquations(submodel.Arr.Element[i], equations);
                    }
                }
            }
        }

        private static void BuildEquationsReport(SortedDictionary<string, IEquation> map, StringBuilder sb, 
            string prefix, bool showTooltip = true)
        {
            foreach (var pair in map)
            {
                // The cast to the concrete Equation type is needed for ToolTip, Formula and
                // EquationErrorType; any other IEquation implementation would throw here.
                var eqn = (Equation)pair.Value;
                // The displayed key is made by StringRight with the report prefix.
                var key = pair.Key.StringRight(prefix);
                var tip = string.Empty;
                // When showTooltip is false, or the equation has no tooltip, the tooltip column
                // stays empty.
                if (showTooltip && !eqn.ToolTip.IsNullOrEmpty())
                {
                    // δ is replaced by "d", and OneLine is applied below, so each equation is
                    // written as a single row.
                    tip = eqn.ToolTip.Replace("δ", "d");
                }
                sb.AppendLine(EqnFmt.FormatWith(key, eqn.Formula, eqn.EquationErrorType,
                    tip.OneLine()));
            }
        }

        private string ModelInstanceReportEquationsRecursive(StringBuilder sb, bool showTooltip = true)
        {
            sb.AppendLine();
            // The title row is written before the search, so it appears even when the model has no
            // equations.
            sb.AppendLine(EqnFmt.FormatWith("Equation", "Formula", "ErrorType", "Tooltip"));

            var prefix = Name + ".";

            // This map uses the default string comparer, unlike the case-insensitive map in
            // AppendEquationElementsReport.
            var equations = new SortedDictionary<string, IEquation>();
            GetSortedEquations(this, equations);
            // The prefix is returned even with no equations, because ModelInstanceReport needs it
            // for every later section.
            if (equations.Count == 0)
            {
                // There are no equations to report
                return prefix;
            }

            var sbEqns = new StringBuilder();
            BuildEquationsReport(equations, sbEqns, prefix, showTooltip);
            
            // Rows go into a separate builder first and are copied only if something was written.
            if (sbEqns.Length > 0)
            {
                sb.Append(sbEqns);
            }
            return prefix;
        }

        [ExcludeFromCodeCoverage]
        internal void AppendEquationElementsReport(StringBuilder sb, ISimulation sim)
        {
            var prefix = Name + ".";

            // OrdinalIgnoreCase orders keys without regard to case, and keys that differ only in
            // case count as the same key for Add.
            var equations = new SortedDictionary<string, IEquation>(StringComparer.OrdinalIgnoreCase);
            GetSortedEquations(this, equations);
            // With no equations the method returns before writing any heading, so nothing is
            // appended.
            if (equations.Count == 0)
            {
                // There are no equations to report
                return;
            }

            sb.AppendLine();
            sb.AppendLine("Equation elements report:");
            sb.AppendLine("     {0,-50} {1,-40} {2, -20} {3}".FormatWith("Equation", "Formula", "ErrorType", "Tooltip"));
            foreach (var pair in equations)
            {
                var eqn = (Equation)pair.Value;
                var key = pair.Key.StringRight(prefix);
                var tip = string.Empty;
                if (!eqn.ToolTip.IsNullOrEmpty())
                {
                    tip = eqn.ToolTip.Replace("δ", "d");
                }

                sb.AppendLine("     {0,-50} {1,-40} {2, -20} {3}".FormatWith(key, eqn.Formula, eqn.EquationErrorType,
                    tip.OneLine()));

                // Each equation row is followed by one row per solution element, when the equation
                // has any.
                var eqnEles = eqn.SolutionEquationElements;
                if (eqnEles != null)
                {
                    // n counts the elements in enumeration order, so the index given to
                    // GetIndexName and GetFormula matches the element being written.
                    int n = 0;
                    foreach (var e in eqnEles)
                    {
                        // The element key is the equation key with the index name in brackets,
                        // e.g. "Flow" and index name "1" give "Flow[1]".
                        var eqnEleKey = key + '[' + eqn.GetIndexName(n) + ']';
                        // The formula for one element comes from the equation given the element
                        // index and the simulation, which must also implement ISimulationInternal.
                        var eqnEleFormat = eqn.GetFormula(n, (ISimulationInternal)sim);
                        sb.AppendLine("     {0,-50} {1,-40} {2, -20} {3}".FormatWith(eqnEleKey, eqnEleFormat, e.EquationErrorType,
                            e.ErrorMessage));
                        n += 1;
                    }
                }
            }
        }

        #endregion

        #region ExternalEquation

        /// <summary>
        /// A lazy iterator: nothing is walked until it is enumerated, and it yields this kernel's
        /// external equations before those of each submodel element, depth-first.
        /// </summary>
        public IEnumerable<ISolnEquation> ExternalEquationsRecursive
        {
            get
            {
                if (Externals != null)
                {
                    foreach (var external in Externals)
                    {
                        // Externals without existing external equations are skipped, not treated
                        // as errors.
                        if (external.ExistingExternalEquations != null)
                        {
                            foreach (var eqn in external.ExistingExternalEquations)
                            {
                                yield return eqn;
                            }
                        }
                    }
                }

                // As in the other collectors, model-reference submodels are skipped and every
                // array element is visited through its own recursive property.
                foreach (Submodel submodel in Models)
                {
                    if(!submodel.IsModelReference())
                    {
                        var submodelCount = submodel.ArraySize();
                        for (var i = 0; i < submodelCount; i++)
                        {
                            foreach (ISolnEquation e in submodel.Arr.Element[i].ExternalEquationsRecursive)
                            {
                                yield return e;
                            }
                        }
                    }
                }
            }
        }

        private void GetSortedExternalEquations(ModelKernel modelKernel,
            SortedDictionary<string, ISolnEquation> externalEquations)
        {
            if (modelKernel.Externals != null)
            {
                foreach (var external in modelKernel.Externals)
                {
                    if (external.ExistingExternalEquations != null)
                    {
                        // The key uses the full name of the external's owner kernel, not of the
                        // kernel being walked.
                        var fullName = ((ModelKernel)external.Owner).GetSubmodelFullName();

                        foreach (var eqn in external.ExistingExternalEquations)
                        {
                            // No empty check here, so an owner with an empty full name gives a key
                            // with a leading dot, e.g. ".E1".
                            var key = string.Join(".", fullName, eqn.Name);
                            // Add throws ArgumentException on a repeated key.
                            externalEquations.Add(key, eqn);
                        }
                    }
                }
            }

            foreach (Submodel submodel in modelKernel.Models)
            {
                if(!submodel.IsModelReference())
                {
                    var submodelCount = submodel.ArraySize();
                    for (var i = 0; i < submodelCount; i++)
                    {
                        GetSortedExternalEquations(submodel.Arr.Element[i], externalEquations);
                    }
                }
            }
        }

        private static void BuildExternalEquationsReport(SortedDictionary<string, ISolnEquation> map, StringBuilder sb)
        {
            foreach (var pair in map)
            {
                ISolnEquation eqn = pair.Value;
                // External keys are printed in full; they are not shortened by the report prefix.
                var key = pair.Key;
                var tip = string.Empty;
                // The equation's error message takes the tooltip column, with δ shown as "d" and
                // collapsed to one line.
                var errorMessage = eqn.ErrorMessage;
                if (!errorMessage.IsNullOrEmpty())
                {
                    tip = errorMessage.Replace("δ", "d");
                }

                sb.AppendLine(ExternalEqnFmt.FormatWith(key, eqn.EquationErrorType,
                    tip.OneLine()));
            }
        }

        private void ModelInstanceReportExternalEquationsRecursive(StringBuilder sb)
        {
            var externalEquations = new SortedDictionary<string, ISolnEquation>();
            GetSortedExternalEquations(this, externalEquations);
            // With no external equations nothing is written, not even the blank line or title row.
            if (externalEquations.Count == 0)
            {
                // There are no external equations to report
                return;
            }

            var sbEqns = new StringBuilder();
            BuildExternalEquationsReport(externalEquations, sbEqns);

            // The blank line and title row are written only together with the rows.
            if (sbEqns.Length > 0)
            {
                sb.AppendLine();
                sb.AppendLine(ExternalEqnFmt.FormatWith("External Equation", "ErrorType", "Tooltip"));
                sb.Append(sbEqns);
            }
        }

        #endregion


        #region Variables

        /// <summary>
        /// Each entry maps a full element name to the variable and an element index, so one array
        /// variable gives one entry per element.
        /// </summary>
        private void GetSortedVariables(ModelKernel modelKernel, 
            SortedDictionary<string, ValueTuple<IVariableInstance, int>> variables)
        {
            var fullName = modelKernel.GetSubmodelFullName();

            foreach (IVariableInstance variable in modelKernel.GetVariables())
            {
                // Array variables with no elements are left out entirely.
                if (!variable.IsArrayVariableWithNoElements)
                {
                    if(!variable.IsScalar)
                    {
                        // Non-scalar variables are cast to VariableWrapper so their VariableRef
                        // can be passed by reference to build each element's name.
                        var wrapper = (VariableWrapper) variable;
                        
                        var arraySize = variable.ArraySize;
                        for (var i = 0; i < arraySize; i++)
                        {
                            string name = VariableSvc.GetElementName(ref wrapper.VariableRef, modelKernel, i);

                            // The element name is prefixed with the kernel's full name when that
                            // is non-empty, e.g. "Plant.Pump" and element name "T[2]" give
                            // "Plant.Pump.T[2]".
                            string key = (!string.IsNullOrEmpty(fullName))
                                ? string.Join(".", fullName, name) 
                                : name;

                            variables.Add(key, (variable, i));
                        }
                    }
                    else
                    {
                        string key = (!string.IsNullOrEmpty(fullName)) 
                            ? string.Join(".", fullName, variable.Name)
                            : variable.Name;

                        // Scalars are stored with element index 0, which is the index read back
                        // when the row is formatted.
                        variables.Add(key, (variable, 0));
                    }
                }
            }

            foreach (Submodel submodel in modelKernel.Models)
            {
                if (!submodel.IsModelReference())
                {
                    var submodelCount = submodel.ArraySize();
                    for (var i = 0; i < submodelCount; i++)
                    {
                        GetSortedVariables(submodel.Arr.Element[i], variables);
                    }
                }
            }

            // Unlike the equation collectors, this walk also visits every element of every port,
            // so port variables are listed with the model's own.
            foreach(Port port in modelKernel.Ports)
            {
                var portCount = port.ArraySize();
                for (var i = 0; i < portCount; i++)
                {
                    GetSortedVariables(port.Arr.Element[i], variables);
                }
            }
        }

        #endregion

        #region Parameters

        private void GetSortedParameters(ModelKernel modelKernel, SortedDictionary<string, IParameterInstance> parameters,
            IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            // With ShowSpecifiedFree all parameters are listed; without it only those whose data
            // type is Double are kept.
            var instanceParameters = reportStrutureOptions.ModelInstanceReportOptions.HasFlag(
                ModelInstanceReportOptions.ShowSpecifiedFree) ? modelKernel.GetParameters() : modelKernel.GetParameters().Where(p => p.LmParameterDataType == LmParameterDataType.Double);
            foreach (IInternalParameterInstance param in instanceParameters)
            {
                // Parameters are keyed by their own full name, and Add throws if two share one.
                parameters.Add(param.GetFullName(), param);
            }

            foreach (Submodel submodel in modelKernel.Models)
            {
                if (!submodel.IsModelReference())
                {
                    var submodelCount = submodel.ArraySize();
                    for (var i = 0; i < submodelCount; i++)
                    {
                        GetSortedParameters(submodel.Arr.Element[i], parameters, reportStrutureOptions);
                    }
                }
            }

            foreach (Port port in modelKernel.Ports)
            {
                var portCount = port.ArraySize();
                for (var i = 0; i < portCount; i++)
                {
                    // The options are passed down so every level uses the same filter.
                    GetSortedParameters(port.Arr.Element[i], parameters, reportStrutureOptions);
                }
            }
        }

        #endregion

        /// <summary>
        /// Builds one variable row for the format chosen in ModelInstanceReportVariablesRecursive;
        /// the four return paths supply exactly the arguments of the matching four layouts.
        /// </summary>
        private static string FormatWithVarTypeValueSolvedStatusWithError(string fmt, string shortName,
            ValueTuple<IVariableInstance, int> variable, IModelInstanceReportStructureOptions options, ISimulation simulation)
        {
            var reportOptions = options.ModelInstanceReportOptions;
            var showVoltageAmpsReactiveUnits = reportOptions.HasFlag(ModelInstanceReportOptions.ShowVoltAmpReactiveUnits);

            // Alias the fields from the ValueTuple
            var mutableVariable = (VariableWrapper) variable.Item1;
            var element = variable.Item2;

            // Get the rest of the ValueTuple with local variables.
            var status = mutableVariable.VariableRef.GetArrayElement(element).SolvedStatus;
            var reverseType = mutableVariable.VarTypeAttribute;
            var showSpecificedInformation = options.ModelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.ShowSpecifiedFree);

            // "Specified" is only a default; the column that shows it exists only when
            // ShowSpecifiedFree is set.
            string fixedFreeParam = "Specified";
            if (showSpecificedInformation)
            {
                // This path needs a simulation implementing ISimulationInternal to read the
                // current mode; a null simulation throws here.
                fixedFreeParam = mutableVariable.IsSpecifiedInMode(((ISimulationInternal)simulation).CurrentSimulationMode) ? "Specified" : "Free";
            }

            // ShowVoltAmpReactiveUnits adds Min, Max and type attribute columns, with bounds in G3
            // under the invariant culture, e.g. 1234.5 becomes "1.23E+03".
            if (showVoltageAmpsReactiveUnits)
            {
                if(!showSpecificedInformation)
                {
                    return fmt.FormatWith(shortName, GetDisplayValue(mutableVariable.GetValue(element), options),
                        mutableVariable.MinValue.ToString("G3", CultureInfo.InvariantCulture),
                        mutableVariable.MaxValue.ToString("G3", CultureInfo.InvariantCulture), reverseType, status, mutableVariable.ToolTip);
                }
                return fmt.FormatWith(shortName, GetDisplayValue(mutableVariable.GetValue(element), options), 
                    mutableVariable.MinValue.ToString("G3", CultureInfo.InvariantCulture),
                    mutableVariable.MaxValue.ToString("G3", CultureInfo.InvariantCulture), reverseType, status, fixedFreeParam, mutableVariable.ToolTip);
            }
            
            if(!showSpecificedInformation)
            {
                return fmt.FormatWith(shortName, GetDisplayValue(mutableVariable.GetValue(element), options), status,
                    mutableVariable.ToolTip);
            }
            return fmt.FormatWith(shortName, GetDisplayValue(mutableVariable.GetValue(element), options), status, fixedFreeParam,
                mutableVariable.ToolTip);
        }

        private void ModelInstanceReportVariablesRecursive(StringBuilder sb, string prefix,
            IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            var reportOptions = reportStrutureOptions.ModelInstanceReportOptions;
            var showVoltageAmpsReactiveUnits = reportOptions.HasFlag(ModelInstanceReportOptions.ShowVoltAmpReactiveUnits);

            // Column widths come from the options, e.g. a name width of 40 gives "     {0,-40} ",
            // so names are left-aligned and padded.
            var nameFormat = "     {0,-" + reportStrutureOptions.VariableOrParameterNameWidth + "} ";
            var valueFormat = "{1,-" + reportStrutureOptions.VariableOrParameterValueWidth + "} ";

            string fmt;
            var showSpecificedInformation = reportStrutureOptions.ModelInstanceReportOptions.HasFlag(ModelInstanceReportOptions.ShowSpecifiedFree);
            // The two flags give four layouts: with units there are seven or eight columns,
            // without them four or five; the Specified? column is added only with
            // ShowSpecifiedFree.
            if(!showSpecificedInformation)
            {
                fmt = showVoltageAmpsReactiveUnits
                    ? nameFormat + valueFormat + "{2,-9} {3,-9} {4,-14} {5,-25} {6}"
                    : nameFormat + valueFormat + "{2,-25} {3}";
            }
            else
            {
                fmt = showVoltageAmpsReactiveUnits
                    ? nameFormat + valueFormat + "{2,-9} {3,-9} {4,-14} {5,-20} {6,-15} {7}"
                    : nameFormat + valueFormat + "{2,-20} {3, -15} {4}";
            }

            // The title row uses the same format and column count as the data rows so they line
            // up.
            if (showVoltageAmpsReactiveUnits)
            {
                if(!showSpecificedInformation)
                {
                    sb.AppendLine(fmt.FormatWith("Variable", "Value", "Min", "Max", "VarTypeAttr",
                        "SolvedStatus", "Message"));
                }
                else
                {
                    sb.AppendLine(fmt.FormatWith("Variable", "Value", "Min", "Max", "VarTypeAttr",
                        "SolvedStatus", "Specified?", "Message"));
                }
            }
            else
            {
                if(!showSpecificedInformation)
                {
                    sb.AppendLine(fmt.FormatWith("Variable", "Value", "SolvedStatus", "Message"));
                }
                else
                {
                    sb.AppendLine(fmt.FormatWith("Variable", "Value", "SolvedStatus", "Specified?", "Message"));
                }
            }

            var variables = new SortedDictionary<string, ValueTuple<IVariableInstance, int>>();
            GetSortedVariables(this, variables);

            // Variable rows use this instance's own simulation, not the one given to
            // ModelInstanceReport.
            ISimulation simulation = GetSimulation();

            foreach (var pair in variables)
            {
                // Each row's name is the key passed through StringRight with the prefix returned
                // by the equations section.
                var shortName = pair.Key.StringRight(prefix);
                var variable = pair.Value;
                sb.AppendLine(FormatWithVarTypeValueSolvedStatusWithError(fmt, shortName, variable, reportStrutureOptions, simulation));
            }
        }

        /// <summary>
        /// Hidden-value rows show only the name, type attribute, solved status and tooltip,
        /// matching the four-column format of the hidden variables section.
        /// </summary>
        private static string FormatWithVarTypeAndSolveStatus(string fmt, string shortName, ValueTuple<IVariableInstance, int> variable)
        {
            // Alias the fields from the ValueTuple
            var mutableVariable = (VariableWrapper)variable.Item1;
            var element = variable.Item2;

            // Get the rest of the ValueTuple with local variables.
            var status = mutableVariable.VariableRef.GetArrayElement(element).SolvedStatus;
            var revType = mutableVariable.VarTypeAttribute;

            return fmt.FormatWith(shortName, revType, status,
                mutableVariable.ToolTip);
        }

        private void ModelInstanceReportHiddenVariablesRecursive(StringBuilder sb, string prefix,
            IModelInstanceReportStructureOptions reportStrutureOptions)
        {
            var variables = new SortedDictionary<string, ValueTuple<IVariableInstance, int>>();
            GetSortedVariables(this, variables);

            // This layout ignores the option flags and uses only the name width from the options.
            var fmt = "     {0,-" + reportStrutureOptions.VariableOrParameterNameWidth + "} " 
                + "{1,-14} {2,-25} {3}";

            sb.AppendLine(fmt.FormatWith("Variable", "VarTypeAttr", 
                "SolvedStatus", "Message"));

            foreach (var pair in variables)
            {
                var shortName = pair.Key.StringRight(prefix);
                var variable = pair.Value;
                sb.AppendLine(FormatWithVarTypeAndSolveStatus(fmt, shortName, variable));
            }
        }

        /// <summary>
        /// Parameter rows reuse the variable layouts: with units the Min, Max and type attribute
        /// columns are left blank, and the message column is always empty.
        /// </summary>
        private static string FormatWithSolvedStatusErrorMessage(string fmt, string shortName, IParameterInstance param, IModelInstanceReportStructureOptions options)
        {
            var reportOptions = options.ModelInstanceReportOptions;

            // The status is always the default value, since GetSolvedStatus ignores the parameter.
            SolvedStatusReason status = GetSolvedStatus(param);


            if (reportOptions.HasFlag(ModelInstanceReportOptions.ShowVoltAmpReactiveUnits))
            {
                // Only Double parameters are converted with the invariant culture and passed
                // through the display rounding; other types are printed as their instance value.
                if(param.LmParameterDataType == LmParameterDataType.Double)
                {
                    return fmt.FormatWith(shortName, GetDisplayValue(Convert.ToDouble(param.InstanceValue, CultureInfo.InvariantCulture), options), string.Empty, string.Empty, string.Empty, status, string.Empty);
                }

                return fmt.FormatWith(shortName, param.InstanceValue, string.Empty, string.Empty, string.Empty, status, string.Empty);
            }

            if (param.LmParameterDataType == LmParameterDataType.Double)
            {
                return fmt.FormatWith(shortName, GetDisplayValue(Convert.ToDouble(param.InstanceValue, CultureInfo.InvariantCulture), options), status, string.Empty);
            }


            return fmt.FormatWith(shortName, param.InstanceValue, status, string.Empty);
        }

        private static string FormatWithSolvedStatus(string fmt, string shortName, IParameterInstance param)
        {
            var status = GetSolvedStatus(param);
             
            // The value and message columns are left empty, so hidden parameter rows show only the
            // name and status.
            return fmt.FormatWith(shortName, string.Empty, status, string.Empty);
        }

        #region GetMethods

        /// <summary>
        /// Parameters carry no solved status, so the default status is returned for every parameter.
        /// </summary>
        private static SolvedStatusReason GetSolvedStatus(IParameterInstance parameter)
        {
            return default(SolvedStatusReason);
        }

        /// <summary>
        /// Rounding to remove the last few bits from the mantissa so that the unit tests are less likely to fail in
        /// the presence of platform arithmetic differences.  This should not be necessary once we have a proper 
        /// "matching" unit test utility.
        /// </summary>
        private static string GetDisplayValue(double value, IModelInstanceReportStructureOptions options)
        {
            var reportOptions = options.ModelInstanceReportOptions;
            // Rounding applies only with RoundModeInstanceDisplayValues; otherwise the value is
            // written in full with the invariant culture.
            if (reportOptions.HasFlag(ModelInstanceReportOptions.RoundModeInstanceDisplayValues))
            {
                // Magnitudes up to 1e-8 are written as "0", e.g. 3e-9 and -1e-8 both give "0".
                if (Math.Abs(value) <= 1e-8)
                    return "0";

                // Other values use the options' number format, e.g. "G3" turns 0.123456 into
                // "0.123".
                return value.ToString(options.ValueNumberFormat, CultureInfo.InvariantCulture);
            }

            return value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
