using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>
    /// The jobs a client runs on a simulation through 024's SimSessionClient, as 039's data access
    /// sends them: create, close and open, units of work, direct access.
    /// </summary>
    public class SimulationJobsTests : IClassFixture<LicensedServer>, IDisposable
    {
        private readonly LicensedServer fixture;
        private readonly SimSessionClient client;

        public SimulationJobsTests(LicensedServer fixture)
        {
            this.fixture = fixture;
            client = fixture.Server.Connect();
            client.Ping("{}");
        }

        public void Dispose() => client.Abort();

        [Fact]
        public void A_created_simulation_is_closed_and_opened_again()
        {
            var created = client.CreateSimulation(fixture.Server);
            Assert.False(string.IsNullOrEmpty(created.Name), fixture.Server.Log());

            var close = client.CloseSim(new SimulationMsg { ObjectId = created.ObjectId });
            Assert.Equal(StatusMsg.State.Success, client.Finish(close, fixture.Server).Status);
            Assert.Equal(created.ObjectId.ToString(), client.ClearCloseSimHandle(close));

            var open = client.OpenEntityData(out _, string.Empty, new SourceHandle[0], new[] { created.Name }, EntityDataFormat.Json, "en-us").resultCodeField;
            Assert.Equal(StatusMsg.State.Success, client.Finish(open, fixture.Server).Status);
            var opened = client.GetSimHandle(open);
            Assert.Equal(created.Name, opened.Name);
        }

        [Fact]
        public void A_unit_of_work_adds_a_model_to_the_flowsheet()
        {
            var simulation = client.CreateSimulation(fixture.Server);

            var handle = client.AddModel(simulation, "Lib:process.Valve", "V1");

            var status = client.Finish(handle, fixture.Server);
            Assert.True(StatusMsg.State.Success == status.Status, status.History);
            Assert.Equal(StatusMsg.State.Success, client.GetUnitOfWorkMsg(new[] { handle })[handle].CommandStatus.Status);
        }

        /// <summary>
        /// The client fetches its simulation (039's Simulation: its item, flowsheet and libraries), then fixes and sets
        /// a valve's inlet and pressure drop by units of work: the server solves at once, the simulation's new revision
        /// reaches the client's poll, and the solved outlet pressure is read.
        /// </summary>
        [Fact]
        public void A_specified_valve_is_solved_and_the_client_told()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            var fetched = client.Fetch("Sim:" + simulation.Name, fixture.Server);
            Assert.Equal(new[] { "Simulation", "Model", "Library" }, fetched.Select(i => i.ItemType));
            var revision = fetched[0].ObjectRevision;

            client.Specify(simulation, "V1.In", "P", 500, fixture.Server);
            client.Specify(simulation, "V1.In", "W", 10, fixture.Server);
            client.Specify(simulation, "V1", "DP", 100, fixture.Server);

            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!(client.CheckCallbackMsg()?.DirtyItems?.Any(i => i.ObjectId == simulation.ObjectId && i.ObjectRevision > revision) ?? false))
            {
                Assert.True(DateTime.UtcNow < deadline, "the simulation's update was not called back: " + fixture.Server.Log());
                Thread.Sleep(100);
            }

            Assert.Contains("\"Value\":\"[400.0]\"", client.VariableValues(simulation, "V1.Out.P"));
        }

        [Fact]
        public void A_value_set_by_the_client_is_undone_and_redone()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            var before = client.VariableValues(simulation, "V1.DP");
            client.Specify(simulation, "V1", "DP", 75, fixture.Server);

            client.UndoRedo(simulation, "Undo", fixture.Server);
            Assert.Equal(before, client.VariableValues(simulation, "V1.DP"));

            client.UndoRedo(simulation, "Redo", fixture.Server);
            Assert.Contains("\"Value\":\"[75.0]\"", client.VariableValues(simulation, "V1.DP"));
        }

        /// <summary>039's fetch of an object by its key (`FetchUnitOfWork(PrimaryKey)`): a model by its name gives its ports and variables.</summary>
        [Fact]
        public void A_model_fetched_by_its_name_gives_its_ports_and_variables()
        {
            var simulation = client.SimulationWithValve(fixture.Server);

            var items = client.Fetch("Sim:" + simulation.Name + "." + simulation.Fsmsg.Name + ".V1", fixture.Server);

            Assert.Equal(new[] { "In", "Out" }, items.Where(i => i.ItemType == "Port").Select(i => i.Name));
            Assert.Contains(items, i => i.Name == "DP" && i.ObjectId > 0);
        }

        /// <summary>
        /// 039's fetch of an object whose ids it has (the main flowsheet, once the simulation's unit of work gave it its id):
        /// by its handle, which the server checks against the simulation's keys, it gives what its name gives.
        /// </summary>
        [Fact]
        public void The_main_flowsheet_fetched_by_its_handle_gives_what_its_name_gives()
        {
            var simulation = client.CreateSimulation(fixture.Server);
            var flowsheet = client.Fetch("Sim:" + simulation.Name, fixture.Server).Single(i => i.ItemType == "Model");

            var byHandle = client.Fetch(new FetchUnitOfWorkHandle { Space = "Sim:", TopObjectId = simulation.ObjectId, ObjectId = flowsheet.ObjectId }, fixture.Server);

            Assert.Equal(client.Fetch("Sim:" + simulation.Name + "." + simulation.Fsmsg.Name, fixture.Server).Select(i => i.Name), byHandle.Select(i => i.Name));
        }

        /// <summary>039's simulation list: the simulation namespace's unit of work, one item per simulation.</summary>
        private string[] Simulations() =>
            client.Fetch("Sim:", fixture.Server).Select(i => i.Name).ToArray();

        private static SourceHandle Handle(object namePath) => new SourceHandle { namePathField = namePath.ToString() };

        /// <summary>039's RenameEntitiesForSimulation and DeleteEntitiesForSimulation: the command, then its arguments, as entities.</summary>
        [Fact]
        public void A_simulation_is_renamed_and_deleted()
        {
            var simulation = client.CreateSimulation(fixture.Server);

            var rename = client.RenameEntities(out _, string.Empty, new[] { "RenameSimulation", simulation.Name, "Tank farm", simulation.ObjectId.ToString(), "c1" }.Select(h => new RenameEntityData { handleField = Handle(h) }).ToArray(), "en-us").resultCodeField;
            var renamed = client.Finish(rename, fixture.Server);
            Assert.True(renamed.Status == StatusMsg.State.Success, renamed.History);
            Assert.Contains("Tank farm", Simulations());
            Assert.DoesNotContain(simulation.Name, Simulations());

            var delete = client.DeleteEntities(out _, string.Empty, new[] { "DeleteSimulation", "Tank farm", simulation.ObjectId.ToString() }.Select(h => new DeleteEntityData { handleField = Handle(h) }).ToArray(), "en-us").resultCodeField;
            var deleted = client.Finish(delete, fixture.Server);
            Assert.True(deleted.Status == StatusMsg.State.Success, deleted.History);
            Assert.DoesNotContain("Tank farm", Simulations());
        }

        /// <summary>The client flowsheet's unit of work (039's Flowsheet.CreateUowMsg), with its items.</summary>
        private static UnitOfWorkMsg FlowsheetWork(SimulationMsg simulation, ItemMsg[] dirtyItems = null, ItemMsg[] newItems = null) =>
            new UnitOfWorkMsg { Namespace = "Sim:", NameKey = simulation.Name + "." + simulation.Fsmsg.Name, TopObjectId = simulation.ObjectId, ItemType = "Model", DirtyItems = dirtyItems, NewItems = newItems };

        /// <summary>
        /// 039's Flowsheet.CopySimObjects (the copied model's key) and PasteSimObjects (the paste position); the pasted
        /// valve is a new model with the copied one's values, and the paste is undone.
        /// </summary>
        [Fact]
        public void A_copied_model_is_pasted_and_the_paste_undone()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            client.Specify(simulation, "V1", "DP", 75, fixture.Server);
            var copy = client.CopySimObject(FlowsheetWork(simulation, new[] { new ItemMsg { Name = simulation.Fsmsg.Name, ItemType = "Model", ObjectRevision = -1, Strings = new Dictionary<string, string> { { "Copy", "Sim:" + simulation.Name + "." + simulation.Fsmsg.Name + ".V1" } } } }));
            Assert.Equal(StatusMsg.State.Success, client.Finish(copy, fixture.Server).Status);
            client.GetCopySimObjectHandle(copy);

            var paste = client.PasteSimObject(FlowsheetWork(simulation, newItems: new[] { new ItemMsg { ItemType = "Model", ObjectRevision = -1, Doubles = new Dictionary<string, double> { { "X", 40 }, { "Y", 40 } }, Strings = new Dictionary<string, string> { { "Paste", string.Empty }, { "OwnerFlowsheetId", "0" } } } }));
            var pasted = client.Finish(paste, fixture.Server);
            Assert.True(pasted.Status == StatusMsg.State.Success, pasted.History);
            Assert.Contains("\"Value\":\"[75.0]\"", client.VariableValues(simulation, "V2.DP"));

            client.UndoRedo(simulation, "Undo", fixture.Server);
            Assert.Contains("\"Value\":\"[\\\"NaN\\\"]\"", client.VariableValues(simulation, "V2.DP"));
        }

        /// <summary>
        /// 039's Flowsheet.CopyRecords (the grid's selected variables, values only) and PasteRecords (the copied CSV
        /// into another valve's variable).
        /// </summary>
        [Fact]
        public void Variable_records_copied_from_one_valve_are_pasted_into_another()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            Assert.Equal(StatusMsg.State.Success, client.Finish(client.AddModel(simulation, "Lib:process.Valve", "V2"), fixture.Server).Status);
            client.Specify(simulation, "V1", "DP", 75, fixture.Server);
            var prefix = simulation.Name + "." + simulation.Fsmsg.Name + ".";
            ItemMsg Records(Dictionary<string, string> strings, Dictionary<string, bool> bools = null) => new ItemMsg { Name = simulation.Fsmsg.Name, ItemType = "Model", Strings = strings, Bools = bools };

            var copy = client.CopyRecords(FlowsheetWork(simulation, new[] { Records(new Dictionary<string, string> { { "SelectedSimObjectNames", prefix + "V1.DP" }, { "CopyType", "MiniPI" } }, new Dictionary<string, bool> { { "CopyValuesOnly", true } }) }));
            Assert.Equal(StatusMsg.State.Success, client.Finish(copy, fixture.Server).Status);
            var csv = client.GetCopyRecordsMsg(copy).CopiedData["CSV"];
            var paste = client.PasteRecords(FlowsheetWork(simulation, new[] { Records(new Dictionary<string, string> { { "SelectedSimObjectNames", prefix + "V2.DP" }, { "PastedValuesCSV", csv }, { "GridType", "MiniPI" } }) }));
            var pasted = client.Finish(paste, fixture.Server);
            Assert.True(pasted.Status == StatusMsg.State.Success, pasted.History);

            Assert.Contains("\"Value\":\"[75.0]\"", client.VariableValues(simulation, "V2.DP"));
        }

        /// <summary>049's SimulationManager: the server's statistics through a direct-access JSON request.</summary>
        [Fact]
        public void A_direct_access_request_is_answered()
        {
            var request = "{\"InterfaceName\":\"ISimulationManager\",\"MethodName\":\"GetServerStatistics\",\"UowMsg\":null,\"Parameters\":[\"\"],\"Timeout\":30000}";

            var answer = client.RequestDirectAccess(request);

            Assert.True(answer.Wait(TimeSpan.FromSeconds(30)), "no answer");
            Assert.StartsWith("{\"State\":" + (int)StatusMsg.State.Success + ",", answer.Result);
            Assert.Contains("ClosedSimulationsStillInMemoryCount", answer.Result);
        }

        /// <summary>049's TagCollectionManager.CreateTagCollection: a create refused for its description leaves no collection of that name behind.</summary>
        [Fact]
        public void A_tag_collection_refused_for_its_description_is_created_on_the_next_request()
        {
            var simulation = client.CreateSimulation(fixture.Server);
            string Create(string parameters) => client.DirectAccess("ITagCollectionManager", "CreateTagCollection", "\"" + simulation.Name + "\"," + parameters);

            var refused = Assert.ThrowsAny<Exception>(() => Create("\"Tags1\",5"));
            Assert.Contains("Could not get TagCollection description", refused.ToString());

            var created = Create("\"Tags1\",\"plant tags\"");
            Assert.StartsWith("{\"State\":" + (int)StatusMsg.State.Success + ",", created);
        }

        [Fact]
        public void An_unknown_command_is_not_found()
        {
            var status = client.GetCmdStatus(987654);
            Assert.Equal(StatusMsg.State.CmdNotFound, status.Status);
        }
    }
}
