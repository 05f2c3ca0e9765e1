/*
 * A WPF user control exported through MEF as one shared instance, with the injected simulation
 * templates tab view model as its data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SimCentral.Client.ViewModel.SimulationTemplates;

namespace SimCentral.Client.View.SimulationTemplate
{
    [Export, PartCreationPolicy(CreationPolicy.Shared)]
    public partial class SimulationTemplateView : UserControl
    {
        public SimulationTemplateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF builds the view through this constructor; chaining to this() loads the XAML before
        /// DataContext is assigned.
        /// </summary>
        [ImportingConstructor]
        public SimulationTemplateView(SimulationTemplatesTabViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
