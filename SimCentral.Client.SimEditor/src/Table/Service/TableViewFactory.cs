using System.ComponentModel.Composition;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.Table.View;

namespace SimCentral.Client.SimEditor.Table.Service
{
    /// <summary>
    /// View Factory class
    /// </summary>
    [Export(typeof(ITableViewFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TableViewFactory : ITableViewFactory
    {
        /// <summary>
        /// Creates a new instance of ITableView
        /// </summary>
        /// <param name="defaultSplitPanePrefix">The default split pane prefix.</param>
        /// <param name="defaultPanePrefix">The default pane prefix.</param>
        /// <param name="primaryKey">The primary key.</param>
        /// <returns>A new instance of ITableView</returns>
        public ITableView CreateView(string defaultSplitPanePrefix, string defaultPanePrefix, string primaryKey)
        {
            // The split pane and content pane both take names derived from the primary key;
            // TablePane.GetPane depends on the content pane name to find open panes.
            var view = new TableWindowLayoutView()
                           {
                               Name = PaneManagerUtilities.GetSplitPaneName(defaultSplitPanePrefix, primaryKey),
                           };
            view.TablePane.Name = PaneManagerUtilities.GetContentPaneName(defaultPanePrefix, primaryKey);

            return view;
        }

        /// <summary>
        /// Creates a new instance of IPaneLayoutView
        /// </summary>
        /// <param name="defaultSplitPanePrefix">The default split pane prefix.</param>
        /// <param name="defaultPanePrefix">The default pane prefix.</param>
        /// <param name="primaryKey">The primary key.</param>
        /// <returns>A new instance of IPaneLayoutView</returns>
        public IPaneLayoutView CreateStaticTableView(string defaultSplitPanePrefix, string defaultPanePrefix, string primaryKey)
        {
            // Same naming rule as CreateView, so static and editable views of one table share the
            // same name pattern.
            var view = new StaticTableWindowLayoutView()
                                {
                                    Name = PaneManagerUtilities.GetSplitPaneName(defaultSplitPanePrefix, primaryKey)
                                };
            view.StaticTablePane.Name = PaneManagerUtilities.GetContentPaneName(defaultPanePrefix, primaryKey);
            return view;
        }
    }
}
