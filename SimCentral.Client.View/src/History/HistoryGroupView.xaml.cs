namespace SimCentral.Client.View.History
{
    using System.ComponentModel.Composition;

    using Infragistics.Windows.Ribbon;

    using Ixvoto.Utilities;

    using IUIServices.Ribbon;

    using SimCentral.Client.ViewModel.History;

    /// <summary>
    /// Interaction logic for HistoryGroupView.xaml
    /// </summary>
    public partial class HistoryGroupView : RibbonGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryGroupView"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public HistoryGroupView(HistoryGroupViewModel viewModel)
        {
            // DataContext is set after InitializeComponent so bindings declared in the XAML
            // resolve against the supplied view model.
            this.InitializeComponent();

            this.DataContext = viewModel;
        }
    }

    /// <summary>
    /// The Dynamics History Group view.
    /// </summary>
    [GroupExtension("tabDynamics", 950)]
    public class DynamicsHistoryGroupView : HistoryGroupView
    {
        /// <summary>
        /// Initializes a new instance of the DynamicsHistoryGroupView class.
        /// </summary>
        /// <param name="viewModel">
        /// The view model.
        /// </param>
        [ImportingConstructor]
        public DynamicsHistoryGroupView(HistoryGroupViewModel viewModel)
            : base(viewModel)
        {
        }
    }
}
