/*
 * Runs the V3 handshake end to end inside the test process. Each test hosts the service base on a
 * free loopback net.tcp port with an unsecured binding. It then connects a consumer proxy made
 * with an empty solution name, and checks both the proxy's trust level and the service side's
 * record of the proxy's connection id. The second test does the same after a renewal with no
 * configuration, which must also give a new id.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common;
using Xunit;
using Consumer = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3;
using Service = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// The V3 connection handshake of the browse and data channels (042's consumer, 072's service, as
    /// the server's browse service derives from it), under the client's settings (the solution
    /// secrets of the framework registry, none here).
    /// </summary>
    public class ConnectionHandshakeTests
    {
        [Fact]
        public void A_consumers_connection_is_authenticated_on_both_sides()
        {
            // Port 0 makes the OS pick a free loopback port; the listener is stopped at once so
            // the service host can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = "net.tcp://127.0.0.1:" + port + "/Base";
            // With transport security off, the binding authenticates nothing itself, so any
            // authentication the asserts see comes from the handshake.
            var binding = new NetTcpBinding(SecurityMode.None);

            // ArchestrAService adds nothing to its base; it only supplies the generic arguments
            // the base needs.
            var host = new ServiceHost(typeof(ArchestrAService));
            host.AddServiceEndpoint(typeof(Service.Contracts.IArchestrAService), binding, address);
            host.Open();
            // No explicit open follows, so whatever connection the asserts check is made by the
            // time the constructor returns.
            var proxy = new ArchestrAProxy(binding, new EndpointAddress(address));
            try
            {
                Assert.Equal(ProxyTrustLevel.Full, proxy.ConnectionStatus);
                // The check runs on the service side's static record, looked up by the id the
                // proxy holds, so both ends must agree on that id.
                Assert.True(Service.Common.Connection.AuthenticateMeSuccessful(proxy.ConnectionId));
            }
            finally
            {
                // Renewal is stopped before the channel is aborted and the host closed, so no
                // renewal is started against them.
                proxy.StopAutomaticConnectionRenewal();
                proxy.Abort();
                host.Close();
            }
        }

        [Fact]
        public void A_connection_renewed_without_a_configuration_is_authenticated_on_both_sides()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = "net.tcp://127.0.0.1:" + port + "/Base";
            var binding = new NetTcpBinding(SecurityMode.None);

            var host = new ServiceHost(typeof(ArchestrAService));
            host.AddServiceEndpoint(typeof(Service.Contracts.IArchestrAService), binding, address);
            host.Open();
            var proxy = new ArchestrAProxy(binding, new EndpointAddress(address));
            try
            {
                // Kept to show that the renewal really replaced the connection rather than reusing
                // it.
                Guid connectionId = proxy.ConnectionId;

                // Null stands for the missing configuration that this test is about.
                proxy.RenewChannelConnection(null);

                Assert.NotEqual(connectionId, proxy.ConnectionId);
                Assert.Equal(ProxyTrustLevel.Full, proxy.ConnectionStatus);
                Assert.True(Service.Common.Connection.AuthenticateMeSuccessful(proxy.ConnectionId));
            }
            finally
            {
                proxy.StopAutomaticConnectionRenewal();
                proxy.Abort();
                host.Close();
            }
        }

        private sealed class ArchestrAService : Service.Common.ArchestrAServiceImplementationBase<Service.Contracts.IArchestrAService, ArchestrAService>
        {
        }

        /// <summary>
        /// Passes an empty solution name with the solution-name key selector to the base.
        /// </summary>
        private sealed class ArchestrAProxy : ArchestrAServiceChannelProxyBase<Consumer.Contracts.IArchestrAService>
        {
            // As 043's browse proxy connects: the default solution.
            public ArchestrAProxy(Binding binding, EndpointAddress address)
                : base(string.Empty, SharedKeySelectorType.SolutionName, binding, address)
            {
            }
        }
    }
}
