using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.Resources;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor
{
    /// <summary>
    /// Processor to parse CSV pasted from excel into Variable records
    /// </summary>
    [Export(typeof(ICopyPasteProcessor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CopyPasteCSVProcessor : CopyPasteProcessor
    {
        // Constants
        private const string NameColumn = "Name";
        private const string ValueColumn = "Value";
        private const string UomColumn = "UOM";

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyPasteCSVProcessor"/> class.
        /// </summary>
        [ImportingConstructor]
        public CopyPasteCSVProcessor(ISimulationManager simulationManager)
           : base(simulationManager)
        {
        }

        /// <summary>
        /// The processor type which is being handled by this processor
        /// </summary>
        public override string ProcessorType
        {
            get { return "MiniPI"; }
        }

        /// <summary>
        /// Extract a copy of data to be pasted later.
        /// This switches as required between the value-only format and the full value-format+UOM.
        /// </summary>
        /// <param name="simObjectNamesCollection">The sim object names collection.</param>
        /// <param name="copyValuesOnly">if set to <c>true</c> [copy values only].</param>
        /// <param name="extraFields">If true, the field set status (Specified, Calculated etc.) of the Variable/Parameter is also copied.</param>
        /// <returns>
        /// The finalized csv content.
        /// </returns>
        internal override string ExtractCopyData(string[] simObjectNamesCollection, bool copyValuesOnly, string[] extraFields = null)
        {
            // Current flowsheet
            IFlowsheet mainFlowsheet = Simulation.MainIFlowsheet;

            string commonPrefix;
            int commonPrefixLength;
            string recData;
            StringBuilder sbRecords;

            // Determine prefix string to remove from begining of each variable/param name
            // in the simObjectNamesCollection array:
            commonPrefix = GetCommonPrefix(simObjectNamesCollection);
            // The first two dotted parts are simulation name and flowsheet name; +2 covers the dot
            // after each. Example: "S1" and "F" give 5 characters removed from "S1.F.Pump.Out.".
            commonPrefixLength = Simulation.Name.Length + mainFlowsheet.Name.Length + 2;        // allow for 2 dots
            // This assumes the common prefix reaches past the simulation and flowsheet names; a
            // shorter prefix makes Substring throw.
            commonPrefix = commonPrefix.Substring(commonPrefixLength, commonPrefix.Length - commonPrefixLength);

            // Collect the string of copied data:
            sbRecords = new StringBuilder();

            // Done under this one lock as a guarantee against other incoming UoW's:
            using (new RequiredSimLocker(Simulation, true))
            {
                foreach (string simObjectName in simObjectNamesCollection)
                {
                    // Filter the shown Variable/Parameter objects only (this is why UpdateListSelection must be called before calling this method)
                    // Is it a valid name syntax?  Also is it for this SIM model etc.?
                    if (!SimObjectNameParser.IsValidSimObjectNameFormat
                        (mainFlowsheet.Owner.Name + "." + mainFlowsheet.Name, simObjectName))
                    {
                        // Names that do not belong to this simulation's main flowsheet produce no
                        // line at all.
                        continue;
                    }

                    // Get record entry for the current Variable/Parameter:
                    recData = ProcessValueCopy(simObjectName, mainFlowsheet, copyValuesOnly, commonPrefix.Length, extraFields);

                    if (recData != null)
                    {
                        // Each record is preceded by a newline, and the leading one is trimmed at
                        // the end so the header, when present, joins the first record.
                        sbRecords.Append('\n');
                        sbRecords.Append(recData);
                    }
                }
            }

            StringBuilder sb;
            if (!copyValuesOnly)
            {
                // Header is only applicable when copying UOM values, not numbers only.
                List<string> header = new List<string>();
                // The first header cell holds the shared prefix without its trailing dot; the rows
                // leave that column for the Specified/Calculated state.
                header.Add(commonPrefix.TrimEnd(new char[] { '.' }));
                header.Add(NameColumn);
                header.Add(ValueColumn);
                header.Add(UomColumn);
                // The extra field names are added to the header as given, while a row gets one
                // extra cell only when SpecSet is among them, so other names leave header and rows
                // out of step.
                header.AddRange(extraFields ?? System.Array.Empty<string>());
                sb = new StringBuilder(GetRecord(header.ToArray()));
                sb.Append(sbRecords);
            }
            else
            {
                sb = sbRecords;
            }

            // Removing only the leading separator keeps blank records in their place.
            string result = sb.ToString();
            return result.Length > 0 && result[0] == '\n' ? result.Substring(1) : result;
        }

        /// <summary>
        /// Gets the common prefix.
        /// </summary>
        /// <param name="strings">The strings.</param>
        /// <returns></returns>
        public static string GetCommonPrefix(string[] strings)
        {
            if (strings == null || strings.Length == 0)
            {
                return string.Empty;
            }

            string firstString = strings[0];

            // A single name has nothing to be compared against, so its prefix ends at its last
            // dot; with no dot, or a dot only at index 0, it is empty.
            if (strings.Length == 1)
            {
                // Only one value, so there's nothing to compare. Use up to the last dot in that value as the prefix.
                int indexOf = firstString.LastIndexOf('.');
                if (indexOf <= 0)
                {
                    return string.Empty;
                }

                return firstString.Substring(0, indexOf + 1);
            }

            int minLength = strings.Min(s => s.Length);
            int matchingCharacterCount = 0; // record number of matching characters for all strings
            int lastDotIndex = -1; // hold last dot index

            // Comparison ignores case, but the prefix is cut from the first string, so its own
            // casing is kept.
            for (int i = 0; i < minLength; i++)
            {
                char currentChar = char.ToUpperInvariant(firstString[i]);

                if (!strings.All(s => char.ToUpperInvariant(s[i]) == currentChar))
                {
                    break;
                }

                if (currentChar == '.')
                {
                    lastDotIndex = i;
                }

                ++matchingCharacterCount;
            }

            // The prefix always stops at a dot, so a partly shared segment is never cut in half.
            // Example: "A.B.Xa" and "A.B.Xb" give "A.B.".
            if (matchingCharacterCount == 0 || lastDotIndex == -1)
            {
                return string.Empty;
            }

            return firstString.Substring(0, lastDotIndex + 1);
        }

        /// <summary>
        /// Process Value copy record.
        /// </summary>
        /// <param name="simObjectName">Name of the sim object.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        /// <param name="copyValuesOnly">if set to <c>true</c> [copy values only].</param>
        /// <param name="prefixLength">Length of the drop tag/the prefix.</param>
        /// <param name="extraFields">The extra fields.</param>
        /// <returns>
        /// The formatted string.
        /// </returns>
        private string ProcessValueCopy(string simObjectName, IFlowsheet mainFlowsheet, bool copyValuesOnly, int prefixLength, string[] extraFields)
        {
            bool hasSpecSetField = HasSpecSet(extraFields);
            // Extract varParamName (potentially with array element) and the array element and remove the array element from the name.
            string varParamNameOnly = SimObjectNameParser.GetArrayElementAndVarParamName(simObjectName, mainFlowsheet.Owner.Name, mainFlowsheet.Name, out string arrayElementName);

            // Look up the owning model instance, or failing that a connector with that name.
            string instanceName = varParamNameOnly.Split('.')[0];
            // A connector is tried when no model instance has this name, since both can own
            // variables and parameters.
            IModelInstance instance = mainFlowsheet.FindModelInstance(instanceName) ?? mainFlowsheet.FindConnectorByName(instanceName);
            if (instance is not null)
            {
                // Now find that Variable/Parameter object using the FindParameter/FindVariable methods, which performs
                // a simpler search (arrays must be dealt with separately).
                IParameterInstance parameter = mainFlowsheet.FindParameter(varParamNameOnly);
                // Parameters are tried first, and only names that are not parameters are looked up
                // as variables.
                return parameter is not null
                    ? GetParameterRecord(parameter, varParamNameOnly, arrayElementName, copyValuesOnly, hasSpecSetField, prefixLength)
                    : GetVariableRecord(varParamNameOnly, arrayElementName, mainFlowsheet, instance, copyValuesOnly, hasSpecSetField, prefixLength);
            }
            else
            {
                // It's possible the object was not found (i.e. if it was a child of a child e.g. "SIM1.3.CTRLCP1.PID1").. in this case,
                // return an empty record.
                if (copyValuesOnly)
                {
                    return GetRecord(new string[] { string.Empty });
                }
                // Unresolved names still make a row with their name and blank cells, so pasted
                // rows stay in line with the selection.
                return hasSpecSetField
                    ? GetRecord(new string[] { string.Empty, varParamNameOnly, string.Empty, string.Empty, string.Empty })
                    : GetRecord(new string[] { string.Empty, varParamNameOnly, string.Empty, string.Empty });
            }
        }

        /// <summary>
        /// Gets the variable record.
        /// </summary>
        /// <param name="varParamName">Name of the variable parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <param name="mainFlowsheet">The main flowsheet.</param>
        /// <param name="modelInstance">ModelInstance that owns the variable.</param>
        /// <param name="copyValuesOnly">if set to <c>true</c> [copy values only].</param>
        /// <param name="hasSpecSetField">Indicates whether it also requires to fetch Spec Set information of Variable, Property, or Parameter.</param>
        /// <param name="prefixLength">Length of the drop tag/the prefix.</param>
        /// <returns>The formatted string.</returns>
        private string GetVariableRecord(string varParamName, string arrayElementName, IFlowsheet mainFlowsheet, IModelInstance modelInstance, bool copyValuesOnly, bool hasSpecSetField, int prefixLength)
        {
            IVariableInstance variable = mainFlowsheet.FindVariable(varParamName);
            if (variable != null)
            {
                return GetVariableRecord(variable, varParamName, arrayElementName, copyValuesOnly, hasSpecSetField, prefixLength);
            }

            // Not Found
            if (copyValuesOnly)
            {
                return GetRecord(new string[] { string.Empty });
            }
            // The blank row has the same column count as a filled row so later columns stay
            // aligned.
            return hasSpecSetField
                ? GetRecord(new string[] { string.Empty, varParamName, string.Empty, string.Empty, string.Empty })
                : GetRecord(new string[] { string.Empty, varParamName, string.Empty, string.Empty });
        }

        /// <summary>
        /// Gets the variable record.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="varParamName">Name of the variable parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <param name="copyValuesOnly">if set to <c>true</c> [copy values only].</param>
        /// <param name="hasSpecSetField">Indicates whether it also requires to fetch Spec Set information of Variable, Property, or Parameter.</param>
        /// <param name="prefixLength">Length of the drop tag/the prefix.</param>
        /// <returns>The formatted string.</returns>
        private string GetVariableRecord(IVariableInstance variable, string varParamName, string arrayElementName, bool copyValuesOnly, bool hasSpecSetField, int prefixLength)
        {
            string varName = GetVarParamName(variable, varParamName, arrayElementName, prefixLength);
            object varValue = GetVarParamValue(variable, arrayElementName, variable.Value);
            // The value is parsed with invariant culture and written back with it, so the decimal
            // point does not follow the server locale.
            string displayValue = GetConvertedValue(variable.DisplayUnits, variable.InternalUnit, double.Parse(System.Convert.ToString(varValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), variable.VarType).ToString(CultureInfo.InvariantCulture);
            string specState = variable.IsSpecifiedInMode(Simulation.CurrentSimulationMode) ? StringResources.Specified : StringResources.Calculated;

            if (copyValuesOnly)
            {
                return GetRecord(new string[] { displayValue });
            }
            // Spec set appears only with the full format; the values-only format never carries
            // state or units.
            return hasSpecSetField
                ? GetRecord(new string[] { specState, varName, displayValue, variable.DisplayUnits, string.Format("Set {0}", variable.GetSpecSetInMode(Simulation.CurrentSimulationMode)) })
                : GetRecord(new string[] { specState, varName, displayValue, variable.DisplayUnits });
        }

        /// <summary>
        /// Gets the parameter record.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="varParamName">Name of the variable parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <param name="copyValuesOnly">if set to <c>true</c> [copy values only].</param>
        /// <param name="hasSpecSetField">Indicates whether it also requires to fetch Spec Set information of Variable, Property, or Parameter.</param>
        /// <param name="prefixLength">Length of the drop tag/the prefix.</param>
        /// <returns>The formatted string.</returns>
        private static string GetParameterRecord(IParameterInstance parameter, string varParamName, string arrayElementName, bool copyValuesOnly, bool hasSpecSetField, int prefixLength)
        {
            string varName = GetVarParamName(parameter, varParamName, arrayElementName, prefixLength);
            object varValue = GetVarParamValue(parameter, arrayElementName, parameter.InstanceValue);
            // Only measured parameters take a unit conversion; the others are copied as their raw
            // text, and a null value gives an empty cell.
            string displayValue = parameter.GetParameterDataType() == ParameterType.Measured
                ? GetConvertedValue(parameter.DisplayUnits, parameter.InternalUnit, double.Parse(System.Convert.ToString(varValue, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture), parameter.LmParameterType.ParameterType).ToString(CultureInfo.InvariantCulture)
                : varValue != null ? varValue.ToString() : string.Empty;

            if (copyValuesOnly)
            {
                return GetRecord(new string[] { displayValue });
            }
            // Parameters leave the state and spec set cells empty, since neither is read for them
            // here.
            return hasSpecSetField
                ? GetRecord(new string[] { string.Empty, varName, displayValue, parameter.DisplayUnits, string.Empty })
                : GetRecord(new string[] { string.Empty, varName, displayValue, parameter.DisplayUnits });
        }

        /// <summary>
        /// Gets the record.
        /// </summary>
        /// <param name="fields">The fields.</param>
        /// <returns>The joined string.</returns>
        private static string GetRecord(params string[] fields)
        {
            return string.Join("\t", fields);
        }

        /// <summary>
        /// Gets the variable parameter value.
        /// </summary>
        /// <param name="varParam">The variable parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <param name="value">The value.</param>
        /// <returns>The value.</returns>
        private static object GetVarParamValue(ITrackable varParam, string arrayElementName, object value)
        {
            // Array elements are looked up by name; scalars keep the value passed in. A failed
            // parameter lookup leaves value set by TryGetArrayElementValue.
            if (!varParam.IsScalar)
            {
                var varInstance = varParam as IVariableInstance;
                if (varInstance is not null)
                {
                    // Variable
                    value = varInstance.GetArrayElementValue(arrayElementName);
                }
                else if (varParam is IParameterInstance paramInstance)
                {
                    // Parameter
                    paramInstance.TryGetArrayElementValue(arrayElementName, out value);
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the name of the variable parameter.
        /// </summary>
        /// <param name="varParam">The variable parameter.</param>
        /// <param name="varParamName">Name of the variable parameter.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <param name="prefixLength">Length of the drop tag/the prefix.</param>
        /// <returns>The formatted string.</returns>
        private static string GetVarParamName(ITrackable varParam, string varParamName, string arrayElementName, int prefixLength)
        {
            string varName;

            // Remove drop name (TAG).MODEL part from the name.
            string temp = varParamName;
            // The prefix length must not exceed the name length, or Substring throws.
            varName = temp.Substring(prefixLength, temp.Length - prefixLength);

            if (!varParam.IsScalar)
            {
                // Array elements are shown as name[element] so each one is told apart.
                varName = varName + "[" + arrayElementName + "]";
            }

            return varName;
        }

        /// <summary>
        /// Gets the converted value (from internal units to display units).
        /// </summary>
        /// <param name="displayUnit">The target unit.</param>
        /// <param name="internalUnit">The source unit.</param>
        /// <param name="value">The source value.</param>
        /// <param name="varType">The variable type (Pressure, Flowrate etc.)</param>
        /// <returns>Unit converted value.</returns>
        private static double GetConvertedValue(string displayUnit, string internalUnit, double value, string varType)
        {
            // With either unit missing the value is returned unconverted instead of failing.
            if (string.IsNullOrEmpty(displayUnit) || string.IsNullOrEmpty(internalUnit))
            {
                return value;
            }

            return UomConverter.Convert(displayUnit, internalUnit, value, varType);
        }

        /// <summary>
        /// Check if the output should include an extra Spec Set field.
        /// </summary>
        /// <param name="extraFields">The extra fields.</param>
        /// <returns>True when Spec Set field is to be included.</returns>
        public static bool HasSpecSet(string[] extraFields)
        {
            return extraFields != null && extraFields.Contains("SpecSet", System.StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Processes the pasted data into the SimCentralSimulation
        /// </summary>
        /// <param name="selectedSimObjectNames">The source objects' names.</param>
        /// <param name="pastedValues">The pasted values.</param>
        internal override void PasteData(string selectedSimObjectNames, IReadOnlyDictionary<PasteFormat, string> pastedValues)
        {
            selectedSimObjectNames.ThrowIfStringNullOrEmptyArgument(nameof(selectedSimObjectNames));
            pastedValues.ThrowIfNullArgument(nameof(pastedValues));
            AssertUtilities.IsTrue(pastedValues.ContainsKey(PasteFormat.CSV));

            string[] rowValues;

            rowValues = CollectCopiedValues(pastedValues);

            string[] simObjectCollection = selectedSimObjectNames.Split(',');

            int iCount = 0;
            // Pasted rows are matched to selected names by position; extra names beyond the pasted
            // rows are ignored.
            foreach (var simObjectName in simObjectCollection.Take(rowValues.Length))
            {
                // Filter the shown Variable/Parameter objects only (this is why UpdateListSelection must be called before calling this method)
                // Is it a valid name syntax?  Also is it for this SIM model etc.?
                if (!SimObjectNameParser.IsValidSimObjectNameFormat
                    (Simulation.MainIFlowsheet.Owner.Name + "." + Simulation.MainIFlowsheet.Name, simObjectName))
                {
                    // The row counter still moves on for a skipped name, keeping each later name
                    // on its own pasted row.
                    iCount++;
                    continue;
                }
                // Only the first tab-separated cell of each row is written back; any further
                // columns are ignored.
                string[] value = rowValues[iCount].Split('\t');

                ProcessValueUpdate(simObjectName, value[0], Simulation);
                iCount++;
            }
        }

        /// <summary>
        /// Collects the copied values.
        /// </summary>
        /// <param name="pastedValues">The pasted values.</param>
        /// <returns>Value area string.</returns>
        protected virtual string[] CollectCopiedValues(IReadOnlyDictionary<PasteFormat, string> pastedValues)
        {
            // Lines are split on newline only, so a trailing carriage return from spreadsheet text
            // stays on the last cell.
            return pastedValues[PasteFormat.CSV].Split(new char[] { '\n' });
        }

        /// <summary>
        /// Processes the pasted value and updates it when the value changed is the value of a variable or a structure.
        /// </summary>
        /// <param name="simObjectName">The source object's name.</param>
        /// <param name="value">The value.</param>
        /// <param name="simulation">The simulation.</param>
        private void ProcessValueUpdate(string simObjectName, string value, ISimulationInternal simulation)
        {
            // Current flowsheet
            IFlowsheet mainFlowsheet = simulation.MainIFlowsheet;

            // Extract varParamName (potentially with array element) and the array element and remove the array element from the name.
            string varParamNameOnly = SimObjectNameParser.GetArrayElementAndVarParamName (simObjectName, simulation.Name, mainFlowsheet.Name, out string arrayElementName);

            // A name is updated as a parameter when one is found and otherwise handed on as a
            // variable, the same order used when copying.
            IParameterInstance parameter = mainFlowsheet.FindParameter(varParamNameOnly);
            if (parameter is not null)
            {
                UpdateParameter(value, arrayElementName, parameter);
            }
            else
            {
                VariableHelpers.UpdateVariableValue(varParamNameOnly, value, arrayElementName, simulation);
            }
        }

        /// <summary>
        /// Updates the parameter.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="arrayElementName">Name of the array element.</param>
        /// <param name="parameter">The parameter.</param>
        protected virtual void UpdateParameter(string value, string arrayElementName, IParameterInstance parameter)
        {
            ParameterHelpers.UpdateParameterValue(value, parameter, arrayElementName, Simulation, true);
        }

    }
}
