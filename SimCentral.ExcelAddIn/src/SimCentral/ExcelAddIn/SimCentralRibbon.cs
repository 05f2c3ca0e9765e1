/*
 * Adds a custom Excel ribbon tab and routes its button clicks and menu events to a per-workbook
 * ReportPresenter, which it looks up by the active workbook's unique name. The Load handler wires
 * the events, creates a WPF Application if none exists, and sets ReportPresenterFunc, ExcelApp and
 * the lazy view services; handlers that need these must run after Load. A ScenarioPresenter is
 * created once per workbook, stored in that workbook's preferences, and swapped into
 * ActiveScenarioPresenter when another workbook is activated. Refresh reads every used cell's
 * formula and value into a dictionary keyed by sheet name and then cell address, turns it into
 * ZaldeLinFormula objects, and optionally bulk-caches them on a BackgroundWorker before
 * recalculating the sheets. Write sends only the active sheet's cells and then waits for the write
 * to finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Ixvoto.Utilities.Logging;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using SimCentral.ExcelAddIn.ExtensionMethods;
using SimCentral.ExcelAddIn.Helpers;
using SimCentral.ExcelAddIn.Presenter;

using SimCentral.ExcelAddIn.Properties;
using SimCentral.ExcelAddIn.Resources;
using SimCentral.ExcelAddIn.ServiceProxy;
using SimCentral.ExcelAddIn.SharedData;
using SimCentral.ExcelAddIn.SharedData.DataModel;
using SimCentral.ExcelAddIn.SharedData.ObjectBuilders;
using SimCentral.ExcelAddIn.View;
using SimCentral.ExcelAddIn.ViewModel;
using SimCentralException = SimCentral.ExcelAddIn.Helpers.InterrupWorkflowException;

// ReSharper disable InconsistentNaming
// ReSharper disable UnusedParameter.Local
namespace SimCentral.ExcelAddIn
{
    [ExcludeFromCodeCoverage]
    public partial class SimCentralRibbon : RibbonBase, IRibbonView, IScenarioView
    {
        /// <summary>
        /// Reads and writes the UOM menu's label, which serves as the current slate selection;
        /// AddUomSlateMenuItem compares this label with each item name to decide which item gets
        /// the DefaultUOM image.
        /// </summary>
        public string SelectedUomSlate
        {
            get
            {
                return this.uomSlateMenu.Label;
            }

            set
            {
                this.uomSlateMenu.Label = value;
            }
        }

        /// <summary>
        /// Evaluated on every access, so it always resolves the presenter of whichever workbook is
        /// active at that moment, not the one active at load.
        /// </summary>
        private ReportPresenter Presenter => ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));

        #region public
        public void SetSnapshotEnableState(bool enableDisableState)
        {
            this.snapshotButton.Enabled = enableDisableState;
        }
        #endregion

        #region private

        /// <summary>
        /// Excel's Worksheets collection is 1-based, so the loop runs from 1 to Count inclusive.
        /// Count is read once when enumeration starts, and each new enumeration queries the
        /// workbook again because this is a lazy iterator.
        /// </summary>
        private static IEnumerable<_Worksheet> GetWorksheets(Workbook workBook)
        {
            var noOfWorksheets = workBook.Worksheets.Count;
            for (var iWorksheet = 1; iWorksheet <= noOfWorksheets; iWorksheet++)
            {
                yield return workBook.Worksheets[iWorksheet];
            }
        }

        /// <summary>
        /// Runs once when the ribbon loads (wired to Load in InitializeComponent). Any failure is
        /// logged and rethrown, so a broken load is not silently hidden.
        /// </summary>
        private void HandleSimCentralLoad(object sender, RibbonUIEventArgs e)
        {
            try
            {
                LogConfigurationUtilities.AttachFileLogger(false);
                LogUtilities.LogInfo("Excel AddIn - {0}", Ixvoto.Utilities.VersionUtilities.GetVersionChannelAndCommitId());

                // WPF windows and the merged style dictionary need Application.Current.
                // Constructing an Application registers it as Current. OnExplicitShutdown keeps it
                // alive after the add-in's dialogs close, so later dialogs can still open.
                if (System.Windows.Application.Current == null)
                {
                    new System.Windows.Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                }

                System.Windows.Application.Current.Resources.MergedDictionaries.Add(ResourceDictionaryManager.StyleDictionary);

                // These three handlers are attached here, while Refresh, Write, Run and the
                // scenario drop-down are attached in InitializeComponent.
                this.connectButton.Click += this.HandleSimulationButtonClick;
                this.uomSlateMenu.ItemsLoading += this.BuildUomSlateMenu;
                this.snapshotButton.Click += this.HandleDefaultSnapshotButtonClick;
                // Runs last, so the handlers above exist before any presenter or event
                // subscription is set up.
                InjectServices();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }
        #region Activate Workbook
        /// <summary>
        /// The order matters. ReportPresenterFunc and ExcelApp must be set before
        /// InitializePresenterOnApplicationLoad, because InitializePresenter calls the function on
        /// ExcelApp.ActiveWorkbook.
        /// </summary>
        private void InjectServices()
        {
            ReportPresenterFunc = workbookName => Globals.Report.GetReportPresenter(workbookName);

            Globals.Report.DataContextInitialized += this.ReportDataContextIntialized;

            // All later cursor, interactivity and active-workbook access goes through this
            // application reference.
            ExcelApp = Globals.Report.Application;

            this.InitializePresenterOnApplicationLoad();

            // Lazy, so the view services are taken from the presenter of the workbook that is
            // active at the first call to viewServices.Value, not at load time.
            this.viewServices = new Lazy<IViewServices>(() => this.Presenter.ViewServices);

            Globals.Report.WorkbookActivated += this.ReportWorkbookActivated;
        }

        /// <summary>
        /// Covers a workbook that is already open when the add-in loads. With no active workbook,
        /// or no existing presenter, nothing is created here; the DataContextInitialized event
        /// handles it later.
        /// </summary>
        private void InitializePresenterOnApplicationLoad()
        {
            if (this.ExcelApp.ActiveWorkbook == null)
            {
                return;
            }

            // The lookup uses the workbook's Name, while InitializePresenter itself keys by
            // WorkbookExtensions.GetUniqueName.
            var presenter = Globals.Report.GetReportPresenterWithoutInitialization(this.ExcelApp.ActiveWorkbook.Name);
            if (presenter != null)
            {
                this.InitializePresenter();
            }
        }

        private void ReportWorkbookActivated(object sender, EventArgs e)
        {
            try
            {
                this.ExcelAppWorkbookActivate();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }
        /// <summary>
        /// Raised by Globals.Report once a workbook's data context exists; that is the point where
        /// a ScenarioPresenter can be built for it.
        /// </summary>
        private void ReportDataContextIntialized(object sender, EventArgs e)
        {
            try
            {
                this.InitializePresenter();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Idempotent per workbook. If the preference entry already holds a ScenarioPresenter, the
        /// method returns without creating another and without touching ActiveScenarioPresenter.
        /// Otherwise it creates one bound to this ribbon as its view and stores it in both places.
        /// </summary>
        private void InitializePresenter()
        {
            var workbookName = WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook);
            var reportPresenter = ReportPresenterFunc(workbookName);
            var currentWorkbookPreference = reportPresenter.DataContext.WorkbookManager.WorkbookPreferences[workbookName];

            if (currentWorkbookPreference.ScenarioPresenter != null)
            {
                return;
            }

            var excelIBrowseManager = new ExcelIBrowseManager(reportPresenter.DataContext);
            this.ActiveScenarioPresenter = new ScenarioPresenter(this, workbookName, excelIBrowseManager, reportPresenter);
            currentWorkbookPreference.ScenarioPresenter = this.ActiveScenarioPresenter;
        }

        private void ExcelAppWorkbookActivate()
        {
            // A non-empty UniqueIdentifierForSim document property enables the snapshot button. A
            // missing or empty value leaves the button's current state unchanged; this method
            // never disables it.
            if (!string.IsNullOrEmpty(ReportPresenter.ReadDocumentProperty("UniqueIdentifierForSim", this.ExcelApp.ActiveWorkbook)))
            {
                this.SetSnapshotEnableState(true);
            }
            var workbookName = WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook);
            var presenter = Globals.Report.GetReportPresenterWithoutInitialization(workbookName);
            // Workbooks with no presenter yet keep the previous ActiveScenarioPresenter.
            if (presenter == null)
            {
                return;
            }

            IWorkbookPreferenceManager iWorkbookPreferenceManager = presenter.DataContext.WorkbookManager;
            if (iWorkbookPreferenceManager.WorkbookPreferences.ContainsKey(workbookName))
            {
                // Switches the scenario controls to the presenter stored for this workbook, then
                // lets it reload its state for the newly active workbook.
                this.ActiveScenarioPresenter = iWorkbookPreferenceManager.WorkbookPreferences[workbookName].ScenarioPresenter;
                this.ActiveScenarioPresenter.ReinitializeOnWorkbookChange();
            }
        }
        #endregion
        #region UOM Slate
        /// <summary>
        /// Handles the dynamic menu's ItemsLoading, and RefreshDefaultValues also calls it directly
        /// with null arguments, which this method never reads. The menu is rebuilt from scratch:
        /// the default slate always comes first, then each slate from the presenter, with the
        /// dictionary value as the label and the key as the node id.
        /// </summary>
        private void BuildUomSlateMenu(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // drag on before excel sheet loaded and this method is called then we will show popup in fromt of loaded excel
                Globals.Report?.ShowPendingMessageIfAny();
                // The original cursor is saved so the finally block can restore it even when
                // loading the slates throws.
                var currentCursor = this.ExcelApp.Cursor;
                this.ExcelApp.Cursor = XlMousePointer.xlWait;
                try
                {
                    this.ClearUomSlateMenu();
                    this.AddUomSlateMenuItem(DefaultSlate, DefaultSlateUniqueIdentifier);
                    foreach (var uomSlate in this.GetUomSlate())
                    {
                        this.AddUomSlateMenuItem(uomSlate.Value, uomSlate.Key);
                    }
                }
                catch (Exception ex)
                {
                    // Every exception is logged here and rethrown. An InterrupWorkflowException is
                    // then swallowed by the outer catch, while any other exception leaves the
                    // handler.
                    LogUtilities.LogError(ex);
                    throw;
                }
                finally
                {
                    this.ExcelApp.Cursor = currentCursor;
                }
            }
            catch (SimCentralException)
            {
                LogUtilities.LogError("Receive InterrupWorkflowException");
            }
        }

        /// <summary>
        /// Returns a map of node id to display name. The presenter is told the menu was refreshed
        /// before the caller starts adding items.
        /// </summary>
        private IDictionary<string, string> GetUomSlate()
        {
            var reportPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
            var uomSlates = reportPresenter.UomSlatePresenter.GetUomSlate();
            this.SetRefreshedUomSlateMenu();
            return uomSlates;
        }

        /// <summary>
        /// The id map and the menu items are cleared together so they stay in step;
        /// AddUomSlateMenuItem uses Add on the map and would throw on an id left over from a
        /// previous build.
        /// </summary>
        private void ClearUomSlateMenu()
        {
            this.uomSlateButtonIdMap.Clear();
            this.uomSlateMenu.Items.Clear();
        }
        #endregion
        /// <summary>
        /// Opens the simulation picker only when the simulation list loaded without a
        /// CommunicationException. On a connection failure the user sees an error box instead of an
        /// empty dialog.
        /// </summary>
        private void HandleSimulationButtonClick(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // drag on before excel sheet loaded and this method is called then we will show popup in fromt of loaded excel
                Globals.Report?.ShowPendingMessageIfAny();
                var currentPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
                var simulationsViewModel = new SimulationsViewModel(currentPresenter);

                if (this.ActionHandlingCommunicationException(simulationsViewModel))
                {
                    this.ShowSimulations(currentPresenter, simulationsViewModel);
                }
            }
            catch (SimCentralException)
            {
                LogUtilities.LogError("Receive InterrupWorkflowException");
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns true when LoadSimulations succeeded and false after a CommunicationException has
        /// been reported. The wait cursor is restored on both paths, and any other exception type
        /// propagates to the caller.
        /// </summary>
        private bool ActionHandlingCommunicationException(SimulationsViewModel simulationsViewModel)
        {
            var currentCursor = this.ExcelApp.Cursor;
            try
            {
                this.ExcelApp.Cursor = XlMousePointer.xlWait;
                simulationsViewModel.LoadSimulations();
                return true;
            }
            catch (CommunicationException ex)
            {
                this.ReportException(ex);
            }
            finally
            {
                this.ExcelApp.Cursor = currentCursor;
            }

            return false;
        }

        /// <summary>
        /// Logs the connection failure as a warning and shows a modal error box; this may be the
        /// first use of viewServices, which is when the lazy value is created.
        /// </summary>
        private void ReportException(Exception ex)
        {
            LogUtilities.LogWarning(Properties.Resources.ConnectionErrorMessage + Environment.NewLine + ex);
            this.viewServices.Value.Show(ViewServices.ConstructConnectionErrorMessage(ex), Properties.Resources.ConnectionErrorCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// The default simulation name is read before the dialog and again after it, so a change
        /// can be detected.
        /// </summary>
        private void ShowSimulations(ReportPresenter reportPresenter, SimulationsViewModel simulationsViewModel)
        {
            var workbookPreferenceManager = reportPresenter.DataContext.WorkbookManager;
            var workbookName = WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook);

            var defaultSimulationName = workbookPreferenceManager.GetDefaultSimulationName(workbookName);

            this.viewServices.Value.ShowSimulationView(simulationsViewModel, this.ExcelApp);

            // The snapshot button is only ever enabled here, never disabled.
            if (simulationsViewModel.IsDataContextHasUserSelectedSimulation())
            {
                this.SetSnapshotEnableState(true);
            }

            // Refreshes only when the new default is non-empty and differs from the old one. For
            // example, "A" to "B" clears the default snapshot and refreshes, while "A" to "A" or
            // to an empty name does nothing. The "Simulation" action skips bulk caching and only
            // recalculates.
            if (!string.IsNullOrEmpty(workbookPreferenceManager.GetDefaultSimulationName(workbookName))
                && defaultSimulationName != workbookPreferenceManager.GetDefaultSimulationName(workbookName))
            {
                reportPresenter.DataContext.UnSelectDefaultSnapshot(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
                this.HandleRefresh("Simulation");
            }
        }

        /// <summary>
        /// Lets the user pick the default snapshot. The button is disabled while the dialog is
        /// open, and a change of default snapshot name triggers a "Snapshot" refresh, which also
        /// bulk-caches formulas.
        /// </summary>
        private void HandleDefaultSnapshotButtonClick(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // drag on before excel sheet loaded and this method is called then we will show popup in fromt of loaded excel
                Globals.Report?.ShowPendingMessageIfAny();

                this.ExcelApp.Cursor = XlMousePointer.xlWait;

                var currentPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
                // When a license breach has been flagged, the method only resets the cursor and
                // returns. The button's enabled state is not changed on this path.
                if (SimSessionProxyProvider.LicenseBreachDetected)
                {
                    this.ExcelApp.Cursor = XlMousePointer.xlDefault;
                    return;
                }

                this.SetSnapshotEnableState(false);
                var snapshotViewModel = new SnapshotViewModel(currentPresenter);

                this.ExcelApp.Cursor = XlMousePointer.xlWait;
                try
                {
                    var currentSnapshot = currentPresenter.DataContext.WorkbookManager.GetDefaultSnapshotName(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));

                    this.ShowSnapshotList(snapshotViewModel);
                    // The name is compared with the value captured before the dialog; an unchanged
                    // name means no refresh.
                    if (currentSnapshot != currentPresenter.DataContext.WorkbookManager.GetDefaultSnapshotName(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook)))
                    {
                        this.HandleRefresh("Snapshot");
                    }
                }
                catch (COMException exception)
                {
                    // COM errors from Excel are only written to the log. The finally block below
                    // still restores the cursor and re-enables the button.
                    LogUtilities.WriteLine(exception);
                }
                finally
                {
                    this.ExcelApp.Cursor = XlMousePointer.xlDefault;
                    this.SetSnapshotEnableState(true);
                }
            }
            catch (SimCentralException)
            {
                LogUtilities.LogError("Receive InterrupWorkflowException");
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// On a connection failure the error is shown and the snapshot view is not opened. The
        /// finally block resets the cursor before either outcome, so the dialog opens with the
        /// normal pointer.
        /// </summary>
        private void ShowSnapshotList(SnapshotViewModel snapshotViewModel)
        {
            try
            {
                snapshotViewModel.LoadSnapshots();
            }
            catch (CommunicationException ex)
            {
                LogUtilities.LogWarning(Properties.Resources.ConnectionErrorMessage + Environment.NewLine + ex);
                this.viewServices.Value.Show(ViewServices.ConstructConnectionErrorMessage(ex), Properties.Resources.ConnectionErrorCaption, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            finally
            {
                this.ExcelApp.Cursor = XlMousePointer.xlDefault;
            }

            this.viewServices.Value.ShowSnapshotView(snapshotViewModel, this.ExcelApp);
        }

        /// <summary>
        /// Only clicks from buttons recorded in uomSlateButtonIdMap act. The menu label takes the
        /// chosen slate's name, the raw node id read from the Tag is saved as the workbook's UOM
        /// slate, and a "Slate" refresh recalculates without bulk caching.
        /// </summary>
        private void HandleSlateButtonClick(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // drag on before excel sheet loaded and this method is called then we will show popup in fromt of loaded excel
                Globals.Report?.ShowPendingMessageIfAny();
                if (this.uomSlateButtonIdMap.TryGetValue(e.Control.Id, out var selectedRibbonButton))
                {
                    this.uomSlateMenu.Label = selectedRibbonButton.Label;
                    var reportPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
                    var selectedUomSlate = GetNodeIdFromRibbonControlName(selectedRibbonButton);

                    reportPresenter.DataContext.WorkbookManager.SetUomSlateUniqueIdentifier(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook), selectedUomSlate);

                    this.HandleRefresh("Slate");
                }
            }
            catch (SimCentralException)
            {
                LogUtilities.LogError("Receive InterrupWorkflowException");
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// The debug entry and exit lines bracket the refresh, but the end line is not written when
        /// a non-workflow exception is rethrown.
        /// </summary>
        private void HandleRefreshButtonClick(object sender, RibbonControlEventArgs e)
        {
            Ixvoto.Utilities.Logging.LogUtilities.LogDebug("Start:- HandleRefreshButtonClick");

            try
            {
                // drag on before excel sheet loaded and this method is called then we will show popup in fromt of loaded excel
                Globals.Report?.ShowPendingMessageIfAny();
                this.RefreshCommand();
            }
            catch (SimCentralException)
            {
                LogUtilities.LogError("Receive InterrupWorkflowException");
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }

            Ixvoto.Utilities.Logging.LogUtilities.LogDebug("End:- HandleRefreshButtonClick");
        }

        /// <summary>
        /// Order matters. The default lists and UOM menu are reloaded first, then the snapshot
        /// button is checked against the workbook's simulation, and finally the background refresh
        /// runs with the "Refresh" action, which bulk-caches formulas.
        /// </summary>
        private void RefreshCommand()
        {
            this.ExcelApp.Cursor = XlMousePointer.xlWait;
            this.RefreshDefaultValues();
            this.HandleSnapshotButtonState();
            this.HandleRefresh("Refresh");
        }

        /// <summary>
        /// Each list call is made only for its effect on the data context; the results are
        /// discarded, and the cache is refreshed after each one. The simulation list is loaded
        /// before the snapshot list because the snapshot list is fetched for the default simulation
        /// name. The drop-down's ItemsLoading also runs this method.
        /// </summary>
        private void RefreshDefaultValues()
        {
            var reportPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
            _ = reportPresenter.DataContext.GetSimulationMetadataList();
            reportPresenter.DataContext.RefreshCache(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));

            var defaultSimulationName = reportPresenter.DataContext.WorkbookManager.GetDefaultSimulationName(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
            _ = reportPresenter.DataContext.GetSnapshotMetadataList(defaultSimulationName);
            reportPresenter.DataContext.RefreshCache(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));

            _ = reportPresenter.DataContext.GetUomSlates();
            reportPresenter.DataContext.RefreshCache(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));

            this.BuildUomSlateMenu(null, null);
        }

        /// <summary>
        /// Starts the refresh on a BackgroundWorker and returns at once; the worker receives the
        /// action name as its argument, and the sheets are recalculated in the completion handler.
        /// </summary>
        private void HandleRefresh(string actionName)
        {
            try
            {
                using (var worker = new BackgroundWorker())
                {
                    this.ExcelApp.Cursor = XlMousePointer.xlWait;
                    worker.DoWork += this.HandleRefreshThreadDoWork;
                    // The completion lambda ignores its event arguments and always runs the
                    // refresh-and-recalculate step.
                    worker.RunWorkerCompleted += (_, _) => this.HandleRefreshThreadRunWorkerCompleted();
                    worker.RunWorkerAsync(actionName);
                }
            }
            catch (COMException exception)
            {
                LogUtilities.WriteLine(exception);
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Does nothing when there is no active workbook or the action name is null or empty.
        /// Otherwise it disables Refresh, Write and Excel interaction, which are turned back on in
        /// HandleRefreshThreadRunWorkerCompleted.
        /// </summary>
        private void HandleRefreshThreadDoWork(object sender, DoWorkEventArgs e)
        {
            var actionName = e.Argument as string;
            var activeWorkBook = this.ExcelApp.ActiveWorkbook;
            if (activeWorkBook == null || string.IsNullOrEmpty(actionName))
            {
                return;
            }

            try
            {
                // Serializes refresh workers started from this ribbon, so two quick refreshes do
                // not scan the workbook or build the cache at the same time.
                lock (this)
                {
                    this.refreshButton.Enabled = false;
                    this.writeButton.Enabled = false;
                    this.ExcelApp.Interactive = false;
                    var zaldeLinFormulaList = this.GetFormulas(activeWorkBook, actionName);
                    // An empty formula list skips the bulk-cache call.
                    if (zaldeLinFormulaList.Count > 0)
                    {
                        this.CreateBulkFormulaCache(actionName, zaldeLinFormulaList);
                    }
                }
            }
            catch (COMException exception)
            {
                LogUtilities.WriteLine(exception);
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Only the "refresh" and "Snapshot" actions build the bulk cache; the comparison ignores
        /// case, so "Refresh" matches. "Simulation" and "Slate" pass through without caching.
        /// </summary>
        private void CreateBulkFormulaCache(string actionName, List<ZaldeLinFormula> simsciformulas)
        {
            if (actionName.Equals("refresh", StringComparison.OrdinalIgnoreCase)
                || actionName.Equals("Snapshot", StringComparison.OrdinalIgnoreCase))
            {
                var reportPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
                reportPresenter.DataContext.CreateBulkFormulaCache(simsciformulas.ToArray());
            }
        }

        /// <summary>
        /// Refreshes all data connections, then recalculates every sheet. The finally block always
        /// restores Excel interaction, re-enables Refresh and Write, and sets the default cursor.
        /// </summary>
        private void HandleRefreshThreadRunWorkerCompleted()
        {
            try
            {
                this.ExcelApp.ActiveWorkbook.RefreshAll();
                this.CalculateWorksheets();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
            finally
            {
                this.ExcelApp.Interactive = true;
                this.SetButtonEnabilityAndCursor(false);
            }
        }

        /// <summary>
        /// For a workbook with sheets, it switches to the busy state (buttons off, wait cursor) for
        /// the recalculation; the caller's finally block switches back. With zero sheets it returns
        /// without changing anything.
        /// </summary>
        private void CalculateWorksheets()
        {
            var worksheets = GetWorksheets(this.ExcelApp.ActiveWorkbook).ToList();

            if (worksheets.Count > 0)
            {
                this.SetButtonEnabilityAndCursor(true);
            }
            else
            {
                return;
            }

            foreach (_Worksheet worksheet in worksheets)
            {
                MarkWorksheetDirtyAndCalculate(worksheet);
            }
        }

        /// <summary>
        /// Collects the cells from every worksheet whose used range has more than one cell, then
        /// builds formulas using the default simulation name, default snapshot name and default UOM
        /// slate.
        /// </summary>
        private List<ZaldeLinFormula> GetFormulas(Workbook activeWorkBook, string actionName)
        {
            var zaldelinFormulas = GetZaldeLinCellCache(activeWorkBook);
            var workbookName = GetSimulationValue(out var defaultSnapShotName, out var defaultUom);

            return ZaldeLinFormulaFactory.CreateFormulas(actionName, zaldelinFormulas, workbookName, defaultSnapShotName, defaultUom);
        }

        /// <summary>
        /// Used by Write. It reads only the given sheet, including a sheet whose used range is a
        /// single cell.
        /// </summary>
        private List<ZaldeLinFormula> GetFormulas(Worksheet activeWorkSheet, string actionName)
        {
            var zaldelinCellFormulaCache = new Dictionary<string, IDictionary<string, ExcelCellDataHolder>>();
            GetCellFormulas(zaldelinCellFormulaCache, activeWorkSheet);
            var simulationName = GetSimulationValue(out var snapShotName, out var defaultUom);

            return ZaldeLinFormulaFactory.CreateFormulas(actionName, zaldelinCellFormulaCache, simulationName, snapShotName, defaultUom);
        }

        /// <summary>
        /// Parallel.ForEach runs the sheets on several threads, but the lock covers the whole
        /// GetCellFormulas call, so only one sheet is read at a time and the shared Dictionary,
        /// which is not thread-safe, is never written concurrently.
        /// </summary>
        private static IDictionary<string, IDictionary<string, ExcelCellDataHolder>> GetZaldeLinCellCache(Workbook activeWorkBook)
        {
            var zaldelinCellFormulaCache = new Dictionary<string, IDictionary<string, ExcelCellDataHolder>>();
            var activeWorkSheets = GetWorksheets(activeWorkBook);
            // Sheets with a one-cell used range are left out of this workbook-wide scan.
            Parallel.ForEach(activeWorkSheets.Where(a => a.UsedRange.Count > 1), worksheet =>
            {
                lock (zaldelinCellFormulaCache)
                {
                    GetCellFormulas(zaldelinCellFormulaCache, worksheet);
                }
            });

            return zaldelinCellFormulaCache;
        }

        /// <summary>
        /// A one-cell used range returns scalar Formula and Value rather than 2-D arrays, so it
        /// needs its own path. Both paths add the sheet under its name, and Add throws if that name
        /// is already present.
        /// </summary>
        private static void GetCellFormulas(IDictionary<string, IDictionary<string, ExcelCellDataHolder>> zaldelinCellFormulaCache, _Worksheet worksheet)
        {
            var zaldelinCellFormulas = new Dictionary<string, ExcelCellDataHolder>();
            if (worksheet.UsedRange.Count == 1)
            {
                AddSingleCellFormula(zaldelinCellFormulas, worksheet);
                zaldelinCellFormulaCache.Add(worksheet.Name, zaldelinCellFormulas);
            }
            else
            {
                AddCellFormula(zaldelinCellFormulas, worksheet);
                zaldelinCellFormulaCache.Add(worksheet.Name, zaldelinCellFormulas);
            }
        }

        /// <summary>
        /// Builds the address from the used range's position. For example, Column 3 and Row 7 give
        /// "C7". This path reads Value, while the multi-cell path reads Value2.
        /// </summary>
        private static void AddSingleCellFormula(IDictionary<string, ExcelCellDataHolder> zaldelinCellFormulaCache, _Worksheet worksheet)
        {
            var columnName = GetExcelColumnName(worksheet.UsedRange.Column);
            var rowOffset = worksheet.UsedRange.Row;

            zaldelinCellFormulaCache.Add(string.Concat(columnName, rowOffset),
                new ExcelCellDataHolder(Convert.ToString(worksheet.UsedRange.Formula as object, CultureInfo.InvariantCulture),
                    Convert.ToString(worksheet.UsedRange.Value as object, CultureInfo.InvariantCulture)));
        }

        private static void AddCellFormula(IDictionary<string, ExcelCellDataHolder> zaldelinCellFormulaCache, _Worksheet worksheet)
        {
            // Formula and Value2 of a multi-cell range come back as 1-based 2-D arrays, which is
            // why both loops below run from 1 to GetLength inclusive.
            object[,] formulaArray = worksheet.UsedRange.Formula;

            object[,] valueArray = worksheet.UsedRange.Value2;

            // Despite the names, columnOffset holds the row offset and rowOffset holds the column
            // offset, and the loop uses them that way. For a used range starting at B3, element
            // [1,1] gives column 1+1=2, which is "B", and row 1+2=3, so the key is "B3".
            var columnOffset = worksheet.UsedRange.Row - 1;
            var rowOffset = worksheet.UsedRange.Column - 1;

            for (int rowIndex = 1; rowIndex <= formulaArray.GetLength(0); rowIndex++)
            {
                for (int colIndex = 1; colIndex <= formulaArray.GetLength(1); colIndex++)
                {
                    zaldelinCellFormulaCache.Add(string.Concat(GetExcelColumnName(colIndex + rowOffset), (rowIndex + columnOffset)),
                        new ExcelCellDataHolder(Convert.ToString(formulaArray[rowIndex, colIndex], CultureInfo.InvariantCulture),
                        Convert.ToString(valueArray[rowIndex, colIndex], CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// Converts a 1-based column number to letters in bijective base 26. For 28: (27)%26=1
        /// gives 'B' and dividend becomes 27/26=1; then 0 gives 'A' and dividend becomes 0, so the
        /// result is "AB". For 26 the result is "Z". Zero or a negative number gives an empty
        /// string.
        /// </summary>
        private static string GetExcelColumnName(int columnNumber)
        {
            var dividend = columnNumber;
            var columnName = string.Empty;

            while (dividend > 0)
            {
                var modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo) + columnName;
                dividend = (dividend - modulo) / 26;
            }

            return columnName;
        }

        /// <summary>
        /// When the workbook has no simulation unique identifier or no default simulation name, the
        /// default snapshot is cleared and the snapshot button disabled. This method never enables
        /// the button.
        /// </summary>
        private void HandleSnapshotButtonState()
        {
            var reportPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
            var workbookPreference = reportPresenter.DataContext.WorkbookManager;
            var workbookName = WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook);
            if (string.IsNullOrEmpty(workbookPreference.GetUniqueIdentifier(workbookName))
                || string.IsNullOrEmpty(workbookPreference.GetDefaultSimulationName(workbookName)))
            {
                reportPresenter.DataContext.UnSelectDefaultSnapshot(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
                this.SetSnapshotEnableState(false);
            }
        }

        /// <summary>
        /// Returns the default simulation name, or empty when no simulation matches the workbook's
        /// unique identifier. The snapshot name comes from that simulation's snapshot list, matched
        /// on the stored snapshot unique identifier, and is empty when none matches.
        /// </summary>
        private string GetSimulationValue(out string snapshotValue, out string defaultUom)
        {
            var reportPresenter = this.GetSimulationMetadata(out var defaultSimulationMetaData);
            var workbookPreferenceManager = reportPresenter.DataContext.WorkbookManager;
            var workbookName = WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook);

            var simulationName = defaultSimulationMetaData != null ? defaultSimulationMetaData.Name : string.Empty;
            var defaultSnapshotMetadata = reportPresenter.DataContext.GetSnapshotMetadataList(simulationName)
                .FirstOrDefault(s => s.UniqueIdentifier == workbookPreferenceManager.GetSnapshotUniqueIdentifier(workbookName));

            snapshotValue = defaultSnapshotMetadata != null ? defaultSnapshotMetadata.Name : string.Empty;
            defaultUom = workbookPreferenceManager.GetDefaultUomSlate(workbookName);

            return simulationName;
        }
        /// <summary>
        /// Also returns the presenter, so GetSimulationValue can reuse it instead of resolving it
        /// again.
        /// </summary>
        private ReportPresenter GetSimulationMetadata(out SimulationMetadata defaultSimulationMetaData)
        {
            var reportPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
            var simulationCollection = reportPresenter.DataContext.GetSimulationMetadataList();
            defaultSimulationMetaData = simulationCollection.FirstOrDefault(s => s.UniqueIdentifier == reportPresenter.DataContext.WorkbookManager.GetUniqueIdentifier(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook)));
            return reportPresenter;
        }

        /// <summary>
        /// The control name uses the encoded node id, the Tag keeps the raw id, and the map is
        /// keyed by the new control's Id so HandleSlateButtonClick can find the button from
        /// e.Control.Id.
        /// </summary>
        private void AddUomSlateMenuItem(string menuItemName, string nodeId)
        {
            var uomSlateMenu = this.Factory.CreateRibbonButton();
            uomSlateMenu.Name = "uomButton" + ReplaceNodeIdToControlId(nodeId);
            uomSlateMenu.Label = menuItemName;
            uomSlateMenu.Tag = nodeId;
            uomSlateMenu.Enabled = true;
            // Only the item whose label equals the menu's current label gets the DefaultUOM image;
            // after a slate is chosen, its item is the one marked on the next rebuild.
            uomSlateMenu.Image = this.uomSlateMenu.Label == menuItemName ? Properties.Resources.DefaultUOM : null;
            uomSlateMenu.ShowImage = false;
            uomSlateMenu.Click += this.HandleSlateButtonClick;

            // Add the button to the menu
            this.uomSlateMenu.Items.Add(uomSlateMenu);

            // Map the id to the button for later retrieval
            this.uomSlateButtonIdMap.Add(uomSlateMenu.Id, uomSlateMenu);
        }

        /// <summary>
        /// For example, "a.b:c-d" becomes "a_Dot_b_Colon_c_d".
        /// </summary>
        private static string ReplaceNodeIdToControlId(string nodeId)
        {
            // Ribbon control ids cannot hold '.', ':' or '-', so those characters are encoded here.
            // The original node id is kept in the button's Tag, which
            // GetNodeIdFromRibbonControlName reads back.
            return nodeId.Replace(".", "_Dot_").Replace(":", "_Colon_").Replace("-", "_");
        }

        /// <summary>
        /// The cast relies on AddUomSlateMenuItem always storing the node id as a string in Tag.
        /// </summary>
        private static string GetNodeIdFromRibbonControlName(RibbonButton ribbonControl)
        {
            // The node id stored in the button's Tag is returned as it is.
            return (string)ribbonControl.Tag;
        }

        private void SetRefreshedUomSlateMenu()
        {
            var reportPresenter = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook));
            reportPresenter.SetRefreshedUomSlateMenu();
        }

        /// <summary>
        /// Uses the presenter set by InitializePresenter or by workbook activation, so it acts on
        /// the workbook that was last initialized or activated.
        /// </summary>
        private void RunScenarioButtonClick(object sender, RibbonControlEventArgs e)
        {
            try
            {
                // drag on before excel sheet loaded and this method is called then we will show popup in fromt of loaded excel
                Globals.Report?.ShowPendingMessageIfAny();

                this.ActiveScenarioPresenter.RunScenario();
            }
            catch (SimCentralException)
            {
                LogUtilities.LogError("Receive InterrupWorkflowException");
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        #region Write Button Click

        /// <summary>
        /// Skipped when there is no active workbook or active sheet; otherwise it writes the active
        /// sheet's cells with the "Write" action.
        /// </summary>
        private void WriteButtonClick(object sender, RibbonControlEventArgs e)
        {
            Ixvoto.Utilities.Logging.LogUtilities.LogDebug("Start:- WriteButtonClick");
            try
            {
                // drag on before excel sheet loaded and this method is called then we will show popup in fromt of loaded excel
                Globals.Report?.ShowPendingMessageIfAny();
                var activeWorkBook = this.ExcelApp.ActiveWorkbook;
                if (activeWorkBook != null && activeWorkBook.ActiveSheet != null)
                {
                    this.ExecuteButtonClick("Write", activeWorkBook.ActiveSheet);
                }
            }
            catch (SimCentralException)
            {
                LogUtilities.LogError("Receive InterrupWorkflowException");
            }
            catch (Exception exception)
            {
                LogUtilities.LogError(exception);
                throw;
            }
            Ixvoto.Utilities.Logging.LogUtilities.LogDebug("End:- WriteButtonClick");
        }

        /// <summary>
        /// Switches the ribbon to the busy state first. With no formulas on the sheet it switches
        /// back and returns. Every exception is logged and swallowed here after restoring the
        /// buttons, so none reaches WriteButtonClick's handlers.
        /// </summary>
        private void ExecuteButtonClick(string actionName, Worksheet activeSheet)
        {
            try
            {
                this.SetButtonEnabilityAndCursor(true);

                // Get data values from ResultsByVariable worksheet
                var zaldeLinFormulaList = this.GetFormulas(activeSheet, actionName);
                if (zaldeLinFormulaList.Count <= 0)
                {
                    this.SetButtonEnabilityAndCursor(false);
                    return;
                }

                var writeHandle = ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook)).DataContext.SetValue(zaldeLinFormulaList.ToArray(), out var zaldeLinFormulaBuilder);
                // A zero handle means there is nothing to wait for, so the sheet is recalculated
                // at once. Any other handle is polled until the write completes.
                if (writeHandle == 0)
                {
                    MarkWorksheetDirtyAndCalculate(this.ExcelApp.ActiveSheet);
                    this.SetButtonEnabilityAndCursor(false);
                }
                else
                {
                    this.UpdateResponse(writeHandle, this.ExcelApp.ActiveSheet);
                    // Blocks until the builder has unregistered its items, so the method returns
                    // only after that cleanup has finished.
                    zaldeLinFormulaBuilder.UnRegisterItems().Wait();
                }
            }
            catch (Exception exception)
            {
                LogUtilities.LogError(exception);
                this.SetButtonEnabilityAndCursor(false);
            }
        }

        /// <summary>
        /// true means busy: Write and Refresh are disabled and the wait cursor is shown. false
        /// reverses both. The cursor is only assigned when it differs from the target.
        /// </summary>
        private void SetButtonEnabilityAndCursor(bool setValue)
        {
            this.writeButton.Enabled = !setValue;
            this.refreshButton.Enabled = !setValue;
            if (setValue && this.ExcelApp.Cursor != XlMousePointer.xlWait)
            {
                this.ExcelApp.Cursor = XlMousePointer.xlWait;
            }
            else if (!setValue && this.ExcelApp.Cursor != XlMousePointer.xlDefault)
            {
                this.ExcelApp.Cursor = XlMousePointer.xlDefault;
            }
        }

        /// <summary>
        /// Spins on GetWriteStatus, yielding between checks, until the write for this handle
        /// reports done. The calling thread is blocked meanwhile. The sheet is then recalculated,
        /// and the buttons are restored in finally even if polling throws.
        /// </summary>
        private void UpdateResponse(uint writeHandle, object activeSheet)
        {
            try
            {
                while (!ReportPresenterFunc(WorkbookExtensions.GetUniqueName(this.ExcelApp.ActiveWorkbook)).DataContext.GetWriteStatus(writeHandle))
                {
                    Thread.Yield();
                }

                MarkWorksheetDirtyAndCalculate(activeSheet);
            }
            catch (Exception exception)
            {
                LogUtilities.LogError(exception);
            }
            finally
            {
                this.SetButtonEnabilityAndCursor(false);
            }
        }

        /// <summary>
        /// Accepts either a typed worksheet or Excel's untyped ActiveSheet object through dynamic.
        /// Switching EnableCalculation off and on before Calculate marks the sheet's formulas for
        /// recalculation.
        /// </summary>
        private static void MarkWorksheetDirtyAndCalculate(dynamic activeSheet)
        {
            var retry = 10;
            var success = false;
            // Up to 10 attempts, with a 200 ms pause after each failure (about 2 seconds in the
            // worst case). After the tenth failure the method gives up silently.
            while (retry-- > 0 && !success)
            {
                try
                {
                    activeSheet.EnableCalculation = false;
                    activeSheet.EnableCalculation = true;
                    activeSheet.Calculate();
                    success = true;
                }
                catch
                {
                    Thread.Sleep(200);
                }
            }
        }

        #endregion

        #region Scenario Button
        /// <summary>
        /// Passes the new drop-down selection to the active workbook's scenario presenter; errors
        /// are logged and rethrown.
        /// </summary>
        private void ScenarioDropDownSelectionChanged(object sender, RibbonControlEventArgs e)
        {
            try
            {
                this.ActiveScenarioPresenter.SetSelectedScenario();
            }
            catch (Exception ex)
            {
                LogUtilities.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Exposes the designer's resource manager, the same one InitializeComponent reads button
        /// images from.
        /// </summary>
        public System.ComponentModel.ComponentResourceManager Resources
        {
            get
            {
                return this.resources;
            }
        }

        /// <summary>
        /// Public accessors for the designer-created scenario controls. This ribbon is passed as
        /// the view when each ScenarioPresenter is constructed.
        /// </summary>
        public RibbonButton RunScenarioButton
        {
            get
            {
                return this.btnRunScenario;
            }
        }

        public RibbonButton ScenarioStatusButton
        {
            get
            {
                return this.btnScenarioStatus;
            }
        }

        public RibbonDropDown ScenarioDropDown
        {
            get
            {
                return this.dropDownScenario;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Disposes the designer's component container only on explicit disposal, never from a
        /// finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds one tab with five groups. The snapshot button starts disabled until workbook
        /// activation, a simulation choice or the snapshot dialog enables it. The UOM menu is
        /// Dynamic, so its ItemsLoading runs BuildUomSlateMenu each time it opens. Opening the
        /// scenario drop-down reloads the default values.
        /// </summary>
        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.connectGroup = this.Factory.CreateRibbonGroup();
            this.SnapShotGroup = this.Factory.CreateRibbonGroup();
            this.UOMGroup = this.Factory.CreateRibbonGroup();
            this.DataGroup = this.Factory.CreateRibbonGroup();
            this.ScenarioGroup = this.Factory.CreateRibbonGroup();
            this.connectButton = this.Factory.CreateRibbonButton();
            this.snapshotButton = this.Factory.CreateRibbonButton();
            this.uomSlateMenu = this.Factory.CreateRibbonMenu();
            this.refreshButton = this.Factory.CreateRibbonButton();
            this.writeButton = this.Factory.CreateRibbonButton();
            this.btnRunScenario = this.Factory.CreateRibbonButton();
            this.btnScenarioStatus = this.Factory.CreateRibbonButton();
            this.dropDownScenario = this.Factory.CreateRibbonDropDown();
            this.tab1.SuspendLayout();
            this.connectGroup.SuspendLayout();
            this.SnapShotGroup.SuspendLayout();
            this.UOMGroup.SuspendLayout();
            this.DataGroup.SuspendLayout();
            this.ScenarioGroup.SuspendLayout();

            // tab1
            this.tab1.Groups.Add(this.connectGroup);
            this.tab1.Groups.Add(this.SnapShotGroup);
            this.tab1.Groups.Add(this.UOMGroup);
            this.tab1.Groups.Add(this.DataGroup);
            this.tab1.Groups.Add(this.ScenarioGroup);
            this.tab1.Label = "MELNOVO Process Simulation";
            this.tab1.Name = "tab1";

            // connectGroup
            this.connectGroup.Items.Add(this.connectButton);
            this.connectGroup.Label = "Simulation";
            this.connectGroup.Name = "connectGroup";

            // SnapShotGroup
            this.SnapShotGroup.Items.Add(this.snapshotButton);
            this.SnapShotGroup.Label = "Snapshot";
            this.SnapShotGroup.Name = "SnapShotGroup";

            // UOMGroup
            this.UOMGroup.Items.Add(this.uomSlateMenu);
            this.UOMGroup.Label = "UOM";
            this.UOMGroup.Name = "UOMGroup";

            // DataGroup
            this.DataGroup.Items.Add(this.refreshButton);
            this.DataGroup.Items.Add(this.writeButton);
            this.DataGroup.Label = "Data";
            this.DataGroup.Name = "DataGroup";

            // ScenarioGroup
            this.ScenarioGroup.Items.Add(this.dropDownScenario);
            this.ScenarioGroup.Items.Add(this.btnRunScenario);
            this.ScenarioGroup.Items.Add(this.btnScenarioStatus);
            this.ScenarioGroup.Label = "Scenario";
            this.ScenarioGroup.Name = "ScenarioGroup";

            // connectButton
            this.connectButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.connectButton.Image = (System.Drawing.Image)this.resources.GetObject("connectButton.Image");
            this.connectButton.Label = "Set Default ";
            this.connectButton.Name = "connectButton";
            this.connectButton.ShowImage = true;
            this.connectButton.SuperTip = "Set Default Simulation";

            // snapshotButton
            this.snapshotButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.snapshotButton.Enabled = false;
            this.snapshotButton.Image = (System.Drawing.Image)this.resources.GetObject("snapshotButton.Image");
            this.snapshotButton.Label = "Set Default ";
            this.snapshotButton.Name = "snapshotButton";
            this.snapshotButton.ShowImage = true;
            this.snapshotButton.SuperTip = "Set Default Snapshot";

            // uomSlateMenu
            this.uomSlateMenu.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.uomSlateMenu.Dynamic = true;
            this.uomSlateMenu.Image = (System.Drawing.Image)this.resources.GetObject("uomSlateMenu.Image");
            this.uomSlateMenu.Label = DefaultSlate;
            this.uomSlateMenu.Name = "uomSlateMenu";
            this.uomSlateMenu.ShowImage = true;
            this.uomSlateMenu.SuperTip = "Select Uom Slate";

            // refreshButton
            this.refreshButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.refreshButton.Image = (System.Drawing.Image)this.resources.GetObject("refreshButton.Image");
            this.refreshButton.Label = "Refresh";
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.ShowImage = true;
            this.refreshButton.Click += this.HandleRefreshButtonClick;

            // writeButton
            this.writeButton.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.writeButton.Image = (System.Drawing.Image)this.resources.GetObject("writeButton.Image");
            this.writeButton.Label = "Write";
            this.writeButton.Name = "writeButton";
            this.writeButton.ShowImage = true;
            this.writeButton.Click += this.WriteButtonClick;

            // btnRunScenario
            this.btnRunScenario.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeRegular;
            this.btnRunScenario.Image = (System.Drawing.Image)this.resources.GetObject("runScenarioButton.Image");
            this.btnRunScenario.Label = "Run";
            this.btnRunScenario.Name = "btnRunScenario";
            this.btnRunScenario.ShowImage = true;
            this.btnRunScenario.SuperTip = "Run Scenario";
            this.btnRunScenario.Click += this.RunScenarioButtonClick;

            // btnScenarioStatus
            this.btnScenarioStatus.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeRegular;
            this.btnScenarioStatus.Image = (System.Drawing.Image)this.resources.GetObject("notRun.Image");
            this.btnScenarioStatus.Name = "btnScenarioStatus";
            this.btnScenarioStatus.SuperTip = ExcelResources.NeverRan;
            this.btnScenarioStatus.ShowImage = true;

            // dropDownScenario
            this.dropDownScenario.SelectionChanged += this.ScenarioDropDownSelectionChanged;
            this.dropDownScenario.ItemsLoading += (sender, e) => this.RefreshDefaultValues();

            // SimCentralRibbon
            this.Name = "SimCentralRibbon";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.tab1);
            this.Load += this.HandleSimCentralLoad;
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.connectGroup.ResumeLayout(false);
            this.connectGroup.PerformLayout();
            this.SnapShotGroup.ResumeLayout(false);
            this.SnapShotGroup.PerformLayout();
            this.UOMGroup.ResumeLayout(false);
            this.UOMGroup.PerformLayout();
            this.DataGroup.ResumeLayout(false);
            this.DataGroup.PerformLayout();
            this.ScenarioGroup.ResumeLayout(false);
            this.ScenarioGroup.PerformLayout();
        }
    }
}
