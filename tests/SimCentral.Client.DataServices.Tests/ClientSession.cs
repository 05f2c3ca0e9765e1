using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Server.FrontEnd.Tests;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// The client data services, composed with the given MEF parts, connected to the server program a test started (059,
    /// with its own licence setup) at the addresses of the test project's settings (App.config, from the test's
    /// variables); disposed, the connection is dropped, which deletes the open simulations' subscriptions.
    /// </summary>
    internal sealed class ClientSession : IDisposable
    {
        private readonly ServerProcess server;

        public ClientSession(ServerProcess server, string parts)
        {
            this.server = server;
            Environment.SetEnvironmentVariable("SC_TEST_SIMSESSION", server.SimSessionAddress);
            Environment.SetEnvironmentVariable("SC_TEST_IDATA", server.IDataAddress);
            Environment.SetEnvironmentVariable("SC_TEST_IBROWSE", server.IBrowseAddress);
            MefBootstrap.InitializeMef(parts, string.Empty);
            // The client's data access made again with the composition, which parts import it from (a test of
            // another class, run alongside, may have made one before: not in the composition).
            ServerFactory.Reset();
            Access = ServerFactory.ClientDataAccess;
            Model = ServerFactory.ClientDataModel;
            Access.IsUiLess = true;
            Access.Connect();
        }

        public IClientDataAccess Access { get; }

        public IClientDataModel Model { get; }

        /// <summary>Creates a simulation and fetches its main flowsheet, as the client does on opening it.</summary>
        public ISimulation NewSimulation()
        {
            // As the client does on loading: the library list (the server opens its libraries).
            Access.ListLibraries();
            server.WaitFor(() => server.Log().Contains("'Load All Library(s)' completed") ? Model : null);
            Access.CreateSim("ada", "Process");

            // The simulation's main flowsheet comes in a callback of its own, after the simulation.
            var simulation = server.WaitFor(() => Model.OpenSims.FirstOrDefault(s => s.MainFlowsheet != null));

            // Its unit of work, which has the server send its changes (by its handle when the simulation's unit of
            // work has already given the flowsheet its id, by which the server's browse entities name their owner).
            // It comes as a clean snapshot, which replaces the flowsheet's children: the job starts once the client
            // has nothing pending, as the automation's Waiter.WaitForResult waits. The queue counts the fetch only once a
            // poll tick has sent it, the first that starts after it is asked (the tick under way may be past its fetches):
            // so the wait begins after the next tick but one. Before then a job could reach the server first and go
            // unheard: the server sends a flowsheet's changes only to the sessions that have fetched it.
            Access.FetchUnitOfWork(simulation.MainFlowsheet);
            var sent = Access.GetNextTickTask().ContinueWith(_ => Access.GetNextTickTask()).Unwrap();
            return server.WaitFor(() => sent.IsCompleted && simulation.MainFlowsheet.ObjectId > 0 && Access.GetMsgQueueLenForSimulation(simulation) == 0 ? simulation : null);
        }

        /// <summary>A valve of the standard library placed on the flowsheet, as its palette drop does.</summary>
        public static GraphicalContainerInfo ValveAt(double x) => new GraphicalContainerInfo
        {
            FullName = "Lib:process.Valve",
            Type = "Model",
            GraphicalDoubles = new Dictionary<string, double> { { "X", x }, { "Y", 50 }, { "Z", 0 }, { "Rotation", 0 }, { "Width", 50 }, { "Height", 68 }, { "InitialWidth", 100 }, { "InitialHeight", 118 } },
            Strings = new Dictionary<string, string>(),
        };

        public void Dispose()
        {
            try
            {
                Access.Disconnect();
            }
            finally
            {
                Access.Dispose();
                ServerFactory.Reset();
                MefBootstrap.DisposeContainer();
            }
        }
    }
}
