/*
 * Ribbon tab whose XAML content binds to the injected tab view model. The MEF importing
 * constructor loads the XAML and then sets that view model as the DataContext.
 */
using System.ComponentModel.Composition;
using Infragistics.Windows.Ribbon;
using SimCentral.Client.ObveRo.ViewModel;
using SimCentral.Client.IUIServices.Ribbon;

namespace SimCentral.Client.ObveRo.View
{
    /// <summary>
    /// Interaction logic for MelnovoRibbonTab.xaml
    /// </summary>
    [TabExtension(900)]
    public partial class MelnovoRibbonTab : RibbonTabItem
    {
        [ImportingConstructor]
        public MelnovoRibbonTab(MelnovoRibbonTabViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
