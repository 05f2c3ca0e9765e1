/*
 * Declares per-library processing of session-service messages: a unit of work, plus new, removed,
 * clean and dirty items. Clean items have a pre-step, and dirty items have both a pre-step and a
 * post-step alongside their per-item calls. The manager also updates the library's primary key,
 * removes elements, handles pre-delete and returns the library's collection.
 */
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface ILibraryTypeManager
    {
        void PreDelete(ILibrary library);

        void ProcessUnitOfWork(ILibrary library, Messages.UnitOfWorkMsg work);

        void ProcessNewItems(ILibrary library, Messages.ItemMsg item);

        void ProcessRemovedItems(ILibrary library, Messages.ItemMsg item);

        void PreProcessCleanItems(ILibrary library);

        void ProcessCleanItems(ILibrary library, Messages.ItemMsg item);

        void UpdatePrimaryKey(ILibrary library);

        void PreProcessDirtyItems(ILibrary library);

        void ProcessDirtyItems(ILibrary library, Messages.ItemMsg item);
        
        void PostProcessDirtyItems(ILibrary library);

        void RemoveElements(ILibrary library);

        ISimObjectCollection GetCollection(ILibrary library);
    }
}
