using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{ 
    /// <summary>
    /// The connection model menu strategies
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ConnectorMenuStrategy : IMenuStrategy
    {
       /// <summary>
        /// The editor
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// The menu items
        /// </summary>
        private IMenuItem menuItems;

        /// <summary>
        /// Gets the menu order.
        /// </summary>
        /// <value>
        /// The menu order.
        /// </value>
        public double MenuOrder
        {
            get { return 400; }
        }

        #region IMenuStrategy Members

        /// <summary>
        /// Gets the menu configuration.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <returns>Returns the list of menu item pertaining to this strategy</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType) 
        {
            // Get the desired menu type
            MenuType setMenu;
            // GetMenu returns true when the menu type has no Streams submenu, so nothing is added.
            if (GetMenu(menuType, out setMenu))
            {
                return null;
            }

            // Get the ISimEditorCacheMenu plugin for setting the local cache value
            var cacheMenu = this.editor.GetPlugin<ISimEditorCacheMenu>();            
            // The cached Streams item is reused, which is why its children are cleared before
            // rebuilding.
            this.menuItems = ContextMenuUtility.GetMenuItem(cacheMenu, SimEditorResources.Streams, null);

            // Clears the menu
            ContextMenuUtility.ClearMenu(this.menuItems);

            // Build the menu
            this.BuildMenu(setMenu);

            // Return the menuItems if available
            if (this.menuItems.Items != null && this.menuItems.Items.Any())
            {
                return new List<IMenuItem> { this.menuItems };
            }

            return null;
        }

        /// <summary>
        /// Gets the menu.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <param name="setMenu">The set menu.</param>
        /// <returns></returns>
        private static bool GetMenu(MenuType menuType, out MenuType setMenu)
        {
            // Connector-centred menus map to ConnectorGroup, and canvas or multi-node menus map to
            // ModelGroup, for the stream strategies.
            if (menuType == MenuType.ConnectorsAndNodes || menuType == MenuType.Connector)
            {
                setMenu = MenuType.ConnectorGroup;
            }
            else if (menuType == MenuType.Diagram || menuType == MenuType.MultiSelectedNodes)
            {
                setMenu = MenuType.ModelGroup;
            }
            else
            {
                // setMenu must be assigned on every path, but it is not used when true is
                // returned.
                setMenu = menuType;

                // Build not required
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the menu.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        private void BuildMenu(MenuType menuType)
        {
            var strategies = this.editor.GetPlugins<IStreamStrategy>();
            // Stream strategies such as straight alignment fill the submenu for the mapped group
            // type.
            ContextMenuUtility.BuildMenu(this.menuItems, menuType, strategies);
        }
        #endregion

        /// <summary>
        /// Initializes the strategy.
        /// </summary>
        /// <param name="canvas">The diagram canvas.</param>
        /// <param name="viewModel">The view model.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        /// <summary>
        /// Clean up object to be garbage collected.
        /// </summary>
        public void Dispose()
        {
            this.editor = null;
        }
    }
}
