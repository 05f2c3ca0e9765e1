/*
 * Ribbon group whose XAML controls bind to the simulation-data view model. MEF injects the view
 * model through the importing constructor, which loads the XAML and then assigns it as
 * DataContext.
 */
using System.ComponentModel.Composition;
using Infragistics.Windows.Ribbon;
using SimCentral.Client.ObveRo.ViewModel;
using SimCentral.Client.IUIServices.Ribbon;

namespace SimCentral.Client.ObveRo.View
{
    /// <summary>
    /// Interaction logic for MelnovoSimulationDataGroup.xaml
    /// </summary>
    [GroupExtension("MELNOVO", 1000)]
    public partial class MelnovoSimulationDataGroup : RibbonGroup
    {
        [ImportingConstructor]
        public MelnovoSimulationDataGroup(MELNOVOSimulationDataViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
