using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// An internal class to encapsulate shared cryptographic logic among the service library's data contract types and to aid with configuring the cryptography routines, in addition to the native .NET cryptography class library
    /// </summary>
    public static class CryptographyExtensions
    {
        /// <summary>
        /// Get an instance of the specified hashed-based message authentication code (HMAC) hash algorithm
        /// </summary>
        /// <param name="algorithm">The HMAC hash algorithm instance to get for use in cryptographic operations</param>
        /// <param name="symmetricKey">The key to use with the HashAlgorithm object to verify</param>
        /// <returns>The HashAlgorithm instance</returns>
        /// <exception cref="NotImplementedException">Thrown if the HashAlgorithm specified is not supported</exception>
        public static HMAC GetHMACAlgorithm(CryptographicHashAlgorithm algorithm, byte[] symmetricKey)
        {
            // The caller owns the returned HMAC and should dispose it.
            HMAC hash = null;
            byte[] symmetricKeyBytes;
            switch (algorithm)
            {
                case CryptographicHashAlgorithm.SHA256:
                    // CheckKeyLength takes bits, so 64 here means at least 8 bytes. A longer key
                    // is kept whole, and a 5-byte key gets 3 zero bytes appended.
                    symmetricKeyBytes = CheckKeyLength(symmetricKey, 64, int.MaxValue);
                    hash = new HMACSHA256(symmetricKeyBytes);
                    break;
                case CryptographicHashAlgorithm.SHA384:
                    // 128 bits gives at least a 16-byte key for both SHA384 and SHA512.
                    symmetricKeyBytes = CheckKeyLength(symmetricKey, 128, int.MaxValue);
                    hash = new HMACSHA384(symmetricKeyBytes);
                    break;
                case CryptographicHashAlgorithm.SHA512:
                    symmetricKeyBytes = CheckKeyLength(symmetricKey, 128, int.MaxValue);
                    hash = new HMACSHA512(symmetricKeyBytes);
                    break;
                default:
                    // Any other enum value, including ones added later, throws here.
                    throw new NotImplementedException("Deprecated as low security");
            }

            return hash;
        }

        /// <summary>
        /// Get an instance of the specified symmetric encryption/decryption type
        /// </summary>
        /// <param name="algorithm">The symmetric encryption algorithm instance to get for use in cryptographic operations</param>
        /// <returns>The SymmetricAlgorithm instance</returns>
        /// <exception cref="NotImplementedException">Thrown if the algorithm specified is not supported</exception>
        public static SymmetricAlgorithm GetSymmetricAlgorithm(SymmetricEncryptionAlgorithm algorithm)
        {
            SymmetricAlgorithm symmetricAlgorithm = null;
            // Both values map to AES, so data encrypted under either name decrypts under the
            // other.
            if (algorithm == SymmetricEncryptionAlgorithm.AES || algorithm == SymmetricEncryptionAlgorithm.Rijndael)
            {
                symmetricAlgorithm = Aes.Create();
            }
            else {
                throw new NotImplementedException("Deprecated as low security");
            }

            return symmetricAlgorithm;
        }

        private static byte[] FitKeyToCipher(SymmetricAlgorithm symmetricAlgorithm, byte[] symmetricKey)
        {
            var keyLimits = symmetricAlgorithm.LegalKeySizes;
            byte[] result = CheckKeyLength(symmetricKey, keyLimits[0].MinSize, keyLimits[0].MaxSize);
            if (result != null && !symmetricAlgorithm.ValidKeySize(result.Length * 8))
            {
                // A key within the limits but not of a legal size is padded at the end with zero
                // bytes up to the largest legal size, as the client's cipher does.
                result = CheckKeyLength(result, keyLimits[0].MaxSize, keyLimits[0].MaxSize);
            }

            return result;
        }

        /// <summary>
        /// Checks the symmetric key bytes to ensure that they match the specified bit length for the symmetric encryption/decryption algorithm
        /// </summary>
        /// <param name="symmetricKey">The symmetric key bytes to validate</param>
        /// <param name="minimumKeyLength">The minimum key length in bits</param>
        /// <param name="maximumKeyLength">The maximum key length in bits</param>
        /// <returns>Resultant byte length for the key</returns>
        public static byte[] CheckKeyLength(byte[] symmetricKey, int minimumKeyLength, int maximumKeyLength)
        {
            byte[] symmetricKeyToReturn = symmetricKey;
            int minimumLength = minimumKeyLength / 8;
            int maximumLength = maximumKeyLength / 8;

            // A null key is returned as null. A key already within range is returned as the same
            // array, not a copy.
            if (symmetricKey != null)
            {
                // Over-long keys keep their leading bytes and drop the rest, so keys that differ
                // only after the limit act the same.
                if (symmetricKey.Length > maximumLength)
                {
                    symmetricKeyToReturn = new byte[maximumLength];
                    for (int i = 0; i < maximumLength; i++)
                    {
                        symmetricKeyToReturn[i] = symmetricKey[i];
                    }
                } else if (symmetricKey.Length < minimumLength)
                {
                    // Short keys are padded at the end with zero bytes up to the minimum length.
                    symmetricKeyToReturn = new byte[minimumLength];
                    for (int i = 0; i < minimumLength; i++)
                    {
                        if (i < symmetricKey.Length)
                        {
                            symmetricKeyToReturn[i] = symmetricKey[i];
                        }
                        else
                        {
                            symmetricKeyToReturn[i] = 0;
                        }
                    }
                }
            }

            return symmetricKeyToReturn;
        }

        /// <summary>
        /// Encrypt the specified clear text according to the specified symmetric encryption/decryption mode
        /// </summary>
        /// <param name="clearText">The clear text data</param>
        /// <param name="symmetricKey">The symmetric encryption/decryption key bytes</param>
        /// <param name="initializationVector">The initialization vector</param>
        /// <param name="algorithm">The algorithm type to use for the encryption</param>
        /// <returns>A base-64 encoded string containing the cypher text, if encryption succeeds</returns>
        public static string Encypher(this string clearText, byte[] symmetricKey, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // Encoding.GetBytes throws ArgumentNullException for null, so this overload does not
            // return null for null input.
            byte[] clearData = Encoding.UTF8.GetBytes(clearText);
            return clearData.Encypher(symmetricKey, initializationVector, algorithm).FromByteArrayToBase64();
        }

        /// <summary>
        /// Encrypt the specified clear text according to the specified symmetric encryption/decryption mode
        /// </summary>
        /// <param name="clearText">The clear text data</param>
        /// <param name="symmetricKey">The symmetric encryption/decryption key bytes</param>
        /// <param name="initializationVector">The automatically generated IV by the Aes provider that is specific to this transaction, returned to the caller</param>
        /// <param name="algorithm">The algorithm type to use for the encryption</param>
        /// <returns>A base-64 encoded string containing the cypher text, if encryption succeeds</returns>
        public static string Encypher(this string clearText, byte[] symmetricKey, out byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            initializationVector = null;
            byte[] clearData = Encoding.UTF8.GetBytes(clearText);
            byte[] IV;
            byte[] cypherText = clearData.Encypher(symmetricKey, out IV, algorithm);
            // The IV is random per call. The caller must store it with the cypher text, or
            // decryption is impossible.
            initializationVector = IV;
            return cypherText.FromByteArrayToBase64();
        }

        /// <summary>
        /// Encrypt the specified clear text according to the specified symmetric encryption/decryption mode
        /// </summary>
        /// <param name="clearData">The clear text data</param>
        /// <param name="symmetricKey">The symmetric encryption/decryption key bytes</param>
        /// <param name="initializationVector">The initialization vector</param>
        /// <param name="algorithm">The algorithm type to use for the encryption</param>
        /// <returns>A byte array containing the cypher data, if encryption succeeds</returns>
        public static byte[] Encypher(this byte[] clearData, byte[] symmetricKey, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            byte[] cypherData = null;
            // Null clear data returns null without checking the key, IV or algorithm. Empty data
            // still produces one padding block.
            if (clearData != null)
            {
                using (SymmetricAlgorithm encryptionAlgorithm = GetSymmetricAlgorithm(algorithm))
                {
                    // AES reports one legal range, 128 to 256 bits in 64-bit steps, so the key
                    // becomes 16 to 32 bytes. Lengths such as 20 bytes are padded with zero
                    // bytes up to the largest legal size (32 bytes).
                    encryptionAlgorithm.Key = FitKeyToCipher(encryptionAlgorithm, symmetricKey);
                    // The AES IV must be 16 bytes, and the setter throws for null or any other
                    // length. Reusing an IV with the same key makes equal clear text give equal
                    // cypher text.
                    encryptionAlgorithm.IV = initializationVector;
                    using (ICryptoTransform encryptor = encryptionAlgorithm.CreateEncryptor())
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(clearData, 0, clearData.Length);
                                // Closing flushes the final padded block into the memory stream,
                                // and reading the stream before this would miss it. With the
                                // default CBC mode and PKCS7 padding, both 16 and 20 bytes of
                                // clear data give 32 bytes of cypher data.
                                cryptoStream.Close();
                            }

                            cypherData = memoryStream.ToArray();
                        }
                    }
                }
            }

            return cypherData;
        }

        /// <summary>
        /// Encrypt the specified clear text according to the specified symmetric encryption/decryption mode
        /// </summary>
        /// <param name="clearData">The clear text data</param>
        /// <param name="symmetricKey">The symmetric encryption/decryption key bytes</param>
        /// <param name="initializationVector">The automatically generated IV by the Aes provider that is specific to this transaction, returned to the caller</param>
        /// <param name="algorithm">The algorithm type to use for the encryption</param>
        /// <returns>A byte array containing the cypher data, if encryption succeeds</returns>
        public static byte[] Encypher(this byte[] clearData, byte[] symmetricKey, out byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            byte[] cypherData = null;
            initializationVector = null;
            if (clearData != null)
            {
                using (SymmetricAlgorithm encryptionAlgorithm = GetSymmetricAlgorithm(algorithm))
                {
                    encryptionAlgorithm.Key = FitKeyToCipher(encryptionAlgorithm, symmetricKey);
                    // Aes creates a random IV when none is set. Reading it here captures the value
                    // CreateEncryptor will use.
                    initializationVector = encryptionAlgorithm.IV;
                    using (ICryptoTransform encryptor = encryptionAlgorithm.CreateEncryptor())
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(clearData, 0, clearData.Length);
                                cryptoStream.Close();
                            }

                            cypherData = memoryStream.ToArray();
                        }
                    }
                }
            }

            return cypherData;
        }


        /// <summary>
        /// Attempt to decrypt the specified cypher text according to the specified symmetric encryption/decryption mode
        /// </summary>
        /// <param name="cypherText">The cypher text data</param>
        /// <param name="symmetricKey">The symmetric encryption/decryption key bytes</param>
        /// <param name="initializationVector">The initialization vector used for the encryption</param>
        /// <param name="algorithm">The algorithm type to use for the decryption</param>
        /// <returns>A clear text string, if decryption succeeds</returns>
        public static string Decypher(this string cypherText, byte[] symmetricKey, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // The text is decoded back to bytes before decryption, so it must be in the form the
            // string Encypher overloads return.
            byte[] cypherData = cypherText.FromBase64ToByteArray();
            byte[] clearData = cypherData.Decypher(symmetricKey, initializationVector, algorithm);
            // Clear data is read as UTF-8 to match the string Encypher overloads.
            return Encoding.UTF8.GetString(clearData);
        }

        /// <summary>
        /// Attempt to decrypt the specified cypher text according to the specified symmetric encryption/decryption mode
        /// </summary>
        /// <param name="cypherData">The cypher text data</param>
        /// <param name="symmetricKey">The symmetric encryption/decryption key bytes</param>
        /// <param name="initializationVector">The initialization vector used for the encryption</param>
        /// <param name="algorithm">The algorithm type to use for the decryption</param>
        /// <returns>A byte array of clear data, if decryption succeeds</returns>
        public static byte[] Decypher(this byte[] cypherData, byte[] symmetricKey, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // A null cypherData makes the MemoryStream constructor below throw
            // ArgumentNullException.
            byte[] clearData = null;
            using (SymmetricAlgorithm encryptionAlgorithm = GetSymmetricAlgorithm(algorithm))
            {
                // The key is adjusted exactly as during encryption, so the same input key bytes
                // yield the same AES key.
                encryptionAlgorithm.Key = FitKeyToCipher(encryptionAlgorithm, symmetricKey);
                encryptionAlgorithm.IV = initializationVector;
                using (ICryptoTransform decryptor = encryptionAlgorithm.CreateDecryptor())
                {
                    using (MemoryStream memoryStream = new MemoryStream(cypherData))
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                        {
                            using (MemoryStream memoryStream1 = new MemoryStream())
                            {
                                // A wrong key usually ends in a CryptographicException over bad
                                // padding. A wrong IV in CBC mode corrupts only the first 16 bytes
                                // of output and raises nothing.
                                cryptoStream.CopyTo(memoryStream1);
                                clearData = memoryStream1.ToArray();
                                // Returning inside the using blocks still disposes every stream
                                // and the algorithm.
                                return clearData;
                            }
                        }
                    }
                }
            }
        }
    }
}
