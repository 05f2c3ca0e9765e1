/*
 * Three self-contained checks of the SOAP common helpers. The first runs an AES encrypt and
 * decrypt round trip with a 31-byte key. The second compares the HMAC from GetHMACAlgorithm with
 * the framework's HMACSHA256 over the same 32-byte key. The third stores a gYear in a VariantValue
 * and reads it back.
 */
using System.Linq;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Extensions;
using Xunit;

namespace SimCentral.Client.IConfig.NuGet.ASB.Tests
{
    public class SoapCommonTests
    {
        [Fact]
        public void AesRoundTripsWithAConnectionKeyOf31Bytes()
        {
            // A Diffie-Hellman key whose leading byte is zero comes out one byte short.
            byte[] key = Enumerable.Range(1, 31).Select(i => (byte)i).ToArray();
            byte[] clear = { 1, 2, 3, 4, 5 };

            // Encypher hands back the IV it used through the out parameter, and Decypher needs
            // that same IV together with the same key.
            byte[] cypher = clear.Encypher(key, out byte[] iv, SymmetricAlgorithm.AES);

            Assert.Equal(clear, cypher.Decypher(key, iv, SymmetricAlgorithm.AES));
        }

        [Fact]
        public void HmacSha256KeepsTheWholeOfA32ByteKey()
        {
            byte[] key = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            byte[] data = { 1, 2, 3, 4, 5 };

            using (System.Security.Cryptography.HMAC hmac = CryptographyExtensions.GetHMACAlgorithm(HashAlgorithm.SHA256, key))
            using (var expected = new System.Security.Cryptography.HMACSHA256(key))
            {
                // Equal hashes mean that all 32 key bytes reached the HMAC unchanged.
                Assert.Equal(expected.ComputeHash(data), hmac.ComputeHash(data));
            }
        }

        [Fact]
        public void AYearEndingInZeroIsAValidGYear()
        {
            var value = new VariantValue();

            // "2020" ends in a zero digit, and IsGYear must still accept it.
            value.SetGYear("2020");

            Assert.True(value.IsGYear());
            Assert.Equal("2020", value.GetGYear());
        }
    }
}
