using System;
using System.IO;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using System.IO.Compression;
using SimCentral.Server.LibraryManagement.Engineering.Exceptions;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.Repository.Interfaces;
using Logging = Ixvoto.Utilities.Logging;
using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
using UnitOfWorkMsg = NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg;

namespace SimCentral.Server.LibraryManagement.Repository
{
    /// <summary>
    /// One instance tracks one library: the sessions that share it, its in-memory Library and a
    /// lifecycle state. recordLock guards state, sessions and library. The static members are
    /// shared by every instance.
    /// </summary>
    public class LibraryFile : ILibraryFile, IDisposable
    {
        #region Enum Definition

        /// <summary>
        /// Different formats for exporting.
        /// </summary>
        private enum ExportFormat
        {
            /// <summary>
            /// Xml export format.
            /// </summary>
            Xml = 0,

            /// <summary>
            /// Model library export format.
            /// </summary>
            ModelLib,

            /// <summary>
            /// Libx export format.
            /// </summary>
            Libx
        }

        /// <summary>
        /// Lifecycle: starts in Ctor. CreateOnDisk, Open and Import move to Open. The last Close
        /// moves to Close, and Delete moves to Delete. Any rejected call moves to Error, and
        /// Dispose moves to Dispose. Open accepts only Ctor and Open.
        /// </summary>
        public enum FileState
        {
            Ctor,

            Open,

            Close,

            Delete,

            Error,

            Dispose

        }
        #endregion

        #region Fields/Constants

        /// <summary>
        /// Shared by all instances. The update and validation methods use it without a null check,
        /// so it must be assigned before any of them runs.
        /// </summary>
        public static ICommunication SessionService { get; set; }

        /// <summary>
        ///     The extension.
        /// </summary>
        public const string Extension = ".libx";

        /// <summary>
        ///     The prefix.
        /// </summary>
        public const string Prefix = "Lib ";

        /// <summary>
        /// Matches the ExportFormat member Xml, which is the form IsSupportedExportFormat compares
        /// against.
        /// </summary>
        public const string DefaultExportFormat = "Xml";

        /// <summary>
        /// The "x" prefix is bound to the library schema namespace in the static constructor, and
        /// the query needs that binding.
        /// </summary>
        private const string NamePath = "/x:Library/x:Name";
        /// <summary>
        /// Serializes name allocation across all instances. lastMax is read and written under it.
        /// </summary>
        private static readonly object LockMax = new object();
        private static readonly XmlNamespaceManager Namespaces;

        #endregion

        #region Properties

        public string Folder { get; set; }

        /// <summary>
        ///     Gets or sets the library repository.
        /// </summary>
        ///
        /// <value> The library repository. </value>
        ///
        public static SimCentral.Server.Repository.Interfaces.ILibraryRepository LibraryRepository
        {
            // Every read resolves the repository from ServiceProvider again and stores it in the
            // field.
            get
            {
                 libraryRepository = ServiceProvider.GetService<SimCentral.Server.Repository.Interfaces.ILibraryRepository>(ServiceProvider.Instance);

                return libraryRepository;
            }
            set { libraryRepository = value; }
        }

        #region Private Fields

        /// <summary>
        /// Number chosen by the latest name search. It is volatile, but every write happens under
        /// LockMax.
        /// </summary>
        private static volatile int lastMax;
        /// <summary>
        /// Shared by all instances. Each constructor replaces it with one built from its own
        /// arguments, and Load and Persist always use the latest.
        /// </summary>
        private static ILibraryRepository repository;
        private static SimCentral.Server.Repository.Interfaces.ILibraryRepository libraryRepository;

        #region Proper Locking

        /// <summary>
        /// Recursion is required here. Move, Open, Delete, Export, CreateLibrary and UpdateLibrary
        /// hold this lock while calling Exists, Open or Update, which take it again. A
        /// non-recursive lock would throw LockRecursionException there.
        /// </summary>
        private readonly ReaderWriterLockSlim recordLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        
        /// <summary>
        /// Session IDs sharing the file. Open never adds the same ID twice.
        /// </summary>
        private readonly List<int> sessions = new List<int>();

        public string dataFile;
        private Library library;
        private FileState state;
        #endregion

        #endregion

        #endregion

        static LibraryFile()
        {
            // Set up the namespace reference for later use.
            Namespaces = new XmlNamespaceManager(new NameTable());
            // Same namespace as ExportToXml and GetXElementClone, so NamePath queries work on
            // exported documents.
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        public LibraryFile(string name) : 
            this(ServiceProvider.GetService<IRepositoryEnvironment>(ServiceProvider.Instance), 
                 ServiceProvider.GetService<SimCentral.Server.Repository.Interfaces.ILibraryRepository>(ServiceProvider.Instance), 
                 ServiceProvider.GetService<IApplicationState>(ServiceProvider.Instance), 
                 name)
        {
            this.LogEvents = false;
        }

        /// <summary>
        /// Leaves state at Ctor with no sessions and no library. The library is loaded only by
        /// Open, CreateOnDisk or Import.
        /// </summary>
        public LibraryFile(IRepositoryEnvironment environment, SimCentral.Server.Repository.Interfaces.ILibraryRepository libRep, IApplicationState applicationState, string name)
        {
            environment.ThrowIfNullArgument(nameof(environment), "");

            name.ThrowIfStringNullOrEmptyArgument(nameof(name), "Library name can't be null or empty");

            applicationState.ThrowIfNullArgument(nameof(applicationState), "");

            LibraryRepository = libRep;

            repository = new LibraryXmlRepository(environment, LibraryFactory.Instance, LibraryRepository, applicationState);

            // The repository checks the name before any field of this instance is set.
            repository.VerifyName( name);

            Folder = environment.LibraryDirectory;

            Name = name;
            this.LogEvents = false;
            this.dataFile = name;

            LogEvent(-1, StringUtilities.FormatWith("Ctor, name {0}", name));
        }

        /// <summary>
        /// Dispose(false) releases nothing. The lock and the library are released only through
        /// Dispose().
        /// </summary>
        ~LibraryFile()
        {
            Dispose(false);
        }

        #region Public Properties

        /// <summary>
        /// Gets the state of the library.
        /// </summary>
        /// 
        /// <value>
        /// The state.
        /// </value>
        public FileState State
        {
            get
            {
                recordLock.EnterReadLock();
                try
                {
                    return state;
                }
                finally
                {
                    recordLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        ///     Gets the session.
        /// </summary>
        ///
        /// <value> The session. </value>

        public List<int> Sessions
        {
            // Returns the internal list itself, not a copy, and takes no lock.
            get { return sessions; }
        }

        /// <summary>
        ///     Gets a value indicating whether this object exists.
        /// </summary>
        ///
        /// <value>
        ///     true if exists, false if not.
        /// </value>
        public bool Exists
        {
            get
            {
                recordLock.EnterReadLock();
                try
                {
                    return repository.Exist(Name);
                }
                finally
                {
                    recordLock.ExitReadLock();
                }
            }
        }

        public string Name { get; set; }

        /// <summary>
        ///     Gets the name of the file.
        /// </summary>
        ///
        /// <value> The name of the file. </value>

        public string FileName
        {
            get
            {
                recordLock.EnterReadLock();
                try
                {
                    return dataFile;
                }
                finally
                {
                    recordLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        ///     Gets the session count.
        /// </summary>
        ///
        /// <value> Number of sessions. </value>
        public int SessionCount
        {
            get
            {
                recordLock.EnterReadLock();
                try
                {
                    return sessions.Count;
                }
                finally
                {
                    recordLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        ///     Gets the library.
        /// </summary>
        ///
        /// <value> The library. </value>
        public Library Library
        {
            // Null until Open, CreateOnDisk or Import, and null again after Delete. It is read
            // without the lock.
            get { return library; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the log events.
        /// </summary>
        ///
        /// <value>
        ///     true if log events, false if not.
        /// </value>
        public bool LogEvents { get; set; }

        #endregion

        #region Public Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Closes the given session. 
        /// </summary>
        ///
        /// <param name="session"> The closing session ID. </param>

        public int Close(int session)
        {
            recordLock.EnterWriteLock();
            try
            {
                // Only an Open file and a registered session may close. Anything else sets state
                // to Error for every sharer and throws.
                if ((state == FileState.Open) && sessions.Contains(session))
                {
                    var msg = StringUtilities.FormatWith("Close, open count: {0}",
                        sessions.Count);
                    LogEvent(session, msg);
                    sessions.Remove(session);
                    // The last session leaving moves the file to Close. Example: with sessions [3,
                    // 7], Close(3) returns 1 and the file stays Open; Close(7) then returns 0 and
                    // the file becomes Close.
                    if (sessions.Count <= 0)
                    {
                        LogEvent(session, "Close file");
                        sessions.Remove(session);
                        state = FileState.Close;
                    }
                }
                else
                {
                    state = FileState.Error;
                    var msg2 = StringUtilities.FormatWith("Close: Library in wrong state {0}",
                        state);
                    LogEvent(session, msg2);
                    throw new UnauthorizedAccessException(msg2);
                }

                return sessions.Count;
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }

        /// <summary>
        ///     Creates on disk, create a library for the given session.
        /// </summary>
        ///
        /// <exception cref="UnauthorizedAccessException">
        ///     Thrown when the library is not in its initial state
        ///     or already has sessions.
        /// </exception>
        ///
        /// <param name="session"> Session ID who is requesting creation. </param>

        public void CreateOnDisk(int session)
        {
            recordLock.EnterWriteLock();
            try
            {
                // Allowed only once, from the Ctor state with no sessions. Any later call throws,
                // even after Close.
                if ((state == FileState.Ctor) && (sessions.Count <= 0))
                {
                    // Create a new empty library.
                    library = new Library(Name);

                    // Change state to open before persisting it.
                    state = FileState.Open;

                    // Add a session to the list of session sharing the file.
                    if (session >= 0)
                    {
                        sessions.Add(session);
                    }

                    // Persist the library.
                    Persist(library);

                    LogEvent(session, "Create");
                }
                else
                {
                    Logging.LogUtilities.WriteLine("state = {0} sessions = {1}", state, sessions.Count);
                    var msg = StringUtilities.FormatWith("Create: Library already exists {0}",Name);
                    LogEvent(session, msg);
                    throw new UnauthorizedAccessException(msg);
                }

            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }

        /// <summary>
        ///     Moves the library to the specified new name.
        ///     Put in session to account for open vs closed file state.
        /// </summary>
        ///
        /// <exception cref="IOException">
        ///     Thrown when an Input / Output error
        ///     condition occurs.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        ///     Thrown when the requested file is not
        ///     present.
        /// </exception>
        ///
        /// <param name="session"> Session ID who requested the move. </param>
        /// <param name="newName"> The new name we want to move this library to. </param>

        public void Move(int session, string newName)
        {
            // A null or whitespace-only name throws. The name is trimmed before the comparison, so
            // "A " and "A" count as the same name.
            if (String.IsNullOrWhiteSpace(newName)) throw new ArgumentNullException(nameof(newName));
            newName = newName.Trim();

            if (Name == newName) return;

            // Determine the new file name
            var newFileName = newName + Extension;
            Logging.LogUtilities.WriteLine(StringUtilities.FormatWith("File name = {0}", newFileName));

            recordLock.EnterWriteLock();
            try
            {
                // Verify if the original file exists.
                if (Exists)
                {
                    // Verify if file is already open in the library
                    if (sessions.Count == 0)
                    {
                        // A library with no sessions is opened for the requesting session so it is
                        // loaded before MoveFile uses it. That session stays registered
                        // afterwards, and Open throws unless the state is Ctor or Open.
                        Open(session);
                    }
                    MoveOpenFile(session, newName, newFileName);
                }
                else
                {
                    var msg = StringUtilities.FormatWith("Move: Error Source library doesn't exist {0}", dataFile);
                    LogEvent(session, msg);
                    throw new FileNotFoundException(msg, dataFile);
                }
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Moves the open file.
        /// </summary>
        /// 
        /// <param name="session">The session requesting the move.</param>
        /// <param name="newName">The new name of the library to be changed to.</param>
        /// <param name="newFileName">The new file name to be used.</param>
        /// 
        /// <exception cref="IOException">Thrown when the library already exists.</exception>
        private void MoveOpenFile(int session, string newName, string newFileName)
        {
            // A change of case only, such as "Pump" to "pump", skips the target existence check,
            // because the target is this library itself.
            if (Name.Equals(newName, StringComparison.OrdinalIgnoreCase))
            {
                // Do the rename
                var msg = StringUtilities.FormatWith("Rename file: {0}", newName);
                LogEvent(session, msg);
                RenameFile(newName);
                Name = newName;
                dataFile = newName;
            }
            else
            {
                // Check existence
                if (!repository.Exist(newFileName))
                {
                    // Do the move.  
                    var msg = StringUtilities.FormatWith("Move file: {0}", newName);
                    LogEvent(session, msg);
                    MoveFile(newName);
                    // Name changes only after MoveFile returns, so a failed move keeps the old
                    // name.
                    Name = newName;
                    dataFile = newName;
                }
                else
                {
                    var msg = StringUtilities.FormatWith("Library already exists {0}", newName);
                    LogEvent(session, msg);
                    throw new IOException(msg);
                }
            }
        }

        /// <summary>
        ///     Opens a library for a given session.
        /// </summary>
        ///
        /// <exception cref="UnauthorizedAccessException">
        ///     Thrown when the requested operation is
        ///     unauthorized.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        ///     Thrown when the requested file is not
        ///     present.
        /// </exception>
        ///
        /// <param name="session"> Session ID to be verified. </param>
        ///
        /// <returns> The number of open sessions. </returns>

        public int Open(int session)
        {
            recordLock.EnterWriteLock();
            try
            {
                // Verify if file is already open in the library
                if ((state == FileState.Open) && (!sessions.Contains(session)))
                {
                    sessions.Add(session);
                    LogEvent(session, "Open, file already open");
                }
                else
                    // Verify original file existence and if library is not open (state)
                    if ((Exists) && (state == FileState.Ctor) && (!sessions.Contains(session)))
                {
                    // State and session are set before Load, so if Load throws they stay set while
                    // library stays null.
                    state = FileState.Open;
                    sessions.Add(session);
                    LogEvent(session, "Open, from file closed");
                    library = Load(Name);
                }
                else
                                        if (!Exists)
                {
                    state = FileState.Error;
                    var msg = StringUtilities.FormatWith("Open: Library doesn't exist {0}", dataFile);
                    LogEvent(session, msg);
                    throw new FileNotFoundException(msg, dataFile);
                }
                else
                {
                    state = FileState.Error;
                    // Check if session calling open is already in list
                    var msg = StringUtilities.FormatWith("Open: Library in wrong state {0}",
                        state);
                    LogEvent(session, msg);
                    throw new UnauthorizedAccessException(msg);
                }
                return sessions.Count;
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }

        private static Library Load(string name)
        {
            return repository.Load(name);
        }

        public void Persist(Library library)
        {
            repository.Save(library);
        }

        /// <summary>
        ///     Moves the library to the specified new name.
        /// </summary>
        ///
        /// <exception cref="IOException">
        ///     Thrown when an Input / Output error
        ///     condition occurs.
        /// </exception>
        /// <exception cref="FileNotFoundException">
        ///     Thrown when the requested file is not
        ///     present.
        /// </exception>
        ///
        /// <param name="newName"> New name of library. </param>
        private void MoveFile(string newName)
        {
            // The old copy is deleted before the renamed one is saved. If Save throws after that,
            // the library is left only in memory.
            repository.Delete(library);

            library.Name = newName;

            repository.Save(library);
        }

        /// <summary>
        ///     Renames the file.
        /// </summary>
        ///
        /// <param name="newName"> New name of library. </param>

        private void RenameFile(string newName)
        {
            MoveFile(newName);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                library?.Dispose();
                state = FileState.Dispose;
                recordLock.Dispose();
            }
        }

        /// <summary>
        ///     Records an event for the specified session.
        /// </summary>
        ///
        /// <param name="session"> Session ID for which to log the event. </param>
        /// <param name="msg">     The message we are logging. </param>
        private void LogEvent(int session, string msg)
        {
            // Writes only when LogEvents is true, and both constructors set it to false. The
            // session and the hash code are shown in hexadecimal, eight wide.
            if (LogEvents)
            {
                var writeMsg = StringUtilities.FormatWith(
                    "{0:yyyy/MMM/dd HH:mm:ss.ffff} fn=\"{1}\", session={2,8:X}, thread={3,2}, this={4,8:X}: {5}", DateTime.Now, 
                        Name, 
                        session,
                        System.Environment.CurrentManagedThreadId, 
                        this.GetHashCode(), 
                        msg);
                Logging.LogUtilities.WriteLine("LibFile: {0}", writeMsg);
            }
        }

        /// <summary>
        ///     Updates a library for the specified session if the libary is in the correct state.
        /// </summary>
        ///
        /// <param name="session"> Session ID who is requesting the update. </param>
        /// <param name="command"> Update command. </param>
        ///
        /// <exception cref="UnauthorizedAccessException">
        ///     Thrown when the requested session is
        ///     unauthorized.
        /// </exception>

        public void Update(int session, string command = null)
        {
            recordLock.EnterWriteLock();
            try
            {
                // Check if we are open before updating.
                if (state == FileState.Open)
                {
                    LogEvent(session, "Update, file open");
                    Persist(library);
                }
                else
                {
                    state = FileState.Error;
                    var msg = StringUtilities.FormatWith("Update: Library in wrong state {0}",
                        state);
                    LogEvent(session, msg);
                    throw new UnauthorizedAccessException(msg);
                }

            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }
        public  void AssembleLibrary(NameKey nameKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work)
        {
            recordLock.EnterReadLock();
            try
            {

        // Requires a loaded library. An unknown name throws ArgumentException before work is
        // touched.
        if (!library.PrimaryKeyDictionary.TryGetValueFromName(nameKey, out var simObject))
                    throw new ArgumentException(StringUtilities.FormatWith(
                        "LibraryFile.AssembleLibrary - NameKey '{0}' not found", nameKey.FullName));

                work.TopObjectId = simObject.TopObject.ObjectId;
                work.ObjectId = simObject.ObjectId;
                work.ItemType = simObject.ItemTypeString;
                AssembleChildItemMsgVisitor.AssembleItems(simObject, cleanItems);
            }
            finally
            {
                recordLock.ExitReadLock();
            }
        }

        public  void AssembleLibrary(HandleKey handleKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work)
        {
            recordLock.EnterReadLock();
            try
            {
                var simObject = handleKey.SimObject;
                if (simObject == null)
                {
                    throw new ArgumentException(StringUtilities.FormatWith(
                        "LibraryFile.AssembleLibrary - NameKey '{0}' not found", handleKey.Handle));
                }

                work.NameKey = simObject.PrimaryKey.OriginalKey;
                work.ItemType = simObject.ItemTypeString;
                AssembleChildItemMsgVisitor.AssembleItems(simObject, cleanItems);
            }
            finally
            {
                recordLock.ExitReadLock();
            }
        }

        /// <summary>
        ///     Creates a library.
        /// </summary>
        ///
        /// <param name="sessionId">    Identifier for the session. </param>
        /// <param name="newItem">      The new item. </param>
        public void CreateLibrary(int sessionId, ItemMsg newItem)
        {
                recordLock.EnterWriteLock();
                try
                {
                    // The item is stamped with the current library revision before loading. Update
                    // then persists through a nested write lock. If the file is not Open, the
                    // in-memory change has already been applied when it throws.
                    newItem.ObjectRevision = library.Revision;
                    LoadFromItemMsgVisitor.LoadFrom(library, newItem);
                    Update(sessionId, null);
                }
                finally
                {
                    recordLock.ExitWriteLock();
                }
            }

        /// <summary>
        ///     Updates the library.
        /// </summary>
        ///
        /// <param name="sessionId">    Identifier for the session. </param>
        /// <param name="dirtyItem">    The dirty item. </param>
        public void UpdateLibrary(int sessionId, ItemMsg dirtyItem)
        {
                recordLock.EnterWriteLock();
                try
                {
                    // Same order as CreateLibrary: stamp the revision, apply the change in memory,
                    // then persist.
                    dirtyItem.ObjectRevision = library.Revision;
                    LoadFromItemMsgVisitor.LoadFrom(library, dirtyItem);
                    Update(sessionId, null);

                }
                finally
                {
                    recordLock.ExitWriteLock();
                }
            }

        public WorkInProgress UpdateLibrary(int sessionId, UnitOfWorkMsg work, PrimaryKey primaryKey)
        {
            var updates = new WorkInProgress();
            recordLock.EnterWriteLock();
            try
            {
                // An unknown key changes nothing and returns an empty WorkInProgress.
                if (library.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out var simObject))
                {

                    UpdateFromUnitOfWorkVisitor.Update(simObject, work);
                    // Clients are notified after the change is applied in memory, but before
                    // compilation and persistence.
                    SessionService.NotifyClients(library, work);
                    
                    // Icon reorder updates skip compilation but are still persisted.
                    if (!UnitOfWorkValidator.IsModelIconReorderUpdateInLib(work))
                    {
                        CompileLibrary(work, primaryKey, simObject, updates);

                    }

                    Update(sessionId, null);

                }
            }
            finally
            {
                recordLock.ExitWriteLock();
            }

            return updates;
        }

        /// <summary>
        /// Dispatches on the kind of object changed and takes no lock of its own. Library-level
        /// models are validated, and their results go straight to SessionService rather than into
        /// updates. Fluid and curve types are only marked dirty in updates. A Library refreshes its
        /// help before compiling. Any other type does nothing.
        /// </summary>
        public static void CompileLibrary(UnitOfWorkMsg work, PrimaryKey primaryKey, ISimObject simObject,
            WorkInProgress updates)
        {
            // ModelIcon instances will mark their own model for validation
            if ((simObject is LmModelBase) && (simObject.Owner is ILibrary))
            {
                var modelUpdates = new WorkInProgress();
                var modelIdList = new HashSet<LmModelBase>();

                LibManager.GatherModelsForValidationInLibraries(primaryKey, modelUpdates, modelIdList);

                ModelManager.ValidateModels(modelIdList, modelUpdates);

                SessionService.SendUpdate(modelUpdates);
            }
            else
            if (simObject is IFluidType)
            {
                updates.AddDirtyItem(simObject);
            }
            else if (simObject is ICurveType)
            {
                updates.AddDirtyItem(simObject);
            }
            else if (simObject is Library)
            {
                var library = (Library)simObject;
                library.UpdateHelp(work, updates);

                library.Compile(work, updates);
            }
        }

        #endregion Public Members

        #region Public Static Methods

        /// <summary>
        /// Find first available library name in default library directory
        /// </summary>
        /// 
        /// <returns>
        /// The next available name.
        /// </returns>
        public static string FindNextName()
        {
            return FindNextAvailableNameForDirectory(ServiceProvider.GetService<IRepositoryEnvironment>(ServiceProvider.Instance).LibraryDirectory);
        }

        /// <summary>
        /// Picks the lowest free positive number for a "Lib N" name. Only the length of Prefix is
        /// skipped, not its text, so any name with an integer after its first four characters joins
        /// the sequence. Example: "Lib 1", "Lib 2" and "Lib 4" give "Lib 3".
        /// </summary>
        public static string FindNextAvailableNameForDirectory(string folder)
        {
            lock (LockMax)
            {
                // Kept only when no number is chosen below, which happens when every collected
                // number is negative.
                lastMax += 1;

                // Get an enumerable of all matching file names.
                var libs = from filename in LibraryRepository.GetLibraryNames() where filename != null select filename;

                var fileSequence = new List<int>();

                foreach (var sfname in libs)
                {
                    int l;
                    if ((sfname.Length > Prefix.Length) && int.TryParse(sfname.Substring(Prefix.Length), out l))
                    {
                        fileSequence.Add(l);
                    }
                }

                GetNewLibName(fileSequence);

                // Checked again against the stored name with Extension. If that file exists, N is
                // counted as taken and the search repeats.
                if (LibraryRepository.Exist(Prefix + lastMax + Extension))
                {
                    fileSequence.Add(lastMax);
                    fileSequence.Sort();
                    GetNewLibName(fileSequence);
                }

                return Prefix + lastMax;
            }
        }

        /// <summary>
        /// Sorts the list in place, then repeats the gap search once if the chosen "Lib N.libx" is
        /// already stored.
        /// </summary>
        private static void GetNewLibName(List<int> fileSequenceIndex)
        {
            fileSequenceIndex.Sort();

            GetUnusedLibName(fileSequenceIndex);

            // Check the file against the existing ones
            if (LibraryRepository.Exist(Prefix + lastMax + Extension))
            {
                fileSequenceIndex.Add(lastMax);
                fileSequenceIndex.Sort();
                GetUnusedLibName(fileSequenceIndex);
            }
        }

        /// <summary>
        /// Gets a collection of all existing libraries in the library directory.
        /// </summary>
        /// 
        /// <returns>
        /// An array of library names.
        /// </returns>
        public static string[] GetLibraries()
        {
            return LibraryRepository.GetLibraryNames().ToArray();
        }

        /// <summary>
        /// Gets unused library name from a the file sequence list.
        /// </summary>
        /// 
        /// <param name="fileSequence">The file sequence.</param>
        internal static void GetUnusedLibName(List<int> fileSequence)
        {
            // Sets lastMax to the lowest positive integer missing from the list, searching 1 to
            // max + 1, so a gap always exists when the maximum is not negative. Examples: [1,2,4]
            // gives 3, [1,2,3] gives 4, and [] gives 1. When every entry is negative the loop does
            // not run, and lastMax keeps its value. Locking LockMax again while the caller holds
            // it works because Monitor locks are reentrant.
            lock (LockMax)
            {
                if (fileSequence.Count > 0)
                    {
                    // Get the max value of the list.
                    var fileCount = fileSequence.Max() + 2;

                    // Verify the holes in the sequences find the 1st value higher than 0.
                    for (var i = 0; i < fileCount; 
                        ++i)
                        if ((!fileSequence.Exists(delegate(int p) { return p == i; })) && (i > 0))
                        {
                            lastMax = i;
                            return;
                        }
                }
                else
                {
                    lastMax = 1;
                }
            }
        }

        #endregion

        #region Public Import/Export/Delete Methods

        /// <summary>
        /// Imports the specified format into the current Library. 
        /// </summary>
        /// 
        /// <exception cref="UnauthorizedAccessException">Thrown when the library is not in a valid state.</exception>
        /// <exception cref="FileLoadException">Thrown when the File load is invalid.</exception>
        /// <exception cref="FileNotFoundException">Thrown when the Library cannot be found.</exception>
        /// 
        /// <param name="session">The session requesting the import.</param>
        /// <param name="stream">The stream we are using to import the file.</param>
        public void Import(int session, Stream stream)
        {
            // Allowed only before a library is loaded. These checks run before the lock is taken.
            if (library != null)
            {
                LogEvent(session, "Can't import, after it's already open.");
                throw new FailSilentException("Can't import, after it's already open.");
            }

            if (stream == null)
            {
                LogEvent(session, "Import: Import file is invalid, stream is null.");
                throw new FileNotFoundException("Import: Import file is invalid, stream is null.");
            }

            // The stream must support Length and Position, which throw NotSupportedException on a
            // non-seekable stream.
            if (stream.Length <= 0)
            {
                LogEvent(session, "Import: Import file is empty. ");
                throw new FileLoadException("Import: Import file is empty. ");
            }

            recordLock.EnterWriteLock();

            try
            {
                // Rewinds so that a stream already read to its end is imported from the start.
                stream.Position = 0;

                library = ImportFromXml(stream, Name);

                if (library == null)
                {
                    LogEvent(session, "Library Import: Invalid Library XML file.");
                    throw new FailSilentException("Library Import: Invalid Library XML file.");
                }
                LogEvent(session, StringUtilities.FormatWith("Import : {0}", Name));
                
                // Persisted before the state becomes Open. If Persist throws, library is set but
                // state and sessions are unchanged.
                Persist(library);

                TimeRecorder.Instance.Timestamp("Serialization");

                // Becomes Open whatever the previous state was, and the session is added.
                state = FileState.Open;

                LogEvent(session, "Import, State Open.");
                sessions.Add(session);
            }
            catch (System.Runtime.Serialization.SerializationException e)
            {
                // Malformed XML and serialization errors reach the caller as FileLoadException.
                // All other failures, including the FailSilentException above, are logged and
                // rethrown unchanged.
                LogEvent(session, "Import: Corrupted, file is invalid.");
                throw new FileLoadException("Import: Corrupted, file is invalid.", e);
            }
            catch (XmlException e)
            {
                LogEvent(session, "Import: Corrupted, file is invalid.");
                throw new FileLoadException("Import: Corrupted, file is invalid.", e);
            }
            catch (Exception ex)
            {
                Logging.LogUtilities.LogError(ex);
                throw;
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
       }

        /// <summary>
        /// Exports the library in the given format and places it in the supplied session stream.
        /// </summary>
        /// 
        /// <exception cref="IOException">Thrown when the export format is not supported.</exception>
        /// <exception cref="FileNotFoundException">Thrown when the library is not found.</exception>
        /// 
        /// <param name="session">The session requesting the export.</param>
        /// <param name="format">The format into which to export.</param>
        /// <param name="stream">The stream over which to export.</param>
        public void Export(int session, string format, Stream stream)
        {
            recordLock.EnterReadLock();

            try
            {
                // Existence is checked before the format, so a missing library throws
                // FileNotFoundException even when the format is unsupported.
                if (Exists)
                {
                    
                    if (IsSupportedExportFormat(format))
                    {
                        // Every supported format, including ModelLib and Libx, is written as the
                        // same XML, taken from the in-memory library, or from the stored file when
                        // none is loaded.
                        ExportToXml(stream);
                    }
                    else
                    {
                        var msg =
                            StringUtilities.FormatWith(
                                "Export: Error \"{0}\" file extension is not valid.", format);

                        LogEvent(session, msg);
                        throw new IOException(msg);
                    }
                }
                else
                {
                    var msg = StringUtilities.FormatWith("Export: Error Source library doesn't exists {0}", dataFile);
                    LogEvent(session, msg);
                    throw new FileNotFoundException("Source library not found", dataFile);
                }
            }
            finally
            {
                recordLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Deletes the library from the repository.
        /// </summary>
        /// 
        /// <exception cref="FileNotFoundException">Thrown when the library doesn't exist.</exception>
        /// 
        /// <param name="session">The session sending the message.</param>
        public void Delete(int session)
        {
            recordLock.EnterWriteLock();

            try
            {
                // All three branches delete and differ only in their log message. Other sessions
                // still sharing the file stay in the list, with state Delete.
                if (Exists)
                {
                    // Change to deleted mode.
                    if (sessions.Count == 0)
                    {
                        LogEvent(session, "Delete, Count == 0");
                        PerformDelete(session);
                    }
                    else
                    if ((sessions.Count == 1) && (sessions[0] == session))
                    {
                        LogEvent(session, "Delete, count == 1");
                        PerformDelete(session);
                    }
                    else
                    {
                        var msg =
                            StringUtilities.FormatWith(
                                "Session: {0} - Deleted library {1}.", session, Name);

                        LogEvent(session, msg);
                        PerformDelete(session);
                    }
                }
                else
                {
                    var msg = StringUtilities.FormatWith("Delete: Error library doesn't exist {0}", dataFile);
                    LogEvent(session, msg);
                    throw new FileNotFoundException(msg, dataFile);
                }
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Removes the stored library by name and drops the in-memory copy. Only the calling
        /// session is taken off the list.
        /// </summary>
        private void PerformDelete(int session)
        {
            state = FileState.Delete;
            repository.Delete(Name);
            library = null;
            if (sessions.Count > 0) sessions.Remove(session);
        }

        #endregion

        ///<summary>
        ///The method that verifies if we are dealing with a suppored format.
        ///</summary>
        ///
        ///<param name="ext">The extension we are checking.</param>
        internal static bool IsSupportedExportFormat(string ext)
        {
            // Leading dots are trimmed, and case is ignored when comparing with ExportFormat
            // names. Examples: ".LIBX" and "xml" pass, while "zip", null and empty fail.
            var good = false;

            if (!String.IsNullOrEmpty(ext))
            {
                var format = ext.TrimStart('.');

                foreach (var supportedExtension in Enum.GetValues(typeof(ExportFormat)))
                    if (format.Equals(supportedExtension.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        good = true;
                        break;
                    }
            }

            return good;
        }



        #region Converter Methods
        public void ValidateModelForFluidType(PrimaryKey primaryKey, WorkInProgress work)
        {
            recordLock.EnterWriteLock();
            try
            {
                // Results go to clients through SessionService, not into work. With no library
                // loaded, the model set stays empty.
                var modelUpdates = new WorkInProgress();
                var modelIdList = new HashSet<LmModelBase>();

                library?.ValidateModelForFluidTypeParameters(primaryKey, modelUpdates, modelIdList);

                ModelManager.ValidateModels(modelIdList, modelUpdates);

                SessionService.SendUpdate(modelUpdates);
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }

        public void ValidateModelsForCurveType(PrimaryKey curvePrimaryKey, WorkInProgress work)
        {
            recordLock.EnterWriteLock();
            try
            {
                // Results are added to the caller's work. Nothing happens when no library is
                // loaded.
                library?.ValidateModelsForCurveTypeParameters(curvePrimaryKey, work);
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }

        #endregion


        public WorkInProgress CompileAndValidateAllModels(WorkInProgress work)
        {
            recordLock.EnterWriteLock();

            try
            {
                // Order: compile all models, validate the models used by fluid types and send
                // those results, then check connections and equations into work. With no library,
                // work is returned unchanged.
                if (library != null)
                {
                    library.CompileAndValidateAllModels(work);

                    var modelUpdates = new WorkInProgress();
                    var modelIdList = new HashSet<LmModelBase>();


                    using (Logging.LogUtilities.DiagBenchmarkNoisy.Measure.Block(
                        $"Lib Work2 ValidateModels: {Name}"))
                    {
                        // Validate fluid type parameters and ranges
                        library.ValidateModelTypesUsedInFluids(null, modelUpdates, modelIdList);

                        ModelManager.ValidateModels(modelIdList, modelUpdates);
                    }

                    using (Logging.LogUtilities.DiagBenchmarkNoisy.Measure.Block($"Lib Work2 SendUpdate: {Name}"))
                    {
                        SessionService.SendUpdate(modelUpdates);
                    }

                    using (Logging.LogUtilities.DiagBenchmarkNoisy.Measure.Block($"Lib Work2 CheckAll Connection and Equations: {Name}"))
                    {
                        library.CheckAllConnectionsInAllModels(work);
                        library.CheckAllEquationsInAllModels(work);
                    }
                }

                return work;
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, and work is returned with whatever was
                // added before the failure.
                Logging.LogUtilities.LogError(ex);
                return work;
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }
        /// <summary>
        /// Takes no lock of its own; Export calls it under the read lock. When no library is
        /// loaded, the stored one is read for the export and disposed afterwards.
        /// </summary>
        public void ExportToXml(Stream exportStream)
        {
            var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            XElement xml;
            using (var storedLibrary = library == null ? Load(Name) : null)
            {
                xml = AssembleXmlMsgVisitor.AssembleXmlMsg(library ?? storedLibrary, ns, Array.Empty<XElement>());
            }

            var document = new XDocument();
            document.Add(xml);

            ExportUtilities.AddInformationNamespacePrefix(document);

            document.Save(exportStream);
        }

        public static Library ImportFromXml(Stream importStream, string fileName)
        {
            // Malformed XML throws XmlException, which Import turns into FileLoadException.
            var documentToImport = XDocument.Load(importStream);

            // Only the root's local name is checked, not its namespace. Any other root returns
            // null.
            if (documentToImport.Root == null || documentToImport.Root.Name.LocalName != "Library")
            {
                Logging.LogUtilities.WriteLine("Library Import: The import file is not a valid library XML file.");
                return null;
            }

            return Library.CreateFromXml(null, documentToImport.Root, fileName);
        }

        public void ImportRepositoryXmlToFolder(string xmlRepositoryLibraryFileName, string xmlLibraryFileName)
        {
            // Copies a repository XML library under a new file name and rewrites its Name element
            // to that file name without extension, so "Pump.libx" gives "Pump". The source must
            // contain /Library/Name in the schema namespace, or the rename throws
            // NullReferenceException.
            recordLock.EnterWriteLock();
            try
            {
                var xDoc = LibraryRepository.LoadFromFileSystem(xmlRepositoryLibraryFileName);

                xDoc.Declaration = new XDeclaration("1.0", "utf-8", null);

                // Use the fileName without the extension for the library name
                xDoc.XPathSelectElement(NamePath, Namespaces).Value = Path.GetFileNameWithoutExtension(xmlLibraryFileName);

                library = Library.CreateFromXml(null, xDoc.Root);

                // An existing target is not overwritten, but the in-memory library is replaced
                // either way.
                if (!LibraryRepository.Exist(xmlLibraryFileName))
                    LibraryRepository.Save(xDoc, xmlLibraryFileName);
            }
            finally
            {
                recordLock.ExitWriteLock();
            }
        }
    }
}
