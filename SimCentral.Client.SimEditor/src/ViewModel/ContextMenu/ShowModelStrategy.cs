/*
 * Builds a "Show Model" context-menu entry for the selected connection-model connectors, with one
 * submenu item per model type, and asks the server to show the chosen models. GetMenuConfiguration
 * filters the selected connectors and groups them by the model type derived from each resolved
 * FullModelType. It then fetches the parent item through the editor's menu cache, clears any
 * children that item carries, and lets BuildMenu add one child per group. Each child's command
 * parameter holds that group's connectors, which ShowModel packs into a unit-of-work message for
 * the flowsheet. Initialize must come first, because it provides the editor used throughout.
 */
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    /// <summary>
    /// ShowModel strategy
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ShowModelStrategy : IConnectionModelStrategy
    {
        /// <summary>
        /// Set by Initialize and cleared by Dispose; every other member reads it.
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;
        /// <summary>
        /// The parent item is kept as a field so BuildMenu can attach children to it.
        /// </summary>
        private IMenuItem menuItem;

        /// <summary>
        /// Initialize this strategy
        /// </summary>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        /// <summary>
        /// Initiate disposable code here
        /// </summary>
        public void Dispose()
        {
            this.editor = null;
        }

        /// <summary>
        /// Gets the order of show model strategy
        /// </summary>
        public double MenuOrder
        {
            get { return 495d; }
        }

        /// <summary>
        /// Gets the menu configuration
        /// </summary>
        /// <param name="menuType">Menu type </param>
        /// <returns>Returns the stratergy list </returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Only ConnectionModel menus get an entry; every other type gets null.
            if (menuType != MenuType.ConnectionModel)
            {
                return null;
            }

            // Only connector view models flagged as connection models are kept; the result is made
            // into a list so it is not enumerated again.
            var selectedConnectionModels = this.editor.GetSelectedConnectors().OfType<ISimConnectorViewModel>()
                                                .Where(a => a.IsConnectionModel).ToList();
            if (!selectedConnectionModels.Any())
            {
                return null;
            }

            // If no selected connector has a non-empty model type, no groups form and no entry is
            // offered.
            var modelGroups = GetModelGroups(selectedConnectionModels);
            if (!modelGroups.Any())
            {
                return null;
            }

            var menuCache = this.editor.GetPlugin<ISimEditorCacheMenu>();
            this.menuItem = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.ShowModel, null);
            // The returned item may already have children; clearing them keeps the submenu limited
            // to the groups found now.
            if (this.menuItem.Items != null && this.menuItem.Items.Any())
            {
                this.menuItem.Items.Clear();
            }

            this.BuildMenu(modelGroups, menuCache);
            return new List<IMenuItem>() { this.menuItem };
        }

        private void BuildMenu(IList<IGrouping<string, ISimConnectorViewModel>> modelGroups, ISimEditorCacheMenu menuCache)
        {
            // One generic command serves all the children, and each child tells it which
            // connectors to act on through its CommandParameter.
            var showConnectionModelStrategyCommand = new Ixvoto.Utilities.ViewModel.DelegateCommand<IEnumerable<IConnectorInstance>>(this.ShowModel);
            foreach (var model in modelGroups)
            {
                // The label is the group key, and the extra string is "Show" plus that key, so a
                // key of Valve gives ShowValve.
                var item = ContextMenuUtility.GetMenuItem(menuCache, model.Key, showConnectionModelStrategyCommand, string.Format(CultureInfo.InvariantCulture, "Show{0}", model.Key));
                // This is a deferred Select over the group, so the connectors are read when the
                // command runs, and only that group's connectors are passed.
                item.CommandParameter = model.Select(a => a.Connector);
                this.menuItem.AddMenuItem(item);
            }
        }

        private static IList<IGrouping<string, ISimConnectorViewModel>> GetModelGroups(IList<ISimConnectorViewModel> selectedModels)
        {
            // Resolve is called once for the filter and again for the key. For example, three
            // connectors whose types map to keys P, P and Q give two groups and two submenu items,
            // while a connector with an empty type is dropped.
            var results = selectedModels
                .Where(a => !string.IsNullOrEmpty(a.Connector.Resolve().FullModelType))
                .GroupBy(a => a.Connector.Resolve().FullModelType.GetModelType())
                .ToList();

            return results;
        }

        /// <summary>
        /// This method will call the editor command to open Mini-PI for selected Connector
        /// </summary>
        /// <param name="connectors">Connector list </param>
        private void ShowModel(IEnumerable<IConnectorInstance> connectors)
        {
            // The message carries the connectors and the action name "ConnModel.Show:Name", and
            // the flowsheet's RequestServerUpdate sends it.
            UnitOfWorkMsg uow = this.editor.Flowsheet.GetUnitOfWorkMsgUsingNameForSimObjectAction(connectors, "ConnModel.Show:Name");
            this.editor.Flowsheet.RequestServerUpdate(uow);
        }
    }
}
