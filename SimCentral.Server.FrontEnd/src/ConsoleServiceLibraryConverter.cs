/*
 * Converts XML library files into binary library files when the console service host starts. The
 * class is exported through MEF as the ILibraryConverter implementation. Convert opens a
 * SimSession around the conversion and passes it the XML library directory and the binary library
 * directory from the repository environment. A LibraryConverterException is logged rather than
 * rethrown, so startup continues after a failed conversion; other exceptions propagate to the
 * caller.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using SimCentral.Server.ApplicationServices;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Managers;
using System.ServiceModel;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.LibraryConverter;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.FrontEnd;
using Ixvoto.Math;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;

namespace SimCentral.Server.FrontEnd
{
    /// <summary>
    /// Used only by the ConsoleService host. Overrides the abstract methods defined
    /// by the Converter Base Class, to modify the way Libraries are converted, when 
    /// SimCentral Console Service is starting up.
    ///</summary>
    [Export(typeof(ILibraryConverter))]
    public class ConsoleServiceLibraryConverter : Converter
    {
        /// <summary>
        /// MEF builds this instance, supplying the repository environment and library repository;
        /// ConvertRequired is called on the repository during construction.
        /// </summary>
        [ImportingConstructor]
        public ConsoleServiceLibraryConverter(IRepositoryEnvironment environment, ILibraryRepository libraryRepository)
            : base(environment, libraryRepository)
        {
            libraryRepository.ConvertRequired();            
        }

        public override void Convert()
        {
            try
            {
                // The session is disposed when the using block exits, whether conversion succeeds
                // or throws.
                using (new SimSession())
                {
                    ConvertLibraryFilesForConsoleServiceHost();
                }
            }
            catch (LibraryConverterException e)
            {
                LogUtilities.WriteLine("Library Conversion failed! , Exception: {0}", e.Message);
            }

        }

        private void ConvertLibraryFilesForConsoleServiceHost()
        {
            string folderForHostedXmlLibraries = null;

            // Falls back to Environment.XmlLibraryDirectory when no folder is set or the folder
            // does not exist on disk.
            if (folderForHostedXmlLibraries == null || !Directory.Exists(folderForHostedXmlLibraries))
            {
                folderForHostedXmlLibraries = Environment.XmlLibraryDirectory;
            }

            CreateBinaryLibraryFilesFromXmlLibraryFiles(folderForHostedXmlLibraries,Environment.LibraryDirectory);

        }
    }
}
