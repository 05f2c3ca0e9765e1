/*
 * Builds the Navigation submenu that the simulation editor's context menu shows for a selected
 * model or connector. Initialize must supply the canvas and editor before GetMenuConfiguration or
 * any command runs, and Dispose clears both. For a model, the submenu lists each graphical
 * placement of that same model, sorted and labelled by flowsheet, with the current one marked. For
 * a connector, upstream and downstream items resolve the node named by the connector's port and
 * select it. Both kinds also get items to center the selection, browse it in the Sim Manager, and
 * open the model editor or model help panes for the library source model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.ViewModel.SimManager;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using IGroupable = Syncfusion.UI.Xaml.Diagram.IGroupable;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
  [Export(typeof (ISimEditorPlugin))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class NavigationStrategy : IMenuStrategy, ISimEditorPlugin
  {
    private readonly ISimManagerViewModel simManagerViewModel;
    private readonly ISharedPaneManagerServices sharedPaneManagerServices;
    private readonly IClientDataModel clientDataModel;
    /// <summary>
    /// Set by Initialize and cleared by Dispose; every menu builder and command reads it.
    /// </summary>
    private ISimulationEditorDiagramViewModel editor;
    /// <summary>
    /// The Navigation submenu, rebuilt on each GetMenuConfiguration call; AddMenuItem appends the
    /// per-flowsheet entries to it.
    /// </summary>
    private IMenuItem menuItems;
    private readonly INavigationService navigationService;
    private ISimCanvas canvas;
    /// <summary>
    /// Ranks this strategy's menu among the other strategies' MenuOrder values.
    /// </summary>
    public double MenuOrder => 300.0;

    [ImportingConstructor]
    public NavigationStrategy(
      INavigationService navigationService,
      ISimManagerViewModel simManagerViewModel,
      ISharedPaneManagerServices sharedPaneManagerServices,
      IClientDataModel clientDataModel)
    {
      this.navigationService = navigationService;
      this.simManagerViewModel = simManagerViewModel;
      this.sharedPaneManagerServices = sharedPaneManagerServices;
      this.clientDataModel = clientDataModel;
    }

    public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
    {
      // Every menu type other than Connector or Model yields null.
      if (menuType != MenuType.Connector && menuType != MenuType.Model)
        return null;
      ISimEditorCacheMenu plugin = this.editor.GetPlugin<ISimEditorCacheMenu>();
      // The submenu is fetched through the menu-cache plugin and can still hold entries from an
      // earlier build, so it is cleared before being refilled.
      this.menuItems = ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.Navigation, null);
      ContextMenuUtility.ClearMenu(this.menuItems);
      this.menuItems.AddMenuItem(ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.CenterInView, new DelegateCommand(new Action(this.CenterInView), () => true)));
      if (menuType == MenuType.Model)
      {
        // Uses the first selected model reference; the model's own GraphicalObjects list gives
        // every place the model is drawn.
        IModelReferenceViewModel model = this.editor.GetSelectedItems().OfType<IModelReferenceViewModel>().First<IModelReferenceViewModel>();
        IModel simObject = (IModel) model.SimObject;
        IGraphicalObject graphicalObject = model.GraphicalObject;
        // GraphicalObjectVisualOrdering fixes the order of the entries, and the entry matching the
        // selected graphical object is flagged as selected.
        foreach (IGraphicalObject otherGraphicalObject in simObject.GraphicalObjects.OrderBy<IGraphicalObject, IGraphicalObject>(a => a, GraphicalObjectVisualOrdering.Instance))
        {
          // The owning flowsheet id is stored as a string, so it is compared ordinally with each
          // flowsheet's ObjectId formatted in invariant culture; no match passes a null flowsheet
          // to AddMenuItem.
          string flowsheetId = otherGraphicalObject.GetSValue("OwnerFlowsheetId");
          this.AddMenuItem(this.editor.Flowsheet.GetGraphicalFlowsheets().FirstOrDefault<IGraphicalFlowsheet>(a => a.ObjectId.ToString(CultureInfo.InvariantCulture).Equals(flowsheetId, StringComparison.Ordinal)), otherGraphicalObject, otherGraphicalObject == graphicalObject);
        }
      }
      if (menuType == MenuType.Connector)
      {
        // Both items share one command, and the bool parameter sets the direction: true is
        // upstream (FromPort, SourceNode) and false is downstream (ToPort, TargetNode).
        // CanNavigate disables an item when GetNode finds no node.
        DelegateCommand<bool?> command = new DelegateCommand<bool?>(new Action<bool?>(this.Navigate), new Predicate<bool?>(this.CanNavigate));
        IMenuItem upstreamItem = ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.NavigateUpstream, command);
        upstreamItem.CommandParameter = true;
        this.menuItems.AddMenuItem(upstreamItem);
        IMenuItem downstreamItem = ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.NavigateDownstream, command);
        downstreamItem.CommandParameter = false;
        this.menuItems.AddMenuItem(downstreamItem);
      }
      this.menuItems.AddMenuItem(ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.BrowseInSimManager, new DelegateCommand(new Action(this.BrowseInSimManager), () => true)));
      // Looked up once here, and the captured value drives the enabled state of the editor and
      // help items; OpenModelEditor and ShowHelp look it up again when run.
      ISimObject sourceModel = this.GetSourceModel();
      this.menuItems.AddMenuItem(ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.ShowModelEditor, new DelegateCommand(new Action(this.OpenModelEditor), () => sourceModel != null)));
      this.menuItems.AddMenuItem(ContextMenuUtility.GetMenuItem(plugin, SimEditorResources.ShowModelHelp, SimEditorResources.ShowModelHelpGesture, new DelegateCommand(new Action(this.ShowHelp), () => sourceModel != null)));
      return new List<IMenuItem>(1)
      {
        this.menuItems
      };
    }

    private void AddMenuItem(IGraphicalFlowsheet flowsheet, IGraphicalObject graphicalObject, bool isCurrentlySelected)
    {
      // With no matched flowsheet, the label falls back to the name of the graphical object's
      // owner's owner.
      string text = flowsheet != null ? flowsheet.Name : graphicalObject.Owner.Owner.Name;
      if (isCurrentlySelected)
        text += " (Selected)";
      MenuItem menuItem = new MenuItem()
      {
        Content = text.Replace("_", "__", StringComparison.Ordinal),
        Command = new DelegateCommand<(IGraphicalFlowsheet, IGraphicalObject)>(new Action<(IGraphicalFlowsheet, IGraphicalObject)>(this.NavigateView)),
        CommandParameter = (flowsheet, graphicalObject)
      };
      this.menuItems.AddMenuItem(menuItem);
    }

    private void CenterInView() => this.canvas.SelectAndFocus(this.editor.GetSelectedItems().OfType<IGroupable>().First<IGroupable>());

    /// <summary>
    /// Navigates within the graphical object's own simulation; the flowsheet may be null when no
    /// flowsheet matched.
    /// </summary>
    private void NavigateView((IGraphicalFlowsheet flowsheet, IGraphicalObject graphicalObject) parameter) => this.navigationService.Navigate(parameter.graphicalObject.Sim, parameter.flowsheet, parameter.graphicalObject);

    private void BrowseInSimManager()
    {
      // The null-conditional covers a null selection list, and First then takes the first
      // IBaseViewModel in it.
      IBaseViewModel baseViewModel = this.editor.GetSelectedItems()?.OfType<IBaseViewModel>().First<IBaseViewModel>();
      if (baseViewModel == null)
        return;
      this.simManagerViewModel.BringIntoViewAndSelect(baseViewModel.SimObject);
    }

    private void OpenModelEditor()
    {
      ISimObject sourceModel = this.GetSourceModel();
      // A source model with a blank PrimaryKey opens no pane; ShowHelp applies the same rule.
      if (sourceModel == null || string.IsNullOrWhiteSpace(sourceModel.PrimaryKey))
        return;
      this.sharedPaneManagerServices.ShowPane("ModelEditor", sourceModel);
    }

    private void ShowHelp()
    {
      ISimObject sourceModel = this.GetSourceModel();
      if (sourceModel == null || string.IsNullOrWhiteSpace(sourceModel.PrimaryKey))
        return;
      this.sharedPaneManagerServices.ShowPane("ModelHelp", sourceModel);
    }

    private ISimObject GetSourceModel()
    {
      // Only a selected model is resolved; a non-model first selection gives null, which is passed
      // on as is.
      IModel model = (this.editor.GetSelectedItems().OfType<IBaseViewModel>().FirstOrDefault<IBaseViewModel>()?.SimObject as IModel)?.Resolve();
      return this.clientDataModel.GetSourceModelFromLibrary(model);
    }

    private void Navigate(bool? upstreamNotDownstream)
    {
      // The node is resolved again here rather than reused from CanNavigate.
      INode node = this.GetNode(upstreamNotDownstream);
      if (node == null)
        return;
      this.canvas.SelectAndFocus(node);
      // The selection is copied with ToList so clearing IsSelected cannot change the sequence
      // during the loop; afterwards only the focused node stays selected.
      foreach (IBaseViewModel itemToDeselect in this.editor.GetSelectedItems().ToList<IBaseViewModel>())
      {
        if ((object) itemToDeselect != (object) node)
          ((IGroupable) itemToDeselect).IsSelected = false;
      }
    }

    private bool CanNavigate(bool? upstreamNotDownstream) => this.GetNode(upstreamNotDownstream) != null;

    private INode GetNode(bool? upstreamNotDownstream)
    {
      // Without a direction there is no node to find.
      if (!upstreamNotDownstream.HasValue)
        return null;
      SimConnectorViewModel connectorViewModel = this.editor.GetSelectedConnectors().OfType<SimConnectorViewModel>().First<SimConnectorViewModel>();
      // Port names are read as "model.port", and the text before the first dot names the model. If
      // it equals the ID of the connector's own end node, that node is returned; otherwise the
      // editor's nodes are searched by ID. For example, FromPort "Pump1.Outlet" with a SourceNode
      // whose ID is "Pump1" returns SourceNode; with a SourceNode of "Mixer2", the node with ID
      // "Pump1" is returned, or null if there is none.
      string portName = upstreamNotDownstream.Value ? connectorViewModel.Connector.FromPort : connectorViewModel.Connector.ToPort;
      INode originalNode = (INode) (upstreamNotDownstream.Value ? connectorViewModel.SourceNode : connectorViewModel.TargetNode);
      string modelName = portName?.Split('.')[0];
      return modelName == (originalNode != null ? (string) originalNode.ID : (string) null) ? originalNode : this.editor.Nodes.FirstOrDefault<INode>((Func<INode, bool>) (a => modelName == (string) a.ID));
    }

    public void Initialize(ISimCanvas simCanvas, ISimulationEditorDiagramViewModel viewModel)
    {
      // Must run before GetMenuConfiguration or any command, since all of them read the editor and
      // canvas.
      this.canvas = simCanvas;
      this.editor = viewModel;
    }

    public void Dispose()
    {
      this.editor = null;
      this.canvas = null;
    }
  }
}
