/*
 * Ribbon group tagged with a GroupExtension attribute for "tabPreference" and 800. MEF builds it
 * through the importing constructor, which sets the injected PreferencesViewModel as its data
 * context.
 */
using System.ComponentModel.Composition;

using Infragistics.Windows.Ribbon;

using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.ViewModel.MenuBar;

namespace SimCentral.Client.Shell.CanvasBackground
{
    [GroupExtension("tabPreference", 800)]
    public partial class CanvasBackgroundGroupView : RibbonGroup
    {
        [ImportingConstructor]
        public CanvasBackgroundGroupView(PreferencesViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
