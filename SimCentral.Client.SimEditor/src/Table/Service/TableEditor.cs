/*
 * Adds an "Edit" entry to the table context menu. The editor view model stored by Initialize is
 * read by GetMenuConfiguration and OpenPane, so menu calls belong between Initialize and Dispose.
 * Choosing the entry opens the shared "Table" pane for the single selected item's sim object.
 * Unlike the static table entry, it neither casts to ITable nor requests data first. With
 * NonShared creation each import gets its own instance and its own stored editor.
 */
namespace SimCentral.Client.SimEditor.Table.Service
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.Shared.Interfaces;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.View;
    using SimCentral.Client.SimEditor.ViewModel.ContextMenu;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;

    // 667 - Table
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SimCentralFeature("TableEditor")]
    public class TableEditor : IMenuStrategy, ISimEditorPlugin
    {
        /// <summary>
        /// Assigned in Initialize and set to null in Dispose; it is dereferenced without a null
        /// check.
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        private readonly ISharedPaneManagerServices sharedPaneManager;

        [ImportingConstructor]
        public TableEditor(ISharedPaneManagerServices sharedPaneManager)
        {
            sharedPaneManager.ThrowIfNullArgument(nameof(sharedPaneManager));
            this.sharedPaneManager = sharedPaneManager;
        }

        /// <summary>
        ///     Initializes the plugin with the canvas.
        /// </summary>
        /// <param name="canvas">
        ///     The sim canvas.
        /// </param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        public void Dispose()
        {
            this.editor = null;
        }

        public double MenuOrder => 667;

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Null, not an empty list, means no entry: other menu types and selections of zero or
            // several items are skipped.
            if (menuType != MenuType.Table || this.editor.GetSelectedItems().Count() != 1)
            {
                return null;
            }

            var menuPlugin = this.editor.GetPlugin<ISimEditorCacheMenu>();

            var menu = ContextMenuUtility.GetMenuItem(menuPlugin, "Edit", new DelegateCommand(this.OpenPane));


            return new List<IMenuItem> { menu };
        }

        private void OpenPane(object obj)
        {
            // Passes the selected sim object as it is; the pane manager receives whatever type it
            // has.
            var table = this.editor.GetSelectedItems().First().SimObject;
            this.sharedPaneManager.ShowPane("Table", table, true, null);
        }
    }
}
