using SimCentral.Client.View.CopyPaste;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// SearchInSimulationsPlugin class
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SearchInSimulationsPlugin : ISimEditorPlugin, ISimEditorPluginOrder
    {
        /// <summary>
        /// Field for holding attached view model.
        /// </summary>
        private ISimulationEditorDiagramViewModel attachedViewModel;

        /// <summary>
        /// This is assigned in Initialize, and both commands dereference it, so they throw if
        /// invoked before Initialize.
        /// </summary>
        internal SearchInSimulationsPluginViewModel SearchInSimulationsPluginViewModel;

        #region Properties

        /// <summary>
        /// ICommand for plugging on SearchOpen event.
        /// </summary>     
        [GestureCommand(ModifierKeys.Control | ModifierKeys.Shift, KeyStates.Down, Key.F)]
        public ICommand SearchOpenCommand { get; }

        /// <summary>
        /// ICommand for plugging on SearchClose event.
        /// </summary>
        [GestureCommand(ModifierKeys.None, KeyStates.Down, Key.Escape)]
        public ICommand SearchCloseCommand { get; }

        /// <summary>
        /// The order value for this plug-in among the editor plug-ins.
        /// </summary>
        public int Order
        {
            get { return 1; }
        }

        #endregion

        /// <summary>
        /// Constructor instantiates the commands.
        /// </summary>
        [ImportingConstructor]
        public SearchInSimulationsPlugin()
        {
            SearchOpenCommand = new DelegateCommand(delegate
            {
                // Recording that search was opened lets a later canvas for this flowsheet reopen
                // the pane.
                if (SearchInSimulationsPluginViewModel.SearchInSimulationsPluginContext != null)
                    SearchInSimulationsPluginViewModel.SearchInSimulationsPluginContext.IsSearchOpenedOnGraphicalFlowsheet = true;

                SearchInSimulationsPluginViewModel.ShowSearch = true;
                SearchInSimulationsPluginViewModel.ActivateSearch();

            });


            SearchCloseCommand = new DelegateCommand(delegate
            {
                SearchInSimulationsPluginViewModel.SearchCloseCanvas(null);
            });
        }

        /// <summary>
        /// Initializes with model and canvas.
        /// </summary>
        /// <param name="canvas">attaching canvas.</param>
        /// <param name="viewModel">attaching model.</param>
        public void Initialize(SimCentral.Client.SimEditor.View.ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            attachedViewModel = viewModel;
            // Get the plugin for the search pane.
            SearchInSimulationsPluginViewModel = (SearchInSimulationsPluginViewModel)attachedViewModel.Plugins.First(p => p is SearchInSimulationsPluginViewModel);

            // Wire up any data changes needed for the enabling of the search.
            SearchInSimulationsPluginViewModel.SearchInSimulationsPluginContext.PropertyChanged += SearchInSimulationsPluginContextPropertyChanged;

            // If the Search pane was open on the graphical canvas then display it.
            OpenSearchOnSubFlowsheetCanvas(); 
        }

        /// <summary>
        ///  Callback for the propertychanged event of our session context
        /// </summary>
        private void SearchInSimulationsPluginContextPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Implementation of this search only supports one property at the moment.
            switch (e.PropertyName)
            {
                case "SearchText":

                    // The comparison stops echo loops, because setting SearchText from the context
                    // must not cycle back.
                    if (SearchInSimulationsPluginViewModel.SearchText != SearchInSimulationsPluginViewModel.SearchInSimulationsPluginContext.SearchText)
                    {
                        // Since the source is a string, prevent populating the list until it is created.
                        SearchInSimulationsPluginViewModel.IsPopulateRequired = false;

                        // The pane opens on demand, so text typed in the shared context shows the
                        // search even when it is closed.
                        if (!SearchInSimulationsPluginViewModel.ShowSearch)
                        {
                            SearchInSimulationsPluginViewModel.ShowSearch = true;
                            SearchInSimulationsPluginViewModel.ActivateSearch();
                        }

                        // Transfer the current text into the search control.
                        SearchInSimulationsPluginViewModel.SearchText = SearchInSimulationsPluginViewModel.SearchInSimulationsPluginContext.SearchText;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Restores the pane with the saved text when search was left open on the graphical
        /// flowsheet.
        /// </summary>
        private void OpenSearchOnSubFlowsheetCanvas()
        {
            // restore search in subflowsheet
            if (SearchInSimulationsPluginViewModel.SearchInSimulationsPluginContext?.IsSearchOpenedOnGraphicalFlowsheet ?? false)
            {
                SearchInSimulationsPluginViewModel.ShowSearch = true;
                SearchInSimulationsPluginViewModel.SearchText = SearchInSimulationsPluginViewModel.SearchInSimulationsPluginContext.SearchText;
                SearchInSimulationsPluginViewModel.ActivateSearch();
            }
        }

        /// <summary>
        /// Dispose method removes the  events associated and releases the global references.
        /// </summary>
        public void Dispose()
        {
            attachedViewModel = null;
            // The handler is detached before the view model is disposed, because the context
            // outlives this plug-in as a flowsheet extension.
            SearchInSimulationsPluginViewModel.SearchInSimulationsPluginContext.PropertyChanged -= SearchInSimulationsPluginContextPropertyChanged;
            SearchInSimulationsPluginViewModel.Dispose();
        }

        /// <summary>
        /// Display text only, and the GestureCommand attributes define the real keys.
        /// </summary>
        public static string SearchOpenCommandInputGestureHelper { get; } = "Shift|ModifierKeys.Control+F";
        public static string SearchCloseCommandInputGestureHelper { get; } = "Escape";
    }
}
