namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    using SimCentral.Client.View.CopyPaste;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Input;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Messaging;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.Events;
    using SimCentral.Client.Shared.Interfaces;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.View;

    /// <summary>
    /// Search Plugin, opens and closes the search box of the simulation editor
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchPlugin : ISimEditorPlugin, ISimEditorPluginOrder
    {
        /// <summary>
        /// View model of the sim editor window
        /// </summary>
        private ISimulationEditorDiagramViewModel attachedViewModel;

        /// <summary>
        /// The search view model attached to the sim editor window
        /// </summary>
        internal SearchPluginViewModel SearchPluginViewModel;

        /// <summary>
        /// Implements Constructor
        /// </summary>
        [ImportingConstructor]
        public SearchPlugin()
        {
            this.SearchOpenCommand = new DelegateCommand(_ =>
            {
                // The context is null until the view model has been initialized; the flag lets a
                // new canvas for a sub-diagram reopen the search box.
                if (this.SearchPluginViewModel.SearchPluginContext != null)
                {
                    this.SearchPluginViewModel.SearchPluginContext.IsSearchOpenedOnGraphicalFlowsheet = true;
                }
                this.SearchPluginViewModel.ShowSearch = true;
                this.SearchPluginViewModel.ActivateSearch();
            });
            this.SearchCloseCommand = new DelegateCommand(_ => this.SearchPluginViewModel.SearchCloseCanvas(null));
        }

        /// <summary>
        /// Gets the search open command.
        /// </summary>
        [ApplicationCommand("Find")]
        public ICommand SearchOpenCommand { get; }

        /// <summary>
        /// Gets the search close command.
        /// </summary>
        [GestureCommand(ModifierKeys.None, KeyStates.Down, Key.Escape)]
        public ICommand SearchCloseCommand { get; }

        /// <summary>
        /// Gets the input gesture text of the search close command.
        /// </summary>
        public static string SearchCloseCommandInputGestureHelper { get; } = "Escape";

        #region ISimEditorPluginOrder implementation

        /// <summary>
        /// Implements interface with a constant order value
        /// </summary>
        public int Order
        {
            get
            {
                return 1;
            }
        }
        #endregion

        #region ISimEditorPlugin implementation

        /// <summary>
        /// Attaches the plugin to the search view model of the sim editor window
        /// </summary>
        /// <param name="canvas">View of the sim editor window</param>
        /// <param name="viewModel">view model of the sim editor window</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.attachedViewModel = viewModel;
            // Initialize expects the search view model to be among the editor's plugins already;
            // First throws if none is present.
            this.SearchPluginViewModel = (SearchPluginViewModel)this.attachedViewModel.Plugins.First(p => p is SearchPluginViewModel);
            // The handler is removed again in Dispose; without that the long-lived context would
            // keep this plugin alive.
            this.SearchPluginViewModel.SearchPluginContext.PropertyChanged += this.SearchPluginContextPropertyChanged;
            this.OpenSearchOnSubFlowsheetCanvas();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Takes over the search text of the search context and shows the search box
        /// </summary>
        /// <param name="sender">the search context</param>
        /// <param name="e">event arguments</param>
        private void SearchPluginContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a difference between the two texts is acted on, which stops the view model's
            // own text from echoing back to it.
            if (e.PropertyName == nameof(SearchPluginContext.SearchText) &&
                this.SearchPluginViewModel.SearchText != this.SearchPluginViewModel.SearchPluginContext.SearchText)
            {
                // The view model must not rebuild its results for the handed-over text, because
                // the shared context already holds them; the flag returns to true once the text is
                // set.
                this.SearchPluginViewModel.IsPopulateRequired = false;
                if (!this.SearchPluginViewModel.ShowSearch)
                {
                    this.SearchPluginViewModel.ShowSearch = true;
                    this.SearchPluginViewModel.ActivateSearch();
                }
                this.SearchPluginViewModel.SearchText = this.SearchPluginViewModel.SearchPluginContext.SearchText;
            }
        }

        /// <summary>
        /// Opens the search box if the search was opened on a graphical flowsheet
        /// </summary>
        private void OpenSearchOnSubFlowsheetCanvas()
        {
            if (this.SearchPluginViewModel.SearchPluginContext?.IsSearchOpenedOnGraphicalFlowsheet ?? false)
            {
                this.SearchPluginViewModel.ShowSearch = true;
                // The text is taken from the shared context so a search started on another diagram
                // carries over to this canvas.
                this.SearchPluginViewModel.SearchText = this.SearchPluginViewModel.SearchPluginContext.SearchText;
                this.SearchPluginViewModel.ActivateSearch();
            }
        }
        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Detaches the plugin from the search view model
        /// </summary>
        public void Dispose()
        {
            this.attachedViewModel = null;
            this.SearchPluginViewModel.SearchPluginContext.PropertyChanged -= this.SearchPluginContextPropertyChanged;
            this.SearchPluginViewModel.Dispose();
        }
        #endregion
    }

    /// <summary>
    /// Search Plugin ViewModel
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchPluginViewModel : NotificationObject, ISimEditorPlugin, ISimEditorPluginOrder
    {
        /// <summary>
        /// Attached main flowsheet instance
        /// </summary>
        private IFlowsheet mainFlowsheet;

        /// <summary>
        /// View of the SimEditor window
        /// </summary>
        private ISimCanvas simCanvas;

        private bool showSearch;
        private string searchText;
        private bool forceSearchActive;
        private readonly INavigationService navigationService;
        private readonly IMessageBus messageBus;
        /// <summary>
        /// Search context - encapsulates search related data
        /// </summary>
        internal SearchPluginContext SearchPluginContext;

        /// <summary>
        /// Flag that determines whether we need to repopulate or not
        /// This flag is true by default.
        /// </summary>
        public bool IsPopulateRequired { get; set; } = true;

        /// <summary>
        /// Get/Set currentGraphicalFlowsheetId, it identifies the graphical flowsheet on which search window is opened.
        /// </summary>
        private string currentGraphicalFlowsheetId;

        /// <summary>
        /// Gets the search next command.
        /// </summary>
        public ICommand SearchNextCommand { get; private set; }

        /// <summary>
        /// Gets the search previous command.
        /// </summary>
        public ICommand SearchPrevCommand { get; private set; }

        /// <summary>
        /// Gets the search close command.
        /// </summary>
        public ICommand SearchCloseCommand { get; private set; }

        private int totalSearchCount;

        /// <summary>
        /// Implements Constructor
        /// </summary>
        /// <param name="navigationService">inject navigation service</param>
        /// <param name="messageBus">the message bus</param>
        [ImportingConstructor]
        public SearchPluginViewModel(INavigationService navigationService, IMessageBus messageBus)
        {
            this.messageBus = messageBus;
            this.navigationService = navigationService;
            // Flowsheet changes are received over the message bus until Dispose unsubscribes.
            messageBus.Subscribe<FlowsheetChangedEvent>(OnGraphicalFlowsheetChanged);
        }

        #region ISimEditorPlugin implementation

        /// <summary>
        /// Implements interface for initialisation of search vm
        /// </summary>
        /// <param name="canvas">View of the sim editor window</param>
        /// <param name="viewModel">view model of the sim editor window</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.simCanvas = canvas;
            this.mainFlowsheet = viewModel.Flowsheet;
            // The top-level diagram has no graphical flowsheet, so its id is null here, which
            // matches the null entry added first to FlowsheetIds.
            this.currentGraphicalFlowsheetId = viewModel.GraphicalFlowsheet?.ObjectId.ToString(System.Globalization.CultureInfo.InvariantCulture);

            this.SearchNextCommand = new DelegateCommand(this.SearchNextCanvasObject, this.CanExecuteNextOrPrevious);
            this.SearchPrevCommand = new DelegateCommand(this.SearchPreviousCanvasObject, this.CanExecuteNextOrPrevious);
            this.SearchCloseCommand = new DelegateCommand(this.SearchCloseCanvas);
            this.SearchPluginContext = viewModel.Flowsheet.GetFlowsheetSearchContext();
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

        #region Public methods

        /// <summary>
        /// Activates a search box inside Simulation Editor
        /// </summary>
        public void ActivateSearch()
        {
            this.ForceSearchActive = false;
            this.ShowSearch = true;
            this.ForceSearchActive = true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Called on "Search Previous" command generated from search box previous button
        /// Will navigate to previous searched graphical object
        /// </summary>
        /// <param name="value">command parameter</param>
        private void SearchPreviousCanvasObject(object value)
        {
            this.PopulateOnGraphicalFlowsheetChange();
            if (this.totalSearchCount > 0)
            {
                this.NavigateToGraphicalObjectOnCanvas(this.SearchPluginContext.GetPreviousItem());
            }
        }

        /// <summary>
        /// called on search next command.
        /// Will navigate to next searched graphical object
        /// </summary>
        /// <param name="value">command parameter</param>
        private void SearchNextCanvasObject(object value)
        {
            this.SearchCanvasObject();
        }

        /// <summary>
        /// Starts search for diagram objects which contain search str in their name or properties values
        /// triggers navigation events
        /// </summary>
        private void SearchCanvasObject()
        {
            this.PopulateOnGraphicalFlowsheetChange();

            // With no hits the command does nothing, which avoids reading an item from an empty
            // list.
            if (this.totalSearchCount > 0)
            {
                this.NavigateToGraphicalObjectOnCanvas(this.SearchPluginContext.GetNextItem());
            }
        }

        /// <summary>
        /// Determines whether this instance can execute next or previous.
        /// </summary>
        /// <param name="value">The value to use when checking if a command can be executed.</param>
        /// <returns>true if the command can be executed; otherwise, false.</returns>
        private bool CanExecuteNextOrPrevious(object value)
        {
            // The null-conditional gives false when there is no context yet, so both commands stay
            // disabled before Initialize.
            return this.SearchPluginContext?.SearchedItems.Count > 0;
        }

        /// <summary>
        /// Stars recursive search for diagram nodes starting with mainFlowsheet
        /// Results will be saved in searchedItems plugin level collection variable
        /// </summary>
        /// <param name="value">search text</param>
        private void PopulateSearchedItems(string value)
        {
            // Hit order: exact name matches, the exact connector, then matches on menu values,
            // then partly matched connectors, all for the current diagram first.
            var nodes = this.mainFlowsheet.GetNodes(value).ToList();
            this.AddItems(nodes, this.currentGraphicalFlowsheetId);
            this.AddExactMatchedConnector(value, this.currentGraphicalFlowsheetId);

            var nodesWithMenu = this.mainFlowsheet.GetNodes(value, true).ToList();
            var partiallyMatchedConnectors = this.mainFlowsheet.GetPartiallyMatchedConnectors(value).ToList();
            this.AddItems(nodesWithMenu, this.currentGraphicalFlowsheetId);
            this.AddItems(partiallyMatchedConnectors, this.currentGraphicalFlowsheetId);

            // The remaining diagrams are visited in a loop in FlowsheetIds order, wrapping around,
            // until the current one comes up again. For ids [null, A, B] with current A, the order
            // is A, B, null.
            string nextFlowsheet = this.SearchPluginContext.FlowsheetIds.GetNextItem(this.currentGraphicalFlowsheetId);
            while (nextFlowsheet != this.currentGraphicalFlowsheetId)
            {
                this.AddItems(nodes, nextFlowsheet);
                this.AddExactMatchedConnector(value, nextFlowsheet);
                this.AddItems(nodesWithMenu, nextFlowsheet);
                this.AddItems(partiallyMatchedConnectors, nextFlowsheet);
                nextFlowsheet = this.SearchPluginContext.FlowsheetIds.GetNextItem(nextFlowsheet);
            }

            this.totalSearchCount = this.SearchPluginContext.SearchedItems.Count;
        }

        /// <summary>
        /// Populate flowsheetIds with ordering
        /// </summary>
        private void PopulateFlowsheetIds()
        {
            // Null stands for the top-level diagram and is always the first id.
            this.SearchPluginContext.FlowsheetIds.Add(null);
            var graphicalFlowsheet = this.mainFlowsheet.GetGraphicalFlowsheets().Select(i => i.ObjectId.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToList();
            if (graphicalFlowsheet.Count > 0)
            {
                this.SearchPluginContext.FlowsheetIds.AddRange(graphicalFlowsheet);
            }
        }

        /// <summary>
        /// Adds the exact matched connector in searched items.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="flowsheetId">The flowsheet identifier.</param>
        private void AddExactMatchedConnector(string value, string flowsheetId)
        {
            // Only the first graphical object of an exactly named connector is taken, and only
            // when it lies on the diagram being collected.
            var graphicalObject = this.mainFlowsheet.Connectors?.GetSimObject(value)?.GraphicalObjects[0];
            if (graphicalObject != null && graphicalObject.OwnerFlowsheetId == flowsheetId)
            {
                this.SearchPluginContext.SearchedItems.Add(graphicalObject);
            }
        }

        /// <summary>
        /// Add nodes to the searched items.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        /// <param name="flowsheetId">The flowsheet identifier.</param>
        private void AddItems(IEnumerable<IGraphicalObject> nodes, string flowsheetId)
        {
            // A null id selects objects with a null or empty owner id, that is, objects on the
            // top-level diagram.
            IEnumerable<IGraphicalObject> resultSet = flowsheetId == null ? nodes.Where(i => string.IsNullOrEmpty(i.OwnerFlowsheetId)) : nodes.Where(i => i.OwnerFlowsheetId == flowsheetId);

            this.SearchPluginContext.SearchedItems.AddRange(resultSet);
        }

        /// <summary>
        /// Triggered when SearchTextBox in simulation editor window loses focus
        /// closes the search
        /// </summary>
        /// <param name="parameter">command parameter</param>
        internal void SearchCloseCanvas(object parameter)
        {
            this.ShowSearch = false;
            OnPropertyChanged(nameof(this.SearchText));
            this.simCanvas.FocusDiagram();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Controls visibility of search box
        /// </summary>
        public bool ShowSearch
        {
            get
            {
                return showSearch;
            }
            set
            {
                // The equality check skips a notification when the value does not change.
                if (showSearch == value)
                {
                    return;
                }
                SetProperty(ref showSearch, value);
            }
        }

        /// <summary>
        /// Search string
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.searchText;
            }
            set
            {
                // Entering the same non-empty text again moves to the next hit, so pressing Enter
                // repeatedly steps through the results.
                if (this.searchText != value)
                {
                    this.searchText = value;
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        this.SearchPluginContext.Reset();
                        this.IsPopulateRequired = true;
                        return;
                    }
                    else
                    {
                        PopulateItems(value);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(this.searchText))
                {
                    this.SearchCanvasObject();
                }
                this.IsPopulateRequired = true;
                OnPropertyChanged(nameof(this.SearchText));
            }
        }

        /// <summary>
        /// populate items if required.
        /// </summary>
        /// <param name="value">search text.</param>
        private void PopulateItems(string value)
        {
            // This is skipped when SearchPlugin hands over text from the shared context, so
            // results built on another canvas are kept.
            if (this.IsPopulateRequired)
            {
                this.SearchPluginContext.Reset();
                PopulateFlowsheetIds();
                PopulateSearchedItems(value);
            }
        }

        /// <summary>
        /// Forces searchTextBox element to gain focus
        /// </summary>
        public bool ForceSearchActive
        {
            get
            {
                return forceSearchActive;
            }
            set
            {
                if (forceSearchActive == value)
                {
                    return;
                }
                SetProperty(ref forceSearchActive, value);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when FlowsheetChangedEvent is called.
        /// passes the current search text to the search context
        /// </summary>
        /// <param name="fsChangedEvent">changedEvent</param>
        private void OnGraphicalFlowsheetChanged(FlowsheetChangedEvent fsChangedEvent)
        {
            // Sending the text to the shared context lets the plugin on the newly shown canvas
            // pick it up through PropertyChanged.
            this.SearchPluginContext.SearchText = this.searchText;
        }
        #endregion

        #region navigation methods

        /// <summary>
        /// get a graphical flowsheet from the main flowsheet based on flowsheet id.
        /// </summary>
        /// <param name="flowsheetId"> flowsheet id.</param>
        /// <returns>a graphical flowsheet.</returns>
        private IGraphicalFlowsheet GetGraphicalFlowsheet(string flowsheetId)
        {
            return this.mainFlowsheet.GetGraphicalFlowsheets().FirstOrDefault(i => i.ObjectId.ToString(System.Globalization.CultureInfo.InvariantCulture) == flowsheetId);
        }

        /// <summary>
        /// triggers navigation to a specified SimObject
        /// </summary>
        /// <param name="graphicalObject">graphicalObject to navigate</param>
        private void NavigateToGraphicalObjectOnCanvas(IGraphicalObject graphicalObject)
        {
            // A null owner id means the top-level diagram, so navigation is given no graphical
            // flowsheet.
            var flowsheet = graphicalObject.OwnerFlowsheetId == null ? null : this.GetGraphicalFlowsheet(graphicalObject.OwnerFlowsheetId);
            // Recording the diagram used means the next step in the same canvas does not rebuild
            // the list.
            this.SearchPluginContext.LastSearchedFlowsheetId = this.currentGraphicalFlowsheetId;
            this.navigationService.Navigate(this.mainFlowsheet.Sim, flowsheet, graphicalObject);
        }

        /// <summary>
        /// PopulateSearchedItems if graphical flowsheet is changed
        /// </summary>
        private void PopulateOnGraphicalFlowsheetChange()
        {
            // When the search moves to another canvas, the list is rebuilt so that hits start from
            // the diagram being viewed.
            if (this.SearchPluginContext.LastSearchedFlowsheetId != this.currentGraphicalFlowsheetId)
            {
                this.SearchPluginContext.LastSearchedFlowsheetId = this.currentGraphicalFlowsheetId;
                this.SearchPluginContext.SearchedItems.Clear();
                this.SearchPluginContext.FlowsheetIds.Clear();
                this.PopulateFlowsheetIds();
                this.PopulateSearchedItems(searchText);
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// dispose method to clear searchedItems and reset appropriate values
        /// </summary>
        public void Dispose()
        {
            this.SearchPluginContext.Reset();
            this.ShowSearch = false;
            this.searchText = string.Empty;

            this.messageBus.Unsubscribe<FlowsheetChangedEvent>(this.OnGraphicalFlowsheetChanged);
        }
        #endregion
    }
}
