namespace SimCentral.ExcelAddIn.Presenter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Windows.Threading;




    using Ixvoto.Utilities.Logging;

    using Microsoft.Office.Interop.Excel;

    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using SimCentral.ExcelAddIn.ExtensionMethods;
    using SimCentral.ExcelAddIn.Helpers;
    using SimCentral.ExcelAddIn.Properties;
    using SimCentral.ExcelAddIn.SharedData;
    using SimCentral.ExcelAddIn.SharedData.DataModel;
    using SimCentral.ExcelAddIn.View;

    using IWorkbookPreferenceManager = SimCentral.ExcelAddIn.SharedData.IWorkbookPreferenceManager;

    /// <summary>
    /// Handles the logic behind the Excel API workbook events.
    /// </summary>
    public partial class ReportPresenter : IReportPresenter
    {
        /// <summary>
        /// Stores the main Excel object.
        /// </summary>
        private readonly Application excel;

        /// <summary>
        /// IDataClient wrapper - used for all data transactions
        /// </summary>
        private readonly IDataClientV2 dataClient;

        /// <summary>
        /// IBrowseHierarchies wrapper - used for monitors
        /// </summary>
        private readonly IBrowseHierarchiesClient browseClient;

        /// <summary>
        /// Handles the Hide/Show toggle for the UOMSlates.
        /// </summary>
        private readonly UomSlatePresenter uomSlatePresenter;

        /// <summary>
        /// Pointer to the relevant ribbon view
        /// </summary>
        private readonly IRibbonView ribbonView;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPresenter"/> class.
        /// This is called from ThisAddIn.cs.
        /// </summary>
        /// <param name="excel">The excel.</param>
        /// <param name="dataProxyWrapper">The data proxy wrapper.</param>
        public ReportPresenter(Application excel, IASBDataProxyV2Wrapper dataProxyWrapper)
            : this(excel, null,  new IDataClientV2(dataProxyWrapper), null, null, "")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPresenter"/> class.
        /// This constructor is also created for unit tests.
        /// </summary>
        /// <param name="excel">The excel.</param>
        /// <param name="browseProxyWrapper">The browse proxy wrapper.</param>
        public ReportPresenter(Application excel, IBrowseHierarchiesProxyWrapper browseProxyWrapper)
            : this(excel, new IBrowseHierarchiesClient(browseProxyWrapper), null, null, null, "")
        {
        }

        /// <summary>
        /// Gets or sets the data context for the viewmodels that use the IDataClient
        /// </summary>
        public ISimulationDataContext DataContext { get; set; }

        /// <summary>
        /// Gets the UOM slate presenter.
        /// </summary>
        /// <value>
        /// The UOM slate presenter.
        /// </value>
        public UomSlatePresenter UomSlatePresenter
        {
            // The ribbon and other callers get this shared instance rather than a copy.
            [System.Diagnostics.DebuggerStepThrough] get { return this.uomSlatePresenter; }
        }

        /// <summary>
        /// Disconnects the IDataClient AND IBrowseHierarchies, Gets called when user wants to connect to a new namespace or log into a new ISim
        /// </summary>
        public void Disconnect()
        {
            // Disconnect the browse client
            this.browseClient?.DisconnectAndClearProxy();

            // Disconnect IDataClient()
            this.dataClient?.Disconnect();
        }

        /// <summary>
        /// Unsubscribes the IBrowse monitors and also the sim data, this is used in two cases
        /// example: 1) closing an excel workbook     2) changing simulations when InferNamesFromMethodName is true (hopefully not used in June 2018 release)
        /// </summary>
        public void CleanUp()
        {
            // Unsubscribe IBrowseMonitors
            this.browseClient?.StopSubscription();
            
            // Unsubscribe oDataClient - IDataClient()
            this.dataClient?.DeleteSubscription();

            // DataContext is not set until a connection has been made, so it may still be
            // null here.
            this.DataContext?.CleanUp();
        }

        /// <summary>
        /// Gets the list of simulations from the simulation data context.
        /// </summary>
        /// <returns>
        /// List of SimulationMetadata objects.
        /// </returns>
        public virtual IReadOnlyCollection<SimulationMetadata> GetSimulations()
        {
            // Throws CommunicationException when the browse client is disconnected, before any
            // server call is made.
            this.ValidateBrowseConnection();

            var retrievedSimulations = this.DataContext.GetSimulationMetadataList();
            this.excel.StatusBar = "Ready";

            return retrievedSimulations;
        }

        /// <summary>
        /// Gets snapshots for the active sim file
        /// </summary>
        /// <param name="simulationName">
        /// The simulation name.
        /// </param>
        /// <returns>
        /// List of SnapshotNames.
        /// </returns>
        public virtual IList<SnapshotMetadata> GetSnapshots(string simulationName)
        {
            this.ValidateBrowseConnection();

            // A null or empty name returns an empty list without querying the data context.
            if (string.IsNullOrEmpty(simulationName))
            {
                return new List<SnapshotMetadata>();
            }

            var snapShots = this.DataContext.GetSnapshotMetadataList(simulationName);
            this.excel.StatusBar = "Ready";

            return snapShots;
        }

        /// <summary>
        /// The get variables.
        /// </summary>
        /// <param name="variablePath">
        /// The variable path.
        /// </param>
        /// <returns>
        /// The <see cref="IList"/>.
        /// </returns>
        public IList<string> GetVariables(string variablePath)
        {
            this.ValidateBrowseConnection();

            // An empty path gives an empty list; the connection check still runs first and may
            // throw.
            return string.IsNullOrEmpty(variablePath) ? new List<string>() : this.DataContext.GetVariableList(variablePath);
        }

        /// <summary>
        /// The get variable's uom.
        /// </summary>
        /// <param name="simulationName">
        /// The simulation name.
        /// </param>
        /// <param name="modelName">
        /// The model name
        /// </param>
        /// <param name="variableName">
        /// The variable name
        /// </param>
        /// <returns>
        /// The <see cref="IList"/>.
        /// </returns>
        public IList<string> GetVariableUom(string simulationName, string modelName, string variableName)
        {
            // Unlike the other getters, this one does not check the browse connection first.
            return this.DataContext.GetAvailableUnits(simulationName, modelName, variableName);
        }

        /// <summary>
        /// Opens a window that allows the user to capture a value from a range in Excel
        /// </summary>
        /// <param name="rangeTitle">Instructional text off to the right that guides the user which range to capture</param>
        /// <param name="defaultReference">The default reference.</param>
        /// <param name="windowTitle">The title of the window</param>
        /// <returns>The chosen formula and its cell value, or empty entries when no usable range was chosen</returns>
        public string[] GetExcelCellReferenceValue(string rangeTitle, string defaultReference, string windowTitle)
        {
            // Both entries stay null when no usable range is chosen, so callers get a two-element
            // array either way.
            var formulaErrors = new string[2];

            // Open ExcelReferenceView
            var formula = this.ViewServices.ShowExcelReferenceView(this.excel, rangeTitle, defaultReference, windowTitle);

            // Check if user value is valid
            if (string.IsNullOrEmpty(formula) || FormulaEditorHelper.IsSingleCellRange(formula))
            {
                // This early return also skips the cursor reset below.
                return formulaErrors;
            }

            // Get new cell values from the worksheet
            formulaErrors[0] = formula;
            // The value is read relative to the active cell, using the chosen formula.
            formulaErrors[1] = FormulaEditorHelper.GetCellValue(this.excel, this.excel.ActiveCell, formula);

            // Force cursor to display as an arrow
            this.excel.Cursor = XlMousePointer.xlDefault;
            return formulaErrors;
        }

        /// <summary>
        /// Gets the name of the active workbook
        /// </summary>
        public string ActiveWorkbookName => this.excel.ActiveWorkbook.GetUniqueName();

        /// <summary>
        /// Gets the name of the workbook associated with the data context
        /// </summary>
        public string AssociatedWorkbookName { get; private set; }

        /// <summary>
        /// This must be set before GetExcelCellReferenceValue is called.
        /// </summary>
        public IViewServices ViewServices { get; set; }

        /// <summary>
        /// If connection was lost while user wants to do something, try reconnecting and perform else throw communication exception
        /// </summary>
        /// <exception cref="CommunicationException">Unable to connect session with browse client</exception>
        private void ValidateBrowseConnection()
        {
            // The status message is shown and the state checked again, but no reconnect call is
            // made between the two checks here.
            if (!this.browseClient.IsConnected)
            {
                this.excel.StatusBar = Resources.ConnectStatusMessage;

                if (!this.browseClient.IsConnected)
                {
                    throw new CommunicationException();
                }
            }
        }

        /// <summary>
        /// Method to read value of custom property from active workbook when a new sheet is opened
        /// </summary>
        /// <param name="propertyName">The value to be read from custom properties</param>
        /// <param name="workBook">The instance of workbook to read the custom value from</param>
        /// <returns>Value if found else null</returns>
        public static string ReadDocumentProperty(string propertyName, Workbook workBook)
        {
            // Custom properties are scanned one by one; a missing name returns null, which callers
            // treat as not stored.
            var customProperties = (Microsoft.Office.Core.DocumentProperties)workBook.CustomDocumentProperties;

            foreach (Microsoft.Office.Core.DocumentProperty customProperty in customProperties)
            {
                if (customProperty.Name == propertyName)
                {
                    // The first property with a matching name wins; a property with a null Value
                    // would throw here.
                    return customProperty.Value.ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the simulation details from the Workbook properties
        /// </summary>
        /// <param name="workbook">The workbook from which the simulation details are to be read</param>
        /// <remarks>Read the simulation name / snapshot name from the spreadsheet and store in the preferences object</remarks>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity.", Justification = "Necessary cyclomatic complexity, low maintainability.")]
        public void DefaultSettingsByUniqueIdentifier(Workbook workbook)
        {
            IWorkbookPreferenceManager workbookPreferenceManager = this.DataContext.WorkbookManager;
            string workbookName = workbook.GetUniqueName();
            LogUtilities.LogMilestone("Started reading default values from excel for workbook " + workbookName);
            // The stored unique identifier always replaces the in-memory one when present, while
            // names below are only filled when none is set.
            string customDocumentProperty = ReportPresenter.ReadDocumentProperty("UniqueIdentifierForSim", workbook);
            if (!string.IsNullOrEmpty(customDocumentProperty))
            {
                LogUtilities.LogInfo("ReportPresenter.DefaultSettingsByUniqueIdentifier is trying to set UniqueIdentifier to " + customDocumentProperty);
                workbookPreferenceManager.SetUniqueIdentifier(workbookName, customDocumentProperty);
            }

            if (string.IsNullOrEmpty(workbookPreferenceManager.GetDefaultSimulationName(workbookName)))
            {
                customDocumentProperty = ReportPresenter.ReadDocumentProperty("DefaultSimulationName", workbook);
                if (!string.IsNullOrEmpty(customDocumentProperty))
                {
                    LogUtilities.LogInfo("DefaultSimulationName: " + customDocumentProperty);
                    workbookPreferenceManager.SetDefaultSimulationName(workbookName, customDocumentProperty);
                }

                // The sim identifier is refreshed from the active workbook, which may differ from
                // the workbook passed in.
                this.DataContext.RefreshSimIdentifierByName(this.excel.ActiveWorkbook.GetUniqueName());
            }

            customDocumentProperty =
                ReportPresenter.ReadDocumentProperty("UniqueIdentifierForSelectedSnapshot", workbook);
            if (!string.IsNullOrEmpty(customDocumentProperty))
            {
                LogUtilities.LogInfo("UniqueIdentifierForSelectedSnapshot: " + customDocumentProperty);
                workbookPreferenceManager.SetSnapshotUniqueIdentifier(workbookName, customDocumentProperty);
            }

            // Snapshots follow the same order as simulations: identifier first, then the name only
            // if none is set.
            if (string.IsNullOrEmpty(workbookPreferenceManager.GetDefaultSnapshotName(workbookName)))
            {
                customDocumentProperty = ReportPresenter.ReadDocumentProperty("DefaultSnapshotName", workbook);
                if (!string.IsNullOrEmpty(customDocumentProperty))
                {
                    LogUtilities.LogInfo("DefaultSnapshotName: " + customDocumentProperty);
                    workbookPreferenceManager.SetDefaultSnapshotName(workbookName, customDocumentProperty);
                }

                this.DataContext.RefreshSnapIdentifierByName(this.excel.ActiveWorkbook.GetUniqueName(), false);
            }

            customDocumentProperty =
                ReportPresenter.ReadDocumentProperty("UniqueIdentifierForSelectedUomSlate", workbook);
            if (!string.IsNullOrEmpty(customDocumentProperty))
            {
                LogUtilities.LogInfo("UniqueIdentifierForSelectedUomSlate: " + customDocumentProperty);
                workbookPreferenceManager.SetUomSlateUniqueIdentifier(workbookName, customDocumentProperty);
                // The ribbon is updated only when a UOM slate identifier was stored in the
                // workbook.
                this.ribbonView.SelectedUomSlate = workbookPreferenceManager.GetDefaultUomSlate(workbookName);
            }

            // Subscribers are notified once, after every stored value has been read.
            workbookPreferenceManager.OnSimulationChanged(workbookName);
            LogUtilities.LogMilestone(
                "Completed reading default values from excel for workbook " + workbookName);
        }

        /// <summary>
        /// Sets the default UOM slate to the most recently selected one and updates ribbon view
        /// </summary>
        internal void SetRefreshedUomSlateMenu()
        {
            this.DataContext.RefreshUomSlateCache(this.excel.ActiveWorkbook.GetUniqueName());
            this.ribbonView.SelectedUomSlate = this.DataContext.WorkbookManager.GetDefaultUomSlate(this.excel.ActiveWorkbook.GetUniqueName());
        }

        /// <summary>
        /// Handles the event when the active workbook is closing
        /// </summary>
        /// <param name="workbook">Reference to the active workbook</param>
        public void HandleWorkbookBeforeClose(Workbook workbook)
        {
            // Properties are written before cleanup, while DataContext and its preferences still
            // hold the values to save.
            this.PersistCustomProperties(workbook);

            this.CleanUp();
            this.CloseIDataIBrowseConnection();
            // The scenario presenter is cleaned up last, after the subscriptions and connections
            // have been closed.
            this.CleanUpScenarioPresenter(workbook);
        }

        public Application ExcelInstance => this.excel;

        /// <summary>
        /// Do any clean-up that's apart of the destructable in the Viewlets
        /// </summary>
        /// <param name="workbook">The active workbook</param>
        private void CleanUpScenarioPresenter(Workbook workbook)
        {
            var workbookPreferenceManager = this.DataContext?.WorkbookManager;
            var workbookName = workbook.GetUniqueName();

            // Workbooks without stored preferences are skipped.
            if (workbookPreferenceManager?.WorkbookPreferences.ContainsKey(workbookName) == true)
            {
                var scenarioPresenter = workbookPreferenceManager.WorkbookPreferences[workbookName].ScenarioPresenter;
                scenarioPresenter?.CleanUp();
            }
        }

        /// <summary>
        /// Disconnect IDataClient and IBrowse clients from the sim/ASB/IDataService
        /// </summary>
        private void CloseIDataIBrowseConnection()
        {
            // Remove previous subscription from IDataClient
            if (this.dataClient.IsConnected)
            {
                // The status bar shows a disconnecting message during each call and is reset to
                // ready afterwards.
                this.excel.StatusBar = Resources.DisconnectingMessage;
                this.dataClient.DeleteSubscription();
                this.excel.StatusBar = Resources.ReadyMessage;
            }

            if (this.browseClient.IsConnected)
            {
                this.excel.StatusBar = Resources.DisconnectingMessage;
                this.browseClient.Close();
                this.excel.StatusBar = Resources.ReadyMessage;
            }
        }

        private void HandleWorkbookBeforeSave(Workbook workbook, bool saveAsUi, ref bool cancel)
        {
            this.PersistCustomProperties(workbook);
        }

        /// <summary>
        /// Persist the current state by saiving custom properties to the workbook
        /// </summary>
        /// <param name="workbook">The active worksheet</param>
        public void PersistCustomProperties(Workbook workbook)
        {
            // Without a DataContext nothing is written, so saving before connecting leaves the
            // stored properties unchanged.
            if (this.DataContext == null)
            {
                return;
            }

            IWorkbookPreferenceManager workbookPreferenceManager = this.DataContext.WorkbookManager;
            var workbookName = workbook.GetUniqueName();

            ReportPresenter.AddCustomPropertyToPersistSimSentralData(
                workbook,
                "UniqueIdentifierForSim",
                workbookPreferenceManager.GetUniqueIdentifier(workbookName));
            ReportPresenter.AddCustomPropertyToPersistSimSentralData(
                workbook,
                "UniqueIdentifierForSelectedSnapshot",
                workbookPreferenceManager.GetSnapshotUniqueIdentifier(workbookName));
            ReportPresenter.AddCustomPropertyToPersistSimSentralData(
                workbook,
                "UniqueIdentifierForSelectedUomSlate",
                workbookPreferenceManager.GetUomSlateUniqueIdentifier(workbookName));
            ReportPresenter.AddCustomPropertyToPersistSimSentralData(
                workbook,
                "DefaultSimulationName",
                workbookPreferenceManager.GetDefaultSimulationName(workbookName));
            ReportPresenter.AddCustomPropertyToPersistSimSentralData(
                workbook,
                "DefaultSnapshotName",
                workbookPreferenceManager.GetDefaultSnapshotName(workbookName));
            ReportPresenter.AddCustomPropertyToPersistSimSentralData(
                workbook,
                "DefaultUOMSlate",
                workbookPreferenceManager.GetDefaultUomSlate(workbookName));
            // SelectedUomSlate is written with the same value as DefaultUOMSlate.
            ReportPresenter.AddCustomPropertyToPersistSimSentralData(
                workbook,
                "SelectedUomSlate",
                workbookPreferenceManager.GetDefaultUomSlate(workbookName));
        }

        /// <summary>
        /// Persist the sim name, snapshot name and moved the Ibrowse specific parsing to a helper class when a workbook is saved.
        /// </summary>
        /// <param name="workbook">The active worksheet</param>
        /// <param name="name">The custom property name</param>
        /// <param name="value">The custom property value</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Usage",
            "CA1806:DoNotIgnoreMethodResults",
            MessageId = "Microsoft.Office.Core.DocumentProperties.Add(System.String,System.Boolean,System.Object,System.Object,System.Object)",
            Justification = "Dont want to check the results because the file does have write permission and this solution is more straightforward.")]
        private static void AddCustomPropertyToPersistSimSentralData(Workbook workbook, string name, string value)
        {
            Microsoft.Office.Core.DocumentProperties customProperties = (Microsoft.Office.Core.DocumentProperties)workbook.CustomDocumentProperties;

            // A new property is added only when none exists or the stored one was just deleted, so
            // an equal value is left in place.
            if (ReportPresenter.DeleteCustomProperty(workbook, name, value))
            {
                // A null value is written when no property exists yet.
                customProperties.Add(name, false, Microsoft.Office.Core.MsoDocProperties.msoPropertyTypeString, value, Type.Missing);
            }
        }

        /// <summary>
        /// Method to delete the custom property value from workbook every time we save the workbook. This method will take care of edit scenario as well
        /// coz when we edit the scenario in excel, both the Name and UniqueIdemtifier values will change and hence we need to delete the old custom property value that
        /// we had writted earlier so that there 'll be no conflict while saving workbook with edited scenario name
        /// </summary>
        /// <param name="workbook">The instance of workbook in memory (Should not be null)</param>
        /// <param name="name">The name/key of custom property (Should not be null)</param>
        /// <param name="newValue">The actual name of current workbook</param>
        /// <returns>True / false to add new value</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Reliability", 
            "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "You are required to stay open for SimCentral to work, the object will be disposed of in ThisAddIn_Shutdown.")]
        private static bool DeleteCustomProperty(Workbook workbook, string name, string newValue)
        {
            var currentValue = ReportPresenter.ReadDocumentProperty(name, workbook);
            // A missing property means the caller should add one.
            if (currentValue == null)
            {
                return true;
            }

            // A null new value keeps the stored property, so clearing a preference does not erase
            // what the workbook already holds.
            if (newValue != null && !currentValue.Equals(newValue, StringComparison.Ordinal))
            {
                ((Microsoft.Office.Core.DocumentProperties)workbook.CustomDocumentProperties)[name].Delete();
                return true;
            }

            return false;
        }
    }
}
