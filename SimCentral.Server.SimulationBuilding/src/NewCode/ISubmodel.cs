/*
 * Extends IIntModelBase with one operation that adds a model reference from a graphical object
 * name and its graphical properties.
 */
namespace NewCode
{
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Submodel interface.
    /// </summary>
    public interface ISubmodel : IIntModelBase
    {
        string AddModelReference(string graphicalObjectName, GraphicalProperties graphicalProperties);
    }
}
