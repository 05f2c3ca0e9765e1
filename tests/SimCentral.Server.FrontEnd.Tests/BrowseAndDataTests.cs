using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>
    /// The browse service (IBrowse) as the client reaches it: 043's BrowseHierarchiesProxyWrapper
    /// with a Monitor, on a simulation the session service created with a valve on its flowsheet.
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

        private StatusMsg.State Finish(int handle)
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            StatusMsg.State state;
            while ((state = client.GetCmdStatus(handle).Status) == StatusMsg.State.Created || state == StatusMsg.State.Queued || state == StatusMsg.State.Working)
            {
                Assert.True(DateTime.UtcNow < deadline, "command " + handle + " did not finish");
                Thread.Sleep(100);
            }

            return state;
        }

        /// <summary>A new simulation (039's CreateEntitiesForSimulation) with a valve V1 added by a unit of work.</summary>
        private SimulationMsg SimulationWithValve()
        {
            var entities = new[]
            {
                new CreateEntityData { nameField = "Simulation", associationTypeNameField = "CreateSimulation" },
                new CreateEntityData { nameField = "tester" },
                new CreateEntityData { nameField = null },
            };
            var create = client.CreateEntities(out _, string.Empty, entities, "en-us").resultCodeField;
            Assert.Equal(StatusMsg.State.Success, Finish(create));
            var simulation = client.GetSimHandle(create);

            var doubles = new[] { "X", "Y", "Z", "Rotation", "Height", "Width", "InitialHeight", "InitialWidth" }.ToDictionary(k => "GD:ParentCanvas:" + k, k => 50.0);
            var work = new UnitOfWorkMsg
            {
                Namespace = "Sim:",
                NameKey = simulation.Name + "." + simulation.Fsmsg.Name,
                TopObjectId = simulation.ObjectId,
                ItemType = "Flowsheet",
                NewItems = new[] { new ItemMsg { Name = "V1", ItemType = "Model", ModelType = "Lib:process.Valve", ObjectRevision = -1, Doubles = doubles, Strings = new Dictionary<string, string> { { "LocalClientId", "c1" } } } },
            };
            Assert.Equal(StatusMsg.State.Success, Finish(client.UpdateUnitOfWork(work)));
            return simulation;
        }

        /// <summary>039's browse monitor: the entities (name to key) of the simulation's model hierarchy.</summary>
        private Dictionary<string, string> Browse(SimulationMsg simulation)
        {
            using (var browse = new BrowseHierarchiesProxyWrapper(fixture.Server.IBrowseAddress))
            using (var monitor = new SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Monitor(browse, SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter.FilterExtensions.Make(simulation.Name, "ModelHierarchy"), Guid.NewGuid(), null) { BrowseWaitTime = 500 })
            {
                var entities = monitor.BrowseAsync().Result;
                Assert.True(entities != null, fixture.Server.Log());
                return entities.ToDictionary(e => { var parser = new EntityParser(); parser.Parse(e); return parser.GetPropertyValue<string>("Name"); }, e => e.UniqueKey);
            }
        }

        [Fact]
        public void Browsing_a_simulation_lists_its_models()
        {
            Assert.Contains("V1", Browse(SimulationWithValve()).Keys);
        }
    }
}
