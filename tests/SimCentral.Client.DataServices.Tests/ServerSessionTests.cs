using System;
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
        public void A_new_simulation_arrives_in_the_client_model_through_the_callbacks_and_the_client_disconnects()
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

                    access.CreateSim("ada", "Process");

                    // The simulation's main flowsheet comes in a callback of its own, after the simulation.
                    var simulation = WaitFor(() => model.OpenSims.FirstOrDefault(s => s.MainFlowsheet != null), server);
                    Assert.Equal("Sim 1", simulation.Name);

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
