/*
 * Hosts the error list pane: MEF builds it through the importing constructor with its view model
 * as data context, and the export attribute docks it at the bottom, 300 high, under
 * CanvasViewSplitPane.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.View.AlarmPanel
{
    /// <summary>
    /// Interaction logic for ErrorList.xaml
    /// </summary>
    [ExportSimplePane("ErrorList", "ErrorListHeader", typeof(AlarmPanelResources), InitialPaneLocation.DockedBottom, false, DefaultHeight = 300, ParentSplitPane = "CanvasViewSplitPane" )]
    public partial class ErrorList : UserControl
    {
        [ImportingConstructor]
        public ErrorList(ErrorListViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
