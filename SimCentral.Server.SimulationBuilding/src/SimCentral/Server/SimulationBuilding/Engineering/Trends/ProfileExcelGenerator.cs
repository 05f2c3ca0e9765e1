/*
 * Builds an Excel workbook in memory from a Profile. It holds a header block with the simulation
 * name, creation date and profile title, a table with two columns per profile item for its X and Y
 * values, and up to two scatter charts: one for left-axis items and one for all others. The
 * constructor creates the workbook and its shared cell styles. GenerateTableExcel then creates the
 * sheet, writes headers through AddTableSheet, writes converted values through AddTableData, and
 * builds charts with AddChart over those cell ranges. AddTableData fills per-axis coordinate lists
 * that GenerateTableExcel reads to set each chart's axis minimums, so the data must be written
 * before the charts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NPOI.SS.UserModel;
using NPOI.SS.UserModel.Charts;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    /// <summary>
    /// Dispose releases the workbook; the stream returned by GenerateTableExcel is a separate
    /// MemoryStream that holds its own bytes.
    /// </summary>
    public sealed class ProfileExcelGenerator : IDisposable
    {
        #region Private Variables

        // Standard style dictionary values
        private const string ValuesBackgroundStyle = "ValuesBackgroundStyle";
        /// <summary>
        /// Keys into stylesForTableExcelGenerator. The two WithoutDefaultFont variants use 14-point
        /// fonts instead of 10, and their header variant is left-aligned instead of centred.
        /// </summary>
        private const string HeaderStyle = "HeaderStyle";
        private const string HeaderValuesStyle = "HeaderValuesStyle";
        private const string HeaderStyleWithoutDefaultFont = "HeaderStyleWithoutDefaultFont";
        private const string HeaderValuesStyleWithoutDefaultFont = "HeaderValuesStyleWithoutDefaultFont";
        /// <summary>
        /// Labels written in the category column of header rows 0 to 2.
        /// </summary>
        private const string SimulationName = "Simulation Name";
        private const string DateCreated = "Date Created";
        /// <summary>
        /// The creation date is formatted with the invariant culture, so month abbreviations do not
        /// depend on the server's locale.
        /// </summary>
        public const string DateFormat = "dd MMM yyyy";
        private const string ProfileName = "Profile Name";
        /// <summary>
        /// Fallback header text for a profile item with no X or Y variable item; YValues also names
        /// items that have several variable items.
        /// </summary>
        private const string XValues = "X Values";
        private const string YValues = "Y Values";

        private readonly Profile profile;
        private readonly XSSFWorkbook workbook;
        private const int NamesColumn = 0;
        private const int UnitsColumn = 1;

        // Table Excel generation constants
        private const string ProfileDataSheetName = "Profile";
        /// <summary>
        /// Zero-based row layout: rows 0 to 2 hold the header block, row 3 stays blank, rows 4 to 6
        /// hold item names, variable names and units, and values start at row 7.
        /// </summary>
        private const int SimulationNameRow = 0;
        private const int ExcelGeneratedDateRow = 1;
        private const int TitleRow = 2;
        private const int ModelNamesRow = 4;
        private const int VariableNamesRow = 5;
        private const int DisplayUnitsRow = 6;
        private const int ExcelReportValueRow = 7;
        private const int EmptySeparationRow = 3;
        /// <summary>
        /// Highest zero-based row index Excel allows, since a sheet holds 1,048,576 rows.
        /// </summary>
        private const int MaxAllowableRowCount = 1048575;
        /// <summary>
        /// CategoryColumn holds the header labels and DataColumn their values; ApplyStylesToHeader
        /// merges the values across later columns.
        /// </summary>
        private const int CategoryColumn = 0;
        private const int DataColumn = 1;

        // Style dictionary
        private readonly Dictionary<string, XSSFCellStyle> stylesForTableExcelGenerator;
        /// <summary>
        /// Created in AddTableSheet and used by the header writers and by AddTableData for column
        /// sizing, so it is null until AddTableSheet has run.
        /// </summary>
        private ExcelUtilities excelUtilities;
        /// <summary>
        /// Floored minimums of the left and right charts' X and Y values, computed in
        /// GenerateTableExcel just before each chart is built.
        /// </summary>
        private double minLeftXCoordinate;
        private double minLeftYCoordinate;
        private double minRightXCoordinate;
        private double minRightYCoordinate;
        /// <summary>
        /// Filled by AddTableData with every converted value, split by the item's axis: even
        /// positions of a series go to the X lists and odd positions to the Y lists.
        /// </summary>
        private List<double> leftXAxisMinCoordinates = new List<double>();
        private List<double> rightXAxisMinCoordinates = new List<double>();
        private List<double> leftYAxisMinCoordinates = new List<double>();
        private List<double> rightYAxisMinCoordinates = new List<double>();

        #endregion

        #region Public Methods

        /// <summary>
        /// All five styles are created once on this workbook, so every styled cell reuses these few
        /// style objects instead of adding new ones per cell.
        /// </summary>
        public ProfileExcelGenerator(Profile profile)
        {
            this.profile = profile;
            workbook = new XSSFWorkbook();
            stylesForTableExcelGenerator = new Dictionary<string, XSSFCellStyle>()
            {
                { ValuesBackgroundStyle, AddValuesBackgroundStyle() },
                { HeaderStyle, AddHeaderStyle() },
                { HeaderValuesStyle, AddHeaderValuesStyle() },
                { HeaderStyleWithoutDefaultFont, AddHeaderStyle(false) },
                { HeaderValuesStyleWithoutDefaultFont, AddHeaderValuesStyle(false) }
            };
        }

        public Stream GenerateTableExcel()
        {
            var worksheet = workbook.CreateSheet(ProfileDataSheetName);

            //Creates initial "blank" cells in rows to prevent failure later in GetCell().
            CreateRowsForDataPoints(worksheet, 1);

            // AddTableSheet must run before AddTableData: it creates excelUtilities, which
            // AddTableData uses, and it writes the title cell read below.
            AddTableSheet(worksheet);

            // Each inner list is one profile item's series, in ProfileItems order. AddTableData
            // removes its first entry in place, so the lists later passed to the charts hold only
            // alternating X and Y values.
            var dataPoints = profile.GetProfileData(profile, true);
            AddTableData(worksheet, dataPoints);

            // The title is read back from the sheet, where AddHeaderDetails wrote the profile
            // title, or its name when the title is empty.
            var chartTitle = worksheet.GetRow(TitleRow).GetCell(DataColumn).StringCellValue;

            var leftChartDataPoints = new List<List<double>>();
            var rightChartDataPoints = new List<List<double>>();
            // These variable store the original profile positions of the left and right axis values respectively
            var leftChartColumnIndex = new List<int>();
            var rightChartColumnIndex = new List<int>();
            // Series are matched to ProfileItems by index, so dataPoints must not be longer than
            // ProfileItems. Items whose Axis is L, in any case, go to the left chart and all
            // others to the right. The index lists keep each series' item position, which AddChart
            // needs to find its table columns.
            for (var i = 0; i < dataPoints.Count; i++)
            {
                if (profile.ProfileItems[i].Axis.Equals(SystemVariableTypes.AxisEnum.L.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    leftChartDataPoints.Add(dataPoints[i]);
                    leftChartColumnIndex.Add(i);
                }
                else
                {
                    rightChartDataPoints.Add(dataPoints[i]);
                    rightChartColumnIndex.Add(i);
                }
            }

            // NPOI's CreateAnchor takes the column before the row, so this value is the anchor's
            // first column and chartColumnIndex its first row. With 3 items the table uses columns
            // 0 to 5, and the chart starts at column 8 and ends at column 17.
            var chartRowStartIndex = dataPoints.Count * 2 + 2;
            var chartRowEndIndex = 20;
            var chartColumnIndex = 1;
            // The Min() calls below fall back to 0 when an axis's coordinate list is empty, since
            // the lists are only filled when series hold values.
            if (dataPoints.Count > 0 && dataPoints[0].Count > 0)
            {
                // This block runs only when the first series kept at least one value after its
                // axis entry was removed. The left chart spans rows 1 to 20.
                if (leftChartDataPoints.Count > 0)
                {
                    var drawing = worksheet.CreateDrawingPatriarch();
                    var leftAnchor = drawing.CreateAnchor(0, 0, 0, 0, chartRowStartIndex, chartColumnIndex, chartRowStartIndex + 9, chartRowEndIndex);
                    var leftChart = drawing.CreateChart(leftAnchor);
                    leftChart.SetTitle(chartTitle);
                    // Math.Floor gives a whole-number axis start at or below the smallest value: a
                    // minimum of 3.7 gives 3, and -0.2 gives -1.
                    minLeftXCoordinate = Math.Floor(leftXAxisMinCoordinates.DefaultIfEmpty(0).Min());
                    minLeftYCoordinate = Math.Floor(leftYAxisMinCoordinates.DefaultIfEmpty(0).Min());
                    AddChart(worksheet, leftChartDataPoints, leftChart, leftChartColumnIndex, minLeftXCoordinate, minLeftYCoordinate);
                }

                if (rightChartDataPoints.Count > 0)
                {
                    // When a left chart exists, the right chart moves to rows 21 to 40 below it,
                    // in the same columns; otherwise it takes rows 1 to 20.
                    chartRowEndIndex = leftChartDataPoints.Count > 0 ? 40 : 20;
                    chartColumnIndex = leftChartDataPoints.Count > 0 ? 21 : 1;
                    var drawing = worksheet.CreateDrawingPatriarch();
                    var rightAnchor = drawing.CreateAnchor(0, 0, 0, 0, chartRowStartIndex, chartColumnIndex, chartRowStartIndex + 9, chartRowEndIndex);
                    var rightChart = drawing.CreateChart(rightAnchor);
                    rightChart.SetTitle(chartTitle);
                    minRightXCoordinate = Math.Floor(rightXAxisMinCoordinates.DefaultIfEmpty(0).Min());
                    minRightYCoordinate = Math.Floor(rightYAxisMinCoordinates.DefaultIfEmpty(0).Min());
                    AddChart(worksheet, rightChartDataPoints, rightChart, rightChartColumnIndex, minRightXCoordinate, minRightYCoordinate);
                }
            }

            var stream = new MemoryStream();
            // The true argument leaves the stream open after writing, and the seek rewinds it so
            // the caller reads from the first byte.
            workbook.Write(stream, true);
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// <remarks>
        /// First checks for what the required number of cells are to contain the profile results,
        /// then creates rows for those data points to be added to. 
        /// + 6 required for the rows in table that provide context, e.g UOM.
        /// 
        /// This does NOT affect the behaviour of the profile results, rather it increases the speed 
        /// of rendering results at the expense of space on disk, note that blank cells would otherwise
        /// by defined as null upon pulling a cell in the table, aka GetCell().
        /// </remarks>
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="dataPointsCount"></param>
        private static void CreateRowsForDataPoints(ISheet worksheet, int dataPointsCount)
        {
            // Rows up to dataPointsCount + 6 are created, capped at the sheet limit. The loop is
            // inclusive, so the call with 1 from GenerateTableExcel creates rows 0 to 7, covering
            // every header row and the first value row. SetSeriesItem creates later value rows as
            // needed.
            var maxRowNumber = (dataPointsCount + 6) < MaxAllowableRowCount ? (dataPointsCount + 6) : MaxAllowableRowCount;
            for (var i = 0; i <= maxRowNumber; i++)
            {
                worksheet.CreateRow(i);
            }
        }

        public void Dispose()
        {
            // The stream returned earlier keeps its bytes after the workbook is released.
            workbook.Dispose();
        }

        private void AddTableSheet(ISheet worksheet)
        {
            // Three parallel lists are built: one name per item, and two entries per item, X then
            // Y, in the other two lists, so their positions match each item's two table columns.
            var profileItemNames = new List<string>();
            var variableParameterTypes = new List<string>();
            var variableDisplayUnits = new List<string>();

            foreach (var profileItem in profile.ProfileItems)
            {
                // An item labelled with the placeholder text Change Me is shown by its Name
                // instead.
                profileItemNames.Add(profileItem.Label != "Change Me" ? profileItem.Label : profileItem.Name);
                // Set X values for column header
                if (profileItem.XAxisVariableItem != null)
                {
                    variableParameterTypes.Add(profileItem.XAxisVariableItem?.CachedReferenceName);
                    // Units come from the item's X-axis label units, or from the sim object's
                    // units when those are null. They are shown through the variable type's UOM
                    // display name; a null type object gives a null entry.
                    string variableDisplayUnitsX = SystemVariableTypes.GetVariableTypeObject(profileItem.XAxisVarType)?.GetUomDisplayName(profileItem.XAxisLabelDisplayUnits ?? profileItem.XAxisLabelSimObjectDisplayUnits);
                    variableDisplayUnits.Add(variableDisplayUnitsX);
                }
                else
                {
                    variableParameterTypes.Add(XValues);
                    variableDisplayUnits.Add(string.Empty);
                }

                // Set Y values for column header
                if (profileItem.ChosenVariableItem != null)
                {
                    variableParameterTypes.Add(GetYVariableName(profileItem));
                    var variableDisplayUnitsY = SystemVariableTypes.GetVariableTypeObject(profileItem.VarType)?.GetUomDisplayName(profileItem.DisplayUnits ?? profileItem.SimObjectDisplayUnits);
                    variableDisplayUnits.Add(variableDisplayUnitsY);
                }
                else
                {
                    variableParameterTypes.Add(YValues);
                    variableDisplayUnits.Add(string.Empty);
                }
            }

            // The utility is given the table's column count, two per item, and must exist before
            // the header writers below use it.
            excelUtilities = new ExcelUtilities(worksheet, profile.ProfileItems.Count * 2);

            AddSimulationAndTitleDetails(worksheet);
            // With no items, only the header block is written and rows 4 to 6 stay empty.
            if (profile.ProfileItems.Count > 0)
            {
                AddProfileItemNamesRowHeaders(worksheet, profileItemNames);
                AddVariableParameterNames(worksheet, variableParameterTypes);
                AddDisplayUnits(worksheet, variableDisplayUnits);
            }
        }

        private void AddTableData(ISheet worksheet, List<List<double>> dataPoints)
        {
            int startingRowIndex = ExcelReportValueRow;
            int columnIndex = 0;
            int iVariable = 0;

            // The simulation supplies the current slate name and the slate list for unit
            // conversion.
            var simulation = (ISimulation)profile.Owner.Owner;

            // Item i fills column 2i with X values and column 2i+1 with Y values. The RemoveAt
            // below changes the caller's list, which GenerateTableExcel relies on for the charts.
            foreach (List<double> valueSeries in dataPoints)
            {
                //Remove the axis entry from the series
                valueSeries.RemoveAt(0);

                string convertFromDisplayUnits = string.Empty;
                string defaultProfileLabelVarType = string.Empty;
                string convertFromUnits = string.Empty;
                string convertFromVarType = string.Empty;
                string convertToDisplayUnits = string.Empty;
                string convertToVarInternalUnit = string.Empty;
                string convertToVarType = string.Empty;

                // X values are converted only when the item has an X variable item that is a valid
                // sim object; otherwise they are written as GetProfileData returned them.
                var isXAxisVariableSpecified = (profile.ProfileItems[iVariable].XAxisVariableItem != null) && profile.ProfileItems[iVariable].XAxisVariableItem.IsValidSimObject;
                // Y display units fall back to the sim object's units when the item has none of
                // its own.
                var displayUnits = profile.ProfileItems[iVariable].DisplayUnits;
                if (displayUnits == null)
                {
                    displayUnits = profile.ProfileItems[iVariable].SimObjectDisplayUnits;
                }
                var internalUnit = profile.ProfileItems[iVariable].InternalUnit;
                defaultProfileLabelVarType = profile.ProfileItems[iVariable].VarType;

                if (isXAxisVariableSpecified)
                {
                    convertFromDisplayUnits = GetXVariableInformation(iVariable).displayUnits;
                    convertFromUnits = GetXVariableInformation(iVariable).internalUnit;
                    convertFromVarType = GetXVariableInformation(iVariable).varType;
                }
                convertToVarInternalUnit = internalUnit;
                convertToVarType = defaultProfileLabelVarType;
                convertToDisplayUnits = displayUnits;


                for (int j = 0; j < valueSeries.Count; j++)
                {
                    // Values alternate X, Y within the series: for the second item (columnIndex
                    // 2), j = 5 falls in row 7 + 2 = 9 and column 2 + 1 = 3, its Y column.
                    var rowIndex = startingRowIndex + j / 2; // generate a new row reference from: half of the j loop divided by windows excel row value
                    var offsetRowStyleIndex = columnIndex + j % 2; // generate a width index from the modulus of j loop divided by two.
                    var valueDataPoint = valueSeries[j];
                    if (j % 2 == 0)
                    {
                        if (isXAxisVariableSpecified)
                        {
                            // The converted value, not the raw one, is both written to the cell
                            // and recorded for the axis minimum.
                            valueDataPoint = UomConverter.Convert(convertFromDisplayUnits, convertFromUnits, valueSeries[j], convertFromVarType, hardConvert: true, slateName: simulation.CurrentSlateName, localSlates: simulation.Slates);
                        }

                        // Axis is compared the same way as in GenerateTableExcel, so each value
                        // lands in the coordinate list of the chart that plots it.
                        if (profile.ProfileItems[iVariable].Axis.Equals(SystemVariableTypes.AxisEnum.L.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            leftXAxisMinCoordinates.Add(valueDataPoint);
                        }
                        else
                        {
                            rightXAxisMinCoordinates.Add(valueDataPoint);
                        }
                    }
                    else
                    {
                        // Every Y value is converted with the item's display units, internal unit
                        // and variable type, whether or not an X variable is set.
                        valueDataPoint = UomConverter.Convert(convertToDisplayUnits, convertToVarInternalUnit, valueSeries[j], convertToVarType, hardConvert: true, slateName: simulation.CurrentSlateName, localSlates: simulation.Slates);

                        if (profile.ProfileItems[iVariable].Axis.Equals(SystemVariableTypes.AxisEnum.L.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            leftYAxisMinCoordinates.Add(valueDataPoint);
                        }
                        else
                        {
                            rightYAxisMinCoordinates.Add(valueDataPoint);
                        }
                    }

                    SetSeriesItem(worksheet, rowIndex, offsetRowStyleIndex, valueDataPoint);
                    // The cell exists at this point because SetSeriesItem creates any missing row
                    // or cell.
                    worksheet.GetRow(rowIndex).GetCell(offsetRowStyleIndex).CellStyle = stylesForTableExcelGenerator[ValuesBackgroundStyle];
                }

                columnIndex += 2;
                iVariable++;
            }

            // DataColumn in rows 0 to 2 gets the 14-point header-values style again here. This
            // replaces the background and date-format styles that ApplyStylesToHeader left on
            // those cells.
            for (int i = SimulationNameRow; i <= TitleRow; i++)
            {
                worksheet.GetRow(i).GetCell(DataColumn).CellStyle = stylesForTableExcelGenerator[HeaderValuesStyleWithoutDefaultFont];
            }
            // Column sizing goes through excelUtilities and runs once, after all values are
            // written.
            excelUtilities.ApplyColumnSize(CategoryColumn);
        }

        private void SetSeriesItem(ISheet worksheet, int rowNumber, int columnNumber, double seriesValue)
        {
            // Rows past row 7 were not created up front, so they are created here as values
            // arrive.
            var row = worksheet.GetRow(rowNumber) ?? worksheet.CreateRow(rowNumber);

            var cell = row.GetCell(columnNumber) ?? (row.CreateCell(columnNumber));

            // A NaN value is written as a #VALUE! error cell instead of a number.
            if (double.IsNaN(seriesValue))
            {
                cell.SetCellErrorValue(FormulaError.VALUE.Code);
                return;
            }
            cell.SetCellValue(seriesValue);
        }

        /// <summary>
        /// Inserts data into the chart, with references to the excel file.
        /// </summary>
        /// <remarks>
        /// MITIGATION: This method also checks for axis minimums to prevent serialisation failure of
        /// chart data being passed to the inserted chart object.
        /// </remarks> 
        private void AddChart(ISheet excelSheet, List<List<double>> dataPoints, IChart chart, List<int> iVariables, double minXCoordinate, double minYCoordinate)
        {
            // All series of one chart go into a single scatter data set, plotted against one X
            // axis and one Y axis.
            IScatterChartData<double, double> leftGraphData = chart.ChartDataFactory.CreateScatterChartData<double, double>();
            var axisStartRowIndex = ExcelReportValueRow;
            // The X-axis title is the profile's XAxisLabel, or X Values when that label is empty.
            var chartXVariableName = !string.IsNullOrEmpty(profile.XAxisLabel) ? profile.XAxisLabel : XValues;

            for (int columnIndex = 0; columnIndex < dataPoints.Count; columnIndex++)
            {
                // Each series title is the item's Y variable name plus its units display name,
                // separated by a space, or the name alone when no units name is found.
                var displayUnits = SystemVariableTypes.GetVariableTypeObject(profile.ProfileItems[iVariables[columnIndex]].VarType)?.
                    GetUomDisplayName(profile.ProfileItems[iVariables[columnIndex]].DisplayUnits ?? profile.ProfileItems[iVariables[columnIndex]].SimObjectDisplayUnits);
                var yAxisName = GetYVariableName(profile.ProfileItems[iVariables[columnIndex]]);
                var yVariableName = !string.IsNullOrEmpty(displayUnits) ? yAxisName + " " + displayUnits : yAxisName;

                // These series are already trimmed, so Count is twice the number of X, Y pairs.
                // With 10 values the range is rows 7 to 7 + 5 - 1 = 11, five rows; a single value
                // gives row 7 only.
                int axisEndRowIndex = ExcelReportValueRow + dataPoints[columnIndex].Count / 2;
                axisEndRowIndex = (dataPoints[columnIndex].Count > 1) ? axisEndRowIndex - 1 : axisEndRowIndex;
                // iVariables maps the series back to its item position, so the X column is twice
                // that position and the Y column the next one, matching AddTableData.
                int axisColumnIndex = iVariables[columnIndex] * 2;

                var xData = DataSources.FromNumericCellRange(excelSheet, new CellRangeAddress(axisStartRowIndex, axisEndRowIndex, axisColumnIndex, axisColumnIndex));
                var vlData = DataSources.FromNumericCellRange(excelSheet, new CellRangeAddress(axisStartRowIndex, axisEndRowIndex, axisColumnIndex + 1, axisColumnIndex + 1));

                var data = leftGraphData.AddSeries(xData, vlData);
                // The legend is placed at the bottom only when at least one series has a title.
                if (!string.IsNullOrEmpty(yVariableName))
                {
                    chart.GetOrCreateLegend().Position = LegendPosition.Bottom;
                    data.SetTitle(yVariableName);
                }
            }
            // The minimums are the floored values from GenerateTableExcel, so each axis starts at
            // a whole number at or below its smallest plotted value.
            var xAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Bottom);
            xAxis.Minimum = minXCoordinate;
            var yAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Left);
            yAxis.Minimum = minYCoordinate;
            // Only the X axis gets a title; Y variables are named through the legend.
            AddXYLabels(chart, chartXVariableName);

            chart.Plot(leftGraphData, xAxis, yAxis);


            //PS-619 chart remove height issue when it exports
            var plotArea = ((XSSFChart)chart).GetCTChart().plotArea;
            // After plotting, a new layout replaces any existing one on the plot area, and its
            // manual layout gets a height value of 0.7.
            plotArea.layout = new NPOI.OpenXmlFormats.Dml.Chart.CT_Layout();
            plotArea.layout.manualLayout = new NPOI.OpenXmlFormats.Dml.Chart.CT_ManualLayout();
            var height = new NPOI.OpenXmlFormats.Dml.Chart.CT_Double();
            height.val = 0.7;
            plotArea.layout.manualLayout.h = height;
        }

        private static NPOI.OpenXmlFormats.Dml.Chart.CT_Title CreateAxisTitle(string titleText)
        {
            //NOTE
            //Code based off:
            //http://lists.apache.org/thread.html/1e4b290c87269bdd7b9b53af58b7313331992ae23479b3612a4ff8f9@%3Cuser.poi.apache.org%3E
            //XSSFChart Axis Titles
            NPOI.OpenXmlFormats.Dml.Chart.CT_Title chartTitle = new NPOI.OpenXmlFormats.Dml.Chart.CT_Title();
            // Builds a rich-text title with one paragraph holding one run; the run is added to
            // p[0], the paragraph just created.
            chartTitle.tx = new NPOI.OpenXmlFormats.Dml.Chart.CT_Tx();
            chartTitle.tx.rich = new NPOI.OpenXmlFormats.Dml.Chart.CT_TextBody();
            chartTitle.tx.rich.bodyPr = new NPOI.OpenXmlFormats.Dml.CT_TextBodyProperties();
            chartTitle.tx.rich.lstStyle = new NPOI.OpenXmlFormats.Dml.CT_TextListStyle();
            var titlePera = chartTitle.tx.rich.AddNewP();
            var runText = chartTitle.tx.rich.p[0].AddNewR();
            runText.t = titleText;
            var runTextStyle = runText.AddNewRPr();
            runTextStyle.lang = "en-US";
            // Font size is in hundredths of a point, so 900 gives bold 9-point text.
            runTextStyle.sz = 900;
            runTextStyle.b = true;

            return chartTitle;
        }

        private static void AddXYLabels(IChart chart, string xLabel)
        {
            // valAx[0] is the first value axis added to the plot area. That is the bottom X axis,
            // which AddChart creates before the left one, so the label lands on the X axis.
            var ctValAx = ((XSSFChart)chart).GetCTChart().plotArea.valAx[0];
            if (ctValAx != null)
            {
                ctValAx.title = CreateAxisTitle(xLabel);
            }
        }

        /// <summary>
        /// The parameter is an item index, as AddTableData passes iVariable. Display units fall
        /// back to the sim object's X-axis units when the label units are null.
        /// </summary>
        private (string displayUnits, string internalUnit, string varType) GetXVariableInformation(int columnIndex)
        {
            var displayUnits = profile.ProfileItems[columnIndex].XAxisLabelDisplayUnits;
            if (displayUnits == null)
            {
                displayUnits = profile.ProfileItems[columnIndex].XAxisLabelSimObjectDisplayUnits;
            }
            var internalUnit = profile.ProfileItems[columnIndex].XAxisVarInternalUnit;
            var varType = profile.ProfileItems[columnIndex].XAxisVarType;

            return (displayUnits, internalUnit, varType);
        }

        /// <summary>
        /// Shared RGB colours for all borders and for the header fill.
        /// </summary>
        private static readonly XSSFColor xSSFBlackColor = new XSSFColor(new byte[] { 0, 0, 0 });
        private static readonly XSSFColor xSSFHeaderForegroundColor = new XSSFColor(new byte[] { 15, 118, 199 });

        /// <summary>
        /// This is a base style for all the value cells that don't necessarily require a  
        /// background or font style.
        /// </summary>
        /// <returns></returns>
        private XSSFCellStyle AddValuesBackgroundStyle()
        {
            // Only borders are set, so value cells keep the workbook's default font and no fill.
            var backgroundStyle = (XSSFCellStyle)workbook.CreateCellStyle();
            SetBorderStyle(backgroundStyle);

            return backgroundStyle;
        }

        private XSSFCellStyle AddHeaderValuesStyle(bool isFontHeightDefault = true)
        {
            // isFontHeightDefault picks 10-point text for table headers or 14-point text for the
            // header block; both are bold, dark blue and left-aligned.
            var valuesStyleFont = (XSSFFont)workbook.CreateFont();
            valuesStyleFont.Color = IndexedColors.DarkBlue.Index;
            valuesStyleFont.FontHeightInPoints = isFontHeightDefault ? 10 : 14;
            valuesStyleFont.IsBold = true;

            var valuesStyle = (XSSFCellStyle)workbook.CreateCellStyle();
            valuesStyle.Alignment = HorizontalAlignment.Left;
            valuesStyle.VerticalAlignment = VerticalAlignment.Center;
            valuesStyle.SetFont(valuesStyleFont);
            SetBorderStyle(valuesStyle);

            return valuesStyle;
        }

        private XSSFCellStyle AddHeaderStyle(bool isFontHeightDefault = true)
        {
            // White bold text on a solid xSSFHeaderForegroundColor fill. The 10-point variant is
            // centred for the table headers, and the 14-point one is left-aligned for the header
            // block labels.
            var headerFont = (XSSFFont)workbook.CreateFont();
            headerFont.Color = IndexedColors.White.Index;
            headerFont.IsBold = true;
            headerFont.FontHeightInPoints = isFontHeightDefault ? 10: 14;

            var headerStyle = (XSSFCellStyle)workbook.CreateCellStyle();
            headerStyle.Alignment = isFontHeightDefault ? HorizontalAlignment.Center : HorizontalAlignment.Left;
            headerStyle.VerticalAlignment = VerticalAlignment.Center;
            headerStyle.FillPattern = FillPattern.SolidForeground;
            headerStyle.SetFillForegroundColor(xSSFHeaderForegroundColor);
            headerStyle.SetFont(headerFont);
            SetBorderStyle(headerStyle);

            return headerStyle;
        }

        private static void SetBorderStyle(XSSFCellStyle backgroundStyle)
        {
            // Thin borders on all four sides, each coloured with xSSFBlackColor.
            backgroundStyle.BorderTop = backgroundStyle.BorderBottom =
            backgroundStyle.BorderRight = backgroundStyle.BorderLeft =
                BorderStyle.Thin;
            backgroundStyle.SetLeftBorderColor(xSSFBlackColor);
            backgroundStyle.SetRightBorderColor(xSSFBlackColor);
            backgroundStyle.SetTopBorderColor(xSSFBlackColor);
            backgroundStyle.SetBottomBorderColor(xSSFBlackColor);
        }

        private void AddSimulationAndTitleDetails(ISheet worksheet)
        {
            // Styling comes first because ApplyStylesToHeader creates the header cells that
            // AddHeaderDetails then fills.
            ApplyStylesToHeader(worksheet);

            AddHeaderDetails(worksheet);

            // The names column is sized after its labels are written.
            worksheet.AutoSizeColumn(NamesColumn);
        }
        private void AddHeaderDetails(ISheet worksheet)
        {
            // Each label goes into CategoryColumn and its value into DataColumn of the same row;
            // the cells were created by CreateCellsForHeaderRows.
            excelUtilities.SetValue(SimulationName, worksheet.GetRow(SimulationNameRow).GetCell(CategoryColumn));
            // The simulation here is the profile owner's TopObject, while AddTableData casts
            // Owner.Owner.
            var simulation = (ISimulation)profile.Owner.TopObject;
            excelUtilities.SetValue(simulation.Name, worksheet.GetRow(SimulationNameRow).GetCell(DataColumn));
            excelUtilities.SetValue(DateCreated, worksheet.GetRow(ExcelGeneratedDateRow).GetCell(CategoryColumn));
            // The date is passed as text formatted with DateFormat, not as a date value.
            excelUtilities.SetValue(DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture), worksheet.GetRow(ExcelGeneratedDateRow).GetCell(DataColumn));
            excelUtilities.SetValue(ProfileName, worksheet.GetRow(TitleRow).GetCell(CategoryColumn));
            excelUtilities.SetValue(string.IsNullOrEmpty(profile.Title) ? profile.Name : profile.Title, worksheet.GetRow(TitleRow).GetCell(DataColumn));
        }


        private void CreateCellsForHeaderRows(ISheet worksheet)
        {
            // Creates cells in rows 0 to 3, from column 0 through the item count inclusive, and at
            // least columns 0 and 1 when there are no items. Row 3 cells stay unstyled as a blank
            // separator.
            var lastHeaderRowIndex = 3;
            var profileItemCount = profile.ProfileItems.Count;
            if (profileItemCount == 0)
            {
                profileItemCount = 1;
            }

            for (var i = 0; i <= lastHeaderRowIndex; i++)
            {
                // Add one as we don't want to add to the last cell, worksheet.lastcell doesn't work at this stage.
                for (var j = 0; j <= profileItemCount; j++)
                {
                    CreateCellForRow(worksheet, i, j);
                }
            }
        }

        private void CreateCellForRow(ISheet worksheet, int rowNumber, int cellNumber)
        {
            // CreateCell replaces any cell already at that position. GetRow must return a row,
            // which holds for rows 0 to 7 made by CreateRowsForDataPoints.
            var cell = worksheet.GetRow(rowNumber).CreateCell(cellNumber);
            if (rowNumber != EmptySeparationRow)
            {
                cell.CellStyle = stylesForTableExcelGenerator[ValuesBackgroundStyle];
            }
        }

        private void ApplyStylesToHeader(ISheet worksheet)
        {
            CreateCellsForHeaderRows(worksheet);

            // The loop leaves columnToCalculateMerge at 2 plus the item count, so column is the
            // item count plus 1: with 3 items the header values span columns 1 to 4.
            int columnToCalculateMerge = 2; // Start at 2 for category column and empty column.
            for (int i = 0; i < profile.ProfileItems.Count; i++)
            {
                columnToCalculateMerge++;
            }

            int column = columnToCalculateMerge - 1;

            // The loop below starts at column 1, so it overwrites these DataColumn styles;
            // AddTableData sets them again after the data is written.
            for (var i = 0; i <= TitleRow; i++)
            {
                worksheet.GetRow(i).GetCell(CategoryColumn).CellStyle = stylesForTableExcelGenerator[HeaderStyleWithoutDefaultFont];
                worksheet.GetRow(i).GetCell(DataColumn).CellStyle = stylesForTableExcelGenerator[HeaderValuesStyleWithoutDefaultFont];
            }
            // A clone of the values style with a dd-mmm-yyyy number format, used for the date row.
            var dateFormatCellStyle = (XSSFCellStyle)workbook.CreateCellStyle();
            dateFormatCellStyle.CloneStyleFrom(stylesForTableExcelGenerator[ValuesBackgroundStyle]);
            dateFormatCellStyle.DataFormat = workbook.CreateDataFormat().GetFormat("dd-mmm-yyyy");

            var valuesBackgroundStyle = stylesForTableExcelGenerator[ValuesBackgroundStyle];

            for (var i = SimulationNameRow; i <= TitleRow; i++)
            {
                var excelRow = worksheet.GetRow(i);

                // Cells beyond those made by CreateCellsForHeaderRows, such as column 4 with 3
                // items, are created here.
                for (int dataIndex = 1; dataIndex <= column; dataIndex++)
                {
                    var excelCell = excelRow.GetCell(dataIndex) ?? excelRow.CreateCell(dataIndex);
                    excelCell.CellStyle = i == ExcelGeneratedDateRow ? dateFormatCellStyle : valuesBackgroundStyle;
                }
            }

            // With no items column is 1, and no merge is added.
            if (profile.ProfileItems.Count > 0)
            {
                worksheet.AddMergedRegion(new CellRangeAddress(0, 0, 1, column));
                worksheet.AddMergedRegion(new CellRangeAddress(1, 1, 1, column));
                worksheet.AddMergedRegion(new CellRangeAddress(2, 2, 1, column));
            }

            var dateCell = worksheet.GetRow(1).GetCell(1);

            dateCell.CellStyle = dateFormatCellStyle;

            var row4 = worksheet.GetRow(2);
            var row2 = worksheet.GetRow(1);
            var row = worksheet.GetRow(0);
            // Row height is in twips, a twentieth of a point, so 500 gives rows 0 to 2 a height of
            // 25 points.
            int height = 500;
            row.Height = row2.Height = row4.Height = (short)(height);
        }

        private void AddProfileItemNamesRowHeaders(ISheet worksheet, IEnumerable<string> modelNames)
        {
            // Each item name spans its X and Y columns through a two-column merge.
            AddModelCellsAndPopulateRow(worksheet, modelNames, ModelNamesRow);
        }

        private void AddVariableParameterNames(ISheet worksheet, IEnumerable<string> variableParameterTypes)
        {
            AddCellsAndPopulateRow(worksheet, variableParameterTypes, VariableNamesRow);
        }

        private void AddDisplayUnits(ISheet worksheet, IEnumerable<string> variableParameterDisplayUnits)
        {
            AddCellsAndPopulateRow(worksheet, variableParameterDisplayUnits, DisplayUnitsRow);
        }

        private void AddCellsAndPopulateRow(ISheet worksheet, IEnumerable<string> Values, int rowIndex, int columnStartIndex = 0)
        {
            // Writes one header-styled cell per value in the given row, one column per value,
            // starting at columnStartIndex.
            foreach (var value in Values)
            {
                CreateCellForRow(worksheet, rowIndex, columnStartIndex);
                excelUtilities.SetValue(value, worksheet.GetRow(rowIndex).GetCell(columnStartIndex));
                worksheet.GetRow(rowIndex).GetCell(columnStartIndex).CellStyle = stylesForTableExcelGenerator[HeaderStyle];
                columnStartIndex++;
            }
        }

        private void AddModelCellsAndPopulateRow(ISheet worksheet, IEnumerable<string> Values, int rowIndex, int columnStartIndex = 0)
        {
            // Each value is written at its first column and merged with the next, moving two
            // columns per value. With 3 names the merges cover columns 0–1, 2–3 and 4–5.
            var headerStyle = stylesForTableExcelGenerator[HeaderStyle];
            foreach (var value in Values)
            {
                CreateCellForRow(worksheet, rowIndex, columnStartIndex);
                excelUtilities.SetValue(value, worksheet.GetRow(rowIndex).GetCell(columnStartIndex));
                worksheet.GetRow(rowIndex).GetCell(columnStartIndex).CellStyle = headerStyle;
                var cellRange = new CellRangeAddress(rowIndex, rowIndex, columnStartIndex, columnStartIndex + 1);
                worksheet.AddMergedRegion(cellRange);
                // The second cell of the merge gets the same style, so the border and fill cover
                // the whole region.
                SetBorderStyleToMergedRegion(worksheet, cellRange, headerStyle);

                columnStartIndex += 2;
            }
        }

        /// <summary>
        /// Toggles border style for all cells inside the cell range.
        /// </summary>
        /// <param name="worksheet"></param>
        /// <param name="region"></param>
        /// <param name="style"></param>
        /// <remarks>
        /// Forms a loop over each cell, first row to last row, between the first and last column, applying the border style to each cell..
        /// Implementation based off the following URL:
        /// https://stackoverflow.com/questions/12162619/set-borders-for-ms-excel-reportrendered-by-apache-poi
        /// </remarks>
        private void SetBorderStyleToMergedRegion(ISheet worksheet, CellRangeAddress region, ICellStyle style)
        {
            for (int i = region.FirstRow; i <= region.LastRow; i++)
            {
                // Missing rows and cells inside the region are created, so each one can carry the
                // style.
                IRow row = worksheet.GetRow(i) ?? worksheet.CreateRow(i);

                for (int j = region.FirstColumn; j <= region.LastColumn; j++)
                {
                    ICell cell = row.GetCell(j) ?? row.CreateCell(j);
                    cell.CellStyle = style;
                }
            }
        }

        private static string GetYVariableName(ProfileItem profileItem)
        {
            // An item with zero or one variable item is named by its chosen variable's cached
            // reference name, or an empty string when none is chosen; an item with more is named Y
            // Values.
            return profileItem.VariableItems.Count <= 1 ? profileItem.ChosenVariableItem?.CachedReferenceName ?? string.Empty : YValues;
        }

        #endregion
    }
}
