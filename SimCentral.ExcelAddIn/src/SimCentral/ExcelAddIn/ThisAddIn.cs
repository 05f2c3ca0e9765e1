using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Ixvoto.Utilities.Logging;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Excel;
using Microsoft.Office.Tools.Ribbon;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.ExcelAddIn.ExtensionMethods;
using SimCentral.ExcelAddIn.Helpers;
using SimCentral.ExcelAddIn.Presenter;
using SimCentral.ExcelAddIn.ServiceProxy;
using SimCentral.ExcelAddIn.SharedData;
using SimCentral.ExcelAddIn.ViewModel;
using SimCentral.Client.DataServices.DataAccess;

namespace SimCentral.ExcelAddIn
{
    /// <summary>
    /// The add-in Excel loads: one report presenter per workbook, each with its own simulation data
    /// context connected to the server's IBrowse, IData and simulation session services at the
    /// addresses of the add-in's configuration (StandaloneIBrowseAddress, StandaloneIDataAddress,
    /// StandaloneSimSessionAddress); the ribbon and the cell context menu's "Variable Properties".
    /// </summary>
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        private readonly Dictionary<string, ReportPresenter> reportPresenters = new Dictionary<string, ReportPresenter>();
        private readonly ViewServices viewServices = new ViewServices();
        private ContextMenuHelper contextMenuHelper;
        private bool isShutDown;

        public ThisAddIn(ApplicationFactory factory)
            : base(factory)
        {
            Globals.Factory = factory;
            Globals.Report = this;
            Startup += ThisAddIn_Startup;
            Shutdown += ThisAddIn_Shutdown;
        }

        /// <summary>
        /// A presenter's data context has been made for the active workbook.
        /// </summary>
        public event EventHandler DataContextInitialized;

        public event EventHandler WorkbookActivated;

        public Application Application => Factory.Application;

        /// <summary>
        /// The dispatcher of the thread Excel runs the add-in on.
        /// </summary>
        public Dispatcher UiDispatcher { get; private set; }

        protected override RibbonBase[] CreateRibbonObjects()
        {
            Globals.Ribbons = new SimCentralRibbon();
            return new RibbonBase[] { Globals.Ribbons };
        }

        /// <summary>
        /// The workbook's presenter, made on first use: it reads the workbook's stored defaults
        /// (a failure to reach the server is kept to be shown at the next command). Once the add-in
        /// is shut down it makes none (null): a recalculation that comes late, after a refresh,
        /// would leave its channels to the server running.
        /// </summary>
        public ReportPresenter GetReportPresenter(string workbookName)
        {
            var presenter = GetReportPresenterWithoutInitialization(workbookName);
            if (presenter != null || isShutDown)
            {
                return presenter;
            }

            presenter = CreateReportPresenter(workbookName);
            reportPresenters.Add(workbookName, presenter);
            var workbook = Application.ActiveWorkbook;
            if (workbook != null && workbook.GetUniqueName() == workbookName)
            {
                viewServices.InvokeActionReportingServiceErrors(workbook, presenter.DefaultSettingsByUniqueIdentifier, (text, caption) => viewServices.PendingErrorMessage = Tuple.Create(text, caption));
            }

            DataContextInitialized?.Invoke(this, EventArgs.Empty);
            return presenter;
        }

        public ReportPresenter GetReportPresenterWithoutInitialization(string workbookName)
        {
            return reportPresenters.TryGetValue(workbookName, out var presenter) ? presenter : null;
        }

        public void ShowPendingMessageIfAny()
        {
            viewServices.ShowPendingMessageIfAny();
        }

        private ReportPresenter CreateReportPresenter(string workbookName)
        {
            var workbookManager = new WorkbookPreferenceManager();
            workbookManager.AddWorkbook(workbookName);
            var dataContext = new SimulationDataContext(workbookManager, workbookName)
            {
                BrowseClient = new IBrowseHierarchiesClient(new BrowseHierarchiesProxyWrapper(ConfigurationManagerHelper.BrowseEndpoint)),
                DataClient = new IDataClientV2(new ASBDataProxyV2Wrapper(CoreServicesSupport.GetBindingAsSelfHosted(), new System.ServiceModel.EndpointAddress(ConfigurationManagerHelper.DataEndpoint))),
                SimSessionService = SimSessionProxyProvider.CreateProxy(ConfigurationManagerHelper.SimSessionEndpoint),
            };

            return new ReportPresenter(Application, dataContext.BrowseClient, dataContext.DataClient, dataContext, Globals.Ribbons, workbookName) { ViewServices = viewServices };
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            UiDispatcher = Dispatcher.CurrentDispatcher;
            Application.WorkbookActivate += workbook => WorkbookActivated?.Invoke(this, EventArgs.Empty);
            Application.WorkbookBeforeClose += ApplicationWorkbookBeforeClose;
            contextMenuHelper = new ContextMenuHelper(Application, ShowFormulaEditor);
        }

        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            isShutDown = true;
            contextMenuHelper.DeleteVariablePropertyButton();
            foreach (var presenter in reportPresenters.Values)
            {
                presenter.Disconnect();
            }

            reportPresenters.Clear();
        }

        private void ApplicationWorkbookBeforeClose(Workbook workbook, ref bool cancel)
        {
            var workbookName = workbook.GetUniqueName();
            var presenter = GetReportPresenterWithoutInitialization(workbookName);
            if (presenter == null)
            {
                return;
            }

            presenter.HandleWorkbookBeforeClose(workbook);
            presenter.DataContext.WorkbookManager.RemoveWorkbook(workbookName);
            reportPresenters.Remove(workbookName);
        }

        /// <summary>
        /// "Variable Properties" on a cell: edits the cell's SCVALUE formula.
        /// </summary>
        private void ShowFormulaEditor(CommandBarButton button, ref bool cancelDefault)
        {
            try
            {
                var presenter = GetReportPresenter(Application.ActiveWorkbook.GetUniqueName());
                viewServices.ShowFormulaEditorView(new FormulaEditorViewModel(Application, presenter), Application);
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
            }
        }
    }

    internal static partial class Globals
    {
        /// <summary>
        /// The add-in's ribbon, once the host has made it.
        /// </summary>
        internal static SimCentralRibbon Ribbons { get; set; }
    }
}
