using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SimCentral.Client.SimEditor.Interfaces;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    /// <summary>
    /// Builds the canvas's context menus from the items the menu strategies give. Items are kept in the editor's
    /// menu cache under their key (the format id, else the header), so one item is reused across openings.
    /// </summary>
    public static class ContextMenuUtility
    {
        public static IMenuItem GetMenuItem(ISimEditorCacheMenu menuCache, string header)
        {
            return GetMenuItem(menuCache, header, null);
        }

        public static IMenuItem GetMenuItem(ISimEditorCacheMenu menuCache, string header, ICommand command, string formatID = null)
        {
            return GetMenuItem(menuCache, header, null, command, formatID);
        }

        /// <summary>An item with the text of its shortcut (e.g. "Ctrl+C") shown beside the header.</summary>
        public static IMenuItem GetMenuItem(ISimEditorCacheMenu menuCache, string header, string inputGestureText, ICommand command, string formatID = null)
        {
            var key = formatID ?? header;
            IMenuItem menuItem;
            if (menuCache == null || !menuCache.TryGetMenuItem(key, out menuItem))
            {
                menuItem = new MenuItem();
                menuCache?.CacheMenuItem(key, menuItem);
            }

            menuItem.Content = header;
            menuItem.Command = command;
            ((MenuItem)menuItem).InputGestureText = inputGestureText;
            return menuItem;
        }

        /// <summary>Removes the sub-items an item got when the menu was last opened.</summary>
        public static void ClearMenu(IMenuItem menuItem)
        {
            menuItem?.Items?.Clear();
        }

        /// <summary>Adds the items the strategies give for the menu type under the parent item.</summary>
        public static void BuildMenu<T>(IMenuItem parent, MenuType menuType, IEnumerable<T> strategies) where T : IMenuStrategy
        {
            foreach (var strategy in strategies.OrderBy(a => a.MenuOrder))
            {
                var items = strategy.GetMenuConfiguration(menuType);
                if (items != null)
                {
                    parent.AddMenuItems(items);
                }
            }
        }

        /// <summary>The diagram's context menu holding the items in their order.</summary>
        public static DiagramMenu BuildMenu(IList<IMenuItem> menuItems)
        {
            var menu = new DiagramMenu();
            foreach (var item in menuItems.OfType<DiagramMenuItem>())
            {
                menu.MenuItems.Add(item);
            }

            return menu;
        }
    }

    /// <summary>A context-menu item of the canvas (a diagram menu item with check and shadow state).</summary>
    public class MenuItem : DiagramMenuItem, IMenuItem
    {
        public MenuItem()
        {
            this.Items = new ObservableCollection<DiagramMenuItem>();
        }

        public string InputGestureText { get; set; }

        public bool IsChecked { get; set; }

        /// <summary>Shown shadowed: checked for part of a mixed selection.</summary>
        public bool IsShadow { get; set; }

        public void AddMenuItem(IMenuItem menuItem)
        {
            var item = (DiagramMenuItem)menuItem;
            if (!this.Items.Contains(item))
            {
                this.Items.Add(item);
            }
        }

        public void AppendMenuItem(IMenuItem menuItem)
        {
            this.Items.Add((DiagramMenuItem)menuItem);
        }

        public void AddMenuItems(IList<IMenuItem> menuItems)
        {
            foreach (var menuItem in menuItems)
            {
                this.AddMenuItem(menuItem);
            }
        }
    }
}
