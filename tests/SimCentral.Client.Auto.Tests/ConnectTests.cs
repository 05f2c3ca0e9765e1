using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SimCentral.Client.Auto;
using SimCentral.Client.DataServices.DataAccess;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    public class ConnectTests
    {
        [Fact]
        public async Task Connect_WithNoServerRunning_ReportsIt()
        {
            // The shipped config.json beside the client, its addresses moved to a port nothing listens on.
            string configPath = Path.Combine(Path.GetDirectoryName(typeof(ScAutomation).Assembly.Location), "config.json");
            string shipped = File.ReadAllText(configPath);
            JObject config = JObject.Parse(shipped);
            int port = FreePort();
            foreach (var setting in (JObject)config["server"])
            {
                setting.Value.Replace(Regex.Replace(setting.Value.ToString(), @"127\.0\.0\.1:\d+", "127.0.0.1:" + port));
            }

            File.WriteAllText(configPath, config.ToString());
            try
            {
                Exception error = await Record.ExceptionAsync(() => ScAutomation.Connect());

                var connectError = Assert.IsAssignableFrom<ConnectException>(error);
                Assert.Contains("connect to the", connectError.Message);
            }
            finally
            {
                // Restored even when an assert fails, because the file beside the client is shared
                // by later runs.
                File.WriteAllText(configPath, shipped);
            }
        }

        private static int FreePort()
        {
            // Binding port 0 lets the OS choose a free port, which is read and then released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
