/*
 * Builds a "Reset" context-menu entry whose sub-items undo graphical changes on the current
 * selection: moved labels, resized nodes and a graphical flowsheet's custom icon.
 * GetMenuConfiguration inspects the selection once to decide which sub-items apply. Each
 * sub-item's command looks at the selection again when it is clicked, so it acts on what is
 * selected at that moment. Initialize must supply the editor view model before any menu is built,
 * and Dispose clears it again.
 */
namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Client.Shared.Interfaces;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.View;
    using SimCentral.Client.DataServices.DataModel.Instances;
    using Ixvoto.Utilities.ViewModel;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Class to Reset(Size and Position) the selected nodes
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ResetGraphicsToDefaultStrategy : IMenuStrategy
    {
        /// <summary>
        /// Set by Initialize and cleared by Dispose; every other member reads through it, so none
        /// may run outside that window.
        /// </summary>
        private ISimulationEditorDiagramViewModel editorViewModel = null!;

        public double MenuOrder { get { return 331; } }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Gather each kind of resettable item up front; the three flags below are derived from
            // these lists.
            IList<SimLabelViewModel> selectedLabels = GetLabelsFromSelection();
            IList<IResetSize> resetSizeNodeFromSelection = GetSelectedNodeForSizeResetting();

            // The icon check only applies to the graphical-flowsheet menu, so the lookup is
            // skipped for other menu types and gfIconChanged stays false.
            SimGraphicalFlowsheetViewModel? selectedGraphicalFlowsheet = menuType == MenuType.GraphicalFlowsheet ? GetSelectedGraphicalFlowsheetViewModel() : null;

            bool labelPositionChanged = selectedLabels.Any(a => a.IsPositionChanged());
            bool sizeChanged = resetSizeNodeFromSelection.Any(a => a.IsSizeChanged());
            // A thumbnail being present is what counts as a changed icon, because resetting sets
            // it back to an empty string.
            bool gfIconChanged = selectedGraphicalFlowsheet?.HasThumbnail ?? false;

            bool resetApplicable = labelPositionChanged || sizeChanged || gfIconChanged;
            // With nothing to reset, no menu entry is offered at all.
            if (!resetApplicable)
            {
                return null;
            }

            IMenuItem? menuItem = ContextMenuUtility.GetMenuItem(editorViewModel.GetPlugin<ISimEditorCacheMenu>(), SimEditorResources.Reset, null);
            // Drops any sub-items already on the returned item, so each opening rebuilds them from
            // the current flags.
            menuItem.Items?.Clear();
            AddSubMenu(menuType, menuItem, labelPositionChanged, sizeChanged, gfIconChanged);

            // The parent can still end up empty. For example, labels were moved but label
            // positions are locked and no size changed: the flags pass the check above, no
            // sub-item is added, and null is returned.
            return menuItem.Items!=null && menuItem.Items.Count > 0 ? new List<IMenuItem>() {menuItem} : null;
        }

       /// <summary>
       /// Sub-items are added in a fixed order: label position, then size, then icon.
       /// </summary>
       private void AddSubMenu(MenuType menuType, IMenuItem menuItem, bool labelPositionChanged, bool sizeChanged, bool gfIconChanged)
        {
            AddLabelPositionMenu(labelPositionChanged, menuItem);
            AddResetSizeMenu(menuItem, sizeChanged);
            AddResetIconMenu(menuType, menuItem, gfIconChanged);
        }

        private void AddResetIconMenu(MenuType menuType, IMenuItem menuItem, bool gfIconChanged)
        {
            // The menu type is checked again here, alongside the flag, before the icon item is
            // added.
            if (menuType == MenuType.GraphicalFlowsheet && gfIconChanged)
            {
                IMenuItem? resetIcon = ContextMenuUtility.GetMenuItem(editorViewModel.GetPlugin<ISimEditorCacheMenu>() , SimEditorResources.FlowsheetIcon,
                    new DelegateCommand(this.ResetIcon));
                menuItem.AddMenuItem(resetIcon);
            }
        }

        private void ResetIcon(object obj)
        {
            // An empty Thumbnail is written so the flowsheet falls back to its default icon.
            IReadOnlyDictionary<string, string> properties = new Dictionary<string, string>() { { "Thumbnail", string.Empty } };
            SimGraphicalFlowsheetViewModel? selectedGraphicalFlowsheet = GetSelectedGraphicalFlowsheetViewModel();
            selectedGraphicalFlowsheet.GraphicalFlowsheet.UpdateGraphicalProperties(properties);
        }

        private void AddResetSizeMenu(IMenuItem menuItem, bool sizeChanged)
        {
            if (sizeChanged)
            {
                IMenuItem? resetSize = ContextMenuUtility.GetMenuItem(editorViewModel.GetPlugin<ISimEditorCacheMenu>() , SimEditorResources.ResetSize,
                    new DelegateCommand(this.ResetSize));

                menuItem.AddMenuItem(resetSize);
            }
        }

        private void AddLabelPositionMenu(bool labelPositionChanged, IMenuItem menuItem)
        {
            // Besides needing moved labels, this item is hidden while the flowsheet has label
            // positions locked.
            if (labelPositionChanged && !editorViewModel.Flowsheet.IsLabelPositionLocked)
            {
                IMenuItem? resetLabelPosition = ContextMenuUtility.GetMenuItem(editorViewModel.GetPlugin<ISimEditorCacheMenu>(), SimEditorResources.ResetLabelPosition,
                    new DelegateCommand(this.ResetPosition));
                menuItem.AddMenuItem(resetLabelPosition);
            }
        }

        private void ResetSize(object obj)
        {
            // Only selected nodes that implement IResetSize are reset; other selected nodes are
            // ignored.
            IEnumerable<IResetSize> selectedResettableNodes = editorViewModel.GetSelectedNodes().OfType<IResetSize>();
            foreach (IResetSize item in selectedResettableNodes)
            {
                item.ResetSize();
            }
        }

        private void ResetPosition(object obj)
        {
            IList<SimLabelViewModel> selectedLabels = GetLabelsFromSelection();
            ApplyRepositioning(selectedLabels);
        }

        /// <summary>
        /// Resets every label in the given list to its default position; an empty list does
        /// nothing.
        /// </summary>
        internal static void ApplyRepositioning(IList<SimLabelViewModel> selectedLabels)
        {           
            foreach (SimLabelViewModel item in selectedLabels)
            {
                item.ResetPosition();
            }
        }

        /// <summary>
        /// Collects label annotations from the selected nodes and from the selected connectors into
        /// a single list.
        /// </summary>
        private IList<SimLabelViewModel> GetLabelsFromSelection()
        {
            IEnumerable<SimGraphicalObjectViewModel> models = editorViewModel.GetSelectedNodes().OfType<SimGraphicalObjectViewModel>();
            IEnumerable<SimConnectorViewModel> connectors = editorViewModel.GetSelectedConnectors().OfType<SimConnectorViewModel>();

            // Nodes whose Annotations is null are filtered out first so SelectMany does not fail
            // on them.
            List<SimLabelViewModel> labels = GetModelsWithValidAnnotations(models).SelectMany(model => model.Annotations.OfType<SimLabelViewModel>())
                        .ToList();
         
            // Connector labels are appended after the node labels.
            labels.AddRange(connectors.SelectMany(model => model.Annotations.OfType<SimLabelViewModel>()));
            return labels;
        }

        private static IEnumerable<SimGraphicalObjectViewModel> GetModelsWithValidAnnotations(IEnumerable<SimGraphicalObjectViewModel> models)
        {
            return models.Where(model => model.Annotations != null);
        }

        private IList<IResetSize> GetSelectedNodeForSizeResetting()
        {
            return editorViewModel.GetSelectedNodes().OfType<IResetSize>().ToList();
        }

        private SimGraphicalFlowsheetViewModel GetSelectedGraphicalFlowsheetViewModel()
        {
            // Takes the first selected graphical flowsheet; First throws if the selection contains
            // none.
            return editorViewModel.GetSelectedNodes().OfType<SimGraphicalFlowsheetViewModel>().First();
        }

        /// <summary>
        /// Stores only the view model; the canvas argument is not used.
        /// </summary>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editorViewModel = viewModel;
        }

        public void Dispose()
        {
            editorViewModel = null!;
        }
    }
}
