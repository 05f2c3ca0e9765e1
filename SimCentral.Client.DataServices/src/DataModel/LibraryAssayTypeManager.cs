/*
 * Keeps a library's assay types in a SimObjectCollection stored as one of the library's data
 * extensions and applies server unit-of-work items to it. GetLibraryData creates that collection
 * on first use, and lookups try the object id first and the case-insensitive name second before
 * updating or removing an assay type. New and clean items both build an AssayType, load its values
 * from the message, add it, and then fetch that object's own unit of work when the data access
 * supports IUnitOfWorkDataAccess.
 */
using System;
using System.Linq;
using Ixvoto.Utilities.Logging;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class LibraryAssayTypeManager : ILibraryTypeManager
    {
        public void PreDelete(ILibrary library)
        {
            // Uses GetExtension instead of GetLibraryData, so nothing is created when no
            // collection exists; UpdatePrimaryKey below does the same.
            library.GetExtension<SimObjectCollection<IAssayType>>()?.Clear();
        }

        /// <inheritdoc />
        public void ProcessRemovedItems(ILibrary library, Messages.ItemMsg item)
        {
            // The object id wins, and the name is tried only if the id lookup finds nothing; for
            // example, id 0 with name "Crude" matches by name.
            var result = FindAssayType(library, item.ObjectId) ?? FindAssayType(library, item.Name);
            if (result != null)
                Library.RemoveElement(result, GetLibraryData(library));
        }

        public void UpdatePrimaryKey(ILibrary library)
        {
            var collection = library.GetExtension<SimObjectCollection<IAssayType>>();
            if (collection != null)
                foreach (var child in collection)
                    child.UpdatePrimaryKey();
        }

        public void ProcessUnitOfWork(ILibrary library, Messages.UnitOfWorkMsg work)
        {
            var pk = new PrimaryKey(work.Namespace, work.NameKey);
            var currentLevel = library.PrimaryKeyInfo.OriginalLevels.Count;
            // Example: a library key with 2 levels and a message key with 3 selects the level at
            // index 2, the first name below the library. A message at the library's own level does
            // nothing.
            if (pk.OriginalLevels.Count > currentLevel)
            {
                var childName = pk.OriginalLevels[currentLevel];
                FindAssayType(library, childName)?.ProcessUnitOfWork(work);
            }
        }

        private static IAssayType FindAssayType(ILibrary library, string assayName)
        {
            // Null or empty names match nothing; the comparison ignores case and the first match
            // wins.
            return string.IsNullOrEmpty(assayName)
                ? null
                : (from model in GetLibraryData(library) where string.Equals(model.Name, assayName, StringComparison.OrdinalIgnoreCase) select model).FirstOrDefault();
        }

        private static IAssayType FindAssayType(ILibrary library, long handle)
        {
            // Ids of zero or less are treated as absent.
            return handle <= 0
                ? null
                : (from model in GetLibraryData(library) where model.ObjectId == handle select model).FirstOrDefault();
        }

        public static SimObjectCollection<IAssayType> GetLibraryData(ILibrary library)
        {
            var collection = library.GetExtension<SimObjectCollection<IAssayType>>();
            // Created and registered on first request, so callers never receive null.
            if (collection == null)
                library.AddExtension(collection = new SimObjectCollection<IAssayType>());
            return collection;
        }

        

        #region Process Unit Of Work Segments

        /// <inheritdoc />
        public void ProcessNewItems(ILibrary library, Messages.ItemMsg item)
        {
            var newAssayType = new AssayType(library, item);
            newAssayType.ProcessDirtyItemMsg(item);
            // The assay type is added after its values are loaded, and its own unit of work is
            // then fetched if the data access supports it.
            GetLibraryData(library).Add(newAssayType);
            (ServerFactory.ClientDataAccess as IUnitOfWorkDataAccess)?.FetchUnitOfWork(newAssayType);
        }

        /// <inheritdoc />
        public void PreProcessCleanItems(ILibrary library)
        {
            GetLibraryData(library)?.Clear();
        }

        /// <inheritdoc />
        public void ProcessCleanItems(ILibrary library, Messages.ItemMsg item)
        {
            // Unlike new items, built from the name, with the ObjectId copied from the message.
            var newModel = new AssayType(library, item.Name) { ObjectId = item.ObjectId };
            newModel.ProcessDirtyItemMsg(item);
            GetLibraryData(library).Add(newModel);
            (ServerFactory.ClientDataAccess as IUnitOfWorkDataAccess)?.FetchUnitOfWork(newModel);
        }

        /// <inheritdoc />
        public void PreProcessDirtyItems(ILibrary library)
        {
        }

        /// <inheritdoc />
        public void ProcessDirtyItems(ILibrary library, Messages.ItemMsg item)
        {
            // Items that match no assay type by id or by name are ignored.
            if (!((FindAssayType(library, item.ObjectId) ?? (ISimObject)FindAssayType(library, item.Name)) is ISimObject foundAssayType))
                return;

            foundAssayType.ProcessDirtyItemMsg(item);
        }

        /// <inheritdoc />
        public void PostProcessDirtyItems(ILibrary library) { }

        /// <inheritdoc />
        public void RemoveElements(ILibrary library)
        {
            Library.RemoveElements(GetLibraryData(library));
        }


        #endregion // Process Unit Of Work Segments

        /// <inheritdoc />
        public ISimObjectCollection GetCollection(ILibrary library)
        {
            return GetLibraryData(library);
        }
    }
}
