/*
 * Builds the direction-arrow context menu for a selected connector group and applies the chosen
 * arrow position to the selected connectors. Initialize stores the editor. GetMenuConfiguration
 * then builds a parent item with Center and End children and keeps it in menuItems, which
 * RefreshMenu and EnableDisableMenuCheckStatus later read. Each child's checked state is computed
 * from the currently selected SimConnectorViewModels. Clicking a child writes the chosen value
 * into each differing connector's graphical style pair and queues that object with the connector's
 * writer.
 */
using Ixvoto.Utilities.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.IUIServices;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DirectionArrowStrategy : IConnectorMenuStrategy, IStreamStrategy
    {
        private ISimulationEditorDiagramViewModel editor;
        private const string DirectionArrow = "DirectionArrow";
        /// <summary>
        /// Parent item from the latest GetMenuConfiguration call; RefreshMenu and
        /// EnableDisableMenuCheckStatus enumerate its children, so they need GetMenuConfiguration
        /// to have run first.
        /// </summary>
        private IMenuItem menuItems;

        public double MenuOrder
        {
            get { return 400; }
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Returning null means this strategy adds nothing to menus other than the
            // connector-group menu.
            if (menuType != MenuType.ConnectorGroup) return null;
            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();
            menuItems = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.DirectionArrow, null);
            var menuCommand = new DelegateCommand<string>(ApplyDirection); 

            var center = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.Center, menuCommand);
            center.CommandParameter = SimEditorResources.Center;
            // An item is checked when any selected connector already uses that direction, so a
            // mixed selection checks both Center and End.
            center.IsChecked = IsSelectedDirectionType(editor, SimEditorResources.Center);
            menuItems.AddMenuItem(center);

            var end = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.End, menuCommand);
            end.CommandParameter = SimEditorResources.End;
            end.IsChecked = IsSelectedDirectionType(editor, SimEditorResources.End);
            menuItems.AddMenuItem(end);

            EnableDisableMenuCheckStatus();

            return new List<IMenuItem> { menuItems };
        }

        public void RefreshMenu()
        {
            // Each child's CommandParameter was set to its resource string when built, so it can
            // be compared directly with a connector's DirectionArrow value; the foreach cast
            // requires every child to be a DiagramMenuItem.
            foreach (DiagramMenuItem item in menuItems.Items)
            {
                var menuItem = (IMenuItem)item;
                var menuItemValue = item.CommandParameter.ToString();
                menuItem.IsChecked = IsSelectedDirectionType(editor, menuItemValue);
            }
            EnableDisableMenuCheckStatus();
        }

        private void EnableDisableMenuCheckStatus()
        {
            // IsShadow is set only on checked items, and only when more than one item is checked;
            // for example, one Center and one End connector check and shadow both items, while
            // all-Center checks Center without shadowing it.
            var checkedCount = menuItems.Items.Count(item => item is MenuItem && ((MenuItem)item).IsChecked);
            foreach (var item in menuItems.Items)
            {
                var menuItem = (IMenuItem)item;
                menuItem.IsShadow = menuItem.IsChecked && checkedCount > 1;
            }
        }

        private static bool IsSelectedDirectionType(ISimulationEditorDiagramViewModel editor, string type)
        {
            return editor.GetSelectedConnectors().OfType<SimConnectorViewModel>().Any(item => item.DirectionArrow == type);
        }

        private void ApplyDirection(string connectionType)
        {
            var localConnectionType = connectionType;
            var selectedConnectorViewModels = editor.GetSelectedConnectors().OfType<SimConnectorViewModel>();
            foreach (var connectorViewModel in selectedConnectorViewModels)
            {
                QueueConnectorForDirectionChange(connectorViewModel, localConnectionType);
            }
        }

        /// <summary>
        /// Reads the graphical object before the equality test, but connectors that already show
        /// the requested direction get nothing written or queued.
        /// </summary>
        private static void QueueConnectorForDirectionChange(SimConnectorViewModel simConnectorViewModel, string directionType)
        {
            var graphicalObject = simConnectorViewModel.Connector.GetGraphicalObject("ParentCanvas");
            if (simConnectorViewModel.DirectionArrow == directionType) return;
            // Clearing first means the queued change carries only the DirectionArrow entry.
            graphicalObject.GraphicStylePair.Clear();
            graphicalObject.GraphicStylePair[DirectionArrow] = directionType;
            simConnectorViewModel.AssignedWriter.QueueModelForGraphicalChange(graphicalObject);
        }

        /// <summary>
        /// Only the view model is kept; the canvas argument is not used here.
        /// </summary>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            editor = viewModel;
        }

        public void Dispose()
        {
            editor = null;
        }
    }
}
