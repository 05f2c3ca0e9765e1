using System.IO;
using System.Threading.Tasks;
using Ixvoto.Utilities.Env;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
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
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".IKC");
            File.WriteAllText(file, "COMP-DEF\n CID 1 WATER\n");
            try
            {
                var reader = new MigrationSourceReader(new FileSystem(), new SystemEnvironment());
                UnitOfWorkMsg sent = null;
                var access = new Mock<IClientDataAccess>();
                access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => sent = w).Returns(Task.CompletedTask);
                var library = new Library(null, "Thermo1");

                Assert.True(reader.SupportFileType(file));
                new MigrationUOWSender(access.Object).SendMigrationDataToServer(Path.GetFileName(file), reader.ConvertToString(file), library).Wait();

                ItemMsg item = Assert.Single(sent.DirtyItems);
                Assert.Equal("Migration.ikc", item.ItemType);
                Assert.Equal("Thermo1", item.Name);
                Assert.Equal(Path.GetFileName(file), item.Strings["FluidName"]);
                Assert.Equal("COMP-DEF\n CID 1 WATER\n", item.Strings["PPDXData"]);
                var serverKey = new SimCentral.Server.Shared.PrimaryKey(item.Strings["LibraryPrimaryKey"]);
                Assert.False(serverKey.InSimulationNamespace);
                Assert.Equal("Thermo1", serverKey.Name, ignoreCase: true);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OnlyAnExistingIkcFileIsRead()
        {
            var reader = new MigrationSourceReader(new FileSystem(), new SystemEnvironment());

            Assert.False(reader.SupportFileType("flow.xml"));
            Assert.False(reader.SupportFileType(null));
            Assert.False(reader.CheckFilePermission(string.Empty));
            Assert.Null(reader.ConvertToString(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".ikc")));
        }
    }
}
