/*
 * Helps write an NPOI worksheet and size its columns to fit. SetValue writes each value into a
 * cell through the setter matching its type and remembers, per column, the text that is widest so
 * far. ApplyColumnSize then measures each remembered text with GDI+ and sets the column widths
 * from it. The remembered texts are the state shared between the two calls, so ApplyColumnSize
 * must run after every SetValue call whose cell should affect the widths. One instance serves one
 * sheet with the number of columns given to the constructor.
 */
using System;
using System.Drawing;
using System.Linq;
using NPOI.SS.UserModel;

namespace SimCentral.Server.SimulationBuilding.Engineering.Utilities
{
    public class ExcelUtilities
    {
        private readonly ISheet worksheet;
        /// <summary>
        /// One entry per column holding the text that currently sets that column's width, not a
        /// number; an entry stays null until a non-null value is written to that column.
        /// </summary>
        private readonly string[] maxNumberOfCharacterPerColumn;

        private const string CalibriFont = "Calibri";
        private const float DefaultFontSize = 11;
        private const float HeaderRowFontSize = 14;
        private const int DefaultCoumnWidth = 8;

        /// <summary>
        /// totalNumberOfColumns fixes the range of column indexes SetValue accepts; a cell at a
        /// higher index makes the array lookup throw.
        /// </summary>
        public ExcelUtilities(ISheet worksheet, int totalNumberOfColumns)
        {
            this.worksheet = worksheet;
            this.maxNumberOfCharacterPerColumn = new string[totalNumberOfColumns];
        }

        /// <summary>
        /// A null value writes nothing and leaves the column untouched; ints are written as
        /// numbers, and types not listed use their ToString text.
        /// </summary>
        public void SetValue(object value, ICell cell)
        {
            var column = cell.ColumnIndex;
            if (value == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.maxNumberOfCharacterPerColumn[column]))
            {
                this.maxNumberOfCharacterPerColumn[column] = string.Empty;
            }

            var setAsValue = false;
            switch (value) 
            {
                case double v:
                    cell.SetCellValue(v);
                    setAsValue = true;
                    break;
                case int v2:
                    cell.SetCellValue((double)v2);
                    break;
                case string v3:
                    cell.SetCellValue(v3);
                    break;
                case bool b:
                    cell.SetCellValue(b);
                    break;
                case DateTime value1:
                    cell.SetCellValue(value1);
                    break;
                default:
                    cell.SetCellValue(value.ToString());
                    break;
            }
            // Merged cells span several columns, so their text does not count toward this column's
            // width.
            if (cell.IsMergedCell)
            {
                return;
            }
            var cellValue = value.ToString();

            // Only doubles set setAsValue, and their text counts for at most 11 characters, the
            // DefaultFontSize value used here as a character limit. Once the remembered text is
            // longer than 11, a long double cannot change it. A double such as 3.14159265358979 is
            // stored as its first 11 characters, "3.141592653".
            if (setAsValue && cellValue.Length > DefaultFontSize && this.maxNumberOfCharacterPerColumn[column].Length > DefaultFontSize)
            {
                return;
            }

            // Texts no longer than the remembered one are ignored; the comparison uses the full
            // length before any trimming.
            if (cellValue.Length <= this.maxNumberOfCharacterPerColumn[column].Length)
            {
                return;
            }

            var characterStringCount = cellValue;

            if (setAsValue)
            {
                characterStringCount = cellValue.Length > DefaultFontSize ? cellValue.Substring(0, (int) DefaultFontSize) : characterStringCount;
            }
            else
            {
                // For other types only the first line of a multi-line text is remembered, so
                // "Flow\nkg/h" is stored as "Flow", though its full length of 9 was used in the
                // comparison above.
                if (cellValue.Contains('\n'))
                {
                    characterStringCount = cellValue.Split('\n').First();
                }
            }

            this.maxNumberOfCharacterPerColumn[column] = characterStringCount;

        }

        /// <summary>
        /// Sets every column's width from its remembered text, measured in Calibri 14 for the
        /// columns listed in headerFontColumns and in Calibri 11 for the rest.
        /// </summary>
        internal void ApplyColumnSize(params int[] headerFontColumns)
        {
            var bufferSpace = 1;
            var defaultWidth = DefaultCoumnWidth + bufferSpace;
            var conversionRatio = 0.256;

            var headerFont = new Font[headerFontColumns.Length];
            for (var index = 0; index < headerFontColumns.Length; index++)
            {
                headerFont[index] = new Font(CalibriFont, HeaderRowFontSize);
            }

            var defaultFont = new Font(CalibriFont, DefaultFontSize);
            // A 1×1 bitmap only supplies a Graphics object to measure text with.
            var image = new Bitmap(1, 1);
            var graphics = Graphics.FromImage(image);

            for (var index=0;index<this.maxNumberOfCharacterPerColumn.Length;index++)
            {
                var width = defaultWidth;
                // headerFont holds one font per listed header column, looked up by the column's
                // position in headerFontColumns.
                var headerIndex = Array.IndexOf(headerFontColumns, index);
                var font = headerIndex >= 0 ? headerFont[headerIndex] : defaultFont;

                var constructingStringSize = graphics.MeasureString(this.maxNumberOfCharacterPerColumn[index], font);
                // A column whose text measures zero wide keeps the default width of 9 characters.
                if (constructingStringSize.Width > 0)
                {
                    // Example: text measuring 200 wide gives 200 × 0.256 = 51.2, halved to 25.6,
                    // rounded up to 26, plus 1, for a width of 27 characters.
                    width = (int)Math.Ceiling(((constructingStringSize.Width * conversionRatio)/2)) + bufferSpace;
                }

                // NPOI column widths are given in 1/256ths of a character, hence the factor 256.
                this.worksheet.SetColumnWidth(index, width * 256);
            }

            graphics.Dispose();
            image.Dispose();
            defaultFont.Dispose();
            foreach (var f in headerFont)
            {
                f.Dispose();
            }
        }
    }
}
