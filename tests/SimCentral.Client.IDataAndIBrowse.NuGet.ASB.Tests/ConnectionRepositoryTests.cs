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
            SolutionConfigurationRepository.Add(new SystemAuthenticationConfiguration { SolutionName = "S1", SharedSecret = Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }), SharedSecretFormat = SharedSecretType.Base64ByteArray });
            Guid connectionId = Guid.NewGuid();

            ConnectResponse response = Connection.Connect(new ConnectRequest(connectionId, "S1", string.Empty, new PublicKey { Data = new byte[] { 5 } }, null));

            Assert.True(response.Result.Success);
            Connection stored = ConnectionRepository.GetSpecific(connectionId);
            Assert.NotNull(stored);
            Assert.Equal(connectionId, stored.Id);
            Assert.Equal(ConnectionRole.Service, stored.Role);
            Assert.Equal(response.ServicePublicKey.Data, stored.LocalPublicKey);
            Assert.Equal(new byte[] { 5 }, stored.RemotePublicKey);
        }

        [Fact]
        public void AuthenticateMeWithWrongAuthenticationDataIsAnsweredWithFailure()
        {
            SolutionConfigurationRepository.Add(new SystemAuthenticationConfiguration { SolutionName = "S2", SharedSecret = Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }), SharedSecretFormat = SharedSecretType.Base64ByteArray });
            Guid connectionId = Guid.NewGuid();
            Connection.Connect(new ConnectRequest(connectionId, "S2", string.Empty, new PublicKey { Data = new byte[] { 5 } }, null));
            AuthenticateMeRequest request = new AuthenticateMeRequest(new AuthenticationData { Data = new byte[] { 1, 2, 3 }, InitializationVector = new byte[16] });
            Connection.Sign(request, connectionId);

            AuthenticateMeResponse response = Connection.AuthenticateMe(request);

            Assert.False(response.Result.Success);
        }
    }
}
