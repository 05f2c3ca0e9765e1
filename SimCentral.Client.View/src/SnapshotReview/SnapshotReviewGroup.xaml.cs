/*
 * Builds the snapshot review ribbon group from its markup and binds it to the view model passed to
 * the MEF importing constructor; it uses the same GroupExtension arguments as the simulation
 * report group and has its own SimCentralFeature attribute.
 */
namespace SimCentral.Client.View.SnapshotReview
{
    using System.ComponentModel.Composition;
    using Infragistics.Windows.Ribbon;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.IUIServices.Ribbon;
    using SimCentral.Client.ViewModel.SnapshotReview;

    /// <summary>
    /// Interaction logic for SnapshotReviewGroup.
    /// </summary>
    [GroupExtension("Advanced", 500)]
    [SimCentralFeature("SnapshotReview")]
    public partial class SnapshotReviewGroup : RibbonGroup
    {
        [ImportingConstructor]
        public SnapshotReviewGroup(SnapshotReviewGroupViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
