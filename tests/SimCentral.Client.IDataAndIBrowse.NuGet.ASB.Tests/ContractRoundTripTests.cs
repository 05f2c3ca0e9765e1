/*
 * Data-driven round-trip test. ServiceContracts yields seven service contract types, one per
 * theory case, spanning the runtime, browse and base consumer versions. Each case is handed to
 * MessageRoundTrip.CheckService.
 */
using System;
using System.Collections.Generic;
using SimCentral.Client.Tests.Shared;
using Xunit;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Tests
{
    public class ContractRoundTripTests
    {
        /// <summary>
        /// Each object array is one theory case, and its single element binds to the
        /// serviceContract parameter.
        /// </summary>
        public static IEnumerable<object[]> ServiceContracts()
        {
            yield return new object[] { typeof(Consumers.Runtime.V1.Contracts.IASBIData) };
            yield return new object[] { typeof(Consumers.Runtime.V2.Contracts.IASBIDataV2) };
            yield return new object[] { typeof(Consumers.Browse.V1.Contracts.IASBIBrowse) };
            yield return new object[] { typeof(Consumers.Browse.V2.Contracts.IBrowseHierarchies) };
            yield return new object[] { typeof(Consumers.Browse.V3.Contracts.IBrowseHierarchies) };
            yield return new object[] { typeof(Consumers.Base.V2.Contracts.IArchestrAService) };
            yield return new object[] { typeof(Consumers.Base.V3.Contracts.IArchestrAService) };
        }

        [Theory]
        [MemberData(nameof(ServiceContracts))]
        public void EveryRequestAndResponseOfTheServiceRoundTripsThroughItsDeclaredSerializer(Type serviceContract)
        {
            // All the checking for the contract's request and response messages happens inside
            // CheckService.
            MessageRoundTrip.CheckService(serviceContract);
        }
    }
}
