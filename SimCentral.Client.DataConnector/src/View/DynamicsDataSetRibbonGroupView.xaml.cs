/*
 * Places the data set ribbon group on the dynamics tab. MEF builds a fresh view for each import
 * and injects the view model, which the base class sets as DataContext.
 */
namespace SimCentral.Client.DataConnector.View
{
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataConnector.ViewModel;
    using SimCentral.Client.IUIServices.Ribbon;

    /// <summary>
    /// Data set ribbon group shown on the dynamics tab.
    /// </summary>
    [GroupExtension("tabDynamics", 960)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DynamicsDataSetRibbonGroupView : DataSetRibbonGroupView
    {
        [ImportingConstructor]
        public DynamicsDataSetRibbonGroupView(DataSetRibbonGroupViewModel viewModel)
            : base(viewModel)
        {
        }
    }
}
