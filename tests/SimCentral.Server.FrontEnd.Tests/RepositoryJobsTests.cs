/*
 * Each test connects a fresh client to a shared licensed server. One test starts the unit slate
 * and variable type list commands, waits for both, then reads their results. The other copies the
 * shipped process library under a new name, compresses it and imports it. It waits for the import
 * command, checks the import message, and then lists the libraries again.
 */
using System;
using System.IO;
using System.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>
    /// The repository's lists a client reads when it starts (039's ClientDataAccess.OnApplicationLoad) and a
    /// library imported, through 024's SimSessionClient.
    /// </summary>
    public class RepositoryJobsTests : IClassFixture<LicensedServer>, IDisposable
    {
        private readonly LicensedServer fixture;
        private readonly SimSessionClient client;

        public RepositoryJobsTests(LicensedServer fixture)
        {
            this.fixture = fixture;
            client = fixture.Server.Connect();
            client.Ping("{}");
        }

        public void Dispose() => client.Abort();

        /// <summary>039's ListLibraries: the library namespace's unit of work, one item per library.</summary>
        private string[] Libraries() =>
            client.Fetch("Lib:", fixture.Server).Select(i => i.Name).ToArray();

        [Fact]
        public void Unit_slates_and_variable_types_are_listed()
        {
            // Each command is polled by Finish until its status leaves Created, Queued and
            // Working.
            var slates = client.ListUomSlatesInfo();
            Assert.Equal(StatusMsg.State.Success, client.Finish(slates, fixture.Server).Status);
            var types = client.ListVariableTypes();
            Assert.Equal(StatusMsg.State.Success, client.Finish(types, fixture.Server).Status);

            // The names are sorted, so the check does not depend on the order the server returns.
            Assert.Equal(new[] { "English", "Metric", "SI" }, client.GetUomSlatesInfo(slates).Slates.Select(s => s.Name).OrderBy(n => n));
            Assert.Contains("Pressure", client.GetVariableTypes(types).VariableTypes.Select(t => t.Type));
        }

        /// <summary>A library file imported as 039's LibraryManager sends it (CheckAndImportLibrary, the file's data compressed).</summary>
        [Fact]
        public void An_imported_library_is_listed()
        {
            // The process library is listed before the import because the server process copied
            // the standard libraries into its repository.
            Assert.Contains("process", Libraries());
            // Replacing the name element makes the copy import as a separate library called pipes.
            var xml = File.ReadAllText(Path.Combine(ServerProcess.StandardLibraries, "process.libx")).Replace("<Name>process</Name>", "<Name>pipes</Name>");
            DeflateCompressionUtilities.Compress(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)), out var data);

            // The import returns its command handle as a string; int.Parse throws if it is not a
            // number.
            var handle = int.Parse(client.CheckAndImportLibrary("pipes", data, false));

            var status = client.Finish(handle, fixture.Server);
            Assert.True(status.Status == StatusMsg.State.Success, status.History);
            var imported = client.GetImportLibraryMsg(handle);
            // A tuple compares the name and the status in one assertion.
            Assert.Equal(("pipes", ImportLibraryMsg.ImpStatus.FileImported), (imported.Name, imported.ImportStatus));
            Assert.Contains("pipes", Libraries());
        }
    }
}
