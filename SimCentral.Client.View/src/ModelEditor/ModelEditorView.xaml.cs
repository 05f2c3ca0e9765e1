using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities;
using SimCentral.Client.IUIServices;
using SimCentral.Client.View.Helpers;
using SimCentral.Client.ViewModel.Factory;

namespace SimCentral.Client.View.ModelEditor
{
   [HelpReferenceMapping("ModelEditorView", "#3111", "Model Types")]
   public partial class ModelEditorView : UserControl, IModelEditorView
   {
      public ModelEditorView()
      {
         DiagnosticUtilities.LogConstruction(GetType());

         // Registers the help page under the type name, which matches the first argument of the
         // HelpReferenceMapping attribute above.
         NextGenHelpPageRouting.SetHelpPage(this, nameof(ModelEditorView));

         InitializeComponent();
      }

      #region IModelEditorView Members

      Visibility IModelEditorView.Visibility
      {
         get => Visibility;
         set => Visibility = value;
      }

      /// <summary>
      /// Write-only on purpose: callers can enable or disable the editor through the interface but
      /// cannot read the state back.
      /// </summary>
      bool IModelEditorView.IsEnabled
      {
         set => IsEnabled = value;
      }

      /// <summary>
      /// Explicit implementation, so the layout view's close handler and other callers set the same
      /// DataContext that WPF bindings read.
      /// </summary>
      object IModelEditorView.DataContext
      {
         get => DataContext;
         set => DataContext = value;
      }

      #endregion
   }

   /// <summary>
   ///    ModelEditorViewFactory creates Model Editor layout views
   /// </summary>
   [Export(typeof(IViewFactory))]
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class ModelEditorViewFactory : IViewFactory
   {
      /// <summary>
      ///    Creates a Model Editor layout view.
      /// </summary>
      /// <param name="defaultSplitPanePrefix">The split pane prefix.</param>
      /// <param name="defaultPanePrefix">The content pane prefix.</param>
      /// <param name="model">
      ///    The associated SimObject with Model Editor view, used to get the name of
      ///    the Model Editor view.
      /// </param>
      /// <returns></returns>
      public IModelEditorLayoutView CreateModelEditorView(string defaultSplitPanePrefix,
         string defaultPanePrefix, DataServices.Interfaces.ISimObject model)
      {
         // Both names below come from the same model-derived string, so panels for different
         // models get distinct names.
         var replaceString = Shared.Utilities.PaneManagerUtilities.GetReplaceSplitPaneName(model);
         var view = new ModelEditorLayoutView();
         view.Name = Shared.Utilities.PaneManagerUtilities.GetSplitPaneName(defaultSplitPanePrefix, replaceString);
         // Uses the content-pane prefix, so the content pane gets a name distinct from the split
         // pane.
         view.ModelEditorPane.Name = Shared.Utilities.PaneManagerUtilities.GetSplitPaneName(defaultPanePrefix,
            replaceString);
         return view;
      }
   }
}
