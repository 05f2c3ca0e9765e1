using System.Collections.Generic;
using Infragistics.Windows.DataPresenter;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.View.CopyPaste
{
    /// <summary>
    /// Reads the selected records of one data grid for the copy, paste and reset plug-ins.
    /// </summary>
    public interface IXamRecordsParser
    {
        XamDataGrid GetXamDataGrid();

        object GetDataContext();

        bool IsAnyDataRecordSelected();

        IList<IGridDataItem> GetSelectedRecords();

        IList<IGridDataItem> GetAllSelectedRecords();

        IList<IGridDataItem> GetSequenceRecordsCollection(int count);
    }
}
