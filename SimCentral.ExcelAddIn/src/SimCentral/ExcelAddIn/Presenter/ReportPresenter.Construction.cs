namespace SimCentral.ExcelAddIn.Presenter
{
    using Microsoft.Office.Interop.Excel;

    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using SimCentral.ExcelAddIn.ExtensionMethods;
    using SimCentral.ExcelAddIn.SharedData;
    using SimCentral.ExcelAddIn.View;

    public partial class ReportPresenter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPresenter"/> class for the workbook:
        /// its clients of the server, its data context and the ribbon it updates. Saving the
        /// workbook stores its defaults in its document properties.
        /// </summary>
        public ReportPresenter(Application excel, IBrowseHierarchiesClient browseClient, IDataClientV2 dataClient, ISimulationDataContext dataContext, IRibbonView ribbonView, string workbookName)
        {
            this.excel = excel;
            this.browseClient = browseClient;
            this.dataClient = dataClient;
            this.DataContext = dataContext;
            this.ribbonView = ribbonView;
            this.AssociatedWorkbookName = workbookName;
            this.uomSlatePresenter = new UomSlatePresenter(this, excel, browseClient);
            excel.WorkbookBeforeSave += (Workbook workbook, bool saveAsUi, ref bool cancel) =>
            {
                if (workbook.GetUniqueName() == this.AssociatedWorkbookName)
                {
                    this.HandleWorkbookBeforeSave(workbook, saveAsUi, ref cancel);
                }
            };
        }
    }
}
