/*
 * Offers a submenu that turns selected plain connectors into instances of a connection model.
 * GetMenuConfiguration keeps selected connectors that are not yet connection models and have a
 * source port, then GetConfigurationModelsAndAssociatedConnectors maps each model name allowed by
 * a connector's source port to the connectors allowing it. RefreshMenu rebuilds the cached
 * top-level item with one child per model name. Choosing a child hands MakeModel that name with
 * its connectors, which are sent together as one unit of work. Initialize must run first because
 * every step uses the editor it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MakeModelStrategy : IConnectionModelStrategy
    {
        /// <summary>
        /// The SimEditor
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// The top level menu item.
        /// </summary>
        IMenuItem menuItem;

        /// <summary>
        /// Initialize the Plugin
        /// </summary>
        /// <param name="canvas">The Canvas that this will be hooked to.</param>
        /// <param name="viewModel">The ViewModel that this is initialized in.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            editor = viewModel;
        }

        /// <summary>
        /// Dispose of this strategy.
        /// </summary>
        public void Dispose()
        {
            editor = null;
        }

        /// <summary>
        /// Menu Order.
        /// </summary>
        public double MenuOrder => 496;

        /// <summary>
        /// Get the menu configuration.
        /// </summary>
        /// <param name="menuType">Default menu type</param>
        /// <returns>Collection of IMenuItem</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            if (menuType != MenuType.ConnectionModel)
                return null;

            // Connectors already acting as connection models are skipped, and a source port is
            // required because the allowed models are looked up from it.
            var selectedConnectors = this.editor.GetSelectedConnectors().OfType<ISimConnectorViewModel>().Where(a => !a.IsConnectionModel && a.SourcePort != null).ToArray();
            if (!selectedConnectors.Any()) return null;

            var configModelList = GetConfigurationModelsAndAssociatedConnectors(selectedConnectors);
            if (!configModelList.Any()) return null;
 
            RefreshMenu(configModelList);

            return new List<IMenuItem>() { menuItem };
        }

        private void RefreshMenu(Dictionary<string, List<IConnectorInstance>> configurationModels)
        {
            var menuCache = this.editor.GetPlugin<ISimEditorCacheMenu>();

            menuItem = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.MakeModel);

            // Clearing old children keeps a cached item from carrying entries from an earlier
            // selection.
            if (menuItem.Items != null && menuItem.Items.Any())
                menuItem.Items.Clear();

            BuildMenu(configurationModels, menuCache);
        }

        private void BuildMenu(Dictionary<string, List<IConnectorInstance>> connectionModels, ISimEditorCacheMenu menuCache)
        {
            // The shared command receives the whole dictionary entry, so MakeModel gets both the
            // chosen model name and every connector it applies to.
            var commend = new DelegateCommand<KeyValuePair<string, List<IConnectorInstance>>>(MakeModel);

            foreach (var connectionModel in connectionModels)
            {
                var item = ContextMenuUtility.GetMenuItem(menuCache, connectionModel.Key, commend, string.Format(CultureInfo.InvariantCulture, "MakeModel{0}", connectionModel.Key));
                item.CommandParameter = connectionModel;
                menuItem.AddMenuItem(item);
            }
        }

        /// <summary>
        /// Keys are model names and values list connectors in selection order, so a model allowed
        /// by several connectors gathers all of them under one key. A connector whose port has no
        /// matching configuration adds nothing, so the result can be empty.
        /// </summary>
        private static Dictionary<string, List<IConnectorInstance>> GetConfigurationModelsAndAssociatedConnectors(IEnumerable<ISimConnectorViewModel> selectedConnectors)
        {
            var configurationModels = new Dictionary<string, List<IConnectorInstance>>();

            foreach (var connectorVm in selectedConnectors)
                AddConnectionModelConfigurations(connectorVm, configurationModels);

            return configurationModels;
        }

        private static void AddConnectionModelConfigurations(ISimConnectorViewModel connectorVm, Dictionary<string, List<IConnectorInstance>> configurationModels)
        {
            // The cast requires the source port to be a BasePortViewModel; any other port type
            // throws InvalidCastException.
            var port = (BasePortViewModel)connectorVm.SourcePort;
            var modelPort = port.SimObject;
            PrepareListOfConfigurationModelAndConnectors(connectorVm.Connector, configurationModels, modelPort);
        }

        private static void PrepareListOfConfigurationModelAndConnectors(IConnectorInstance connector, IDictionary<string, List<IConnectorInstance>> configurationModels, ISimObject port)
        {
            // The first configuration whose PortFullName equals the port's FullModelType, ignoring
            // case, decides which models the port allows.
            var connectedPortConfiguration = port.Sim.ConnectionModels.FirstOrDefault(item => item.PortFullName.Equals(port.FullModelType, StringComparison.OrdinalIgnoreCase));
            
            if (connectedPortConfiguration != null)
            {
                // ToList copies the names, so removing "[None]" leaves the configuration
                // untouched, and List.Remove drops only its first occurrence. Example: connector A
                // allowing [None], M1, M2 and connector B allowing M2 give {M1: [A], M2: [A, B]}.
                var models = connectedPortConfiguration.Models.ToList();
                models.Remove("[None]");

                foreach (var model in models)
                {
                    if (!configurationModels.ContainsKey(model))
                        configurationModels.Add(model, new List<IConnectorInstance>() { connector });
                    else
                        configurationModels[model].Add(connector);
                }
            }
        }

        private void MakeModel(KeyValuePair<string, List<IConnectorInstance>> selectedConnectors)
        {
            var itemMsgs = new List<ItemMsg>();
            foreach (var connectorViewModel in selectedConnectors.Value)
            {
                // Each connector gets its own item message carrying the action and the connector's
                // name, and ModelType joins the connector's sim name with the chosen model name.
                var msg = UowUtilities.CreateItemMsgWithString(connectorViewModel, "Model.Make:Name", connectorViewModel.Name);
                msg.ModelType = UowUtilities.GetObjectFullName(connectorViewModel.SimName, selectedConnectors.Key);
                itemMsgs.Add(msg);
            }
            
            // All messages share one unit of work, so every connector of the entry is converted by
            // a single server request.
            UnitOfWorkMsg update = editor.Flowsheet.CreateUow(itemMsgs);
            editor.Flowsheet.RequestServerUpdate(update);
        }
    }
}
