/*
 * Exercises the simulation repository as the server composes it. The constructor points
 * SIMCENTRAL_TEST_REPOSITORY at a fresh temp folder, builds the MEF container over the repository,
 * shared-interface and test assemblies, and takes ISimulationRepository from the service provider.
 * Each fact saves XML documents built by Simulation, then checks files under Sims or Libs,
 * reloaded content, and the catalogue that Listed rebuilds from disk. RecordingApplicationState
 * sits in the same container, so tests can read which disconnection reasons the repository raised.
 * FailingMoveEnvironment goes to a hand-built repository to make the final move of a save fail.
 * Dispose drops the container and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using Xunit;

namespace SimCentral.Server.Repository.Tests
{
    /// <summary>The host's application state (079's ApplicationState is not in this build).</summary>
    [Export(typeof(IApplicationState))]
    public class RecordingApplicationState : IApplicationState
    {
        /// <summary>
        /// Every reason passed to RequestDisconnection, in call order. The tests check it with
        /// Assert.Single or Assert.Empty, so one failing operation must add exactly one entry.
        /// </summary>
        public List<string> Reasons { get; } = new List<string>();

        /// <summary>
        /// Becomes true with the first recorded reason and stays true, since nothing removes
        /// entries.
        /// </summary>
        public bool ClientDisconnectionRequested => Reasons.Count > 0;

        /// <summary>
        /// The latest reason, or null while the list is empty.
        /// </summary>
        public string ClientDisconnectionReason => Reasons.LastOrDefault();

        public void RequestDisconnection(string reason) => Reasons.Add(reason);
    }

    /// <summary>
    /// The machine set for a temp folder on another volume (SC_SKIP_SIMREPOSITORY_TEMPFILE=1 sends
    /// every save through the cross-volume move), where moving the written temp file onto a
    /// simulation fails.
    /// </summary>
    public class FailingMoveEnvironment : SystemEnvironment, ISystemEnvironment
    {
        /// <summary>
        /// These are declared with new, not override. Because the class lists ISystemEnvironment
        /// again, calls made through that interface reach these members, while calls typed as
        /// SystemEnvironment still reach the base ones. The skip-tempfile variable always reads as
        /// "1"; every other variable comes from the base lookup.
        /// </summary>
        public new string GetEnvironmentVariable(string variable) =>
            variable == "SC_SKIP_SIMREPOSITORY_TEMPFILE" ? "1" : base.GetEnvironmentVariable(variable);

        public new int FileMove(string sourceFileName, string destFileName)
        {
            // Only a move whose source ends in .tmp fails, so the written temp file never replaces
            // the simulation, while other moves still go through the base.
            if (sourceFileName.EndsWith(".tmp"))
            {
                throw new IOException("The disk is full.");
            }

            return base.FileMove(sourceFileName, destFileName);
        }
    }

    public class SimulationRepositoryTests : IDisposable
    {
        /// <summary>
        /// Every element the fixtures build and the assertions read is in this namespace;
        /// Element(Ns + ...) would return null for an element outside it.
        /// </summary>
        private static readonly XNamespace Ns = RepositoryConstants.XmlNameSpace;
        /// <summary>
        /// A GUID-named folder per test instance, so tests do not see each other's files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "screpo-" + Guid.NewGuid().ToString("N"));
        private readonly ISimulationRepository repository;

        public SimulationRepositoryTests()
        {
            // The session takes the repository from the MEF container the server composes.
            Environment.SetEnvironmentVariable("SIMCENTRAL_TEST_REPOSITORY", root);
            // This must run after the variable is set, because the composed repository environment
            // places Sims and Libs under that root. The test assembly is included so
            // RecordingApplicationState is exported as the IApplicationState.
            MefBootstrap.TryInitialize(new[] { typeof(SimulationRepository).Assembly, typeof(IApplicationState).Assembly, GetType().Assembly });
            repository = ServiceProvider.Instance.GetService<ISimulationRepository>();
        }

        public void Dispose()
        {
            MefBootstrap.DisposeContainer();
            // The recursive delete removes every folder and file the test wrote under the root.
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Only name and description vary; creator and the created and modified times are fixed, so
        /// catalogue fields can be compared exactly.
        /// </summary>
        private static XDocument Simulation(string name, string description = "two pumps") =>
            new XDocument(new XElement(Ns + "Simulation",
                new XElement(Ns + "Name", name),
                new XElement(Ns + "Creator", "ada"),
                new XElement(Ns + "Created", new DateTime(2020, 1, 2, 0, 0, 0, DateTimeKind.Utc)),
                new XElement(Ns + "Modified", new DateTime(2020, 1, 3, 0, 0, 0, DateTimeKind.Utc)),
                new XElement(Ns + "Description", description)));

        private string[] Listed()
        {
            var catalogue = repository.SimulationPropertiesRepository;
            // Initialize is called before All so the catalogue is rebuilt from the files currently
            // in the Sims folder.
            catalogue.Initialize(repository, ServiceProvider.Instance.GetService<IRepositoryEnvironment>());
            // Names are sorted so the comparisons do not depend on enumeration order.
            return catalogue.All.Select(p => p.Name).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SavedSimulationsAreKeptUnderTheRepositoryPathAndListed()
        {
            // The second argument names the file: Save("Plant") lands at Sims/Plant.simx, as
            // checked below.
            repository.Save(Simulation("Plant"), "Plant");
            repository.Save(Simulation("Unit"), "Unit");

            Assert.True(File.Exists(Path.Combine(root, "Sims", "Plant.simx")));
            Assert.Equal("two pumps", repository.Load("Plant").Root.Element(Ns + "Description").Value);
            Assert.Equal(new[] { "Plant", "Unit" }, Listed());
        }

        [Fact]
        public void RenameAndCopyMoveTheFileAndSetTheNameInside()
        {
            repository.Save(Simulation("Plant"), "Plant");

            // Rename and Copy move or duplicate the file and also rewrite the Name element inside
            // it; the Load assertions read that element back.
            repository.Rename("Plant", "Unit 2");
            ISimulationProperties copy = repository.Copy("Unit 2", "Unit 3");

            Assert.False(repository.Exist("Plant"));
            Assert.Equal("Unit 2", repository.Load("Unit 2").Root.Element(Ns + "Name").Value);
            Assert.Equal("Unit 3", repository.Load("Unit 3").Root.Element(Ns + "Name").Value);
            Assert.Equal(("Unit 3", "ada", "two pumps"), (copy.Name, copy.Creator, copy.Description));
            // The copy gets a fresh creation time instead of the fixture's fixed value, checked
            // only against a lower bound.
            Assert.True(copy.Created > new DateTime(2021, 1, 1));
            Assert.Equal(new[] { "Unit 2", "Unit 3" }, Listed());
        }

        [Fact]
        public void ExportedSimulationImportsUnderANewNameAndCreator()
        {
            repository.Save(Simulation("Plant"), "Plant");
            var exported = new MemoryStream();

            // With a limit of 10 Export returns false; with int.MaxValue it returns true after
            // writing the simulation into the stream.
            Assert.False(repository.Export("Plant", "simx", 10, exported));
            Assert.True(repository.Export("Plant", "simx", int.MaxValue, exported));
            // Import takes the new name and creator and returns the stored document, whose Name
            // already carries the new name.
            XDocument imported = repository.Import("Imported", "bob", exported);

            var rootElement = repository.Load("Imported").Root;
            Assert.Equal(new[] { "Imported", "bob" }, new[] { rootElement.Element(Ns + "Name").Value, rootElement.Element(Ns + "Creator").Value });
            // After import, a Version element directly follows Name in the stored document.
            Assert.Equal("Version", ((XElement)rootElement.Element(Ns + "Name").NextNode).Name.LocalName);
            Assert.Equal("Imported", imported.Root.Element(Ns + "Name").Value);
            // No Initialize call here: Import itself must add the entry, with the new name and
            // creator and the original description.
            Assert.Contains(repository.SimulationPropertiesRepository.All, p => p.Name == "Imported" && p.Creator == "bob" && p.Description == "two pumps");
        }

        [Fact]
        public void DiscardingChangesPutsBackTheVersionStashedAtOpenEvenAfterAMove()
        {
            var versions = ServiceProvider.Instance.GetService<IVersionManager>();
            repository.Save(Simulation("Plant"), "Plant");
            // The stash captures the two-pumps content before the following save changes the
            // description.
            versions.StashSimulation("Plant");
            repository.Save(Simulation("Plant", "three pumps"), "Plant");
            repository.Rename("Plant", "Unit");
            // The version manager learns of the rename separately; without this, the stash would
            // stay under the old name and RevertSimulation on the new name could not find it.
            versions.RenameSimulation("Plant", "Unit");

            // Revert restores the stashed description but keeps the current Name, and no stash
            // remains under either name.
            versions.RevertSimulation("Unit");

            Assert.Equal(new[] { "Unit", "two pumps" }, new[] { repository.Load("Unit").Root.Element(Ns + "Name").Value, repository.Load("Unit").Root.Element(Ns + "Description").Value });
            Assert.False(versions.HasStash("Unit") || versions.HasStash("Plant"));
            Assert.Equal(new[] { "Unit" }, Listed());
        }

        [Fact]
        public void NewSimulationNamesSkipSavedOnesAndReuseDeletedOnes()
        {
            // The next name is one past the highest saved "Sim n". With none saved this gives Sim
            // 1; with Sim 2 saved it gives Sim 3; after deleting Sim 2 it is Sim 1 again.
            Assert.Equal("Sim 1", repository.GetNextSimName());
            repository.Save(Simulation("Sim 2"), "Sim 2");
            Assert.Equal("Sim 3", repository.GetNextSimName());

            repository.Delete("Sim 2");

            Assert.Equal("Sim 1", repository.GetNextSimName());
        }

        [Fact]
        public void MissingOrOutsideSimulationsAreRefused()
        {
            // The cast holds because the test assembly's RecordingApplicationState is the exported
            // IApplicationState.
            var state = (RecordingApplicationState)ServiceProvider.Instance.GetService<IApplicationState>();

            // A missing simulation on export and a name that climbs out of the Sims folder both
            // throw without requesting a disconnection.
            Assert.Throws<FileNotFoundException>(() => repository.Export("Nowhere", "simx", int.MaxValue, new MemoryStream()));
            Assert.Throws<ArgumentException>(() => repository.Load(Path.Combine("..", "Plant")));
            Assert.Empty(state.Reasons);

            // A failing rename does request one, naming the simulation and the operation, and it
            // creates no file under the target name.
            Assert.ThrowsAny<IOException>(() => repository.Rename("Nowhere", "Plant"));

            Assert.Contains("'Nowhere' cannot be accessed during Rename", Assert.Single(state.Reasons));
            Assert.False(repository.Exist("Plant"));
        }

        [Fact]
        public void ASimulationFileWrittenWithoutWhitespaceIsCataloguedWithAllItsFields()
        {
            // Written straight to disk without formatting whitespace, bypassing Save, so only
            // Initialize can make the catalogue see it.
            Simulation("Plant").Save(Path.Combine(root, "Sims", "Plant.simx"), SaveOptions.DisableFormatting);

            var catalogue = repository.SimulationPropertiesRepository;
            catalogue.Initialize(repository, ServiceProvider.Instance.GetService<IRepositoryEnvironment>());
            var plant = Assert.Single(catalogue.All);

            Assert.Equal(("Plant", "ada", "two pumps"), (plant.Name, plant.Creator, plant.Description));
        }

        [Fact]
        public void ASaveWhoseFinalMoveFailsIsReportedAndKeepsThePreviousVersion()
        {
            var services = ServiceProvider.Instance;
            var state = (RecordingApplicationState)services.GetService<IApplicationState>();
            repository.Save(Simulation("Plant"), "Plant");
            // Built by hand to inject FailingMoveEnvironment. It shares the catalogue and
            // application state with the composed repository, so both the reload and the recorded
            // reason can be checked.
            var otherVolume = new SimulationRepository(services.GetService<IRepositoryEnvironment>(), repository.SimulationPropertiesRepository,
                services.GetService<ISimulationNameGenerator>(), state, new FailingMoveEnvironment());

            Assert.ThrowsAny<IOException>(() => otherVolume.Save(Simulation("Plant", "three pumps"), "Plant"));

            // The failed move leaves the file from the first save in place.
            Assert.Equal("two pumps", repository.Load("Plant").Root.Element(Ns + "Description").Value);
            Assert.Contains("Plant", Assert.Single(state.Reasons));
        }

        [Fact]
        public void LibrariesAreKeptInTheLibraryFolder()
        {
            var libraries = ServiceProvider.Instance.GetService<ILibraryRepository>();
            var library = new XDocument(new XElement(Ns + "Library", new XElement(Ns + "Name", "Lib 1")));

            // Library names carry the .libx extension on Save, Load, Delete and Exist, but
            // GetLibraryNames returns them without it.
            libraries.Save(library, "Lib 1.libx");

            Assert.True(File.Exists(Path.Combine(root, "Libs", "Lib 1.libx")));
            Assert.Equal(new[] { "Lib 1" }, libraries.GetLibraryNames());
            Assert.Equal("Lib 1", libraries.Load("Lib 1.libx").Root.Element(Ns + "Name").Value);
            libraries.Delete("Lib 1.libx");
            Assert.False(libraries.Exist("Lib 1.libx"));
        }
    }
}
