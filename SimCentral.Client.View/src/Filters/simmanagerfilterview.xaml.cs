/*
 * Code-behind for the filter view. On Initialized, it sets its DataContext to a
 * SimManagerFilterViewModel resolved from the dependency container, and it exposes that
 * DataContext through ISimManagerFilterView. Expanding or collapsing a tree item shows or hides
 * SavePane, but only when the item that raised the event has the "Use Quick Filter" root as its
 * header.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.View;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Filters;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SimCentral.Client.View.Filters
{
   /// <summary>
   /// Interaction logic for SimManagerFilterView.xaml
   /// </summary>
   public partial class SimManagerFilterView : IxvotoViewBase, ISimManagerFilterView
   {
      public SimManagerFilterView()
      {
         DiagnosticUtilities.LogConstruction(GetType());
         InitializeComponent();
      }

      object ISimManagerFilterView.DataContext
      {
         get
         {
            return DataContext;
         }

         set
         {
            DataContext = value;
         }
      }

      private void SimManagerFilter_View_Initialized(object sender, EventArgs e)
      {
         DataContext = DependencyContainer.ServiceProvider.GetService<SimManagerFilterViewModel>(DependencyContainer.ServiceProvider.Instance);
      }

      private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
      {
         // The test uses OriginalSource, the item that actually expanded, so an Expanded event
         // bubbling up from a child item does not show the pane.
         if (CustomFilterSaveOptionsVisible(e.OriginalSource))
         {
            SavePane.Visibility = Visibility.Visible;
         }
      }

      private void TreeViewItem_Collapsed(object sender, RoutedEventArgs e)
      {
         if (CustomFilterSaveOptionsVisible(e.OriginalSource))
         {
            SavePane.Visibility = Visibility.Collapsed;
         }
      }

      private static bool CustomFilterSaveOptionsVisible(object treeViewItem)
      {
         // The hard cast throws InvalidCastException when the source is not a
         // HeaderedItemsControl. A header that is not a FilterRoot gives false.
         HeaderedItemsControl item = (HeaderedItemsControl)treeViewItem;
         FilterRoot filterRoot = item.Header as FilterRoot;
         return filterRoot != null && filterRoot.RootName == "Use Quick Filter";
      }
   }
}
