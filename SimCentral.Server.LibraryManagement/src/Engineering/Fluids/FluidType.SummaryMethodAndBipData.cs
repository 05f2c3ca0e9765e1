/*
 * Builds the per-component data shown for a fluid type: summary rows, constant-property tables
 * with formatted tooltips, and method and BIP data serialized to JSON. GetCompIndexes maps
 * requested component names to column indexes of the thermo data, ordered by each component's
 * SequenceId, and names it cannot match are skipped. PopulateNewMethodData clears the per-method
 * JSON caches before filling method and BIP JSON for the first method in the thermo data's list.
 * BIP data comes from GetBinaryParameterInfo, whose FillBipData picks a Henry, alpha, eNRTL or
 * general path from the method name and filters components by the equilibrium display settings.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.ThermoData;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    /// <summary>
    /// A fluid type
    /// </summary>
    public partial class FluidType : FluidComponentBase, IFluidType
    {
        /// <summary>
        /// returns the summary property of the Fluid type for the given Thermo data
        /// </summary>
        /// <param name="thermoDataInterface"></param>
        /// <param name="toolTips">Component specific tooltips</param>
        /// <param name="compNames">orderd list of component names </param>
        /// <returns>returns the summary property of the Fluid type for the given Thermo data</returns>
        [NotNull]
        internal IReadOnlyList<SummaryProperty> GetSummaryProperty([NotNull] IThermoData thermoDataInterface, IList<string> toolTips, IEnumerable<string> compNames)
        {
            //Get constant Properties data
            var summary = thermoDataInterface.GetConstantPropertySummary();

            // Item3 is the attributes array of the summary tuple; its length sets the list's
            // capacity.
            var summaryList = new List<SummaryProperty>(summary.Item3.Length);
            // With no attribute entries there is nothing to index into, so an empty list is
            // returned before any component lookup.
            if (summary.Item3.Length < 1)
            {
                return summaryList;
            }

            // Each pair holds the component's position in the SequenceId-ordered list, or -1 with
            // an empty name when the requested name is not in this fluid type.
            var orderedCompIndexes = GetCompIndexes(compNames);

            foreach (var orderedCompIndex in orderedCompIndexes)
            {
                var index = orderedCompIndex.Item1;
                var compName = orderedCompIndex.Item2;

                // Unmatched names (index -1) add no row, so the result can be shorter than
                // compNames.
                if (index > -1)
                {
                    // The match is case-insensitive, the same as the dictionary in GetCompIndexes,
                    // so any name that got a valid index is found here.
                    var comp = this.AllFluidComponentDictionary.First(b => b.Name.Equals(compName, StringComparison.OrdinalIgnoreCase));
                    if (comp.CompType == FluidComponentCompTypes.CommonComponent)
                    {
                        // Common components get the editable attribute list and are flagged as
                        // user components; all other types take the defaults of null and false.
                        AddSummaryProperty(summary, summaryList, index, compName, comp, summaryEditableAttributes, true);
                    }
                    else
                    {
                        AddSummaryProperty(summary, summaryList, index, compName, comp);
                    }
                }
            }

            return summaryList;
        }

        #region Private methods

        private void AddSummaryProperty((string[] names, string[] casNumbers, int[] attributes, string[] formulas) summary, List<SummaryProperty> summaryList, int index, string compName, IFluidComponent comp, IList<string> editableAttributes = null, bool userComponent = false)
        {
            // Only the attribute value comes from the thermo summary at the component's column;
            // full name, bank, CAS number and formula come from the component itself.
            var summaryProperty = new SummaryProperty(
                compName,
                comp.FullName,
                comp.Bank,
                comp.CasNum,
                summary.attributes[index],
                comp.Formula,
                false,
                editableAttributes,
                userComponent);
            summaryList.Add(summaryProperty);
        }

        /// <summary>
        /// Returns one ConstantProperty per matched component, holding every row of that
        /// component's column in the thermo data's constants and validity arrays.
        /// </summary>
        [NotNull]
        internal IReadOnlyList<ConstantProperty> GetConstantPropertyValues(
            [NotNull] IThermoData thermoDataInterface,
            ConstantPropertyType propertyType,
            IEnumerable<string> compNames,
            IList<string> toolTips,
            IList<string> headers)
        {
            // Get the constant property values
            var (constants, validity) = thermoDataInterface.GetConstantPropertyValues(propertyType);

            // Construct a list to return to the caller
            var numRows = constants.GetLength(0);
            // The constants array is indexed [row, component], so rows times columns bounds the
            // number of values.
            var constantProperties = new List<ConstantProperty>(constants.GetLength(1) * numRows);

            var orderedCompIndexes = GetCompIndexes(compNames);

            foreach (var orderedCompIndex in orderedCompIndexes)
            {
                var index = orderedCompIndex.Item1;
                var compName = orderedCompIndex.Item2;

                if (index > -1)
                {
                    var comp = this.AllFluidComponentDictionary.First(b => b.Name.Equals(compName, StringComparison.OrdinalIgnoreCase));
                    // The component's own Name is used rather than the requested name, so output
                    // carries the stored casing.
                    var endNpompName = comp.Name;
                    var constantValues = new List<double?>(numRows);
                    var validValues = new List<bool>(numRows);
                    var toolTipList = new List<string>(numRows);

                    // Only the text after the first ':' in the bank is shown; with no ':' the
                    // whole bank is kept. For example "A:B:C" gives "B:C".
                    var separatorIndex = comp.Bank.IndexOf(':');

                    var userHasMade = separatorIndex == -1 ? comp.Bank : comp.Bank.Substring(separatorIndex + 1);

                    // toolTips and headers are read by row, so each must have at least numRows
                    // entries.
                    for (var row = 0; row < numRows; row++)
                    {
                        var value = constants[row, index];
                        var valid = validity[row, index];

                        constantValues.Add(value);
                        validValues.Add(valid);
                        // userOverrideMap is false, so the row's tooltip text is used as the
                        // property name without a lookup in OverrideAttributes. The validity flag
                        // is passed as the status argument.
                        toolTipList.Add(FormatTooltip(endNpompName, userHasMade, toolTips[row], headers[row], valid, false));
                    }

                    var constantProperty = new ConstantProperty(
                        endNpompName,
                        constantValues,
                        validValues,
                        toolTipList,
                        true);
                    constantProperties.Add(constantProperty);
                }
            }
            return constantProperties;
        }

        /// <summary>
        /// Forms the tooltip for constantPropertyValues and phyConPropParameters
        /// </summary>
        /// <param name="compName">Component Name</param>
        /// <param name="bank">Component bank</param>
        /// <param name="property">Property Name</param>
        /// <param name="header">Column header</param>
        /// <param name="status">Is it set by the user</param>
        /// <returns>returns the formated tooltip</returns>
        public static string FormatTooltip(string compName, string bank, string property, string header, bool status, bool userOverrideMap = true)
        {

            // Without the override map the property text is used as it stands.
            string updatedHeaderName = property;
            if (userOverrideMap)
            {
                // A reverse lookup: the entry whose value equals the property supplies its key as
                // the name; when none matches, the key of the default pair is used.
                var tuple = OverrideAttributes.FirstOrDefault(x => x.Value == property);
                updatedHeaderName = tuple.Key;
            }
            // The first three lines are the source (either "Set by User" or the bank), the
            // component name and the property name, each ending in a newline.
            var setByUser = string.Format(CultureInfo.InvariantCulture, "{0}\n{1}\n{2}\n", status ? "Set by User" : bank, compName, updatedHeaderName);

            // A header containing '^' keeps its parenthesized part, parentheses included; for
            // example "A (1/K^2)" adds "(1/K^2)". Such headers are expected to contain '('.
            if (StringUtilities.Contains(header, '^'))
            {
                var index = header.IndexOf('(');
                var superscript = header.Substring(index);
                // "{0}" is left as a composite-format placeholder in the returned string, to be
                // filled with the value later.
                return setByUser + "{0} " + superscript;
            }

            // The molecular weight header has no unit text of its own, so kg/kmol is supplied.
            if (header.Equals("MW", StringComparison.OrdinalIgnoreCase))
            {
                return setByUser + "{0} kg/kmol";
            }

            //// Extract the (units) from the header
            var match = Regex.Match(header, @"\((?<uom>.+)\)");
            // The capture runs from the first '(' to the last ')', so "Tc (K)" gives "K" without
            // parentheses.
            if (match.Success)
            {
                var uom = match.Groups["uom"].Value;
                return setByUser + "{0} " + uom;
            }

            // Headers with no recognized unit get only the placeholder.
            return setByUser + "{0}";
        }

        /// <summary>
        /// Gets UOM description of the propUnit.
        /// </summary>
        /// <param name="propUnit">Unit of property</param>
        /// <param name="propBasis"> property basis</param>
        /// <returns> UOM description</returns>
        internal static string GetPropUnitDescs(PropUnit propUnit, PropBasis propBasis)
        {
            // The unit text is the description attached to the PropUnit enum value.
            string uomDescription = ExtensionMethods.GetDescription(propUnit);

            // On a mole basis, mass units are turned into molar ones; other bases return the
            // description unchanged.
            if (propBasis == PropBasis.Mole)
            {
                string uomMetricMole = uomDescription;
                // "kg" is checked first so that "kJ/kg" becomes "kJ/kmol" rather than having its g
                // replaced on its own.
                if (uomDescription.Contains("kg"))
                {
                    uomMetricMole = uomDescription.Replace("kg", "kmol");
                }
                else if (StringUtilities.Contains(uomDescription, 'g'))
                {
                    // Every 'g' in the text is replaced, so "g/cm3" becomes "mol/cm3".
                    uomMetricMole = uomDescription.Replace("g", "mol");
                }

                // Applied after either branch, so "Btu/lb" becomes "Btu/lbmol".
                return uomMetricMole.Replace("lb", "lbmol");
            }

            return uomDescription;
        }

        /// <summary>
        /// Retrieves the indexes of the passed list of components, that is provided by the equipment, into the complete compnentList of this fluid type.
        /// </summary>
        /// <param name="compNames">The ordered list of component names, that could be subset or superset of the components in this FluidType.</param>
        /// <returns>The list of ValueTuples containing index intstead this fluid type and the componentName.</returns>
        internal IEnumerable<(int, string)> GetCompIndexes(IEnumerable<string> compNames)
        {
            // The counter is captured by the ToDictionary value selector and advances once per
            // component in SequenceId order, giving 0-based positions. It is set again each time
            // the sequence is enumerated, because the iterator body reruns.
            int index = 0;

            // Names are compared case-insensitively, and ToDictionary throws if two components
            // share a name under that comparison.
            var compData = this.AllFluidComponentDictionary
                .OrderBy(b => b.SequenceId)
                .ToDictionary(b => b.Name, _ => index++, StringComparer.OrdinalIgnoreCase);

            foreach (var compName in compNames)
            {
                // For components A (SequenceId 2) and B (SequenceId 1), asking for "a" and "X"
                // yields (1, "a") and (-1, ""); a matched name is returned with the caller's
                // casing.
                yield return compData.TryGetValue(compName, out var componentIndex) ? (componentIndex, compName) : (-1, string.Empty);
            }
        }
        #endregion Private methods

        ///<inheritdoc/>
        public string[] GetMethodEquations(string methodName)
        {
            // The helper is disposed when the block ends; the thermo data is fetched for this
            // fluid type.
            using (IThermoDataHelper thermoDataHelper = new ThermoDataHelper())
            {
                var thermoDataInterface = thermoDataHelper.GetThermoData(this);
                if (thermoDataInterface != null)
                {
                    // The index is passed on even when the method name is not found in the method
                    // list.
                    var methodIndex = GetMethodIndex(methodName, thermoDataInterface);
                    return thermoDataInterface.GetMethodEquations(methodIndex);
                }
            }

            // Reached only when no thermo data is available for this fluid type.
            return Array.Empty<string>();
        }

        ///<inheritdoc/>
        public string[] GetCorrelationEquations(int correlationNumber)
        {
            using (IThermoDataHelper thermoDataHelper = new ThermoDataHelper())
            {
                var thermoDataInterface = thermoDataHelper.GetThermoData(this);
                if (thermoDataInterface != null)
                {
                    // The correlation number is passed straight to the thermo data with no range
                    // check here.
                    return thermoDataInterface.GetComponentCorrelationEquation(correlationNumber);
                }
            }

            return Array.Empty<string>();
        }

        /// <summary>
        /// Resets the method section from the thermo data: the method names, visibility, and cached
        /// JSON for the first method.
        /// </summary>
        internal void PopulateNewMethodData(IThermoData thermoDataInterface)
        {
            AssertUtilities.IsNotNull(thermoDataInterface, "IThermoData should not be null");

            var methodListFromCore = thermoDataInterface.MethodList.ToList();
            // The method names are joined with commas, not serialized as JSON.
            var methodListFromCoreInJsonFormat = string.Join(",", methodListFromCore);

            // The section is visible only when the thermo data lists at least one method.
            MethodDataVisibility = methodListFromCore.Any();
            MethodDataSectionMethods = methodListFromCoreInJsonFormat;

            // Both caches must be cleared first, because the populate methods assert that the
            // method name is not already cached.
            fluidTypeMethodDataJsons.Clear();
            fluidTypeBipDataJsons.Clear();

            if (MethodDataVisibility)
            {
                // Only the first method in the list is filled; PopulateNewFluidTypeBipDataJson
                // gets no correlation number, so for eNRTL it produces the aggregate without BIP
                // definitions.
                var defaultMethodNameFromMethodList = methodListFromCore[0];
                PopulateNewFluidTypeMethodDataJson(defaultMethodNameFromMethodList, thermoDataInterface);
                PopulateNewFluidTypeBipDataJson(defaultMethodNameFromMethodList, thermoDataInterface);
            }
        }

        private static int GetMethodIndex(string methodName, IThermoData thermoDataInterface)
        {
            // Callers treat -1 as not found.
            return thermoDataInterface.MethodList.GetIndexOf(methodName);
        }

        private void PopulateNewFluidTypeMethodDataJson(string methodName, IThermoData thermoDataInterface)
        {
            // Adding the same method twice would also make Dictionary.Add throw.
            AssertUtilities.IsFalse(fluidTypeMethodDataJsons.ContainsKey(methodName), "fluidTypeMethodDataJsons should not contain the methodName");

            var methodIndex = GetMethodIndex(methodName, thermoDataInterface);
            // Reset first so that a failed lookup leaves the property empty rather than holding
            // the previous method's JSON.
            FluidTypeMethodDataJson = string.Empty;

            // eNRTL
            if (methodName.Equals("eNRTL", StringComparison.OrdinalIgnoreCase))
            {
                // eNRTL is cached with an empty string and has no summary data; the name match
                // ignores case.
                fluidTypeMethodDataJsons.Add(methodName, FluidTypeMethodDataJson);
                return;
            }

            if (methodIndex > -1)
            {
                // The summary data is a two-dimensional DataSource array, wrapped under the method
                // name before serialization.
                thermoDataInterface.GetSummaryData(methodIndex, out var dataSourceInfo);
                var fluidTypeMethodData = new FluidTypeMethodData(new Dictionary<string, DataSource[,]>
                                                                    {
                                                                        { methodName, dataSourceInfo }
                                                                    });
                var jsonString = new JsonUtil().GetJsonString(fluidTypeMethodData);
                fluidTypeMethodDataJsons.Add(methodName, jsonString);

                FluidTypeMethodDataJson = jsonString;
            }
            else
            {
                // An unknown method is logged only; nothing is cached and the property stays
                // empty.
                LogUtilities.LogError($"{methodName} method not present");
            }
        }

        /// <summary>
        /// correlationNumber is forwarded as the parameter index to GetBinaryParameterInfo; -1
        /// means none.
        /// </summary>
        private void PopulateNewFluidTypeBipDataJson(string methodName, IThermoData thermoDataInterface, int correlationNumber = -1)
        {
            // The check runs before the eNRTL branches, although those branches never add to this
            // cache.
            AssertUtilities.IsFalse(fluidTypeBipDataJsons.ContainsKey(methodName), "fluidTypeBipDataJsons should not contain the methodName");

            var methodIndex = GetMethodIndex(methodName, thermoDataInterface);
            // Reset first so that any early return or failed lookup leaves an empty value.
            FluidTypeBipDataJson = string.Empty;

            var jsonUtil = new JsonUtil();

            /* For Enrtl model, separate column for identification of grey cells are provided. Local coefficients are multidimensional
             * But PropViewFluidType is still not able to process multidimensional column parameters, so those are converted into different columns - these are just deisplayTags
             * Actual backend dependency model has Enrtl local coefficients in multidimensional pair list 
             * Current output handles both multidimensional and nonDimensional (with headers for Bip Def 1 and Bip Def 1 each) */
            if (methodIndex > -1)
            {
                // Stays empty for every method other than eNRTL.
                var propertyList = new List<EnrtlProperty>();

                if (methodName.Equals("ENRTL", StringComparison.OrdinalIgnoreCase))
                {
                    propertyList = GetEnrtlParameters(thermoDataInterface, methodIndex);
                    // Override flags are set from the method's edited grid before either eNRTL
                    // result is serialized.
                    UpdateEnrtlPropertyOverriddenFlags(thermoDataInterface, propertyList, methodIndex);
                    if (correlationNumber == -1)
                    {
                        // with no correlation number; bipThermoData will be of type AggregatedBipThermoData, with no Bip Def data. Else bipThermoData will be of type FluidTypeBipData and will have Bip Def data with other enrtl properties
                        var aggregatedEnrtl = new AggregatedBipThermoData<EnrtlProperty>("eNRTL", propertyList, new Dictionary<string, FluidTypeBinaryParameterInfo>());
                        // This eNRTL result is returned without being added to
                        // fluidTypeBipDataJsons.
                        FluidTypeBipDataJson = jsonUtil.GetJsonString(aggregatedEnrtl);
                        return;
                    }
                }

                // A null result means FillBipData reported failure, and FluidTypeBipDataJson stays
                // empty.
                var binaryParameterInfo = GetBinaryParameterInfo(methodName, thermoDataInterface, correlationNumber);
                if (binaryParameterInfo != null)
                {
                    if (methodName.Equals("ENRTL", StringComparison.OrdinalIgnoreCase))
                    {
                        // With a correlation number, the eNRTL aggregate carries the binary
                        // parameter columns; it is not cached either.
                        var aggregatedEnrtl = new AggregatedBipThermoData<EnrtlProperty>("eNRTL", propertyList, binaryParameterInfo);
                        FluidTypeBipDataJson = jsonUtil.GetJsonString(aggregatedEnrtl);
                        return;
                    }

                    var fluidTypeBipData = new FluidTypeBipData(binaryParameterInfo);
                    FluidTypeBipDataJson = jsonUtil.GetJsonString(fluidTypeBipData);
                    // Only methods other than eNRTL are cached.
                    fluidTypeBipDataJsons.Add(methodName, FluidTypeBipDataJson);
                }
            }
            else
            {
                LogUtilities.LogError($"{methodName} method not present");
            }
        }

        /// <summary>
        /// Updates the IsOverridden flag if there are any SetByUser flags present for that property
        /// If there are no SetByUser flags the IsOverridden is not updated
        /// </summary>
        private static void UpdateEnrtlPropertyOverriddenFlags(IThermoData thermoDataInterface, List<EnrtlProperty> propertiesList, int methodIndex)
        {
            // A property's flag is only ever set to true here; properties with no edited cell keep
            // whatever value they already had.
            foreach (var property in propertiesList)
            {
                var found = false;
                // The fourth element of the tuple is a two-dimensional grid of edited flags for
                // this property's OrderId.
                var (_, _, _, edited, _) = thermoDataInterface.GetAllMethodData(methodIndex, property.OrderId);
                var numRows = edited.GetLength(0);
                var numColumns = edited.GetLength(1);
                for (var i = 0; i < numRows; i++)
                {
                    for (var j = 0; j < numColumns; j++)
                    {
                        if (edited[i, j])
                        {
                            found = true;
                            // Leaves the column loop at the first edited cell; the check below
                            // then leaves the row loop, so each property is scanned only up to its
                            // first edit.
                            break;
                        }
                    }
                    if (found)
                    {
                        property.IsOverridden = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one EnrtlProperty per parameter name reported for the method, in the order
        /// returned.
        /// </summary>
        private static List<EnrtlProperty> GetEnrtlParameters(IThermoData thermoDataInterface,
            int methodIndex)
        {
            var properties = new List<EnrtlProperty>();
            var parameterTypes = thermoDataInterface.GetMethodParameterTypes(methodIndex);

            foreach (var param in parameterTypes)
            {
                // The index is looked up by name in the same list, giving the parameter's
                // position.
                var methodParameterIndex = parameterTypes.GetIndexOf(param);
                // The parse result is discarded; a name that is not a MethodParameterType member
                // leaves type at the enum's default value.
                _ = Enum.TryParse(param, out MethodParameterType type);

                properties.Add(new EnrtlProperty(type, param, methodParameterIndex));
            }

            return properties;
        }

        /// <summary>
        /// Returns null when FillBipData fails; otherwise returns a single entry keyed by the
        /// method name, holding the headers and per-component data.
        /// </summary>
        public Dictionary<string, FluidTypeBinaryParameterInfo> GetBinaryParameterInfo(string methodName, IThermoData thermoDataInterface, int parameterIndex = -1)
        {
            var bipPairParameterData = new Dictionary<string, FluidTypeBipParameterData>();

            var methodIndex = GetMethodIndex(methodName, thermoDataInterface);

            // parameterIndex selects which headers are built, and the same value is passed on to
            // FillBipData.
            IList<PropertyColumnData> headers = AddMethodHeaders(methodIndex, thermoDataInterface, methodName, parameterIndex);

            // Only the column names of the headers are passed to the fill step.
            if (!FillBipData(methodName, thermoDataInterface, bipPairParameterData, parameterIndex, headers.Select(b => b.ColumnName).ToList()))
            {
                return null;
            }

            var columnsList = new FluidTypeBinaryParameterInfo(headers, bipPairParameterData);

            return new Dictionary<string, FluidTypeBinaryParameterInfo>
            {
                { methodName, columnsList }
            };
        }

        /// <summary>
        /// Fills bipData keyed by component name; the checks run in order Henry, then any name
        /// containing "_Alpha", then eNRTL, then the general case.
        /// </summary>
        private bool FillBipData(
            string methodName,
            IThermoData thermoDataInterface,
            Dictionary<string, FluidTypeBipParameterData> bipData,
            int parameterIndex, IList<string> headers)
        {
            // Henry component is handled seperately and lumped first in the matrix.
            if (methodName.Equals("Henry", StringComparison.OrdinalIgnoreCase))
            {
                // All of these paths order components by SequenceId, so rows follow the same order
                // as the indexes from GetCompIndexes.
                var fluidComponentsFromATFL = AllFluidComponentDictionary.OrderBy(b => b.SequenceId).ToList();
                // Non-solutes form the main list and Henry solutes the subset list, and the fill
                // is called with false.
                var mainFluidIdCompList = fluidComponentsFromATFL.FindAll(b => !b.HenrysSolute);        // only the non-henry comps are the mainList
                var subsetFluidIdCompList = fluidComponentsFromATFL.FindAll(b => b.HenrysSolute);       // only the henry comps are the subsetList
                return IterateComponentListAndFillBipData(methodName, thermoDataInterface, mainFluidIdCompList, subsetFluidIdCompList, false, bipData, headers);
            }

            // IMP: This is handled separately as extra columns are added in ("PSRK_Alpha")
            if (StringUtilities.Contains(methodName, "_Alpha", StringComparison.OrdinalIgnoreCase))
            {
                // The alpha path always returns true.
                return IterateComponentListAndFillAlphaData(methodName, thermoDataInterface, bipData, headers);
            }

            // For ENRTL method, a different logic is used for adding the methods
            if (methodName.Equals("eNRTL", StringComparison.OrdinalIgnoreCase))
            {
                return IterateComponentListAndFillBipDataForEnrtl(methodName, thermoDataInterface, parameterIndex, bipData, headers);
            }

            // For the general case the same filtered list is used for both the main and subset
            // lists, and the fill is called with true.
            var comps = AllFluidComponentDictionary.OrderBy(b => b.SequenceId).ToList();
            IList<IFluidComponent> compsFromAtfl;

            // Henry components(completely converted type) should be excluded from BIP grid, hence mainList(list of components for main grid) and subsetList(list of components for subset grid) are the same.
            // when henry components are converted for fixHenryActivity methods, then those component from subset list(henry comp list) should not be populated only when the henry grid is not visible explicitly; hence separate 'if' condition
            var isHenrysChecked = EquilibriumMethodDisplayItemDictionary["Henrys"].NumericValue.GetValueOrDefault() == 1;
            // Activity counts as on when either the on-by-default or the off-by-default item has
            // the value 1 and Default visibility.
            var isUseHenryActivityChecked = (EquilibriumMethodDisplayItemDictionary["HenryActivityOnByDefault"].NumericValue.GetValueOrDefault() == 1 &&
                                             EquilibriumMethodDisplayItemDictionary["HenryActivityOnByDefault"].Visibility == FluidDisplayItemConditionVisibilityType.Default) ||

                                            (EquilibriumMethodDisplayItemDictionary["HenryActivityOffByDefault"].NumericValue.GetValueOrDefault() == 1 &&
                                             EquilibriumMethodDisplayItemDictionary["HenryActivityOffByDefault"].Visibility == FluidDisplayItemConditionVisibilityType.Default);

            // A missing value counts as 0 in these checks, and each dictionary key must be
            // present.
            var beadFixHenryActivityInvisibleCondition = EquilibriumMethodDisplayItemDictionary["Henrys"].Visibility == FluidDisplayItemConditionVisibilityType.Default;
            // These method names are compared case-sensitively, unlike the other method-name
            // checks here.
            var isMethodHavingHenryData = methodName == "SRK" || methodName == "SRKM" || methodName == "PR" || methodName == "PRM" || methodName == "VISCQMR" || methodName == "VLQMR";

            // All components are kept for the listed methods, when Henrys is not 1, or when the
            // Henrys item is not at Default visibility.
            if (isMethodHavingHenryData || !isHenrysChecked || !beadFixHenryActivityInvisibleCondition)
            {
                compsFromAtfl = comps;
            }
            else
            {
                // && binds tighter than ||, so a Henry solute is kept only when activity is on and
                // the component has HenrysActivity set; non-solutes are always kept.
                compsFromAtfl = comps.FindAll(b => !b.HenrysSolute || isUseHenryActivityChecked && b.HenrysActivity);
            }

            // The same list is passed as both main and subset components.
            return IterateComponentListAndFillBipData(methodName, thermoDataInterface, compsFromAtfl, compsFromAtfl, true, bipData, headers);
        }

        private bool IterateComponentListAndFillAlphaData(string methodName, IThermoData thermoDataInterface, Dictionary<string, FluidTypeBipParameterData> bipPairParameterData, IList<string> headers)
        {
            // The first two header names are skipped, and only the PSRK path uses the rest.
            var alphaHeaders = headers.Skip(2).ToArray();

            // Components are visited in SequenceId order, and Dictionary.Add throws if a component
            // name is already present in the map.
            foreach (var component in AllFluidComponentDictionary.OrderBy(b => b.SequenceId).ToList())
            {
                // PSRK_Alpha (case ignored) gets its own header-driven data; every other "_Alpha"
                // method uses GetAlphaData.
                var alphaData = methodName.Equals("PSRK_Alpha", StringComparison.OrdinalIgnoreCase)
                    ? GetAlphaDataForPSRK(thermoDataInterface, component, alphaHeaders)
                    : GetAlphaData(thermoDataInterface, component);
                // The full list of alpha forms is appended to every component's entry.
                alphaData.AlphaForms.AddRange(thermoDataInterface.GetAlphaForms());
                bipPairParameterData.Add(component.Name, alphaData);
            }

            // Every component is added, so this path never reports failure.
            return true;
        }

        /// <summary>
        /// Returns the methods as well as headers and other details to compare records easily and helps in overriding
        /// </summary>
        private static FluidTypeBipParameterData GetAlphaData(IThermoData thermoDataInterface, IFluidComponent component)
        {
            // Five slots: [0] the alpha form, [1] its coefficient count, and [2] to [4] the first
            // three correlation values; uomValues holds the display text for each slot.
            var attribs = new double[5];
            var uomValues = new[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

            var alphaForm = 0;
            // alphaForm is set through ref by the correlation lookup and then selects the equation
            // and coefficient count.
            var corrData = thermoDataInterface.GetAlphaFormCorrData(component.Name, ref alphaForm);

            var alphaFormEquation = thermoDataInterface.GetAlphaFormEquation(alphaForm);
            var coef1ParameterCount = thermoDataInterface.GetAlphaCoeffCount(alphaForm);

            attribs[0] = alphaForm;
            attribs[1] = coef1ParameterCount;

            // The form's "Set by User" prefix comes from user[0].
            uomValues[0] = corrData.user[0] ? "Set by User\n" + alphaFormEquation : alphaFormEquation;
            uomValues[1] = coef1ParameterCount.ToString(CultureInfo.InvariantCulture);

            // Values and flags are offset by one, so slot 2 shows value[0] with user[1], and slot
            // 4 shows value[2] with user[3]. This needs at least three values and four flags.
            for (var i = 2; i < 5; i++)
            {
                attribs[i] = corrData.value[i - 2];
                uomValues[i] = corrData.user[i - 1] ? "Set by User\n" + attribs[i].ToString(CultureInfo.InvariantCulture) : attribs[i].ToString(CultureInfo.InvariantCulture);
            }

            return new FluidTypeBipParameterData(attribs, uomValues);
        }
    }
}
