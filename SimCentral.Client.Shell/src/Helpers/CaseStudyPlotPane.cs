/*
 * Provides the shared, MEF-exported "CaseStudy" pane kind, which shows plots for case study
 * objects in docked panes. The constructor sets the default plot layout and pane name and then
 * builds the layout helper. Each view and its content pane are named from the object's primary key
 * with the helper's prefixes, and that same content name is recomputed to find an open pane. The
 * view model wraps the case study and the monitoring service and is disposed when the pane is
 * cleaned up.
 */
namespace SimCentral.Client.Shell.Helpers
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using DataServices.Interfaces;
    using DataServices.DataModel.IDataAndIBrowseAttributes;
    using View;
    using ViewModel;
    using Client.ViewModel.CaseStudy;
    using ViewModel.Utilities;
    using IUIServices;
    using IUIServices.UILayout;
    using Shared.Utilities;
    using Infragistics.Windows.DockManager;

    [BasePaneExport("CaseStudy")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CaseStudyPlotPane : BasePane
    {
        private readonly IMonitoringService monitoringService;

        [ImportingConstructor]
        public CaseStudyPlotPane(XamDockManager dockManager, IMonitoringService monitoringService)
            : base(dockManager)
        {
            this.DefaultLayout = DefaultLayouts.DefaultPlotLayout;
            this.DefaultPaneName = "CaseStudy";
            // SetLayoutInstance reads DefaultPaneName and DefaultLayout, so both are assigned
            // first.
            this.SetLayoutInstance();
            this.monitoringService = monitoringService;
        }

        public override bool IsSimulationPane => false;

        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // Both names derive from PrimaryKey; GetPane recomputes the content pane name to find
            // this pane, and UpdatePaneName in the base rebuilds both when the key changes.
            CaseStudyPlotPaneView view = new CaseStudyPlotPaneView
            {
                Name = this.LayoutHelper.DefaultSplitPanePrefix.GetSplitPaneName(selectedModel.PrimaryKey)
            };

            view.ContentPaneView.Name =
                this.LayoutHelper.DefaultPanePrefix.GetContentPaneName(selectedModel.PrimaryKey);

            return view;
        }

        protected override void InitializeView(
            ISimObject selectedModel,
            IPaneLayoutView view,
            bool switchViewFlag)
        {
            // The casts throw InvalidCastException for a view of another type or a model that is
            // not an ICaseStudy.
            var paneView = (CaseStudyPlotPaneView)view;
            CaseStudyPlotPaneViewModel vm = new CaseStudyPlotPaneViewModel(
                (ICaseStudy)selectedModel,
                this.monitoringService);
            paneView.ContentPaneView.DataContext = vm;
        }

        protected internal override void CleanupDataModel(ContentPane contentPane)
        {
            ((CaseStudyPlotPaneViewModel)contentPane.DataContext).Dispose();

            // Clearing the context after Dispose makes GetSimObjectFromPane return null for this
            // pane from then on.
            contentPane.DataContext = null;
        }

        // ReSharper disable once UnusedMember.Global
        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // Yields null for a pane whose data context is missing or of another type.
            return (contentPane.DataContext as CaseStudyPlotPaneViewModel)?.CaseStudy;
        }

        // ReSharper disable once UnusedMethodReturnValue.Global
        public override IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject)
        {
            // Matches by reference, not by Equals as the base does.
            return this.OpenPanes
                .Where(pane => CheckEquality(simObject, pane))
                .ToList();
        }

        public override ContentPane GetPane(
            ISimObject model,
            bool booleanFlag,
            IDictionary<string, string> extendedData = null)
        {
            // The flag and extended data are not used; a null result makes ActivatePane return
            // false.
            var name = this.LayoutHelper.DefaultPanePrefix.GetContentPaneName( model.PrimaryKey);
            return this.OpenPanes.FirstOrDefault(pane => pane != null && pane.Name == name);
        }

        private static bool CheckEquality(ISimObject simObject, FrameworkElement pane)
        {
            // Casts directly, so a pane without this view model as its data context throws; == on
            // the interface type compares references.
            ICaseStudy studyInPane = ((CaseStudyPlotPaneViewModel)pane.DataContext).CaseStudy;

            return studyInPane == simObject;
        }
    }
}
