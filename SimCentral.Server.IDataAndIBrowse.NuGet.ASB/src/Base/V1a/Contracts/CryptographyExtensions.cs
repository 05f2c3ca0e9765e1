using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SimCentral
{
    namespace Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
    {
        // ReSharper disable UnusedMember.Global
        // ReSharper disable UnusedMemberInSuper.Global
        public static class CryptographyExtensions
        {
            //
            // Uses symmetricKey to convert the data from clear text to cypher text
            // Uses the algorithm specificed and base64 encodes the  cypher text
            //
            #region Algorithm Helpers

            /// <summary>
            /// CryptographyExtensions.GetHMACAlgorithm(.) Determines the HMAC mechanism based on provide symmetric key
            /// and keyndexed algorithm
            /// </summary>
            /// <param name="algorithm">CryptographicAlgorithm</param>
            /// <param name="symmetricKey">byte[]</param>
            public static HMAC GetHMACAlgorithm(CryptographicHashAlgorithm algorithm, byte[] symmetricKey)
            {
                // The caller owns the returned HMAC and must dispose it. Any other value of the
                // enum throws instead of returning null.
                var result = null as HMAC;
                byte[] tempKey;

                switch (algorithm)
                {
                    case CryptographicHashAlgorithm.SHA256:
                        //
                        // Accomodate Algorithms requirements: keysize = [block-size ... block-size]
                        // where block size = bits to bytes (512 bits/8) for: SHA-1,SHA-256
                        // where block size = bits to bytes (1024 bits/8) for: SHA-512
                        // reference: https://en.wikipedia.org/wiki/Secure_Hash_Algorithm
                        //
                        tempKey = CheckKeyLength(symmetricKey, 64*8, 64*8);
                        result = new HMACSHA256(tempKey);
                        break;

                    case CryptographicHashAlgorithm.SHA384:
                        //
                        // Accomodate Algorithms requirements: keysize =[128 ... 128?
                        // where block size = bits to bytes (1024 bits/8) for: SHA-384
                        // reference: https://en.wikipedia.org/wiki/Secure_Hash_Algorithm
                        //
                        tempKey = CheckKeyLength(symmetricKey, 128*8, 128*8);
                        result = new HMACSHA384(tempKey);
                        break;

                    case CryptographicHashAlgorithm.SHA512:
                        //
                        // Accomodate Algorithms requirements: keysize = [block-size ... block-size]
                        // where block size = bits to bytes (1024 bits/8) for: SHA-512
                        // reference: https://en.wikipedia.org/wiki/Secure_Hash_Algorithm
                        //
                        tempKey = CheckKeyLength(symmetricKey, 128*8, 128*8);
                        result = new HMACSHA512(tempKey);
                        break;

                    default:
                        //
                        // Deprecated - since low security
                        // NB: particularly true of: MD5/Sha-1/Rinjindael
                        // 
                        throw new NotImplementedException("Deprecated as low security");
                }

                return result;
            }

            /// <summary>
            /// CryptographyExtensions.GetSymmetricAlgorithm(.) Determines the symmetric algorithm based on the provided algorithm
            /// </summary>
            /// <param name="algorithm">SymmetricEncryptionAlgorithm</param>
            public static SymmetricAlgorithm GetSymmetricAlgorithm(SymmetricEncryptionAlgorithm algorithm)
            {
                // Rijndael is served by AES, so data written under either value reads back under
                // the other. The caller owns and disposes the instance.
                var result = null as SymmetricAlgorithm;

                if ((algorithm == SymmetricEncryptionAlgorithm.Aes) ||
                    (algorithm == SymmetricEncryptionAlgorithm.Rijndael))

                {
                    result = Aes.Create();
                }
                else
                {
                    throw new NotImplementedException("Deprecated as low security");
                }

                return result;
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
            /// CryptographyExtensions.CheckKeyLength(.) Determines the portion of the provided symmetric key
            /// utilized based on hash indexed algorithm
            /// </summary>
            /// <param name="symmetricKey">byte[]</param>
            /// <param name="minimumKeyLength">int</param>
            /// <param name="maximumKeyLength">int</param>
            /// where algorithm derived symmetric key lenth is [ minimum ... maximum]
            public static byte[] CheckKeyLength(byte[] symmetricKey, int minimumKeyLength, int maximumKeyLength)
            {
                // Within range the caller's own array is returned, not a copy, so later changes to
                // it show through in the result. A null key comes back as null.
                var result = symmetricKey;
                //
                // The algorithms do not allow symmetric keys larger than N bits
                // Match the result key to the size of the hashed key indexed algorithm:
                // a) see the:algorithm's key min/max property for more detail
                //
                var minimumKeyBytes = (minimumKeyLength/8);
                var maximumKeyBytes = (maximumKeyLength/8);

                if (symmetricKey != null)
                {
                    // Keys that are too long are cropped to their leading bytes. For example, a 40
                    // byte key used for AES keeps only its first 32 bytes.
                    if (symmetricKey.Length > maximumKeyBytes)
                    {
                        //
                        // And crop it appropriately
                        //
                        result = new byte[maximumKeyBytes];

                        for (int index = 0; index < maximumKeyBytes; index++)
                        {
                            result[index] = symmetricKey[index];
                        }
                    }
                    else
                    {
                        // Keys that are too short are padded at the end with zero bytes. For
                        // example, a 10 byte key used for AES becomes those 10 bytes followed by 6
                        // zeros.
                        if (symmetricKey.Length < minimumKeyBytes)
                        {
                            //
                            // The algorithms therefore requires symmetric keys smaller than N bytes
                            // Widen it appropriately with 0's
                            //
                            result = new byte[minimumKeyBytes];

                            for (int index = 0; index < minimumKeyBytes; index++)
                            {
                                if (index < symmetricKey.Length)
                                {
                                    result[index] = symmetricKey[index];
                                }
                                else
                                {
                                    result[index] = 0;
                                }
                            }
                        }
                    }
                }

                return result;
            }

            #endregion

            #region Encrypt

            /// <summary>
            /// CryptographyExtensions.Encypher(.) Encypher a string into a cypher in-memory at
            /// runtime with specified algorithm ... outputs a Base64 encoded string
            /// </summary>
            /// <param name="clearText">string</param>
            /// <param name="symmetricKey">byte[]</param>
            /// <param name="initializationVector">byte[]</param>
            /// <param name="algorithm">SymmetricEncryptionAlgorithm</param>
            public static string Encypher
            (
                this string clearText,
                byte[] symmetricKey,
                byte[] initializationVector,
                SymmetricEncryptionAlgorithm algorithm
            )
            {
                // A null string throws here. Text is always taken as UTF-8, and Decypher reads it
                // back the same way.
                var clearData = Encoding.UTF8.GetBytes(clearText);
                var result = Encypher(clearData, symmetricKey, initializationVector, algorithm)
                    .FromByteArrayToBase64(); // output: Base64 format
                return result;
            }

            /// <summary>
            /// CryptographyExtensions.Encypher(.) Encypher a string into a cypher in-memory at
            /// runtime with specified algorithm ... outputs a Base64 encoded string
            /// </summary>
            /// <param name="clearText">string</param>
            /// <param name="symmetricKey">byte[]</param>
            /// <param name="initializationVector">byte[]</param>
            /// <param name="algorithm">SymmetricEncryptionAlgorithm</param>
            public static string Encypher
            (
                this string clearText,
                byte[] symmetricKey,
                out byte[] initializationVector,
                SymmetricEncryptionAlgorithm algorithm
            )
            {
                // The out parameter must be assigned before the call so that every path leaves it
                // defined.
                initializationVector = null;
                var clearData = Encoding.UTF8.GetBytes(clearText);
                byte[] tempVector = null;
                var result = Encypher(clearData, symmetricKey, out tempVector, algorithm)
                    .FromByteArrayToBase64(); // output: Base64 format

                // The vector is passed back only after encryption has finished, so on an exception
                // the out value stays null.
                initializationVector = tempVector;

                return result;
            }

            /// <summary>
            /// CryptographyExtensions.Encypher(.) Encypher a byte array into a cypher array in-memory at
            /// runtime with specified algorithm
            /// </summary>
            /// <param name="clearData">byte[]</param>
            /// <param name="symmetricKey">byte[]</param>
            /// <param name="initializationVector">byte[]</param>
            /// <param name="algorithm">SymmetricEncryptionAlgorithm</param>
            public static byte[] Encypher
            (
                this byte[] clearData,
                byte[] symmetricKey,
                byte[] initializationVector,
                SymmetricEncryptionAlgorithm algorithm
            )
            {
                var result = null as byte[];

                // A null input skips all work and the method returns null. Empty input still
                // yields one full padding block.
                if (clearData != null)
                {
                    using (var symmetricAlgorithm = GetSymmetricAlgorithm(algorithm))
                    {
                        //
                        // Accomodate Algorithms requirements: keysize = [min ... max]
                        //
                        // The key must be set before CreateEncryptor, because the transform takes
                        // the key and IV as they are at that moment. A null key stays null here,
                        // and the Key setter rejects it.
                        symmetricAlgorithm.Key = FitKeyToCipher(symmetricAlgorithm, symmetricKey);
                        // The same key and IV must be given to Decypher. AES needs a 16 byte IV;
                        // any other length is rejected by the setter.
                        symmetricAlgorithm.IV = initializationVector;

                        using (var cryptoTransform = symmetricAlgorithm.CreateEncryptor())
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                //
                                // Encrypt data using CryptoStream
                                //	
                                using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                                {
                                    cryptoStream.Write(clearData, 0, clearData.Length);
                                    // Closing flushes the final padded block into memoryStream. If
                                    // ToArray ran before this, the last block would be missing.
                                    // With the default padding, 5 clear bytes give 16 cipher bytes
                                    // and 16 clear bytes give 32.
                                    cryptoStream.Close();
                                }

                                // Read after the CryptoStream is closed, so the buffer holds the
                                // whole cipher text.
                                result = memoryStream.ToArray();
                            }
                        }
                    }
                }

                return result;
            }

            /// <summary>
            /// CryptographyExtensions.Encypher(.) Encypher a byte array into a cypher array in-memory at
            /// runtime with specified algorithm
            /// </summary>
            /// <param name="clearData">byte[]</param>
            /// <param name="symmetricKey">byte[]</param>
            /// <param name="initializationVector">byte[]</param>
            /// <param name="algorithm">SymmetricEncryptionAlgorithm</param>
            public static byte[] Encypher
            (
                this byte[] clearData,
                byte[] symmetricKey,
                out byte[] initializationVector,
                SymmetricEncryptionAlgorithm algorithm
            )
            {
                var result = null as byte[];
                initializationVector = null;

                // A null input returns null, and the out vector stays null as well.
                if (clearData != null)
                {
                    using (var symmetricAlgorithm = GetSymmetricAlgorithm(algorithm))
                    {
                        //
                        // Accomodate Algorithms requirements: keysize = [min ... max]
                        //
                        symmetricAlgorithm.Key = FitKeyToCipher(symmetricAlgorithm, symmetricKey);
                        // Reading IV without setting it yields the freshly generated random one.
                        // It has to be read after the key is set but before CreateEncryptor, and
                        // the caller must keep it to decrypt.
                        initializationVector = symmetricAlgorithm.IV;

                        using (var cryptoTransform = symmetricAlgorithm.CreateEncryptor())
                        {
                            using (var memoryStream = new MemoryStream())
                            {
                                //
                                // Encrypt data using CryptoStream
                                //	
                                using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
                                {
                                    cryptoStream.Write(clearData, 0, clearData.Length);
                                    // Closing flushes the final padded block. It must happen
                                    // before ToArray, or the output is one block short.
                                    cryptoStream.Close();
                                }

                                // Read after the CryptoStream is closed, so the buffer holds the
                                // whole cipher text.
                                result = memoryStream.ToArray();
                            }
                        }
                    }
                }

                return result;
            }

            #endregion

            #region Decrypt

            /// <summary>
            /// CryptographyExtensions.Decypher(.) Decypher a Base64 encoded string cypher into a string in-memory at
            /// runtime with specified algorithm
            /// </summary>
            /// <param name="cypherText">string</param>
            /// <param name="symmetricKey">byte[]</param>
            /// <param name="initializationVector">byte[]</param>
            /// <param name="algorithm">SymmetricEncryptionAlgorithm</param>
            public static string Decypher
            (
                this string cypherText,
                byte[] symmetricKey,
                byte[] initializationVector,
                SymmetricEncryptionAlgorithm algorithm
            )
            {
                var cypherData = cypherText.FromBase64ToByteArray();
                var clearData = Decypher(cypherData, symmetricKey, initializationVector, algorithm);
                // The bytes are decoded as UTF-8 to mirror the string Encypher overloads.
                var result = Encoding.UTF8.GetString(clearData);
                return result;
            }

            /// <summary>
            /// CryptographyExtensions.Decypher(.) Decypher a cypher array into a clear text array in-memory at
            /// runtime with specified algorithm
            /// </summary>
            /// <param name="cypherData">byte[]</param>
            /// <param name="symmetricKey">byte[]</param>
            /// <param name="initializationVector">byte[]</param>
            /// <param name="algorithm">SymmetricEncryptionAlgorithm</param>
            public static byte[] Decypher
            (
                this byte[] cypherData,
                byte[] symmetricKey,
                byte[] initializationVector,
                SymmetricEncryptionAlgorithm algorithm
            )
            {
                var result = null as byte[];

                // Unlike Encypher, there is no null guard here, so null cypher data fails when the
                // MemoryStream is built.
                using (var symmetricAlgorithm = GetSymmetricAlgorithm(algorithm))
                {
                    //
                    // Accomodate Algorithms requirements: keysize = [min ... max]
                    //
                    symmetricAlgorithm.Key = FitKeyToCipher(symmetricAlgorithm, symmetricKey);
                    // The key and IV must match those used to encrypt. A mismatch usually surfaces
                    // as a CryptographicException during reading, when the padding is checked.
                    symmetricAlgorithm.IV = initializationVector;

                    using (var cryptoTransform = symmetricAlgorithm.CreateDecryptor())
                    {
                        // Create the streams used for decryption.
                        using (var memoryStream = new MemoryStream(cypherData))
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Read))
                            {
                                using (var outputStream = new MemoryStream())
                                {
                                    // Reading to the end is what strips the padding, so the output
                                    // length equals the original clear data length.
                                    cryptoStream.CopyTo(outputStream);
                                    result = outputStream.ToArray();
                                }
                            }
                        }
                    }
                }

                return result;
            }

            #endregion
        }
        // ReSharper restore UnusedMemberInSuper.Global
        // ReSharper restore UnusedMember.Global
    }
}
