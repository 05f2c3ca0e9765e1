/*
 * Builds a Remove Model submenu for selected connectors that are connection models, grouping them
 * by model type so that one item removes every selected connection of that type. A menu is
 * returned only for the ConnectionModel menu type, and only when at least one selected connection
 * model resolves to a non-empty FullModelType. Choosing an item sends a single unit of work to the
 * server, holding one removal message for each connector in the group. Initialize supplies the
 * editor and Dispose clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
  [Export(typeof (ISimEditorPlugin))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class RemoveModelStrategy : IConnectionModelStrategy, IMenuStrategy, ISimEditorPlugin
  {
    private ISimulationEditorDiagramViewModel editor;
    /// <summary>
    /// Parent submenu fetched through the menu-cache plugin; its children are rebuilt each time the
    /// menu is built.
    /// </summary>
    private IMenuItem menuItem;

    public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel) => this.editor = viewModel;

    public void Dispose() => this.editor = null;

    public double MenuOrder => 497.0;

    public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
    {
      if (menuType != MenuType.ConnectionModel)
        return null;
      List<ISimConnectorViewModel> connectionModels = this.GetConnectionModels();
      if (!connectionModels.Any<ISimConnectorViewModel>())
        return null;
      IList< IGrouping<string, ISimConnectorViewModel>> modelGroups = GetModelGroups(connectionModels);
      // Grouping drops connection models whose resolved FullModelType is null or empty, so a
      // selection can pass the previous check and still return null here.
      if (!modelGroups.Any<IGrouping<string, ISimConnectorViewModel>>())
        return null;
      this.RefreshMenu(modelGroups);
      return new List<IMenuItem>()
      {
        this.menuItem
      };
    }

    private List<ISimConnectorViewModel> GetConnectionModels() => this.editor.GetSelectedConnectors().OfType<ISimConnectorViewModel>().Where<ISimConnectorViewModel>(a => a.IsConnectionModel).ToList<ISimConnectorViewModel>();

    private void RefreshMenu(
      IEnumerable< IGrouping<string, ISimConnectorViewModel>> modelGroups)
    {
      ISimEditorCacheMenu plugin = this.editor.GetPlugin<ISimEditorCacheMenu>();
      this.menuItem = ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.RemoveModel, null);
      // The cached item can still hold the previous build's type entries, so they are cleared
      // before BuildMenu adds the current ones.
      if (this.menuItem.Items != null && this.menuItem.Items.Any<DiagramMenuItem>())
        this.menuItem.Items.Clear();
      this.BuildMenu(modelGroups, plugin);
    }

    private void BuildMenu(
      IEnumerable< IGrouping<string, ISimConnectorViewModel>> modelGroups,
      ISimEditorCacheMenu menuCache)
    {
      // All children share one command, and each child's CommandParameter carries the connectors
      // of its own group.
      DelegateCommand<IEnumerable<IConnectorInstance>> command = new DelegateCommand<IEnumerable<IConnectorInstance>>(new Action<IEnumerable<IConnectorInstance>>(this.RemoveModel));
      foreach (IGrouping<string, ISimConnectorViewModel> modelGroup in modelGroups)
      {
        // The label is the group's model type, and the extra argument is "RemoveModel" followed by
        // that type; type "T" gives "RemoveModelT".
        IMenuItem menuItem = ContextMenuUtility.GetMenuItem(menuCache, modelGroup.Key, command, string.Format(CultureInfo.InvariantCulture, "RemoveModel{0}", modelGroup.Key));
        // Select is deferred, so the group's connectors are enumerated when the command runs, not
        // here.
        menuItem.CommandParameter = modelGroup.Select<ISimConnectorViewModel, IConnectorInstance>(a => a.Connector);
        this.menuItem.AddMenuItem(menuItem);
      }
    }

    private static IList< IGrouping<string, ISimConnectorViewModel>> GetModelGroups(
      IEnumerable<ISimConnectorViewModel> selectedModels)
    {
      // The key is GetModelType applied to the full model type, so different full types that map
      // to the same key share a single menu item.
      return selectedModels.Where<ISimConnectorViewModel>(a => !string.IsNullOrEmpty(a.Connector.Resolve().FullModelType)).GroupBy<ISimConnectorViewModel, string>(a => ExtensionMethods.GetModelType(a.Connector.Resolve().FullModelType)).ToList<IGrouping<string, ISimConnectorViewModel>>();
    }

    private void RemoveModel(
      IEnumerable<IConnectorInstance> connectors)
    {
      List<ItemMsg> itemMsgList = new List<ItemMsg>();
      foreach (IConnectorInstance connector in connectors)
      {
        // Each connector is cast to IConnectionModel, and the message value joins ConnModelName
        // and Name with a semicolon; "Valve" and "S1" give "Valve;S1".
        IConnectionModel connectionModel = (IConnectionModel) connector;
        ItemMsg itemMsgWithString = UowUtilities.CreateItemMsgWithString(connectionModel, "ConnModel.Remove:Name", connectionModel.ConnModelName + ";" + connectionModel.Name);
        itemMsgWithString.ModelType = connector.Resolve().FullModelType;
        itemMsgList.Add(itemMsgWithString);
      }
      // All removals in the group go into one unit of work, so they are sent to the server in a
      // single request.
      UnitOfWorkMsg uow = this.editor.Flowsheet.CreateUow(itemMsgList);
      this.editor.Flowsheet.RequestServerUpdate(uow);
    }
  }
}
