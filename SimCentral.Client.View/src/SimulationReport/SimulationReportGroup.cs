/*
 * Builds the simulation report ribbon group from its markup and binds it to the view model
 * supplied through the MEF importing constructor; the class carries both a GroupExtension and a
 * SimCentralFeature attribute.
 */
namespace SimCentral.Client.View.SimulationReport
{
    using System.ComponentModel.Composition;
    using Infragistics.Windows.Ribbon;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.IUIServices.Ribbon;
    using SimCentral.Client.ViewModel.SimulationReportView;

    /// <summary>
    /// Interaction logic for SimulationReportGroup.
    /// </summary>
    [GroupExtension("Advanced", 500)]
    [SimCentralFeature("SimulationReport")]
    public partial class SimulationReportGroup : RibbonGroup
    {
        [ImportingConstructor]
        public SimulationReportGroup(SimulationReportGroupViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
        }
    }
}
