/*
 * Exercises the add-in's data source, integration writer and case import, each test working in a
 * temp folder of its own. The folder is created in the constructor and deleted in Dispose. The
 * first three tests copy fixture files into that folder and have SimCentralDataSource turn a
 * simulation into tables or report a missing one. The fourth runs a server process and a client
 * session, publishes a snapshot through MelnovoIntegrationWriter, and reads back the memo and the
 * files it names. The fifth posts a case through the SDK channel and drives the import view model
 * against a mocked simulation.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using Moq;
using Newtonsoft.Json.Linq;
using MELNOVO.IntegrationService.DataAPI.SDK.Models;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Tests;
using SimCentral.Client.IUIServices.Connect;
using SimCentral.Client.ObveRo.Builder;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ObveRo.Service;
using SimCentral.Client.ObveRo.ViewModel;
using SimCentral.Client.Test.API;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.ObveRo.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so the constructor and
    /// Dispose bracket every test.
    /// </summary>
    public class ObveRoTests : IDisposable
    {
        /// <summary>
        /// Fixture files are expected in a "Data" folder next to the test binaries.
        /// </summary>
        private static readonly string DataFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        /// <summary>
        /// The folder is an instance field, so with one instance per test no two tests share a
        /// folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "obvero-" + Guid.NewGuid().ToString("N"));

        public ObveRoTests() => Directory.CreateDirectory(folder);

        /// <summary>
        /// The recursive delete also removes subfolders the tests create, such as "SVG" and
        /// "service".
        /// </summary>
        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Each call gives a fresh data source; the second test deliberately keeps one for two
        /// reads instead.
        /// </summary>
        private static SimCentralDataSource NewDataSource() => new SimCentralDataSource(new SVGHelper(), new SystemEnvironment());

        [Fact]
        public async Task ASnapshotOfTheSimulationBecomesTablesOfItsModelsAndStreams()
        {
            // GetTableData reads from the folder passed to it, so the simulation, its library and
            // the variable types must all sit there.
            foreach (var file in new[] { "Plant.simx", "process.libx", "VariableTypes.xml" })
            {
                File.Copy(Path.Combine(DataFolder, file), Path.Combine(folder, file));
            }

            // The call returns a return code and a DataSet together as a tuple.
            var (code, data) = await NewDataSource().GetTableData(new InputData { SimulationName = "Plant", SnapshotName = "Base" }, folder);

            Assert.Equal(ReturnCode.E_Success, code);
            // A model's row: its values, its feeds and products, the unit of its variable from the library's type.
            var valve = data.Tables["process.Valve"].Rows.Cast<DataRow>().Single();
            Assert.Equal("V1", valve["Name"]);
            Assert.Equal("50", valve["DP"]);
            Assert.Equal("300", valve["In.P"]);
            // The Feeds and Products cells hold string arrays naming streams, so they are cast
            // before comparing.
            Assert.Equal(new[] { "S1" }, (string[])valve["Feeds"]);
            Assert.Equal(new[] { "S2" }, (string[])valve["Products"]);
            // The unit of measure is stored on the column, in its ExtendedProperties under "UOM",
            // not in the row.
            Assert.Equal("kPa", data.Tables["process.Valve"].Columns["DP"].ExtendedProperties["UOM"]);
            // The stream with a fluid type: its details, bulk flow and component values; S2 has none.
            var stream = data.Tables["process.Stream"].Rows.Cast<DataRow>().Single();
            // Comparing one tuple checks all five stream fields in a single assertion.
            Assert.Equal(("S1", "F1.Out", "V1.In", "300", "350"), ((string)stream["Name"], (string)stream["Connected From"], (string)stream["Connected To"], (string)stream["Pressure"], (string)stream["Temperature"]));
            Assert.Equal("2.5", data.Tables["process.Material Flow Bulk"].Rows.Cast<DataRow>().Single()["Mass Flow"]);
            var component = data.Tables["process.Bulk Component"].Rows.Cast<DataRow>().Single();
            Assert.Equal(("H2O", "1"), ((string)component["Component"], (string)component["Molar Composition"]));
            // Reading the data also writes the flowsheet drawing to SVG/<simulation name>.svg
            // under the folder.
            Assert.True(File.Exists(Path.Combine(folder, "SVG", "Plant.svg")));

            // The schema is asked for by simulation name alone, with no snapshot, from another new
            // data source.
            var (schemaCode, schema) = await NewDataSource().GetTableSchema("Plant", folder);
            Assert.Equal(ReturnCode.E_Success, schemaCode);
            Assert.Contains("DP", schema.Tables["process.Valve"].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Contains("Temperature", schema.Tables["process.Stream"].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        [Fact]
        public async Task FeedsAndProductsFollowEachSimulationThatOneDataSourceReads()
        {
            foreach (var file in new[] { "process.libx", "VariableTypes.xml" })
            {
                File.Copy(Path.Combine(DataFolder, file), Path.Combine(folder, file));
            }

            string plant = File.ReadAllText(Path.Combine(DataFolder, "Plant.simx"));
            File.WriteAllText(Path.Combine(folder, "Plant.simx"), plant);
            // The copy is made by plain text replacement: every "Plant" becomes "Other" and the
            // valve V1 becomes V9, while the stream names S1 and S2 stay as they were.
            File.WriteAllText(Path.Combine(folder, "Other.simx"), plant.Replace("Plant", "Other").Replace("V1", "V9"));
            // One data source serves both reads, so anything it keeps from the first read is still
            // there for the second.
            var dataSource = NewDataSource();

            // The result of this read is ignored; it only has to come before the read of Other on
            // the same instance.
            await dataSource.GetTableData(new InputData { SimulationName = "Plant", SnapshotName = "Base" }, folder);
            var (code, data) = await dataSource.GetTableData(new InputData { SimulationName = "Other", SnapshotName = "Base" }, folder);

            Assert.Equal(ReturnCode.E_Success, code);
            var valve = data.Tables["process.Valve"].Rows.Cast<DataRow>().Single();
            Assert.Equal("V9", valve["Name"]);
            // The feeds and products must be those of Other's valve V9, read correctly after Plant
            // was read first.
            Assert.Equal(new[] { "S1" }, (string[])valve["Feeds"]);
            Assert.Equal(new[] { "S2" }, (string[])valve["Products"]);
        }

        [Fact]
        public async Task AMissingSimulationIsReportedAndGivesNoData()
        {
            // The folder is empty because the constructor only creates it, so no "Nowhere"
            // simulation file is found.
            var (code, data) = await NewDataSource().GetTableData(new InputData { SimulationName = "Nowhere", SnapshotName = "Base" }, folder);

            Assert.Equal(ReturnCode.E_File_Not_Found, code);
            // The DataSet is not null even on failure. The check passes when no table has rows,
            // which includes the case of no tables at all.
            Assert.DoesNotContain(data.Tables.Cast<DataTable>(), t => t.Rows.Count > 0);
        }

        /// <summary>
        /// The add-in against the server program (059, with the test's own licence setup) through the client data services
        /// (039): the plant area set in its simulation data group comes back from the server as the simulation's, and the
        /// export group's publishing of a snapshot (its files from the server: the simulation, its libraries, the variable
        /// types its extension answers, the variables' summary) posts the data, schema, SVG and a memo naming the plant area.
        /// </summary>
        [Fact]
        public async Task NotifyPostsASnapshotOfTheSimulationOnTheServerAndAMemoNamingItsPlantArea()
        {
            // The using blocks dispose the client session first and the server after it.
            using (var server = new ServerProcess(testLicenseServer: "3000;3000;3004;3004"))
            using (var client = new ClientSession(server, "SimCentral.Client.DataServices;SimCentral.Client.ObveRo"))
            {
                var model = client.Model;
                string store = Path.Combine(folder, "service");
                // APSDataSource names the topic subfolder of the store where the writer posts its
                // files (see the topic path below).
                var preferences = new MelnovoAddinPreferences { PrivateServiceLocation = store, APSDataSource = "Plant_Area" };
                var connection = new MelnovoConnectionManager(preferences, Mock.Of<IAVEVAConnect>());
                // This single call connects the connection before the data group and the writer
                // use it.
                connection.ConnectDisconnect();
                var dataGroup = new MELNOVOSimulationDataViewModel(model, connection, ServiceProvider.GetService<IMonitoringService>());

                var simulation = client.NewSimulation();
                simulation.MainFlowsheet.RequestCreate(ClientSession.ValveAt(50));
                // WaitFor polls until the lambda returns non-null, here the first submodel the
                // server creates.
                server.WaitFor(() => simulation.MainFlowsheet.Submodels.FirstOrDefault());
                model.ActiveSimulation = simulation;

                dataGroup.PlantArea = "North";
                // The ternary returns null until the plant area set in the data group comes back
                // on the simulation as "North".
                server.WaitFor(() => simulation.GetObveRoInfo().PlantArea == "North" ? simulation : null);
                Assert.True(simulation.CreateSnapshot("Base"));
                // Creating the snapshot only returns true; the snapshot object appears on the
                // simulation later, so the test waits for it by name.
                var snapshot = server.WaitFor(() => simulation.Snapshots.FirstOrDefault(s => s.Name == "Base"));

                var writer = new MelnovoIntegrationWriter(model, preferences, new SystemEnvironment(), connection, NewDataSource());
                // Notify returns a task of a string; the test later expects an empty string as its
                // result.
                var notify = writer.Notify(simulation, snapshot);

                // (The server's answer to the variable types comes back through the callbacks, when it comes.)
                Assert.Same(notify, await Task.WhenAny(notify, Task.Delay(TimeSpan.FromMinutes(2))));
                Assert.Equal(string.Empty, await notify);
                string topic = Path.Combine(store, "Plant_Area");
                // Exactly one memo file must be in the topic folder. Its JSON gives the
                // acknowledgement ids that name the data, schema and SVG files.
                var memo = JObject.Parse(File.ReadAllText(Directory.GetFiles(topic, "*.memo.json").Single()));
                Assert.Equal((simulation.Name, "Base", "North"), ((string)memo["SimulationName"], (string)memo["SimCaseOrSnapShotName"], (string)memo["PlantArea"]));
                var posted = new DataSet();
                // The posted data file is named <DataAckId>.xml and is read back as a DataSet.
                // "Valve1" is the name the server gave the valve requested earlier.
                posted.ReadXml(Path.Combine(topic, (string)memo["DataAckId"] + ".xml"));
                Assert.Equal("Valve1", posted.Tables["process.Valve"].Rows[0]["Name"]);
                Assert.Equal("kPa", posted.Tables["process.Valve"].Columns["DP"].ExtendedProperties["UOM"]);
                Assert.True(File.Exists(Path.Combine(topic, (string)memo["SchemaAckId"] + ".xml")));
                Assert.True(File.Exists(Path.Combine(topic, (string)memo["SVGAckId"] + ".xml")));
            }
        }

        [Fact]
        public async Task ACasePublishedForTheSimulationIsListedAndReadIntoItsModelsThenAcknowledgedAndDeleted()
        {
            // The engineering side publishes a case for Plant that updates V1 (V2's row is not part of it).
            string store = Path.Combine(folder, "service");
            // The SDK channel is pointed at the same store folder that the preferences below use
            // as the service location.
            var publisher = new MELNOVO.IntegrationService.DataAPI.SDK.SimulationCommunicationChannel(store);
            var data = new DataSet();
            var valves = data.Tables.Add("process.Valve");
            valves.Columns.Add("Name");
            valves.Columns.Add("DP");
            valves.Rows.Add("V1", "42.5");
            // V2's row is posted, but the memo below lists only V1, so only V1 may be written.
            valves.Rows.Add("V2", "7");
            // The topic "Engineering" matches EngineeringDataSource below, and the returned
            // acknowledgement id is what the memo refers to.
            var ack = await publisher.PostSimCentralData("Engineering", "Plant", "Design", data, "", "", "Engineering", TimeSpan.FromHours(1));
            // The memo's Context JSON ties the case to simulation "Plant" and case "Design",
            // points at the posted data by DataAckId, and lists V1 of type Valve as updated.
            await publisher.PostMemo("Engineering", new Acknowledgement { Context = "{\"SimulationName\":\"Plant\",\"SimCaseOrSnapShotName\":\"Design\",\"DataAckId\":\"" + ack.AcknowledgementId + "\",\"UpdatedModels\":[{\"Name\":\"V1\",\"Type\":\"Valve\"}]}" }, TimeSpan.FromHours(1));

            var preferences = new MelnovoAddinPreferences { PrivateServiceLocation = store, EngineeringDataSource = "Engineering" };
            var connection = new MelnovoConnectionManager(preferences, Mock.Of<IAVEVAConnect>());
            var (dp1, dp2) = (new Mock<IVariable>(), new Mock<IVariable>());
            var simulation = new Mock<ISimulation>();
            simulation.SetupGet(s => s.SimName).Returns("Plant");
            // Each valve gets a DP variable whose GuiSetValue reports success, so writes can be
            // verified per valve.
            foreach (var (name, dp) in new[] { ("V1", dp1), ("V2", dp2) })
            {
                dp.SetupGet(v => v.Name).Returns("DP");
                dp.Setup(v => v.GuiSetValue(It.IsAny<double?>())).ReturnsAsync(true);
                // Moq's LINQ form builds a model whose variables hold just that DP and whose
                // parameters are empty.
                var valve = Mock.Of<IModel>(m => m.Variables == new SimObjectCollection<IVariable> { dp.Object } && m.Parameters == new SimObjectCollection<IParameter>());
                // Both V1 and V2 resolve by name, so leaving V2 alone is decided by the memo and
                // not by a failed lookup.
                simulation.Setup(s => s.MainFlowsheet.FindModel(name)).Returns(valve);
            }

            // The active simulation's name "Plant" matches the memo's SimulationName, which is
            // what lets the case be listed.
            var model = Mock.Of<IClientDataModel>(m => m.ActiveSimulation == simulation.Object);
            var viewModel = new MELNOVOImportCasesViewModel(model, new MelnovoIntegrationReader(preferences, connection), Mock.Of<IDisplayMessageService>(), new DummyDispatcherInvoke(),
                new Lazy<MelnovoRibbonTabViewModel>(() => null), connection, preferences);
            // The connection is made only after the view model is built.
            connection.ConnectDisconnect();
            var readEnabled = false;
            // The handler records CanExecute each time CanExecuteChanged fires, and it is attached
            // before the selection so that change is caught.
            viewModel.MelnovoReadValuesCommand.CanExecuteChanged += (s, e) => readEnabled = viewModel.MelnovoReadValuesCommand.CanExecute(null);

            // Picking the case in the import group enables its Read Values button.
            viewModel.SelectedObject = viewModel.Objects.Single();
            Assert.True(readEnabled);
            Assert.Equal(("Design", "V1"), (viewModel.SelectedObject.CaseName, viewModel.SelectedObject.UpdatedModels.Single().Name));
            await viewModel.MelnovoReadValuesCommand.ExecuteAsync(null);

            // The posted string "42.5" reaches V1's DP as the number 42.5.
            dp1.Verify(v => v.GuiSetValue(42.5));
            // V2 is never written, even though its row is in the posted data, because the memo
            // does not list it.
            dp2.Verify(v => v.GuiSetValue(It.IsAny<double?>()), Times.Never());
            Assert.False(connection.HasConnectionError);
            Assert.Empty(connection.Notifications);
            // After reading, the memo is acknowledged and deleted, so no memo file is left in the
            // topic folder.
            Assert.Empty(Directory.GetFiles(Path.Combine(store, "Engineering"), "*.memo.json"));
        }
    }
}
