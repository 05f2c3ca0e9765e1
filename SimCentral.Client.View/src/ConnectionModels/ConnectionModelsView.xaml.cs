/*
 * A dockable floating pane exported under ConnectionModels with the ContentModelWindowHeader
 * title. It shows the imported ConnectionModelsViewModel by making it the DataContext once the
 * XAML has loaded.
 */
using Infragistics.Windows.DockManager;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.View.Resources;
using SimCentral.Client.ViewModel.ConnectionModels;
using System.Windows.Controls;
using System.ComponentModel.Composition;

namespace SimCentral.Client.View.ConnectionModels
{
    [ExportSimplePane("ConnectionModels", "ContentModelWindowHeader", typeof(StringResources), InitialPaneLocation.DockableFloating, true)]
    public partial class ConnectionModelsView : UserControl
    {
        [ImportingConstructor]
        public ConnectionModelsView(ConnectionModelsViewModel viewModel)
        {
            this.InitializeComponent();

            this.DataContext = viewModel;
        }
    }
}
