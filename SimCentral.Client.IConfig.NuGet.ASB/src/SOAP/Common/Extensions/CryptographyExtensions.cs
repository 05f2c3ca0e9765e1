/*
 * Builds HMAC and symmetric cipher objects from the configuration enums and wraps symmetric
 * encryption and decryption of byte arrays and Base64 strings. Before it reaches the cipher, a raw
 * key is fitted to a usable length. CheckKeyLength truncates or zero-pads it, and GetLegalKey
 * applies that against the algorithm's first LegalKeySizes entry. One pair of Encypher overloads
 * takes the caller's IV; the other pair hands back the IV the cipher generated. Decypher needs
 * that same key, IV and algorithm to reverse the result. SymmetricAlgorithm.None passes data
 * through unchanged in both directions.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using SimCentral.Client.IConfig.NuGet.ASB.Common.Extensions;
using HashAlgorithm = SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration.HashAlgorithm;
using SymmetricAlgorithm = SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration.SymmetricAlgorithm;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Extensions
{
    public static class CryptographyExtensions
    {
        /// <summary>
        /// Key lengths are passed in bits and CheckKeyLength divides by 8, so SHA256 gets exactly
        /// a 64 byte key and SHA384/SHA512 exactly 128 bytes, their block sizes. Any other enum
        /// value throws rather than falling back.
        /// </summary>
        public static HMAC GetHMACAlgorithm(HashAlgorithm algorithm, byte[] symmetricKey)
        {
            var hmac = default(HMAC);

            byte[] key;

            switch (algorithm)
            {
                case HashAlgorithm.SHA256:
                    key = CheckKeyLength(symmetricKey, 64 * 8, 64 * 8);
                    hmac = new HMACSHA256(key);
                    break;

                case HashAlgorithm.SHA384:
                    key = CheckKeyLength(symmetricKey, 128 * 8, 128 * 8);
                    hmac = new HMACSHA384(key);
                    break;

                case HashAlgorithm.SHA512:
                    key = CheckKeyLength(symmetricKey, 128 * 8, 128 * 8);
                    hmac = new HMACSHA512(key);
                    break;

                default:
                    throw new NotImplementedException("Deprecated as low security");
            }

            return hmac;
        }

        /// <summary>
        /// Only AES yields an instance and every other value throws, None included, so each caller
        /// that accepts None branches on it before calling here.
        /// </summary>
        public static System.Security.Cryptography.SymmetricAlgorithm GetSymmetricAlgorithm(SymmetricAlgorithm algorithm)
        {
            var encryptionAlgorithm = default(System.Security.Cryptography.SymmetricAlgorithm);

            if (algorithm == SymmetricAlgorithm.AES)
            {
                encryptionAlgorithm = Aes.Create();
            }
            else
            {
                throw new NotImplementedException("Deprecated as low security");
            }

            return encryptionAlgorithm;
        }

        /// <summary>
        /// Fits the key to the first legal range, then steps upward in 8-bit increments from the
        /// key's length until ValidKeySize accepts a size, and fits the key to that size. With AES
        /// (128 to 256 bits, skip 64), a 20-byte key is 160 bits: 160, 168, 176 and 184 are
        /// rejected, 192 is accepted, so the result is 24 bytes with four trailing zeros.
        /// </summary>
        private static byte[] GetLegalKey(System.Security.Cryptography.SymmetricAlgorithm encryptionAlgorithm, byte[] symmetricKey)
        {
            var keySizes = encryptionAlgorithm.LegalKeySizes;
            var key = CheckKeyLength(symmetricKey, keySizes[0].MinSize, keySizes[0].MaxSize);
            if (key != null)
            {
                // Starting at the key's own length means a key that is already a valid size
                // returns at the first check; a null key skips the loop and comes back as null.
                for (var bits = key.Length * 8; bits <= keySizes[0].MaxSize; bits += 8)
                {
                    if (encryptionAlgorithm.ValidKeySize(bits))
                    {
                        return CheckKeyLength(key, bits, bits);
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Lengths arrive in bits and are integer-divided to bytes. A longer key keeps only its
        /// leading maximumBytes bytes, and a shorter one is copied into a new array of minimumBytes
        /// whose tail stays zero. A key already in range, or a null key, is returned as the same
        /// reference. With 128 and 256 bits, a 40-byte key becomes its first 32 bytes and a 10-byte
        /// key gains 6 zero bytes.
        /// </summary>
        public static byte[] CheckKeyLength(byte[] symmetricKey, int minimumKeyLength, int maximumKeyLength)
        {
            var result = symmetricKey;

            var minimumBytes = minimumKeyLength / 8;
            var maximumBytes = maximumKeyLength / 8;

            if (symmetricKey != null)
            {
                if (symmetricKey.Length > maximumBytes)
                {
                    result = new byte[maximumBytes];
                    for (var i = 0; i < maximumBytes; ++i)
                    {
                        result[i] = symmetricKey[i];
                    }
                }
                else if (symmetricKey.Length < minimumBytes)
                {
                    result = new byte[minimumBytes];
                    for (var i = 0; i < minimumBytes; ++i)
                    {
                        if (i < symmetricKey.Length)
                        {
                            result[i] = symmetricKey[i];
                        }
                        else
                        {
                            result[i] = 0;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// UTF-8 encodes the text and Base64-encodes the cipher bytes, so Decypher(string) reverses
        /// it given the same key, IV and algorithm.
        /// </summary>
        public static string Encypher(this string clearText, byte[] symmetricKey, byte[] initializationVector, SymmetricAlgorithm algorithm)
        {
            var by = System.Text.Encoding.UTF8.GetBytes(clearText);
            return DataExtensions.FromByteArrayToBase64(Encypher(by, symmetricKey, initializationVector, algorithm));
        }

        /// <summary>
        /// The IV produced by the byte overload is passed out; the caller must store it alongside
        /// the Base64 text, because decryption cannot succeed without it.
        /// </summary>
        public static string Encypher(this string clearText, byte[] symmetricKey, out byte[] initializationVector, SymmetricAlgorithm algorithm)
        {
            initializationVector = null;

            var by = System.Text.Encoding.UTF8.GetBytes(clearText);
            var cypherText = Encypher(by, symmetricKey, out var localInitializationVector, algorithm);

            initializationVector = localInitializationVector;

            return DataExtensions.FromByteArrayToBase64(cypherText);
        }

        /// <summary>
        /// Null input returns null without touching the key or IV. The caller's IV is assigned
        /// directly, so it must match the cipher's block size, 16 bytes for AES.
        /// </summary>
        public static byte[] Encypher(this byte[] clearData, byte[] symmetricKey, byte[] initializationVector, SymmetricAlgorithm algorithm)
        {
            var result = default(byte[]);

            if (clearData != null)
            {
                switch(algorithm)
                {
                    case SymmetricAlgorithm.None://clear text
                        {
                            result = clearData;
                        }
                        break;

                    default:
                        {
                            using (var encryptionAlgorithm = GetSymmetricAlgorithm(algorithm))
                            {
                                //set key
                                encryptionAlgorithm.Key = GetLegalKey(encryptionAlgorithm, symmetricKey);

                                //set iv
                                encryptionAlgorithm.IV = initializationVector;
                                
                                using (var encryptor = encryptionAlgorithm.CreateEncryptor())
                                {
                                    using (var memoryStream = new MemoryStream())
                                    {
                                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                                        {
                                            cryptoStream.Write(clearData, 0, clearData.Length);
                                            // Closing the CryptoStream writes the final padded
                                            // block into memoryStream; ToArray still works on the
                                            // MemoryStream after it is closed along with the
                                            // CryptoStream.
                                            cryptoStream.Close();
                                        }

                                        result = memoryStream.ToArray();
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Rather than taking an IV, this overload reads the one the new AES instance generates, so
        /// each call encrypts under a fresh random IV that the caller receives through the out
        /// parameter.
        /// </summary>
        public static byte[] Encypher(this byte[] clearData, byte[] symmetricKey, out byte[] initializationVector, SymmetricAlgorithm algorithm)
        {
            var result = default(byte[]);

            initializationVector = null;

            if (clearData != null)
            {
                switch(algorithm)
                {
                    case SymmetricAlgorithm.None://clear text
                        {
                            result = clearData;
                            //this is just so the algorithm can know how to decipher it
                            initializationVector = new byte[1];
                        }
                        break;

                    default:
                        {
                            using (var encryptionAlgorithm = GetSymmetricAlgorithm(algorithm))
                            {
                                //set key
                                encryptionAlgorithm.Key = GetLegalKey(encryptionAlgorithm, symmetricKey);

                                // The IV is read after the key is set and before CreateEncryptor,
                                // which captures this same IV, so the returned value is the one
                                // the ciphertext was produced with.
                                initializationVector = encryptionAlgorithm.IV;

                                using (var encryptor = encryptionAlgorithm.CreateEncryptor())
                                {
                                    using (var memoryStream = new MemoryStream())
                                    {
                                        using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                                        {
                                            cryptoStream.Write(clearData, 0, clearData.Length);
                                            cryptoStream.Close();
                                        }

                                        result = memoryStream.ToArray();
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Reverses Encypher(string): Base64 decoding, then decryption, then UTF-8 decoding of the
        /// clear bytes.
        /// </summary>
        public static string Decypher(this string cypherText, byte[] symmetricKey, byte[] initializationVector, SymmetricAlgorithm algorithm)
        {
            var by = DataExtensions.FromBase64ToByteArray(cypherText);
            var clear = Decypher(by, symmetricKey, initializationVector, algorithm);

            return System.Text.Encoding.UTF8.GetString(clear);
        }

        /// <summary>
        /// For None the input array is returned as given. Otherwise the key passes through the same
        /// GetLegalKey fitting as in encryption, so the same raw key yields the same cipher key on
        /// both sides.
        /// </summary>
        public static byte[] Decypher(this byte[] cypherData, byte[] symmetricKey, byte[] initializationVector, SymmetricAlgorithm algorithm)
        {
            var result = default(byte[]);

            switch(algorithm)
            {
                case SymmetricAlgorithm.None: //clear text
                    {
                        result = cypherData;
                    }
                    break;

                default:
                    {
                        using (var encryptionAlgorithm = GetSymmetricAlgorithm(algorithm) )
                        {
                            //set key
                            encryptionAlgorithm.Key = GetLegalKey(encryptionAlgorithm, symmetricKey);
                            //set iv
                            encryptionAlgorithm.IV = initializationVector;

                            using (var decryptor = encryptionAlgorithm.CreateDecryptor())
                            {
                                using (var memoryStream = new MemoryStream(cypherData))
                                {
                                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                                    {
                                        using (var outputStream = new MemoryStream())
                                        {
                                            // CopyTo reads through the decryptor to the end of the
                                            // input, which removes the padding the encryptor
                                            // added, so the output has the original clear length.
                                            cryptoStream.CopyTo(outputStream);
                                            result = outputStream.ToArray();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

            return result;
        }
    }
}
