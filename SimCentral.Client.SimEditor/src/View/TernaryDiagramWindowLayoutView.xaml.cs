/*
 * A split pane built from XAML around the ternary phase diagram content pane. It registers itself
 * with the shared pane manager as the floating pane "TernaryPhaseDiagram" and exposes both panes
 * through IThermoDiagramWindowLayoutView.
 */
using System.Windows;
using Ixvoto.Utilities;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// Interaction logic for TernaryDiagramWindowLayoutView.xaml
    /// </summary>
    public partial class TernaryDiagramWindowLayoutView : SimCentral.Client.SimEditor.Interfaces.IThermoDiagramWindowLayoutView,
        SimCentral.Client.IUIServices.IPaneLayoutView
    {
        public TernaryDiagramWindowLayoutView()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, so the named TernaryPhaseDiagramPane already exists.
            DependencyContainer.ServiceProvider.GetService<ISharedPaneManagerServices>().InitializeFloatingPane("TernaryPhaseDiagram", this);
        }

        #region IThermoDiagramWindowLayoutView implementation
        public Infragistics.Windows.DockManager.ContentPane ContentPaneView
        {
            get { return this.TernaryPhaseDiagramPane; }
        }

        public Infragistics.Windows.DockManager.SplitPane SplitPaneView
        {
            get { return this; }
        }

        /// <summary>
        /// A plain stored value; setting it raises no change notification.
        /// </summary>
        public Visibility ThermoDiagramViewVisibility { get; set; }
        #endregion
    }
}
