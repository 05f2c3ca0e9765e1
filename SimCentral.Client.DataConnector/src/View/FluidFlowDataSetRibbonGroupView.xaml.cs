namespace SimCentral.Client.DataConnector.View
{
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataConnector.ViewModel;
    using SimCentral.Client.IUIServices.Ribbon;

    /// <summary>
    /// Data set ribbon group shown on the fluid flow tab.
    /// </summary>
    [GroupExtension("tabFluidFlow", 960)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FluidFlowDataSetRibbonGroupView : DataSetRibbonGroupView
    {
        /// <summary>
        /// Shares the one ribbon view model with the process and dynamics groups, so command state
        /// matches on every tab.
        /// </summary>
        [ImportingConstructor]
        public FluidFlowDataSetRibbonGroupView(DataSetRibbonGroupViewModel viewModel)
            : base(viewModel)
        {
        }
    }
}
