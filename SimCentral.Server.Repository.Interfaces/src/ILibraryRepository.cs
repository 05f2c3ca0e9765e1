using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// Where library documents are kept, by file name.
    /// </summary>
    public interface ILibraryRepository
    {
        TaskCompletionSource<bool> IsBinFilesCreated { get; }

        void ConvertRequired();

        void Save(XDocument doc, Stream stream);

        void Save(XDocument doc, string filePath);

        XDocument Load(string filePath);

        XDocument Load(Stream stream);

        XDocument LoadFromFileSystem(string filePath);

        bool Exist(string filePath);

        void Delete(string filePath);

        /// <summary>The names (without extension) of the libraries kept.</summary>
        IEnumerable<string> GetLibraryNames();
    }
}
