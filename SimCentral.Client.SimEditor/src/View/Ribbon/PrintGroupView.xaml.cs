/*
 * Ribbon group view, registered through GroupExtension with "tabPreference" and 900, that MEF
 * constructs with a PrintGroupViewModel set as its DataContext.
 */
using System.ComponentModel.Composition;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.SimEditor.ViewModel.Service.Print;

namespace SimCentral.Client.SimEditor.View.Ribbon
{
    [GroupExtension("tabPreference", 900)]
    public partial class PrintGroupView 
    {
        [ImportingConstructor]
        public PrintGroupView(PrintGroupViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
