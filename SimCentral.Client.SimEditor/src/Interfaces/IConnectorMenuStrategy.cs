namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Defines a menu strategy used to provide context menus for the connector.
    /// </summary>
    public interface IConnectorMenuStrategy : IMenuStrategy, ISimEditorPlugin
    {
        /// <summary>
        /// A mechanism forcing the menu to refresh (ideally in line) with the type 
        /// of connector route.
        /// </summary>
        void RefreshMenu();
    }
}
