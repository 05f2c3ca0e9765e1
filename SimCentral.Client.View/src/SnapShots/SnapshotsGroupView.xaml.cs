/*
 * Defines one ribbon group type bound to the snapshots group view model and three subclasses. The
 * subclasses differ only in the tab name given to GroupExtension and all use the number 800. Only
 * the subclasses have importing constructors, so MEF builds those, and each passes its view model
 * to the shared base constructor.
 */
namespace SimCentral.Client.View.SnapShots
{
    using System.ComponentModel.Composition;
    using Infragistics.Windows.Ribbon;
    using SimCentral.Client.IUIServices.Ribbon;
    using SimCentral.Client.ViewModel.SnapShots;

    /// <summary>
    /// Interaction logic for SnapshotsGroupView.
    /// </summary>
    public partial class SnapshotsGroupView : RibbonGroup
    {
        /// <summary>
        /// Carries no import attribute; it is reached only through the subclasses' base calls.
        /// </summary>
        public SnapshotsGroupView(SnapshotsGroupViewModel snapshotsGroupViewModel)
        {
            this.InitializeComponent();
            this.DataContext = snapshotsGroupViewModel;
        }
    }

    [GroupExtension("tabProcess", 800)]
    public class ProcessSnapshotsGroupView : SnapshotsGroupView
    {
        [ImportingConstructor]
        public ProcessSnapshotsGroupView(SnapshotsGroupViewModel viewModel)
            : base(viewModel)
        {
        }
    }

    [GroupExtension("tabFluidFlow", 800)]
    public class FluidFlowSnapshotsGroupView : SnapshotsGroupView
    {
        [ImportingConstructor]
        public FluidFlowSnapshotsGroupView(SnapshotsGroupViewModel viewModel)
            : base(viewModel)
        {
        }
    }

    [GroupExtension("tabDynamics", 800)]
    public class DynamicsSnapshotsGroupView : SnapshotsGroupView
    {
        [ImportingConstructor]
        public DynamicsSnapshotsGroupView(SnapshotsGroupViewModel viewModel)
            : base(viewModel)
        {
        }
    }
}
