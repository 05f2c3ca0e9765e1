// Stand-in for Infragistics WPF's data grid (see DataPresenter.cs): the element that shows a data
// record's cells, the records a presenter has in view (all of its records: it does not
// virtualize them away), a group record's child records (none: the stand-in makes no group
// records) and the grid's record container generation mode (kept; the rows are WPF's DataGrid rows).
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    public class DataRecordCellArea : Control
    {
        public DataRecord Record { get; set; }

        public DataPresenterBase DataPresenter => Record?.DataPresenter;
    }

    public partial class GroupByRecord
    {
        public RecordCollection ChildRecords { get; } = new RecordCollection();
    }

    public partial class XamDataGrid
    {
        public Infragistics.Windows.Controls.ItemContainerGenerationMode RecordContainerGenerationMode { get; set; }
    }

    public static class RecordsInViewExtensions
    {
        public static Record[] GetRecordsInView(this DataPresenterBase dataPresenter, bool recursive) => dataPresenter.Records.ToArray();
    }
}
