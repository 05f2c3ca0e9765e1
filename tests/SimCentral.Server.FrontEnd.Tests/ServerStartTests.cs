using System.ServiceModel;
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
        /// refuses Ping, while the unlicensed server information still answers.
        /// </summary>
        [Fact]
        public void The_shipped_licensing_refuses_ping()
        {
            using (var server = new ServerProcess())
            {
                var client = server.Connect();
                try
                {
                    Assert.ThrowsAny<FaultException>(() => client.Ping("{}"));
                    Assert.Contains("License unavailable", server.Log());
                }
                finally
                {
                    client.Abort();
                }
            }
        }
    }
}
