/*
 * A split pane built from XAML that exposes its content pane and itself through
 * IThermoDiagramWindowLayoutView; unlike the ternary layout it registers no floating pane.
 */
using System.Windows;
using Ixvoto.Utilities;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// Interaction logic for ThermoDiagramWindowLayoutView.xaml
    /// </summary>
    public partial class ThermoDiagramWindowLayoutView: SimCentral.Client.SimEditor.Interfaces.IThermoDiagramWindowLayoutView,
        SimCentral.Client.IUIServices.IPaneLayoutView
    {
        public ThermoDiagramWindowLayoutView()
        {
            InitializeComponent();
        }

        #region IThermoDiagramWindowLayoutView implementation
        public Infragistics.Windows.DockManager.ContentPane ContentPaneView
        {
            get { return this.ContentPane; }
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
