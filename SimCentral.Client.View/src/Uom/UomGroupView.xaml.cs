namespace SimCentral.Client.View.Uom
{
    using System.ComponentModel.Composition;

    using Infragistics.Windows.Ribbon;

    using SimCentral.Client.IUIServices.Ribbon;
    using SimCentral.Client.ViewModel.Uom;

    /// <summary>
    /// Interaction logic for UomGroupView.xaml: the View tab's Units group. The order value 800 places it before the
    /// canvas and layout groups (900, 1000).
    /// </summary>
    [GroupExtension("tabView", 800)]
    public partial class UomGroupView : RibbonGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UomGroupView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        [ImportingConstructor]
        public UomGroupView(UomGroupViewModel viewModel)
        {
            this.InitializeComponent();

            this.DataContext = viewModel;
        }
    }
}
