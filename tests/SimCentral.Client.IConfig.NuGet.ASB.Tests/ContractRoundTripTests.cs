/*
 * Runs the shared message round-trip check once for each listed configuration service contract, so
 * every request and response of those services must serialize and come back through its declared
 * serializer.
 */
using System;
using System.Collections.Generic;
using SimCentral.Client.Tests.Shared;
using Xunit;

namespace SimCentral.Client.IConfig.NuGet.ASB.Tests
{
    public class ContractRoundTripTests
    {
        /// <summary>
        /// Each row holds one contract type as the theory's only argument; a contract left off this
        /// list is not checked.
        /// </summary>
        public static IEnumerable<object[]> ServiceContracts()
        {
            yield return new object[] { typeof(Consumers.Config.V1.Contracts.IManageEntities) };
            yield return new object[] { typeof(Consumers.Config.V1.Contracts.IManageEntityContent) };
            yield return new object[] { typeof(Consumers.Config.V1.Contracts.IManageEntityShape) };
            yield return new object[] { typeof(Consumers.Config.V1.Contracts.IManageEntityDeployment) };
            yield return new object[] { typeof(Consumers.Config.V1.Contracts.IManageAssociations) };
            yield return new object[] { typeof(Consumers.Config.V1.Contracts.IManageSolutions) };
            yield return new object[] { typeof(Consumers.Config.V1.Contracts.IProvideChangeNotifications) };
            yield return new object[] { typeof(Consumers.Config.V1.Contracts.IProvidePersistentChangeNotifications) };
        }

        [Theory]
        [MemberData(nameof(ServiceContracts))]
        public void EveryRequestAndResponseOfTheServiceRoundTripsThroughItsDeclaredSerializer(Type serviceContract)
        {
            // The check works from the contract type alone.
            MessageRoundTrip.CheckService(serviceContract);
        }
    }
}
