namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Allow plug-ins to supply an order.
    /// </summary>
    public interface ISimEditorPluginOrder
    {
        /// <summary>
        /// Order
        /// </summary>
        int Order { get; }
    }
}
