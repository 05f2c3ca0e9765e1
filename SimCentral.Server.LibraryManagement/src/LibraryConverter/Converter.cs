using System;
using System.IO;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Repository.Interfaces;

namespace SimCentral.Server.LibraryManagement.LibraryConverter
{
    /// <summary>
    /// Converts the model libraries when the server starts (the MEF export the console service host runs).
    /// </summary>
    public interface ILibraryConverter
    {
        void Convert();
    }

    /// <summary>
    /// A library conversion that failed.
    /// </summary>
    [Serializable]
    public class LibraryConverterException : Exception
    {
        public LibraryConverterException(string message)
            : base(message)
        {
        }

        public LibraryConverterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Base of the library converters: brings the XML libraries (<c>*.libx</c>) of a folder into the repository's
    /// library folder, where the server opens them, and then signals the library repository that its library
    /// files are there (<see cref="ILibraryRepository.IsBinFilesCreated"/>, which library fetches wait for).
    /// </summary>
    public abstract class Converter : ILibraryConverter
    {
        protected Converter(IRepositoryEnvironment environment, ILibraryRepository libraryRepository)
        {
            this.Environment = environment ?? throw new ArgumentNullException(nameof(environment));
            this.LibraryRepository = libraryRepository ?? throw new ArgumentNullException(nameof(libraryRepository));
        }

        protected IRepositoryEnvironment Environment { get; }

        protected ILibraryRepository LibraryRepository { get; }

        public abstract void Convert();

        /// <summary>
        /// Copies each XML library of <paramref name="xmlLibraryFolder"/> that <paramref name="libraryFolder"/> does not
        /// hold yet (a library already there is the user's and stays), then marks the library files as created, also
        /// when the copy fails (the failure is thrown as a <see cref="LibraryConverterException"/>).
        /// </summary>
        protected void CreateBinaryLibraryFilesFromXmlLibraryFiles(string xmlLibraryFolder, string libraryFolder)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlLibraryFolder) || !Directory.Exists(xmlLibraryFolder))
                {
                    LogUtilities.LogInfo("No XML library folder to convert: '{0}'", xmlLibraryFolder ?? string.Empty);
                    return;
                }

                Directory.CreateDirectory(libraryFolder);
                foreach (var xmlLibrary in Directory.GetFiles(xmlLibraryFolder, "*" + Repository.LibraryFile.Extension))
                {
                    var target = Path.Combine(libraryFolder, Path.GetFileName(xmlLibrary));
                    if (!File.Exists(target))
                    {
                        File.Copy(xmlLibrary, target);
                        LogUtilities.LogInfo("Library converted: '{0}'", target);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new LibraryConverterException(e.Message, e);
            }
            finally
            {
                this.LibraryRepository.IsBinFilesCreated?.TrySetResult(true);
            }
        }
    }
}
