/*
 * Builds an in-memory XLSX workbook for one trend: header rows with the simulation name, date and
 * trend name, and a table. The table's first column is time, and each other column holds one
 * trended variable or parameter, sampled at fixed intervals from the default snapshot's history.
 * Up to two line charts sit beside the table, one for left-axis series and one for the rest.
 * GenerateTableExcel drives the work: it resolves units, samples and converts values, creates
 * rows, writes headers and data, then anchors the charts. Left-axis series are sorted first, so
 * chart code can find each series' table column by its position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MoreLinq;
using NPOI.OpenXmlFormats.Dml;
using NPOI.OpenXmlFormats.Dml.Chart;
using NPOI.SS.UserModel;
using NPOI.SS.UserModel.Charts;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using CT_TextBody = NPOI.OpenXmlFormats.Dml.Chart.CT_TextBody;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    /// <summary>
    /// Generate Trend Excel format
    /// </summary>
    public sealed class TrendExcelGenerator : IDisposable
    {
        #region Private Fields

        private const string ValuesBackgroundStyle = "ValuesBackgroundStyle";
        private const string HeaderStyle = "HeaderStyle";
        private const string HeaderValuesStyle = "HeaderValuesStyle";

        /// <summary>
        /// Same styles as the two above, but with the font set to 14 points; these are the ones
        /// applied to the three header rows.
        /// </summary>
        private const string HeaderStyleWithoutDefaultFont = "HeaderStyleWithoutDefaultFont";
        private const string HeaderValuesStyleWithoutDefaultFont = "HeaderValuesStyleWithoutDefaultFont";

        private const string SimulationName = "Simulation Name";
        private const string DateCreated = "Date Created";
        /// <summary>
        /// Used for the Date Created text, formatted with the invariant culture so month names
        /// don't follow the server's locale.
        /// </summary>
        public const string DateFormat = "dd MMM yyyy";
        private const string TrendName = "Trend Name";

        private readonly Trend trend;
        private readonly XSSFWorkbook workbook;

        // Trend Excel Sheet Index
        private const int NamesColumn = 0;
        /// <summary>
        /// Column 1 holds the header values (simulation name, date, trend name) next to their
        /// labels in column 0.
        /// </summary>
        private const int UnitsColumn = 1;
        private const string TrendDataSheetName = "Trend";

        /// <summary>
        /// Zero-based row layout: three header rows, an unstyled separator at row 3, model names,
        /// variable names and units in rows 4 to 6, and data from row 7 downward.
        /// </summary>
        private const int SimulationNameRow = 0;
        private const int ExcelGeneratedDateRow = 1;
        private const int TitleRow = 2;
        private const int ModelNamesRow = 4;
        private const int VariableNamesRow = 5;
        private const int DisplayUnitsRow = 6;
        private const int ExcelReportValueRow = 7;
        private const int EmptySeparationRow = 3;

        // This a limitation of MS Excel
        private const int MaxAllowableRowCount = 1048575;

        // Styles used
        private readonly Dictionary<string, XSSFCellStyle> stylesForTableExcelGenerator;
        /// <summary>
        /// Created in AddTableSheet; AddTableData and the header writers use it, so AddTableSheet
        /// must run before them.
        /// </summary>
        private ExcelUtilities excelUtilities;

        private double minLeftYCoordinate;
        private double minRightYCoordinate;
        #endregion Private Fields

        #region Public Constructor

        /// <summary>
        /// Creates the workbook and all five named styles up front; cell-writing methods look
        /// styles up by key, and the dictionary indexer throws KeyNotFoundException for an
        /// unregistered name.
        /// </summary>
        public TrendExcelGenerator(Trend trend)
        {
            this.trend = trend;

            //Pre-defining Styles for Table
            workbook = new XSSFWorkbook();
            stylesForTableExcelGenerator = new Dictionary<string, XSSFCellStyle>
            {
                {ValuesBackgroundStyle, AddValuesBackgroundStyle()},
                {HeaderStyle, AddHeaderStyle()},
                {HeaderValuesStyle, AddHeaderValuesStyle()},
                { HeaderStyleWithoutDefaultFont, AddHeaderStyle(false)},
                {HeaderValuesStyleWithoutDefaultFont, AddHeaderValuesStyle(false)}
            };
        }

        #endregion Public Constructor

        #region Public Methods

        /// <summary>
        /// Generate Table based Excel Report with the trend data in tabular form and its charts
        /// </summary>
        /// <returns>Stream for the Excel sheet</returns>
        public Stream GenerateTableExcel()
        {
            var excelSheet = workbook.CreateSheet(TrendDataSheetName);

            // Get the simulation.
            ISimulation simulation = (ISimulation)trend.Owner.Owner;

            // Fetch the trend time series.
            List<TrendTimeSeriesData> trendTimeSeriesCollection = new List<TrendTimeSeriesData>();

            // A series whose name matches no parameter or variable in the main flowsheet is
            // dropped here, so this list can be shorter than the trend's own series list.
            CollectVariableAndParametersInformationFromTrendTimeSeries(simulation, trendTimeSeriesCollection);
            // OrderBy is stable and false sorts before true, so left-axis series come first in
            // their original order, followed by all others; the data columns and the chart
            // indexing rely on this order.
            trendTimeSeriesCollection = trendTimeSeriesCollection.OrderBy(x => !x.Axis.Equals("L", StringComparison.OrdinalIgnoreCase)).ToList();

            // The sampled history comes from the default snapshot; ActOnHistory runs with its id
            // before the collection for that id is fetched.
            Snapshot defaultSnapshot = simulation.FindSnapshot("$DefaultSnapshot");
            simulation.SimulationDynamic.HistorySampleDataCollections.ActOnHistory(defaultSnapshot.ObjectId, simulation.SimulationDynamic.DataHistory);
            SampleDataCollection sampleDataCollection = (SampleDataCollection)simulation.SimulationDynamic.GetSampleDataCollection(defaultSnapshot.ObjectId);
            // Without history, only rows 0 to 7 are created (one data point plus the header rows),
            // and the sheet gets the header block and column labels but no data or chart.
            if (sampleDataCollection == null)
            {
                CreateRowsForDataPoints(excelSheet, 1);
                AddTableSheet(excelSheet, trendTimeSeriesCollection, trendTimeSeriesCollection.Count);
            }
            else
            {
                List<List<double>> dataPoints = new List<List<double>>();

                // Calculate the time interval for the history.
                List<double> timeIntervalSeries = CollectTimeIntervals((sampleDataCollection.SampleDataData.FirstOrDefault())[0], simulation.Time.Value);

                dataPoints.Add(timeIntervalSeries);

                // The first list holds only the time column, which is used below to find where the
                // chart's time window begins. Left- and right-axis series are collected separately
                // so they can be appended in that order.
                List<List<double>> timeIntervalSeriesLeftAXis = new List<List<double>>();
                List<List<double>> timeIntervalSeriesLeftAxisLeftAXis = new List<List<double>>();
                List<List<double>> timeIntervalSeriesRightAxisRightAXis = new List<List<double>>();
                timeIntervalSeriesLeftAXis.Add(timeIntervalSeries);
                // Get each trend timeseries data points from the history against each time interval.
                foreach (var trendTimeSeriesDatum in trendTimeSeriesCollection)
                {
                    // Collect time series for the particular variable.
                    timeIntervalSeries = CollectDataPointSeriesForVariable(dataPoints[0], sampleDataCollection, trendTimeSeriesDatum, simulation);

                    // Any axis value other than L, in any letter case, goes to the right-hand
                    // chart.
                    if(trendTimeSeriesDatum.Axis.Equals("L", StringComparison.OrdinalIgnoreCase))
                        timeIntervalSeriesLeftAxisLeftAXis.Add(timeIntervalSeries);
                    else
                        timeIntervalSeriesRightAxisRightAXis.Add(timeIntervalSeries);
                }

                // Resulting column order: time, then left-axis series, then right-axis series,
                // matching the sorted trendTimeSeriesCollection used for the header rows and chart
                // titles.
                dataPoints.AddRange(timeIntervalSeriesLeftAxisLeftAXis);
                dataPoints.AddRange(timeIntervalSeriesRightAxisRightAXis);
                // Add the rows based on the count of data points.
                CreateRowsForDataPoints(excelSheet, dataPoints[0].Count);

                // Add to table sheet based on the data points collected.
                AddTableSheet(excelSheet, trendTimeSeriesCollection, dataPoints.Count);

                // Fill Data into New Generated table
                AddTableData(excelSheet, dataPoints);

                // Reads back the trend title that AddTableSheet's header step wrote into row 2,
                // column 1, so this line must come after AddTableSheet.
                var trendTitle = excelSheet.GetRow(TitleRow).GetCell(1).StringCellValue;

                // Charts start one column past the table and span 9 columns. For example, time
                // plus 3 series gives 4 columns, so the anchor runs from column 5 to column 14.
                // Despite their names, endRowData is the anchor's top row and endColumnData its
                // bottom row.
                var startColumnData = dataPoints.Count + 1;
                var endColumnData = 15;
                var endRowData = 1;
                IDrawing drawing = excelSheet.CreateDrawingPatriarch();

                var anchor = drawing.CreateAnchor(0, 0, 0, 0, startColumnData, endRowData, startColumnData + 9, endColumnData);
                var chart = drawing.CreateChart(anchor);

                var timeAxisStartValue = 0.0;
                var timeAxisStartIndex = 0;
                // When the run is longer than the trend's time span, the charts show only the last
                // span. For example, time 100 s and span 60 s give a start value of 40; with 1 s
                // steps from 0, the first time above 40 is at index 41, so chart ranges start at
                // row 7 + 41 = 48.
                if (simulation.Time.Value > trend.TimeSpan)
                {
                    timeAxisStartValue = simulation.Time.Value - trend.TimeSpan;
                    // FindIndex returns -1 if no sample is later than the start value; the range
                    // then starts at the first data row.
                    timeAxisStartIndex = Math.Max(0, timeIntervalSeriesLeftAXis[0].FindIndex(x => x > timeAxisStartValue));
                }

                // The left-axis chart occupies anchor rows 1 to 15 and is created only when at
                // least one left-axis series exists.
                if(timeIntervalSeriesLeftAxisLeftAXis.Count > 0)
                {
                    chart.SetTitle(trendTitle);
                    // The Y minimum is the lowest non-NaN value rounded down to one decimal: -3.27
                    // gives floor(-32.7) / 10 = -3.3, and 2.45 gives 2.4. If every value is NaN,
                    // DefaultIfEmpty makes it 0.
                    minLeftYCoordinate = Math.Floor(timeIntervalSeriesLeftAxisLeftAXis.SelectMany(innerList => innerList)
                                                    .Where(a => !double.IsNaN(a)).DefaultIfEmpty().Min() * 10) / 10;

                    // Offset 0: left series i sits in sheet column i + 1, right after time, and at
                    // trendTimeSeriesCollection[i].
                    AddChart(excelSheet, trendTimeSeriesCollection, timeIntervalSeriesLeftAxisLeftAXis, chart, NamesColumn, timeAxisStartIndex, timeAxisStartValue, minLeftYCoordinate);
                }

                if (timeIntervalSeriesRightAxisRightAXis.Count > 0)
                {
                    // The right-axis chart sits below the left one in the same columns, anchored
                    // from row 16 to row 30; the variables are again swapped, so endColumnData is
                    // the top row here.
                    endRowData = 30;
                    endColumnData = 16;
                    IDrawing drawing2 = excelSheet.CreateDrawingPatriarch();

                    anchor = drawing2.CreateAnchor(0, 0, 0, 0, startColumnData, endColumnData, startColumnData + 9, endRowData);
                    chart = drawing2.CreateChart(anchor);
                    chart.SetTitle(trendTitle);

                    minRightYCoordinate = Math.Floor(timeIntervalSeriesRightAxisRightAXis.SelectMany(innerList => innerList)
                                                    .Where(a => !double.IsNaN(a)).DefaultIfEmpty().Min() * 10) / 10;

                    // Offset by the left-axis count: right series j sits in column leftCount + j +
                    // 1 and at trendTimeSeriesCollection[leftCount + j], which holds because left
                    // series were sorted first.
                    AddChart(excelSheet, trendTimeSeriesCollection, timeIntervalSeriesRightAxisRightAXis, chart, timeIntervalSeriesLeftAxisLeftAXis.Count, timeAxisStartIndex, timeAxisStartValue, minRightYCoordinate);
                }
            }

            var stream = new MemoryStream();
            // Passing true keeps the stream open after writing; it is then rewound so the caller,
            // which owns it, reads from the start.
            workbook.Write(stream, true);
            stream.Seek(0, SeekOrigin.Begin);

            return stream;
        }

        /// <summary>
        /// Adds one scatter series per list in yAxisSeriesDataPoints, each pairing the time column
        /// (x) with its own sheet column (y) over rows from the time-window start to the last
        /// value. It then adds two value axes with minimums, gridlines, a time-axis title, the plot
        /// height and marker-free lines. columnIndex is the first series' position in
        /// trendTimeSeriesData; adding 1 gives its sheet column.
        /// </summary>
        private void AddChart(ISheet excelSheet, List<TrendTimeSeriesData> trendTimeSeriesData, List<List<double>> yAxisSeriesDataPoints, IChart chart, int columnIndex, int rowStartingIndex, double timeAxisStartValue, double minYCoordinate)
        {
            chart.GetOrCreateLegend().Position = LegendPosition.Bottom;

            IScatterChartData<double, double> data = chart.ChartDataFactory.CreateScatterChartData<double, double>();
            // Despite its name, this is the first data row of every series range: data row 7 plus
            // the time-window start index.
            var rowEndingIndex = ExcelReportValueRow + rowStartingIndex;

            for (int i = 0; i < yAxisSeriesDataPoints.Count; i++)
            {
                // Each range ends on the series' last written row; for example, 101 values span
                // rows 7 to 107. Each series has one value per time step, so all ranges end on the
                // same row.
                int endRow = ExcelReportValueRow + yAxisSeriesDataPoints[i].Count - 1;
                IChartDataSource<double> xs = DataSources.FromNumericCellRange(excelSheet, new CellRangeAddress(rowEndingIndex, endRow, NamesColumn, NamesColumn));
                IChartDataSource<double> ys = DataSources.FromNumericCellRange(excelSheet, new CellRangeAddress(rowEndingIndex, endRow, i + columnIndex + 1, i + columnIndex + 1));
                IScatterChartSeries<double, double> scatterChartSeries = data.AddSeries(xs, ys);
                // When the variable type is unknown, the display name is null and the title is the
                // series name followed by a space.
                var displayName = SystemVariableTypes.GetVariableTypeObject(trendTimeSeriesData[columnIndex + i].Type)?.GetUomDisplayName(trendTimeSeriesData[columnIndex + i].DisplayUnits);
                var title = trendTimeSeriesData[columnIndex + i].TrendTimeSeriesName + " " + displayName;
                scatterChartSeries.SetTitle(title);
            }

            // Both axes are value axes, so time is plotted numerically. The bottom axis is created
            // first and so becomes valAx[0] in the plot area, which CreateAxisTitle relies on.
            var bottomAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Bottom);
            // The time axis begins at the window start, which is 0 when the whole run fits in the
            // trend's time span.
            bottomAxis.Minimum = timeAxisStartValue;

            var leftAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Left);
            leftAxis.Minimum = minYCoordinate;
            

            CreateAxisTitle(chart, "Time (s)");
            var ctPlotArea = ((XSSFChart)chart).GetCTChart().plotArea;
            // Indexes 0 and 1 exist because exactly two value axes were created above.
            ctPlotArea.valAx[0].AddNewMajorGridlines();
            ctPlotArea.valAx[1].AddNewMajorGridlines();

            chart.Plot(data, bottomAxis, leftAxis);

            // Replaces the plot area layout with a manual one whose only set value is a height of
            // 0.8, a fraction of the chart space.
            ctPlotArea.layout = new CT_Layout()
            {
                manualLayout = new CT_ManualLayout()
                {
                }
            };

            CT_Double height = new CT_Double
            {
                val = 0.8
            };

            ctPlotArea.layout.manualLayout.h = height;

            // Sets every series' marker symbol to none, so each series draws as a plain line
            // through its points.
            foreach (CT_ScatterChart ctScatterChart in ctPlotArea.scatterChart)
            {
                foreach (CT_ScatterSer series in ctScatterChart.ser)
                {
                    CT_Marker marker = series.marker = new CT_Marker();
                    marker.AddNewSymbol().val = ST_MarkerStyle.none;
                }
            }

        }

        /// <summary>
        /// Builds a rich-text title in bold 9 point (sz is in hundredths of a point, so 900 is 9
        /// pt). It attaches the title only to the first value axis, which AddChart creates as the
        /// bottom time axis.
        /// </summary>
        private static void CreateAxisTitle(IChart chart, string titleText)
        {
            CT_Title chartTitle = new CT_Title();
            chartTitle.tx = new CT_Tx();

            chartTitle.tx.rich = new CT_TextBody
            {
                bodyPr = new CT_TextBodyProperties(),
                lstStyle = new CT_TextListStyle()
            };

            CT_RegularTextRun chartTitleText = chartTitle.tx.rich.AddNewP().AddNewR();
            chartTitleText.t = titleText;

            CT_TextCharacterProperties chartTitleTextProperties = chartTitleText.AddNewRPr();
            chartTitleTextProperties.lang = "en-US";
            chartTitleTextProperties.sz = 900;
            chartTitleTextProperties.b = true;

            CT_ValAx chartCategoryAxis = ((XSSFChart)chart).GetCTChart().plotArea.valAx[0];
            if (chartCategoryAxis != null)
            {
                chartCategoryAxis.title = chartTitle;
            }
        }

        /// <summary>
        /// Returns one value per entry of timeIntervalSeries. For each time, it uses the exact
        /// recorded sample when the history has that time as a key, and otherwise an interpolated
        /// value from the same collection. Each value is then converted and rounded to 15 decimals,
        /// the most Math.Round accepts.
        /// </summary>
        private List<double> CollectDataPointSeriesForVariable(List<double> timeIntervalSeries, SampleDataCollection sampleDataCollection, TrendTimeSeriesData trendTimeSeriesData, ISimulation simulation)
        {
            var dataPoints = new List<double>();
            var variableName = trendTimeSeriesData.TrendTimeSeriesName;

            double dataPoint;
            if (!sampleDataCollection.PointData.ContainsKey(variableName))
            {
                //if the selected variable is a HC var the main variable name will not be available in the history
                //because history stores HC var with their base variables
                // here are fetch the main variable reference
                int hcIndex;
                variableName = HistoryConnectedVariableUtils.GetVariableName(variableName, simulation, out hcIndex);
            }
            var dictRawDataForPlot = sampleDataCollection.PointData.GetValue(variableName);
            for (int i = 0; i < timeIntervalSeries.Count; i++)
            {
                // Check if the exact time interval is not present, to get the interpolated value for the missing time interval
                if (!dictRawDataForPlot.TryGetValue(timeIntervalSeries[i], out dataPoint))
                {
                    dataPoint = InterpolationHelper.GetInterpolatedValue(variableName, timeIntervalSeries[i], sampleDataCollection);
                }
                // Converted using the series' display and internal units, its type and the
                // simulation's current slate, so table values match the units row.
                var displayUnitValue = UomConverter.Convert(trendTimeSeriesData.DisplayUnits, trendTimeSeriesData.InternalUnits, dataPoint, trendTimeSeriesData.Type, true, ((ISimulationInternal)simulation).CurrentSlateName, ((ISimulationSlate)simulation).Slates);
                dataPoints.Add(Math.Round(displayUnitValue, 15));
            }

            return dataPoints;
        }

        /// <summary>
        /// Creates rows 0 through dataPointsCount + 6 inclusive: the header rows plus one row per
        /// data point, starting at row 7. One point gives rows 0 to 7. Rows must exist before
        /// CreateCellForRow and the GetRow calls use them, and the last index is capped at 1048575.
        /// </summary>
        private static void CreateRowsForDataPoints(ISheet worksheet, int dataPointsCount)
        {
            var totalRowToCreate = dataPointsCount + DisplayUnitsRow;
            if (totalRowToCreate >= MaxAllowableRowCount)
            {
                totalRowToCreate = MaxAllowableRowCount;
            }
            // Create the cells for the rows with all the data to populate the rows.
            for (var i = 0; i <= totalRowToCreate; i++)
            {
                worksheet.CreateRow(i);
            }
        }

        /// <summary>
        /// Produces min, min + step, and so on up to and including max; for example, 0 to 1 with a
        /// 0.25 step gives 0, 0.25, 0.5, 0.75, 1. If min exceeds max, the list is empty. The loop
        /// ends only if each step still changes currentTime after rounding to 6 decimals.
        /// </summary>
        private List<double> CollectTimeIntervals(double minTimeValueInHistory, double maxTimeValueInHistory)
        {
            List<double> timeIntervals = new List<double>();
            double currentTime = minTimeValueInHistory;

            while (currentTime <= maxTimeValueInHistory)
            {
                timeIntervals.Add(currentTime);
                // Rounding to 6 decimals after each step stops repeated addition error from
                // drifting the interval, so 0.1 steps stay at 0.1, 0.2, 0.3.
                currentTime = Math.Round(currentTime + trend.ExcelTimeInterval, 6);
            }
            return timeIntervals;
        }

        /// <summary>
        /// Appends one entry for each trend series that references an engineering parameter or
        /// variable found by full name in the main flowsheet; other reference types and names not
        /// found are skipped. Display units come from the series when the user set them, otherwise
        /// from the parameter or variable.
        /// </summary>
        private void CollectVariableAndParametersInformationFromTrendTimeSeries(ISimulation sim, List<TrendTimeSeriesData> trendTimeSeriesCollection)
        {
            foreach (TrendTimeSeries ts in trend.TrendTimeSeriesCollection)
            {
                // Get the uom and displayUnits corresponding to the variable from its simulation class.
                var fullName = ts.Name;

                if (ts.ReferencesType == SimObject.ItemTypes.EngineeringParameter)
                {
                    var parameter = ((ISimulationInternal)sim).MainIFlowsheet.FindParameter(fullName);
                    if (parameter != null)
                    {
                        var displayUnits = ts.IsUnitsSetByUser ? ts.DisplayUnit : parameter.DisplayUnits;
                        trendTimeSeriesCollection.Add(new TrendTimeSeriesData()
                        {
                            DisplayUnits = displayUnits,
                            InternalUnits = parameter.InternalUnit,
                            Type = parameter.ParameterType,
                            TrendTimeSeriesName = ts.Name,
                            Axis = ts.Axis
                        });
                    }
                }
                else if (ts.ReferencesType == SimObject.ItemTypes.EngineeringVariable)
                {
                    var variable = ((ISimulationInternal)sim).MainIFlowsheet.FindVariable(fullName);
                    if (variable != null)
                    {
                        var displayUnits = ts.IsUnitsSetByUser ? ts.DisplayUnit : variable.DisplayUnits;
                        trendTimeSeriesCollection.Add(new TrendTimeSeriesData()
                        {
                            DisplayUnits = displayUnits,
                            InternalUnits = variable.InternalUnit,
                            Type = variable.VarType,
                            TrendTimeSeriesName = ts.Name,
                            Axis = ts.Axis
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Releases the workbook; a stream already returned by GenerateTableExcel holds its own
        /// written bytes.
        /// </summary>
        public void Dispose()
        {
            workbook.Dispose();
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Splits each series name at its first dot into a model name and the remaining name; for
        /// example, Pump1.Inlet.T gives model Pump1 and name Inlet.T, and a name with no dot is
        /// used for both. Then writes the header block and, when there are series, the model, name
        /// and units rows, with Time and s added in front of the name and unit rows.
        /// </summary>
        private void AddTableSheet(ISheet worksheet, List<TrendTimeSeriesData> trendTimeSeriesData, int columnCount)
        {
            var modelNames = new List<string>();
            var variableParameterNames = new List<string>();
            foreach (TrendTimeSeriesData trendTimeSeries in trendTimeSeriesData)
            {
                var splitName = trendTimeSeries.TrendTimeSeriesName.Split('.');
                if (splitName.Length > 1)
                {
                    string modelName = splitName[0];
                    string variableParameterName = trendTimeSeries.TrendTimeSeriesName.Remove(0, modelName.Length + 1);
                    modelNames.Add(modelName);
                    variableParameterNames.Add(variableParameterName);
                }
                else
                {
                    modelNames.Add(trendTimeSeries.TrendTimeSeriesName);
                    variableParameterNames.Add(trendTimeSeries.TrendTimeSeriesName);
                }
            }

            // Create excel sheet.
            excelUtilities = new ExcelUtilities(worksheet, columnCount + 2);

            AddSimulationAndTitleDetails(worksheet);

            if (trendTimeSeriesData.Count > 0)
            {
                // Model names have no entry for Time, so they are written from column 1 while
                // names and units start at column 0; this keeps each label over its series column.
                variableParameterNames.Insert(0, "Time");
                // Unit labels are the variable type's display name for the display units, and can
                // be null for an unknown type.
                var variableParameterDisplayUnits = trendTimeSeriesData.Select(x => SystemVariableTypes.GetVariableTypeObject(x.Type)?.GetUomDisplayName(x.DisplayUnits)).ToList();
                variableParameterDisplayUnits.Insert(0, "s");

                AddModelNamesRowHeaders(worksheet, modelNames);
                AddVariableParameterNames(worksheet, variableParameterNames);
                AddDisplayUnits(worksheet, variableParameterDisplayUnits);
            }

        }

        /// <summary>
        /// This method Create table and add data to Excel Sheet
        /// </summary>
        private void AddTableData(ISheet worksheet, List<List<double>> dataPoints)
        {
            // Each inner list becomes one column, written from row 7 down: list 0 (time) in column
            // 0, then each series in order. Writes stop once the row index passes 1048575, so long
            // histories are cut off, and NaN values are stored as #VALUE! error cells.
            var rowNumber = ExcelReportValueRow;
            var colNum = 0;
            var actualColumnIndex = 0;

            foreach (var timeSeries in dataPoints)
            {
                var increment = 0;
                foreach (var value in timeSeries)
                {
                    // Only fill till max row
                    if (rowNumber + increment > MaxAllowableRowCount)
                        break;

                    // The row already exists from CreateRowsForDataPoints; this creates the cell
                    // with the border style before the value is set.
                    CreateCellForRow(worksheet, rowNumber + increment, colNum + actualColumnIndex);
                    var cell = worksheet.GetRow(rowNumber + increment).GetCell(colNum + actualColumnIndex);

                    if (double.IsNaN(value))
                        cell.SetCellErrorValue(FormulaError.VALUE.Code);
                    else
                        excelUtilities.SetValue(value, cell);

                    increment += 1;
                }
                actualColumnIndex += 1;
            }
            excelUtilities.ApplyColumnSize(new int[] { 0 });
        }

        /// <summary>
        /// Thin blue borders on all sides and no fill; used for every table cell except those on
        /// the separator row.
        /// </summary>
        private XSSFCellStyle AddValuesBackgroundStyle()
        {
            XSSFCellStyle valuesBackground = (XSSFCellStyle)workbook.CreateCellStyle();
            SetBorderStyle(valuesBackground);
            return valuesBackground;
        }

        /// <summary>
        /// Bold, dark-blue, centred text with thin blue borders; when isFontHeightDefault is false
        /// the font is 14 points, otherwise it keeps the workbook's default size.
        /// </summary>
        private XSSFCellStyle AddHeaderValuesStyle(bool isFontHeightDefault = true)
        {
            XSSFFont headerValueFont = (XSSFFont)workbook.CreateFont();
            headerValueFont.Color = IndexedColors.DarkBlue.Index;
            if(!isFontHeightDefault)
            {
                headerValueFont.FontHeightInPoints = 14;
            }
            headerValueFont.IsBold = true;
            XSSFCellStyle headerValueStyle = (XSSFCellStyle)workbook.CreateCellStyle();
            headerValueStyle.Alignment = HorizontalAlignment.Center;
            headerValueStyle.VerticalAlignment = VerticalAlignment.Center;
            headerValueStyle.SetFont(headerValueFont);
            SetBorderStyle(headerValueStyle);
            return headerValueStyle;
        }

        /// <summary>
        /// Bold, white, centred text on a solid fill in the header colour, with no borders; the
        /// font size rule matches AddHeaderValuesStyle.
        /// </summary>
        private XSSFCellStyle AddHeaderStyle(bool isFontHeightDefault = true)
        {
            XSSFFont headerFont = (XSSFFont)workbook.CreateFont();
            headerFont.Color = IndexedColors.White.Index;
            headerFont.IsBold = true;
            if (!isFontHeightDefault)
            {
                headerFont.FontHeightInPoints = 14;
            }

            XSSFCellStyle headerStyle = (XSSFCellStyle)workbook.CreateCellStyle();
            headerStyle.Alignment = HorizontalAlignment.Center;
            headerStyle.VerticalAlignment = VerticalAlignment.Center;
            headerStyle.FillPattern = FillPattern.SolidForeground;
            headerStyle.SetFillForegroundColor(xSSFHeaderForegroundColor);
            headerStyle.SetFont(headerFont);
            return headerStyle;
        }

        /// <summary>
        /// Static, so both colours are initialised before any constructor runs, even though they
        /// are declared below the style methods the constructor calls.
        /// </summary>
        private static readonly XSSFColor xSSFBlueColor = new XSSFColor(new byte[] { 0, 0, 255 });
        private static readonly XSSFColor xSSFHeaderForegroundColor = new XSSFColor(new byte[] { 15, 118, 199 });

        private static void SetBorderStyle(XSSFCellStyle backgroundStyle)
        {
            backgroundStyle.BorderTop = backgroundStyle.BorderLeft = backgroundStyle.BorderRight = backgroundStyle.BorderBottom = BorderStyle.Thin;
            backgroundStyle.SetLeftBorderColor(xSSFBlueColor);
            backgroundStyle.SetRightBorderColor(xSSFBlueColor);
            backgroundStyle.SetTopBorderColor(xSSFBlueColor);
            backgroundStyle.SetBottomBorderColor(xSSFBlueColor);
        }

        private void AddSimulationAndTitleDetails(ISheet worksheet)
        {
            // Order matters: ApplyStylesToHeader creates the header cells that AddHeaderDetails
            // then fills.
            ApplyStylesToHeader(worksheet);

            AddHeaderDetails(worksheet);
        }

        private void AddHeaderDetails(ISheet worksheet)
        {
            // Add the header details for the excel.
            excelUtilities.SetValue(SimulationName, worksheet.GetRow(SimulationNameRow).GetCell(NamesColumn));

            // The simulation name comes from the trend's top object, while GenerateTableExcel
            // takes the simulation from Owner.Owner.
            ISimulation sim = (ISimulation)trend.Owner.TopObject;
            excelUtilities.SetValue(sim.Name, worksheet.GetRow(SimulationNameRow).GetCell(UnitsColumn));

            excelUtilities.SetValue(DateCreated, worksheet.GetRow(ExcelGeneratedDateRow).GetCell(NamesColumn));
            excelUtilities.SetValue(DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture), worksheet.GetRow(ExcelGeneratedDateRow).GetCell(UnitsColumn));

            excelUtilities.SetValue(TrendName, worksheet.GetRow(TitleRow).GetCell(NamesColumn));
            // The title falls back to the trend name when empty; GenerateTableExcel later reads
            // this cell back as the chart title.
            excelUtilities.SetValue(string.IsNullOrEmpty(trend.Title) ? trend.Name : trend.Title, worksheet.GetRow(TitleRow).GetCell(UnitsColumn));
        }

        /// <summary>
        /// Creates bordered cells in rows 0 to 3 for columns 0 through the trend's series count,
        /// and at least through column 1, leaving row 3 unstyled. The count comes from
        /// trend.TrendTimeSeriesCollection, so it includes series skipped because they were not
        /// found.
        /// </summary>
        private void CreateCellsForHeaderRows(ISheet worksheet)
        {
            var lastCreatedRow = EmptySeparationRow;
            var columnCount = trend.TrendTimeSeriesCollection.Count;
            if (columnCount == 0)
                columnCount = 1;

            for (var i = 0; i <= lastCreatedRow; i++)
            {
                for (var j = 0; j <= columnCount; j++)
                {
                    CreateCellForRow(worksheet, i, j);
                }
            }
        }

        /// <summary>
        /// Creates a cell at the given position and gives it the bordered values style, except on
        /// separator row 3. The row must already exist, because GetRow returns null for a row never
        /// created.
        /// </summary>
        private void CreateCellForRow(ISheet worksheet, int rowNumber, int cellNumber)
        {
            var titleCell = worksheet.GetRow(rowNumber).CreateCell(cellNumber);

            // Separation row is an empty row
            if (rowNumber != EmptySeparationRow)
            {
                titleCell.CellStyle = stylesForTableExcelGenerator[ValuesBackgroundStyle];
            }


        }

        /// <summary>
        /// Styles header rows 0 to 2, with labels in column 0 and values in column 1. When the
        /// trend has series, it merges each value cell from column 1 to column seriesCount + 1; for
        /// example, 3 series merge columns 1 to 4. With no series the region would be a single
        /// cell, so no merge is made.
        /// </summary>
        private void ApplyStylesToHeader(ISheet worksheet)
        {
            CreateCellsForHeaderRows(worksheet);

            int columnCount = 2; // Initialize column count from 2 because header details' column is from 0 to 1.

            for (int i = 0; i < trend.TrendTimeSeriesCollection.Count; i++)
            {
                columnCount++;
            }

            var width = columnCount - 1;

            //Set Styles to the Header Cells
            for (int row = 0; row <= TitleRow; row++)
            {
                worksheet.GetRow(row).GetCell(NamesColumn).CellStyle = stylesForTableExcelGenerator[HeaderStyleWithoutDefaultFont];
                worksheet.GetRow(row).GetCell(UnitsColumn).CellStyle = stylesForTableExcelGenerator[HeaderValuesStyleWithoutDefaultFont];
            }

            //Merge the header value cells if the trend has time series.
            if (trend.TrendTimeSeriesCollection.Count > 0)
            {
                worksheet.AddMergedRegion(new CellRangeAddress(SimulationNameRow, SimulationNameRow, UnitsColumn, width)); 
                worksheet.AddMergedRegion(new CellRangeAddress(ExcelGeneratedDateRow, ExcelGeneratedDateRow, UnitsColumn, width));
                worksheet.AddMergedRegion(new CellRangeAddress(TitleRow, TitleRow, UnitsColumn, width));
            }

            // Column 1 in rows 0 to 2 holds one shared style object, so this data format applies
            // to all three value cells, not only the date.
            worksheet.GetRow(ExcelGeneratedDateRow).GetCell(UnitsColumn).CellStyle.DataFormat = workbook.CreateDataFormat().GetFormat("dd-mmm-yyyy");

            IRow titleRow = worksheet.GetRow(TitleRow);
            IRow lastGeneratedRow = worksheet.GetRow(ExcelGeneratedDateRow);
            IRow simulationNameRow = worksheet.GetRow(SimulationNameRow);

            // Row height is in twips (1/20 point), so 500 sets rows 0 to 2 to 25 points.
            var heightInPoints = 500;
            simulationNameRow.Height = lastGeneratedRow.Height = titleRow.Height = (short)heightInPoints;

        }

        private void AddModelNamesRowHeaders(ISheet worksheet, IEnumerable<string> modelNames)
        {
            // Starts at column 1 because the time column has no model name.
            AddCellsAndPopulateRow(worksheet, modelNames, ModelNamesRow, NamesColumn + 1);
        }

        private void AddVariableParameterNames(ISheet worksheet, IEnumerable<string> variableParameterTypes)
        {
            AddCellsAndPopulateRow(worksheet, variableParameterTypes, VariableNamesRow);
        }

        private void AddDisplayUnits(ISheet worksheet, IEnumerable<string> variableParameterDisplayUnits)
        {
            AddCellsAndPopulateRow(worksheet, variableParameterDisplayUnits, DisplayUnitsRow);
        }

        /// <summary>
        /// Writes the values left to right in one row from columnStartIndex, creating a bordered
        /// cell for each; despite the parameter name, it is used for model names, variable names
        /// and units.
        /// </summary>
        private void AddCellsAndPopulateRow(ISheet worksheet, IEnumerable<string> variableParameterDisplayUnits, int rowIndex, int columnStartIndex = NamesColumn)
        {
            foreach (var itemType in variableParameterDisplayUnits)
            {
                CreateCellForRow(worksheet, rowIndex, columnStartIndex);
                excelUtilities.SetValue(itemType, worksheet.GetRow(rowIndex).GetCell(columnStartIndex));
                columnStartIndex = columnStartIndex + 1;
            }
        }
        #endregion Private Methods
    }
}
