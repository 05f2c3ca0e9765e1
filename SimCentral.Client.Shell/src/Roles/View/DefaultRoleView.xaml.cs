using System.ComponentModel.Composition;
using System.Windows;

using SimCentral.Client.View.Controls;
using SimCentral.Client.ViewModel.Roles;

using Ixvoto.Utilities;

namespace SimCentral.Client.Shell.Roles.View
{
    /// <summary>
    /// Interaction logic for DefaultRoleView.xaml
    /// </summary>
    [Export]
    public partial class DefaultRoleView : CustomWindow
    {
        /// <summary>
        /// Logs construction of this object before calling the base class.
        /// Calls the generated initialize components method.
        /// </summary>
        /// <param name="roleSelectionViewModel">View model for the default role window.</param>
        [ImportingConstructor]
        public DefaultRoleView(RoleSelectionViewModel roleSelectionViewModel)
        {
            // Logged before InitializeComponent so that construction is still recorded if loading
            // the XAML throws.
            DiagnosticUtilities.LogConstruction(this.GetType());
            this.InitializeComponent();

            this.DataContext = roleSelectionViewModel;
        }

        /// <summary>
        /// No DialogResult is set, so ShowDialog returns false for this button and for closing the
        /// window. The chosen role is only on the view model.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
