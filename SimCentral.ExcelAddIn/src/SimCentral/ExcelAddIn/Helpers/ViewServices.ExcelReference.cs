using SimCentral.ExcelAddIn.Utilities.View.Helpers;
using SimCentral.ExcelAddIn.View;
using Application = Microsoft.Office.Interop.Excel.Application;

namespace SimCentral.ExcelAddIn.Helpers
{
    public partial class ViewServices
    {
        /// <summary>
        /// Asks the user for a cell address; gives it, or null when the dialog is cancelled.
        /// </summary>
        public string ShowExcelReferenceView(Application excel, string rangeTitle, string defaultReference, string windowTitle)
        {
            var view = new ExcelReferenceView(rangeTitle, defaultReference, windowTitle);
            ViewServiceHelper.SetOwner(excel, view);
            return view.ShowDialog() == true ? view.Reference : null;
        }
    }
}
