using System;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;

namespace SimCentral.ExcelAddIn.Helpers
{
    public partial class ContextMenuHelper
    {
        /// <summary>
        /// Puts the "Variable Properties" button, which calls the callback, on the cell context
        /// menu of each workbook Excel activates, enabled on the cells right-clicked that hold an
        /// SCVALUE formula or nothing.
        /// </summary>
        public ContextMenuHelper(Application application, _CommandBarButtonEvents_ClickEventHandler callback)
        {
            this.application = application;
            this.callback = callback;
            NextGenIco = new Lazy<ConvertImage.ImageInfo>(ConvertImage.LoadNextGenIco);
            application.WorkbookActivate += ApplicationWorkbookActivate;
            application.SheetBeforeRightClick += HandleSimCentralButtonState;
        }
    }
}
