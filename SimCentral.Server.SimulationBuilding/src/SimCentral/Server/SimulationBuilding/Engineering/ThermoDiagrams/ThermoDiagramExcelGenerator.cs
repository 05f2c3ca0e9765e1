namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using Ixvoto.Utilities;
    using NPOI.OOXML.XSSF.UserModel;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;
    using NPOI.XSSF.UserModel;
    using Server.Shared.Plot2D;
    using Server.SimulationBuilding.Engineering.Utilities;
    using Server.SimulationBuilding.Interfaces;
    using SolutionEngine.SolutionEngine;
    using UomConverter = Server.Shared.UomConverter;

    /// <summary>
    /// Class to create a Thermo Diagram output in Excel format.
    /// </summary>
    public sealed class ThermoDiagramExcelGenerator : IDisposable
    {
        /// <summary>
        /// The string 'Number' used in Thermo diagram Excel output sheet.
        /// </summary>
        private const string Number = "Number";

        /// <summary>
        /// The string 'Fluid Data' used in Thermo diagram Excel output sheet.
        /// </summary>
        private const string FluidDataSheet = "Fluid Data";

        /// <summary>
        /// The string 'ThermoStyle' used in Thermo diagram Excel output sheet.
        /// </summary>
        private const string ThermoStyle = "ThermoStyle";

        /// <summary>
        /// The string 'ValuesBackgroundStyle' used in Thermo diagram Excel output sheet.
        /// </summary>
        private const string ValuesBackgroundStyle = "ValuesBackgroundStyle";

        /// <summary>
        /// The string 'ValuesBackgroundStyleHorizontalCentreAlignment' used in Thermo diagram Excel output sheet.
        /// </summary>
        private const string ValuesBackgroundStyleHorizontalCentreAlignment = "ValuesBackgroundStyleHorizontalCentreAlignment";

        /// <summary>
        /// A static instance of Color to set the foreground color property to Thermo style.
        /// </summary>
        private static readonly XSSFColor thermoStyleForegroundColor = new XSSFColor(new byte[] { 15, 118, 199 });

        /// <summary>
        /// A static instance of Color to set the foreground color property to values background style.
        /// </summary>
        private static readonly XSSFColor valuesBackgroundStyleForegroundColor = new XSSFColor(new byte[] { 242, 242, 242 });

        /// <summary> A header columns array used to apply auto size used in Excel.</summary>
        private static readonly int[] HeaderFontColumns = new int[] { -1 };

        /// <summary>
        /// A readonly instance of InternalThermoDiagramBase.
        /// </summary>
        private readonly IInternalThermoDiagramBase diagram;

        /// <summary>
        /// A readonly instance of ICurveResult List.
        /// </summary>
        private readonly IReadOnlyList<ICurveResult> localResults;

        /// <summary>
        /// A readonly instance of work book.
        /// </summary>
        private readonly XSSFWorkbook workBook;

        /// <summary>
        /// A readonly instance of XSSFCellStyle IReadOnlyDictionary.
        /// </summary>
        private readonly IReadOnlyDictionary<string, XSSFCellStyle> stylesForThermoDiagramExcelGenerator;

        /// <summary>The excel utilities to be used for report sheet generation.</summary>
        private ExcelUtilities ReportSheetExcelUtilities;

        /// <summary>The excel utilities to be used for fluid sheet generation.</summary>
        private ExcelUtilities FuildSheetExcelUtilities;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermoDiagramExcelGenerator" /> class.
        /// </summary>
        /// <param name="diagram">The diagram.</param>
        public ThermoDiagramExcelGenerator(IInternalThermoDiagramBase diagram)
        {
            // The styles are created on this workbook, so it must exist before the style
            // dictionary below is built.
            this.workBook = new XSSFWorkbook();
            this.diagram = diagram;
            this.localResults = diagram.Results;

            // These shared styles are created once per workbook so that cells reuse them rather
            // than adding new styles each time.
            this.stylesForThermoDiagramExcelGenerator = new Dictionary<string, XSSFCellStyle>
            {
                { ThermoStyle, this.AddThermoStyle() },
                { ValuesBackgroundStyle, this.AddValuesBackgroundStyle() },
                { ValuesBackgroundStyleHorizontalCentreAlignment, this.AddValuesBackgroundStyle(true) }
            };
        }

        /// <summary>
        /// Generates the diagram.
        /// </summary>
        /// <returns>Returns the memory stream to the caller.</returns>
        public Stream GenerateDiagram()
        {
            // Curves whose metadata holds the key "SkipFromExcel" get no sheet. The key is matched
            // by presence only; its value is not read.
            foreach (ICurveResult curveResult in diagram.Results.Where(result => !result.Metadata.ContainsKey("SkipFromExcel")))
            {
                this.AddReportSheetToExcel(curveResult);
            }

            // The fluid sheet is added last, so it follows all curve sheets in the workbook.
            this.AddFluidDataSheetToExcel();

            MemoryStream ms = new MemoryStream();
            // The second argument keeps the stream open after writing, so it can be rewound and
            // returned. The caller owns the stream and must dispose it.
            this.workBook.Write(ms, true);
            ms.Seek(0, SeekOrigin.Begin);

            return ms;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            this.workBook.Dispose();
        }

        /// <summary>
        /// Adds the thermo style.
        /// </summary>
        /// <returns>A style for Thermo diagram generator.</returns>
        public XSSFCellStyle AddThermoStyle()
        {
            XSSFCellStyle style = (XSSFCellStyle)this.workBook.CreateCellStyle();
            XSSFFont font = (XSSFFont)this.workBook.CreateFont();

            // Set the style for Thermo style exported file.
            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.FillPattern = FillPattern.SolidForeground;
            style.WrapText = true;
            style.SetFillForegroundColor(thermoStyleForegroundColor);
            font.Color = IndexedColors.White.Index;
            style.SetFont(font);

            return style;
        }

        /// <summary>
        /// Adds the values background style.
        /// </summary>
        /// <param name="centerhorizontalAlignment">if set to <c>true</c> [centerhorizontal alignment].</param>
        /// <returns>A style for Thermo diagram generator with background and foreground.</returns>
        private XSSFCellStyle AddValuesBackgroundStyle(bool centerhorizontalAlignment = false)
        {
            XSSFCellStyle style = (XSSFCellStyle)this.workBook.CreateCellStyle();

            // Set the style for Values Background Style.
            if (centerhorizontalAlignment)
            {
                style.Alignment = HorizontalAlignment.Center;
            }

            style.FillPattern = FillPattern.SolidForeground;
            style.WrapText = true;
            style.SetFillForegroundColor(valuesBackgroundStyleForegroundColor);
            return style;
        }

        /// <summary>
        /// Adds the report sheet to excel.
        /// </summary>
        /// <param name="result">The result.</param>
        private void AddReportSheetToExcel(ICurveResult result)
        {
            var reportSheet = this.workBook.CreateSheet(result.DefaultTitle);

            // The sheet is created before this check, so an empty result list still leaves an
            // empty sheet in the workbook.
            if (localResults.Count == 0)
            {
                return;
            }

            // PropertiesData.Count + 3 is the width passed to ExcelUtilities. The variable name
            // says plus 4, but the code adds 3.
            var propertiesDataCountPlus4 = result.PropertiesData.Count + 3;

            this.ReportSheetExcelUtilities = new ExcelUtilities(reportSheet, propertiesDataCountPlus4);

            var mapOfGroupToIndices = CreateMapOfGroupToIndices(result);

            // The return value is discarded; the call has no effect on the sheet.
            NumberOfColumns(mapOfGroupToIndices);

            var column = 0;

            // Row 0 holds the title and row 1 the group headers, so property names and units go in
            // row 2 and data starts at row 3.
            var pointHeadingRow = 2; // HeadingHeight + UnitOfMeasurementHeight.
            // The rows and cells for the whole sheet are created here, sized from the first
            // series. Every later GetRow/GetCell call depends on this step, so it must run before
            // the property columns are filled.
            this.AddSerialNumbersColumn(reportSheet, pointHeadingRow, column, result.PropertiesData[0].Points.Count, result);
            column++;

            // Column 0 holds the serial numbers, so property columns start at 1. The group row is
            // 1 and the header row is 2. The returned value is one past the last column written.
            column = this.AddPropertyColumnsToReportSheet(mapOfGroupToIndices, reportSheet, 1, column, 2, result);

            // Both the title merge and the header styling stop at the last property column, so the
            // single-point label column is not included.
            this.AddTitleToExcel(reportSheet, column - 1, this.ReportSheetExcelUtilities);
            this.ApplyHeaderStylesToExcel(reportSheet, 0, 0, 2, column - 1);
            this.ReportSheetExcelUtilities.ApplyColumnSize(HeaderFontColumns);
        }

        /// <summary>
        /// Creates the rows and cells in the worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="numberOfRows">The number of rows.</param>
        /// <param name="numberOfColumns">The number of columns.</param>
        private void CreateRowsAndCells(ISheet worksheet, int numberOfRows, int numberOfColumns)
        {
            // If the sheet is empty (LastRowNum 0) rows are created from row 0; otherwise creation
            // starts just after the last existing row. Row 0 of a sheet holding only row 0 is
            // recreated, which discards its cells.
            int rowNumbersCompensator = worksheet.LastRowNum == 0 ? worksheet.LastRowNum : worksheet.LastRowNum + 1;

            // The upper bound is inclusive, so numberOfRows + 1 rows are created on an empty
            // sheet. For example, LastRowNum 0 and numberOfRows 1 create rows 0 and 1.
            var numberOfRowsPlusRowNumberCompensator = worksheet.LastRowNum + numberOfRows;

            for (int rows = rowNumbersCompensator; rows <= numberOfRowsPlusRowNumberCompensator; rows++)
            {
                var row = worksheet.CreateRow(rows);

                // The column bound is inclusive as well, so numberOfColumns + 1 cells are created
                // in each row, all with the grey values style.
                for (int columns = 0; columns <= numberOfColumns; columns++)
                {
                    row.CreateCell(columns).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
                }
            }
        }

        /// <summary>
        /// Returns number of columns.
        /// </summary>
        /// <param name="mapOfGroupToIndices">The map of group to indices.</param>
        /// <returns>Number of columns.</returns>
        private static int NumberOfColumns(IDictionary<string, List<int>> mapOfGroupToIndices)
        {
            int numberOfColumns = 1;
            foreach (var pair in mapOfGroupToIndices)
            {
                foreach (var index in pair.Value)
                {
                    numberOfColumns++;
                }
            }

            return numberOfColumns;
        }

        /// <summary>
        /// Adds the property columns to report sheet.
        /// </summary>
        /// <param name="mapOfGroupToIndices">The map of group to indices.</param>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="groupRow">The group row.</param>
        /// <param name="column">The column.</param>
        /// <param name="propertyHeaderRow">The property header row.</param>
        /// <param name="curveResult">The curve result.</param>
        /// <returns>Column count.</returns>
        private int AddPropertyColumnsToReportSheet(
            IDictionary<string, List<int>> mapOfGroupToIndices,
            ISheet worksheet,
            int groupRow,
            int column,
            int propertyHeaderRow,
            ICurveResult curveResult)
        {
            foreach (KeyValuePair<string, List<int>> pair in mapOfGroupToIndices)
            {
                this.AddGroupHeaderToExcel(worksheet, groupRow, column, pair);

                foreach (var index in pair.Value)
                {
                    var propertyHeaderRowCompensator = propertyHeaderRow;
                    var item = curveResult.PropertyItems[index];
                    var setPropertyHeaderAndUomsInExcel =
                        this.SetPropertyHeaderAndUomsInExcel(worksheet, item, column, out var internalUnits, propertyHeaderRowCompensator);

                    propertyHeaderRowCompensator++;
                    var row = propertyHeaderRowCompensator;
                    this.AddValuesToWorkSheet(worksheet, column, curveResult, index, setPropertyHeaderAndUomsInExcel, internalUnits, item, propertyHeaderRowCompensator);
                    this.AddSinglePointStyle(worksheet, curveResult, item, row);

                    column++;
                }
            }

            return column;
        }

        /// <summary>
        /// Adds the values to work sheet.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="column">The column.</param>
        /// <param name="curveResult">The curve result.</param>
        /// <param name="index">The index.</param>
        /// <param name="displayUnits">The display units.</param>
        /// <param name="internalUnits">The internal units.</param>
        /// <param name="propertyItem">The property item.</param>
        /// <param name="row">The row.</param>
        private void AddValuesToWorkSheet(
            ISheet worksheet,
            int column,
            ICurveResult curveResult,
            int index,
            string displayUnits,
            string internalUnits,
            IPropertyItem propertyItem,
            int row)
        {
            var startingTemperaturePoint = -1;

            // The starting or operating point index is read only from the first property item.
            // That point's row is left out of every column, so all columns stay aligned with the
            // serial numbers column.
            if (curveResult.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Fluid Starting Value", out var startingTemperature))
            {
                // int.Parse throws if the attribute is not an integer in invariant culture, and
                // the whole export fails.
                startingTemperaturePoint = int.Parse(startingTemperature, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                if (curveResult.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Operating Point", out var operatingPoint))
                {
                    startingTemperaturePoint = int.Parse(operatingPoint, System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            for (var propertyDataIndex = 0; propertyDataIndex < curveResult.PropertiesData[index].Points.Count; propertyDataIndex++)
            {
                // When the skipped index is -1 (no attribute), no point is skipped. Otherwise the
                // rows below it move up by one, so row no longer equals row plus
                // propertyDataIndex.
                if (startingTemperaturePoint != propertyDataIndex)
                {
                    var valueInSelectedUnits = curveResult.PropertiesData[index].Points[propertyDataIndex];

                    // The conversion runs only when both unit names are known; otherwise the
                    // stored internal value is written unchanged.
                    if (displayUnits != null && internalUnits != null)
                    {
                        valueInSelectedUnits =
                            UomConverter.Convert(displayUnits, internalUnits, valueInSelectedUnits, propertyItem.Attributes["VarType"]);
                    }

                    // NaN points are written as empty text, not as a number, so the cell is blank
                    // in Excel.
                    if (double.IsNaN(valueInSelectedUnits))
                    {
                        // row is advanced only for points that are written, which keeps the output
                        // contiguous after the skipped point.
                        this.ReportSheetExcelUtilities.SetValue(string.Empty, worksheet.GetRow(row++).GetCell(column));
                    }
                    else
                    {
                        this.ReportSheetExcelUtilities.SetValue(valueInSelectedUnits, worksheet.GetRow(row++).GetCell(column));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the single point style.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="curveResult">The curve result.</param>
        /// <param name="propertyItem">The property item.</param>
        /// <param name="initialRow">The initial row.</param>
        private void AddSinglePointStyle(ISheet worksheet, ICurveResult curveResult, IPropertyItem propertyItem, int initialRow)
        {
            // Only attributes with the "SinglePoint." prefix mark rows to highlight. Their value
            // is a point index that is added to the first data row.
            foreach (var pair in propertyItem.Attributes.Where(attribute => attribute.Key.StartsWith("SinglePoint.", StringComparison.Ordinal)))
            {
                string style;

                // These two keys mark the row that AddValuesToWorkSheet removes, so there is no
                // row to highlight for them.
                if (pair.Key == "SinglePoint.Fluid Starting Value" || pair.Key == "SinglePoint.Operating Point")
                {
                    continue;
                }

                style = InternalThermoDiagramBase.ExtractNameOfSinglePoint(pair.Key);
                this.SetCellStyle(worksheet, curveResult, initialRow, pair, style);
            }
        }

        /// <summary>
        /// Sets the cell style.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="curveResult">The curve result.</param>
        /// <param name="initialRow">The initial row.</param>
        /// <param name="pointAttribute">The point attribute.</param>
        /// <param name="style">The style.</param>
        private void SetCellStyle(ISheet worksheet, ICurveResult curveResult, int initialRow, KeyValuePair<string, string> pointAttribute, string style)
        {
            // The label column is placed two columns past the property columns. That leaves one
            // column (PropertyItems.Count + 1) as a gap, and the gap keeps its existing style.
            var singlePointsColumn = curveResult.PropertyItems.Count + 2;
            // The point index is added to the first data row, less one for a point after the
            // removed row, so it lands on the same row as its data.
            var pointIndex = int.Parse(pointAttribute.Value, CultureInfo.InvariantCulture);
            var firstAttributes = curveResult.PropertyItems[0].Attributes;
            var removedPoint = firstAttributes.TryGetValue("SinglePoint.Fluid Starting Value", out var removedIndex) || firstAttributes.TryGetValue("SinglePoint.Operating Point", out removedIndex)
                ? int.Parse(removedIndex, CultureInfo.InvariantCulture)
                : -1;
            var singlePointsRow = initialRow + pointIndex - (removedPoint >= 0 && pointIndex > removedPoint ? 1 : 0);
            // The cells from PropertyItems.Count up to the label column are created here because
            // the row was built only as wide as PropertiesData.Count.
            CreateCells(worksheet, singlePointsRow, curveResult.PropertyItems.Count, singlePointsColumn);
            var singlePointRow = worksheet.GetRow(singlePointsRow);

            // The definition is matched by name, ignoring case. FirstOrDefault returns null when
            // nothing matches, and StyleForSinglePoint then dereferences it.
            var plotDataDefinition = this.diagram.SinglePointsDefinitions.FirstOrDefault(definition => definition.Name.Equals(style, StringComparison.OrdinalIgnoreCase));

            for (int i = 0; i < singlePointsColumn - 1; i++)
            {
                // A new style object is created for each cell. Each call adds a style to the
                // workbook, so large curves with many points increase the size of the style table.
                singlePointRow.GetCell(i).CellStyle = this.StyleForSinglePoint(plotDataDefinition);
            }

            singlePointRow.GetCell(singlePointsColumn).CellStyle = this.StyleForSinglePoint(plotDataDefinition);

            this.ReportSheetExcelUtilities.SetValue(style, worksheet.GetRow(singlePointsRow).GetCell(singlePointsColumn));
            worksheet.AutoSizeColumn(singlePointsColumn);
        }

        /// <summary>
        /// Singles the point style.
        /// </summary>
        /// <param name="plotDataDefinition">The plot data definition.</param>
        /// <returns>A single cell style.</returns>
        private XSSFCellStyle StyleForSinglePoint(SinglePointDefinition plotDataDefinition)
        {
            var style = (XSSFCellStyle)this.workBook.CreateCellStyle();
            var font = (XSSFFont)this.workBook.CreateFont();

            font.Color = IndexedColors.White.Index;
            style.FillPattern = FillPattern.SolidForeground;
            // A color starting with '#' is parsed as HTML hex; any other value is taken as a known
            // color name. An unknown name gives an empty color, which is fully transparent black.
            var color = plotDataDefinition.Color.StartsWith('#') ? ColorTranslator.FromHtml(plotDataDefinition.Color) : Color.FromName(plotDataDefinition.Color);
            style.SetFont(font);
            // The bytes are passed in ARGB order, with alpha included.
            style.SetFillForegroundColor(new XSSFColor(new byte[] { color.A, color.R, color.G, color.B }));

            return style;
        }

        /// <summary>
        /// Creates the cells in the worksheet.
        /// </summary>
        /// <param name="sheet">The worksheet.</param>
        /// <param name="row">The row.</param>
        /// <param name="fromColumn">From column.</param>
        /// <param name="numberOfColumn">The number of columns.</param>
        private static void CreateCells(ISheet sheet, int row, int fromColumn, int numberOfColumn)
        {
            for (int i = fromColumn; i <= numberOfColumn; i++)
            {
                sheet.GetRow(row).CreateCell(i);
            }
        }

        /// <summary>
        /// Adds the Fluid Data sheet to excel.
        /// </summary>
        private void AddFluidDataSheetToExcel()
        {
            var fluidDataWorksheet = this.workBook.CreateSheet(FluidDataSheet);
            // numberOfRows 3 is only the width given to ExcelUtilities; rows are created further
            // below.
            var numberOfRows = 3;

            this.FuildSheetExcelUtilities = new ExcelUtilities(fluidDataWorksheet, numberOfRows);
            var numberOfColumns = 1;

            // On the new sheet this creates rows 0 and 1 with two cells each: the title row and
            // the "Thermo method" row.
            this.CreateRowsAndCells(fluidDataWorksheet, 1, numberOfColumns);

            this.FuildSheetExcelUtilities.SetValue("Thermo method", fluidDataWorksheet.GetRow(1).GetCell(0));
            fluidDataWorksheet.GetRow(1).GetCell(0).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];

            // "Not available" remains only when the fluid type is null or has no "System" method.
            // Otherwise AddContentToFluidDataExcelSheet overwrites it.
            this.FuildSheetExcelUtilities.SetValue("Not available", fluidDataWorksheet.GetRow(1).GetCell(1));
            fluidDataWorksheet.GetRow(1).GetCell(1).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
            var fluidType = this.diagram.FluidType;

            if (fluidType != null)
            {
                var nextRowForFluidComposition = 3;
                // Only the first curve's first property item decides whether the operating
                // conditions block is written.
                var resultsFieldIsNotNullAndContainsSomeItems = this.diagram.Results.Count > 0 && this.diagram.Results[0].PropertyItems.Count > 0;

                if (resultsFieldIsNotNullAndContainsSomeItems)
                {
                    if (this.diagram.Results[0].PropertyItems[0].Attributes.ContainsKey("SinglePoint.Fluid Starting Value"))
                    {
                        this.AddOperatingConditionsToFluidDataSheet(fluidDataWorksheet, nextRowForFluidComposition);
                        // The operating conditions take rows 2 and 3, so the composition header
                        // moves from row 3 to row 5.
                        nextRowForFluidComposition += 2;
                    }
                    else if (this.diagram.Results[0].PropertyItems[0].Attributes.ContainsKey("SinglePoint.Operating Point"))
                    {
                        this.AddOperatingConditionsToFluidDataSheet(fluidDataWorksheet, nextRowForFluidComposition);
                        nextRowForFluidComposition += 2;
                    }
                }

                var nextRow = this.AddContentToFluidDataExcelSheet(fluidDataWorksheet, nextRowForFluidComposition);
                // The rename happens after the contents are written because the sheet is looked up
                // by its original name, "Fluid Data".
                this.AddStreamDetailsToFluidDataSheet(nextRow, fluidDataWorksheet, out var renameFluidSheet, out var newSheetName);
                if (renameFluidSheet)
                {
                    this.workBook.SetSheetName(this.workBook.GetSheetIndex(FluidDataSheet), newSheetName);
                }

                if (this.diagram.FluidComponentDictionary != null)
                {
                    // This makes sure the composition header row exists before it is styled,
                    // including when no components were written.
                    var numberOfRowsRequiredToDrawFluidComposition = nextRowForFluidComposition - 1;
                    if (fluidDataWorksheet.LastRowNum < numberOfRowsRequiredToDrawFluidComposition)
                    {
                        this.CreateRowsAndCells(fluidDataWorksheet, numberOfRowsRequiredToDrawFluidComposition, 1);
                    }

                    this.ApplyHeaderStylesToExcel(fluidDataWorksheet, nextRowForFluidComposition, 0, nextRowForFluidComposition, 1);
                }
            }

            // The fluid sheet title spans columns 0 and 1.
            this.AddTitleToExcel(fluidDataWorksheet, 1, this.FuildSheetExcelUtilities);
            this.ApplyHeaderStylesToExcel(fluidDataWorksheet, 0, 0, 0, 1);
            this.FuildSheetExcelUtilities.ApplyColumnSize(HeaderFontColumns);
        }

        /// <summary>
        /// Adds the stream details to fluid data sheet.
        /// </summary>
        /// <param name="nextRow">The next row.</param>
        /// <param name="fluidDataWorksheet">The fluid data worksheet.</param>
        /// <param name="renameFluidSheet">if set to <c>true</c> [rename fluid sheet].</param>
        /// <param name="newSheetName">New name of the sheet.</param>
        private void AddStreamDetailsToFluidDataSheet(int nextRow, ISheet fluidDataWorksheet, out bool renameFluidSheet, out string newSheetName)
        {
            newSheetName = fluidDataWorksheet.SheetName;
            renameFluidSheet = false;

            // The exact type is compared, so subclasses of HeatCurve keep the "Fluid Data" name
            // and get no summary.
            if (this.diagram.GetType() != typeof(HeatCurve))
            {
                return;
            }

            renameFluidSheet = true;
            newSheetName = "Summary";
            var heatCurve = (HeatCurve)this.diagram;

            // The sheet is renamed for every heat curve, but only DownToPinchTemperature adds the
            // stream conditions rows.
            if (heatCurve.configurationBasis != ConfigurationBasis.DownToPinchTemperature)
            {
                return;
            }

            var numberOfColumns = 1;

            // The argument is a count measured from LastRowNum. It creates the rows up to nextRow,
            // with cells in columns 0 to 2.
            this.CreateRowsAndCells(fluidDataWorksheet, nextRow - fluidDataWorksheet.LastRowNum, 2);
            fluidDataWorksheet.AddMergedRegion(new CellRangeAddress(nextRow, nextRow, 0, numberOfColumns));
            for (var i = 0; i <= numberOfColumns; i++)
            {
                this.FuildSheetExcelUtilities.SetValue("Stream conditions", fluidDataWorksheet.GetRow(nextRow).GetCell(i));
            }

            // Height is in twips, so 25 is a little over one point.
            fluidDataWorksheet.GetRow(nextRow).Height = 25;
            this.ApplyHeaderStylesToExcel(fluidDataWorksheet, nextRow, 0, nextRow, numberOfColumns);

            nextRow++;
            this.CreateRowsAndCells(fluidDataWorksheet, nextRow - fluidDataWorksheet.LastRowNum, 2);

            this.FuildSheetExcelUtilities.SetValue("Inlet temperature", fluidDataWorksheet.GetRow(nextRow).GetCell(0));
            fluidDataWorksheet.GetRow(nextRow).GetCell(0).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];

            var varType = "Temperature";
            var displayUnits = heatCurve.GetDisplayUnits(varType);
            var internalUnits = heatCurve.GetInternalUnits(varType);

            if (displayUnits != null && internalUnits != null)
            {
                var startingTemperature = heatCurve.StartingTemperature;
                var endingTemperature = heatCurve.EndingTemperature;
                // The temperatures are strings; a value that does not parse leaves the value and
                // unit cells empty.
                this.SetTemperatureValue(nextRow, fluidDataWorksheet, varType, displayUnits, internalUnits, startingTemperature);

                nextRow++;
                this.CreateRowsAndCells(fluidDataWorksheet, nextRow - fluidDataWorksheet.LastRowNum, 2);

                this.FuildSheetExcelUtilities.SetValue("Outlet temperature", fluidDataWorksheet.GetRow(nextRow).GetCell(0));
                fluidDataWorksheet.GetRow(nextRow).GetCell(0).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];

                this.SetTemperatureValue(nextRow, fluidDataWorksheet, varType, displayUnits, internalUnits, endingTemperature);
            }

            nextRow++;
            this.CreateRowsAndCells(fluidDataWorksheet, nextRow - fluidDataWorksheet.LastRowNum, 2);

            displayUnits = heatCurve.GetDisplayUnits("Heat_Flow");
            internalUnits = heatCurve.GetInternalUnits("Heat_Flow");

            this.FuildSheetExcelUtilities.SetValue("Overall heat transfer duty", fluidDataWorksheet.GetRow(nextRow).GetCell(0));
            fluidDataWorksheet.GetRow(nextRow).GetCell(0).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
            var curveResult = heatCurve.Results[0];

            var heatDutyResults = heatCurve.GetHeatDuty(curveResult);
            // A NaN duty is written unconverted. The unit text is still written beside it.
            if (!double.IsNaN(heatDutyResults))
            {
                heatDutyResults = UomConverter.Convert(displayUnits, internalUnits, heatDutyResults, "Heat_Flow");
            }

            this.FuildSheetExcelUtilities.SetValue(heatDutyResults, fluidDataWorksheet.GetRow(nextRow).GetCell(1));
            fluidDataWorksheet.GetRow(nextRow).GetCell(1).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
            this.FuildSheetExcelUtilities.SetValue(displayUnits, fluidDataWorksheet.GetRow(nextRow).GetCell(2));
            fluidDataWorksheet.GetRow(nextRow).GetCell(2).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];

            nextRow++;
            this.CreateRowsAndCells(fluidDataWorksheet, nextRow - fluidDataWorksheet.LastRowNum, 2);
            displayUnits = heatCurve.GetDisplayUnits("Mass_Flow");
            internalUnits = heatCurve.GetInternalUnits("Mass_Flow");

            this.FuildSheetExcelUtilities.SetValue("Total mass flow rate", fluidDataWorksheet.GetRow(nextRow).GetCell(0));
            fluidDataWorksheet.GetRow(nextRow).GetCell(0).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];

            // When the flow rate is unavailable, the value cell stays empty but the unit is still
            // written.
            if (heatCurve.GetFlowRate(Basis.Mass, out var massFlowRate))
            {
                this.FuildSheetExcelUtilities.SetValue(UomConverter.Convert(displayUnits, internalUnits, massFlowRate, "Mass_Flow"), fluidDataWorksheet.GetRow(nextRow).GetCell(1));
            }

            fluidDataWorksheet.GetRow(nextRow).GetCell(1).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
            this.FuildSheetExcelUtilities.SetValue(displayUnits, fluidDataWorksheet.GetRow(nextRow).GetCell(2));
            fluidDataWorksheet.GetRow(nextRow).GetCell(2).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
        }

        /// <summary>
        /// Sets the temperature value.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="varType">Type of the variable.</param>
        /// <param name="displayUnits">The display units.</param>
        /// <param name="internalUnits">The internal units.</param>
        /// <param name="temprature">The temprature.</param>
        private void SetTemperatureValue(int rowIndex, ISheet worksheet, string varType, string displayUnits, string internalUnits, string temprature)
        {
            if (double.TryParse(temprature, NumberStyles.Any, CultureInfo.InvariantCulture, out var temperatureValueInDouble))
            {
                this.FuildSheetExcelUtilities.SetValue(UomConverter.Convert(displayUnits, internalUnits, temperatureValueInDouble, varType), worksheet.GetRow(rowIndex).GetCell(1));
                worksheet.GetRow(rowIndex).GetCell(1).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
                this.FuildSheetExcelUtilities.SetValue(displayUnits, worksheet.GetRow(rowIndex).GetCell(2));
                worksheet.GetRow(rowIndex).GetCell(2).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
            }
        }

        /// <summary>
        /// Adds the operating conditions to fluid data sheet.
        /// </summary>
        /// <param name="fluidDataWorksheet">The Fluid Data worksheet.</param>
        /// <param name="compositionRow">The composition row.</param>
        /// <returns>An integer value.</returns>
        private int AddOperatingConditionsToFluidDataSheet(ISheet fluidDataWorksheet, int compositionRow)
        {
            // This creates rows up to compositionRow - 1, so temperature and pressure have rows 2
            // and 3 to write into.
            this.CreateRowsAndCells(fluidDataWorksheet, compositionRow - 1, 1);
            var variable = "Temperature";
            var cellRow = 2;

            this.AddOperatingVariableToFluidData(fluidDataWorksheet, variable, cellRow);
            variable = "Pressure";
            cellRow++;

            this.AddOperatingVariableToFluidData(fluidDataWorksheet, variable, cellRow);
            return compositionRow;
        }

        /// <summary>
        /// Operatings the variable to fluid data.
        /// </summary>
        /// <param name="fluidDataWorksheet">The Fluid Data worksheet.</param>
        /// <param name="variable">Temperature or pressure.</param>
        /// <param name="cellRow">The row.</param>
        private void AddOperatingVariableToFluidData(ISheet fluidDataWorksheet, string variable, int cellRow)
        {
            var displayUnits = this.diagram.GetDisplayUnits(variable);

            if (displayUnits != null)
            {
                var internalUnits = this.diagram.GetInternalUnits(variable);
                this.FuildSheetExcelUtilities.SetValue(variable + "(" + displayUnits + ")", fluidDataWorksheet.GetRow(cellRow).GetCell(0));
                fluidDataWorksheet.GetRow(cellRow).GetCell(0).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];

                // The value is converted only when it is present.
                var value = this.diagram.FluidType.GetParameterValue(variable);
                if (value != null)
                {
                    value = UomConverter.Convert(displayUnits, internalUnits, value.Value, variable);
                }

                if (value != null)
                {
                    this.FuildSheetExcelUtilities.SetValue(value.Value, fluidDataWorksheet.GetRow(cellRow).GetCell(1));
                }

                fluidDataWorksheet.GetRow(cellRow).GetCell(1).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
            }
        }

        /// <summary>
        /// Adds the content to fluid data excel sheet.
        /// </summary>
        /// <param name="fluidDataWorksheet">The Fluid Data worksheet.</param>
        /// <param name="compositionRow">The composition row.</param>
        /// <returns>An integer value.</returns>
        private int AddContentToFluidDataExcelSheet(ISheet fluidDataWorksheet, int compositionRow)
        {
            var resultNumberOfFluidComponent = compositionRow - 1;

            // The method name replaces "Not available". Without a "System" method, the fluid type
            // name is shown instead and no composition is written.
            if (this.diagram.FluidType.MethodDisplayItemDictionary.TryGetSimObject("System", out var method))
            {
                var fluidMethodName = method.TextValue;
                this.FuildSheetExcelUtilities.SetValue(fluidMethodName, fluidDataWorksheet.GetRow(1).GetCell(1));

                var componentDictionary = this.diagram.FluidComponentDictionary;
                if (componentDictionary != null)
                {
                    // Two more rows are added, so the component header row exists.
                    this.CreateRowsAndCells(fluidDataWorksheet, 2, 1);
                    var variable = "Mass";

                    // Mole basis reads the "Moles" unit type; any other basis uses "Mass".
                    if (this.diagram.CompositionBasis == Basis.Mole)
                    {
                        variable = "Moles";
                    }

                    var displayUnits = this.diagram.GetDisplayUnits(variable);
                    var internalUnits = this.diagram.GetInternalUnits(variable);

                    this.FuildSheetExcelUtilities.SetValue("Component", fluidDataWorksheet.GetRow(compositionRow).GetCell(0));
                    this.FuildSheetExcelUtilities.SetValue(displayUnits, fluidDataWorksheet.GetRow(compositionRow).GetCell(1));

                    var pointForFirstFluidComponentData = compositionRow + 1;
                    // One row per component is appended after the last existing row, so rows exist
                    // from the header row down.
                    this.CreateRowsAndCells(fluidDataWorksheet, componentDictionary.Count, 1);

                    foreach (var item in componentDictionary)
                    {
                        this.FuildSheetExcelUtilities.SetValue(item.Key, fluidDataWorksheet.GetRow(pointForFirstFluidComponentData).GetCell(0));
                        fluidDataWorksheet.GetRow(pointForFirstFluidComponentData).GetCell(1).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];

                        var value = item.Value.Item1;

                        if (displayUnits != null && internalUnits != null)
                        {
                            value = UomConverter.Convert(displayUnits, internalUnits, item.Value.Item1, variable);
                        }

                        this.FuildSheetExcelUtilities.SetValue(value, fluidDataWorksheet.GetRow(pointForFirstFluidComponentData).GetCell(1));
                        fluidDataWorksheet.GetRow(pointForFirstFluidComponentData).GetCell(1).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyle];
                        pointForFirstFluidComponentData++;
                    }

                    resultNumberOfFluidComponent = pointForFirstFluidComponentData;
                }
            }
            else
            {
                this.FuildSheetExcelUtilities.SetValue(this.diagram.FluidType.Name, fluidDataWorksheet.GetRow(1).GetCell(1));
            }

            // The value returned is one row past the last component. With no components it is
            // compositionRow, which leaves a blank row as a gap.
            resultNumberOfFluidComponent++;
            return resultNumberOfFluidComponent;
        }

        /// <summary>
        /// Sets the property header and uoms in excel.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="propertyItem">The property item.</param>
        /// <param name="column">The column.</param>
        /// <param name="internalUnits">The internal units.</param>
        /// <param name="row">The row.</param>
        /// <returns>A display units.</returns>
        private string SetPropertyHeaderAndUomsInExcel(ISheet worksheet, IPropertyItem propertyItem, int column, out string internalUnits, int row)
        {
            // The newline puts the units on a second line of the header cell; the header style
            // wraps text.
            var variableTypeAndUoms = "\n";
            string displayUnits = null;
            internalUnits = null;
            if (propertyItem.Attributes.TryGetValue("VarType", out var varType))
            {
                displayUnits = this.diagram.GetDisplayUnits(varType);
                if (displayUnits != null)
                {
                    variableTypeAndUoms = variableTypeAndUoms + "(" + displayUnits + ")";
                }

                // Internal units are looked up even when display units are null; the caller
                // converts only when both are set.
                internalUnits = this.diagram.GetInternalUnits(varType);
            }

            this.ReportSheetExcelUtilities.SetValue(propertyItem.Name + variableTypeAndUoms, worksheet.GetRow(row).GetCell(column));

            return displayUnits;
        }

        /// <summary>
        /// Adds the group header.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="groupRow">The group row.</param>
        /// <param name="column">The column.</param>
        /// <param name="pair">The pair.</param>
        private void AddGroupHeaderToExcel(ISheet worksheet, int groupRow, int column, KeyValuePair<string, List<int>> pair)
        {
            // "$NoGroup" collects the properties without a group. It shows an empty header but its
            // cells are still styled, and merged when it holds more than one property.
            var groupName = pair.Key.Equals("$NoGroup", StringComparison.Ordinal) ? string.Empty : pair.Key;
            var groupRows = pair.Value.Count - 1;

            var mergedColumnNumber = column + pair.Value.Count - 1;
            // The region spans rows groupRow through 1 and is as wide as the group. Because
            // groupRow is 1, the merge covers a single row; a group of one property is one cell,
            // which is no merged region (NPOI refuses it).
            if (groupRows > 0)
            {
                worksheet.AddMergedRegion(new CellRangeAddress(groupRow, 1, column, column + groupRows));
            }

            // Rows groupRow through 2 are covered, so the group name is also written into the
            // property header row. SetPropertyHeaderAndUomsInExcel runs after this and overwrites
            // that row.
            for (int i = groupRow; i <= 2; i++)
            {
                // The bound is groupRows, a count, not an end column. For groups that start past
                // column 0 this loop styles few or no cells.
                for (int j = column; j <= groupRows; j++)
                {
                    worksheet.GetRow(i).GetCell(j).CellStyle = this.stylesForThermoDiagramExcelGenerator[ValuesBackgroundStyleHorizontalCentreAlignment];
                }

                // The group name is written into every cell of the merged region; Excel shows only
                // the top-left one.
                for (int k = column; k <= mergedColumnNumber; k++)
                {
                    this.ReportSheetExcelUtilities.SetValue(groupName, worksheet.GetRow(i).GetCell(k));
                }
            }
        }

        /// <summary>
        /// Adds the serial numbers column.
        /// </summary>
        /// <param name="worksheet">Worksheet.</param>
        /// <param name="propertyHeaderRow">The property header row.</param>
        /// <param name="column">The column.</param>
        /// <param name="numberOfPoints">A points.</param>
        /// <param name="curveResult">The curve result.</param>
        private void AddSerialNumbersColumn(ISheet worksheet, int propertyHeaderRow, int column, int numberOfPoints, ICurveResult curveResult)
        {
            // The height comes from the first series; other series are assumed to hold the same
            // number of points.
            var numberOfRows = curveResult.PropertiesData[0].Points.Count + propertyHeaderRow;
            // Passing PropertiesData.Count as an inclusive bound gives Count + 1 cells per row:
            // the number column plus one per property.
            var numberOfColumns = curveResult.PropertiesData.Count;

            this.CreateRowsAndCells(worksheet, numberOfRows, numberOfColumns);
            var numberColumn = propertyHeaderRow;
            this.ReportSheetExcelUtilities.SetValue(Number, worksheet.GetRow(numberColumn++).GetCell(column));

            var startingTemperaturePoint = -1;

            if (curveResult.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Fluid Starting Value", out var startingTemperature))
            {
                startingTemperaturePoint = int.Parse(startingTemperature, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                if (curveResult.PropertyItems[0].Attributes.TryGetValue("SinglePoint.Operating Point", out var operatingPoint))
                {
                    startingTemperaturePoint = int.Parse(operatingPoint, System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            for (int i = 1; i <= numberOfPoints; i++)
            {
                // The skipped index is 0-based and the serial numbers are 1-based. So with index 2
                // the numbers run 1, 2, 4, … and the written rows stay contiguous.
                if (i != startingTemperaturePoint + 1)
                {
                    this.ReportSheetExcelUtilities.SetValue(i, worksheet.GetRow(numberColumn++).GetCell(column));
                }
            }
        }

        /// <summary>Creates the map of group to indices.</summary>
        /// <param name="curveResult">The curve result.</param>
        /// <returns>A dictionary of group names and indices.</returns>
        private static IDictionary<string, List<int>> CreateMapOfGroupToIndices(ICurveResult curveResult)
        {
            // "$NoGroup" is inserted first so that ungrouped properties always come first. The
            // other groups follow in the order they are first seen, as long as no entries are
            // removed.
            var mapOfGroupToIndices = new Dictionary<string, List<int>>
            {
                ["$NoGroup"] = new List<int>()
            };

            for (var i = 0; i < curveResult.PropertyItems.Count; i++)
            {
                if (curveResult.PropertyItems[i].Attributes.TryGetValue("Group", out var groupName))
                {
                    AddIndexToGroup(mapOfGroupToIndices, i, groupName);
                }
                else
                {
                    AddIndexToGroup(mapOfGroupToIndices, i, "$NoGroup");
                }
            }

            return mapOfGroupToIndices;
        }

        /// <summary>Adds the index to group.</summary>
        /// <param name="mapOfGroupToIndices">The map of group to indices.</param>
        /// <param name="i">Index.</param>
        /// <param name="groupName">Name of the group.</param>
        private static void AddIndexToGroup(Dictionary<string, List<int>> mapOfGroupToIndices, int i, string groupName)
        {
            if (mapOfGroupToIndices.TryGetValue(groupName, out var items))
            {
                items.Add(i);
            }
            else
            {
                mapOfGroupToIndices.Add(groupName, new List<int>() { i });
            }
        }

        /// <summary>Adds the title to excel.</summary>
        /// <param name="worksheet">Worksheet.</param>
        /// <param name="endColumn">The end column.</param>
        /// <param name="excelUtilities">The excel utilities.</param>
        private void AddTitleToExcel(ISheet worksheet, int endColumn, ExcelUtilities excelUtilities)
        {
            // The title is merged across columns 0 to endColumn, and it is written into every cell
            // of row 0.
            worksheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, endColumn));

            foreach (ICell cell in worksheet.GetRow(0).Cells)
            {
                excelUtilities.SetValue(this.diagram.ExcelTitle, cell);
            }

            // Row height is in twips; 500 is 25 points.
            worksheet.GetRow(0).Height = 500;
        }

        /// <summary>
        /// Applies the header styles to excel.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="fromRow">Cells start row.</param>
        /// <param name="fromColumn">Cells start column.</param>
        /// <param name="toRow">Cells end row.</param>
        /// <param name="toColumn">Cells end column.</param>
        private void ApplyHeaderStylesToExcel(ISheet worksheet, int fromRow, int fromColumn, int toRow, int toColumn)
        {
            for (int row = fromRow; row <= toRow; row++)
            {
                IRow currentRow = worksheet.GetRow(row);
                for (int column = fromColumn; column <= toColumn; column++)
                {
                    currentRow.GetCell(column).CellStyle = this.stylesForThermoDiagramExcelGenerator[ThermoStyle];
                }
            }
        }
    }

}
