using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// A store of named data files behind the repositories.
    /// </summary>
    public interface ISimCentralFileIO
    {
        /// <summary>The entry's data, or null when the store has no such entry.</summary>
        Task<Stream> LoadAsStreamAsync(string name);

        Task<byte[]> LoadAsBytesAsync(string name);

        /// <summary>Writes the stream when one is given, else the text.</summary>
        Task SaveAsync(string name, Stream stream, string data);

        Task<bool> ExistsAsync(string name);

        Task DeleteAsync(string name);

        /// <summary>The names of the entries that match the pattern (e.g. "*.libx").</summary>
        Task<IList<string>> ListAsync(string searchPattern);
    }
}
