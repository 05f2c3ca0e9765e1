/*
 * Plain data holders for a table: the aggregate holds rows and each row holds cells.
 */
using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    public class TableAggregateData
    {
        /// <summary>
        /// Starting with an empty list means Rows is not null unless it is later set to null.
        /// </summary>
        public TableAggregateData()
        {
            Rows = new List<Row>();
        }

        public List<Row> Rows { get; set; }
    }

    public class Cell
    {
        /// <summary>
        /// The index is stored as given and is not tied to the cell's position in Cells.
        /// </summary>
        public int ColumnIndex { get; set; }
        public bool IsNumericType { get; set; }
        public string Value { get; set; }
        public bool IsReadOnly { get; set; }
        public string Tooltip { get; set; }
        public object CellId  { get; set; }
    }

    public class Row
    {
        public Row()
        {
            Cells = new List<Cell>();
        }

        public int RowIndex { get; set; }
        public List<Cell> Cells { get; set; }
    }
}
