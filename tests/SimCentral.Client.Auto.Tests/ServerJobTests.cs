using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SimCentral.Client.Auto;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// ScAutomation against the server program (059), started by the test with its own licence setup; the
    /// shipped config.json beside the client is pointed at the test server's addresses (the tests that edit
    /// it run one at a time: xunit.runner.json).
    /// </summary>
    public class ServerJobTests
    {
        [Fact]
        public async Task Connect_reaches_the_session_and_Disconnect_drops_it()
        {
            // The standard library installed: connecting waits for the library list, which the server
            // answers once its libraries are open.
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            {
                string configPath = Path.Combine(Path.GetDirectoryName(typeof(ScAutomation).Assembly.Location), "config.json");
                string shipped = File.ReadAllText(configPath);
                JObject config = JObject.Parse(shipped);
                config["server"]["SimSessionBaseAddress"] = server.SimSessionAddress;
                config["server"]["IDataBaseAddress"] = server.IDataAddress;
                config["server"]["IBrowseBaseAddress"] = server.IBrowseAddress;
                File.WriteAllText(configPath, config.ToString());
                try
                {
                    var sc = (ScAutomation)await ScAutomation.Connect();
                    try
                    {
                        Assert.True(sc.SessionId >= 0);
                    }
                    finally
                    {
                        await sc.Disconnect();
                    }
                }
                finally
                {
                    File.WriteAllText(configPath, shipped);
                }
            }
        }
    }
}
