/*
 * Supplies one fixed Diffie-Hellman and cipher configuration to Connection. Default builds it anew
 * on each read, GetSpecific ignores its key and returns that same configuration, and the
 * repository cannot be added to or removed from.
 */
using System;
using System.Globalization;
using System.Numerics;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// The cryptographic configuration of the ASB framework: the 2048-bit MODP group 14 of RFC 3526
    /// with generator 2, SHA-256 and AES, for every solution.
    /// </summary>
    public class ASBFrameworkCryptographicConfigurationRepository : IRepository<CryptographicConfiguration, string>
    {
        private const string Group14Prime =
            "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8AACAA68FFFFFFFFFFFFFFFF";

        public CryptographicConfiguration Default
        {
            get
            {
                // Each read returns a new object, so a caller that changes its fields does not
                // change what later callers get. The leading "0" keeps the parsed hex value
                // positive, because HexNumber parsing reads a high first digit as a negative
                // two's-complement number. ToByteArray yields the little-endian bytes Connection
                // expects. KeySize is the number of random bytes Connection draws for a private
                // key.
                return new CryptographicConfiguration
                {
                    Prime = BigInteger.Parse("0" + Group14Prime, NumberStyles.HexNumber).ToByteArray(),
                    Generator = new BigInteger(2).ToByteArray(),
                    Hash = CryptographicHashAlgorithm.SHA256,
                    SymmetricAlgorithm = SymmetricEncryptionAlgorithm.AES,
                    KeySize = 32
                };
            }
        }

        public CryptographicConfiguration GetSpecific(string key)
        {
            // The key is ignored, so every solution name gets the Default configuration.
            return this.Default;
        }

        public ArchestrAResult Add(CryptographicConfiguration element)
        {
            // Add and Remove both throw NotSupportedException, so the configuration stays fixed.
            throw new NotSupportedException();
        }

        public ArchestrAResult Remove(string key)
        {
            throw new NotSupportedException();
        }
    }
}
