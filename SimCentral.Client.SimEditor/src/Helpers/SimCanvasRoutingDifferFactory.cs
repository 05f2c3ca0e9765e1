using System.ComponentModel.Composition;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.Helpers
{
    /// <summary>
    /// Makes the routing differ of a canvas (<see cref="SimCanvasRoutingDiffer"/>) for the algorithm asked for.
    /// </summary>
    [Export(typeof(ISimCanvasRoutingDifferFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimCanvasRoutingDifferFactory : ISimCanvasRoutingDifferFactory
    {
        public ISimCanvasRoutingDiffer Instantiate(ISimCanvas canvas, DifferAlgorithm algorithm)
        {
            return new SimCanvasRoutingDiffer(canvas, algorithm);
        }
    }
}
