/*
 * Declares library operations: import from an in-memory stream with a force flag, export either to
 * a file path or to a returned stream, creation and listing.
 */
using System.IO;
using System.Threading.Tasks;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

namespace SimCentral.Client.DataServices.DataAccess
{
    public interface ILibraryDataAccess
    {
        string ImportLibrary(string libraryName, MemoryStream libDataStream, bool forceImport);
        Task ExportLibrary(string libraryName, string exportFileWithPathAndExtension);

        /// <summary>
        /// Exports the library to a stream.
        /// </summary>
        Task<Stream> ExportLibrary(string libraryName);
        void CreateLibrary(string libraryName);
        void ListLibraries();
    }
}
