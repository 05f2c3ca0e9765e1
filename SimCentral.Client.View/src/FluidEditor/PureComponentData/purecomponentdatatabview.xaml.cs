/*
 * Tab for pure component data. The constructor makes the tab's view model its DataContext and
 * gives the overview grid a separate GridViewModel for the fluid type with GridType.PureComponent.
 * It then builds a PureComponentDataOverViewGridController over that grid and the tab's resources
 * and hands it to the view model through InitializeController. The explicit interface members pass
 * Header, DataContext and IsSelected through to the tab.
 */
using System.Windows;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.FluidEditor.PureComponentData;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.View.FluidEditor.PureComponentData
{
   /// <summary>
   /// Interaction logic for PureComponentDataTabView.xaml
   /// </summary>
   public partial class PureComponentDataTabView : Infragistics.Windows.Controls.TabItemEx, ViewModel.FluidEditor.IMethodDataTabView
   {
      public PureComponentDataTabView(IPureComponentDataTabViewModel pureComponentDataTabViewModel)
      {
         Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(pureComponentDataTabViewModel, nameof(pureComponentDataTabViewModel), string.Empty);

         // This must run before the grid is used, because the named PureComponentsOverviewDataGrid
         // field is assigned inside InitializeComponent.
         InitializeComponent();

         DataContext = pureComponentDataTabViewModel;
         PureComponentsOverviewDataGrid.DataContext = new GridViewModel(pureComponentDataTabViewModel.FluidType, GridType.PureComponent);

         var controller = new PureComponentDataOverViewGridController(PureComponentsOverviewDataGrid, Resources, pureComponentDataTabViewModel);
         pureComponentDataTabViewModel.InitializeController(controller);

      }

      object ViewModel.FluidEditor.IMethodDataTabView.Header => Header;
      object ViewModel.FluidEditor.IMethodDataTabView.DataContext { get => DataContext; set => DataContext = value; }
      bool ViewModel.FluidEditor.IMethodDataTabView.IsSelected { get => IsSelected; set => IsSelected = value; }
   }
}
