using System;

namespace SimCentral.ExcelAddIn.SharedData
{
    /// <summary>
    /// A workbook's simulation, snapshot or UOM slate identifier has changed.
    /// </summary>
    public class UniqueIdentifierChangedEventArgs : EventArgs
    {
        public string WorkbookName { get; set; }
    }
}
