/*
 * Builds a ribbon group from its markup and binds it to the run-script view model that MEF passes
 * to the importing constructor.
 */
namespace SimCentral.Client.View.RunScript
{
    using System.ComponentModel.Composition;
    using Infragistics.Windows.Ribbon;
    using SimCentral.Client.IUIServices.Ribbon;
    using SimCentral.Client.ViewModel.RunScript;

    /// <summary>
    /// Interaction logic for RunScriptGroup.
    /// </summary>
    [GroupExtension("Advanced", 120)]
    public partial class RunScriptGroup : RibbonGroup
    {
        [ImportingConstructor]
        public RunScriptGroup(RunScriptGroupViewModel runScriptGroupViewModel)
        {
            this.InitializeComponent();
            // The group keeps no other reference to the view model; the data context is its only
            // link to it.
            this.DataContext = runScriptGroupViewModel;
        }
    }
}
