/*
 * Extends entity serialization for graphical containers: serializes their graphical objects and
 * gives a default width and height through a readonly reference.
 */
using JetBrains.Annotations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities
{
    public interface IGraphicalEntitySerializer : IEntitySerializer
    {
        object GetGraphicalObjects([NotNull] IGraphicalContainer simObject);

        ref readonly (double width, double height) GetDefaultSize();
    }
}
