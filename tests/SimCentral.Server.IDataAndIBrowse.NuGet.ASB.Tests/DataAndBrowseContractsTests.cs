/*
 * Three tests. The first sends IData read requests and responses, V3 browse messages, and the
 * IData result and variant types through WireRoundTrip and checks what comes back. The other two
 * check the server's V3 HMAC and V2 AES cypher against a client computing with plain .NET
 * cryptography types over the same key bytes.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using Xunit;
using V3 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using Browse = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Tests
{
    public class DataAndBrowseContractsTests
    {
        [Fact]
        public void RequestsResponsesAndVariantsRoundTripAsSent()
        {
            Guid connection = Guid.NewGuid();
            // NameOnly identifies the item by its name alone. The connection id is set afterwards
            // on the validator and must come back equal.
            var read = new ReadRequest(new ItemIdentityCollection { new ItemIdentity { Name = "Sim1.T1", Type = (ushort)ItemIdentityType.NameOnly } });
            read.ConnectionValidator.ConnectionId = connection;
            ReadRequest sentRead = WireRoundTrip.Message(read, "urn:data.asb.iom:2/IASBIDataV2/Read");
            Assert.Equal(connection, sentRead.ConnectionValidator.ConnectionId);
            Assert.Equal("Sim1.T1", Assert.Single(sentRead.Items).Name);

            // Under the XmlSerializer format, a false ErrorCodeSpecified leaves the field out, and
            // 16 would read back as 0. TimestampSpecified on the next line plays the same role for
            // the timestamp.
            var status = new ItemStatusCollection { new ItemStatus { Item = read.Items[0], ErrorCode = 16, ErrorCodeSpecified = true } };
            var values = new RuntimeValueCollection { new RuntimeValue { Value = VariantFactory.MakeVariantValue(273.15), Timestamp = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc), TimestampSpecified = true } };
            // A result created with no error added is expected to read back as a success.
            ReadResponse sentResponse = WireRoundTrip.Message(new ReadResponse(ArchestrAResult.Create(), status, values), "urn:data.asb.iom:2/IASBIDataV2/ReadResponse");
            Assert.True(sentResponse.Result.Success);
            Assert.Equal((ushort)16, Assert.Single(sentResponse.Status).ErrorCode);
            RuntimeValue sentValue = Assert.Single(sentResponse.Values);
            // The 273.15 travels inside a variant and is read back as a double through
            // VariantReader.
            Assert.Equal(273.15, (double)new VariantReader(sentValue.Value).GetAsDouble());
            Assert.Equal(values[0].Timestamp, sentValue.Timestamp);

            // The V3 browse messages carry Values tagged with their schema type.
            var filter = new Browse.RegisterFilterRequest { FilterId = Guid.NewGuid(), SuggestedPollIntervalTimeSpan = TimeSpan.FromSeconds(2), MaxResults = 10, PropertiesToInclude = new StringCollection { "Name" } };
            Browse.RegisterFilterRequest sentFilter = WireRoundTrip.Message(filter, "urn:browse.asb.iom:3/IBrowseHierarchies/RegisterFilter");
            Assert.Equal(filter.FilterId, sentFilter.FilterId);
            Assert.Equal(TimeSpan.FromSeconds(2), sentFilter.SuggestedPollIntervalTimeSpan);

            var added = new Browse.EntityInfoCollection { new Browse.EntityInfo { UniqueKey = "Sim1.Pump1", Revision = 3, ValueCollection = new V3.ValueCollection { new V3.Value { DataType = V3.ValueDataType.TypeDouble, Item = 1.5 }, new V3.Value { DataType = V3.ValueDataType.TypeString, Item = "Pump1" } } } };
            // The response carries the added entities, an empty second entity collection and one
            // deleted key. The checks below read back Added and Deleted.
            var changed = new Browse.GetChangedNodesResponse(V3.ArchestrAResult.Create(), true, 0, 1, added, new Browse.EntityInfoCollection(), new StringCollection { "Sim1.Valve9" });
            Browse.GetChangedNodesResponse sentChanged = WireRoundTrip.Message(changed, "urn:browse.asb.iom:3/IBrowseHierarchies/GetChangedNodesResponse");
            Browse.EntityInfo entity = Assert.Single(sentChanged.Added);
            Assert.Equal(3, entity.Revision);
            // Item is typed as object, so equality with 1.5 holds only if the type tag lets it
            // come back as a double and not as text.
            Assert.Equal(V3.ValueDataType.TypeDouble, entity.ValueCollection[0].DataType);
            Assert.Equal(1.5, entity.ValueCollection[0].Item);
            Assert.Equal("Pump1", entity.ValueCollection[1].Item);
            Assert.Equal("Sim1.Valve9", Assert.Single(sentChanged.Deleted));

            // The IData result and value types also travel with the DataContractSerializer.
            ArchestrAResult failed = ResultFactory.MakeResult(12);
            failed.AddErrorMessage("No ItemRegistry object is available");
            ArchestrAResult carried = WireRoundTrip.Data(failed);
            Assert.False(carried.Success);
            Assert.Equal(12, carried.ResultCode);
            Assert.Equal("No ItemRegistry object is available", Assert.Single(carried.ErrorMessages));
            Variant carriedVariant = WireRoundTrip.Data(VariantFactory.MakeVariantValue("Pump1"));
            Assert.Equal("Pump1", new VariantReader(carriedVariant).GetAsString());
        }

        [Fact]
        public void V3HmacUsesTheWholeSharedKeyAsTheClientDoes()
        {
            // The key bytes run from 1 to 32, so the whole 32-byte key matters. If the server's
            // HMAC dropped or padded any of it, the two hashes would differ.
            byte[] key = new byte[32];
            for (int i = 0; i < key.Length; i++) key[i] = (byte)(i + 1);
            byte[] data = System.Text.Encoding.UTF8.GetBytes("Sim1.T1");
            // Both HMAC instances are disposed when the using blocks end.
            using (var server = Services.Base.V3.Common.CryptographyExtensions.GetHMACAlgorithm(V3.CryptographicHashAlgorithm.SHA256, key))
            using (var plain = new System.Security.Cryptography.HMACSHA256(key))
            {
                Assert.Equal(plain.ComputeHash(data), server.ComputeHash(data));
            }
        }

        [Fact]
        public void V2CypherWithA20ByteKeyDecryptsAsTheClientDoes()
        {
            // 20 bytes is none of AES's key sizes (16, 24 or 32), so the server's Encypher must
            // cope with a short key. The IV it chooses comes back through the out parameter and is
            // reused for decryption.
            byte[] key = new byte[20];
            for (int i = 0; i < key.Length; i++) key[i] = (byte)(i + 1);
            byte[] iv;
            string cypherText = Services.Base.V2.Contracts.CryptographyExtensions.Encypher("Sim1.T1", key, out iv, Services.Base.V2.Contracts.SymmetricEncryptionAlgorithm.AES);
            // The client zero-pads any key to the cipher's largest size, 32 bytes for AES.
            byte[] clientKey = new byte[32];
            // Array.Copy fills only the first 20 bytes and leaves bytes 20 to 31 at zero, which
            // gives the padded key.
            System.Array.Copy(key, clientKey, key.Length);
            Assert.Equal("Sim1.T1", Services.Base.V2.Contracts.CryptographyExtensions.Decypher(cypherText, clientKey, iv, Services.Base.V2.Contracts.SymmetricEncryptionAlgorithm.AES));
        }
    }
}
