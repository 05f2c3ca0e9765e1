/*
 * Takes component renames from a unit of work, keeps a reorder flag and blend sequence ids, and
 * builds the thermo property data that the fluid type's UI tables and plots show.
 * GetAggregatedThermoProperty opens a ThermoDataHelper, gets the IThermoData for this fluid type
 * and, depending on the query kind, builds the property list, the column formats and one data row
 * per component. Reading temperature-dependent rows also writes each row's values and override
 * status back into OverriddenTempDepData. The property list's IsOverridden flags are computed from
 * that store, so the data pass runs before the list is built. Column formats and the fixed
 * property list are cached on the instance. The temperature-dependent list is rebuilt on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ThermoData;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Thermo.External.Interfaces;
using CollectionUtilities = Ixvoto.Utilities.CollectionUtilities;
using LogUtilities = Ixvoto.Utilities.Logging.LogUtilities;
using StringUtilities = Ixvoto.Utilities.StringUtilities;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    /// <summary>
    /// Shared fluid components definition.
    /// </summary>
    public partial class FluidType : FluidComponentBase, IFluidType
    {
        /// <summary>
        /// This Update function can update the name.  This allows a mix of editing in the UI, as well as renames via unit of work updates
        /// </summary>
        public override ISimObject UpdateFromUnitOfWorkDirtyItemRename(ISimObject child, ItemMsg itemMsg, string newName)
        {
            // The rename only happens when ValidateNewNameRename accepts the new name for the old
            // name and item type. Otherwise the child that was passed in is returned unchanged.
            if (ModelValidateMethods.ValidateNewNameRename(this, newName, itemMsg.Name, itemMsg.ItemType))
            {
                // The renamed child returned by RenameChild replaces the argument, so callers get
                // the updated object.
                child = RenameChild(itemMsg.Name, newName);

                // Every override and user-default store is renamed as well, so data held under the
                // old component name follows the component to its new name.
                OverriddenBipData.RenameComponent(itemMsg.Name, newName);
                OverriddenTempDepData.RenameComponent(itemMsg.Name, newName);
                OverriddenConstantData.RenameComponent(itemMsg.Name, newName);

                UserComponentDefaultTempDepData.RenameComponent(itemMsg.Name, newName);
                UserComponentDefaultConstantData.RenameComponent(itemMsg.Name, newName);
            }

            return child;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the FluidType's components has been dragged/reordered or not
        /// </summary>
        public bool ComponentsHaveBeenReordered
        {
            get
            {
                // The getter never creates the extension. A fluid type without a ReorderFlag reads
                // as not reordered.
                var flag = this.GetExtension<ReorderFlag>();

                return flag != null && flag.HasBeenReordered;
            }
            set
            {
                var flag = this.GetExtension<ReorderFlag>();

                // The flag extension is created on first assignment, so even assigning false
                // attaches a ReorderFlag.
                if (flag == null)
                {
                    flag = new ReorderFlag();

                    this.AddExtension(flag);
                }
                // The setter records the assigned value, so assigning false clears the flag.
                flag.HasBeenReordered = value;
            }
        }

        /// <summary>
        /// Update the blend's sequenceID to the next available (if it is 0 or null)
        /// </summary>
        private void UpdateBlendSequenceId(IBlend blend)
        {
            // Only a SequenceId of zero counts as unset. Any other value is kept as it is.
            if (blend.SequenceId == 0)
            {
                // The new id is one past the current maximum, and gaps are not reused. For
                // example, existing ids 1 and 4 give 5, and an empty blends collection gives 1.
                var count = blends.Count > 0 ? blends.Max(b => b.SequenceId) : 0;
                blend.SequenceId = count + 1;
            }
        }

        /// <summary>
        /// Dispose any disposable objects in the Dependency Container
        /// </summary>
        public void Dispose()
        {
            // Each extension value that implements IDisposable is disposed, and other values are
            // skipped. The extension collection itself is left in place.
            if (!CollectionUtilities.IsNullOrEmpty(dataExtension.DataExtensions))
            {
                foreach (var o in dataExtension.DataExtensions)
                {
                    (o.Value as IDisposable)?.Dispose();
                }
            }
        }

        /// <summary>
        /// Flags whether the fluid package contains method-specific data (UOM mapping, property mappings, BIP mappings and methods data) or not.
        /// </summary>
        public bool MethodDataVisibility { get; private set; }

        /// <summary>
        /// Provides a list of thermo methods that have data mapped in the Advanced Options dialog.
        /// </summary>
        public string MethodDataSectionMethods { get; private set; }

        public string FluidTypeMethodDataJson { get; private set; }

        public string FluidTypeBipDataJson { get; private set; }

        /// <summary>
        /// Determine the coefficient property name (i.e.m_coeffConstEnthalpyCond[1]) to index that's used in our experiment control table goo
        /// </summary>
        /// <param name="coeff">e.g. "saturatedLiquidEnthalpyCorrActive"</param>
        public int GetOverridenCoeffIndex(string coeff)
        {
            // A null or empty name returns -1, the same value used when no attribute is found or
            // the number cannot be parsed.
            if (string.IsNullOrEmpty(coeff))
            {
                return -1;
            }

            // The lookup goes by value: it finds the first OverrideAttributes key whose value
            // equals coeff. The key's first character is then dropped and the rest is read as a
            // 1-based number.
            if (OverrideAttributes.TryGetFirstKeyWithValue(coeff, out var key))
            {
                var keySubString = key.Substring(1);

                var readResult = int.TryParse(keySubString, out var index);

                // The result is converted to a 0-based index. For example, a key such as "C3"
                // gives "3" and so returns 2. A remainder that is not numeric returns -1.
                return  readResult ? index - 1 : -1;
            }

            return -1;
        }

        /// <summary>
        /// Create the data required to support the UI Method Data section.
        /// </summary>
        public void SetupMethodDataSection()
        {
            // The helper is disposed at the end of the using block, so the thermo data interface
            // is only used inside it.
            using (var eqService = new ThermoDataHelper())
            {
                var thermoDataInterface = eqService.GetThermoData(this);

                if (thermoDataInterface != null)
                {
                    // Both populate calls read from the same thermo data interface.
                    PopulateNewMethodData(thermoDataInterface);

                    PopulateUserComponentDefaultData(thermoDataInterface);
                }
                else
                {
                    // When no thermo data is available, the method data section is marked hidden
                    // and nothing is populated.
                    MethodDataVisibility = false;
                }
            }
        }

        public void SetupBinaryInteractionParameterDataSourceSection(string methodName)
        {
            // Work is done only once per method name. Later calls for a name already in
            // fluidTypeMethodDataJsons return without opening a helper.
            if (!fluidTypeMethodDataJsons.ContainsKey(methodName))
            {
                using (var eqService = new ThermoDataHelper())
                {
                    var thermoDataInterface = eqService.GetThermoData(this);

                    if (thermoDataInterface != null)
                    {
                        PopulateNewFluidTypeMethodDataJson(methodName, thermoDataInterface);
                    }
                }
            }
        }

        public void SetupBinaryInteractionParameterDataSection(string methodName, int correlationNumber = -1)
        {
            // Only methodName is checked, so a later call for the same method with a different
            // correlationNumber does not rebuild the BIP data.
            if (!fluidTypeBipDataJsons.ContainsKey(methodName))
            {
                using (var eqService = new ThermoDataHelper())
                {
                    var thermoDataInterface = eqService.GetThermoData(this);

                    if (thermoDataInterface != null)
                    {
                        PopulateNewFluidTypeBipDataJson(methodName, thermoDataInterface, correlationNumber);
                    }
                }
            }
        }

        public AggregatedThermoData<T, TV> GetAggregatedThermoProperty<T, TV>(Enum propertyName, string groupName = "Temperature Dependent", QueryTypeProperties query = QueryTypeProperties.CompoundPropertyData,
            IEnumerable<string> compNames = null, bool plotAllComp = false, IList<string> plotComponent = null)
            where T : ThermoProperty where TV : IThermoPropertyData
        {
            // Stays null when no thermo data is available or the query throws
            // NotSupportedException.
            AggregatedThermoData<T, TV> propertyData = null;

            using (var eqService = new ThermoDataHelper())
            {
                var thermoDataInterface = eqService.GetThermoData(this);
                if (thermoDataInterface != null)
                {
                    if (compNames == null)
                    {
                        // By default all components are used, ordered by SequenceId.
                        compNames = AllFluidComponentDictionary.OrderBy(b => b.SequenceId).Select(b => b.Name);
                    }
                    IReadOnlyList<PropertyColumnData> columnData = null;
                    try
                    {
                        IReadOnlyList<T> propertyList = null;
                        if (query == QueryTypeProperties.PropertyListOnly)
                        {
                            // PropertyListOnly returns just the property list, with null column
                            // and data lists, and queries no component data.
                            propertyList = (IReadOnlyList<T>)GetPropertyList(groupName, thermoDataInterface);
                            return new AggregatedThermoData<T, TV>(groupName, propertyList, null, null);
                        }

                        if (query == QueryTypeProperties.NoContents)
                        {
                            // NoContents returns empty lists rather than nulls, so callers can
                            // enumerate the result without null checks.
                            return new AggregatedThermoData<T, TV>(groupName, new List<T>(), new List<PropertyColumnData>(), new List<TV>());
                        }
                        
                        // Only CompoundPropertyData loads column formats. For other query kinds,
                        // empty tooltip and header lists are passed on and the property list stays
                        // null.
                        if (query == QueryTypeProperties.CompoundPropertyData)
                        {
                            columnData = GetCompDataTableFormat(groupName, propertyName, thermoDataInterface);
                        }

                        // IReadOnlyList is covariant, so this cast succeeds only when the element
                        // type of the returned list is TV or derives from it.
                        IReadOnlyList<TV> propertyData1 = (IReadOnlyList<TV>)GetPropertyData(groupName, compNames, columnData?.Select(b => b.Tooltip).ToList() ?? new List<string>(), columnData?.Select(b => b.ColumnName).ToList() ?? new List<string>(), propertyName, thermoDataInterface, plotAllComp,
                            plotComponent);
                        if (query == QueryTypeProperties.CompoundPropertyData)
                        {
                            // The list is fetched after the data pass, so its IsOverridden flags
                            // reflect the override status that pass has just recorded in
                            // OverriddenTempDepData.
                            propertyList = (IReadOnlyList<T>)GetPropertyList(groupName, thermoDataInterface);
                        }

                        propertyData = new AggregatedThermoData<T, TV>(groupName, propertyList, columnData, propertyData1);
                    }
                    catch (NotSupportedException qe)
                    {
                        // Only NotSupportedException is caught. It is logged and the method
                        // returns null. Other exceptions propagate.
                        LogUtilities.LogError("error querying IThermoData " + qe.Message);
                    }
                }
            }

            return propertyData;
        }

        //will return null if no attribute maps to this column
        /// <summary>
        /// Determine if a column has a constant property focused attribute value
        /// </summary>
        internal static string ResolveToConstantPropertyAttribute(string groupName, Enum propertyValue, int columnIndex)
        {
            // Only the exact, case-sensitive group "Constants" maps columns to attributes, and the
            // Boil property is excluded from this.
            if (!groupName.Equals("Constants", StringComparison.Ordinal) || propertyValue.Equals(ConstantPropertyType.Boil))
            {
                return null;
            }

            // The column index becomes an indexed attribute, for example column 2 gives "Data[2]".
            var attribute = $"Data[{columnIndex}]";

            return attribute;
        }

        public IReadOnlyList<ThermoProperty> GetPropertyList([NotNull] string groupName, IThermoData thermoDataInterface)
        {
            // Any group name other than the exact "Temperature Dependent" is treated as the fixed
            // (constant) property group.
            return groupName.Equals("Temperature Dependent", StringComparison.Ordinal)
                ? GetTempDepPropertyList(thermoDataInterface)
                : GetFixedPropertyList(thermoDataInterface);
        }

        internal IReadOnlyList<IThermoPropertyData> GetPropertyData(string groupName, IEnumerable<string> compNames, IList<string> toolTips, IList<string> headers,
            Enum propertyValue, IThermoData thermoDataInterface, bool plotAllComp, IList<string> plotComponent)
        {
            // For non-temperature groups, propertyValue is cast to ConstantPropertyType, so
            // another enum type throws InvalidCastException. Boil is routed to the summary data,
            // and every other constant goes to the per-column constant values.
            return groupName.Equals("Temperature Dependent", StringComparison.Ordinal)
                ? GetTemperatureDependentProperty(compNames, propertyValue, thermoDataInterface, plotAllComp, plotComponent)
                : (((ConstantPropertyType)propertyValue) != ConstantPropertyType.Boil
                    ? GetConstantPropertyValues(thermoDataInterface, (ConstantPropertyType)propertyValue, compNames, toolTips, headers)
                    : GetSummaryProperty(thermoDataInterface, toolTips, compNames)
                );
        }

        internal IReadOnlyList<TemperatureDependentProperty> GetTempDepPropertyList(IThermoData thermoDataInterface)
        {
            // The value 16 is only an initial capacity. The list grows to as many entries as
            // TempDepPropertyList yields.
            var list = new List<TemperatureDependentProperty>(16);

            foreach (var (propertyType, title, columns) in thermoDataInterface.TempDepPropertyList)
            {
                list.Add(new TemperatureDependentProperty(propertyType, title, columns));
            }

            // Unlike the fixed list, this cache is replaced on every call, so it always mirrors
            // the current thermo data.
            tempDependentPropertyCache = list;

            // A property is flagged as overridden when the override store reports an override for
            // it among the current component names.
            var overriddenProperties = OverriddenTempDepData.GetOverriddenProperties(AllFluidComponentDictionary.Names.ToList());

            foreach (var columnData in tempDependentPropertyCache)
            {
                columnData.IsOverridden = overriddenProperties.Exists(b => b == columnData.CorrProperty);
            }

            return tempDependentPropertyCache;
        }

        internal IReadOnlyList<FixedProperty> GetFixedPropertyList(IThermoData thermoDataInterface)
        {
            // The fixed list is built only once per instance, but the IsOverridden flags below are
            // recomputed on every call so that new overrides still show.
            if (fixedPropertyCache == null)
            {
                var list = new List<FixedProperty>(6);

                foreach (var (propertyType, title, columns) in thermoDataInterface.ConstantPropertyTypeNames)
                {
                    list.Add(new FixedProperty(propertyType, title, columns));
                }

                fixedPropertyCache = list;
            }

            var overriddenProperties = OverriddenConstantData.GetOverriddenProperties(AllFluidComponentDictionary.Names.ToList());

            foreach (var columnData in fixedPropertyCache)
            {
                // The Boil row stands for the summary data, so it uses the pseudocomponent check
                // instead of the constant override store.
                columnData.IsOverridden = columnData.FixedPropertyType == ConstantPropertyType.Boil
                    ? GetUserOverriddenStatusForSummaryData()
                    : overriddenProperties.Exists(b => b == columnData.FixedPropertyType);
            }

            return fixedPropertyCache;

            // Returns true as soon as any pseudocomponent has a non-empty FullName, CasNum or
            // Formula, and false when there are no pseudocomponents.
            bool GetUserOverriddenStatusForSummaryData()
            {
                // The Summary data only has a few entities that may be overriden.
                var customOverriddenComps = AllFluidComponentDictionary.Where(b => b.CompType.Equals(FluidComponentCompTypes.Pseudocomponent));

                foreach (var c in customOverriddenComps)
                {
                    if (!c.FullName.IsNullOrEmpty() || !c.CasNum.IsNullOrEmpty() || !c.Formula.IsNullOrEmpty())
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public PropertyColumnData[] GetCompDataTableFormat(string groupName, Enum propertyValue, IThermoData thermoDataInterface)
        {
            // The cache has two levels, group name and then property. The column formats for a
            // pair are computed once and reused on later calls, whatever thermo data interface is
            // passed then.
            if (!columnDataCache.TryGetValue(groupName, out var propertyColumns))
            {
                propertyColumns = new Dictionary<Enum, PropertyColumnData[]>();
                columnDataCache.Add(groupName, propertyColumns);
            }

            if (!propertyColumns.TryGetValue(propertyValue, out var columnPropertyInfos))
            {
                // The four arrays are read in parallel by column index, and headerNames sets the
                // column count.
                var (headerNames, columnDataTypes, thermoMethodHeaders, columnToolTips) = thermoDataInterface.GetCompDataTableFormat(propertyValue.ToString());

                var counter = headerNames.Length;

                columnPropertyInfos = new PropertyColumnData[counter];

                for (var i = 0; i < counter; i++)
                {
                    // Apply the raw methodHeader to the thermoDataHeader collection
                    var columnHeaderName = thermoDataColumnHeaderTranslator.AddMethodDataColumnHeader((headerNames, thermoMethodHeaders), i);

                    // Replace methodHeader with 'fullAttribute' if a mapping exists
                    var attributeSearchName = ResolveToConstantPropertyAttribute(groupName, propertyValue, i) ??
                                              OverrideAttributes.KeysLike(columnHeaderName) ?? columnHeaderName;

                    // "Tooltip" is inserted before the first '[' when there is one, otherwise it
                    // is appended. For example, "Data[2]" becomes "DataTooltip[2]" and "X" becomes
                    // "XTooltip".
                    var attributeSearchTooltip = (!string.IsNullOrEmpty(attributeSearchName) && attributeSearchName.Contains('['))
                        ? attributeSearchName.Insert(attributeSearchName.IndexOf('['), "Tooltip")
                        : attributeSearchName + "Tooltip";

                    // Each column gets a translated tooltip, an editability flag from the
                    // pure-component editing rules, and "-" as the value shown when data is
                    // missing.
                    columnPropertyInfos[i] = new PropertyColumnData(
                        columnHeaderName,
                        ThermoDataColumnHeaderTranslator.TranslateTooltip(columnToolTips[i]),
                        FluidTypePureComponentPropertyEditingRules.IsEditable(groupName, columnDataTypes[i], columnHeaderName))
                    {
                        Attribute = attributeSearchName,
                        AttributeTooltip = attributeSearchTooltip,
                        FallBackValue = "-"
                    };
                }

                // columnDataCache[groupName] is the same dictionary as propertyColumns, so this
                // stores the new formats for later calls.
                columnDataCache[groupName].Add(propertyValue, columnPropertyInfos);
            }

            return columnPropertyInfos;
        }

        /// <summary>
        /// Find corresponding temperature dependent data of given properties for each component.
        /// The data in list includes PropertyName, Temperature, PropUnits, Log, and Coefficient.
        /// </summary>
        /// <param name="compNames">List of component names.</param>
        /// <param name="thermoDataInterface">ThermoData db interface.</param>
        /// <param name="plotAllComp">provides a parameter to the method to prevent plotting all the components in the fluid package</param>
        /// <returns>List of temperature dependent data of given properties for each component.</returns>
        public IReadOnlyList<TemperatureDependentData> GetTemperatureDependentProperty(IEnumerable<string> compNames, Enum propertyValue, IThermoData thermoDataInterface,
            bool plotAllComp = false, IList<string> plotComponent = null)
        {
            var temperatureDependentDataList = new List<TemperatureDependentData>();
            var propertyName = (CorrProperty)propertyValue;
            // The names are materialized once, so they are not enumerated again for the length
            // check below.
            var compNameList = compNames as string[] ?? compNames.ToArray();

            foreach (var (compindex, compname) in GetCompIndexes(compNameList))
            {
                // Names mapped to index -1 produce no row.
                if (compindex > -1)
                {
                    AddTemperatureDependentDataOfAComponentToList(thermoDataInterface, temperatureDependentDataList, propertyName, compindex, compname);
                }
            }

            // Plot data is generated only when plotting is requested and at least one row exists.
            // It is attached only to the first row.
            if ((plotAllComp || plotComponent != null) && compNameList.Length > 0 && temperatureDependentDataList.Count > 0)
            {
                var plots = GeneratePropertyTemperaturePlotData(thermoDataInterface, temperatureDependentDataList, propertyName, plotAllComp, plotComponent);

                temperatureDependentDataList[0].TempPropertyChartData = plots;
            }

            return temperatureDependentDataList;
        }

        private void AddTemperatureDependentDataOfAComponentToList(IThermoData thermoDataInterface, List<TemperatureDependentData> temperatureDependentDataList, CorrProperty propertyName, int index, string compname)
        {
            // The component is matched case-insensitively. First throws when no component has that
            // name.
            var component = AllFluidComponentDictionary.First(b => b.Name.Equals(compname, StringComparison.OrdinalIgnoreCase));

            var indexOfColon = component.Bank.IndexOf(':');
            // Only the part after the first colon is used as the bank name, for example "A:B"
            // gives "B". A bank without a colon is used as it is.
            var bankName = indexOfColon == -1 ? component.Bank : component.Bank.Substring(indexOfColon + 1);

            var (equationNumber, unitType, percentedUnit, logarithmicForm, propBasis, criticalTemp, minimumTemp, maximumTemp, coeffs, overriddenStatus,
                equationNumberToolTip) = thermoDataInterface.GetTemperatureDependentProperty(index, propertyName);

            var (equNumberOverridden, tempUnitOverridden, unitTypeOverridden, logarithmicFormOverridden, propBasisOverridden, tcOverridden, tMinOverridden, tMaxOverridden,
                coeffsOverridden) = overriddenStatus;

            // Temperatures are shown in Kelvin: TMin and TMax are converted from unitType, while
            // TC is taken as returned. Each value that has been overridden gets "Set by User" in
            // front of its tooltip.
            var temperatureDependentData = new TemperatureDependentData(propertyName)
            {
                EquNumbers = equationNumber,
                EquNumbersTooltip = equNumberOverridden ? "Set by User\n" + equationNumberToolTip : equationNumberToolTip,

                TempUnits = TempUnit.Kelvin,
                PropUnits = percentedUnit,
                PropUnitsDesc = percentedUnit.ToString() == ThermoIntMask ? ThermoIntMask : GetPropUnitDescs(percentedUnit, propBasis),
                PropUnitsDescTooltip = percentedUnit.ToString() == ThermoIntMask ? ThermoIntMask : GetPropUnitDescs(percentedUnit, propBasis),

                Logs = logarithmicForm,
                LogsDesc = logarithmicForm.ToString(),
                Basis = propBasis,

                TC = criticalTemp,
                TCTooltip = FormatTooltip(compname, bankName, "Critical Temperature", "TC (K)", tcOverridden),

                TMin = TemperatureConversion(unitType, minimumTemp),
                TMinTooltip = FormatTooltip(compname, bankName, "Minimum Temperature", "TMin (K)", tMinOverridden),

                TMax = TemperatureConversion(unitType, maximumTemp),
                TMaxTooltip = FormatTooltip(compname, bankName, "Maximum Temperature", "TMax (K)", tMaxOverridden),

                LogsDescTooltip = logarithmicFormOverridden ? "Set by User\n" + logarithmicForm.ToString() : logarithmicForm.ToString(),
                NoOfCoeffsTooltip = FormatTooltip(compname, bankName, "NoOfCoeffs", string.Empty, false, true),
                IsEditable = true
            };

            AddCoefficientInformation(compname, bankName, coeffs, coeffsOverridden, temperatureDependentData);

            temperatureDependentDataList.Add(temperatureDependentData);
            
            // The row's values and override flags are recorded in the override store under
            // property, equation number and component. TMin and TMax are stored as their converted
            // Kelvin values.
            var overriddenData = OverriddenTempDepData.GetOrAdd(propertyName, equationNumber, compname);
            
            overriddenData.SetOverriddenStatus(equNumberOverridden, tempUnitOverridden, unitTypeOverridden, logarithmicFormOverridden, propBasisOverridden, tcOverridden, tMinOverridden, tMaxOverridden, coeffsOverridden);
            overriddenData.SetOverriddenData(equationNumber, tempUnit: unitType, uom: percentedUnit, logs: temperatureDependentData.Logs, basis: propBasis, tc: temperatureDependentData.TC, tmin: temperatureDependentData.TMin, tmax: temperatureDependentData.TMax, coeffs: coeffs);

            temperatureDependentData.CorrelationNumbers.AddRange(thermoDataInterface.GetTemperatureDependentPropertyCorrelationNumbers(propertyName));
            // The log forms offered depend on the equation number, and the correlation numbers
            // depend on the property.
            temperatureDependentData.LogForms.AddRange(thermoDataInterface.GetTemperatureDependentPropertyLogForms(equationNumber.Value));

            // If the first log form is "NA", the log form is reported as unavailable. This
            // replaces the Logs value set above, but only after the override store has already
            // recorded the earlier value.
            if (temperatureDependentData.LogForms[0] == "NA")
            {
                temperatureDependentData.Logs = LogForm.Unavailable;
                temperatureDependentData.LogsDesc = LogForm.Unavailable.ToString();

                temperatureDependentData.LogsDescTooltip = logarithmicFormOverridden ? "Set by User\n" + LogForm.Unavailable.ToString() : LogForm.Unavailable.ToString();
            }
        }

        /// <summary>
        /// Format a coeff tooltip and add it to the collection
        /// </summary>
        private static void AddCoefficientInformation(string compname, string bankName, double[] coeffs, bool[] coeffStatus, TemperatureDependentData temperatureDependentData)
        {
            // All coefficients are copied, and one tooltip is built per entry of coeffStatus,
            // labelled Coeffs[0], Coeffs[1] and so on. The length of the status array therefore
            // sets the number of tooltips.
            temperatureDependentData.Coeffs.AddRange(coeffs);

            var counter = 0;

            foreach (var overridden in coeffStatus)
            {
                var tooltipAttribute = $"Coeffs[{counter}]";

                temperatureDependentData.CoeffsTooltip.Add(FormatTooltip(compname, bankName, tooltipAttribute, string.Empty, overridden, true));

                counter++;
            }
        }

        /// <summary>
        /// Converts a temperature given in the specified unit to Kelvin.
        /// </summary>
        /// <param name="uom">The unit of the given temperature value.</param>
        /// <param name="value">The temperature value.</param>
        /// <returns>Temperature in Kelvin.</returns>
        public static double? TemperatureConversion(TempUnit uom, double? value)
        {
            // A null temperature passes through as null.
            if (!value.HasValue)
            {
                return null;
            }

            // Kelvin and any unit not listed here are returned unchanged. For example, 25 °C gives
            // 298.15 K, 32 °F gives (32 + 459.67) / 1.8 = 273.15 K, and 491.67 °R gives 273.15 K.
            switch (uom)
            {
                case TempUnit.Celcius:
                    value = value + 273.15;
                    break;
                case TempUnit.Farenheit:
                    value = (value + 459.67) / 1.8;
                    break;
                case TempUnit.Rankine:
                    value = value / 1.8;
                    break;
            }

            return value;
        }
    }
}
