/*
 * Tests the service side of the V3 connection handshake, which runs through the static Connection
 * and repository types. Each test first registers a system authentication configuration under its
 * own solution name (S1, S2 or S3), so the tests don't collide in the shared static repositories.
 * Each then connects with a fresh Guid. The tests check three things: the accepted connection can
 * be read back, an AuthenticateMe request with made-up authentication data fails, and the
 * consumer-side Connect against a fake service with mismatched authentication data gives
 * Guid.Empty.
 */
using System;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using Xunit;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Tests
{
    public class ConnectionRepositoryTests
    {
        [Fact]
        public void ConnectionAcceptedForASolutionIsSavedInTheXmlFileAndReadBack()
        {
            // The shared secret is the four bytes 1, 2, 3, 4 as Base64, and SharedSecretFormat
            // tells the repository to decode it that way.
            SolutionConfigurationRepository.Add(new SystemAuthenticationConfiguration { SolutionName = "S1", SharedSecret = Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }), SharedSecretFormat = SharedSecretType.Base64ByteArray });
            Guid connectionId = Guid.NewGuid();

            // The consumer public key is the single byte 5, which the assertion on RemotePublicKey
            // checks below.
            ConnectResponse response = Connection.Connect(new ConnectRequest(connectionId, "S1", string.Empty, new PublicKey { Data = new byte[] { 5 } }, null));

            Assert.True(response.Result.Success);
            Connection stored = ConnectionRepository.GetSpecific(connectionId);
            Assert.NotNull(stored);
            Assert.Equal(connectionId, stored.Id);
            // A connection accepted by Connection.Connect is recorded with the Service role.
            Assert.Equal(ConnectionRole.Service, stored.Role);
            // LocalPublicKey is the key this side sent back in the response, and RemotePublicKey
            // is the consumer's key.
            Assert.Equal(response.ServicePublicKey.Data, stored.LocalPublicKey);
            Assert.Equal(new byte[] { 5 }, stored.RemotePublicKey);
        }

        [Fact]
        public void AuthenticateMeWithWrongAuthenticationDataIsAnsweredWithFailure()
        {
            SolutionConfigurationRepository.Add(new SystemAuthenticationConfiguration { SolutionName = "S2", SharedSecret = Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }), SharedSecretFormat = SharedSecretType.Base64ByteArray });
            Guid connectionId = Guid.NewGuid();
            Connection.Connect(new ConnectRequest(connectionId, "S2", string.Empty, new PublicKey { Data = new byte[] { 5 } }, null));
            // The data 1, 2, 3 and the 16-byte IV were not made with the connection's key, so
            // authentication has to fail.
            AuthenticateMeRequest request = new AuthenticateMeRequest(new AuthenticationData { Data = new byte[] { 1, 2, 3 }, InitializationVector = new byte[16] });
            // Signing with the id of the connection opened above ties the request to it, so the
            // failure comes from the authentication data.
            Connection.Sign(request, connectionId);

            AuthenticateMeResponse response = Connection.AuthenticateMe(request);

            Assert.False(response.Result.Success);
        }

        [Fact]
        public void ConnectIsRefusedWhenTheServicesAuthenticationDataIsWrong()
        {
            SolutionConfigurationRepository.Add(new SystemAuthenticationConfiguration { SolutionName = "S3", SharedSecret = Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }), SharedSecretFormat = SharedSecretType.Base64ByteArray });

            // This overload drives the consumer side against the given service object and returns
            // the new connection's id through the out parameter; a refused connect shows up as
            // Guid.Empty.
            Connection.Connect(new ServiceWithWrongAuthenticationData(), "S3", string.Empty, null, out Guid connectionId);

            Assert.Equal(Guid.Empty, connectionId);
        }

        /// <summary>
        /// A service that answers the connect with success, a public key and authentication data
        /// that its key did not make.
        /// </summary>
        private sealed class ServiceWithWrongAuthenticationData : IArchestrAService
        {
            /// <summary>
            /// Answers with success, but the authentication data was not produced from the
            /// exchanged keys.
            /// </summary>
            public ConnectResponse Connect(ConnectRequest request)
            {
                // The public key is the byte 5, the authentication data is 1, 2, 3 with a 16-byte
                // IV, and the lifetime is one hour.
                var response = new ConnectResponse(ArchestrAResult.Create(), new PublicKey { Data = new byte[] { 5 } }, new AuthenticationData { Data = new byte[] { 1, 2, 3 }, InitializationVector = new byte[16] }, TimeSpan.FromHours(1));
                // Echoing the request's connection id makes the response match the connection
                // being opened; AuthenticateMe answers with message number 2.
                response.MessageInformation = new MessageInformation { ConnectionId = request.ConnectionId, MessageNumber = 1 };
                return response;
            }

            public AuthenticateMeResponse AuthenticateMe(AuthenticateMeRequest request)
            {
                var response = new AuthenticateMeResponse(ArchestrAResult.Create());
                // The connection id is taken from the request's own MessageInformation, so the
                // reply belongs to the same connection.
                response.MessageInformation = new MessageInformation { ConnectionId = request.MessageInformation.ConnectionId, MessageNumber = 2 };
                return response;
            }

            /// <summary>
            /// Only the synchronous Connect and AuthenticateMe take part in the handshake tested
            /// here. Every other member throws NotSupportedException, so any other call fails the
            /// test.
            /// </summary>
            public IAsyncResult BeginConnect(ConnectRequest request, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public ConnectResponse EndConnect(IAsyncResult result) { throw new NotSupportedException(); }
            public IAsyncResult BeginAuthenticateMe(AuthenticateMeRequest request, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public AuthenticateMeResponse EndAuthenticateMe(IAsyncResult result) { throw new NotSupportedException(); }
            public RenewResponse Renew(RenewRequest request) { throw new NotSupportedException(); }
            public IAsyncResult BeginRenew(RenewRequest request, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public RenewResponse EndRenew(IAsyncResult result) { throw new NotSupportedException(); }
            public GetStatusItemsResponse GetStatusItems(GetStatusItemsRequest request) { throw new NotSupportedException(); }
            public IAsyncResult BeginGetStatusItems(GetStatusItemsRequest request, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public GetStatusItemsResponse EndGetStatusItems(IAsyncResult result) { throw new NotSupportedException(); }
            public GetStatusResponse GetStatus(GetStatusRequest request) { throw new NotSupportedException(); }
            public IAsyncResult BeginGetStatus(GetStatusRequest request, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public GetStatusResponse EndGetStatus(IAsyncResult result) { throw new NotSupportedException(); }
            public void UpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request) { throw new NotSupportedException(); }
            public IAsyncResult BeginUpdateSystemAuthenticationConfiguration(UpdateSystemAuthenticationConfigurationRequest request, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public void EndUpdateSystemAuthenticationConfiguration(IAsyncResult result) { throw new NotSupportedException(); }
            public void Disconnect(DisconnectRequest request) { throw new NotSupportedException(); }
            public IAsyncResult BeginDisconnect(DisconnectRequest request, AsyncCallback callback, object asyncState) { throw new NotSupportedException(); }
            public void EndDisconnect(IAsyncResult result) { throw new NotSupportedException(); }
        }
    }
}
