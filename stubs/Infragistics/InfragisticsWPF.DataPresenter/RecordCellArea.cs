// Stand-in for Infragistics WPF's data grid (see DataPresenter.cs): the element that shows a data
// record's cells (with its record's field layout), the records a presenter has in view (all of its records: it does not
// virtualize them away), a group record's child records (none: the stand-in makes no group
// records), the grid's record container generation mode (kept; the rows are WPF's DataGrid rows),
// and the expand/collapse events of records with children (never raised: the stand-in's records
// have no child records) with a record's expansion indicator.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Infragistics.Windows.DataPresenter
{
    public class DataRecordCellArea : Control
    {
        public DataRecord Record { get; set; }

        public DataPresenterBase DataPresenter => Record?.DataPresenter;

        /// <summary>The layout of the record's cells (the stand-in's records all have their grid's first layout).</summary>
        public FieldLayout FieldLayout => DataPresenter?.DefaultFieldLayout;
    }

    public abstract partial class Record
    {
        public System.Windows.Visibility ExpansionIndicatorVisibility { get; set; } = System.Windows.Visibility.Collapsed;
    }

    public class RecordCollapsedEventArgs : System.Windows.RoutedEventArgs
    {
        public Record Record { get; set; }
    }

    public class RecordExpandingEventArgs : System.Windows.RoutedEventArgs
    {
        public Record Record { get; set; }

        public bool Cancel { get; set; }
    }

    public partial class GroupByRecord
    {
        public RecordCollection ChildRecords { get; } = new RecordCollection();
    }

    public partial class XamDataGrid
    {
        public Infragistics.Windows.Controls.ItemContainerGenerationMode RecordContainerGenerationMode { get; set; }

        public event System.EventHandler<RecordCollapsedEventArgs> RecordCollapsed
        {
            add { }
            remove { }
        }

        public event System.EventHandler<RecordExpandingEventArgs> RecordExpanding
        {
            add { }
            remove { }
        }
    }

    public static class RecordsInViewExtensions
    {
        public static Record[] GetRecordsInView(this DataPresenterBase dataPresenter, bool recursive) => dataPresenter.Records.ToArray();
    }
}
