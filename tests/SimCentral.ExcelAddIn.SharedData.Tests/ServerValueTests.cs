using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.ExcelAddIn.SharedData.Tests
{
    /// <summary>
    /// The worksheet's SCVALUE and SCSETVALUE through the add-in's SimulationDataContext, against the
    /// server program (its own licence setup) with a simulation holding a valve V1.
    /// </summary>
    public sealed class ServerValueTests : IClassFixture<LicensedServer>, IDisposable
    {
        private const string Workbook = "Book1";
        private readonly ServerProcess server;
        private readonly SimSessionClient client;
        private readonly SimulationDataContext context;
        private readonly string simulation;

        /// <summary>The simulation with a valve V1 on the class's server, made by the first test.</summary>
        private static string simulationWithValve;

        public ServerValueTests(LicensedServer fixture)
        {
            server = fixture.Server;
            client = server.Connect();
            simulation = simulationWithValve = simulationWithValve ?? client.SimulationWithValve(server).Name;
            var workbooks = new WorkbookPreferenceManager();
            workbooks.AddWorkbook(Workbook);
            context = new SimulationDataContext(workbooks, Workbook)
            {
                BrowseClient = new IBrowseHierarchiesClient(new BrowseHierarchiesProxyWrapper(server.IBrowseAddress)),
                DataClient = new IDataClientV2(new ASBDataProxyV2Wrapper(new NetTcpBinding(SecurityMode.None), new EndpointAddress(server.IDataAddress))),
                SimSessionService = client,
            };
        }

        public void Dispose()
        {
            context.CleanUp();
            client.Abort();
        }

        private object ScValue(string model, string variable = "DP", string simulationName = null) => context.GetValue(Workbook, model, variable, null, simulationName ?? simulation, null, true);

        /// <summary>A valve specified in this session (inlet 500 kPa, 10 kg/s, pressure drop 100 kPa) and solved; the pressure drop written from the sheet is solved too.</summary>
        [Fact]
        public void A_variable_is_read_written_and_read_back_through_worksheet_formulas_and_the_simulation_solved()
        {
            var valve = client.SimulationWithValve(server);
            client.Specify(valve, "V1.In", "P", 500, server);
            client.Specify(valve, "V1.In", "W", 10, server);
            client.Specify(valve, "V1", "DP", 100, server);
            var before = ScValue("V1", simulationName: valve.Name);
            Assert.True(before is double value && !double.IsNaN(value) && value != 123.5, "SCVALUE gave " + before + server.Log());

            var write = new ZaldeLinFormula { ItemKey = "SCSETVALUE", SimulationName = valve.Name, ModelName = "V1", VariableName = "DP", ItemValue = 123.5, DefaultUOMSlate = WorkbookPreference.DefaultSlate };
            var handle = context.SetValue(new[] { write }, out _);

            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!context.GetWriteStatus(handle))
            {
                Assert.True(DateTime.UtcNow < deadline, "the write has no status");
                Thread.Sleep(200);
            }

            Assert.Equal(123.5, write.ItemValue);
            while (!Equals(ScValue("V1", simulationName: valve.Name), 123.5) || !Equals(ScValue("V1", "Out.P", valve.Name), 376.5))
            {
                Assert.True(DateTime.UtcNow < deadline, "the written value was not read back and solved: " + ScValue("V1", simulationName: valve.Name) + ", outlet " + ScValue("V1", "Out.P", valve.Name));
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// A solved valve (outlet 500 − 100 kPa) on a flowsheet of twenty valves (its load takes a while), saved and closed
        /// by its session: a sheet reading another simulation first reads the closed one once the server has opened and
        /// solved it again.
        /// </summary>
        [Fact]
        public void A_saved_simulation_the_server_closed_is_read_with_its_solved_value()
        {
            var valve = client.SimulationWithValve(server);
            client.Specify(valve, "V1.In", "P", 500, server);
            client.Specify(valve, "V1.In", "W", 10, server);
            client.Specify(valve, "V1", "DP", 100, server);
            for (int i = 2; i <= 20; i++)
            {
                Assert.Equal(StatusMsg.State.Success, client.Finish(client.AddModel(valve, "Lib:process.Valve", "V" + i), server).Status);
            }

            var save = client.RequestDirectAccess("{\"InterfaceName\":\"ISimulationManager\",\"MethodName\":\"SaveSimulation\",\"UowMsg\":null,\"Parameters\":[\"" + valve.Name + "\"],\"Timeout\":30000}");
            Assert.True(save.Wait(TimeSpan.FromSeconds(30)), "not saved");
            Assert.Equal(StatusMsg.State.Success, client.Finish(client.CloseSim(new SimulationMsg { ObjectId = valve.ObjectId }), server).Status);

            ScValue("V1");
            Assert.Equal(400.0, ScValue("V1", "Out.P", valve.Name));
        }

        [Fact]
        public void The_ribbons_refresh_lists_the_repositorys_unit_slates()
        {
            Assert.Equal(new[] { "English", "Metric", "SI" }, context.GetUomSlates().Values.OrderBy(n => n));
        }

        [Fact]
        public void A_formula_naming_a_missing_variable_shows_the_error_in_its_cell()
        {
            Assert.Equal(SimulationDataContext.ExcelError, ScValue("V9"));

            // A refresh reads the sheet's formulas at once: the other cells keep their values.
            var formulas = new[] { "V9", "V1" }.Select(model => new ZaldeLinFormula { ItemKey = "SCVALUE", SimulationName = simulation, ModelName = model, VariableName = "DP", DefaultUOMSlate = WorkbookPreference.DefaultSlate, IncludeInCache = true }).ToArray();
            context.CreateBulkFormulaCache(formulas);
            Assert.Equal(SimulationDataContext.ExcelError, ScValue("V9"));
            var read = ScValue("V1");
            Assert.True(read is double value && !double.IsNaN(value), "SCVALUE gave " + read);
            Assert.All(formulas, f => Assert.True(f.IsFormulaCalculated));
        }
    }
}
