using System.Collections.Generic;
using System.Threading.Tasks;
using NextGenServices.Proxy.ISimSessionService;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Can update itself on the Server or Objects it owns
    /// </summary>
    public interface IGraphicalOperations
    {
        /// <summary>
        /// delta all ints and doubles and delta strings
        /// will return null if the object has no delta messages 
        /// </summary>
        /// <param name="format">Base format type used to envelope message</param>
        /// <param name="graphicalDoubles">Dictionary of graphical doubles that are eventually Serialized into a byte array for server consumption</param>
        /// <param name="graphicalStrings">Dictionary of graphical strings that are eventually Serialized into a byte array for server consumption</param>
        /// <returns>Returns an item message that is serialized to a byte array </returns>
        Messages.ItemMsg GenerateItemMsgForStyleChange(string format, IReadOnlyDictionary<string, double> graphicalDoubles, IReadOnlyDictionary<string, string> graphicalStrings);

        /// <summary>
        /// Does not return the ItemMsg if the body of UnitOfWork function returns false
        /// </summary>
        /// <param name="workInProgress">Dictionary of matched names for the ItemGuid for the new items</param>
        /// <param name="dirtyItems">IEnumerable of ItemMessages</param>
        Task<bool> RequestUpdate(Dictionary<string, string> workInProgress, IEnumerable<Messages.ItemMsg> dirtyItems);

        /// <summary>
        /// Maps each style key to its current value.
        /// </summary>
        Dictionary<string, string> GraphicStylePair { get; }
    }
}
