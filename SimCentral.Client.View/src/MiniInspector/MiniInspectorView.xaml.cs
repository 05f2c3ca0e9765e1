using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.View.MiniInspector
{
    /// <summary>
    /// The mini inspector as a pane of the shell (047's MiniInspectorPane names it and sets the content pane's data
    /// context to the model's mini inspector view model): its grid of the model's variables and parameters.
    /// </summary>
    public partial class MiniInspectorView : SplitPane, IPaneLayoutView
    {
        public MiniInspectorView()
        {
            InitializeComponent();
            // Registered as a floating pane under the pane manager's key, as the property inspector's layout view is.
            ServiceProvider.Instance.GetService<ISharedPaneManagerServices>().InitializeFloatingPane("MiniInspector", this);
        }

        public ContentPane ContentPaneView => MiniPiPane;

        public SplitPane SplitPaneView => this;
    }
}
