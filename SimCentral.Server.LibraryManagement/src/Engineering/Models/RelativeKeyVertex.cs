/*
 * Wraps a RelativeKey as a graph vertex by assigning it to Value on construction.
 */
using Ixvoto.Math.Graph;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    public class RelativeKeyVertex : Vertex<RelativeKey>
    {
        public RelativeKeyVertex(RelativeKey relativeKey)
        {
            Value = relativeKey;
        }
    }
}
