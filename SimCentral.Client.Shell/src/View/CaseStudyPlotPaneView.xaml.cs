/*
 * Hosts the case study plot as a split pane that registers itself as the floating pane "CaseStudy"
 * and exposes its inner content pane and itself through IPaneLayoutView. Whenever the content
 * pane's DataContext changes, the current CaseStudyPlotController is disposed. If a view model is
 * present, the controller is replaced by one that drives the chart control for that view model's
 * case study, so at most one controller is alive per pane.
 */
using System.Windows;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.CaseStudy;

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    ///     Interaction logic for CaseStudyPlotPaneView.xaml
    /// </summary>
    public partial class CaseStudyPlotPaneView : SplitPane, IPaneLayoutView
    {
        #region private members
        /// <summary>
        /// Null until the content pane gets a DataContext, and set back to null after the
        /// DataContext is cleared.
        /// </summary>
        CaseStudyPlotController caseStudyPlotController;
        #endregion

        public CaseStudyPlotPaneView()
        {
            InitializeComponent();
            var serviceProvider = ServiceProvider.Instance;
            var paneManagerServices = ServiceProvider.GetService<ISharedPaneManagerServices>(serviceProvider);
            paneManagerServices.InitializeFloatingPane("CaseStudy", this);
            
            ContentPaneView.DataContextChanged += this.ContentPaneViewDataContextChanged;
        }

        private void ContentPaneViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.ContentPaneView.DataContext != null)
            {
                // The cast throws InvalidCastException for any non-null DataContext that is not a
                // CaseStudyPlotPaneViewModel.
                ICaseStudy _caseStudy = ((CaseStudyPlotPaneViewModel)this.ContentPaneView.DataContext).CaseStudy;
                // The old controller is disposed before the new one is built, so two controllers
                // never drive the same chart control at once.
                this.caseStudyPlotController?.Dispose();
                this.caseStudyPlotController = new CaseStudyPlotController(this.CaseStudyPlotView.ChartControl, _caseStudy);
            }
            else
            {
                this.caseStudyPlotController?.Dispose();
                this.caseStudyPlotController = null;
            }
        }

        #region IPaneLayoutView members

        public ContentPane ContentPaneView
        {
            get { return CaseStudyChartPane; }
        }

        public SplitPane SplitPaneView
        {
            get { return this; }
        }

        #endregion
    }
}
