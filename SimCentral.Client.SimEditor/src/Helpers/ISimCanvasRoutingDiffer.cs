using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SimCentral.Client.SimEditor.Helpers
{
    /// <summary>
    /// Base Diffing class that is specifically designed to run by the <see cref="ISimCanvas"/>
    /// </summary>
    public interface ISimCanvasRoutingDiffer
    {
        /// <summary>
        /// Calls an implementation of diffing connector points, this method runs asynchronously. 
        /// The arguments will be queued by the underlying implementation to decouple the delay often required diffing operations.
        /// </summary>
        /// <param name="excludedConnectors">A <see cref="HashSet{T}"/> of <see cref="IConnector"/> types listing connectors to exclude from recalculation.</param>
        /// <returns>A <see cref="Task"/> representing the asynchronous operation.</returns>
        Task QueueUpdateAutomaticRouting(HashSet<IConnector> excludedConnectors);
    }
}
