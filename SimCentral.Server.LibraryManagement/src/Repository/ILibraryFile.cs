/*
 * Declares what the library manager needs from one open library file: its location and name, the
 * sessions sharing it, its in-memory Library, and operations for disk, messages, import and
 * export, and model validation. It extends IDisposable, so any holder of an instance can also
 * dispose it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.Shared;
using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
using UnitOfWorkMsg = NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg;

namespace SimCentral.Server.LibraryManagement.Repository
{
    /// <summary>
    /// One open library as the library manager keeps it (<see cref="LibraryFile"/>): the sessions
    /// that share it, its in-memory Library and the file operations on it.
    /// </summary>
    public interface ILibraryFile : IDisposable
    {
        string Folder { get; set; }

        /// <summary>
        /// The state type is nested in the LibraryFile class, so this interface depends on that
        /// implementation.
        /// </summary>
        LibraryFile.FileState State { get; }

        List<int> Sessions { get; }

        bool Exists { get; }

        string Name { get; set; }

        string FileName { get; }

        int SessionCount { get; }

        Library Library { get; }

        bool LogEvents { get; set; }

        int Close(int session);

        void CreateOnDisk(int session);

        void Move(int session, string newName);

        int Open(int session);

        void Persist(Library library);

        void Update(int session, string command = null);

        /// <summary>
        /// The two AssembleLibrary overloads differ only in the key type, NameKey or HandleKey, and
        /// both take the same item list and unit of work.
        /// </summary>
        void AssembleLibrary(NameKey nameKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work);

        void AssembleLibrary(HandleKey handleKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work);

        void CreateLibrary(int sessionId, ItemMsg newItem);

        void UpdateLibrary(int sessionId, ItemMsg dirtyItem);

        /// <summary>
        /// Unlike the single-item overload, this one takes a whole unit of work with a primary key
        /// and returns a WorkInProgress.
        /// </summary>
        WorkInProgress UpdateLibrary(int sessionId, UnitOfWorkMsg work, PrimaryKey primaryKey);

        void Import(int session, Stream stream);

        void Export(int session, string format, Stream stream);

        void Delete(int session);

        void ValidateModelForFluidType(PrimaryKey primaryKey, WorkInProgress work);

        void ValidateModelsForCurveType(PrimaryKey curvePrimaryKey, WorkInProgress work);

        WorkInProgress CompileAndValidateAllModels(WorkInProgress work);

        void ExportToXml(Stream exportStream);

        void ImportRepositoryXmlToFolder(string xmlRepositoryLibraryFileName, string xmlLibraryFileName);
    }
}
