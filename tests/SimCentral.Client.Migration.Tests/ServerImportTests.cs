using System;
using System.IO;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Migration.MigrationSource;
using SimCentral.Client.Migration.ViewModel;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.Migration.Tests
{
    /// <summary>
    /// The imports against the server program (059, started with the test's licence setup and its
    /// standard library): the client's data services connect at the addresses of the test's
    /// App.config, as the desktop client does.
    /// </summary>
    public sealed class ConnectedClient : IDisposable
    {
        private readonly LicensedServer licensed = new LicensedServer();

        public ConnectedClient()
        {
            Environment.SetEnvironmentVariable("SC_TEST_SIMSESSION", Server.SimSessionAddress);
            Environment.SetEnvironmentVariable("SC_TEST_IDATA", Server.IDataAddress);
            Environment.SetEnvironmentVariable("SC_TEST_IBROWSE", Server.IBrowseAddress);
            MefBootstrap.InitializeMef("SimCentral.Client.DataServices", string.Empty);
            ServerFactory.ClientDataAccess.IsUiLess = true;
            ServerFactory.ClientDataAccess.Connect();
            // As the client does on loading: the library list (the server opens its libraries).
            ServerFactory.ClientDataAccess.ListLibraries();
        }

        internal ServerProcess Server => licensed.Server;

        public void Dispose()
        {
            ServerFactory.ClientDataAccess.Disconnect();
            ServerFactory.ClientDataAccess.Dispose();
            licensed.Dispose();
        }
    }

    public class ServerImportTests : IClassFixture<ConnectedClient>, IDisposable
    {
        private readonly ServerProcess server;
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "scmigc-" + Guid.NewGuid().ToString("N"))).FullName;

        public ServerImportTests(ConnectedClient client)
        {
            server = client.Server;
            server.WaitFor(() => server.Log().Contains("'Load All Library(s)' completed") ? server : null);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void A_generic_xml_flowsheet_imported_through_the_ribbon_group_opens_on_the_server_as_a_simulation()
        {
            string file = Path.Combine(folder, "Plant.xml");
            File.WriteAllText(file, "<Simulation><Name>Plant</Name><FlowSheet><Models>"
                + "<Model><Name>V1</Name><Type>Valve</Type><Library>process</Library></Model>"
                + "<Model><Name>V2</Name><Type>Valve</Type><Library>process</Library></Model>"
                + "</Models></FlowSheet></Simulation>");
            var dialog = new Mock<IFileDialogService>();
            dialog.SetupProperty(d => d.FileName);
            dialog.Setup(d => d.OpenFile()).Callback(() => dialog.Object.FileName = file);
            var features = new Mock<IExperimentalFeatures>();
            features.Setup(f => f.IsExperimentalFeatureOn("ImportGenericXml")).Returns(true);
            var messages = new Mock<IDisplayMessageService>(MockBehavior.Strict);
            // The program's folder, where 045's stylesheet is shipped under Extensions/Migration/Generic.
            var environment = new Mock<ISystemEnvironment>();
            environment.Setup(e => e.GetEntryAssembly()).Returns(typeof(MigrationUOWSender).Assembly.Location);
            environment.Setup(e => e.FileExists(It.IsAny<string>())).Returns<string>(File.Exists);
            var viewModel = new MELNOVOExcelSimulationViewModel(environment.Object, messages.Object, dialog.Object, ServerFactory.ClientDataModel, features.Object);

            Assert.True(viewModel.IsImportGenericXmlOn);
            Assert.True(viewModel.ImportGenericXmlFlowsheetCommand.CanExecute(null));
            viewModel.ImportGenericXmlFlowsheetCommand.Execute(null);

            server.WaitFor(() => ServerFactory.ClientDataModel.OpenSims.FirstOrDefault(s => s.Name == "Plant" && s.MainFlowsheet != null));
            Assert.Contains("Import Simulation Plant", server.Log());
        }

        [Fact]
        public void A_ppdx_file_sent_for_a_library_becomes_a_fluid_of_that_library_in_the_client()
        {
            ServerFactory.ClientDataAccess.CreateLibrary("Mine");
            var library = server.WaitFor(() => ServerFactory.ClientDataModel.LibraryManager.FindLibrary("Mine"));
            string file = Path.Combine(folder, "sample.ikc");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "sample.ikc"), file);
            var reader = new MigrationSourceReader(new FileSystem(), new SystemEnvironment());
            var sender = new MigrationUOWSender(ServerFactory.ClientDataAccess);

            // The server's runner reads the file into its thermo user library and makes the fluid,
            // which comes into this client's library.
            sender.SendMigrationDataToServer(Path.GetFileName(file), reader.ConvertToString(file), library).Wait(60000);
            var fluid = server.WaitFor(() => library.FluidTypes.FirstOrDefault(f => f.Name == "sample"), 150);
            Assert.Contains("*** Creating user library 'sample'", server.Log());
            Assert.Equal("Imported from sample.ikc", fluid.Description);
            // Its own fetch brings the file's components.
            server.WaitFor(() => fluid.FluidComponents.Count == 2 ? fluid : null);
            // The server saves the library with its new fluid (a restart's library has it).
            var saved = Path.Combine(server.Repository, "Libs", "Mine.libx");
            server.WaitFor(() => File.Exists(saved) && File.ReadAllText(saved).Contains("<Type>sample</Type>") ? saved : null);

            // Once the library's own fetch is back, a new fluid comes only through the server's notice:
            // the same file again makes `sample1`.
            sender.SendMigrationDataToServer(Path.GetFileName(file), reader.ConvertToString(file), library).Wait(60000);
            server.WaitFor(() => library.FluidTypes.FirstOrDefault(f => f.Name == "sample1"), 150);
        }
    }
}
