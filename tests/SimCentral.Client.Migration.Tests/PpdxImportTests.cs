/*
 * Three tests of the PPDX (.ikc) import. The first reads a temporary file with the real file
 * system and sends it through MigrationUOWSender to a mocked data access, which captures the unit
 * of work so its single item can be checked. The second runs ImportFromPPDX through
 * MigrationExtensions with mocks in which the file exists and may be read but has no content, and
 * expects a warning and no send. The third checks how the reader handles a wrong extension, a null
 * path, an empty path and a missing file.
 */
using System.IO;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using Moq;
using Newtonsoft.Json.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Migration.Interfaces;
using SimCentral.Client.Migration.MigrationSource;
using Xunit;

namespace SimCentral.Client.Migration.Tests
{
    /// <summary>
    /// The PPDX import as the library view's command runs it: the reader checks and reads the
    /// picked file, the sender puts it into one unit of work for the library, which the server's
    /// migration runner reads by its item type and string keys. The file's access rules
    /// (File.GetAccessControl) can't be read under Mono, so that check is left to Windows.
    /// </summary>
    public class PpdxImportTests
    {
        [Fact]
        public void APickedIkcFileGoesToTheServerAsOneMigrationItemOfTheLibrary()
        {
            // The upper-case .IKC extension, accepted at the SupportFileType assertion, shows the
            // extension check ignores case.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".IKC");
            File.WriteAllText(file, "COMP-DEF\n CID 1 WATER\n");
            try
            {
                var reader = new MigrationSourceReader(new FileSystem(), new SystemEnvironment());
                UnitOfWorkMsg sent = null;
                var access = new Mock<IClientDataAccess>();
                // The callback keeps the unit of work that was sent, and the completed task lets
                // the send finish at once.
                access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => sent = w).Returns(Task.CompletedTask);
                var library = new Library(null, "Thermo1");

                Assert.True(reader.SupportFileType(file));
                // Wait blocks until the send's task is done, so the captured unit of work is there
                // for the asserts.
                new MigrationUOWSender(access.Object).SendMigrationDataToServer(Path.GetFileName(file), reader.ConvertToString(file), library).Wait();

                // Assert.Single returns the item and fails if there are zero or several.
                ItemMsg item = Assert.Single(sent.DirtyItems);
                Assert.Equal("Migration.ikc", item.ItemType);
                Assert.Equal("Thermo1", item.Name);
                Assert.Equal(Path.GetFileName(file), item.Strings["FluidName"]);
                Assert.Equal("COMP-DEF\n CID 1 WATER\n", item.Strings["PPDXData"]);
                // The library key string must parse as a server PrimaryKey outside any simulation
                // namespace.
                var serverKey = new SimCentral.Server.Shared.PrimaryKey(item.Strings["LibraryPrimaryKey"]);
                Assert.False(serverKey.InSimulationNamespace);
                Assert.Equal("Thermo1", serverKey.Name, ignoreCase: true);
            }
            finally
            {
                // Deletes the temporary file even when an assertion fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void APickedIkcFileThatCannotBeReadIsWarnedAboutAndNotSent()
        {
            // The file is never created, because the mocked file system and environment answer for
            // it.
            string file = Path.Combine(Path.GetTempPath(), "Water.ikc");
            var addin = new Mock<IAddin>();
            // The add-in's configuration gives the temporary folder as DefaultImportPath.
            addin.Setup(a => a.Configuration).Returns(new JObject { ["DefaultImportPath"] = Path.GetTempPath() });
            var dialog = new Mock<IFileDialogService>();
            dialog.Setup(d => d.FileName).Returns(file);
            var fileSystem = new Mock<IFileSystem>();
            fileSystem.Setup(f => f.CheckFilePermission(file)).Returns(true);
            // Permission is granted but the content is null, which the import must treat as an
            // unreadable file.
            fileSystem.Setup(f => f.ReadAllText(file)).Returns((string)null);
            var environment = new Mock<ISystemEnvironment>();
            environment.Setup(e => e.FileExists(file)).Returns(true);
            var messages = new Mock<IDisplayMessageService>();
            var sender = new Mock<IMigrationUOWSender>();

            new MigrationExtensions(addin.Object, dialog.Object, messages.Object, new MigrationSourceReader(fileSystem.Object, environment.Object), sender.Object)
                .ImportFromPPDX(new Library(null, "Thermo1"));

            sender.Verify(s => s.SendMigrationDataToServer(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<ILibrary>()), Times.Never);
            // Exactly one invocation of any member of the message service, which is the warning.
            Assert.Single(messages.Invocations);
        }

        [Fact]
        public void OnlyAnExistingIkcFileIsRead()
        {
            var reader = new MigrationSourceReader(new FileSystem(), new SystemEnvironment());

            // SupportFileType rejects an extension other than .ikc and also rejects a null path.
            Assert.False(reader.SupportFileType("flow.xml"));
            Assert.False(reader.SupportFileType(null));
            // An empty path fails the permission check.
            Assert.False(reader.CheckFilePermission(string.Empty));
            // A random, never-created .ikc file reads as null.
            Assert.Null(reader.ConvertToString(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ikc")));
        }
    }
}
