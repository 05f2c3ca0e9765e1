namespace SimCentral.Client.DataServices.DataModel
{
    using Interfaces;

    /// <summary>
    /// The manager of a library item type that is not a top-level child of the library: it takes
    /// only the units of work of its own objects; the other steps do nothing.
    /// </summary>
    public abstract class LibrarySubTypeManager : ILibraryTypeManager
    {
        public virtual void PreDelete(ILibrary library)
        {
        }

        public abstract void ProcessUnitOfWork(ILibrary library, Messages.UnitOfWorkMsg work);

        public virtual void ProcessNewItems(ILibrary library, Messages.ItemMsg item)
        {
        }

        public virtual void ProcessRemovedItems(ILibrary library, Messages.ItemMsg item)
        {
        }

        public virtual void PreProcessCleanItems(ILibrary library)
        {
        }

        public virtual void ProcessCleanItems(ILibrary library, Messages.ItemMsg item)
        {
        }

        public virtual void UpdatePrimaryKey(ILibrary library)
        {
        }

        public virtual void PreProcessDirtyItems(ILibrary library)
        {
        }

        public virtual void ProcessDirtyItems(ILibrary library, Messages.ItemMsg item)
        {
        }

        public virtual void PostProcessDirtyItems(ILibrary library)
        {
        }

        public virtual void RemoveElements(ILibrary library)
        {
        }

        public virtual ISimObjectCollection GetCollection(ILibrary library) => null;
    }
}
