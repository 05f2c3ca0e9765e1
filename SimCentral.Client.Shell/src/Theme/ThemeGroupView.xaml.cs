/*
 * Ribbon group for the "tabPreference" tab that sets the imported PreferencesViewModel as its
 * DataContext once the XAML is loaded.
 */
using System.ComponentModel.Composition;
using System.Windows;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.ViewModel.MenuBar;

namespace SimCentral.Client.Shell.Theme
{
    [GroupExtension("tabPreference", 700)]
    public partial class ThemeGroupView
    {
        [ImportingConstructor]
        public ThemeGroupView(PreferencesViewModel viewModel)
        {
            this.InitializeComponent();

            this.DataContext = viewModel;
        }
    }
}
