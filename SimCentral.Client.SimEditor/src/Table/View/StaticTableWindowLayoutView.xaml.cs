/*
 * Hosts the static table in a floating split pane. When it is built, it fetches the shared pane
 * manager from the service container and hands itself to that manager's floating-pane setup under
 * the name "StaticTable". The layout contract then reads the view's content pane, and reads the
 * view itself as the split pane.
 */
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.SimEditor.Table.View
{
    /// <summary>
    /// Interaction logic for StaticTableWindowLayoutView.xaml
    /// </summary>
    public partial class StaticTableWindowLayoutView : IPaneLayoutView
    {
        public StaticTableWindowLayoutView()
        {
            InitializeComponent();

            var serviceProvider = ServiceProvider.Instance.GetService<ISharedPaneManagerServices>();

            serviceProvider.InitializeFloatingPane("StaticTable", this);
        }

        #region IPaneLayoutView Members

        public Infragistics.Windows.DockManager.ContentPane ContentPaneView
        {
            get { return this.StaticTablePane; }
        }

        public Infragistics.Windows.DockManager.SplitPane SplitPaneView
        {
            get { return this; }
        }

        #endregion
    }
}
