/*
 * Persists libraries as XML through an injected repository, mapping each library name to a file
 * name ending in ".libx". Saving wraps the library's XML element in a new document and adds an
 * information namespace prefix before writing to a stream or a file. Loading reads a document and
 * rebuilds the library through the factory. When a save or delete throws, the error is logged and
 * the application is asked to disconnect, then the exception is rethrown. Loads and existence
 * checks let exceptions pass unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using static Ixvoto.Utilities.Utilities.Extensions;

namespace SimCentral.Server.LibraryManagement.Repository
{
    public class LibraryXmlRepository : ILibraryRepository
    {
        private const string Affix = ".libx";
        private readonly string folderPath;
        private readonly Engineering.ILibraryFactory libraryFactory;
        private readonly SimCentral.Server.Repository.Interfaces.ILibraryRepository libraryRepository;
        private readonly IApplicationState applicationState;

        public LibraryXmlRepository(IRepositoryEnvironment environment,
            Engineering.ILibraryFactory libraryFactory,
            SimCentral.Server.Repository.Interfaces.ILibraryRepository libraryRepository,
            IApplicationState applicationState)
        {
            environment.ThrowIfNullArgument(nameof(environment));
            libraryFactory.ThrowIfNullArgument(nameof(libraryFactory));
            applicationState.ThrowIfNullArgument(nameof(applicationState));

            folderPath = environment.LibraryDirectory;
            this.libraryFactory = libraryFactory;
            this.libraryRepository = libraryRepository;
            this.applicationState = applicationState;
        }

        /// <summary>
        /// This is the shared failure path for saves and deletes. It logs the exception, then asks
        /// the application to disconnect with a message naming the library, the operation and the
        /// exception message. Callers rethrow afterwards, so the original exception and its stack
        /// still reach their caller.
        /// </summary>
        private void RequestShutdown(Exception exception, string libraryName, string operation)
        {
            LogUtilities.LogInfo("requesting shutdown during '{0}' due to {1}", operation, exception);
            applicationState.RequestDisconnection(string.Format(CultureInfo.CurrentCulture,
                "The library '{0}' cannot be accessed during {1} due to error with the hard drive.  See server log.  {2}",
                libraryName, operation, exception.Message));
        }

        public void Save(Library library, Stream stream)
        {
            try
            {
                // Builds a standalone document around the element copy, adds the information
                // namespace prefix, then writes it to the caller's stream.
                var el = LibraryRepositoryUtility.GetXElementClone(library);
                var doc = new XDocument(el);
                ExportUtilities.AddInformationNamespacePrefix(doc);
                libraryRepository.Save(doc, stream);
            }
            catch (Exception e)
            {
                RequestShutdown(e, library.Name, nameof(Save));
                throw;
            }
        }

        public void Save(Library library)
        {
            try
            {
                var el = LibraryRepositoryUtility.GetXElementClone(library);
                var doc = new XDocument(el);
                ExportUtilities.AddInformationNamespacePrefix(doc);
                // The document is prepared the same way as in the stream overload, but the target
                // is the file name derived from the library's name.
                libraryRepository.Save(doc, ConstructFilePath(library));
            }
            catch (Exception e)
            {
                RequestShutdown(e, library.Name, nameof(Save));
                throw;
            }
        }

        public Library Load(string name)
        {
            // Unlike Save and Delete, a failed read here propagates without a shutdown request.
            var doc = libraryRepository.Load(ConstructFilePath(name));
            return libraryFactory.CreateLibraryFromXml(doc.Root);
        }

        public Library Load(Stream stream)
        {
            var doc = libraryRepository.Load(stream);
            return libraryFactory.CreateLibraryFromXml(doc.Root);
        }

        public void Delete(Library library)
        {
            try
            {
                libraryRepository.Delete(ConstructFilePath(library));
            }
            catch (Exception e)
            {
                RequestShutdown(e, library.Name, nameof(Delete));
                throw;
            }
        }

        public bool Exist(string name)
        {
            return libraryRepository.Exist(ConstructFilePath(name));
        }

        public void Delete(string name)
        {
            try
            {
                libraryRepository.Delete(ConstructFilePath(name));
            }
            catch (Exception e)
            {
                RequestShutdown(e, name, nameof(Delete));
                throw;
            }
        }

        public void VerifyName(string name)
        {
            Path.Combine(folderPath, name, Affix);
        }

        private static string ConstructFilePath(Library library)
        {
            return ConstructFilePath(library.Name);
        }

        private static string ConstructFilePath(string name)
        {
            // The suffix is appended only when it appears nowhere in the name. "Pumps" becomes
            // "Pumps.libx", while "Pumps.libx" and "Pumps.libx.old" stay unchanged. No folder is
            // prepended here.
            if (!name.Contains(Affix))
                return name + Affix;
            return name;
        }
    }
}
