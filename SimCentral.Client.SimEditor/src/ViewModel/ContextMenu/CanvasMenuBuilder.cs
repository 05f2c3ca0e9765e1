/*
 * Builds the canvas context menu for a menu type from the editor's menu strategy plugins, using
 * the editor's menu cache. A cached menu is reused as-is only for the Diagram type; every other
 * type is rebuilt from the strategies on each request. Building asks each strategy, in MenuOrder
 * order, for its items and merges them into one DiagramMenu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{    
    /// <summary>
    /// The canvas menu builder
    /// </summary>
    /// <seealso cref="SimCentral.Client.SimEditor.Interfaces.ICanvasMenuBuilder" />
    [Export(typeof(ICanvasMenuBuilder))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CanvasMenuBuilder : ICanvasMenuBuilder
    {       
        /// <summary>
        /// Builds the menu.
        /// </summary>
        /// <param name="type">Type of the menu.</param>
        /// <param name="editor">The editor.</param>
        /// <returns>Returns the DiagramMenu</returns>
        public DiagramMenu BuildMenu(MenuType type, ISimulationEditorDiagramViewModel editor)
        {
            DiagramMenu menu;
            var cacheMenu = editor.GetPlugin<ISimEditorCacheMenu>();
            // On a cache hit, the rebuilt menu for non-Diagram types is returned without being
            // written back to the cache.
            if (cacheMenu.TryGetDiagramMenu(type, out menu))
            {
                // Connector strategies are refreshed only on this cache-hit path, so a first-time
                // Connector menu is built without this refresh.
                RefreshConnectorMenu(editor, type);
                if (type == MenuType.Diagram)
                {
                    return menu;
                }
                else
                {
                    return GetMenuFromMenuType(type, editor);
                }                                    
            }

            // Cache miss: the first menu built for this type is cached, and later Diagram requests
            // return this same instance.
            menu = GetMenuFromMenuType(type, editor);
            cacheMenu.CacheDiagramMenu(type, menu);
            return menu;
        }

        /// <summary>
        /// Refreshes the connector menu.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="type">The type.</param>
        private static void RefreshConnectorMenu(ISimulationEditorViewModel editor, MenuType type)
        {
            if (type == MenuType.Connector)
            {
                var connectorStrategies = editor.GetPlugins<IConnectorMenuStrategy>();
                foreach (var strategy in connectorStrategies)
                {
                    strategy.RefreshMenu();
                }               
            }
        }

        /// <summary>
        /// Gets the menu from menu type.
        /// </summary>
        /// <param name="type">Type of the menu.</param>
        /// <param name="editor">The editor.</param>
        /// <returns></returns>
        private static DiagramMenu GetMenuFromMenuType(MenuType type, ISimulationEditorDiagramViewModel editor)
        {
            // Lower MenuOrder comes first, so 201 precedes 351, 400, 495 and 496 in the menu.
            var plugins = editor.GetPlugins<IMenuStrategy>().OrderBy(p => p.MenuOrder);
          
            var menu = new List<IMenuItem>();
            foreach (var plugin in plugins)
            {
                var part = plugin.GetMenuConfiguration(type);
                // A strategy returns null when it does not apply to this type and is skipped, so a
                // type that no strategy supports yields an empty item list.
                if (part != null)
                {
                    menu.AddRange(part);
                }
            }

            return ContextMenuUtility.BuildMenu(menu);
        }
    }
}
