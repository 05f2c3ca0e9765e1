/*
 * Ribbon group whose XAML controls bind to the export-cases view model. MEF supplies that shared
 * view model through the importing constructor, which loads the XAML and then makes the view model
 * the DataContext.
 */
using System.ComponentModel.Composition;
using Infragistics.Windows.Ribbon;
using SimCentral.Client.ObveRo.ViewModel;
using SimCentral.Client.IUIServices.Ribbon;

namespace SimCentral.Client.ObveRo.View
{
    /// <summary>
    /// Interaction logic for MelnovoExportCasesGroup.xaml
    /// </summary>
    [GroupExtension("MELNOVO", 500)]
    public partial class MelnovoExportCasesGroup : RibbonGroup
    {
        [ImportingConstructor]
        public MelnovoExportCasesGroup(MELNOVOExportCasesViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
