/*
 * Tests importing a thermodynamic data file as a fluid into a library. The constructor gives each
 * test its own temporary repository and starts MEF over the server assemblies and this one. It
 * copies the shipped Compositional.xml layout into the model types folder, initializes LibManager
 * and creates an empty library Mine. It then fetches the migration processor and the library
 * manager from the container. Each test passes file text to IMigrationProcessor.Import with Mine
 * as the target. It checks the library, the thermo user library folder, and the recorded updates
 * or the trace output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Repository;
using SimCentral.Server.Migration.Interfaces;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using Xunit;

namespace SimCentral.Server.Migration.Tests
{
    /// <summary>The host's application state (079's ApplicationState is not in this build).</summary>
    [Export(typeof(IApplicationState))]
    public class HostApplicationState : IApplicationState
    {
        /// <summary>
        /// Never requests disconnection and ignores any request.
        /// </summary>
        public bool ClientDisconnectionRequested => false;

        public string ClientDisconnectionReason => null;

        public void RequestDisconnection(string reason)
        {
        }
    }

    /// <summary>The session's channel to its clients, recording what is sent.</summary>
    public class RecordingCommunication : ICommunication
    {
        /// <summary>
        /// Both update kinds are appended here. The import test looks for its fluid among the added
        /// items.
        /// </summary>
        public List<WorkInProgress> Updates { get; } = new List<WorkInProgress>();

        public void SendUpdate(WorkInProgress work) => Updates.Add(work);

        public void SendDeltaUpdate(WorkInProgress work) => Updates.Add(work);

        public void NotifyClients(object sender, UnitOfWorkMsg work)
        {
        }

        public void NotifyClient(int sessionId, object sender, UnitOfWorkMsg work)
        {
        }
    }

    /// <summary>
    /// The server's parts as a session joins them: MEF over the library, repository and shared
    /// assemblies with the Migration add-in from Extensions, a repository tree of its own, and a
    /// library "Mine" made by a client's unit of work.
    /// </summary>
    public class MigrationTests : IDisposable
    {
        private const int SessionId = 1;

        private readonly string root = Path.Combine(Path.GetTempPath(), "scmig-" + Guid.NewGuid().ToString("N"));
        private readonly RecordingCommunication communication = new RecordingCommunication();
        private readonly IMigrationProcessor processor;
        private readonly ILibrarymanager libraries;
        private readonly string thermoUserLibs;

        public MigrationTests()
        {
            // Set before the container is built and the repository environment is fetched.
            Environment.SetEnvironmentVariable("SIMCENTRAL_TEST_REPOSITORY", root);
            MefBootstrap.TryInitialize(new[] { typeof(LibManager).Assembly, typeof(LibraryRepository).Assembly, typeof(IApplicationState).Assembly, GetType().Assembly });
            SimObject.SessionService = communication;
            LibManager.SessionService = communication;
            LibraryFile.SessionService = communication;
            LibManager.Reset();
            var environment = ServiceProvider.Instance.GetService<IRepositoryEnvironment>();
            Directory.CreateDirectory(environment.LibraryDirectory);
            // The product's installation: the fluid types' panel layouts go to the repository.
            var thermoTypes = Path.Combine(environment.ModelTypesDirectory, "ThermoTypes");
            // The ThermoTypes folder must exist before File.Copy, which doesn't create
            // directories.
            Directory.CreateDirectory(thermoTypes);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataFiles", "Product", "ModelTypes", "ThermoTypes", "Compositional.xml"), Path.Combine(thermoTypes, "Compositional.xml"));
            thermoUserLibs = environment.ThermoUserLibsDirectory;
            LibManager.Initialize(SessionId);
            // Runs before each test, so every test starts with an empty library Mine.
            LibManager.UpdateFromUnitOfWork(SessionId, new UnitOfWorkMsg { NewItems = new[] { new ItemMsg { ItemType = "Library", Name = "Mine" } } }, new WorkInProgress());

            // Fetched after Initialize and the new library, so FetchLibrary("Mine") finds it.
            processor = ServiceProvider.Instance.GetService<IMigrationProcessor>();
            libraries = ServiceProvider.Instance.GetService<ILibrarymanager>();
        }

        public void Dispose()
        {
            LibManager.Reset();
            MefBootstrap.DisposeContainer();
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Read anew on each access from the Data folder beside the test binaries.
        /// </summary>
        private static string Sample => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "sample.ikc"));

        [Fact]
        public void PpdxFileBecomesAFluidOfTheLibraryOverItsThermoUserLibrary()
        {
            // Import returns the fluid it made and also adds it to the target library.
            IFluidType fluid = processor.Import(Sample, "sample.ikc", libraries.FetchLibrary("Mine"));

            // The child is named after the file without its extension.
            Assert.Same(fluid, libraries.FetchLibrary("Mine").Children.Single(c => c.Name == "sample"));
            Assert.Equal("Imported from sample.ikc", fluid.Description);
            // Each component's bank is the file's base name followed by BASE.
            Assert.Equal(new[] { "METHANE:METHANE:sample:BASE", "MY SOLVENT:MY SOLVENT:sample:BASE" },
                fluid.FluidComponentDictionary.Select(c => c.Name + ":" + c.FullName + ":" + c.Bank).OrderBy(n => n));
            Assert.Equal("Non-Random Two-Liquid (NRTL)", fluid.MethodDisplayItemDictionary["System"].TextValue);
            Assert.Equal("sample:NRTL1", fluid.MethodDisplayItemDictionary["NRTLSearchOrder"].TextValue);
            Assert.Equal("Vapor/Liquid (VLE)", fluid.MethodDisplayItemDictionary["Phases"].TextValue);
            // Import also writes a .lb1 file, named after the source, into the thermo user library
            // folder.
            Assert.True(File.Exists(Path.Combine(thermoUserLibs, "sample.lb1")));
            // The new fluid reaches clients as an added item of an update.
            Assert.Contains(communication.Updates, u => u.AddedItems.Contains(fluid));
        }

        [Fact]
        public void FileWithoutComponentsMakesNoFluidAndIsReported()
        {
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            // The listener captures trace output. It is removed in finally so that later tests
            // don't write into this log.
            Trace.Listeners.Add(listener);
            try
            {
                // The component block is present but empty, so no fluid is made and Import returns
                // null.
                Assert.Null(processor.Import("VERSION 1.6\nCOMP-DEF\nEND COMP-DEF\n", "empty.ikc", libraries.FetchLibrary("Mine")));
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            // Nothing is left behind: no child in Mine and no .lb1 file.
            Assert.Empty(libraries.FetchLibrary("Mine").Children);
            Assert.False(File.Exists(Path.Combine(thermoUserLibs, "empty.lb1")));
            Assert.Contains("*** Error - no components defined", log.ToString());
            Assert.Contains("Fluid not created as file cannot be parsed", log.ToString());
        }
    }
}
