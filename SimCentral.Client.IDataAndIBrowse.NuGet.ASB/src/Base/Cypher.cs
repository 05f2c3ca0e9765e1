/*
 * Wraps the .NET hash and symmetric cipher factories so that callers pick an algorithm by its name
 * string and get back bytes or base64 text. Encrypt and Decrypt each build a fresh cipher through
 * Create, which fits the key to the cipher's size and sets the given initialization vector, then
 * run a single TransformFinalBlock. A value decrypts only with the same algorithm name, key and
 * initialization vector it was encrypted with, so the vector from NewInitializationVector has to
 * travel with the cipher text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base
{
    /// <summary>
    /// The hashes and ciphers the connections of every contract revision use, chosen by the name of
    /// the revision's enum member (SHA256, AES, ...). A key is cut or zero-padded to the largest
    /// size the cipher takes.
    /// </summary>
    internal static class Cypher
    {
        internal static HMAC CreateHmac(string algorithm, byte[] key)
        {
            // The name is prefixed, so "SHA256" asks the factory for "HMACSHA256"; an unknown name
            // yields null and is reported as NotSupportedException.
            HMAC hmac = HMAC.Create("HMAC" + algorithm);
            if (hmac == null)
            {
                throw new NotSupportedException(algorithm);
            }

            // A null key becomes an empty key. The caller owns and disposes the returned HMAC.
            hmac.Key = key ?? new byte[0];
            return hmac;
        }

        internal static byte[] Encrypt(string algorithm, byte[] key, byte[] initializationVector, byte[] clearData)
        {
            using (SymmetricAlgorithm cipher = Create(algorithm, key, initializationVector))
            using (ICryptoTransform transform = cipher.CreateEncryptor())
            {
                // With the cipher's default padding the output rounds up to whole blocks, for
                // example 5 clear bytes under AES give 16 cipher bytes.
                return transform.TransformFinalBlock(clearData, 0, clearData.Length);
            }
        }

        internal static byte[] Decrypt(string algorithm, byte[] key, byte[] initializationVector, byte[] cypherData)
        {
            using (SymmetricAlgorithm cipher = Create(algorithm, key, initializationVector))
            using (ICryptoTransform transform = cipher.CreateDecryptor())
            {
                return transform.TransformFinalBlock(cypherData, 0, cypherData.Length);
            }
        }

        /// <summary>
        /// A new initialization vector of the cipher's block size.
        /// </summary>
        internal static byte[] NewInitializationVector(string algorithm)
        {
            // The vector's length follows the cipher's block size, for example 16 bytes for AES.
            using (SymmetricAlgorithm cipher = SymmetricAlgorithm.Create(algorithm))
            {
                cipher.GenerateIV();
                return cipher.IV;
            }
        }

        internal static string EncryptText(string algorithm, byte[] key, byte[] initializationVector, string clearText)
        {
            return Convert.ToBase64String(Encrypt(algorithm, key, initializationVector, Encoding.UTF8.GetBytes(clearText)));
        }

        internal static string DecryptText(string algorithm, byte[] key, byte[] initializationVector, string cypherText)
        {
            // Reverses EncryptText: base64 to cipher bytes, decrypt, then UTF-8 to text.
            return Encoding.UTF8.GetString(Decrypt(algorithm, key, initializationVector, Convert.FromBase64String(cypherText)));
        }

        private static SymmetricAlgorithm Create(string algorithm, byte[] key, byte[] initializationVector)
        {
            SymmetricAlgorithm cipher = SymmetricAlgorithm.Create(algorithm);
            if (cipher == null)
            {
                throw new NotSupportedException(algorithm);
            }

            // The fitted key has the largest legal size: for AES 256 bits, so a 20-byte key fills
            // the first 20 of 32 bytes and the rest stay zero.
            var fitted = new byte[cipher.LegalKeySizes[0].MaxSize / 8];
            Buffer.BlockCopy(key, 0, fitted, 0, Math.Min(key.Length, fitted.Length));
            cipher.Key = fitted;
            cipher.IV = initializationVector;
            return cipher;
        }
    }
}
