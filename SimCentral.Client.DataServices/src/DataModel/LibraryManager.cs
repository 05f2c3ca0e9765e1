namespace SimCentral.Client.DataServices.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using NextGenServices.Proxy.ISimSessionService;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The libraries the server holds (not a simulation's own custom library): the list follows
    /// the units of work the server sends for the root (an empty name key), and the library
    /// commands go to the server through the data access.
    /// </summary>
    public class LibraryManager : ILibraryManager
    {
        private readonly IClientDataAccess clientDataAccess;
        private ILibrary activeLibrary;

        public LibraryManager(IClientDataAccess clientDataAccess)
        {
            this.clientDataAccess = clientDataAccess;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int RenameTabCounter { get; set; }

        public ObservableCollection<ILibrary> Libraries { get; } = new ObservableCollection<ILibrary>();

        public ILibrary ActiveLibrary
        {
            get => this.activeLibrary;
            set
            {
                if (!ReferenceEquals(this.activeLibrary, value))
                {
                    this.activeLibrary = value;
                    this.OnPropertyChanged(nameof(this.ActiveLibrary));
                }
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A unit of work for the root: its "Library" items add, refresh and remove libraries.
        /// Items of a simulation's custom library (by object id) go to that library instead.
        /// </summary>
        public void ProcessUnitOfWorkOnLibraries(Messages.UnitOfWorkMsg work, Lazy<IReadOnlyList<ILibrary>> customLibs)
        {
            if (work == null)
            {
                return;
            }

            if (work.CleanItems != null && work.CleanItems.Length > 0)
            {
                foreach (var item in LibraryItems(work.CleanItems))
                {
                    this.AddOrUpdate(item, customLibs);
                }
            }

            foreach (var item in LibraryItems(work.NewItems))
            {
                this.AddOrUpdate(item, customLibs);
            }

            foreach (var item in LibraryItems(work.DirtyItems))
            {
                this.AddOrUpdate(item, customLibs);
            }

            foreach (var item in LibraryItems(work.RemovedItems))
            {
                var library = this.Find(item);
                if (library != null)
                {
                    this.Libraries.Remove(library);
                    if (ReferenceEquals(library, this.ActiveLibrary))
                    {
                        this.ActiveLibrary = null;
                    }
                }
            }
        }

        private static IEnumerable<Messages.ItemMsg> LibraryItems(Messages.ItemMsg[] items)
        {
            return (items ?? Array.Empty<Messages.ItemMsg>())
                .Where(i => i != null && string.Equals(i.ItemType, "Library", StringComparison.OrdinalIgnoreCase));
        }

        private void AddOrUpdate(Messages.ItemMsg item, Lazy<IReadOnlyList<ILibrary>> customLibs)
        {
            var custom = customLibs?.Value?.FirstOrDefault(l => l != null && item.ObjectId > 0 && l.ObjectId == item.ObjectId);
            if (custom != null)
            {
                custom.ProcessDirtyItemMsg(item);
                return;
            }

            var library = this.Find(item);
            if (library == null)
            {
                library = new Library(null, item.Name, item) { ObjectId = item.ObjectId };
                this.Libraries.Add(library);
                (this.clientDataAccess as IUnitOfWorkDataAccess)?.FetchUnitOfWork(library);
            }

            library.ProcessDirtyItemMsg(item);
        }

        private ILibrary Find(Messages.ItemMsg item)
        {
            return (item.ObjectId > 0 ? this.Libraries.FirstOrDefault(l => l.ObjectId == item.ObjectId) : null)
                ?? this.FindLibrary(item.Name);
        }

        public ILibrary FindLibrary(string libraryName)
        {
            return string.IsNullOrEmpty(libraryName)
                ? null
                : this.Libraries.FirstOrDefault(l => string.Equals(l.Name, libraryName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Asks the server to delete the library; the server's unit of work (or its delete
        /// callback) then takes it out of <see cref="Libraries"/>.
        /// </summary>
        public Task<bool> DeleteLibrary(string libraryName)
        {
            var library = this.FindLibrary(libraryName);
            // The server deletes a library in the unit of work of the library list (an empty key), as it sends the list.
            return library == null ? Task.FromResult(false) : library.RequestServerUpdate(new Messages.UnitOfWorkMsg
            {
                Namespace = library.PrimaryKeyInfo.Namespace,
                NameKey = string.Empty,
                ItemType = "Libraries",
                RemovedItems = new[] { new Messages.ItemMsg { Name = library.Name, ObjectId = library.ObjectId, ItemType = library.EOType } },
            });
        }

        /// <summary>
        /// Imports a library file under its file name; returns the server's answer (empty when
        /// it was imported, else why not).
        /// </summary>
        public string ImportLibrary(string importFileName, bool canForceImport = false)
        {
            // Sent deflate-compressed, as a simulation's import is (the server decompresses it).
            using (var stream = SimulationUtilities.GetImportStream(importFileName))
            {
                return this.clientDataAccess.ImportLibrary(Path.GetFileNameWithoutExtension(importFileName), stream, canForceImport);
            }
        }

        public Task ExportLibrary(string libraryName, string exportFileWithPathAndExtension)
        {
            return this.clientDataAccess.ExportLibrary(libraryName, exportFileWithPathAndExtension);
        }
    }
}
