using Newtonsoft.Json.Linq;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A canvas item as UI automation sees it: the canvas binds its views' automation id, name and
    /// item status to these.
    /// </summary>
    public interface IBaseUiaObject : IAutomationViewModel
    {
        /// <summary>
        /// Gets the item's status as the canvas reports it.
        /// </summary>
        JObject ItemStatus { get; }
    }
}
