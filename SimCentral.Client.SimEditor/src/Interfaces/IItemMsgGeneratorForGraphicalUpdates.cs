using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// This interface is used to process model messages to be pushed to the server. 
    /// </summary>
    public interface IItemMsgGeneratorForGraphicalUpdates
    {
        /// <summary>
        /// Process the model for messages that is to be pushed to the server.
        /// </summary>
        /// <param name="model"><see cref="IGraphicalObject"/> to be processed.</param>
        /// <returns>messageType </returns>
        ItemMsg GetItemMessages(IGraphicalObject model);
    }
}
