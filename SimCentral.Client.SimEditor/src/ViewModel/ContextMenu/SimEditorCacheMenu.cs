using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SimEditorCacheMenu : ISimEditorCacheMenu
    {
        /// <summary>
        /// Whole diagram menus keyed by menu type; entries can only be added once per menu type.
        /// </summary>
        private readonly Dictionary<MenuType, MenuDetails> editorMenus = new Dictionary<MenuType, MenuDetails>();
        /// <summary>
        /// Individual menu items keyed by string; unlike editorMenus, a later CacheMenuItem call
        /// replaces an existing entry.
        /// </summary>
        private readonly Dictionary<string, IMenuItem> globalMenuCache = new Dictionary<string, IMenuItem>();

        /// <summary>
        /// Try to get the diagram menu with menu item from cache, return false when it is not found
        /// </summary>
        /// <param name="menuType">Menu type</param>
        /// <param name="diagramMenu">Diagram menu</param>
        /// <returns>Return boolean</returns>
        public bool TryGetDiagramMenu(MenuType menuType, out DiagramMenu diagramMenu)
        {
            diagramMenu = null;
            MenuDetails menu;
            var result = this.editorMenus.TryGetValue(menuType, out menu);
            if (result)
            {
                diagramMenu = menu.DiagramMenu;
                // The saved item list is added back on every hit, so callers are expected to hand
                // in a menu whose MenuItems were emptied after caching, or items repeat.
                foreach (var item in menu.MenuItems)
                {
                    diagramMenu.MenuItems.Add(item);
                }
            }

            return result;
        }

        /// <summary>
        /// Cache the menu item by using a key
        /// </summary>
        /// <param name="key">Cache entry key</param>
        /// <param name="menuItem">Cached value</param>
        public void CacheMenuItem(string key, IMenuItem menuItem)
        {
            this.globalMenuCache[key] = menuItem;
        }

        /// <summary>
        /// Try to get the menu item from cache, return false when it is not found
        /// </summary>
        /// <param name="key">Cache entry key</param>
        /// <param name="menuItem">Cached value</param>
        /// <returns>Return boolean value</returns>
        public bool TryGetMenuItem(string key, out IMenuItem menuItem)
        {
            return this.globalMenuCache.TryGetValue(key, out menuItem);
        }

        /// <summary>
        /// Cache the context menu for a type of simulation
        /// </summary>
        /// <param name="menuType">Menu type</param>
        /// <param name="diagramMenu">Diagram menu which is used to cache menu items</param>
        public void CacheDiagramMenu(MenuType menuType, DiagramMenu diagramMenu)
        {
            AssertUtilities.IsNotNull(diagramMenu);

            // A second CacheDiagramMenu call for the same type throws, so callers check
            // TryGetDiagramMenu first.
            if (this.editorMenus.ContainsKey(menuType))
            {
                throw new ArgumentException("Same menu type cannot be cached twice for a simulation.");
            }

            // The items are copied into a list now so the snapshot holds even after the menu's own
            // collection is cleared or changed.
            var menuItems = diagramMenu.MenuItems.ToList();
            this.editorMenus[menuType] = new MenuDetails(diagramMenu, menuItems);
        }

        /// <summary>
        /// Initialize the cache menu's ViewModel
        /// </summary>
        /// <param name="canvas">Sim editor canvas</param>
        /// <param name="viewModel">Editor view model</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
        }

        /// <summary>
        /// Dispose the editor Cache menu
        /// </summary>
        public void Dispose()
        {
            // Only editorMenus is cleared; globalMenuCache keeps its items for the life of this
            // instance.
            this.editorMenus.Clear();
        }

        /// <summary>
        /// Class which contains details.
        /// </summary>
        private class MenuDetails
        {
            public MenuDetails(DiagramMenu diagramMenu, List<DiagramMenuItem> menuItems)
            {
                this.DiagramMenu = diagramMenu;
                this.MenuItems = menuItems;
            }

            public DiagramMenu DiagramMenu { get; private set; }

            public List<DiagramMenuItem> MenuItems { get; private set; }
        }
    }
}
