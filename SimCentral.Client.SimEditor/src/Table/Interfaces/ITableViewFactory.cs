using SimCentral.Client.IUIServices;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// Interface for the Table View Factory
    /// </summary>
    public interface ITableViewFactory
    {
        /// <summary>
        /// Create the Split Pane View using the respective prefixes and the primary key value
        /// </summary>
        /// <param name="defaultSplitPanePrefix">Default split pane identifier</param>
        /// <param name="defaultPanePrefix">Dfault UI element identifier</param>
        /// <param name="primaryKey">Primary key of the model (i.e equipment ID, Port ID)</param>
        /// <returns>The table view.</returns>
        ITableView CreateView(string defaultSplitPanePrefix, string defaultPanePrefix, string primaryKey);

        /// <summary>
        /// Create the Tab Pane View using the respective prefixes and the primary key value
        /// </summary>
        /// <param name="defaultSplitPanePrefix">Default split pane identifier</param>
        /// <param name="defaultPanePrefix">Dfault UI element identifier</param>
        /// <param name="primaryKey">Primary key of the model (i.e equipment ID, Port ID)</param>
        /// <returns>A static table view.</returns>
        IPaneLayoutView CreateStaticTableView(string defaultSplitPanePrefix, string defaultPanePrefix, string primaryKey);
    }
}
