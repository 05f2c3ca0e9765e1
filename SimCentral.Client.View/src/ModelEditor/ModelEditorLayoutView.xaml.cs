using System.Windows;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.DockManager.Events;
using Ixvoto.Utilities;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.View.ModelEditor
{
   /// <summary>
   ///   Container class for Model Editor layout using in model type design
   /// </summary>
   public sealed partial class ModelEditorLayoutView : SplitPane, IModelEditorLayoutView
   {
      private const string HelpPage = "#3111";

      /// <summary>
      ///   Initializes a new instance of the <see cref="ModelEditorLayoutView" /> class.
      /// </summary>
      public ModelEditorLayoutView()
      {
         DiagnosticUtilities.LogConstruction(GetType());
         InitializeComponent();

         // Uses the conditional call, so construction still completes when no shared pane manager
         // service is registered; the pane is then not set up for floating.
         var sharedPaneManagerServices = DependencyContainer.ServiceProvider.GetService<ISharedPaneManagerServices>();
         sharedPaneManagerServices?.InitializeFloatingPane("ModelEditor", this);
      }

      #region IModelEditorLayoutView: IPaneLayoutView Members

      /// <summary>
      ///   Gets the view of the Model Editor window.
      /// </summary>
      /// <value>The view of the Model Editor window.</value>
      IModelEditorView IModelEditorLayoutView.ModelEditorView => ModelView;

      #endregion

      #region IPaneLayoutView Members

      /// <summary>
      ///   Gets the content pane view.
      /// </summary>
      /// <value>The content pane view.</value>
      ContentPane IPaneLayoutView.ContentPaneView => ModelEditorPane;

      /// <summary>
      ///   Gets the split pane view.
      /// </summary>
      /// <value>The split pane view.</value>
      SplitPane IPaneLayoutView.SplitPaneView => this;

      #endregion

      /// <summary>
      ///   Gets or sets the visibility of this layout.
      /// </summary>
      /// <value>The visibility of this layout.</value>
      Visibility IModelEditorLayoutView.Visibility
      {
         // Forwards to the inherited WPF Visibility, so the interface and the control never hold
         // separate values.
         get => Visibility;
         set => Visibility = value;
      }

      /// <summary>
      /// Runs when the docked pane is closed and releases the editor's view model, so a closed pane
      /// does not keep it alive.
      /// </summary>
      private void ModelEditorClosed(object sender, PaneClosedEventArgs e)
      {
         // Only view models derived from EditorViewModelBase are cleaned up; a null or other
         // DataContext is left untouched.
         if (ModelView.DataContext is EditorViewModelBase editor)
         {
            // Have the view break its binding to the ViewModel
            ModelView.DataContext = null;

            // Cleanup the ViewModel now that it is no longer referenced by the View
            editor.CleanUp();
         }
      }

      private void HelpButton_OnClick(object sender, RoutedEventArgs e)
      {
         // GetService is called without a null check, unlike the constructor, so this throws if no
         // help service is registered.
         var helpService = DependencyContainer.ServiceProvider.GetService<IHelpService>();
         helpService.LaunchHelp(HelpPage);
      }
   }
}
