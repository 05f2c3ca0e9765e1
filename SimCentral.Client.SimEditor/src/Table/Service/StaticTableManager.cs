/*
 * Adds a "View Static Table" entry to the table context menu. Initialize stores the editor view
 * model, which GetMenuConfiguration and OpenPane read, so menu calls belong between Initialize and
 * Dispose. Choosing the entry runs OpenPane on the single selected table. OpenPane asks the table
 * to fetch its data from the server, then opens the shared "StaticTable" pane, the name
 * StaticTablePane is exported under.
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
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;

    // 300 - Static Table
    public class StaticTableManager : IMenuStrategy, ISimEditorPlugin
    {
        /// <summary>
        /// Set by Initialize and cleared by Dispose; both menu methods dereference it without a
        /// null check.
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        private readonly ISharedPaneManagerServices sharedPaneManager;

        [ImportingConstructor]
        public StaticTableManager(ISharedPaneManagerServices sharedPaneManager)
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

        public double MenuOrder => 300;

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Returns null rather than an empty list for any other menu type or when zero or
            // several items are selected; with two selected tables, no entry is offered.
            if (menuType != MenuType.Table || this.editor.GetSelectedItems().Count() != 1)
            {
                return null;
            }

            var menuPlugin = this.editor.GetPlugin<ISimEditorCacheMenu>();
            var menu = ContextMenuUtility.GetMenuItem(menuPlugin, "View Static Table", new DelegateCommand(this.OpenPane));

            return new List<IMenuItem> { menu };
        }

        private void OpenPane(object obj)
        {
            // The selected object must be an ITable, or the cast throws.
            var table = (ITable)this.editor.GetSelectedItems().First().SimObject;
            // The data request is issued before the pane is shown, so the fetch is already under
            // way when the pane opens.
            table.SendRequestToServerToFetchTableData();
            this.sharedPaneManager.ShowPane("StaticTable", table, true, null);
        }
    }
}
