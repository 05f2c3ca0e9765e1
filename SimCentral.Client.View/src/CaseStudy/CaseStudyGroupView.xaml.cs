/*
 * Supplies the case study ribbon group. The base view only sets the given CaseStudyGroupViewModel
 * as its DataContext. The two subclasses export that same group through GroupExtension into the
 * tabProcess and tabFluidFlow tabs, both with 900.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.ViewModel.CaseStudy;

namespace SimCentral.Client.View.CaseStudy
{
    public partial class CaseStudyGroupView
    {
        public CaseStudyGroupView(CaseStudyGroupViewModel viewModel)
        {
            this.InitializeComponent();

            this.DataContext = viewModel;
        }
    }

    [GroupExtension("tabProcess", 900)]
    public class ProcessCaseStudyGroupView : CaseStudyGroupView
    {
        [ImportingConstructor]
        public ProcessCaseStudyGroupView(CaseStudyGroupViewModel viewModel) 
            : base(viewModel)
        {
        }
    }

    [GroupExtension("tabFluidFlow", 900)]
    public class FluidFlowCaseStudyGroupView : CaseStudyGroupView
    {
        [ImportingConstructor]
        public FluidFlowCaseStudyGroupView(CaseStudyGroupViewModel viewModel) 
            : base(viewModel)
        {
        }
    }
}
