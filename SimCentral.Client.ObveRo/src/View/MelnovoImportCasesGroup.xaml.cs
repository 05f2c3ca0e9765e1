/*
 * Ribbon group whose XAML controls bind to the import-cases view model. MEF injects the shared
 * instance through the importing constructor, which loads the XAML and then assigns the view model
 * as DataContext.
 */
using System.ComponentModel.Composition;
using Infragistics.Windows.Ribbon;
using SimCentral.Client.ObveRo.ViewModel;
using SimCentral.Client.IUIServices.Ribbon;

namespace SimCentral.Client.ObveRo.View
{
    /// <summary>
    /// Interaction logic for MelnovoImportCasesGroup.xaml
    /// </summary>
    [GroupExtension("MELNOVO", 900)]
    public partial class MelnovoImportCasesGroup : RibbonGroup
    {
        [ImportingConstructor]
        public MelnovoImportCasesGroup(MELNOVOImportCasesViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
