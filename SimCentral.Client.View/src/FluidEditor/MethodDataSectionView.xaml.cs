/*
 * Code-behind for a tabbed method-data section. When the user picks a tab, it stores that tab's
 * header as the active tab in state that GridRefreshHelper keeps for the tab view model's fluid
 * type. It then asks the view model to request its method data methods.
 */
using Infragistics.Windows.Controls;
using SimCentral.Client.ViewModel.FluidEditor;
using SimCentral.Client.ViewModel.FluidManager;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.View.FluidEditor
{
    public partial class MethodDataSectionView : UserControl
    {
        public MethodDataSectionView()
        {
            InitializeComponent();
        }

        //--------------------------------------------------------------------------

        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is used, and events that add no items (for example, a pure
            // deselection) are ignored.
            if (e?.AddedItems != null && e.AddedItems.Count > 0)
            {
                MethodDataTabView selectedTabView = e.AddedItems[0] as MethodDataTabView;
                if (selectedTabView != null)
                {
                    MethodDataTabViewModel tabVm = selectedTabView.DataContext as MethodDataTabViewModel;
                    if (tabVm != null)
                    {
                        // The state is looked up by the tab view model's fluid type, so each fluid
                        // type keeps its own active tab header name.
                        GridRefreshHelper.GetMethodDataState(tabVm.FluidType).ActiveTabHeaderName = selectedTabView.Header.ToString();
                        tabVm.RequestMethodDataMethods();
                    }
                }
            }
        }
    }
}
