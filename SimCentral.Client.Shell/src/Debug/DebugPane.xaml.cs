/*
 * Hosts the debug pane as a floating dockable pane tagged with the Debug feature id. Its XAML is
 * bound to DebugPaneViewModel.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices.UILayout;
using Infragistics.Windows.DockManager;

namespace SimCentral.Client.Shell.Debug
{
    /// <summary>
    /// Interaction logic for DebugPane.xaml
    /// </summary>
    [ExportSimplePane("DebugPane", "PaneTitle", InitialPaneLocation.DockableFloating, HeaderAsBindingNotValue = true)]
    [ExcludeFromCodeCoverage]
    [SimCentralFeature("Debug")]
    public partial class DebugPane : UserControl
    {
        /// <summary>
        /// The view model comes from composition and becomes the data context for every binding in
        /// the XAML.
        /// </summary>
        [ImportingConstructor]
        public DebugPane(DebugPaneViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
