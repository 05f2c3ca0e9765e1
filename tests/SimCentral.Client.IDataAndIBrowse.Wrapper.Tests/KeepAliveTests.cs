/*
 * Two tests of the IData V2 wrapper. The first points a client at a loopback port where nothing
 * listens and expects KeepAlive to throw a CommunicationException or a subclass of it. The second
 * swaps the wrapper's private channel proxy for one backed by a RealProxy fake service. That fake
 * fails only the first DeleteMonitoredItems call, and the test expects the overall delete of
 * 100,001 items to report failure.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceModel;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using Xunit;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Tests
{
    public class KeepAliveTests
    {
        [Fact]
        public void KeepAliveOfTheDataClientReportsTheLostConnectionAsACommunicationFailure()
        {
            // Port 0 lets the system pick a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Stopping the listener leaves the port with nothing listening, so the client's calls
            // to it fail to connect.
            listener.Stop();
            var client = new IDataClientV2(new ASBDataProxyV2Wrapper(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:" + port + "/IData")));

            Assert.False(client.IsConnected);
            Assert.ThrowsAny<CommunicationException>(() => client.KeepAlive());
        }

        [Fact]
        public void DeletingItemsInBatchesReportsTheFailureOfAnEarlierBatch()
        {
            var wrapper = new ASBDataProxyV2Wrapper(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:1/IData"));
            // The private field is replaced by name through reflection. If the field is renamed,
            // GetField returns null and SetValue throws a NullReferenceException.
            typeof(ASBDataProxyV2Wrapper).GetField("dataClientProxy", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wrapper, new ASBIDataV2Proxy(new ChannelProxy()));
            var items = new MonitoredItemCollection();
            // The loop runs from 0 to 100000 inclusive, so it adds 100,001 items.
            for (int i = 0; i <= 100000; i++)
            {
                items.Add(new MonitoredItem());
            }

            Assert.False(wrapper.DeleteMonitoredItems(1, items, out _).Success);
        }

        private sealed class ChannelProxy : ASBIDataV2ChannelProxy
        {
            public ChannelProxy() : base(new BasicHttpBinding(), new EndpointAddress("http://127.0.0.1:1/IData"))
            {
            }

            /// <summary>
            /// The transparent proxy stands in for the channel, so every IASBIDataV2 call lands in
            /// Service.Invoke.
            /// </summary>
            protected override IASBIDataV2 CreateChannel() => (IASBIDataV2)new Service().GetTransparentProxy();
        }

        /// <summary>An IData service that takes the connection and fails the first delete call only.</summary>
        private sealed class Service : RealProxy, IRemotingTypeInfo
        {
            /// <summary>
            /// Taken from the Connect request and echoed in every response's ConnectionValidator.
            /// </summary>
            private Guid connectionId;
            /// <summary>
            /// Counts the DeleteMonitoredItems calls answered so far.
            /// </summary>
            private int deletes;

            public Service() : base(typeof(IASBIDataV2))
            {
            }

            public string TypeName { get; set; }

            /// <summary>
            /// Accepting every cast lets the transparent proxy pass as IASBIDataV2 and any other
            /// interface the caller casts it to.
            /// </summary>
            public bool CanCastTo(Type fromType, object o) => true;

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                // DeleteMonitoredItems gets an empty status collection, and every method other
                // than Connect and DeleteMonitoredItems gets null.
                ConnectedResponse response = call.MethodName == "DeleteMonitoredItems" ? new DeleteMonitoredItemsResponse { Status = new ItemStatusCollection() } : null;
                if (call.MethodName == "Connect")
                {
                    connectionId = ((ConnectRequest)call.Args[0]).ConnectionId;
                    response = new ConnectResponse { ServicePublicKey = new PublicKey { Data = new byte[] { 7 } } };
                }

                if (response != null)
                {
                    // The post-increment compares before counting. The first delete sees 0, fails
                    // and raises the count to 1, and every later delete succeeds; Connect always
                    // succeeds.
                    response.Result = new ArchestrAResult { Success = call.MethodName == "Connect" || deletes++ > 0 };
                    response.ConnectionValidator = new ConnectionValidator { ConnectionId = connectionId };
                }

                // The response is the call's return value, with no out arguments.
                return new ReturnMessage(response, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
