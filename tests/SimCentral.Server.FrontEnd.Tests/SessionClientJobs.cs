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
    /// <summary>One licensed server for the jobs of a test class (its start is slow).</summary>
    public sealed class LicensedServer : IDisposable
    {
        /// <summary>
        /// Two seats each of the base licence (3000) and the process library's (3004, without which its models are not
        /// solved): a test's session may still hold its seats while the next test's session starts.
        /// </summary>
        public LicensedServer()
        {
            Server = new ServerProcess(testLicenseServer: "3000;3000;3004;3004");
        }

        internal ServerProcess Server { get; }

        public void Dispose() => Server.Dispose();
    }

    /// <summary>The session jobs the tests start through 024's SimSessionClient, as 039's data access sends them.</summary>
    internal static class SessionClientJobs
    {
        /// <summary>039's CommandCollection: polls the command until it has finished.</summary>
        internal static StatusMsg Finish(this SimSessionClient client, int handle, ServerProcess server)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                var status = client.GetCmdStatus(handle);
                if (status.Status != StatusMsg.State.Created && status.Status != StatusMsg.State.Queued && status.Status != StatusMsg.State.Working)
                {
                    return status;
                }

                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "command " + handle + " did not finish: " + server.Log());
                Thread.Sleep(100);
            }
        }

        /// <summary>039's CreateEntitiesForSimulation: the command and its arguments as entities.</summary>
        internal static SimulationMsg CreateSimulation(this SimSessionClient client, ServerProcess server)
        {
            var entities = new[]
            {
                new CreateEntityData { nameField = "Simulation", associationTypeNameField = "CreateSimulation" },
                new CreateEntityData { nameField = "tester" },
                new CreateEntityData { nameField = null },
            };
            var handle = client.CreateEntities(out _, string.Empty, entities, "en-us").resultCodeField;
            Assert.Equal(StatusMsg.State.Success, client.Finish(handle, server).Status);
            return client.GetSimHandle(handle);
        }

        /// <summary>039's FetchUnitOfWorkContainer: the unit of work of a key (a simulation, or an object by its name), with its items.</summary>
        internal static ItemMsg[] Fetch(this SimSessionClient client, string key, ServerProcess server) =>
            client.Fetch(new FetchUnitOfWorkRequest { Keys = new List<string> { key }, Handles = new List<FetchUnitOfWorkHandle>() }, server);

        /// <summary>The same for an object the client knows by its ids (its simulation's and its own): by its handle.</summary>
        internal static ItemMsg[] Fetch(this SimSessionClient client, FetchUnitOfWorkHandle handle, ServerProcess server) =>
            client.Fetch(new FetchUnitOfWorkRequest { Keys = new List<string>(), Handles = new List<FetchUnitOfWorkHandle> { handle } }, server);

        private static ItemMsg[] Fetch(this SimSessionClient client, FetchUnitOfWorkRequest request, ServerProcess server)
        {
            var fetch = client.FetchUnitOfWorks(request).Single();
            var status = client.Finish(fetch, server);
            Assert.True(status.Status == StatusMsg.State.Success, status.History + server.Log());
            return client.GetUnitOfWorkMsg(new[] { fetch })[fetch].UnitOfWorkMessage.CleanItems;
        }

        /// <summary>039's flowsheet model creation: a new model item placed on the flowsheet's canvas.</summary>
        internal static int AddModel(this SimSessionClient client, SimulationMsg simulation, string modelType, string name)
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

        /// <summary>A new simulation with a valve V1 added by a unit of work.</summary>
        internal static SimulationMsg SimulationWithValve(this SimSessionClient client, ServerProcess server)
        {
            var simulation = client.CreateSimulation(server);
            Assert.Equal(StatusMsg.State.Success, client.Finish(client.AddModel(simulation, "Lib:process.Valve", "V1"), server).Status);
            return simulation;
        }

        /// <summary>039's variable edits: its Fixed change, then its value, each the owner's unit of work with the variable as its dirty item.</summary>
        internal static void Specify(this SimSessionClient client, SimulationMsg simulation, string owner, string variable, double value, ServerProcess server)
        {
            foreach (var item in new[]
            {
                new ItemMsg { Name = variable, ItemType = "Variable", Bools = new Dictionary<string, bool> { { "Fixed", true } } },
                new ItemMsg { Name = variable, ItemType = "Variable", Doubles = new Dictionary<string, double> { { "Value", value } }, Bools = new Dictionary<string, bool> { { "IsSetByUser", true } } },
            })
            {
                var work = new UnitOfWorkMsg { Namespace = "Sim:", NameKey = simulation.Name + "." + simulation.Fsmsg.Name + "." + owner, TopObjectId = simulation.ObjectId, ItemType = "Model", DirtyItems = new[] { item } };
                var status = client.Finish(client.UpdateUnitOfWork(work), server);
                Assert.True(status.Status == StatusMsg.State.Success, status.History);
            }
        }

        /// <summary>039's Simulation.UndoRedoSimulation: the simulation's unit of work, its item naming the action.</summary>
        internal static void UndoRedo(this SimSessionClient client, SimulationMsg simulation, string action, ServerProcess server)
        {
            var item = new ItemMsg { Name = simulation.Name, ObjectId = simulation.ObjectId, ItemType = "Simulation", Strings = new Dictionary<string, string> { { "UndoRedo", action } } };
            var work = new UnitOfWorkMsg { Namespace = "Sim:", NameKey = simulation.Name, TopObjectId = simulation.ObjectId, ObjectId = simulation.ObjectId, ItemType = "Simulation", DirtyItems = new[] { item } };
            var status = client.Finish(client.UpdateUndoRedo(work), server);
            Assert.True(status.Status == StatusMsg.State.Success, status.History);
        }

        /// <summary>049's VariableManager.GetVariableValue through direct access: the values, as the answer's JSON gives them.</summary>
        internal static string VariableValues(this SimSessionClient client, SimulationMsg simulation, params string[] names) =>
            client.DirectAccess("IVariableManager", "GetVariableValue", "\"" + simulation.Name + "\",[\"" + string.Join("\",\"", names) + "\"],null");

        /// <summary>A direct-access JSON request for the interface's method with the parameters given as JSON: the answer's JSON.</summary>
        internal static string DirectAccess(this SimSessionClient client, string interfaceName, string methodName, string parameters)
        {
            var answer = client.RequestDirectAccess("{\"InterfaceName\":\"" + interfaceName + "\",\"MethodName\":\"" + methodName + "\",\"UowMsg\":null,\"Parameters\":[" + parameters + "],\"Timeout\":30000}");
            Assert.True(answer.Wait(TimeSpan.FromSeconds(30)), "no answer");
            return answer.Result;
        }
    }
}
