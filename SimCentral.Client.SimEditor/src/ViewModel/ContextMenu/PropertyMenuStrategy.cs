/*
 * Adds one Full Properties item to the context menu for models, connectors, connector-and-node
 * selections, and multi-node selections that contain at least one model. Running the item opens a
 * PropertyInspector pane for each selected model and each selected connector. Initialize supplies
 * the editor, and SharedPaneManager is filled by import.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
  [Export(typeof (ISimEditorPlugin))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class PropertyMenuStrategy : IMenuStrategy, ISimEditorPlugin
  {
    private ISimulationEditorDiagramViewModel editor;

    public double MenuOrder => 200.0;

    [Import]
    public ISharedPaneManagerServices SharedPaneManager { get; set; }

    public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
    {
      switch (menuType)
      {
        case MenuType.Model:
        case MenuType.Connector:
          break;
        default:
          // A multi-node selection qualifies only if at least one selected node has EOType
          // "Model"; every other menu type returns null.
          if (menuType != MenuType.ConnectorsAndNodes && (menuType != MenuType.MultiSelectedNodes || !GetSelectedModels(this.editor).Any<IBaseViewModel>()))
            return null;
          break;
      }
      ISimEditorCacheMenu plugin = this.editor.GetPlugin<ISimEditorCacheMenu>();
      return new List<IMenuItem>()
      {
        ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.FullProperties, new DelegateCommand(new Action<object>(this.ShowProperty)))
      };
    }

    private void ShowProperty(object obj)
    {
      // Models are listed first and connectors after them, and each non-null entry gets its own
      // PropertyInspector call with its SimObject.
      List<IBaseViewModel> list = GetSelectedModels(this.editor).ToList<IBaseViewModel>();
      list.AddRange(this.editor.GetSelectedConnectors());
      foreach (IBaseViewModel baseViewModel in list)
      {
        if (baseViewModel != null)
          this.SharedPaneManager.ShowPane("PropertyInspector", baseViewModel.SimObject);
      }
    }

    /// <summary>
    /// Filters on the EOType string "Model", so selected nodes of other types are never passed to
    /// the inspector.
    /// </summary>
    private static IEnumerable<IBaseViewModel> GetSelectedModels(ISimulationEditorDiagramViewModel editor) => editor.GetSelectedNodes().Where<IBaseViewModel>(n => n.SimObject.EOType == "Model");

    public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel) => this.editor = viewModel;

    public void Dispose()
    {
      this.editor = null;
      this.SharedPaneManager = null;
    }
  }
}
