using System;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>The direct-access replies that 069's ReturnHelper builds, as the client's JSON request gets them.</summary>
    public class ReturnHelperTests : IClassFixture<LicensedServer>, IDisposable
    {
        private readonly LicensedServer fixture;
        private readonly SimSessionClient client;

        public ReturnHelperTests(LicensedServer fixture)
        {
            this.fixture = fixture;
            client = fixture.Server.Connect();
            client.Ping("{}");
        }

        public void Dispose() => client.Abort();

        /// <summary>049's ParameterManager.UpdateParameterValue for a name the simulation does not hold.</summary>
        [Fact]
        public void An_error_reply_reports_a_failed_operation()
        {
            var simulation = client.CreateSimulation(fixture.Server);

            var answer = client.DirectAccess("IParameterManager", "UpdateParameterValue", "\"" + simulation.Name + "\",\"NoSuch\",1");

            Assert.StartsWith("{\"State\":" + (int)StatusMsg.State.Error + ",\"CommandStatus\":" + (int)OperationState.Failed + ",", answer);
        }
    }
}
