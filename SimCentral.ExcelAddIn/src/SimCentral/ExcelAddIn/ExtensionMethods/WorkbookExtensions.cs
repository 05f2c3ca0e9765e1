/*
 * Joins a workbook's folder and file name into one path, so same-named workbooks in different
 * folders give different results.
 */
using System.IO;

using Microsoft.Office.Interop.Excel;

namespace SimCentral.ExcelAddIn.ExtensionMethods
{
    public static class WorkbookExtensions
    {
        public static string GetUniqueName(this Workbook workbook)
        {
            return Path.Combine(workbook.Path, workbook.Name);
        }
    }
}
