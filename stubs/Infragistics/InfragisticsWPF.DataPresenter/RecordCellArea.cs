// Stand-in for Infragistics WPF's data grid (see DataPresenter.cs): the element that shows a data
// record's cells, and the records a presenter has in view (all of its records: it does not
// virtualize them away).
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

    public static class RecordsInViewExtensions
    {
        public static Record[] GetRecordsInView(this DataPresenterBase dataPresenter, bool recursive) => dataPresenter.Records.ToArray();
    }
}
