/*
 * Places one optimization-set ribbon group on two ribbon tabs, process and fluid flow, both at
 * priority 950. Each subclass is its own exported group extension with an importing constructor.
 * Both pass the injected OptimizationSetGroupViewModel to the shared RibbonGroup base, which loads
 * the XAML and sets the view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.ViewModel.OptimizationSet;
using Infragistics.Windows.Ribbon;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.View.OptimizationSet
{
    /// <summary>
    /// Interaction logic for OptimizationSetGroupView.xaml
    /// </summary>
    [GroupExtension(
        ribbonTabDescriptorId: "tabProcess",
        priority: 950)]
    [SimCentralOptimizationSetting]
    public class ProcessOptimizationSetGroupView : OptimizationSetGroupView
    {
        [ImportingConstructor]
        public ProcessOptimizationSetGroupView(OptimizationSetGroupViewModel viewModel) : base(viewModel)
        {                       
        }   
    }

    [GroupExtension(
        ribbonTabDescriptorId: "tabFluidFlow",
        priority: 950)]
    [SimCentralOptimizationSetting]
    public class FluidFlowOptimizationSetGroupView : OptimizationSetGroupView
    {
        [ImportingConstructor]
        public FluidFlowOptimizationSetGroupView(OptimizationSetGroupViewModel viewModel) : base(viewModel)
        {
        }
    }

    public partial class OptimizationSetGroupView : RibbonGroup
    {
        /// <summary>
        /// The base is not exported, so the XAML content is built only through the two tab-specific
        /// subclasses.
        /// </summary>
        public OptimizationSetGroupView(OptimizationSetGroupViewModel viewModel)
        {
            InitializeComponent();
            // Every binding in the group's XAML resolves against this view model.
            DataContext = viewModel;
        }
    }
}
