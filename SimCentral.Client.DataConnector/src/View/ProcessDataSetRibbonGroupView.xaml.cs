/*
 * Places the same data set ribbon group on the process tab, at the same order value of 960.
 */
namespace SimCentral.Client.DataConnector.View
{
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataConnector.ViewModel;
    using SimCentral.Client.IUIServices.Ribbon;

    /// <summary>
    /// Data set ribbon group shown on the process tab.
    /// </summary>
    [GroupExtension("tabProcess", 960)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProcessDataSetRibbonGroupView : DataSetRibbonGroupView
    {
        /// <summary>
        /// MEF supplies the view model, and the base constructor binds it.
        /// </summary>
        [ImportingConstructor]
        public ProcessDataSetRibbonGroupView(DataSetRibbonGroupViewModel viewModel)
            : base(viewModel)
        {
        }
    }
}
