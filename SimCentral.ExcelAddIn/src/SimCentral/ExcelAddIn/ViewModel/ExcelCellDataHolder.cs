namespace SimCentral.ExcelAddIn.ViewModel
{
    /// <summary>
    /// One cell as the add-in reads it from a sheet: what was entered (text or "=formula") and
    /// its value.
    /// </summary>
    public class ExcelCellDataHolder
    {
        public ExcelCellDataHolder(string cellFormula, string cellValue)
        {
            CellFormula = cellFormula ?? string.Empty;
            CellValue = cellValue;
        }

        public string CellFormula { get; }

        public string CellValue { get; }
    }
}
