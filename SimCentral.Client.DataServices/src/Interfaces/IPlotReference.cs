/*
 * Adds no members to IGraphicalObject; it only gives that contract a separate type.
 */
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IPlotReference : IGraphicalObject
    {
    }
}
