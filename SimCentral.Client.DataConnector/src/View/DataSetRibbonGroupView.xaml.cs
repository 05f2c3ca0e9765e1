/*
 * Base ribbon group whose code-behind loads its XAML and then binds it to the injected view model.
 */
namespace SimCentral.Client.DataConnector.View
{
    using SimCentral.Client.DataConnector.ViewModel;

    public partial class DataSetRibbonGroupView : Infragistics.Windows.Ribbon.RibbonGroup
    {
        public DataSetRibbonGroupView(DataSetRibbonGroupViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
