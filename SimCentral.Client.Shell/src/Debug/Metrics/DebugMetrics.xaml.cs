/*
 * Hosts the debug metrics pane. As a shared part, it is built once and binds its XAML to the
 * shared DebugMetricsViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.Shell.Debug.Metrics
{
    /// <summary>
    /// Interaction logic for DebugMetrics.xaml
    /// </summary>
    [ExportSimplePane("DebugMetrics", InitialPaneLocation.DockableFloating)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class DebugMetrics : UserControl
    {
        [ImportingConstructor]
        public DebugMetrics(DebugMetricsViewModel viewModel)
        {
            this.InitializeComponent();
            // Makes the view model the binding source for the XAML.
            this.DataContext = viewModel;
        }
    }
}
