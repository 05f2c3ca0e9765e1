/*
 * Supplies the Debug ribbon tab, exported through TabExtension with 999 and tagged with the Debug
 * feature id. The tab is bound to DebugRibbonTabViewModel.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Windows.Ribbon;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices.Ribbon;

namespace SimCentral.Client.Shell.Debug
{
    /// <summary>
    /// Interaction logic for DebugRibbonTab.xaml
    /// </summary>
    [TabExtension(999)]
    [ExcludeFromCodeCoverage]
    [SimCentralFeature("Debug")]
    public partial class DebugRibbonTab : RibbonTabItem
    {

        /// <summary>
        /// The injected view model becomes the data context for the tab's bindings.
        /// </summary>
        [ImportingConstructor]
        public DebugRibbonTab(DebugRibbonTabViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
