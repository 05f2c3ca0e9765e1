/*
 * Supplies the "Routing" context menu for a connector selection, with Automatic, Straight and
 * Manual sub-items. Each sub-item is checked when at least one selected connector already uses
 * that routing. When the selection mixes several routing types, the checked items are also
 * shadowed. The built parent item is kept in a field so RefreshMenu can update the check marks
 * later, which means GetMenuConfiguration must run before RefreshMenu. Choosing a sub-item
 * reroutes every selected connector.
 */
namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    using Ixvoto.Utilities.Utilities;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Client.DataServices.DataModel.Instances;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.View;
    using SimCentral.Client.Shared.Interfaces;
    using Ixvoto.Utilities.ViewModel;
    using Syncfusion.UI.Xaml.Diagram.Controls;
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Strategy to obtain Routing Menu.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RoutingStrategy : IConnectorMenuStrategy
    {
        private ISimulationEditorDiagramViewModel editor = null!;

        /// <summary>
        /// Holds the parent item from the most recent GetMenuConfiguration call; RefreshMenu and
        /// EnableDisableMenuCheckStatus read it.
        /// </summary>
        private IMenuItem? menuItems;

        public double MenuOrder { get { return 300; } }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Routing only applies to connector-group menus; every other menu type gets no entry.
            if (menuType != MenuType.ConnectorGroup)
            {
                return null;
            }

            ISimEditorCacheMenu? editorCacheMenu = editor.GetPlugin<ISimEditorCacheMenu>();
            this.menuItems = ContextMenuUtility.GetMenuItem(editorCacheMenu, SimEditorResources.Routing, null);

            IMenuItem? auto = ContextMenuUtility.GetMenuItem(editorCacheMenu, SimEditorResources.Automatic, new DelegateCommand(async p => await this.ApplyRouting(p).ConfigureAwait(false), RoutingStrategy.CanApplyRouting));

            // The enum value is the command parameter, and ApplyRouting turns it into a string by
            // its name.
            auto.CommandParameter = RoutingType.Automatic;
            // Checked if any selected connector already has this routing, so more than one item
            // can be checked at once.
            auto.IsChecked = IsSelectedRoutingType(editor, RoutingType.Automatic);
            this.menuItems.AddMenuItem(auto);

            IMenuItem? straight = ContextMenuUtility.GetMenuItem(editorCacheMenu, SimEditorResources.Straight, new DelegateCommand(async p => await this.ApplyRouting(p).ConfigureAwait(false), RoutingStrategy.CanApplyRouting));
            straight.CommandParameter = RoutingType.Straight;
            straight.IsChecked = IsSelectedRoutingType(editor, RoutingType.Straight);
            this.menuItems.AddMenuItem(straight);

            IMenuItem? manual = ContextMenuUtility.GetMenuItem(editorCacheMenu, SimEditorResources.Manual,
                 new DelegateCommand(async p => await ApplyRouting(p).ConfigureAwait(false), CanApplyRouting));

            manual.CommandParameter = RoutingType.Manual;
            manual.IsChecked = IsSelectedRoutingType(editor, RoutingType.Manual);
            this.menuItems.AddMenuItem(manual);

            EnableDisableMenuCheckStatus();
            return new List<IMenuItem>() { this.menuItems };
        }

        /// <summary>
        /// Method used to refresh the menu with selected check mark UI.
        /// </summary>
        public void RefreshMenu()
        {
            // Items are read as Syncfusion DiagramMenuItem instances and cast to IMenuItem to set
            // their state.
            foreach (DiagramMenuItem menuItem in this.menuItems!.Items)
            {
                string name = menuItem.Content.ToString()!;
                // The displayed text "Straight-Line" does not match the enum name, so it is mapped
                // to "Straight" before parsing. Items whose text is not a RoutingType name keep
                // their current check state.
                string actualName = name == "Straight-Line" ? "Straight" : name;
                if (System.Enum.TryParse(actualName, out RoutingType routingType))
                {
                    ((IMenuItem)menuItem).IsChecked = RoutingStrategy.IsSelectedRoutingType(this.editor, routingType);
                }
            }
            this.EnableDisableMenuCheckStatus();
        }

        private void EnableDisableMenuCheckStatus()
        {
            // Counts how many routing types are checked for the current selection.
            var checkedCount = this.menuItems!.Items.Count(item => ((IMenuItem)item).IsChecked);

            foreach (DiagramMenuItem item in this.menuItems.Items)
            {
                IMenuItem? menuItem = (IMenuItem)item;
                // Shadowing only happens for a mixed selection. For example, one Automatic and one
                // Straight connector give a count of 2, so both checked items are shadowed; with a
                // count of 1 nothing is shadowed.
                menuItem.IsShadow = menuItem.IsChecked && checkedCount > 1;
            }
        }
        private static bool IsSelectedRoutingType(ISimulationEditorDiagramViewModel editor, RoutingType type)
        {
            IEnumerable<SimConnectorViewModel> connectors = editor.GetSelectedConnectors().OfType<SimConnectorViewModel>();
            return connectors.Any(item => item.RoutingType == type);
        }

        /// <summary>
        /// Always returns true, so the routing items are never disabled.
        /// </summary>
        private static bool CanApplyRouting(object routingType)
        {
            return true;
        }

        private async System.Threading.Tasks.Task ApplyRouting(object? connectionType)
        {
            IEnumerable<SimConnectorViewModel> connectors = this.editor.GetSelectedConnectors().OfType<SimConnectorViewModel>();
            // Every selected connector's route is updated at the same time, using the enum name
            // (for example "Manual"), and the task finishes when all updates do. Because of
            // ConfigureAwait(false), code after the await may run off the calling thread.
            await System.Threading.Tasks.Task.WhenAll(connectors.Select(a => a.UpdateConnectorRoute(connectionType.ToString()!))).ConfigureAwait(false);
        }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        public void Dispose()
        {
            this.editor = null!;
        }
    }
}
