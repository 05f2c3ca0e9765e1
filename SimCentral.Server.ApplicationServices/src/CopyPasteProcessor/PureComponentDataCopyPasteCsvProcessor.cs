/*
 * Copies the pure-component thermo data of a fluid to tab-separated text, and pastes such text
 * back as override values. ExtractCopyData reads flags from the first dirty item of UnitOfWorkMsg
 * and picks one of four layouts: column-wise or row-wise, for either temperature-dependent
 * correlation data or constant/summary data. PasteData splits the pasted CSV text into rows and
 * pairs each row with a component name, starting at the selected component. It parses the cells as
 * invariant-culture doubles and writes the values that differ into the fluid's override stores. It
 * then bumps the fluid's revision and runs PostProcess. Both entry points find the fluid through
 * GetFluid; when no fluid is found, copy returns an empty string and paste does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ThermoData;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor
{
    /// <summary>
    /// Processes the eligibility of copyPaste commands
    /// </summary>
    [Export(typeof(ICopyPasteProcessor))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PureComponentDataCopyPasteCsvProcessor : CopyPasteProcessor
    {
        #region Public Members

        /// <summary>
        /// Returns the ProcessorType
        /// </summary>
        public override string ProcessorType
        {
            get { return "PureComponentData"; }
        }

        /// <summary>
        /// ImportingConstructor
        /// </summary>
        /// <param name="simulationManager"></param>
        [ImportingConstructor]
        public PureComponentDataCopyPasteCsvProcessor(ISimulationManager simulationManager) : base(simulationManager)
        {

        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Copies the data to clipboard
        /// </summary>
        /// <returns></returns>
        internal override string ExtractCopyData(string[] simObjectNamesCollection, bool copyValuesOnly, string[] extraFields = null)
        {
           // GetFluid returns null when either the library or the named child is missing, and the
           // method then falls through to the empty result.
           IFluidType fluidType = GetFluid();
            if (fluidType != null)
            {
                // Read with the indexer rather than TryGetValue, so every copy request is expected
                // to carry this flag.
                bool copyPasteByRow = UnitOfWorkMsg.DirtyItems[0].Bools["CopyRows"];

                // Checked before ConstantPropertyType, so a request that carries both keys is
                // always treated as a correlation copy.
                if (UnitOfWorkMsg.DirtyItems[0].Ints.TryGetValue("CorrelationNumber", out int correlationNumber))
                {
                    // The column-wise layout treats simObjectNamesCollection as the column names.
                    // The row-wise layout treats it as the component names.
                    if (!copyPasteByRow) return GetColumnHeadersColumnWiseForCorrelationNumber(simObjectNamesCollection, fluidType, correlationNumber);
                    return GetColumnHeadersRowWiseForCorrelationNumber(simObjectNamesCollection, fluidType, correlationNumber);
                }
                
                // The constant-property branch handles the summary property and all other constant
                // properties; the callees choose between them.
                if (UnitOfWorkMsg.DirtyItems[0].Ints.TryGetValue("ConstantPropertyType", out int propertyNumber))
                {
                    if (!copyPasteByRow) return GetColumnHeadersColumnWiseForConstantProperty(simObjectNamesCollection, fluidType, propertyNumber);
                    return GetColumnHeadersRowWiseForConstantProperty(simObjectNamesCollection, fluidType, propertyNumber);
                }
            }
            // Reached when the fluid is missing or the dirty item carries neither key.
            return string.Empty;
        }
        
        /// <summary>
        /// Pastes the data to the database
        /// </summary>
        /// <param name="selectedSimObjectNames"></param>
        /// <param name="pastedValues"></param>
        internal override void PasteData(string selectedSimObjectNames, IReadOnlyDictionary<PasteFormat, string> pastedValues)
        {
            // These preconditions run before anything touches UnitOfWorkMsg, so a bad call fails
            // without side effects.
            selectedSimObjectNames.ThrowIfStringNullOrEmptyArgument(nameof(selectedSimObjectNames));
            pastedValues.ThrowIfNullArgument(nameof(pastedValues));
            AssertUtilities.IsTrue(pastedValues.ContainsKey(PasteFormat.CSV));

            // A paste without a Components list returns before the fluid lookup and changes
            // nothing.
            if (!UnitOfWorkMsg.DirtyItems[0].Strings.TryGetValue("Components", out string components)) return;
            // Gives the component names from the selected one to the end of the list; pasted rows
            // are matched to these names in order.
            string[] simObjectNamesCollection = ProcessComponentNames(selectedSimObjectNames, components);
            // Rows arrive with the header line already removed when ColumnHeaderPaste is set.
            string[] copiedRows = ProcessPastingData(pastedValues);
            IFluidType fluidType = GetFluid();
            // Checked before the pooled builder is taken, so this early return leaves nothing to
            // free.
            if (fluidType == null) return;

            // Collects ",name" for each component touched. PostProcess frees the builder through
            // ToStringAndFree, so it must run exactly once per paste.
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();

            // Writes the touched names into the dirty item's CompName, then updates the fluid's
            // temp property JSON, notifies clients and recompiles the library. For example, ",B,C"
            // is trimmed to "B,C". If neither branch ran, CompName is an empty string.
            void PostProcess()
            {
                UnitOfWorkMsg.DirtyItems[0].Strings.Add("CompName", psb.ToStringAndFree().Trim(new[] { ',' }));
                FluidTypeManager.UpdateFluidTypeTempPropertyJSON(UnitOfWorkMsg, fluidType);
                SimulationManager.Communication.NotifyClients(fluidType, UnitOfWorkMsg);
                CompileLibraryAndUpdateSimulation(fluidType);
            }

            // Both branches below append to this same builder, so a paste that carries both
            // property keys reports components from both.
            StringBuilder sb = psb.Builder;

            // This key differs from the CorrelationNumber key used on copy; the two branches below
            // are independent and can both run.
            if (UnitOfWorkMsg.DirtyItems[0].Ints.TryGetValue("TemperatureDependentProperty", out int correlationNumber))
            {
                IReadOnlyList<PropertyColumnData> temperatureDependentColumnData;
                // The returned list is indexed by count below, so its order is assumed to match
                // simObjectNamesCollection.
                var temperatureDependentDataList = GetFluidTemperatureAggregateDataForCorrelationNumber(fluidType, correlationNumber, simObjectNamesCollection, out temperatureDependentColumnData);
                // columnDataList starts at the selected column, so the first cell of each pasted
                // row lines up with that column.
                var selectedColumn = ProcessColumnData(temperatureDependentColumnData, out List<PropertyColumnData> columnDataList);

                int count = 0;
                // Take pairs rows with components by position. For example, names B,C,D with two
                // rows updates B and C and leaves D alone. Rows beyond the name count are ignored,
                // because count never passes the number of names.
                foreach (var component in simObjectNamesCollection.Take(copiedRows.Length))
                {
                    // An explicit Equation in the request wins. Otherwise the equation of the
                    // component's latest override is used, and it stays null when there is none.
                    int? equNo = null;
                    if (UnitOfWorkMsg.DirtyItems[0].Ints.TryGetValue("Equation", out int json))
                        equNo = json;
                    else equNo = fluidType.OverriddenTempDepData.GetLatest((CorrProperty)correlationNumber, component)?.Equation;
                    // Fetches or creates the override entry that this component's cells will write
                    // into.
                    var overrideData = fluidType.OverriddenTempDepData.GetOrAdd((CorrProperty)correlationNumber, equNo, component);
                    // When SelectedColumnName matches no column, IndexOf yields -1 and Skip(-1)
                    // keeps every column. Starting at cell 1 then skips the leading cell of the
                    // row. When a column does match, cell 0 maps to it.
                    int columnIndex = selectedColumn == null ? 1 : 0;
                    // Cells are tab-separated, matching the format produced on copy.
                    string[] copiedRow = copiedRows[count].Split('\t');
                    // Cells that are not numeric are skipped inside this call; they do not stop
                    // the row.
                    ProcessUpdateValuesForCorrelationNumber(columnDataList, copiedRow, columnIndex, overrideData, fluidType, temperatureDependentDataList[count]);
                    sb.Append("," + component);
                    count++;
                }
            }

            // Zero or negative property numbers are ignored even when the key is present.
            if (UnitOfWorkMsg.DirtyItems[0].Ints.TryGetValue("ConstantProperty", out int propertyNumber) && propertyNumber > 0)
            {

                IReadOnlyList<PropertyColumnData> constantPropertyColumnData;
                var constantPropertyDataList = GetFluidTemperatureAggregateDataForConstantProperty(fluidType, propertyNumber, simObjectNamesCollection, out constantPropertyColumnData);
                var selectedColumn = ProcessColumnData(constantPropertyColumnData, out List<PropertyColumnData> columnDataList);
                int count = 0;

                foreach (var component in simObjectNamesCollection.Take(copiedRows.Length))
                {
                    // Constant overrides are keyed by property type and component only; there is
                    // no equation level.
                    var overrideData = fluidType.OverriddenConstantData.GetOrAdd((ConstantPropertyType)propertyNumber, component);
                    // Same column alignment as in the correlation branch: start at cell 1 when no
                    // selected column matched, otherwise at cell 0.
                    int columnIndex = selectedColumn == null ? 1 : 0;
                    string[] copiedRow = copiedRows[count].Split('\t');
                    // constantPropertyDataList is indexed by position, just like the correlation
                    // data list.
                    ProcessUpdateValuesForConstantProperty(columnDataList, copiedRow, columnIndex, overrideData, constantPropertyDataList[count]);
                    sb.Append("," + component);
                    count++;
                }
            }

            // Update the fluid type revision
            fluidType.Revision++;
            // Runs even when neither branch changed anything, so clients are notified and the
            // library is recompiled on every paste that reaches this point.
            PostProcess();
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Queries the aggregated correlation data, filtered to the given component names. It
        /// returns the per-component rows and passes the column layout out through columnData.
        /// </summary>
        private static IReadOnlyList<TemperatureDependentData> GetFluidTemperatureAggregateDataForCorrelationNumber(IFluidType fluidType, int correlationNumber, string[] simObjectNamesCollection, out IReadOnlyList<PropertyColumnData> columnData)
        {
            var queryType = QueryTypeProperties.ViewByAllProperties;
            AggregatedThermoData<TemperatureDependentProperty, TemperatureDependentData> response = fluidType.GetAggregatedThermoProperty<TemperatureDependentProperty, TemperatureDependentData>
                (((CorrProperty)correlationNumber), "Temperature Dependent", queryType, simObjectNamesCollection);
            var temperatureDependentData = response.ThermoPropertyData;
            columnData = response.CompDataTableFormat;
            return temperatureDependentData;
        }

        /// <summary>
        /// Finds the column whose name matches SelectedColumnName by ordinal comparison, and
        /// returns the columns from it onward. For example, columns [Name, Correlation, TC] with TC
        /// selected give [TC]. If there is no match, the result is null and the whole list is kept.
        /// </summary>
        private PropertyColumnData ProcessColumnData(IReadOnlyList<PropertyColumnData> columnData, out List<PropertyColumnData> columnDataList)
        {
            var componentNameColumn = UnitOfWorkMsg.DirtyItems[0].Strings["SelectedColumnName"];
            var selectedColumn = columnData.FirstOrDefault(b => b.ColumnName.Equals(componentNameColumn, StringComparison.Ordinal));
            columnDataList = columnData.Skip(columnData.ToList().IndexOf(selectedColumn)).ToList();
            return selectedColumn;
        }

        /// <summary>
        /// Walks the columns and the cells together. Take limits the walk to the number of cells,
        /// and columnIndex advances for every column, including read-only or unparseable ones, so
        /// later cells stay aligned with their columns.
        /// </summary>
        private static void ProcessUpdateValuesForCorrelationNumber(IEnumerable<PropertyColumnData> temperatureDependentColumnData, IReadOnlyList<string> copiedRow, int columnIndex, TemperatureDependentOverriddenData overrideData, IFluidType fluidType, TemperatureDependentData temDependentData)
        {
            foreach (var column in temperatureDependentColumnData.Take(copiedRow.Count))
            {
                double value;
                // NumberStyles.Any accepts leading and trailing white space, so a trailing '\r'
                // left over from "\r\n" line endings still parses. NaN is rejected explicitly.
                if (column.IsEditable && columnIndex < copiedRow.Count)
                    if (double.TryParse(copiedRow[columnIndex], NumberStyles.Any, CultureInfo.InvariantCulture, out value) && !double.IsNaN(value))
                    {
                        // Equaion column changed
                        if (column.ColumnName.Equals("Correlation", StringComparison.OrdinalIgnoreCase) && temDependentData.CorrelationNumbers.Contains((int)value))
                        {
                            // If the row switches to a correlation number that is valid for this
                            // component, later cells in the same row go to the override entry for
                            // that equation, because overrideData stays reassigned for the rest of
                            // the loop.
                            overrideData = fluidType.OverriddenTempDepData.GetOrAdd(overrideData.Property, (int)value, overrideData.CompName);
                        }
                        // Called for the Correlation column as well, so the EquNumbers handling
                        // can also record the equation change on the chosen entry.
                        ProcessPasteColumnValuesForCorrelationNumber(column, overrideData, fluidType, value, temDependentData);
                    }
                columnIndex++;
            }
        }

        /// <summary>
        /// Trimming '\n' first stops a leading or trailing newline from producing an empty first or
        /// last row. A text ending in "a\nb\n" gives ["a", "b"].
        /// </summary>
        private string[] ProcessPastingData(IReadOnlyDictionary<PasteFormat, string> pastedValues)
        {
            var rows = pastedValues[PasteFormat.CSV].Trim('\n').Split('\n');
            // Uses the indexer, so the paste request must carry this flag.
            var columnHeaderPaste = UnitOfWorkMsg.DirtyItems[0].Bools["ColumnHeaderPaste"];
            var copiedRows = rows;

            if (columnHeaderPaste)
            {
                copiedRows = rows.Skip(1).ToArray();
            }
            return copiedRows;
        }
        /// <summary>
        /// In the column-wise layout, simObjectNamesCollection holds the requested column names,
        /// and the component rows come from the Components string instead. The query has no name
        /// filter, and its rows are matched to the components by position.
        /// </summary>
        private string GetColumnHeadersColumnWiseForCorrelationNumber(string[] simObjectNamesCollection, IFluidType fluidType, int correlationNumber)
        {
            var components = UnitOfWorkMsg.DirtyItems[0].Strings["Components"];
            var queryType = QueryTypeProperties.ViewByAllProperties;
            var response = fluidType.GetAggregatedThermoProperty<TemperatureDependentProperty, TemperatureDependentData>
                ((CorrProperty)correlationNumber, "Temperature Dependent", queryType);
            // The header is "Name" followed by the requested column names, in the order they were
            // requested.
            var columnNamesWithUnits = ProcessColumnHeadersForColumnCopy(simObjectNamesCollection);
            var copyValues = CopyValuesForColumnCopyForCorrelationNumber(simObjectNamesCollection, fluidType, response.CompDataTableFormat, response.ThermoPropertyData, components.Split(','));
            // The header and the value rows are joined with a single newline; the value text has
            // its outer newlines trimmed.
            return columnNamesWithUnits + "\n" + copyValues;
        }

        /// <summary>
        /// The summary property and the other constant properties use different data types, so each
        /// gets its own query and value writer; the header logic is shared.
        /// </summary>
        private string GetColumnHeadersColumnWiseForConstantProperty(string[] simObjectNamesCollection, IFluidType fluidType, int propertyNumber)
        {
            var components = UnitOfWorkMsg.DirtyItems[0].Strings["Components"];
            if (propertyNumber == (int)ConstantPropertyType.SummaryProperty)
            {
                var queryType = QueryTypeProperties.ViewByAllProperties;
                var response = fluidType.GetAggregatedThermoProperty<FixedProperty, SummaryProperty>((ConstantPropertyType)propertyNumber, "Constants", queryType);
                var columnNamesWithUnits = ProcessColumnHeadersForColumnCopy(simObjectNamesCollection);
                var copyValues = CopyValuesForColumnCopyForSummaryProperty(simObjectNamesCollection, response.CompDataTableFormat, response.ThermoPropertyData, components.Split(','));
                return columnNamesWithUnits + "\n" + copyValues;
            }
            else
            {
                var queryType = QueryTypeProperties.ViewByAllProperties;
                var response = fluidType.GetAggregatedThermoProperty<FixedProperty, ConstantProperty>((ConstantPropertyType)propertyNumber, "Constants", queryType);
                var columnNamesWithUnits = ProcessColumnHeadersForColumnCopy(simObjectNamesCollection);
                var copyValues = CopyValuesForColumnCopyForConstantProperty(simObjectNamesCollection, response.CompDataTableFormat, response.ThermoPropertyData, components.Split(','));
                return columnNamesWithUnits + "\n" + copyValues;
            }
        }

        /// <summary>
        /// Builds a tab-separated header line. The final Trim drops the leading tab left when
        /// "Name" is already among the names. For example, [Name, TC] gives "Name\tTC", and [TC,
        /// TMin] gives "Name\tTC\tTMin".
        /// </summary>
        private static string ProcessColumnHeadersForColumnCopy(IReadOnlyList<string> columnNames)
        {
            // Special column name which is not added in framework
            const string componentNameColumn = "Name";

            // Freed by ToStringAndFree at the return; no exit path skips it.
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder csvColumnHeaders = psb.Builder;

            // Only the component names will be prefixed with Name
            if (!columnNames.Any(b => b.Equals(componentNameColumn, StringComparison.OrdinalIgnoreCase)))
            {
                csvColumnHeaders.Append(componentNameColumn);
            }

            foreach (var name in columnNames)
            {
                csvColumnHeaders.Append("\t" + name);
            }
            return psb.ToStringAndFree().Trim('\t');
        }

        /// <summary>
        /// Writes one line per component. Each line is the component name followed by a cell for
        /// each requested column that matches a column by ordinal name. Names that match no column
        /// get no cell. Correlation rows are taken by position, so row N belongs to the Nth
        /// component.
        /// </summary>
        private static string CopyValuesForColumnCopyForCorrelationNumber(string[] simObjectNamesCollection, IFluidType fluidType, IReadOnlyList<PropertyColumnData> columnAttributes,
			IReadOnlyList<TemperatureDependentData> tempDependentAttributes, IEnumerable<string> compNames)
        {
            var csvData = new StringBuilder();
            int count = 0;

            foreach (var component in compNames)
            {
                csvData.Append("\n" + component);

                foreach (var columnName in simObjectNamesCollection)
                {
                    var columnAttribute = columnAttributes.FirstOrDefault(b => b.ColumnName.Equals(columnName, StringComparison.Ordinal));
                    if (columnAttribute != null)
                    {
                        ProcessCopyingColumnValuesForCorrelationNumber(columnAttribute, csvData, tempDependentAttributes[count], fluidType);
                    }
                }

                count++;
            }

            // Each line starts with "\n", so trimming removes the leading newline before the first
            // line.
            return csvData.ToString().Trim('\n');
        }
        /// <summary>
        /// Appends one cell for the column's attribute. Masked values are written as StrMask.
        /// Nullable fields compare through GetValueOrDefault, so a null field is compared as zero.
        /// </summary>
        private static void ProcessCopyingColumnValuesForCorrelationNumber(PropertyColumnData columnAttribute, StringBuilder csvData, TemperatureDependentData tempDependentAttributes, IFluidType fluidType)
        {
            switch (columnAttribute.Attribute)
            {
                case "EquNumbers":
                    // Formatting a null EquNumbers gives an empty cell.
                    string equation = tempDependentAttributes.EquNumbers.GetValueOrDefault() == IntMask ? StrMask : tempDependentAttributes.EquNumbers.ToString();
                    csvData.Append("\t" + equation);
                    return;
                case "PropUnitsDesc":
                    string unitDesc = tempDependentAttributes.PropUnitsDesc == IntStrMask ? StrMask : tempDependentAttributes.PropUnitsDesc;
                    csvData.Append("\t" + unitDesc);
                    return;
                case "TC":
                    string tC = tempDependentAttributes.TC == DoubleMask ? StrMask : tempDependentAttributes.TC.ToString(CultureInfo.InvariantCulture);
                    csvData.Append("\t" + tC);
                    return;
                case "TMin":
                    string tMin = tempDependentAttributes.TMin.GetValueOrDefault() == DoubleMask ? StrMask : tempDependentAttributes.TMin.Value.ToString(CultureInfo.InvariantCulture);
                    csvData.Append("\t" + tMin);
                    return;
                case "TMax":
                    string tMax = tempDependentAttributes.TMax.GetValueOrDefault() == DoubleMask ? StrMask : tempDependentAttributes.TMax.Value.ToString(CultureInfo.InvariantCulture);
                    csvData.Append("\t" + tMax);
                    return;
                case "LogsDesc":
                    string log = tempDependentAttributes.LogsDesc == IntStrMask ? StrMask : tempDependentAttributes.LogsDesc;
                    csvData.Append("\t" + log);
                    return;
                case "NoOfCoeffs":
                    // NoOfCoeffs is written as is, without a mask check.
                    csvData.Append("\t" + tempDependentAttributes.NoOfCoeffs.ToString());
                    return;
            }

			// Any other attribute is treated as a coefficient name. When the index is negative or
			// past the coefficient list, nothing is appended for this column.
			int index = fluidType.GetOverridenCoeffIndex(columnAttribute.Attribute);
			if (index >= 0 && tempDependentAttributes.Coeffs.Count > index)
			{
				string coeffVal = tempDependentAttributes.Coeffs[index] == DoubleMask ? StrMask : tempDependentAttributes.Coeffs[index].ToString(CultureInfo.InvariantCulture);
				csvData.Append("\t" + coeffVal);
			}
		}  

        // Row wise copy
        private static string GetColumnHeadersRowWiseForCorrelationNumber(string[] simObjectNamesCollection, IFluidType fluidType, int correlationNumber)
        {
            // The query is filtered to the requested names, and its rows are matched to compNames
            // by position below.
            var correlationResponse = fluidType.GetAggregatedThermoProperty<TemperatureDependentProperty, TemperatureDependentData>
                    ((CorrProperty)correlationNumber, "Temperature Dependent", QueryTypeProperties.ViewByAllProperties, simObjectNamesCollection);
            var columnNames = ProcessColumnHeadersForRowCopy(correlationResponse.CompDataTableFormat);
            // Intersect keeps the order of simObjectNamesCollection, drops names the fluid lacks,
            // and removes duplicates, all case-insensitively.
            var compNames = simObjectNamesCollection.Intersect(fluidType.ComponentNames, StringComparer.OrdinalIgnoreCase);
            var copyValues = ProcessCopyValuesForRowCopyForCorrelationNumber(correlationResponse.ThermoPropertyData, compNames);
            // Unlike the column-wise layout, the header here lists every column of the data table,
            // not just the requested ones.
            return columnNames + "\n" + copyValues;
        }

        private static string GetColumnHeadersRowWiseForConstantProperty(string[] simObjectNamesCollection, IFluidType fluidType, int constantPropertyNumber)
        {
            // The summary property uses its own data type and writer; every other property number
            // goes through ConstantProperty.
            if (constantPropertyNumber == (int)ConstantPropertyType.SummaryProperty)
            {
                var response = fluidType.GetAggregatedThermoProperty<FixedProperty, SummaryProperty>
                        ((ConstantPropertyType)constantPropertyNumber, "Constants", QueryTypeProperties.ViewByAllProperties, simObjectNamesCollection);
                var columnNames = ProcessColumnHeadersForRowCopy(response.CompDataTableFormat);
                // Same case-insensitive filtering as the correlation layout, and the rows are
                // again matched by position.
                var compNames = simObjectNamesCollection.Intersect(fluidType.ComponentNames, StringComparer.OrdinalIgnoreCase);
                var copyValues = ProcessCopyValuesForRowCopyForSummaryProperty(response.ThermoPropertyData, compNames);
                return columnNames + "\n" + copyValues;
            }
            else
            {
                var constantResponse = fluidType.GetAggregatedThermoProperty<FixedProperty, ConstantProperty>
                        ((ConstantPropertyType)constantPropertyNumber, "Constants", QueryTypeProperties.ViewByAllProperties, simObjectNamesCollection);
                var columnNames = ProcessColumnHeadersForRowCopy(constantResponse.CompDataTableFormat);
                var compNames = simObjectNamesCollection.Intersect(fluidType.ComponentNames, StringComparer.OrdinalIgnoreCase);
                var copyValues = ProcessCopyValuesForRowCopyForConstantProperty(constantResponse.ThermoPropertyData, compNames);
                return columnNames + "\n" + copyValues;
            }
        }
        /// <summary>
        /// Always starts with "Name", then appends every column name from the data table, each
        /// preceded by a tab.
        /// </summary>
        private static string ProcessColumnHeadersForRowCopy(IReadOnlyList<PropertyColumnData> columnData)
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder csvColumnHeaders = psb.Builder;
            csvColumnHeaders.Append("Name");

            foreach (var column in columnData)
            {
                csvColumnHeaders.Append("\t" + column.ColumnName);
            }

            return psb.ToStringAndFree().Trim('\t');
        }

        /// <summary>
        /// Writes cells in a fixed order: EquNumbers, PropUnitsDesc, TC, TMin, TMax, LogsDesc,
        /// NoOfCoeffs, then every coefficient. This order does not depend on the column layout. The
        /// same masking rules as the column-wise cells apply.
        /// </summary>
        private static string ProcessCopyValuesForRowCopyForCorrelationNumber(IReadOnlyList<TemperatureDependentData> temperatureDependentData, IEnumerable<string> compNames)
        {
            var csvData = new StringBuilder();

            var temperatureDependentDataCount = 0;
            foreach (var component in compNames)
            {
                csvData.Append("\n" + component);
                var temDependentData = temperatureDependentData[temperatureDependentDataCount];
                csvData.Append("\t" + (temDependentData.EquNumbers.GetValueOrDefault() == IntMask ? StrMask : temDependentData.EquNumbers.ToString()));
                csvData.Append("\t" + (temDependentData.PropUnitsDesc == IntStrMask ? StrMask : temDependentData.PropUnitsDesc));
                csvData.Append("\t" + (temDependentData.TC == DoubleMask ? StrMask : temDependentData.TC.ToString(CultureInfo.InvariantCulture)));
                csvData.Append("\t" + (temDependentData.TMin.GetValueOrDefault() == DoubleMask ? StrMask : temDependentData.TMin.Value.ToString(CultureInfo.InvariantCulture)));
                csvData.Append("\t" + (temDependentData.TMax.GetValueOrDefault() == DoubleMask ? StrMask : temDependentData.TMax.Value.ToString(CultureInfo.InvariantCulture)));
                csvData.Append("\t" + (temDependentData.LogsDesc == IntStrMask ? StrMask : temDependentData.LogsDesc));
                csvData.Append("\t" + temDependentData.NoOfCoeffs.ToString());
                foreach (var coeff in temDependentData.Coeffs)
                {
                    csvData.Append("\t" + (coeff == DoubleMask ? StrMask : coeff.ToString(CultureInfo.InvariantCulture)));
                }
                temperatureDependentDataCount++;
            }
            return csvData.ToString().Trim('\n');
        }
        /// <summary>
        /// Writes a pasted value into the override only when it differs from the current aggregated
        /// value, and sets the matching status flag so the change is recorded. Values equal to the
        /// current data leave both the value and its flag untouched.
        /// </summary>
        private static void ProcessPasteColumnValuesForCorrelationNumber(PropertyColumnData columnAttribute, TemperatureDependentOverriddenData tempDependentAttributes, IFluidType fluidType, double value, TemperatureDependentData temperatureDependentData)
        {
			switch (columnAttribute.Attribute)
			{
				case "TC":
					// TMin and TMax are nullable; a null current value never equals the pasted
					// value, so the value is written.
					if (!temperatureDependentData.TC.Equals(value))
					{
						tempDependentAttributes.TC = value;
						tempDependentAttributes.TcStatus = true;
					}
					return;
				case "TMin":
					if (!temperatureDependentData.TMin.Equals(value))
					{
						tempDependentAttributes.TMin = value;
						tempDependentAttributes.TminStatus = true;
                    }
					return;
				case "TMax":
					if (!temperatureDependentData.TMax.Equals(value))
					{
						tempDependentAttributes.TMax = value;
						tempDependentAttributes.TmaxStatus = true;
                    }
					return;
				case "LogsDesc":
					if (!temperatureDependentData.LogsDesc.Equals(value))
					{
						// The double is truncated to an int before the cast to LogForm, so 1.9
						// becomes 1.
						tempDependentAttributes.Log = (LogForm)((int)value);
						tempDependentAttributes.LogStatus = true;
                    }
					return;
				case "EquNumbers":
					// A new equation is accepted only when it is among this component's
					// correlation numbers. Other numbers are silently ignored.
					if (!temperatureDependentData.EquNumbers.Equals((int)value) && temperatureDependentData.CorrelationNumbers.Contains((int)value))
					{
						tempDependentAttributes.Equation = (int)value;
						tempDependentAttributes.EqStatus = true;
                    }
					return;
				default:
					// Coefficient columns are located by attribute name, and the status flag is
					// set at the same index as the value.
					var index = fluidType.GetOverridenCoeffIndex(columnAttribute.Attribute);
					if (index >= 0 && index < temperatureDependentData.Coeffs.Count)
					{
						if (!temperatureDependentData.Coeffs[index].Equals(value))
						{
							tempDependentAttributes.Coeffs[index] = value;
							tempDependentAttributes.CoeffStatus[index] = true;
						}
					}
					break;
			}
        }

        /// <summary>
        /// Writes a fixed order of cells: FullName, Bank, CASNo, ZaldeLinID, Formula. Rows are
        /// matched to compNames by position.
        /// </summary>
        private static string ProcessCopyValuesForRowCopyForSummaryProperty(IReadOnlyList<SummaryProperty> summProperty, IEnumerable<string> compNames)
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder csvData = psb.Builder;

            var summaryPropertyCount = 0;
            foreach (var component in compNames)
            {
                csvData.Append("\n" + component);
                var sumProperty = summProperty[summaryPropertyCount];
                csvData.Append("\t" + sumProperty.FullName);
                csvData.Append("\t" + sumProperty.Bank);
                csvData.Append("\t" + sumProperty.CASNo);
                csvData.Append("\t" + sumProperty.ZaldeLinID.ToString());
                csvData.Append("\t" + sumProperty.Formula);
                summaryPropertyCount++;
            }
            return psb.ToStringAndFree().Trim('\n');
        }

        /// <summary>
        /// Writes every entry of the property's Data list in order. Rows are matched to compNames
        /// by position, so their count must cover the component names.
        /// </summary>
        private static string ProcessCopyValuesForRowCopyForConstantProperty(IReadOnlyList<ConstantProperty> constantProperty, IEnumerable<string> compNames)
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder csvData = psb.Builder;

            var constantPropertyCount = 0;
            foreach (var component in compNames)
            {
                csvData.Append("\n" + component);
                var constProperty = constantProperty[constantPropertyCount];
                foreach (var constant in constProperty.Data)
                {
                    // Nullable doubles are appended with invariant-culture formatting, like the
                    // correlation values.
                    if (constant.GetValueOrDefault() == DoubleMask)
                        csvData.Append("\t" + StrMask);
                    else csvData.Append("\t" + constant?.ToString(CultureInfo.InvariantCulture));
                }
                // Advances in step with compNames, so the Nth component always reads the Nth data
                // row.
                constantPropertyCount++;
            }
            return psb.ToStringAndFree().Trim('\n');
        }

        /// <summary>
        /// Same query as the copy path, filtered to the given names. It returns the constant rows
        /// and passes the column layout out through columnData.
        /// </summary>
        private static IReadOnlyList<ConstantProperty> GetFluidTemperatureAggregateDataForConstantProperty(IFluidType fluidType, int propertyNumber, string[] simObjectNamesCollection, out IReadOnlyList<PropertyColumnData> columnData)
        {
            var queryType = QueryTypeProperties.ViewByAllProperties;
            AggregatedThermoData<FixedProperty, ConstantProperty> response = fluidType.GetAggregatedThermoProperty<FixedProperty, ConstantProperty>
                (((ConstantPropertyType)propertyNumber), "Constants", queryType, simObjectNamesCollection);
            var constPropertyData = response.ThermoPropertyData;
            columnData = response.CompDataTableFormat;
            return constPropertyData;
        }

        /// <summary>
        /// Same cell-walking and alignment rules as the correlation update, but with no equation
        /// switching.
        /// </summary>
        private static void ProcessUpdateValuesForConstantProperty(IEnumerable<PropertyColumnData> temperatureDependentColumnData, IReadOnlyList<string> copiedRow, int columnIndex, ConstantOverriddenData overrideData, ConstantProperty constantProperty)
        {
            foreach (var column in temperatureDependentColumnData.Take(copiedRow.Count))
            {
                double value;
                if (column.IsEditable && columnIndex < copiedRow.Count)
                    if (double.TryParse(copiedRow[columnIndex], NumberStyles.Any, CultureInfo.InvariantCulture, out value) && !double.IsNaN(value))
                        ProcessPasteColumnValuesForConstantProperty(column, overrideData, value, constantProperty);
                columnIndex++;
            }
        }

        /// <summary>
        /// The attribute is mapped to a slot in Data. A slot that is negative or out of range is
        /// ignored, and the override is written only when the pasted value differs from the current
        /// one.
        /// </summary>
        private static void ProcessPasteColumnValuesForConstantProperty(PropertyColumnData columnAttribute, ConstantOverriddenData constantPropertyAttributes, double value, ConstantProperty constantProperty)
        {
            FluidTypeMethodDataUtils.GetDataIndexForConstantData(columnAttribute.Attribute, out int index);
            if (index >= 0 && constantProperty.Data.Count > index)
            {
                if (!constantProperty.Data[index].Equals(value))
                {
                    constantPropertyAttributes.Data[index] = value;
                }
            }
        }

        /// <summary>
        /// Column-wise constant copy. One line per component, with a cell for each requested column
        /// name that matches a column by ordinal name.
        /// </summary>
        private static string CopyValuesForColumnCopyForConstantProperty(string[] simObjectNamesCollection, IReadOnlyList<PropertyColumnData> 
			columnAttributes,IReadOnlyList<ConstantProperty> constantPropertyAttributes, IEnumerable<string> compNames)
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder csvData = psb.Builder;
            int count = 0;

            foreach (var component in compNames)
            {
                csvData.Append("\n" + component);

                foreach (var columnName in simObjectNamesCollection)
                {
                    var columnAttribute = columnAttributes.FirstOrDefault(b => b.ColumnName.Equals(columnName, StringComparison.Ordinal));
                    if (columnAttribute != null)
                    {
                        ProcessCopyingColumnValuesForConstantProperty(columnAttribute, csvData, constantPropertyAttributes[count]);
                    }
                }
                count++;
            }
            return psb.ToStringAndFree().Trim('\n');
        }

        /// <summary>
        /// Column-wise summary copy, following the same per-component line and column-matching
        /// rules as the constant copy.
        /// </summary>
        private static string CopyValuesForColumnCopyForSummaryProperty(string[] simObjectNamesCollection, IReadOnlyList<PropertyColumnData> columnAttributes,
			IReadOnlyList<SummaryProperty> summaryPropertyAttributes, IEnumerable<string> compNames)
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder csvData = psb.Builder;
            var count = 0;

            foreach (var component in compNames)
            {
                csvData.Append("\n" + component);

                foreach (var columnName in simObjectNamesCollection)
                {
                    var columnAttribute = columnAttributes.FirstOrDefault(b => b.ColumnName.Equals(columnName, StringComparison.Ordinal));
                    if (columnAttribute != null)
                    {
                        ProcessCopyingColumnValuesForSummaryProperty(columnAttribute, csvData, summaryPropertyAttributes[count]);
                    }
                }

                count++;
            }
            return psb.ToStringAndFree().Trim('\n');
        }

        /// <summary>
        /// Appends one summary cell. An attribute not listed below appends nothing, so that column
        /// gets no cell.
        /// </summary>
        private static void ProcessCopyingColumnValuesForSummaryProperty(PropertyColumnData columnAttribute, StringBuilder csvData, SummaryProperty summaryProperty)
        {
            if (columnAttribute.Attribute == "FullName")
            {
                csvData.Append("\t" + summaryProperty.FullName);
                return;
            }

            if (columnAttribute.Attribute == "Bank")
            {
                csvData.Append("\t" + summaryProperty.Bank);
                return;
            }

            if (columnAttribute.Attribute == "CASNo")
            {
                csvData.Append("\t" + summaryProperty.CASNo);
                return;
            }

            if (columnAttribute.Attribute == "ZaldeLinID")
            {
                csvData.Append("\t" + summaryProperty.ZaldeLinID);
                return;
            }

            if (columnAttribute.Attribute == "Formula")
            {
                csvData.Append("\t" + summaryProperty.Formula);
                return;
            }
        }

        /// <summary>
        /// Uses the same attribute-to-slot mapping as the paste path. A null slot gives an empty
        /// cell, and a masked slot gives StrMask.
        /// </summary>
        private static void ProcessCopyingColumnValuesForConstantProperty(PropertyColumnData columnAttribute, StringBuilder csvData, ConstantProperty constantProperty)
        {
            FluidTypeMethodDataUtils.GetDataIndexForConstantData(columnAttribute.Attribute, out int index);
            if (index >= 0 && constantProperty.Data.Count > index)
            {
                if (constantProperty.Data[index].GetValueOrDefault() == DoubleMask)
                    csvData.Append("\t" + StrMask);
                else csvData.Append("\t" + constantProperty.Data[index]?.ToString(CultureInfo.InvariantCulture));              
            }
        }

        /// <summary>
        /// Cuts the comma list at the first ordinal occurrence of the selected name. For example,
        /// "A,B,C,D" with "C" gives ["C", "D"]. If the name is absent, IndexOf returns -1 and
        /// Remove throws ArgumentOutOfRangeException.
        /// </summary>
        private static string[] ProcessComponentNames(string selectedComponent, string components)
        {
            var indexOfSelectedComponent = components.IndexOf(selectedComponent, StringComparison.Ordinal);
            var compName = components.Remove(0, indexOfSelectedComponent).Split(',');
            return compName;
        }

        /// <summary>
        /// NameKey is split on '.'; the last segment names the fluid inside the library. The
        /// explicit cast throws if the child found is not an IFluidType.
        /// </summary>
        private IFluidType GetFluid()
        {
            string[] nameKey = UnitOfWorkMsg.NameKey.Split('.');
            var library = GetLibrary(nameKey);
            var fluidName = nameKey.Last();
            return library == null || !library.TryGetChildByName(fluidName, out ISimObject fluidType) ? null : (IFluidType)fluidType;
        }
        #endregion
    }
}
