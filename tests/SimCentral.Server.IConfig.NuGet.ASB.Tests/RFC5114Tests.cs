using System.Globalization;
using System.Numerics;
using SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Constants;
using Xunit;

namespace SimCentral.Server.IConfig.NuGet.ASB.Tests
{
    public class RFC5114Tests
    {
        // RFC 5114 section 2.2: the prime is 2048 bits long and the generator spans the subgroup of
        // the stated 224-bit prime order q.
        [Fact]
        public void TheGroup22PrimeHasItsLengthAndItsGeneratorSpansTheSubgroup()
        {
            BigInteger p = BigInteger.Parse("0" + RFC5114.GROUP_2_2_2048_224_MODP_PRIME, NumberStyles.HexNumber);
            BigInteger g = BigInteger.Parse("0" + RFC5114.GROUP_2_2_2048_224_MODP_GENERATOR, NumberStyles.HexNumber);
            BigInteger q = BigInteger.Parse("0801C0D34C58D93FE997177101F80535A4738CEBCBF389A99B36371EB", NumberStyles.HexNumber);

            Assert.True(p >= BigInteger.Pow(2, 2047) && p < BigInteger.Pow(2, 2048));
            Assert.Equal(BigInteger.One, BigInteger.ModPow(g, q, p));
        }
    }
}
