using Ixvoto.Math.Graph;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Subclass of <see cref="Vertex{T}"/> whose value is <see cref="RelativeKey"/>.
    /// </summary>
    public class RelativeKeyVertex : Vertex<RelativeKey>
    {
        /// <summary>
        /// Initializes a new instance of the RelativeKeyVertex class.
        /// </summary>
        /// <param name="relativeKey"></param>
        public RelativeKeyVertex(RelativeKey relativeKey)
        {
            // Value is set after base construction, so the base constructor sees no value.
            Value = relativeKey;
        }
    }
}
