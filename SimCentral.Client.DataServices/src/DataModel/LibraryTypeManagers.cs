using System;
using System.Linq;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// The manager of one kind of top-level library child (models, fluid types, curve types,
    /// cut set types): the children are kept as an extension of the library, created from the
    /// server's items and found by object id or, failing that, by name (ignoring case), as
    /// <see cref="LibraryAssayTypeManager"/> does for assay types.
    /// </summary>
    public abstract class LibraryTopLevelTypeManager<T> : ILibraryTypeManager where T : class, IGraphicalContainer
    {
        /// <summary>
        /// A child from a new item of a unit of work.
        /// </summary>
        protected abstract T Create(ILibrary library, Messages.ItemMsg item);

        /// <summary>
        /// A child from an item of a clean (full) list.
        /// </summary>
        protected abstract T Create(ILibrary library, string name, long objectId);

        /// <summary>
        /// The library's children of this kind (created empty on first use).
        /// </summary>
        public static SimObjectCollection<T> GetLibraryData(ILibrary library)
        {
            var collection = library.GetExtension<SimObjectCollection<T>>();
            if (collection == null)
            {
                library.AddExtension(collection = new SimObjectCollection<T>());
            }

            return collection;
        }

        protected static T Find(ILibrary library, string name)
        {
            return string.IsNullOrEmpty(name)
                ? null
                : GetLibraryData(library).FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        protected static T Find(ILibrary library, long objectId)
        {
            return objectId <= 0 ? null : GetLibraryData(library).FirstOrDefault(c => c.ObjectId == objectId);
        }

        public virtual void PreDelete(ILibrary library)
        {
            library.GetExtension<SimObjectCollection<T>>()?.Clear();
        }

        public virtual void ProcessUnitOfWork(ILibrary library, Messages.UnitOfWorkMsg work)
        {
            // The child's name is the level of the work's key just below the library.
            var pk = new PrimaryKey(work.Namespace, work.NameKey);
            var currentLevel = library.PrimaryKeyInfo.OriginalLevels.Count;
            if (pk.OriginalLevels.Count > currentLevel)
            {
                Find(library, pk.OriginalLevels[currentLevel])?.ProcessUnitOfWork(work);
            }
        }

        public virtual void ProcessNewItems(ILibrary library, Messages.ItemMsg item)
        {
            var child = Create(library, item);
            child.ProcessDirtyItemMsg(item);
            GetLibraryData(library).Add(child);
            (ServerFactory.ClientDataAccess as IUnitOfWorkDataAccess)?.FetchUnitOfWork(child);
        }

        public virtual void ProcessRemovedItems(ILibrary library, Messages.ItemMsg item)
        {
            var child = Find(library, item.ObjectId) ?? Find(library, item.Name);
            if (child != null)
            {
                Library.RemoveElement(child, GetLibraryData(library));
            }
        }

        public virtual void PreProcessCleanItems(ILibrary library)
        {
            GetLibraryData(library).Clear();
        }

        public virtual void ProcessCleanItems(ILibrary library, Messages.ItemMsg item)
        {
            var child = Create(library, item.Name, item.ObjectId);
            child.ProcessDirtyItemMsg(item);
            GetLibraryData(library).Add(child);
            (ServerFactory.ClientDataAccess as IUnitOfWorkDataAccess)?.FetchUnitOfWork(child);
        }

        public virtual void UpdatePrimaryKey(ILibrary library)
        {
            var collection = library.GetExtension<SimObjectCollection<T>>();
            if (collection != null)
            {
                foreach (var child in collection)
                {
                    child.UpdatePrimaryKey();
                }
            }
        }

        public virtual void PreProcessDirtyItems(ILibrary library)
        {
        }

        public virtual void ProcessDirtyItems(ILibrary library, Messages.ItemMsg item)
        {
            var child = Find(library, item.ObjectId) ?? Find(library, item.Name);
            // The server renames the item in the library's unit of work, the new name under "Rename" (which in the
            // item's own unit of work renames an icon).
            if (child is SimObject renamed && item.Strings != null && item.Strings.TryGetValue("Rename", out var newName) && item.Strings.Remove("Rename"))
            {
                var oldName = renamed.Name;
                renamed.Name = newName;
                renamed.RenamePostProcess(oldName, newName);
            }

            child?.ProcessDirtyItemMsg(item);
        }

        public virtual void PostProcessDirtyItems(ILibrary library)
        {
        }

        public virtual void RemoveElements(ILibrary library)
        {
            Library.RemoveElements(GetLibraryData(library));
        }

        public virtual ISimObjectCollection GetCollection(ILibrary library)
        {
            return GetLibraryData(library);
        }
    }

    /// <summary>
    /// The library's models.
    /// </summary>
    public class LibraryModelTypeManager : LibraryTopLevelTypeManager<IModel>
    {
        protected override IModel Create(ILibrary library, Messages.ItemMsg item) => new Model(library, item);

        protected override IModel Create(ILibrary library, string name, long objectId) => new Model(library, name) { ObjectId = objectId };

        /// <summary>
        /// The library's model named <paramref name="modelName"/> (ignoring case), or null.
        /// </summary>
        public static IModel FindModel(ILibrary library, string modelName) => Find(library, modelName);
    }

    /// <summary>
    /// The library's fluid types.
    /// </summary>
    public class LibraryFluidTypeManager : LibraryTopLevelTypeManager<IFluidType>
    {
        protected override IFluidType Create(ILibrary library, Messages.ItemMsg item) => new FluidType(library, item);

        protected override IFluidType Create(ILibrary library, string name, long objectId) => new FluidType(library, name) { ObjectId = objectId };
    }

    /// <summary>
    /// The library's cut set types.
    /// </summary>
    public class LibraryCutSetTypeManager : LibraryTopLevelTypeManager<ICutSetType>
    {
        protected override ICutSetType Create(ILibrary library, Messages.ItemMsg item) => new CutSetType(library, item);

        protected override ICutSetType Create(ILibrary library, string name, long objectId) => new CutSetType(library, name) { ObjectId = objectId };
    }

    /// <summary>
    /// The library's curve types; the library reads them as
    /// <c>GetLibraryData(library).CurveTypes</c>.
    /// </summary>
    public class LibraryCurveTypeManager : LibraryTopLevelTypeManager<ICurveType>
    {
        protected override ICurveType Create(ILibrary library, Messages.ItemMsg item) => new CurveType(library, item);

        protected override ICurveType Create(ILibrary library, string name, long objectId) => new CurveType(library, name) { ObjectId = objectId };

        /// <summary>
        /// The library's curve types.
        /// </summary>
        public static new LibraryCurveTypeData GetLibraryData(ILibrary library)
        {
            return new LibraryCurveTypeData(LibraryTopLevelTypeManager<ICurveType>.GetLibraryData(library));
        }
    }

    /// <summary>
    /// The curve types of a library.
    /// </summary>
    public sealed class LibraryCurveTypeData
    {
        public LibraryCurveTypeData(SimObjectCollection<ICurveType> curveTypes)
        {
            this.CurveTypes = curveTypes;
        }

        public SimObjectCollection<ICurveType> CurveTypes { get; }
    }

    /// <summary>
    /// The fluid components; they sit under the fluid types, so work is found by object id
    /// there (as <see cref="LibraryBlendManager"/> finds blends).
    /// </summary>
    public class LibraryFluidComponentManager : LibrarySubTypeManager
    {
        public override void ProcessUnitOfWork(ILibrary library, Messages.UnitOfWorkMsg work)
        {
            library.FluidTypes.SelectMany(f => f.FluidComponents).FirstOrDefault(c => c.ObjectId == work.ObjectId)?.ProcessUnitOfWork(work);
        }

        public override void ProcessDirtyItems(ILibrary library, Messages.ItemMsg item)
        {
            // Not a top-level object; its owner processes its items.
        }
    }

    /// <summary>
    /// The temperature cuts of the cut set types.
    /// </summary>
    public class LibraryCutSetTypeTemperatureManager : LibrarySubTypeManager
    {
        public override void ProcessUnitOfWork(ILibrary library, Messages.UnitOfWorkMsg work)
        {
            library.CutSetTypes.SelectMany(c => c.TemperatureCutItems).FirstOrDefault(t => t.ObjectId == work.ObjectId)?.ProcessUnitOfWork(work);
        }

        public override void ProcessDirtyItems(ILibrary library, Messages.ItemMsg item)
        {
            // Not a top-level object; its owner processes its items.
        }
    }

    /// <summary>
    /// The distillation gravities of the assay types.
    /// </summary>
    public class LibraryDistillationGravityManager : LibrarySubTypeManager
    {
        public override void ProcessUnitOfWork(ILibrary library, Messages.UnitOfWorkMsg work)
        {
            library.AssayTypes.SelectMany(a => a.DistillationGravities).FirstOrDefault(d => d.ObjectId == work.ObjectId)?.ProcessUnitOfWork(work);
        }

        public override void ProcessDirtyItems(ILibrary library, Messages.ItemMsg item)
        {
            // Not a top-level object; its owner processes its items.
        }
    }
}
