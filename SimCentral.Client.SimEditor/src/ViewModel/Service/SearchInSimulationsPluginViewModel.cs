using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Helpers;
using System.Windows.Threading;
using SimCentral.Client.IUIServices;
using System.Collections.ObjectModel;
using System.Xml;
using System.IO;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// Search In Simulations Plugin ViewModel
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchInSimulationsPluginViewModel : NotificationObject, ISimEditorPlugin, ISimEditorPluginOrder
    {
        /// <summary>
        /// Attached display message service instance
        /// </summary>
        private readonly IDisplayMessageService displayMessageService;

        /// <summary>
        /// Attached clientData model instance
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Interface to query the system environment, abstracts System.IO.File calls.
        /// </summary>
        private readonly ISystemEnvironment systemEnvironment;

        /// <summary>
        /// Lazy CursorHelper created in order to avoid messy dependency constructor chain
        /// </summary>
        private readonly Lazy<CursorHelper> cursorHelper;

        /// <summary>
        /// The example folder path to search.
        /// </summary>
        private readonly string folderPath;

        /// <summary>
        /// is populate required on text changed
        /// </summary>
        public bool IsPopulateRequired { get; set; } = true;

        /// <summary>
        /// search results
        /// </summary>
        public ObservableCollection<string> SearchResults { get; private set; } = new ObservableCollection<string>();

        private readonly string fileExtension = ".simx";
        private ISimCanvas simCanvas;
        private bool showSearch;
        private string searchText;
        private bool forceSearchActive;
        /// <summary>
        /// Search context - encapsulates search related data
        /// </summary>
        internal SearchInSimulationsPluginContext SearchInSimulationsPluginContext;
        private string selectedSimulation;
        private bool isDropDownOpen;


        /// <summary>
        /// Initializes a new instance of the <see cref="SearchInSimulationsPluginViewModel" /> class.
        /// </summary>
        /// <param name="clientDataModel">The client data model.</param>
        /// <param name="displayMessageService">The message service to use.</param>
        /// <param name="applicationEnvironment">The application environment to use.</param>
        /// <param name="systemEnvironment">The system environment to use.</param>
        /// <param name="cursorHelper">The cursor helper to use.</param>
        [ImportingConstructor]
        public SearchInSimulationsPluginViewModel(IClientDataModel clientDataModel,
            IDisplayMessageService displayMessageService,
            IApplicationEnvironment applicationEnvironment,
            ISystemEnvironment systemEnvironment,
            Lazy<CursorHelper> cursorHelper)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));
            applicationEnvironment.ThrowIfNullArgument(nameof(applicationEnvironment));
            systemEnvironment.ThrowIfNullArgument(nameof(systemEnvironment));
            cursorHelper.ThrowIfNullArgument(nameof(cursorHelper));

            this.clientDataModel = clientDataModel;
            this.displayMessageService = displayMessageService;
            this.systemEnvironment = systemEnvironment;
            this.cursorHelper = cursorHelper;

            // Examples are looked up under a "Simulations" subfolder of the application's example
            // folder; the path is fixed for the life of this instance.
            this.folderPath = Path.Combine(applicationEnvironment.ExampleFolder, "Simulations");
        }

        #region Commands

        /// <summary>
        /// Gets the search close command.
        /// </summary>
        public ICommand SearchCloseCommand { get; private set; }
        #endregion

        #region ISimEditorPlugin implementation

        /// <summary>
        /// Initialize search view model with necessary objects
        /// </summary>
        /// <param name="canvas">View of the sim editor window</param>
        /// <param name="viewModel">view model of the sim editor window</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.simCanvas = canvas;

            SearchCloseCommand = new DelegateCommand(SearchCloseCanvas);
            // The context is stored on the main flowsheet, so every plugin instance opened on the
            // same flowsheet shares one context.
            SearchInSimulationsPluginContext = this.SearchInSimulationsPluginContext = viewModel.Flowsheet.GetFlowsheetSearchSimulationsContext();
            
        }
        #endregion

        #region ISimEditorPluginOrder implementation

        /// <summary>
        /// Implements interface with a constant order value
        /// For better code readability keep in sync with SimEditor.msbuild:ValidateSimEditorPluginsOrders
        /// </summary>
        public int Order
        {
            get
            {
                return -1;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [show search].
        /// </summary>
        public bool ShowSearch
        {
            get
            {
                return showSearch;
            }
            set
            {
                SetProperty(ref showSearch, value);
            }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.searchText;
            }
            set
            {
                // Setting the same non-empty text again reruns the file search rather than being
                // ignored, so re-entering text acts as a search request.
                if (this.searchText != value)
                {
                    this.searchText = value;
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        // Whitespace or empty text clears the shared context and returns early, so
                        // neither IsPopulateRequired nor the change notification is raised.
                        SearchInSimulationsPluginContext.Reset();
                        return;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(this.searchText))
                {
                    Search(this.searchText);
                }
                IsPopulateRequired = true;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>
        /// Gets or sets the selected simulation.
        /// </summary>
        public string SelectedSimulation
        {
            get
            {
                return selectedSimulation;
            }
            set
            {
                // The import is only offered when the selection actually changes to a non-empty
                // entry; clearing the selection does nothing.
                if (SetProperty(ref selectedSimulation, value) && !string.IsNullOrEmpty(selectedSimulation)
                    && selectedSimulation != "No files found!")
                {
                    ImportExSimulation(selectedSimulation);
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [drop down is opened].
        /// </summary>
        public bool IsDropDownOpen
        {
            get
            {
                return isDropDownOpen;
            }
            set
            {
                SetProperty(ref isDropDownOpen, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [search is active focused].
        /// </summary>
        public bool ForceSearchActive
        {
            get
            {
                return forceSearchActive;
            }
            set
            {
                SetProperty(ref forceSearchActive, value);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Activates a search box inside Simulation Editor
        /// </summary>
        public void ActivateSearch()
        {
            // Resetting to false first makes the final assignment a real change, so the view is
            // notified and takes focus again even if the flag was already true.
            ForceSearchActive = false;
            ShowSearch = true;
            ForceSearchActive = true;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Called when searchField lost focus and search command involked
        /// </summary>
        /// <param name="parameter">The parameter<see cref="object"/></param>
        internal void SearchCloseCanvas(object parameter)
        {
            ShowSearch = false;
            OnPropertyChanged(nameof(SearchText));
            this.simCanvas.FocusDiagram();
        }

        /// <summary>
        /// Search the example folder and update the results.
        /// </summary>
        /// <returns>Returns the number of search hits.</returns>
        private int SearchInFiles()
        {
            SetBusyCursor();

            var resultFiles = new List<string>();
            string searchStr = searchText;

            if (!this.systemEnvironment.DirectoryExists(folderPath))
            {
                LogUtilities.LogDebug("SimCentral Examples folder not found!");
                ResetCursor();
                // -1 signals a missing examples folder; Search treats it as neither zero hits nor
                // a result, so no results are added and the old list stays.
                return -1;
            }

            var files = systemEnvironment.GetFiles(folderPath, "*" + fileExtension, SearchOption.AllDirectories);

            foreach (string file in files)
            {
                var xmlDocument = new XmlDocument();
                // A null resolver stops the document from loading external resources such as
                // referenced DTDs or entities.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(file);

                // Label and Format elements are left out, so text held only in those elements
                // never makes a file match.
                XmlNodeList nodeList = xmlDocument.SelectNodes("//*[not(self::Label or self::Format)]");

                foreach (XmlNode node in nodeList)
                {
                    // One matching element is enough: the file is recorded at most once and
                    // scanning that file stops at the first hit.
                    if (node.Name.IndexOf(searchStr, StringComparison.OrdinalIgnoreCase) >= 0 ||
                        node.InnerText.IndexOf(searchStr, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        // Results are kept relative to the example folder; ImportExSimulation
                        // combines them with the same folder again.
                        var fileName = PathNetCore.GetRelativePath(folderPath, file);
                        if (resultFiles.Contains(fileName))
                        {
                            break;
                        }
                        resultFiles.Add(fileName);
                        break;
                    }
                }
            }

            // This replaces the previous result list completely, even when nothing matched.
            UpdateSearchResults(resultFiles);

            ResetCursor();

            return resultFiles.Count;
        }

        /// <summary>
        /// Update the result list with newResults
        /// </summary>
        /// <param name="newResults">The result<see cref="IEnumerable{filename}"/> of filenames</param>
        private void UpdateSearchResults(IEnumerable<string> newResults)
        {
            SearchResults.Clear();

            foreach (var result in newResults)
            {
                SearchResults.Add(result);
            }
        }

        /// <summary>
        /// Import the selected simulation from search list to the main edit view
        /// </summary>
        /// <param name="obj">command argument</param>
        private void ImportExSimulation(object obj)
        {
            var returnValue = this.displayMessageService.DisplayMessage(
                                  "Do you want to open " + this.SelectedSimulation,
                                  @"Open Simulation", MessageBoxButton.OKCancel, MessageBoxImage.Question, "OK");
            if (returnValue == MessageBoxResult.OK)
            {
                // The backing fields are written directly so no change notification or further
                // search or import is triggered.
                this.searchText = string.Empty;
                var fileToOpen = Path.Combine(folderPath, this.SelectedSimulation);
                SimulationHelper.ImportSelectedSimulation(this.clientDataModel, fileToOpen);
                this.selectedSimulation = string.Empty;
            }
        }

        /// <summary>
        /// Search command invoked on search click
        /// </summary>
        /// <param name="obj">Search command argument</param>
        private void Search(object obj)
        {
            if (!string.IsNullOrEmpty(this.searchText))
            {
                int totalMatchCount = SearchInFiles();

                if (totalMatchCount == 0)
                {
                    // On zero hits this placeholder becomes a list entry; SelectedSimulation
                    // does not import it when chosen.
                    this.SearchResults.Add("No files found!");
                }

                // The text is cleared through the field after each search, so typing the same text
                // again counts as a change.
                this.searchText = string.Empty;
                this.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Sets the busy mouse cursor for the main application window.
        /// </summary>
        private void SetBusyCursor()
        {
            // Dispatcher.CurrentDispatcher is the dispatcher of the calling thread, so this is
            // expected to run on the UI thread.
            this.cursorHelper.Value.SetMouseCursor(Dispatcher.CurrentDispatcher, Cursors.AppStarting, true);
        }

        /// <summary>
        /// Reset the cursor in the main application window to default.
        /// </summary>
        private void ResetCursor()
        {
            this.cursorHelper.Value.SetMouseCursor(Dispatcher.CurrentDispatcher, null, false);
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Dispose search data on plugin destruction
        /// </summary>
        public void Dispose()
        {
            // The context belongs to the flowsheet and outlives this instance, so it is reset here
            // to avoid leaving stale results for the next editor.
            SearchInSimulationsPluginContext.Reset();
            ShowSearch = false;
            searchText = string.Empty;
        }
        #endregion
    }
}
