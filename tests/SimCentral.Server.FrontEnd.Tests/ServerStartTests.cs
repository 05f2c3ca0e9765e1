using System.ServiceModel;
using SimCentral.PlatformAbstractions.Threading;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>
    /// The server program as a client meets it: started from its build output, called through
    /// 024's SimSessionClient.
    /// </summary>
    public class ServerStartTests
    {
        /// <summary>
        /// Licensed by the test's own setup (the fake licensing with a SimCentral base licence),
        /// the session answers Ping with its session id and gives the server's information.
        /// </summary>
        [Fact]
        public void A_licensed_session_answers_ping_and_server_info()
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            {
                var client = server.Connect();
                try
                {
                    Assert.Contains("SessionId", client.Ping("{}"));
                    Assert.NotNull(client.GetServerInfo());
                }
                finally
                {
                    client.Abort();
                }
            }
        }

        /// <summary>
        /// With the shipped licensing (the stand-in library refuses every licence) the session
        /// refuses Ping with the licence's message (the service's own fault reaches the client).
        /// </summary>
        [Fact]
        public void The_shipped_licensing_refuses_ping()
        {
            using (var server = new ServerProcess())
            {
                var client = server.Connect();
                try
                {
                    Assert.Contains("License unavailable", Assert.ThrowsAny<FaultException>(() => client.Ping("{}")).Message);
                    Assert.Contains("License unavailable", server.Log());
                }
                finally
                {
                    client.Abort();
                }
            }
        }

        /// <summary>
        /// Started without the prompt, the server serves until another process sets its shutdown
        /// event (by name, as RtsServer's stop does), then closes its services and exits.
        /// </summary>
        [Fact]
        public void The_shutdown_event_set_by_another_process_stops_the_server()
        {
            using (var server = new ServerProcess(prompt: false))
            {
                Assert.True(new ThreadingFactory().EventWaitHandleTryOpenExisting(server.ShutdownEventName, out var shutdown));
                shutdown.Set();

                Assert.True(server.WaitForExit(30000), server.Log());
                Assert.Contains("leaving ISimSession.Close()", server.Log());
            }
        }
    }
}
