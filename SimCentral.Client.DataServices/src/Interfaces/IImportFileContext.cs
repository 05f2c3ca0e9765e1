using System.IO;
using System.Threading.Tasks;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Import runs on the server, and the data model is built from the model data the server sends
    /// back.
    /// </summary>
    public interface IImportFileContext
    {
        /// <summary>
        /// Create Import Job to import file. Convert data to XML Model data on the server.
        /// Send XML data back to client to create data model.
        /// </summary>
        /// <param name="fileData"> The import file data </param>
        Task<bool> ImportFromFile(MemoryStream fileData);
    }
}
