namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A canvas item that UI automation finds by a stable identifier.
    /// </summary>
    public interface IAutomationViewModel
    {
        /// <summary>
        /// Gets the identifier UI automation uses for the item.
        /// </summary>
        string AutomationId { get; }
    }
}
