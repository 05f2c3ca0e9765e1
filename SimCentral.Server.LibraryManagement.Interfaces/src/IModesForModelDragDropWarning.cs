/*
 * Holds three settable flags, Process, FluidFlow and Dynamics, exposed by ILibrary.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IModesForModelDragDropWarning
    {
        bool Process { get; set; }
        bool FluidFlow { get; set; }
        bool Dynamics { get; set; }
    }
}
