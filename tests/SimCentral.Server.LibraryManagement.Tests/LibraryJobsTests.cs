/*
 * Runs library jobs end to end against the fresh repository folder that Session provides. Most
 * tests copy the manifest's standard libraries into the library folder before
 * LibManager.Initialize, so the copies are there when it runs. The tests open a library, edit a
 * model through units of work, create, export and import libraries, and refuse damaged or
 * other-schema files. Results are checked in memory, in the saved XML, or by reopening the file
 * under another session id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Repository;
using SimCentral.Server.Shared;
using Xunit;

namespace SimCentral.Server.LibraryManagement.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so each test gets its
    /// own temporary repository and a reset LibManager.
    /// </summary>
    public class LibraryJobsTests : Session
    {
        /// <summary>
        /// The namespace that saved library elements are read with. The schema-version test writes
        /// a file under an older one.
        /// </summary>
        private static readonly XNamespace Ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

        /// <summary>The product's installation: the manifest's standard libraries go to the repository.</summary>
        private void InstallStandardLibraries()
        {
            foreach (var standard in LibManager.ResStdLibs.Values)
            {
                var file = Shipped(standard.Path);
                using (var md5 = MD5.Create())
                {
                    // The shipped file must hash to the manifest's Md5Hash, written as lowercase
                    // hex with two digits per byte. A shipped file that is out of step with the
                    // manifest fails here, before it is installed.
                    Assert.Equal(standard.Md5Hash, string.Concat(md5.ComputeHash(File.ReadAllBytes(file)).Select(b => b.ToString("x2"))));
                }

                File.Copy(file, Path.Combine(Libs, Path.GetFileName(file)));
            }
        }

        /// <summary>
        /// Sorted ordinally so that the assertions don't depend on the order in which the library
        /// keeps its children.
        /// </summary>
        private static string[] Names(IEnumerable<ISimObject> children) => children.Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray();

        [Fact]
        public void StandardLibraryOpensWithItsModelsAndTheirEquations()
        {
            InstallStandardLibraries();

            LibManager.Initialize(SessionId);

            var library = LibManager.FetchLibrary("process");
            Assert.Equal(new[] { "Feed", "Fluid", "FluidFeed", "Product", "Stream", "Valve" }, Names(library.Children));
            var valve = (LmModelBase)library.Children.Single(c => c.Name == "Valve");
            var drop = valve.EquationDictionary.Single(e => e.Name == "PressureDrop");
            Assert.False(drop.EquationError, drop.ToolTip);
            // Select keeps duplicates, so both P variables owned by objects named Fluid appear.
            // Descending order puts Valve.DP first.
            Assert.Equal(new[] { "Valve.DP", "Fluid.P", "Fluid.P" }, drop.Variables.Select(v => v.Owner.Name + "." + v.Name).OrderByDescending(n => n));
            // The map is keyed by a port model's full name and lists the connection models that
            // can join it. Here a Fluid port is joined only by Stream.
            Assert.Equal(new[] { "process.Stream" }, LibManager.GetPortToConnectionModelMap(new HashSet<string>(), null)["process.Fluid"]);
        }

        [Fact]
        public void ALibraryModelsIconChangeNamesTheItemTypesTheClientReads()
        {
            InstallStandardLibraries();
            LibManager.Initialize(SessionId);
            var valve = (LmModelBase)LibManager.FetchLibrary("process").Children.Single(c => c.Name == "Valve");

            // A port taken off the model's icons (ModelUpdateMethods), in the model's unit of work, as clients get it.
            Assert.Equal("Model", AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(valve).ItemType);
            Assert.Equal("GraphicalObject", GenerateItemMsgVisitor.CreateGraphicalObjectRemovePortMsg(valve.GetGraphicalObject("Icons"), "In").ItemType);
        }

        [Fact]
        public void ALibraryModelsPortIsRenamed()
        {
            InstallStandardLibraries();
            LibManager.Initialize(SessionId);
            var valve = (LmModelBase)LibManager.FetchLibrary("process").Children.Single(c => c.Name == "Valve");
            var port = valve.GetChildBySubmodelName("In");

            // The model editor's rename of a port: the model's unit of work with the port's new submodel name (a taken name is refused).
            UnitOfWorkMsg Rename(string newName) => new UnitOfWorkMsg { Namespace = "Lib", NameKey = "process.Valve", DirtyItems = new[]
            {
                new ItemMsg { ItemType = "Model", Name = "In", ObjectId = port.ObjectId, Strings = new Dictionary<string, string> { { "SubmodelName", newName } } },
            } };

            // Out is already taken, so the first rename throws. The second rename then succeeds on
            // the untouched port.
            Assert.Throws<ArgumentException>(() => LibManager.UpdateLibrary(SessionId, Rename("Out")));
            LibManager.UpdateLibrary(SessionId, Rename("Inlet"));

            // Same, not just equal: the rename changes the existing child in place, and the old
            // name no longer resolves.
            Assert.Same(port, valve.GetChildBySubmodelName("Inlet"));
            Assert.Null(valve.GetChildBySubmodelName("In"));
            using (var reopened = new LibraryFile("process"))
            {
                // A separate LibraryFile under another session id reads the file from disk, which
                // shows the rename was saved and not only held in memory.
                reopened.Open(SessionId + 1);
                Assert.NotNull(((LmModelBase)reopened.Library.Children.Single(c => c.Name == "Valve")).GetChildBySubmodelName("Inlet"));
            }
        }

        [Fact]
        public void CreatedLibraryIsSavedAsXmlAndReadBack()
        {
            LibManager.Initialize(SessionId);

            // The client's units of work: a new library, then a model in it.
            LibManager.UpdateFromUnitOfWork(SessionId, new UnitOfWorkMsg { NewItems = new[] { new ItemMsg { ItemType = "Library", Name = "Mine" } } }, new WorkInProgress());
            LibManager.UpdateLibrary(SessionId, new UnitOfWorkMsg { Namespace = "Lib", NameKey = "Mine", NewItems = new[] { new ItemMsg { ItemType = "Model", Name = "Tank" } } });

            // The file is read straight after the update, so the update itself must write
            // Mine.libx.
            var saved = XDocument.Load(Path.Combine(Libs, "Mine.libx")).Root;
            Assert.Equal("Mine", (string)saved.Element(Ns + "Name"));
            Assert.Equal("Tank", (string)saved.Element(Ns + "Model").Element(Ns + "Type"));
            using (var reopened = new LibraryFile("Mine"))
            {
                reopened.Open(SessionId + 1);
                Assert.Equal(new[] { "Tank" }, Names(reopened.Library.Children));
            }
        }

        [Fact]
        public void ExportedLibraryImportsUnderAnotherName()
        {
            InstallStandardLibraries();
            LibManager.Initialize(SessionId);
            var exported = new MemoryStream();

            LibManager.ExportLibrary(SessionId, "process", LibraryFile.DefaultExportFormat, exported);
            // ToArray copies the whole export regardless of the stream's position, so the import
            // reads from the start.
            var imported = LibManager.ImportLibrary(SessionId, "plant", new MemoryStream(exported.ToArray()));

            Assert.Equal(Names(LibManager.FetchLibrary("process").Children), Names(imported.Library.Children));
            var port = (LmModelBase)((LmModelBase)imported.Library.Children.Single(c => c.Name == "Valve")).GetChildBySubmodelName("In");
            // References inside the imported library are rewritten to the new name, so the port's
            // type is plant.Fluid, not process.Fluid.
            Assert.Equal("Lib:plant.Fluid", port.ModelTypePrimaryKey.FullName);
            Assert.True(File.Exists(Path.Combine(Libs, "plant.libx")));
        }

        [Fact]
        public void DamagedLibraryIsRefusedOnImport()
        {
            LibManager.Initialize(SessionId);
            // The Model element is never closed, so the XML is malformed.
            var damaged = new MemoryStream(Encoding.UTF8.GetBytes("<Library xmlns=\"http://ZaldeLin.Com/NextGenSim/Schema2.0.0\"><Name>broken</Name><Model>"));

            Assert.Throws<FileLoadException>(() => LibManager.ImportLibrary(SessionId, "broken", damaged));

            // A refused import leaves neither an open library nor a file behind.
            Assert.False(LibManager.IsLibOpen("broken"));
            Assert.False(File.Exists(Path.Combine(Libs, "broken.libx")));
        }

        [Fact]
        public void LibraryOfAnotherSchemaVersionIsNotOpened()
        {
            InstallStandardLibraries();
            var older = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema1.0.0";
            new XDocument(new XElement(older + "Library", new XElement(older + "Name", "old"), new XElement(older + "Model", new XElement(older + "Type", "Pump"))))
                .Save(Path.Combine(Libs, "old.libx"));

            LibManager.Initialize(SessionId);

            // The older-namespace file is skipped without stopping Initialize, and the standard
            // library beside it still opens.
            Assert.Null(LibManager.FetchLibrary("old"));
            Assert.NotNull(LibManager.FetchLibrary("process"));
        }
    }
}
