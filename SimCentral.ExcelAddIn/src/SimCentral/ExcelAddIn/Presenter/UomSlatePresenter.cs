using SimCentral.ExcelAddIn.Helpers;
using SimCentral.ExcelAddIn.Properties;
using System;
using System.Collections.Generic;
using Excel = Microsoft.Office.Interop.Excel;

namespace SimCentral.ExcelAddIn.Presenter
{
    /// <summary>
    /// Class UomSlatePresenter.
    /// </summary>
    public class UomSlatePresenter
    {
        /// <summary>
        /// The excel application
        /// </summary>
        private readonly Microsoft.Office.Interop.Excel.Application excel;
        /// <summary>
        /// The browse client
        /// </summary>
        private readonly SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.IBrowseHierarchiesClient browseClient;

        private readonly ReportPresenter reportPresenter;

        /// <summary>
        /// Initializes a new instance of the <see cref="UomSlatePresenter" /> class.
        /// </summary>
        /// <param name="reportPresenter">The report presenter.</param>
        /// <param name="excel">The excel.</param>
        /// <param name="browseClient">The browse client.</param>
        public UomSlatePresenter(ReportPresenter reportPresenter,Microsoft.Office.Interop.Excel.Application excel, SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.IBrowseHierarchiesClient browseClient)
        {
            this.reportPresenter = reportPresenter;
            this.excel = excel;
            this.browseClient = browseClient;

        }

        /// <summary>
        /// Gets the uom slate.
        /// </summary>
        /// <returns>IDictionary&lt;System.String, System.String&gt;.</returns>
        public IDictionary<string, string> GetUomSlate() {
            // The browse client is never connected here; only the status bar text changes when it
            // is disconnected.
            ConnectBrowserClient();
            IDictionary<string, string> unitOfMeasureSlates = reportPresenter.DataContext.GetUomSlates();
            // Resets the status bar after the slates are fetched, so a connect message shown above
            // never stays up.
            excel.StatusBar = "Ready";

            return unitOfMeasureSlates;
        }

        /// <summary>
        /// Connects the browser client.
        /// </summary>
        private void ConnectBrowserClient() {
            // Only sets the message; no connection attempt is made, so a later reset to "Ready"
            // overwrites it.
            if (!browseClient.IsConnected) {
                excel.StatusBar = Properties.Resources.ConnectStatusMessage;

            }
        }
    }
}
