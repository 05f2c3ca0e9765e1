/*
 * A CreateEntities request and a GetCreateEntitiesDetail response are each sent through
 * WireRoundTrip's SOAP message encoding under their actions, and the fields read back are checked.
 * The status and the association key are then carried through the DataContractSerializer alone, as
 * a second path each type must survive.
 */
using System;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using Xunit;

namespace SimCentral.Server.IConfig.NuGet.ASB.Tests
{
    public class ConfigContractsTests
    {
        [Fact]
        public void RequestResponseAndValueRoundTripAsSent()
        {
            var request = new CreateEntitiesRequest("token", new CreateEntityDataCollection
            {
                new CreateEntityData
                {
                    Name = "Scenario",
                    AssociationTypeName = "CreateSimulation",
                    AssociateWith = new SourceHandle { Key = new Value { Item = 42L, DataType = ValueDataType.VT_I8 }, SourceId = 3, NamePath = "Sim1" }
                }
            }, "en-US");

            CreateEntitiesRequest sentRequest = WireRoundTrip.Message(request, "urn:config.asb.iom:1/IManageEntities/CreateEntities");
            Assert.Equal("token", sentRequest.SecurityToken);
            CreateEntityData entity = Assert.Single(sentRequest.EntityData);
            Assert.Equal("CreateSimulation", entity.AssociationTypeName);
            Assert.Equal(42L, entity.AssociateWith.Key.GetLong());
            Assert.Equal((ushort)3, entity.AssociateWith.SourceId);

            ArchestrAResult result = ArchestrAResult.Create();
            // The argument fills the {0} placeholder, so the message read back is the formatted
            // text.
            result.AddErrorMessage("Unrecognized Operation Identifier - {0}", "GetCreateEntitiesDetail");
            var status = new CreateEntityStatus { State = OperationState.Complete, NumberProcessed = 1, OperationResult = result, Details = new CreateEntityDetailStatusCollection() };
            GetCreateEntitiesDetailResponse sentResponse = WireRoundTrip.Message(new GetCreateEntitiesDetailResponse(result, status), "urn:config.asb.iom:1/IManageEntities/GetCreateEntitiesDetailResponse");
            // The added error is expected to mark the result as failed, and that state must
            // survive the encoding.
            Assert.False(sentResponse.Result.Success);
            Assert.Equal(new[] { "Unrecognized Operation Identifier - GetCreateEntitiesDetail" }, sentResponse.Result.ErrorMessages);
            Assert.Equal(OperationState.Complete, sentResponse.Status.State);
            Assert.Equal(1, sentResponse.Status.NumberProcessed);

            // The session service carries these types with the DataContractSerializer.
            CreateEntityStatus carriedStatus = WireRoundTrip.Data(status);
            Assert.Equal(OperationState.Complete, carriedStatus.State);
            Assert.False(carriedStatus.OperationResult.Success);
            // This key comes from the entity already read off the wire, so it is carried twice.
            // Both its DataType and its value must still hold.
            Value carriedKey = WireRoundTrip.Data(entity.AssociateWith.Key);
            Assert.Equal(42L, carriedKey.GetLong());
            Assert.Equal(ValueDataType.VT_I8, carriedKey.DataType);
        }
    }
}
