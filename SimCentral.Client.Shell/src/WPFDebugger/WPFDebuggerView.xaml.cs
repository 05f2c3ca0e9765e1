/*
 * Ribbon group for the WPF debugging feature; its only code-behind work is binding its XAML to the
 * injected shared WPFDebuggerViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Infragistics.Windows.Ribbon;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices.Ribbon;

namespace SimCentral.Client.Shell.WPFDebugger
{
    [SimCentralFeature("WPFDebugger")]
    [GroupExtension("DebugTag", 900)]
    public partial class WPFDebuggerView : RibbonGroup
    {
        [ImportingConstructor]
        public WPFDebuggerView(WPFDebuggerViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
