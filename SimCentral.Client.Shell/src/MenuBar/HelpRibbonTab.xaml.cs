/*
 * Ribbon tab registered through TabExtension whose view binds to the shared HelpMenuViewModel that
 * MEF injects.
 */
using System.ComponentModel.Composition;
using SimCentral.Client.IUIServices.Ribbon;

namespace SimCentral.Client.Shell.MenuBar
{
    [TabExtension(1000)]
    public partial class HelpRibbonTab
    {
        [ImportingConstructor]
        public HelpRibbonTab(HelpMenuViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
