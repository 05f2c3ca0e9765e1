using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.ViewModel;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{    
    /// <summary>
    /// The changed specification menu strategy
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChangedSpecificationMenuStrategy : IMenuStrategy
    {
        /// <summary>
        /// The editor
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// Gets the menu order.
        /// </summary>
        /// <value>
        /// The menu order.
        /// </value>
        public double MenuOrder
        {
            get { return 201; }
        }

        /// <summary>
        /// Gets or sets the shared pane manager.
        /// </summary>
        /// <value>The shared pane manager.</value>
        [Import]
        public ISharedPaneManagerServices SharedPaneManager { get; set; }

        #region IMenuStrategy Members

        /// <summary>
        /// Gets the menu configuration.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <returns>Returns the list of menu item pertaining to this strategy</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {   
            // Single models, connectors and mixed selections always get the item; multi-node
            // selections get it only if at least one node is a model.
            switch (menuType)
            {
                case MenuType.Model:
                case MenuType.Connector:
                case MenuType.ConnectorsAndNodes:
                    // Show Specifications
                    var cacheMenu = this.editor.GetPlugin<ISimEditorCacheMenu>();
                    return new List<IMenuItem> { ContextMenuUtility.GetMenuItem(cacheMenu, StringResources.ChangedSpecifications, new DelegateCommand(this.ShowSpecifications)) };

                case MenuType.MultiSelectedNodes:
                    if (GetSelectedModels(this.editor).Any())
                    {
                        // Show Specifications
                        var cacheMenus = this.editor.GetPlugin<ISimEditorCacheMenu>();
                        return new List<IMenuItem> { ContextMenuUtility.GetMenuItem(cacheMenus, StringResources.ChangedSpecifications, new DelegateCommand(this.ShowSpecifications)) };
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// Shows the specifications.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ShowSpecifications(object obj)
        {
            // Selected models and connectors are passed by name as a comma-joined filter to the
            // property inspector.
            var viewModels = GetSelectedModels(this.editor).ToList();
            viewModels.AddRange(this.editor.GetSelectedConnectors());
            var viewModelNames = viewModels.Select(a => a.SimObject.Name);
            // Names are joined with commas, so a name that itself contains a comma would split
            // into two filter entries.
            this.SharedPaneManager.ShowPane("PropertyInspector", this.editor.Flowsheet, true, new Dictionary<string, string> { { "FilterData", string.Join(",", viewModelNames) } });
        }

        /// <summary>
        /// Gets the selected models.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <returns>Returns the selected model references</returns>
        private static IEnumerable<IBaseViewModel> GetSelectedModels(ISimulationEditorDiagramViewModel editor)
        {
            // Only nodes whose EO type is exactly "Model" count; other node kinds are left out of
            // the filter.
            return editor.GetSelectedNodes().Where(n => n.SimObject.EOType == "Model");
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
            this.SharedPaneManager = null;
        }
    }
}
