using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.Shell.View
{
    /// <summary>
    /// TrendWindowLayoutView - set the docked pane to the Trend floating pane in the layout file.
    /// </summary>
    public partial class TrendWindowLayoutView : SplitPane,  IPaneLayoutView
    {
        public TrendWindowLayoutView()
        {
            InitializeComponent();
            var paneManager = ServiceProvider.Instance.GetService<ISharedPaneManagerServices>();
            // Registers this split pane under the key "Trend". The key must match the floating
            // pane name the layout file uses.
            paneManager.InitializeFloatingPane("Trend", this);
        }

        /// <summary>
        /// Exposes the inner TrendChartPane, so that callers place trend content in it rather than
        /// in the split pane itself.
        /// </summary>
        public ContentPane ContentPaneView { get { return TrendChartPane; } }
        public SplitPane SplitPaneView { get { return this; } }
    }
}
