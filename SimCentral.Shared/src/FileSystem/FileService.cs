/*
 * Reads and writes whole text files through the injected IIOFactory, so each file is opened
 * wherever that factory opens streams.
 */
using System.IO;
using SimCentral.PlatformAbstractions.Interfaces.IO;

namespace SimCentral.Shared.FileSystem
{
    public class FileService
    {
        private readonly IIOFactory ioFactory;

        public FileService(IIOFactory ioFactory)
        {
            this.ioFactory = ioFactory;
        }

        /// <summary>
        /// Reads a file that another process may hold open for writing.
        /// </summary>
        public string ReadAllTextShared(string path)
        {
            // Disposing the reader also closes the stream that the factory opened.
            using var reader = new StreamReader(ioFactory.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            return reader.ReadToEnd();
        }

        public void WriteAllText(string path, string contents, FileShare share)
        {
            // FileMode.Create truncates an existing file or creates a new one, and the caller's
            // share value decides what other processes may do with the file meanwhile.
            using var writer = new StreamWriter(ioFactory.OpenFile(path, FileMode.Create, FileAccess.Write, share));
            writer.Write(contents);
        }
    }
}
