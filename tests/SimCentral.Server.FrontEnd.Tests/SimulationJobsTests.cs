using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>One licensed server for the jobs of a test class (its start is slow).</summary>
    public sealed class LicensedServer : IDisposable
    {
        public LicensedServer()
        {
            Server = new ServerProcess(testLicenseServer: "3000");
        }

        internal ServerProcess Server { get; }

        public void Dispose() => Server.Dispose();
    }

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

        /// <summary>039's CommandCollection: polls the command until it has finished.</summary>
        private StatusMsg Finish(int handle)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                var status = client.GetCmdStatus(handle);
                if (status.Status != StatusMsg.State.Created && status.Status != StatusMsg.State.Queued && status.Status != StatusMsg.State.Working)
                {
                    return status;
                }

                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "command " + handle + " did not finish: " + fixture.Server.Log());
                Thread.Sleep(100);
            }
        }

        /// <summary>039's CreateEntitiesForSimulation: the command and its arguments as entities.</summary>
        private SimulationMsg CreateSimulation()
        {
            var entities = new[]
            {
                new CreateEntityData { nameField = "Simulation", associationTypeNameField = "CreateSimulation" },
                new CreateEntityData { nameField = "tester" },
                new CreateEntityData { nameField = null },
            };
            var handle = client.CreateEntities(out _, string.Empty, entities, "en-us").resultCodeField;
            Assert.Equal(StatusMsg.State.Success, Finish(handle).Status);
            return client.GetSimHandle(handle);
        }

        [Fact]
        public void A_created_simulation_is_closed_and_opened_again()
        {
            var created = CreateSimulation();
            Assert.False(string.IsNullOrEmpty(created.Name), fixture.Server.Log());

            var close = client.CloseSim(new SimulationMsg { ObjectId = created.ObjectId });
            Assert.Equal(StatusMsg.State.Success, Finish(close).Status);
            Assert.Equal(created.ObjectId.ToString(), client.ClearCloseSimHandle(close));

            var open = client.OpenEntityData(out _, string.Empty, new SourceHandle[0], new[] { created.Name }, EntityDataFormat.Json, "en-us").resultCodeField;
            Assert.Equal(StatusMsg.State.Success, Finish(open).Status);
            var opened = client.GetSimHandle(open);
            Assert.Equal(created.Name, opened.Name);
        }

        /// <summary>039's flowsheet model creation: a new model item placed on the flowsheet's canvas.</summary>
        private int AddModel(SimulationMsg simulation, string modelType, string name)
        {
            var doubles = new[] { "X", "Y", "Z", "Rotation", "Height", "Width", "InitialHeight", "InitialWidth" }.ToDictionary(k => "GD:ParentCanvas:" + k, k => 50.0);
            var work = new UnitOfWorkMsg
            {
                Namespace = "Sim:",
                NameKey = simulation.Name + "." + simulation.Fsmsg.Name,
                TopObjectId = simulation.ObjectId,
                ItemType = "Flowsheet",
                NewItems = new[] { new ItemMsg { Name = name, ItemType = "Model", ModelType = modelType, ObjectRevision = -1, Doubles = doubles, Strings = new Dictionary<string, string> { { "LocalClientId", "c1" } } } },
            };
            return client.UpdateUnitOfWork(work);
        }

        [Fact]
        public void A_unit_of_work_adds_a_model_to_the_flowsheet()
        {
            var simulation = CreateSimulation();

            var handle = AddModel(simulation, "Lib:process.Valve", "V1");

            var status = Finish(handle);
            Assert.True(StatusMsg.State.Success == status.Status, status.History);
            Assert.Equal(StatusMsg.State.Success, client.GetUnitOfWorkMsg(new[] { handle })[handle].CommandStatus.Status);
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

        [Fact]
        public void An_unknown_command_is_not_found()
        {
            var status = client.GetCmdStatus(987654);
            Assert.Equal(StatusMsg.State.CmdNotFound, status.Status);
        }
    }
}
