/*
 * Dockable configuration pane, exported with a resource-backed header and a floating initial
 * location. The shared creation policy gives one instance per MEF container, and the constructor
 * binds the injected view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using SimCentral.Client.ObveRo.Resources;
using SimCentral.Client.ObveRo.ViewModel;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.ObveRo.View
{
    /// <summary>
    /// Interaction logic for ObveRoConfigurationView.xaml
    /// </summary>
    [ExportSimplePaneAttribute("MelnovoConfigurationView", "MelnovoConfigurationViewHeader", typeof(ObveRoResources), InitialPaneLocation.DockableFloating, false)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ObveRoConfigurationView : UserControl
    {
        [ImportingConstructor] 
        public ObveRoConfigurationView(ObveRoConfigurationViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;

        }
    }
}
