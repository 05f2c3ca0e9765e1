using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{ 
    /// <summary>
    /// The connection model menu strategies
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ConnectionModelMenuStrategy : IMenuStrategy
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
            get { return 495; }
        }

        #region IMenuStrategy Members

        /// <summary>
        /// Gets the menu configuration.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <returns>Returns the list of menu item pertaining to this strategy</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType) 
        {
            var cacheMenu = this.editor.GetPlugin<ISimEditorCacheMenu>();
            // The Connections submenu comes from the shared cache, so it is cleared before
            // refilling to avoid duplicate children.
            this.menuItems = ContextMenuUtility.GetMenuItem(cacheMenu, SimEditorResources.Connections, null);

            // Clears the menu.
            ContextMenuUtility.ClearMenu(this.menuItems);

            // Build the menu
            this.BuildMenu();

            // Return the menuItems if available
            if (this.menuItems.Items != null && this.menuItems.Items.Any())
            {
                return new List<IMenuItem> { this.menuItems };
            }

            return null;
        }

        /// <summary>
        /// Builds the menu.
        /// </summary>
        private void BuildMenu()
        {
            var strategies = this.editor.GetPlugins<IConnectionModelStrategy>();
            // Child items are collected from connection-model strategies under the ConnectionModel
            // menu type.
            ContextMenuUtility.BuildMenu(this.menuItems, MenuType.ConnectionModel, strategies);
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
