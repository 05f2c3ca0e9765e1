using System;
using System.ServiceModel;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>A variable's unit (its UOM keyword) read through the data service, as 043's IDataClientV2 reads it.</summary>
    public class VariantFromVariableUomStrategyV2Tests : IClassFixture<LicensedServer>, IDisposable
    {
        private readonly LicensedServer fixture;
        private readonly SimSessionClient client;

        public VariantFromVariableUomStrategyV2Tests(LicensedServer fixture)
        {
            this.fixture = fixture;
            client = fixture.Server.Connect();
            client.Ping("{}");
        }

        public void Dispose() => client.Abort();

        /// <summary>
        /// The data service's variable strategy has no lookup of the shared slates, so a slate named without the
        /// simulation's "Sim:" prefix is not found: the unit read is empty rather than a failed read.
        /// </summary>
        [Fact]
        public void A_variables_unit_in_a_slate_the_data_service_cannot_look_up_is_read_as_empty()
        {
            var simulation = client.SimulationWithValve(fixture.Server);
            var data = new IDataClientV2(new ASBDataProxyV2Wrapper(new NetTcpBinding(SecurityMode.None), new EndpointAddress(fixture.Server.IDataAddress)));
            var ids = new ulong[1];
            Assert.True(data.RegisterItems(new[] { "Sim::" + simulation.ObjectId + ".V1.DP:UOM{Default}" }, ref ids).Success, fixture.Server.Log());

            var result = data.ReadItems(ids, out RuntimeValueCollection values);

            Assert.True(result.Success, string.Join("; ", result.ErrorMessages ?? new StringCollection()));
            Assert.Equal(string.Empty, new VariantReader(values[0].Value).GetAsString());
        }

        /// <summary>The data service's parameter strategy has no lookup of the shared slates either.</summary>
        [Fact]
        public void A_parameters_unit_in_a_slate_the_data_service_cannot_look_up_is_read_as_empty()
        {
            var simulation = client.CreateSimulation(fixture.Server);
            Assert.Equal(StatusMsg.State.Success, client.Finish(client.AddModel(simulation, "Lib:process.FluidFeed", "F1"), fixture.Server).Status);
            var data = new IDataClientV2(new ASBDataProxyV2Wrapper(new NetTcpBinding(SecurityMode.None), new EndpointAddress(fixture.Server.IDataAddress)));
            var ids = new ulong[1];
            Assert.True(data.RegisterItems(new[] { "Sim::" + simulation.ObjectId + ".F1.Fluid:UOM{Default}" }, ref ids).Success, fixture.Server.Log());

            var result = data.ReadItems(ids, out RuntimeValueCollection values);

            Assert.True(result.Success, string.Join("; ", result.ErrorMessages ?? new StringCollection()));
            Assert.Equal(string.Empty, new VariantReader(values[0].Value).GetAsString());
        }
    }
}
