/*
 * Builds a context-menu entry that hides selected models serving as in-line connection models.
 * GetMenuConfiguration runs the selection through GetModelGroups and CanBeSelected, groups the
 * qualifying models by model type, and has BuildMenu fill the cached top-level item with one child
 * per type. Each child passes its whole group to HideModel, which sends one hide request.
 * Initialize must run first, since every step reads the editor it stores.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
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
    public class HideModelStrategy : IConnectionModelStrategy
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
        public double MenuOrder => 495;

        /// <summary>
        /// Get the menu configuration.
        /// </summary>
        /// <param name="menuType">Default menu type</param>
        /// <returns>Collection of IMenuItem</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Other menu types get no entry; null is returned whenever there is nothing to offer.
            if (menuType != MenuType.ConnectionModel) return null;

            var modelGroups = GetModelGroups();

            if (modelGroups == null || !modelGroups.Any()) return null;
 

            var menuCache = this.editor.GetPlugin<ISimEditorCacheMenu>();

            menuItem = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.HideModel);
      
            // Old children are cleared so that, if the cache hands back the same item again,
            // entries from an earlier selection are not kept.
            if (menuItem.Items != null && menuItem.Items.Any())
                menuItem.Items.Clear();

            BuildMenu(modelGroups, menuCache);


            return new List<IMenuItem>() { menuItem };
        }

        private void BuildMenu(IList<IGrouping<string, IModel>> modelGroups, ISimEditorCacheMenu menuCache)
        {
            // One command serves every child; each child's CommandParameter, which is its model
            // group, decides which models get hidden.
            var commend = new DelegateCommand<IEnumerable<IModel>>(HideModel);

            foreach (var modelGroup in modelGroups)
            {
                // The identifier is built from the group key, e.g. key X gives "HideX".
                var item = ContextMenuUtility.GetMenuItem(menuCache, modelGroup.Key, commend, string.Format(CultureInfo.InvariantCulture, "Hide{0}", modelGroup.Key));
                item.CommandParameter = modelGroup;
                menuItem.AddMenuItem(item);
            }
        }

        /// <summary>
        /// Accepts a model drawn once that sits in-line on one path: exactly two ports carry
        /// connections, one each, with equal FullModelType and opposite In and Out directions.
        /// Ports with connection counts 1, 1 and 0 pass the count check; counts 2 and 1 fail it.
        /// </summary>
        private bool CanBeSelected(IModelReferenceViewModel viewModel)
        {
            if (viewModel.Model.GraphicalObjects.Count != 1)
                return false;

            var connections = viewModel.Model.PortInstances.Where(a => a.ConnectionCount != 0).ToList();
            if (connections.Count != 2 || connections[0].ConnectionCount != 1 || connections[1].ConnectionCount != 1) return false;

            // Both ends should be connector and have same configuration model for this option to be seeable.
            if (connections[0].FullModelType != connections[1].FullModelType) return false;

            return connections[0].Direction == "In" && connections[1].Direction == "Out" ||
                   connections[0].Direction == "Out" && connections[1].Direction == "In";
        }

        private IList<IGrouping<string, IModel>> GetModelGroups()
        {
            var models = editor.GetSelectedNodes().OfType<IModelReferenceViewModel>().Where(CanBeSelected).Select(z => z.Model).ToList();
            if (!models.Any()) return null;

            // Only the first model's sim is consulted, and its connection models are used to test
            // every selected model.
            var sim = models.First().Sim;

            var connectionModels = sim.ConnectionModels.SelectMany(a => a.Models).Distinct();

            if (!sim.ConnectionModels.Any()) return null;

            var selectedModels = models.Where(x => connectionModels.Any(y => x.FullModelType.GetModelType() == y));

            // One group per model type; the list can be empty when no type matched, which the
            // caller treats like null.
            return selectedModels.GroupBy(a => a.FullModelType.GetModelType()).ToList();
        }

        private void HideModel(IEnumerable<IModel> models)
        {
            // The whole group goes into one unit of work, so its models are hidden by a single
            // server request.
            UnitOfWorkMsg update = editor.Flowsheet.GetUnitOfWorkMsgUsingNameForSimObjectAction(models, "Model.Hide:Name");
            editor.Flowsheet.RequestServerUpdate(update);
        }

  }
}
