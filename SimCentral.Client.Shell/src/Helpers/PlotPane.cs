/*
 * Abstract base for panes that show a plot, with one pane per plotted object. Each pane's
 * DataContext is expected to be an IPlotWindowViewModel. Panes are found by a content-pane name
 * built from the object's primary key, or by comparing the plot in their view model with a given
 * object. Closing a pane disposes its view model.
 */
using System.Collections.Generic;
using System.Windows;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.ViewModel.Trends;

namespace SimCentral.Client.Shell.Helpers
{
    public abstract class PlotPane : BasePane
    {
        #region Fields

        /// <summary>
        /// Shared with derived panes, which pass it to the plot view models they create.
        /// </summary>
        protected readonly IMonitoringService MonitoringService;

        #endregion Fields

        #region Constructor

        protected PlotPane(XamDockManager dockManager, IMonitoringService monitoringService)
            : base(dockManager)
        {
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));

            MonitoringService = monitoringService;
        }

        #endregion Constructor

        #region Properties

        public override bool IsSimulationPane => true;

        #endregion Properties

        #region Methods

        public override ContentPane GetPane(ISimObject model, bool booleanFlag, IDictionary<string, string> extendedData = null)
        {
            // The name comes from the default pane prefix and the model's primary key, so it
            // matches only if the derived CreateView gave the content pane a name built the same
            // way.
            string paneName = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, model.PrimaryKey);

            foreach (ContentPane pane in OpenPanes)
            {
                // The null-conditional skips null entries, and the first pane whose name matches
                // is returned.
                if (pane?.Name == paneName)
                {
                    return pane;
                }
            }

            return null;
        }

        /// <summary>
        /// Requires the pane's DataContext to be an IPlotWindowViewModel, which is disposed here;
        /// derived panes that override this should call the base.
        /// </summary>
        protected internal override void CleanupDataModel(ContentPane contentPane)
        {
            ((IPlotWindowViewModel)contentPane.DataContext).Dispose();
        }

        /// <summary>
        /// Collects every open pane that CheckEquality accepts; the list is empty when none match.
        /// </summary>
        public override IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject)
        {
            List<ContentPane> trendPaneContainers = new List<ContentPane>();
            foreach (var pane in this.OpenPanes)
            {
                if (this.CheckEquality(simObject, pane))
                {
                    trendPaneContainers.Add(pane);
                }
            }

            return trendPaneContainers;
        }

        /// <summary>
        /// Virtual so derived panes can change matching; for a simulation, a pane matches when its
        /// plot is owned by the simulation's main flowsheet, so every plot of that simulation is
        /// returned; otherwise the plot is compared by reference to the object.
        /// </summary>
        public virtual bool CheckEquality(ISimObject simObject, FrameworkElement pane)
        {
            if (simObject is ISimulation simulation)
            {
                return ((IPlotWindowViewModel)pane.DataContext).Plot.Owner == simulation.MainFlowsheet;
            }

            return ((IPlotWindowViewModel)pane.DataContext).Plot == simObject;
        }

        #endregion Methods
    }
}
