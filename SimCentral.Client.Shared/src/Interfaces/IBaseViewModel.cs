/*
 * Exposes a view model's simulation and graphical objects with its dispose and cleanup methods.
 */
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Interfaces
{
    public interface IBaseViewModel 
    {
        ISimObject SimObject { get; }
        IGraphicalObject GraphicalObject { get; }
        void Dispose();
        void PostCleanUp();
        void CleanUp();
    }
}
