using System.IO;
using SimCentral.Server.LibraryManagement.Engineering;

namespace SimCentral.Server.LibraryManagement.Repository
{
    /// <summary>
    /// The library files of the repository, by library (<see cref="LibraryXmlRepository"/> keeps
    /// them as XML through the server repository's library store).
    /// </summary>
    public interface ILibraryRepository
    {
        void Save(Library library, Stream stream);

        void Save(Library library);

        Library Load(string name);

        Library Load(Stream stream);

        void Delete(Library library);

        bool Exist(string name);

        void Delete(string name);

        void VerifyName(string name);
    }
}
