using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.ModelLibrary;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Shell.Helpers
{
    /// <summary>
    /// Shared MEF part: one instance serves every model editor pane, so state held here is common
    /// to all models.
    /// </summary>
    [BasePaneExport("ModelEditor")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ModelEditorPane : BasePane
    {
        #region Fields

        private readonly Lazy<LibraryViewModelMethods> libraryViewModelMethods;
        private readonly IViewFactory viewFactory;
        private readonly IModelEditorLayoutView baseModelEditorPane;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelEditorPane" /> class.
        /// </summary>
        /// <param name="dockManager">The dock manager.</param>
        /// <param name="libraryViewModelMethods">The libraryViewModelMethods</param>
        /// <param name="viewFactory">The viewFactory</param>
        [ImportingConstructor]
        public ModelEditorPane(XamDockManager dockManager, Lazy<LibraryViewModelMethods> libraryViewModelMethods, IViewFactory viewFactory)
            : base(dockManager)
        {
            this.libraryViewModelMethods = libraryViewModelMethods;
            this.viewFactory = viewFactory;

            DefaultLayout = DefaultLayouts.DefaultModelEditorLayout;
            DefaultPaneName = "ModelEditor";
            SetLayoutInstance();

            // The split pane from the loaded layout, if present, is kept as a reusable host; the
            // cast throws if a pane with that name exists but is not an IModelEditorLayoutView.
            var existingModelEditorPane = MainViewDocManager.Panes.FirstOrDefault(pane => pane.Name == "ModelEditorSplitPane");
            baseModelEditorPane = (IModelEditorLayoutView)existingModelEditorPane;
        }

        #endregion Constructor

        #region Properties

        public override bool IsSimulationPane { get { return false; } }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Creates an instance of IModelEditorLayoutView which contains the IModelEditorView in a ContentPane
        /// </summary>
        /// <param name="selectedModel">The selected Model for which the ModelEditorView has to be created</param>
        /// <returns>Returns an IModelEditorLayoutView instance</returns>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            var modelEditorPane = baseModelEditorPane;
            // The layout's own pane is reused only while it is collapsed, meaning nothing is shown
            // in it; once visible, each further model gets a freshly created editor view.
            if (modelEditorPane == null || modelEditorPane.ContentPaneView.Visibility != Visibility.Collapsed)
            {
                modelEditorPane = viewFactory.CreateModelEditorView(LayoutHelper.DefaultSplitPanePrefix,
                    LayoutHelper.DefaultPanePrefix, selectedModel);
            }

            return modelEditorPane;
        }

        protected override void UpdatePaneName(ISimObject model, IPaneLayoutView view)
        {
            view.ContentPaneView.Header = PaneManagerUtilities.GetPaneName(model);
        }

        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            // The DataContext is cleared before the view model is rebuilt so bindings never see
            // the old model's view model mixed with the new one.
            var modelEditorPane = (IModelEditorLayoutView)view;
            modelEditorPane.ContentPaneView.DataContext = null;
            CreateOrAssignViewModel(selectedModel, modelEditorPane);
            // The pane takes the DataContext that CreateOrAssignViewModel just placed on the inner
            // editor view, so this must run after that call.
            modelEditorPane.ContentPaneView.DataContext = modelEditorPane.ModelEditorView.DataContext;
            modelEditorPane.ContentPaneView.Header = PaneManagerUtilities.GetPaneName(selectedModel);
            // Reused layout panes start collapsed; making them visible and enabled here is what
            // marks them as in use for CreateView.
            modelEditorPane.ContentPaneView.Visibility = Visibility.Visible;
            modelEditorPane.ContentPaneView.IsEnabled = true;
        }

        /// <summary>
        /// Creates or assigns an IEditorViewModel to the IModelEditorView
        /// </summary>
        /// <param name="selectedModel">Selected Model</param>
        /// <param name="view">View to which the ModelEditorViewModel has to be assigned</param>
        private void CreateOrAssignViewModel(ISimObject selectedModel, IModelEditorLayoutView view)
        {
            // This replaces the editor view's DataContext with a new view model; the cached
            // expander state below is then copied onto that new one.
            libraryViewModelMethods.Value.CreateEditorViewModel(selectedModel, view.ModelEditorView);
            // The cast assumes every model passed here also implements IDataExtension; any other
            // model throws InvalidCastException.
            IDataExtension dataExtension = (IDataExtension)selectedModel;
            IExpanderProperties cachedEditorViewModelBase = dataExtension.GetExtension<IExpanderProperties>();
            if (cachedEditorViewModelBase != null)
            {
                // Restores which editor sections were expanded or loaded the last time this model
                // was opened; on first opening there is no cache and the view model keeps its
                // defaults.
                SetExpandedFromCache(view.ModelEditorView, cachedEditorViewModelBase);
            }

            // The current view model is stored as the cache, so the next opening of this model
            // copies its flags, including any changes the user makes meanwhile.
            dataExtension.AddExtension((IExpanderProperties)view.ModelEditorView.DataContext);
        }

        /// <summary>
        /// Sets the model editor view model expanded setting from cache
        /// </summary>
        /// <param name="modelEditorView">The model editor view</param>
        /// <param name="editorViewModelBase">The view model from cache</param>
        private static void SetExpandedFromCache(IModelEditorView modelEditorView, IExpanderProperties editorViewModelBase)
        {
            // Each Expanded flag is copied with its matching Loaded flag, so a section that was
            // open comes back open with its loaded state intact.
            IExpanderProperties newEditorViewModelBase = (IExpanderProperties)modelEditorView.DataContext;
            newEditorViewModelBase.IsGeneralExpanded = editorViewModelBase.IsGeneralExpanded;
            newEditorViewModelBase.IsConditionDataExpanded = editorViewModelBase.IsConditionDataExpanded;
            newEditorViewModelBase.IsConditionDataLoaded = editorViewModelBase.IsConditionDataLoaded;
            newEditorViewModelBase.IsConnectionDataExpanded = editorViewModelBase.IsConnectionDataExpanded;
            newEditorViewModelBase.IsConnectionDataLoaded = editorViewModelBase.IsConnectionDataLoaded;
            newEditorViewModelBase.IsEquationDataExpanded = editorViewModelBase.IsEquationDataExpanded;
            newEditorViewModelBase.IsEquationDataLoaded = editorViewModelBase.IsEquationDataLoaded;
            newEditorViewModelBase.IsExternalDataExpanded = editorViewModelBase.IsExternalDataExpanded;
            newEditorViewModelBase.IsExternalDataLoaded = editorViewModelBase.IsExternalDataLoaded;
            newEditorViewModelBase.IsIconDataExpanded = editorViewModelBase.IsIconDataExpanded;
            newEditorViewModelBase.IsIconDataLoaded = editorViewModelBase.IsIconDataLoaded;
            newEditorViewModelBase.IsModelDataExpanded = editorViewModelBase.IsModelDataExpanded;
            newEditorViewModelBase.IsModelDataLoaded = editorViewModelBase.IsModelDataLoaded;
            newEditorViewModelBase.IsParameterDataExpanded = editorViewModelBase.IsParameterDataExpanded;
            newEditorViewModelBase.IsParameterDataLoaded = editorViewModelBase.IsParameterDataLoaded;
            newEditorViewModelBase.IsPortDataExpanded = editorViewModelBase.IsPortDataExpanded;
            newEditorViewModelBase.IsPortDataLoaded = editorViewModelBase.IsPortDataLoaded;
            newEditorViewModelBase.IsVariableDataExpanded = editorViewModelBase.IsVariableDataExpanded;
            newEditorViewModelBase.IsVariableDataLoaded = editorViewModelBase.IsVariableDataLoaded;
            newEditorViewModelBase.IsCustomMessageDataExpanded = editorViewModelBase.IsCustomMessageDataExpanded;
            newEditorViewModelBase.IsCustomMessageDataLoaded = editorViewModelBase.IsCustomMessageDataLoaded;
            newEditorViewModelBase.IsGroupDataExpanded = editorViewModelBase.IsGroupDataExpanded;
            newEditorViewModelBase.IsGroupDataLoaded = editorViewModelBase.IsGroupDataLoaded;
        }

        /// <summary>
        /// Searches the Pane by model from all the ContentPanes of open Panes
        /// </summary>
        /// <param name="model">The model for which the pane is to be searched</param>
        /// <returns>The Pane which contains the Pane with the ModelEditorView else null</returns>
        public override ContentPane GetPane(ISimObject model, bool booleanFlag, IDictionary<string, string> extendedData = null)
        {
            // Panes are matched by header text, so two models that produce the same pane name
            // resolve to the first open pane; a pane with a null Header throws.
            return OpenPanes.FirstOrDefault(pane => pane != null && pane.Header.ToString().Equals(PaneManagerUtilities.GetPaneName(model), StringComparison.Ordinal));
        }

        protected internal override void CleanupDataModel(ContentPane contentPane)
        {
            // Only the layout's own pane may be hidden on close; other editor panes are not
            // hidden. baseModelEditorPane is null when the layout had no "ModelEditorSplitPane",
            // and then no pane is hidden.
            CanHide = Equals(baseModelEditorPane?.ContentPaneView, contentPane);
        }

        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            var editorViewModel = (EditorViewModelBase)contentPane.DataContext;
            return editorViewModel?.GraphicalTemplate;
        }

        public override IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject)
        {
            Collection<ContentPane> containerPanes = new Collection<ContentPane>();
            // A model maps to at most one editor pane here, so the result holds zero or one item.
            ContentPane tempPane = this.GetPane(simObject, true);
            if (tempPane != null)
            {
                containerPanes.Add(tempPane);
            }
            return containerPanes;
        }

        public override IReadOnlyCollection<ContentPane> GetPanesByName(string name)
        {
            //Under Model Editor each pane is one-to-one ale with each model so we need a pane whose name starts of with the string which we are searching for.

            return OpenPanes.Where(pane => pane != null && pane.Header.ToString().StartsWith(name, StringComparison.Ordinal)).ToList();
        }

        public override bool HasPane(ContentPane cPane)
        {
            // The layout's own pane counts as belonging here even when it is not among OpenPanes.
            return OpenPanes.Contains(cPane) || Equals(baseModelEditorPane?.ContentPaneView, cPane);
        }

        #endregion Methods
    }
}
