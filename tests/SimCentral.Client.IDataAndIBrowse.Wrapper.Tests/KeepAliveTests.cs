using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using Xunit;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Tests
{
    public class KeepAliveTests
    {
        [Fact]
        public void KeepAliveOfTheDataClientReportsTheLostConnectionAsACommunicationFailure()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var client = new IDataClientV2(new ASBDataProxyV2Wrapper(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:" + port + "/IData")));

            Assert.False(client.IsConnected);
            Assert.ThrowsAny<CommunicationException>(() => client.KeepAlive());
        }
    }
}
