using NPOI.OOXML.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ITable = SimCentral.Server.SimulationBuilding.Interfaces.ITable;

namespace SimCentral.Server.SimulationBuilding.Engineering.Tables
{
  /// <summary>
  /// Class to create an Excel file
  /// </summary>

  public sealed class TableExcelGenerator : IDisposable
  {
    #region Private constant members

    /// <summary>
    /// Style for the table details and values backgraound
    /// </summary>

    private const string ValuesBackgroundStyle = "ValuesBackgroundStyle";

    /// <summary>
    /// Style for the header section
    /// </summary>

    private const string HeaderStyle = "HeaderStyle";

    /// <summary>
    /// Style for the Header
    /// </summary>

    private const string HeaderValuesStyle = "HeaderValuesStyle";

    /// <summary>
    /// Style for the header section with a larger font
    /// </summary>

    private const string HeaderStyleWithoutDefaultFont = "HeaderStyleWithoutDefaultFont";

    /// <summary>
    /// Style for the header values with a larger font
    /// </summary>

    private const string HeaderValuesStyleWithoutDefaultFont = "HeaderValuesStyleWithoutDefaultFont";

    /// <summary>
    /// Simulation name property.
    /// </summary>

    private const string SimulationName = "Simulation Name";

    /// <summary>
    /// Date created property.
    /// </summary>

    private const string DateCreated = "Date Created";

    /// <summary>
    /// Date format.
    /// </summary>

    private const string DateFormat = "dd MMM yyyy";

    /// <summary>
    /// Table name property.
    /// </summary>

    private const string TableName = "Table Name";

    #endregion Private constant members

    #region Private readonly members

    /// <summary>
    /// table verible
    /// </summary>

    private readonly ITable table;

    /// <summary>
    /// Excel workbook.
    /// </summary>

    private readonly XSSFWorkbook workbook;


    /// <summary>
    /// xSSFBlue color.
    /// </summary>

    private static readonly XSSFColor xSSFBlueColor = new XSSFColor(new byte[] { 0, 0, 255 });

    /// <summary>
    /// Header foreground color.
    /// </summary>

    private static readonly XSSFColor xSSFHeaderForegroundColor = new XSSFColor(new byte[] { 15, 118, 199 });

    #endregion Private readonly members

    #region Private const members

    private const int NamesColumn = 0;

    private const int UnitsColumn = 1;

    private const string TableDataSheetName = "Table Data";

    /// <summary>
    /// The simulation name row.
    /// </summary>

    private const int SimulationNameRow = 0;

    /// <summary>
    /// The excel generated date row.
    /// </summary>

    private const int ExcelGeneratedDateRow = 1;

    /// <summary>
    /// The Title row.
    /// </summary>

    private const int TitleRow = 2;

    /// <summary>
    /// Row to fill in models names
    /// </summary>

    private const int ModelNamesRow = 4;

    /// <summary>
    /// Row to separate the header from the values
    /// </summary>

    private const int EmptySeparationRow = 3;

    #endregion Private const members

    #region Private readonly members

    /// <summary>
    /// styles for table excel generator
    /// </summary>

    private readonly Dictionary<string, XSSFCellStyle> stylesForTableExcelGenerator;

    #endregion Private readonly members

    #region Private members

    /// <summary>
    /// Excel utilities class to use for the table.
    /// </summary>

    private ExcelUtilities excelUtilities;

    #endregion Private members

    #region Constructors

    /// <summary>
    /// Initialize an instance of the <see cref="TableExcelGenerator" /> class
    /// </summary>
    /// <param name="table">table object</param>
    public TableExcelGenerator(ITable table)
    {
      this.table = table;
      this.workbook = new XSSFWorkbook();
      // The styles are built once per workbook and shared by every cell, rather than making a new
      // style for each cell.
      stylesForTableExcelGenerator = new Dictionary<string, XSSFCellStyle>()
      {
        { ValuesBackgroundStyle, this.AddValuesBackgroundStyle() },
        { HeaderStyle, this.AddHeaderStyle() },
        { HeaderValuesStyle, this.AddHeaderValuesStyle() },
        { HeaderStyleWithoutDefaultFont, this.AddHeaderStyle(false) },
        { HeaderValuesStyleWithoutDefaultFont, this.AddHeaderValuesStyle(false) }
      };
    }

    #endregion Constructors

    #region Public methods

    /// <summary>
    /// Generates the Excel file for a given table.
    /// </summary>
    /// <returns>Stream representing an .xlsx file.</returns>
    public Stream GenerateTableExcel()
    {
      // Create a new worksheet

      ISheet worksheet = this.workbook.CreateSheet(TableDataSheetName);

      // Rows 0 through ModelNamesRow plus the variable count are created here because every later
      // step reaches rows through GetRow and only creates cells. A missing row would give a null
      // row. For example, 3 variables create rows 0 to 7.
      IList<ITableVariableParameter> filteredTableVariableParameters = TableManager.GetFilteredTableVariableParameters(this.table, this.table.ExcludedVariablesParametersForExcelReport);

      // creates the rows needed on the table

      for (int i = 0; i <= ModelNamesRow + filteredTableVariableParameters.Count; i++)
      {
        // Creating every row before any cell is written lets the helpers call GetRow without
        // checking for null.
        worksheet.CreateRow(i);
      }

      this.AddTableSheet(worksheet, filteredTableVariableParameters);

      // The stream is handed to the caller, who owns it and must dispose it. Disposing the
      // generator only disposes the workbook.
      Stream mstream = new MemoryStream();

      // The true argument leaves the stream open after writing, so it can still be rewound and
      // returned.
      this.workbook.Write(mstream, true);

      // This rewinds the stream to the start so the caller reads the whole file and not from the
      // end.
      mstream.Seek(0, SeekOrigin.Begin);

      return mstream;
    }

    /// <summary>
    /// Dispose workbook
    /// </summary>
    public void Dispose()
    {
      // This releases the workbook. The returned stream is separate and stays usable.
      this.workbook.Dispose();
    }

    #endregion Public methods

    #region Private Methods

    /// <summary>
    /// Add the Table sheet, with information of the Table.
    /// </summary>
    /// <param name="worksheet">Blank worksheet where table details will be added.</param>
    /// <param name="filteredTableVariableParameters">table variable parameters filtered</param>
    private void AddTableSheet(ISheet worksheet, IList<ITableVariableParameter> filteredTableVariableParameters)
    {
      IList<IModelBase> modelInstances = TableManager.GetTableModelInstances(this.table);

      // The column count is the names column, the units column and one column per model instance.
      // With 4 instances that gives 6.
      this.excelUtilities = new ExcelUtilities(worksheet, modelInstances.Count + 2);

      // Order matters. The header step creates the cells of rows 0 to 3 that the other steps write
      // into. The names step styles every cell already in the model names row, so it must run
      // after that row is filled.
      this.AddSimulationAndTitleDetails(worksheet);
      this.AddModelNamesRowHeaders(worksheet);
      this.AddNamesAndUnitsColumn(worksheet, filteredTableVariableParameters);
      this.AddTableData(worksheet, modelInstances, filteredTableVariableParameters);
    }


    /// <summary>
    /// Add table's data, including all the variables defined.
    /// </summary>
    /// <param name="worksheet">Blank worksheet where table details will be added.</param>
    /// <param name="modelInstances">List with all the table instances.</param>
    /// <param name="variableParameters">variables parameters filtered.</param>
    private void AddTableData(ISheet worksheet, IList<IModelBase> modelInstances, IList<ITableVariableParameter> variableParameters)
    {
      // The ordered models are read by the same index as modelInstances. This assumes both lists
      // are in the same order, and that there are at least as many ordered models as instances.
      List<ITableModel> orderTableModels = TableManager.GetOrderedTableModels(this.table).ToList();
      int rowNumber = ModelNamesRow + 1;

      for (int variableParameter = 0; variableParameter < variableParameters.Count; variableParameter++)
      {
        string name = variableParameters[variableParameter].Name;
        string dataType = variableParameters[variableParameter].DataType;
        // Column 2 holds the first model, column 3 the second, and so on. This matches the columns
        // AddModelNamesRowHeaders writes the model names to.
        int columnNumber = UnitsColumn + 1; // Starts after the names and units columns

        for (int modelInstance = 0; modelInstance < modelInstances.Count; modelInstance++)
        {
          // This recreates the cell with the values style before the value is written, so every
          // data cell gets the bordered style.
          this.CreateCellForRow(worksheet, rowNumber, columnNumber);

          string displayUnits;

          object value = TableManager.GetVariableParameterValue
          (
            this.table,
            modelInstances[modelInstance],
            name,
            dataType,
            modelInstance,
            orderTableModels[modelInstance].Name,
            out displayUnits
          );

          this.excelUtilities.SetValue(value, worksheet.GetRow(rowNumber).GetCell(columnNumber));
          ++columnNumber;
        }

        ++rowNumber;
      }

      this.excelUtilities.ApplyColumnSize(NamesColumn); // Setting the size of the name column.
    }

    /// <summary>
    /// Add values background style
    /// </summary>
    /// <returns>CellStyle with the borders applied.</returns>
    private XSSFCellStyle AddValuesBackgroundStyle()
    {
      var backgroundStyle = (XSSFCellStyle)this.workbook.CreateCellStyle();

      SetBorderStyle(backgroundStyle);
      return backgroundStyle;
    }

    /// <summary>
    /// Add header values style
    /// </summary>
    /// <param name="isFontHeightDefault">boolean to change the size of the font 
    /// (this font is used within excel to set the height of the calls and the title)</param>
    /// <returns>A complete style for the header part</returns>
    private XSSFCellStyle AddHeaderValuesStyle(bool isFontHeightDefault = true)
    {
      var font = (XSSFFont)this.workbook.CreateFont();

      font.Color = IndexedColors.DarkBlue.Index;

      if (!isFontHeightDefault)
      {
        // 14 points is used only for the top header rows. The model names row uses the default
        // size.
        font.FontHeightInPoints = 14;
      }

      font.IsBold = true;
      var headerValuesStyle = (XSSFCellStyle)this.workbook.CreateCellStyle();
      headerValuesStyle.Alignment = HorizontalAlignment.Center;
      headerValuesStyle.VerticalAlignment = VerticalAlignment.Center;
      headerValuesStyle.SetFont(font);

      SetBorderStyle(headerValuesStyle);

      return headerValuesStyle;
    }

    /// <summary>
    /// Add header style
    /// </summary>
    /// <param name="isFontHeightDefault">boolean to change the size of the font 
    /// (this font is used within excel to set the height of the calls and the title)</param>
    /// <returns>A complete style for the header part</returns>
    private XSSFCellStyle AddHeaderStyle(bool isFontHeightDefault = true)
    {
      var font = (XSSFFont)this.workbook.CreateFont();

      font.Color = IndexedColors.White.Index;
      font.IsBold = true;

      if (!isFontHeightDefault)
      {
        font.FontHeightInPoints = 14;
      }

      var headerStyle = (XSSFCellStyle)this.workbook.CreateCellStyle();
      headerStyle.Alignment = HorizontalAlignment.Center;
      headerStyle.VerticalAlignment = VerticalAlignment.Center;
      // A solid fill pattern is needed before the fill color shows.
      headerStyle.FillPattern = FillPattern.SolidForeground;
      headerStyle.SetFillForegroundColor(xSSFHeaderForegroundColor);

      headerStyle.SetFont(font);

      return headerStyle;
    }

    /// <summary>
    /// Set the borders style for the given cell style.
    /// </summary>
    /// <param name="backgroundStyle">Background cell style.</param>
    private static void SetBorderStyle(XSSFCellStyle backgroundStyle)
    {
      // All four borders are thin and blue on every style that calls this. The header style does
      // not call it, so it has no borders.
      backgroundStyle.BorderLeft = backgroundStyle.BorderTop = backgroundStyle.BorderBottom = backgroundStyle.BorderRight = BorderStyle.Thin;
      backgroundStyle.SetLeftBorderColor(xSSFBlueColor);
      backgroundStyle.SetRightBorderColor(xSSFBlueColor);
      backgroundStyle.SetTopBorderColor(xSSFBlueColor);
      backgroundStyle.SetBottomBorderColor(xSSFBlueColor);
    }

    /// <summary>
    /// Add summary cells for simulation and model details.
    /// </summary>
    /// <param name="worksheet">worksheet cretaed previusly</param>
    private void AddSimulationAndTitleDetails(ISheet worksheet)
    {
      // apply styles to header section

      this.ApplyStylesToHeader(worksheet);

      // adding installation details

      this.AddHeaderDetails(worksheet);
    }

    /// <summary>
    /// add installation details like, model name, date created, table name.
    /// </summary>
    /// <param name="worksheet">worksheet cretaed previusly</param>
    private void AddHeaderDetails(ISheet worksheet)
    {
      this.excelUtilities.SetValue(SimulationName, worksheet.GetRow(SimulationNameRow).GetCell(NamesColumn));
      // This assumes the table's owner's top object is a simulation. Any other type makes this
      // cast throw.
      ISimulation simulationInstance = (ISimulation)this.table.Owner.TopObject;
      this.excelUtilities.SetValue(simulationInstance.Name, worksheet.GetRow(SimulationNameRow).GetCell(NamesColumn + 1));
      this.excelUtilities.SetValue(DateCreated, worksheet.GetRow(ExcelGeneratedDateRow).GetCell(NamesColumn));
      // The invariant culture keeps the month abbreviation in English whatever the server culture
      // is. The value is written as text, not as a date.
      this.excelUtilities.SetValue(DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture), worksheet.GetRow(ExcelGeneratedDateRow).GetCell(NamesColumn + 1));
      this.excelUtilities.SetValue(TableName, worksheet.GetRow(TitleRow).GetCell(NamesColumn));
      // When the title is null or empty, the table name is used instead.
      this.excelUtilities.SetValue(string.IsNullOrEmpty(this.table.Title) ? this.table.Name : this.table.Title, worksheet.GetRow(TitleRow).GetCell(NamesColumn + 1));
    }

    /// <summary>
    /// Create cells for the full rows of the header
    /// </summary>
    /// <param name="worksheet">worksheet cretaed previusly</param>
    private void CreateCellsForHeaderRows(ISheet worksheet)
    {
      // Rows 0 to 3 get cells: the three header rows plus the empty separator row.
      int rowToCreate = EmptySeparationRow;

      // The loop below uses <=, so with models this creates columns 0 to models + 1, which is
      // names, units and one per model. With no models it creates columns 0 and 1 only.
      int columnsCount = this.table.TableModels.Count > 0 ? this.table.TableModels.Count + 1 : 1;

      for (int rowNumber = 0; rowNumber <= rowToCreate; rowNumber++)
      {
        for (int cellNumber = 0; cellNumber <= columnsCount; cellNumber++)
        {
          this.CreateCellForRow(worksheet, rowNumber, cellNumber);
        }
      }
    }

    /// <summary>
    /// create a cell and assigns a default style in case is not in the header sections
    /// </summary>
    /// <param name="worksheet">worksheet to get the rows from</param>
    /// <param name="rowNumber">number of the row to get</param>
    /// <param name="cellNumber">number of the cell on the row</param>
    private void CreateCellForRow(ISheet worksheet, int rowNumber, int cellNumber)
    {
      // The separator row gets plain cells with no style, so it stays a gap between the header and
      // the table.
      if (rowNumber == EmptySeparationRow)
      {
        worksheet.GetRow(rowNumber).CreateCell(cellNumber);
        return;
      }

      // Each call recreates the cell. Any style set on it earlier is replaced by the values style.
      worksheet.GetRow(rowNumber).CreateCell(cellNumber).CellStyle = this.stylesForTableExcelGenerator[ValuesBackgroundStyle];
    }

    /// <summary>
    /// apply style to all cells in row
    /// </summary>
    /// <param name="worksheet">worksheet to get the rows from</param>
    private void ApplyStylesToHeader(ISheet worksheet)
    {
      // Create all cells on the header rows

      this.CreateCellsForHeaderRows(worksheet);

      // This starts at 2 for the names and units columns and adds one per model. With 3 models it
      // reaches 5, so the last column is 4.
      int columnsCount = 2;

      for (int modelInstance = 0; modelInstance < this.table.TableModels.Count; modelInstance++)
      {
        columnsCount++;
      }

      // This is the index of the last model column. The header values are merged from column 1 up
      // to here.
      int columnToMerge = columnsCount - 1;

      for (int headerRowNumber = SimulationNameRow; headerRowNumber < TitleRow + 1; ++headerRowNumber)
      {
        // set style to first and last column

        worksheet.GetRow(headerRowNumber).GetCell(NamesColumn).CellStyle = this.stylesForTableExcelGenerator[HeaderStyleWithoutDefaultFont];
        // Column 1 is the value cell of each header row. It is also the left end of the merged
        // range.
        worksheet.GetRow(headerRowNumber).GetCell(NamesColumn + 1).CellStyle = this.stylesForTableExcelGenerator[HeaderValuesStyleWithoutDefaultFont];
      }

      // merge background to units text

      if (this.table.TableModels.Count > 0)
      {
        // The merges are skipped without models. The range would then be column 1 to column 1, a
        // single cell, which a merged region does not allow.
        worksheet.AddMergedRegion(new CellRangeAddress(SimulationNameRow, SimulationNameRow, NamesColumn + 1, columnToMerge));
        worksheet.AddMergedRegion(new CellRangeAddress(ExcelGeneratedDateRow, ExcelGeneratedDateRow, NamesColumn + 1, columnToMerge));
        worksheet.AddMergedRegion(new CellRangeAddress(TitleRow, TitleRow, NamesColumn + 1, columnToMerge));
      }

      // Date format

      IDataFormat dataFormat = this.workbook.CreateDataFormat();
      string formatString = "dd-mmm-yyyy";
      short dateFormat = dataFormat.GetFormat(formatString);
      // This cell's style is the shared header values style. Setting its format also changes rows
      // 0 and 2, which use the same style object.
      worksheet.GetRow(ExcelGeneratedDateRow).GetCell(NamesColumn + 1).CellStyle.DataFormat = dateFormat;

      IRow rowThree = worksheet.GetRow(TitleRow);
      IRow rowTwo = worksheet.GetRow(ExcelGeneratedDateRow);
      IRow rowOne = worksheet.GetRow(SimulationNameRow);

      // Row heights are in twentieths of a point, so 500 gives 25 points. This leaves room for the
      // 14-point header font.
      const int RowHeight = 500;

      rowOne.Height = rowTwo.Height = rowThree.Height = RowHeight;
    }

    /// <summary>
    /// Add the names of the models.
    /// </summary>
    /// <param name="worksheet">Blank worksheet where table details will be added.</param>
    private void AddModelNamesRowHeaders(ISheet worksheet)
    {
      List<ITableModel> orderTableModels = TableManager.GetOrderedTableModels(this.table).ToList();

      this.CreateCellForRow(worksheet, ModelNamesRow, NamesColumn);
      this.excelUtilities.SetValue("Name", worksheet.GetRow(ModelNamesRow).GetCell(NamesColumn));

      ISimulation simulationInstance = (ISimulation)this.table.Owner.TopObject;

      // The newline puts the slate name on a second line under "Units".
      string units = $"Units\n({simulationInstance.CurrentSlateName})";

      this.CreateCellForRow(worksheet, ModelNamesRow, NamesColumn + 1);
      this.excelUtilities.SetValue(units, worksheet.GetRow(ModelNamesRow).GetCell(NamesColumn + 1));

      int columnNumber = UnitsColumn + 1;

      for (int modelInstance = 0; modelInstance < orderTableModels.Count; modelInstance++)
      {
        this.CreateCellForRow(worksheet, ModelNamesRow, columnNumber);
        this.excelUtilities.SetValue(orderTableModels[modelInstance].Name, worksheet.GetRow(ModelNamesRow).GetCell(columnNumber));
        ++columnNumber;
      }
    }

    /// <summary>
    /// Add the names of the variables parameters.
    /// </summary>
    /// <param name="worksheet">Blank worksheet where table details will be added.</param>
    /// <param name="variableParameters">variable parameters list filtered.</param>
    private void AddNamesAndUnitsColumn(ISheet worksheet, IList<ITableVariableParameter> variableParameters)
    {
      // Variable rows start just below the model names row, at row 5.
      int rowNumber = ModelNamesRow + 1;

      // apply styles to all cells in the row

      worksheet.GetRow(ModelNamesRow).Cells.ForEach(cell =>
      {
        // This covers only cells that already exist in the row. It must therefore run after the
        // names, units and model name cells are created.
        cell.CellStyle = this.stylesForTableExcelGenerator[HeaderStyle];
      });

      for (int variableParameter = 0; variableParameter < variableParameters.Count; variableParameter++)
      {
        this.CreateCellForRow(worksheet, rowNumber, NamesColumn);
        this.excelUtilities.SetValue(variableParameters[variableParameter].Name, worksheet.GetRow(rowNumber).GetCell(NamesColumn));

        this.CreateCellForRow(worksheet, rowNumber, UnitsColumn);
        // NamesColumn + 1 is the units column, the same cell that was just created through
        // UnitsColumn.
        this.excelUtilities.SetValue(this.table.GetDisplayUnits(variableParameters[variableParameter].DataType), worksheet.GetRow(rowNumber).GetCell(NamesColumn + 1));
        // The names cell is restyled to match the header after its value is written. The units
        // cell keeps the bordered values style.
        worksheet.GetRow(rowNumber).GetCell(NamesColumn).CellStyle = this.stylesForTableExcelGenerator[HeaderStyle];

        ++rowNumber;
      }
    }

    #endregion Private Methods
  }
}
