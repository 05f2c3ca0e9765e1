/*
 * Split pane for the profile window that builds its XAML, registers itself with the shared pane
 * manager service as the floating pane named "Profile", and exposes its chart content pane and
 * itself as the layout's panes.
 */
using System.Windows;
using Infragistics.Windows.DockManager;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.Shell.View
{
  public partial class ProfileWindowLayoutView : SplitPane, IPaneLayoutView
  {
    public ProfileWindowLayoutView()
    {
      this.InitializeComponent();
      ServiceProvider.Instance.GetService<ISharedPaneManagerServices>().InitializeFloatingPane("Profile", this);
    }

    public ContentPane ContentPaneView
    {
      get { return PlotChartPane; }
    }

    public Infragistics.Windows.DockManager.SplitPane SplitPaneView
    {
      get { return this; }
    }
  }
}
