/*
 * Builds a "Submodels" context menu whose children come from every IExtensionModelStrategy plugin,
 * built for the ExtensionSubModel menu type. The menuType argument is ignored, so this runs for
 * every menu request. The cached parent item is cleared and refilled on each call, and it is
 * returned only when at least one child was added. When no child is added, the method returns null
 * and nothing is shown.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExtensionModelMenuStrategy : IMenuStrategy
    {
        private ISimulationEditorDiagramViewModel editor;
        private IMenuItem menuItems;

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            editor = viewModel;
        }

        public void Dispose()
        {
            editor = null;
        }

        public double MenuOrder => 375.0;

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();
            //Add main menu item.
            menuItems = ContextMenuUtility.GetMenuItem(menuCache, "Submodels", null);
            //Clearing the submenu items before we add them as we are dynamically generating menu structure.
            ContextMenuUtility.ClearMenu(menuItems);

            BuildMenu();

            // A parent with no children would be an empty submenu, so null is returned instead.
            if (menuItems.Items != null && menuItems.Items.Any())
            {
                return new List<IMenuItem> { menuItems };
            }

            return null;
        }

        private void BuildMenu()
        {
            // ContextMenuUtility.BuildMenu fills menuItems by asking each extension-model plugin
            // for its ExtensionSubModel items.
            ContextMenuUtility.BuildMenu(menuItems, MenuType.ExtensionSubModel,
                editor.GetPlugins<IExtensionModelStrategy>());
        }
    }
}
