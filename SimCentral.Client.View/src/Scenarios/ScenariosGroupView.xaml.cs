/*
 * Defines one ribbon group type bound to the scenario menu bar view model and three subclasses.
 * The subclasses differ only in the tab name given to GroupExtension and all use the number 850.
 * Only the subclasses have importing constructors, so MEF builds those, and each hands its view
 * model to the shared base constructor.
 */
namespace SimCentral.Client.View.Scenarios
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using Infragistics.Windows.Ribbon;
    using SimCentral.Client.IUIServices.Ribbon;
    using SimCentral.Client.ViewModel.Scenarios;

    /// <summary>
    /// Interaction logic for ScenariosGroup.
    /// </summary>
    public partial class ScenariosGroupView : RibbonGroup
    {
        /// <summary>
        /// Carries no import attribute; it is reached only through the subclasses' base calls.
        /// </summary>
        public ScenariosGroupView(ScenarioMenuBarViewModel viewModel)
        {
            this.InitializeComponent();

            this.DataContext = viewModel;
        }
    }

    [GroupExtension("tabProcess", 850)]
    public class ProcessScenariosGroupView : ScenariosGroupView
    {
        [ImportingConstructor]
        public ProcessScenariosGroupView(ScenarioMenuBarViewModel viewModel)
            : base(viewModel)
        {
        }
    }

    [GroupExtension("tabFluidFlow", 850)]
    public class FluidFlowScenariosGroupView : ScenariosGroupView
    {
        [ImportingConstructor]
        public FluidFlowScenariosGroupView(ScenarioMenuBarViewModel viewModel)
            : base(viewModel)
        {
        }
    }

    [GroupExtension("tabDynamics", 850)]
    public class DynamicsScenariosGroupView : ScenariosGroupView
    {
        [ImportingConstructor]
        public DynamicsScenariosGroupView(ScenarioMenuBarViewModel viewModel)
            : base(viewModel)
        {
        }
    }
}
