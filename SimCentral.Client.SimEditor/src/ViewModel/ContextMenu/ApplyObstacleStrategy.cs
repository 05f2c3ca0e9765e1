namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.View;
    using Syncfusion.UI.Xaml.Diagram.Controls;

    /// <summary>
    /// The apply obstacle strategy
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ApplyObstacleStrategy : IMenuStrategy
    {
        /// <summary>
        /// The editor
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// The menu item
        /// </summary>
        private IMenuItem menuItem;

        /// <summary>
        /// model Eo type
        /// </summary>
        private const string ModelEoType = "Model";

        /// <summary>
        /// Gets the menu order.
        /// </summary>
        /// <value>
        /// The menu order.
        /// </value>
        public double MenuOrder
        {
            // Order 496 places this item directly after the Connections submenu, whose order is
            // 495.
            get { return 496; }
        }

        #region IMenuStrategy Members

        /// <summary>
        /// Gets the menu configuration.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <returns>
        /// Returns the list of menu item pertaining to this strategy
        /// </returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            var selectedNodes = this.editor.GetSelectedNodes().ToList();

            // Applies only when exactly one item is selected and it is a node of EO type "Model",
            // compared case-sensitively.
            var isApplicable = this.editor.GetSelectedItems().Count() == 1 && selectedNodes.Any() && selectedNodes[0].SimObject.EOType.Equals(ModelEoType, StringComparison.Ordinal);

            // The item is hidden entirely when obstacle avoidance is off for the whole flowsheet.
            if (!isApplicable || !this.editor.Flowsheet.AvoidObstacles)
            {
                return null;
            }

            var cacheMenu = this.editor.GetPlugin<ISimEditorCacheMenu>();
            // The item is kept in a field because ApplyObstacle reads its checked and shadow state
            // when the command runs.
            this.menuItem = ContextMenuUtility.GetMenuItem(cacheMenu, SimEditorResources.AvoidObstacles, new DelegateCommand(this.ApplyObstacle, CanAvoidObstacle));

            var selectModelReferenceViewModels = this.editor.GetSelectedNodes().Where(viewModel => viewModel is ModelReferenceViewModel).ToList();
            // Checked if any selected model reference is already an obstacle.
            this.menuItem.IsChecked = selectModelReferenceViewModels.Any(viewModel => ((ModelReferenceViewModel)viewModel).Constraints.HasFlag(ModelConstraints.Obstacle));
            // Shadow marks a mixed selection: some are obstacles and some are not.
            this.menuItem.IsShadow = this.menuItem.IsChecked && selectModelReferenceViewModels.Any(viewModel => !((ModelReferenceViewModel)viewModel).Constraints.HasFlag(ModelConstraints.Obstacle));
            return new List<IMenuItem> { this.menuItem };
        }

        /// <summary>
        /// Determines whether this instance [can avoid obstacle] the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can avoid obstacle] the specified object; otherwise, <c>false</c>.
        /// </returns>
        private static bool CanAvoidObstacle(object obj)
        {
            return true;
        }

        /// <summary>
        /// Applies the obstacle. 
        /// </summary>
        /// <param name="obj">The object.</param>
        private void ApplyObstacle(object obj)
        {
            // Only the first selected model reference is changed; First throws if the selection
            // holds none.
            var selectedModelReferenceViewModel = this.editor.GetSelectedNodes().OfType<IModelReferenceViewModel>().First();
            Dictionary<string, string> obstacleInfo;
            // Unchecked, or mixed, sets the flag to true; only a fully checked state clears it, so
            // a mixed selection becomes uniform.
            if ((!this.menuItem.IsChecked && !this.menuItem.IsShadow) || (this.menuItem.IsChecked && this.menuItem.IsShadow))
            {
                obstacleInfo = new Dictionary<string, string> { { "Obstacle", "true" } };
            }
            else
            {
                obstacleInfo = new Dictionary<string, string> { { "Obstacle", "false" } };
            }

            selectedModelReferenceViewModel.Model.ChangeModelGraphicalStringValue(obstacleInfo, selectedModelReferenceViewModel.GraphicalObject.Name);
        }

        #endregion

        /// <summary>
        /// Initializes the specified canvas.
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
