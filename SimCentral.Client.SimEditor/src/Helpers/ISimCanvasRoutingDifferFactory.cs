using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.Helpers
{
    /// <summary>
    /// A common interface used to create an instance of <see cref="ISimCanvasRoutingDiffer"/>
    /// </summary>
    public interface ISimCanvasRoutingDifferFactory
    {
        /// <summary>
        /// Create a routing differ for the given canvas.
        /// </summary>
        /// <param name="canvas">The <see cref="ISimCanvas"/> which the <see cref="ISimCanvasRoutingDiffer"/> should use.</param>
        /// <param name="algorithm">A <see cref="DifferAlgorithm"/> defining the <see cref="DifferAlgorithm"/></param>
        /// <returns>An instance of the <see cref="ISimCanvasRoutingDiffer"/> implementation requested.</returns>
        ISimCanvasRoutingDiffer Instantiate(ISimCanvas canvas, DifferAlgorithm algorithm);
    }
}
