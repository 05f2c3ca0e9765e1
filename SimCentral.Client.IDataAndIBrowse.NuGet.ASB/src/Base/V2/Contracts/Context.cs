/*
 * Supplies the connection defaults as static read-only properties, each one evaluated anew on
 * every get, and Services.DefaultConfiguration bundles them into a CryptographicConfiguration.
 * Lifetimes travel as XML duration strings, and ToLifetime turns them back into a TimeSpan,
 * falling back to the default. CryptographyExtensions adapt the configuration's hash and cipher
 * enums to Cypher calls by member name.
 */
using System;
using System.Numerics;
using System.Xml;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts
{
    /// <summary>
    /// The defaults of the V1/V2 connections: the Diffie-Hellman group (the 2048-bit MODP group of
    /// RFC 3526 with generator 2), the hash and cipher, the length of a private key in bytes, the
    /// solution secret the authentication data is signed with (appSettings "ASB.SolutionSecret",
    /// base64) and the lifetime of a connection.
    /// </summary>
    public static class Context
    {
        private const string PrimeHex =
            "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E088A67CC74020BBEA63B139B22514A08798E3404DD" +
            "EF9519B3CD3A431B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C42E9A637ED6B0BFF5CB6F406B7ED" +
            "EE386BFB5A899FA5AE9F24117C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39A69163FA8FD24CF5F" +
            "83655D23DCA3AD961C62F356208552BB9ED529077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36CE3B" +
            "E39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2BCBF6955817183995497CEA956AE515D2261898FA0510" +
            "15728E5A8AACAA68FFFFFFFFFFFFFFFF";

        /// <summary>
        /// The prime as BigInteger takes it: little-endian and positive.
        /// </summary>
        public static byte[] Prime
        {
            // The leading "0" makes BigInteger read the F-led hex as a positive number. Because
            // the top byte is then 0xFF, ToByteArray appends a 0x00 sign byte, making the array
            // one byte longer than the hex digits alone give. Each get parses the string again and
            // returns a fresh array.
            get { return BigInteger.Parse("0" + PrimeHex, System.Globalization.NumberStyles.HexNumber).ToByteArray(); }
        }

        public static byte[] Generator
        {
            // A single byte 2, which in little-endian order is the value 2.
            get { return new byte[] { 2 }; }
        }

        public static int KeySize
        {
            get { return 32; }
        }

        public static CryptographicHashAlgorithm HashAlgorithm
        {
            get { return CryptographicHashAlgorithm.SHA256; }
        }

        public static SymmetricEncryptionAlgorithm SymmetricEncryptionAlgorithm
        {
            get { return SymmetricEncryptionAlgorithm.AES; }
        }

        public static byte[] SolutionSecret
        {
            // Read from appSettings on every get; setting text that is not valid base64 makes this
            // getter throw FormatException.
            get { return Convert.FromBase64String(System.Configuration.ConfigurationManager.AppSettings["ASB.SolutionSecret"] ?? string.Empty); }
        }

        public static TimeSpan ConnectionLifetime
        {
            get { return ApplicationSettings.DefaultConnectionLifetime; }
        }

        /// <summary>
        /// The lifetime an XML duration names; an empty or unreadable one gives the default lifetime.
        /// </summary>
        public static TimeSpan ToLifetime(string duration)
        {
            try
            {
                // For example, "PT30M" gives 30 minutes and "P1D" gives one day; a null or empty
                // string skips parsing and takes the default.
                return string.IsNullOrEmpty(duration) ? ConnectionLifetime : XmlConvert.ToTimeSpan(duration);
            }
            catch (FormatException)
            {
                // Only FormatException is caught here; any other exception leaves the method.
                return ConnectionLifetime;
            }
        }
    }

    /// <summary>
    /// The configuration a connection takes when it is given none.
    /// </summary>
    public static class Services
    {
        public static CryptographicConfiguration DefaultConfiguration
        {
            get
            {
                // Builds a new object on each get, so changing the returned configuration does not
                // affect later defaults.
                return new CryptographicConfiguration { Prime = Context.Prime, Generator = Context.Generator, Hash = Context.HashAlgorithm, SymmetricAlgorithm = Context.SymmetricEncryptionAlgorithm };
            }
        }
    }

    /// <summary>
    /// The hash and ciphers of the V2 cryptographic configuration.
    /// </summary>
    public static class CryptographyExtensions
    {
        public static System.Security.Cryptography.HMAC GetHMACAlgorithm(this CryptographicHashAlgorithm algorithm, byte[] key)
        {
            // The enum's member name, for example "SHA256", selects the HMAC in Cypher, keyed with
            // the given bytes.
            return Cypher.CreateHmac(algorithm.ToString(), key);
        }

        public static string Encypher(this string clearText, byte[] key, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            return Cypher.EncryptText(algorithm.ToString(), key, initializationVector, clearText);
        }

        public static string Encypher(this string clearText, byte[] key, out byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // The out overloads draw a fresh IV for the algorithm and return it alongside the
            // result. The caller must send the IV along, as AuthenticationData does, because the
            // matching Decypher needs the same key and IV.
            initializationVector = Cypher.NewInitializationVector(algorithm.ToString());
            return Cypher.EncryptText(algorithm.ToString(), key, initializationVector, clearText);
        }

        public static byte[] Encypher(this byte[] clearData, byte[] key, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            return Cypher.Encrypt(algorithm.ToString(), key, initializationVector, clearData);
        }

        public static byte[] Encypher(this byte[] clearData, byte[] key, out byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            initializationVector = Cypher.NewInitializationVector(algorithm.ToString());
            return Cypher.Encrypt(algorithm.ToString(), key, initializationVector, clearData);
        }

        public static string Decypher(this string cypherText, byte[] key, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // Decryption needs the key, IV and algorithm used at encryption; any other combination
            // will not give back the clear text.
            return Cypher.DecryptText(algorithm.ToString(), key, initializationVector, cypherText);
        }

        public static byte[] Decypher(this byte[] cypherData, byte[] key, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            return Cypher.Decrypt(algorithm.ToString(), key, initializationVector, cypherData);
        }
    }
}
