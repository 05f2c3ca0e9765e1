namespace SimCentral.Client.Shell.Helpers
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using Infragistics.Windows.DockManager;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.Shared.Utilities;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Client.ViewModel.ThermoDiagrams;
    using SimCentral.Client.Shell.View;

    /// <summary>
    /// Temperature Dependent Plot Pane
    /// </summary>
    [BasePaneExport("TemperatureDependentPlot")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TemperatureDependentPlotPane : BasePane
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemperatureDependentPlotPane"/> class.
        /// </summary>
        /// <param name="dockManager">The dock manager.</param>
        /// <param name="monitoringService">Monitoring Service</param>
        [ImportingConstructor]
        public TemperatureDependentPlotPane(
            XamDockManager dockManager,
            IMonitoringService monitoringService)
            : base(dockManager)
        {
            // Pane name and layout are set before SetLayoutInstance, which presumably reads them;
            // reordering would load the layout with unset values.
            DefaultLayout = DefaultLayouts.DefaultPlotLayout;
            DefaultPaneName = "TemperatureDependentPlot";
            SetLayoutInstance();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a Simulation Pane
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is simulation pane; otherwise, <c>false</c>.
        /// </value>
        public override bool IsSimulationPane => false;

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <param name="selectedModel">The selected model.</param>
        /// <returns>
        /// Pane view
        /// </returns>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // The split pane and its chart pane are both named from the model's primary key, so
            // one model maps to exactly one pair of names.
            var view = new TemperatureDependantPlotPaneView()
            {
                Name = PaneManagerUtilities.GetSplitPaneName(LayoutHelper.DefaultSplitPanePrefix, selectedModel.PrimaryKey)
            };

            // GetPane finds the pane by this exact name, so both methods must build it with the
            // same prefix and key.
            view.ThermoDiagramChartPane.Name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, selectedModel.PrimaryKey);
            return view;
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        /// <param name="selectedModel">The selected model.</param>
        /// <param name="view">The view.</param>
        /// <param name="switchViewFlag">if set to <c>true</c> [switch view flag].</param>
        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            // The hard casts assume the view came from CreateView here and the model is an
            // IFluidType; anything else throws InvalidCastException.
            var paneLayoutView = (TemperatureDependantPlotPaneView)view;
            var ppvm = new TemperatureDependantPlotPaneViewModel((IFluidType)selectedModel);
            paneLayoutView.ThermoDiagramChartPane.DataContext = ppvm;
        }

        /// <summary>
        /// Cleanups the data model.
        /// </summary>
        /// <param name="contentPane">The content pane.</param>
        protected internal override void CleanupDataModel(ContentPane contentPane)
        {
            // Dropping the data context releases the view model, and GetSimObjectFromPane then
            // yields null for this pane.
            contentPane.DataContext = null;
        }

        /// <summary>
        /// Gets the sim object for pane.
        /// </summary>
        /// <param name="contentPane">Content Pane</param>
        /// <returns>Sim Object</returns>
        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // Uses the null-conditional operator so a pane whose data context was already cleared
            // gives null instead of throwing.
            var viewModel = (TemperatureDependantPlotPaneViewModel)contentPane.DataContext;
            return viewModel?.FluidType;
        }

        /// <summary>
        /// Gets the pane for simulation object.
        /// </summary>
        /// <param name="simObject">Simulation Object</param>
        /// <returns>List of Content Pane</returns>
        public override IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject)
        {
            // Matching is by reference, not by key, so an equal but separate fluid instance is not
            // found. The list is copied so callers can close panes while iterating.
            return OpenPanes.Where(pane => CheckEquality(simObject, pane)).ToList();
        }

        /// <summary>
        /// Gets the pane for the specified simulation object.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="booleanFlag">if set to <c>true</c> [Boolean flag].</param>
        /// <param name="extendedData">Any other inputs needed</param>
        /// <returns>
        /// Pane View.
        /// </returns>
        public override ContentPane GetPane(ISimObject model, bool booleanFlag, IDictionary<string, string> extendedData = null)
        {
            var name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, model.PrimaryKey);
            // Lookup is by the name assigned in CreateView; no open pane for the key gives null.
            return OpenPanes.FirstOrDefault(pane => pane != null && pane.Name == name);
        }

        private static bool CheckEquality(ISimObject simObject, FrameworkElement pane)
        {
            // Unlike GetSimObjectFromPane this casts without a null check, so a pane whose data
            // context was cleared throws here.
            return ReferenceEquals(((TemperatureDependantPlotPaneViewModel)pane.DataContext).FluidType, simObject);
        }
    }
}
