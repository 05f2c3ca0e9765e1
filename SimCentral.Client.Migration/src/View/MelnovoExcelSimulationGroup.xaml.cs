/*
 * Registers a ribbon group under "Advanced" with the value 110 and binds its XAML to the view
 * model that MEF injects.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.Migration.ViewModel;

namespace SimCentral.Client.Migration.View
{
    [GroupExtension("Advanced", 110)]
    public partial class MelnovoExcelSimulationGroup
    {
        [ImportingConstructor]
        public MelnovoExcelSimulationGroup(MELNOVOExcelSimulationViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
