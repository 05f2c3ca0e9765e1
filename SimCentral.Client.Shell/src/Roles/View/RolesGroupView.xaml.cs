/*
 * A ribbon group for the tabPreference tab, created through its importing constructor with the
 * preferences view model it binds to.
 */
using Infragistics.Windows.Ribbon;
using System.ComponentModel.Composition;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.ViewModel.MenuBar;

namespace SimCentral.Client.Shell.Roles.View
{
    [GroupExtension("tabPreference", 500)]
    public partial class RolesGroupView : RibbonGroup
    {
        [ImportingConstructor]
        public RolesGroupView(PreferencesViewModel viewModel)
        {
            this.InitializeComponent();
            // Controls declared in the XAML inherit this context, so their bindings resolve
            // against the view model.
            this.DataContext = viewModel;
        }
    }
}
