/*
 * Ribbon group view, registered through GroupExtension with "tabView" and 1000, that MEF
 * constructs with a LayoutGroupViewModel which becomes its DataContext.
 */
using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.SimEditor.ViewModel.Ribbon;

namespace SimCentral.Client.SimEditor.View.Ribbon
{
    [GroupExtension("tabView", 1000)]
    public partial class LayoutGroupView
    {
        [ImportingConstructor]
        public LayoutGroupView(LayoutGroupViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
