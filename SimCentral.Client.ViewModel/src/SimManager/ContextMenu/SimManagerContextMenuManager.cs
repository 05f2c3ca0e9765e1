namespace SimCentral.Client.ViewModel.SimManager.ContextMenu
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using Ixvoto.Utilities.DependencyContainer;

    /// <summary>
    /// SimManagerContextMenuManager class is used to aggregate context menu
    /// stuff for sim manager view
    /// </summary>
    [Export(typeof(ISimManagerExtension))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimManagerContextMenuManager : ISimManagerExtension, ISetContext<ISimManagerExtension, ISimManagerViewModel>
    {
        private readonly IEnumerable<ISimManagerMenuExtension> simManagerContextMenuExtensions;
        private readonly IDictionary resourceDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimManagerContextMenuManager"/> class
        /// </summary>
        /// <param name="simManagerContextMenuExtensions">simManagerContextMenuExtensions is an IEnumerable.</param>
        [ImportingConstructor]
        public SimManagerContextMenuManager([ImportMany] IEnumerable<ISimManagerMenuExtension> simManagerContextMenuExtensions)
            : this(
            simManagerContextMenuExtensions,
            Application.Current.Resources)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimManagerContextMenuManager"/> class.
        /// </summary>
        /// <param name="simManagerContextMenuExtensions">simManagerContextMenuExtensions is an IEnumerable.</param>
        /// <param name="resourceDictionary">resourceDictionary is an IDictionary.</param>
        public SimManagerContextMenuManager([ImportMany] IEnumerable<ISimManagerMenuExtension> simManagerContextMenuExtensions, IDictionary resourceDictionary)
        {
            // The resource dictionary is injectable so the menus can be looked up somewhere other
            // than Application.Current.Resources.
            this.simManagerContextMenuExtensions = simManagerContextMenuExtensions;
            this.resourceDictionary = resourceDictionary;
        }

        /// <summary>
        /// Method that is called when sim manager is ready
        /// </summary>
        /// <param name="context">context is a ISimManagerViewModel.</param>
        /// <returns> Returns ISimManagerExtension with SimManagerViewModel</returns>
        public ISimManagerExtension With(ISimManagerViewModel context)
        {
            // The context menus come from shared application resources, so items added here appear
            // on every use of these menus.
            var contextMenu = (ContextMenu)this.resourceDictionary["ModelContextMenu"];

            // Each extension is asked separately for the model menu and the connector menu. Items
            // are appended in import order, and an extension may return none.
            foreach (var extension in this.simManagerContextMenuExtensions)
            {
                var menuItems = extension.ProvideMenuItem(contextMenu, ContextMenuType.Model);

                foreach (var menuItem in menuItems)
                {
                    contextMenu.Items.Add(menuItem);
                }
            }

            // The connector menu gets its own MenuItem instances, since a WPF element cannot
            // belong to two menus.
            contextMenu = (ContextMenu)this.resourceDictionary["simManagerConnectorContextMenu"];

            foreach (var extension in this.simManagerContextMenuExtensions)
            {
                var menuItems = extension.ProvideMenuItem(contextMenu, ContextMenuType.Connector);

                foreach (MenuItem menuItem in menuItems)
                {
                    contextMenu.Items.Add(menuItem);
                }
            }

            // Calling this again would append a second copy of every item to the same shared
            // menus.
            return this;
        }
    }
}
