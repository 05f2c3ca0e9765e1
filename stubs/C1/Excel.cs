// Stand-in for ComponentOne's C1Excel (C1.C1Excel), which is not served: a workbook of sheets and
// cells with values and styles (font, colour, border), written by the served NPOI as an Excel 97
// (BIFF8, .xls) file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace C1.C1Excel
{
    public class C1XLBook
    {
        public C1XLBook()
        {
            Sheets = new XLSheetCollection();
            Sheets.Add("Sheet1");
        }

        public XLSheetCollection Sheets { get; }

        public void Save(string fileName, FileFormat format)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            Dictionary<XLStyle, ICellStyle> styles = new Dictionary<XLStyle, ICellStyle>();
            foreach (XLSheet sheet in Sheets.Items)
            {
                ISheet s = book.CreateSheet(sheet.Name);
                // C1 widths are in twips; NPOI's in 1/256 of a character (about 7 pixels, 105 twips)
                s.DefaultColumnWidth = Math.Max(1, sheet.DefaultColumnWidth / 105);
                foreach (KeyValuePair<Tuple<int, int>, XLCell> entry in sheet.Cells)
                {
                    IRow row = s.GetRow(entry.Key.Item1) ?? s.CreateRow(entry.Key.Item1);
                    ICell cell = row.CreateCell(entry.Key.Item2);
                    object v = entry.Value.Value;
                    if (v is double || v is float || v is int || v is long || v is decimal)
                        cell.SetCellValue(Convert.ToDouble(v));
                    else if (v is bool)
                        cell.SetCellValue((bool)v);
                    else if (v != null)
                        cell.SetCellValue(Convert.ToString(v));
                    XLStyle st = entry.Value.Style;
                    if (st != null)
                    {
                        ICellStyle cs;
                        if (!styles.TryGetValue(st, out cs))
                            styles[st] = cs = st.Make(book);
                        cell.CellStyle = cs;
                    }
                }
            }
            using (FileStream fs = File.Create(fileName))
                book.Write(fs);
        }
    }

    public class XLSheetCollection
    {
        internal readonly List<XLSheet> Items = new List<XLSheet>();

        public XLSheet this[int index] { get { return Items[index]; } }

        public XLSheet Add(string name)
        {
            XLSheet sheet = new XLSheet { Name = name };
            Items.Add(sheet);
            return sheet;
        }
    }

    public class XLSheet
    {
        internal readonly Dictionary<Tuple<int, int>, XLCell> Cells = new Dictionary<Tuple<int, int>, XLCell>();

        public string Name { get; set; }
        public int DefaultColumnWidth { get; set; } = 1440;

        public XLCell this[int row, int col]
        {
            get
            {
                Tuple<int, int> key = Tuple.Create(row, col);
                XLCell cell;
                if (!Cells.TryGetValue(key, out cell))
                    Cells[key] = cell = new XLCell();
                return cell;
            }
        }
    }

    public class XLCell
    {
        public object Value { get; set; }
        public XLStyle Style { get; set; }
    }

    public class XLStyle
    {
        private XLLineStyleEnum border = XLLineStyleEnum.None;

        public XLStyle(C1XLBook book)
        {
        }

        public Font Font { get; set; }
        public Color ForeColor { get; set; }

        public void SetBorderStyle(XLLineStyleEnum style)
        {
            border = style;
        }

        internal ICellStyle Make(HSSFWorkbook book)
        {
            ICellStyle cs = book.CreateCellStyle();
            if (Font != null || !ForeColor.IsEmpty)
            {
                IFont font = book.CreateFont();
                if (Font != null)
                {
                    font.FontName = Font.Name;
                    font.FontHeightInPoints = Font.SizeInPoints;
                    font.IsBold = Font.Bold;
                }
                if (!ForeColor.IsEmpty)
                    font.Color = book.GetCustomPalette().FindSimilarColor(ForeColor.R, ForeColor.G, ForeColor.B).Indexed;
                cs.SetFont(font);
            }
            if (border == XLLineStyleEnum.Medium)
                cs.BorderTop = cs.BorderBottom = cs.BorderLeft = cs.BorderRight = NPOI.SS.UserModel.BorderStyle.Medium;
            return cs;
        }
    }

    public enum XLLineStyleEnum { None, Medium }
    public enum FileFormat { Biff8 }
}
