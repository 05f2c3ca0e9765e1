using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Ixvoto.Utilities.IData;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using DataType = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common.DataType;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>
    /// The browse service (IBrowse) and the runtime data service (IData) as the client reaches them:
    /// 043's BrowseHierarchiesProxyWrapper with a Monitor, 043's IDataClientV2 over its
    /// ASBDataProxyV2Wrapper, on a simulation the session service created with a valve on its flowsheet.
    /// </summary>
    public class BrowseAndDataTests : IClassFixture<LicensedServer>, IDisposable
    {
        private readonly LicensedServer fixture;
        private readonly SimSessionClient client;

        public BrowseAndDataTests(LicensedServer fixture)
        {
            this.fixture = fixture;
            client = fixture.Server.Connect();
            client.Ping("{}");
        }

        public void Dispose() => client.Abort();

        /// <summary>039's browse monitor: the entities (name to key) of the simulation's model hierarchy.</summary>
        private Dictionary<string, string> Browse(SimulationMsg simulation) =>
            BrowseEntities(simulation, null).ToDictionary(e => e.Value.GetPropertyValue<string>("Name"), e => e.Key);

        /// <summary>039's browse monitor of an object (the main flowsheet without a key): its entities' keys and properties.</summary>
        private List<KeyValuePair<string, EntityParser>> BrowseEntities(SimulationMsg simulation, string objectKey, string dataType = "ModelHierarchy")
        {
            using (var browse = new BrowseHierarchiesProxyWrapper(fixture.Server.IBrowseAddress))
            using (var monitor = new SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Monitor(browse, SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter.FilterExtensions.Make(simulation.Name, dataType, objectKey), Guid.NewGuid(), null) { BrowseWaitTime = 500 })
            {
                var entities = monitor.BrowseAsync().Result;
                Assert.True(entities != null, fixture.Server.Log());
                return entities.Select(e => { var parser = new EntityParser(); parser.Parse(e); return new KeyValuePair<string, EntityParser>(e.UniqueKey, parser); }).ToList();
            }
        }

        [Fact]
        public void A_valves_ports_are_browsed_with_the_directions_the_client_pairs_them_by()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            var valve = BrowseEntities(simulation, null).Select(e => e.Value).Single(e => e.GetPropertyValue<string>("Name") == "V1");
            // The valve's own monitor (its property inspector's), as 048's drop handler and connector
            // thumbs (and 039's GetFifoPorts) read its ports' directions.
            var ports = BrowseEntities(simulation, valve.GetPropertyValue<string>("ObjectKey")).Select(e => e.Value).Where(e => e.TryGetPropertyValue("IsPort", out bool isPort) && isPort);
            Assert.Equal(new[] { "In:In", "Out:Out" }, ports.Select(p => p.GetPropertyValue<string>("Name") + ":" + p.GetPropertyValue<string>("Direction")).OrderBy(p => p));
        }

        /// <summary>
        /// 036's plant area, which its simulation data group sends as the extension unit of work Simulation.ObveRo: kept
        /// with the simulation, saved and opened again with it, and browsed as the simulation's extension data (036's monitor).
        /// </summary>
        [Fact]
        public void A_simulations_plant_area_is_saved_with_it_and_browsed_as_its_extension_data()
        {
            var simulation = client.CreateSimulation(fixture.Server);
            var item = new ItemMsg { ItemType = "Simulation.ObveRo", Name = simulation.Name, ObjectRevision = -1, Strings = new Dictionary<string, string> { { "PlantArea", "North" } } };
            var work = new UnitOfWorkMsg { Namespace = "Sim:", NameKey = simulation.Name, TopObjectId = simulation.ObjectId, ObjectId = simulation.ObjectId, ItemType = "Simulation", DirtyItems = new[] { item } };
            Assert.Equal(StatusMsg.State.Success, client.Finish(client.UpdateUnitOfWork(work), fixture.Server).Status);

            Assert.Equal(StatusMsg.State.Success, client.Finish(client.CloseSim(new SimulationMsg { ObjectId = simulation.ObjectId }), fixture.Server).Status);
            var open = client.OpenEntityData(out _, string.Empty, new SourceHandle[0], new[] { simulation.Name }, EntityDataFormat.Json, "en-us").resultCodeField;
            Assert.Equal(StatusMsg.State.Success, client.Finish(open, fixture.Server).Status);

            var info = BrowseEntities(simulation, null, "SimulationExtensionData").Select(e => e.Value).Single();
            Assert.Equal(("ObveRo", "North"), (info.GetPropertyValue<string>("ItemType"), info.GetPropertyValue<string>("PlantArea")));
        }

        [Fact]
        public void Browsing_a_simulation_lists_its_models()
        {
            Assert.Contains("V1", Browse(client.SimulationWithValve(fixture.Server)).Keys);
        }

        /// <summary>043's data client on the server's IData service.</summary>
        private IDataClientV2 DataClient() =>
            new IDataClientV2(new ASBDataProxyV2Wrapper(new NetTcpBinding(SecurityMode.None), new EndpointAddress(fixture.Server.IDataAddress)));

        /// <summary>A registered item's value as 049's IDataContext reads it; null when it has not changed since the last read.</summary>
        private static double? Read(IDataClientV2 data, ulong[] ids)
        {
            var result = data.ReadItems(ids, out RuntimeValueCollection values);
            Assert.True(result.Success, string.Join("; ", result.ErrorMessages ?? new StringCollection()));
            return values[0]?.Value == null ? (double?)null : Convert.ToDouble(new VariantReader(values[0].Value).GetScalarValue(DataType.TypeDouble));
        }

        [Fact]
        public void A_variable_is_written_and_read_back_through_the_data_service()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            var data = DataClient();
            var ids = new ulong[1];
            var registered = data.RegisterItems(new[] { ItemNames.BuildByName(simulation.ObjectId, "V1.DP", null, IDataKey.VALUE) }, ref ids);
            Assert.True(registered.Success, string.Join("; ", registered.ErrorMessages ?? new StringCollection()) + fixture.Server.Log());
            var before = Read(data, ids);
            Assert.True(before.HasValue && before != 123.5);

            Assert.True(data.WriteItems(ids, new WriteValueCollection { new WriteValue { Value = VariantFactory.MakeVariantValue("123.5") } }, 1).Success);

            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (Read(data, ids) != 123.5)
            {
                Assert.True(DateTime.UtcNow < deadline, "the written value was not read back: " + fixture.Server.Log());
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// A variable's solved status by the name the client parses it by (039's VariableReferenceManager, its
        /// CommonConstants.SolvedStatusReason; None for solved): the valve's outlet pressure before its inlet and
        /// pressure drop are specified, and its pressure drop once the valve is solved.
        /// </summary>
        [Fact]
        public void A_variables_solved_status_is_read_by_the_clients_name_for_it()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            var data = DataClient();
            var ids = new ulong[2];
            Assert.True(data.RegisterItems(new[] { "V1.Out.P", "V1.DP" }.Select(n => ItemNames.BuildByName(simulation.ObjectId, n, null, IDataKey.SolvedStatusReason)).ToArray(), ref ids).Success);
            object[] Read() { data.ReadItems(ids, out RuntimeValueCollection values); return values.Select(v => v?.Value == null ? null : new VariantReader(v.Value).GetAsString()).ToArray(); }
            Assert.Equal("UnderOrOverspecified", Read()[0]);

            client.Specify(simulation, "V1.In", "P", 500, fixture.Server);
            client.Specify(simulation, "V1.In", "W", 10, fixture.Server);
            client.Specify(simulation, "V1", "DP", 100, fixture.Server);
            Assert.Contains("\"Value\":\"[400.0]\"", client.VariableValues(simulation, "V1.Out.P"));
            Assert.Equal("None", Read()[1]);
        }

        [Fact]
        public void A_heat_curve_gives_its_plot_through_the_data_service()
        {
            // 048's heat curve drop: a new heat curve item in the flowsheet's unit of work (its name the flowsheet's, HC1).
            var simulation = client.CreateSimulation(fixture.Server);
            var doubles = new Dictionary<string, double> { { "X", 50 }, { "Y", 50 } };
            var work = new UnitOfWorkMsg { Namespace = "Sim:", NameKey = simulation.Name + "." + simulation.Fsmsg.Name, TopObjectId = simulation.ObjectId, ItemType = "Flowsheet", NewItems = new[] { new ItemMsg { ItemType = "HeatCurve", ObjectRevision = -1, Doubles = doubles } } };
            Assert.Equal(StatusMsg.State.Success, client.Finish(client.UpdateUnitOfWork(work), fixture.Server).Status);

            // The client's diagram subscribes its value (039's ThermoDiagram): the JSON array of its charts, which
            // 051's plot controller draws; empty here, where no fluid can be given it.
            var data = DataClient();
            var ids = new ulong[1];
            var registered = data.RegisterItems(new[] { ItemNames.BuildByName(simulation.ObjectId, "HC1", null, IDataKey.VALUE) }, ref ids);
            Assert.True(registered.Success, string.Join("; ", registered.ErrorMessages ?? new StringCollection()) + fixture.Server.Log());
            Assert.True(data.ReadItems(ids, out RuntimeValueCollection values).Success);
            Assert.Equal("[]", new VariantReader(values[0].Value).GetAsString());
        }

        [Fact]
        public void An_unknown_item_is_reported_in_its_registration_status()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            var ids = new ulong[2];
            var status = new ItemStatus[2];

            var registered = DataClient().RegisterItems(new[] { ItemNames.BuildByName(simulation.ObjectId, "V1.DP", null, IDataKey.VALUE), ItemNames.BuildByName(simulation.ObjectId, "V9.DP", null, IDataKey.VALUE) }, ref ids, ref status);

            Assert.True(registered.Success);
            Assert.Equal(0, status[0].ErrorCode);
            Assert.NotEqual(0, status[1].ErrorCode);
            Assert.Equal(0UL, ids[1]);
        }
    }
}