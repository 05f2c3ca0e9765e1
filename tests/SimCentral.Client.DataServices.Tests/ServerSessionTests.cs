using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// The client data services against the server program (059), started by the test with its own licence
    /// setup; the client finds it at the addresses of its settings (App.config, from the test's variables).
    /// </summary>
    public class ServerSessionTests
    {
        [Fact]
        public void A_new_simulation_then_two_models_added_and_connected_through_the_client_model_arrive_through_the_callbacks()
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            {
                Environment.SetEnvironmentVariable("SC_TEST_SIMSESSION", server.SimSessionAddress);
                Environment.SetEnvironmentVariable("SC_TEST_IDATA", server.IDataAddress);
                Environment.SetEnvironmentVariable("SC_TEST_IBROWSE", server.IBrowseAddress);
                MefBootstrap.InitializeMef("SimCentral.Client.DataServices", string.Empty);
                var access = ServerFactory.ClientDataAccess;
                var model = ServerFactory.ClientDataModel;
                access.IsUiLess = true;
                access.Connect();
                try
                {
                    Assert.True(access.SessionId >= 0);

                    // As the client does on loading: the library list (the server opens its libraries).
                    access.ListLibraries();
                    WaitFor(() => server.Log().Contains("'Load All Library(s)' completed") ? model : null, server);
                    access.CreateSim("ada", "Process");

                    // The simulation's main flowsheet comes in a callback of its own, after the simulation.
                    var simulation = WaitFor(() => model.OpenSims.FirstOrDefault(s => s.MainFlowsheet != null), server);
                    Assert.Equal("Sim 1", simulation.Name);
                    var flowsheet = simulation.MainFlowsheet;

                    // As the flowsheet's editor does: its unit of work, which has the server send its changes.
                    access.FetchUnitOfWork(flowsheet);
                    foreach (var x in new[] { 50.0, 250.0 })
                    {
                        flowsheet.RequestCreate(new GraphicalContainerInfo
                        {
                            FullName = "Lib:process.Valve",
                            Type = "Model",
                            GraphicalDoubles = new Dictionary<string, double> { { "X", x }, { "Y", 50 }, { "Z", 0 }, { "Rotation", 0 }, { "Width", 50 }, { "Height", 68 }, { "InitialWidth", 100 }, { "InitialHeight", 118 } },
                            Strings = new Dictionary<string, string>(),
                        });
                    }

                    WaitFor(() => flowsheet.Submodels.Count == 2 ? flowsheet : null, server);
                    Assert.Equal(new[] { "Valve1", "Valve2" }, flowsheet.Submodels.Select(m => m.Name).OrderBy(n => n));

                    Assert.True(flowsheet.CreateConnector("Model", "Lib:process.Stream", new Dictionary<string, double>(), new Dictionary<string, string>(), "Valve1.Out", "Valve2.In"));
                    // The server joins them with a stream (its user command log names it).
                    WaitFor(() => server.Log().Contains("add connection S1") ? flowsheet : null, server);
                    Assert.DoesNotContain("Error:", server.Log());

                    // Dropping the connection deletes the open simulation's subscriptions.
                    access.Disconnect();
                }
                finally
                {
                    access.Dispose();
                }
            }
        }

        private static T WaitFor<T>(Func<T> value, ServerProcess server)
            where T : class
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            T result;
            while ((result = value()) == null)
            {
                Assert.True(DateTime.UtcNow < deadline, "Nothing arrived; the server's log: " + server.Log());
                Thread.Sleep(200);
            }

            return result;
        }
    }
}
