/*
 * Shows a data grid bound to a SearchViewModel built for the shared client data model's active
 * simulation, and the same control also serves as a second pane. While loaded it listens to the
 * model's PropertyChanged and replaces its DataContext whenever ActiveSimulation changes. A
 * constructor flag decides how the grid is set up.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DockManager;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Search;


namespace SimCentral.Client.View.Logs
{
   /// <summary>
   /// Interaction logic for SearchView.xaml
   /// </summary>
   [ExportSimplePane("SearchResult", "Search", InitialPaneLocation.DockedRight, DefaultHeight = 300d, ParentSplitPane = "CanvasViewSplitPane")]
   public partial class SearchView : UserControl 
   { 
      /// <summary>
      /// Its ActiveSimulation decides the DataContext; its event is subscribed only while this view
      /// is loaded.
      /// </summary>
      private readonly IClientDataModel clientDataModel;

      [System.ComponentModel.Composition.ImportingConstructor]
      public SearchView(IClientDataModel clientDataModel)
         : this(clientDataModel, true)
      {
      }

      /// <summary>
      /// These grid changes must follow InitializeComponent, because the grid and its field layouts
      /// come from the XAML.
      /// </summary>
      public SearchView(IClientDataModel clientDataModel, bool isSearch)
      {
         this.clientDataModel = clientDataModel;
         InitializeComponent();
         // Subscribing on Loaded and removing it on Unloaded keeps the model from holding handlers
         // of views that are no longer shown.
         Loaded += OnSearchViewLoaded;
         Unloaded += OnSearchViewUnloaded;

         if (isSearch)
         {
            xamDataGrid.GroupByAreaLocation = GroupByAreaLocation.BelowDataArea;
            Interaction.GetBehaviors(xamDataGrid).Clear();
            xamDataGrid.FieldLayouts[0].SortedFields["Group"].IsGroupBy = false;
         }
         else
         {
            // When isSearch is false, these five columns lose their label presenter style.
            xamDataGrid.FieldLayouts[0].Fields["Name"].Settings.LabelPresenterStyle = null;
            xamDataGrid.FieldLayouts[0].Fields["ModelName"].Settings.LabelPresenterStyle = null;
            xamDataGrid.FieldLayouts[0].Fields["OwnerModelType"].Settings.LabelPresenterStyle = null;
            xamDataGrid.FieldLayouts[0].Fields["VarParType"].Settings.LabelPresenterStyle = null;
            xamDataGrid.FieldLayouts[0].Fields["Fixed"].Settings.LabelPresenterStyle = null;
      }
      }

      private void ClientDataModelPropertyChanged(
         object sender,
         PropertyChangedEventArgs e)
      {
         // Other property changes are ignored.
         if (e.PropertyName == "ActiveSimulation")
         {
            UpdateSimulation();
         }
      }

      /// <summary>
      /// Each call builds a new view model. With no active simulation, the DataContext is cleared
      /// so the grid binds to nothing.
      /// </summary>
      private void UpdateSimulation()
      {
         var simulation = clientDataModel.ActiveSimulation;
         if (simulation != null)
         {
            DataContext = new SearchViewModel(clientDataModel, simulation);
         }
         else
         {
            DataContext = null;
         }
      }

      private void OnSearchViewLoaded(object sender, RoutedEventArgs e)
      {
         clientDataModel.PropertyChanged += ClientDataModelPropertyChanged;

         // Picks up a simulation that was set before loading, since no change event reached this
         // view then.
         this.UpdateSimulation();
      }

      private void OnSearchViewUnloaded(object sender, RoutedEventArgs e)
      {
         clientDataModel.PropertyChanged -= ClientDataModelPropertyChanged;
      }
   }

   /// <summary>
   /// The same view built with isSearch set to false.
   /// </summary>
   [ExportSimplePane("SpecificationSet", "Specification Set", InitialPaneLocation.DockedRight, DefaultHeight = 300d, ParentSplitPane = "CanvasViewSplitPane")]
   public class SpecificationSetView : SearchView
   {
      [System.ComponentModel.Composition.ImportingConstructor]
      public SpecificationSetView(IClientDataModel clientDataModel)
         : base(clientDataModel, false)
      { 
      }

   }
}
