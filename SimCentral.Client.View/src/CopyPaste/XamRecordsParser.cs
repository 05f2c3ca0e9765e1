using System.Collections.Generic;
using System.Linq;
using Infragistics.Windows.DataPresenter;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.View.CopyPaste
{
    /// <summary>
    /// The records parser of a data grid: the grid items behind its selected data records, in the
    /// grid's order.
    /// </summary>
    public class XamRecordsParser : IXamRecordsParser
    {
        private readonly XamDataGrid grid;

        public XamRecordsParser(XamDataGrid grid)
        {
            grid.ThrowIfNullArgument(nameof(grid));
            this.grid = grid;
        }

        public XamDataGrid GetXamDataGrid() => grid;

        public object GetDataContext() => grid.DataContext;

        public bool IsAnyDataRecordSelected() => SelectedDataRecords().Any();

        /// <summary>The grid items of the selected data records.</summary>
        public IList<IGridDataItem> GetSelectedRecords() => SelectedDataRecords().Select(r => r.DataItem).OfType<IGridDataItem>().ToList();

        /// <summary>The grid items of every selected data record (the grid has no hidden selected records here).</summary>
        public IList<IGridDataItem> GetAllSelectedRecords() => GetSelectedRecords();

        /// <summary>
        /// The grid items of <paramref name="count"/> data records in a row, from the first selected
        /// one (fewer where the grid ends first).
        /// </summary>
        public IList<IGridDataItem> GetSequenceRecordsCollection(int count)
        {
            var records = grid.Records.OfType<DataRecord>().ToList();
            var first = records.FindIndex(r => r.IsSelected);
            return first < 0
                ? new List<IGridDataItem>()
                : records.Skip(first).Take(count).Select(r => r.DataItem).OfType<IGridDataItem>().ToList();
        }

        private IEnumerable<DataRecord> SelectedDataRecords() =>
            grid.Records.OfType<DataRecord>().Where(r => r.IsSelected);
    }

    public static class GridDataItemExtensions
    {
        /// <summary>The items' full names, comma separated, as the server's copy and paste read them.</summary>
        public static string AppendSimObjectName(this IEnumerable<IGridDataItem> items) => string.Join(",", items.Select(i => i.FullName));
    }
}
