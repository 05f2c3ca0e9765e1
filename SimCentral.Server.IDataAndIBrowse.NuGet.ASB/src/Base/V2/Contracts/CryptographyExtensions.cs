/*
 * Symmetric encryption and HMAC helpers: string and byte-array extension methods encrypt or
 * decrypt with AES, and a factory builds a keyed HMAC. Each cipher path gets its algorithm from
 * GetSymmetricAlgorithm and passes the caller's raw key through FitKeyToCipher, which uses
 * CheckKeyLength to truncate or zero-pad it. Because of this, the same raw key gives the same
 * cipher key for both Encypher and Decypher. The string overloads wrap the byte overloads with
 * UTF-8 and Base64 conversion. The out-IV overloads return the IV the cipher supplied, which the
 * caller must keep for Decypher.
 */
using System.Runtime.CompilerServices;


using System.Security.Cryptography;


namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts
{
    public static class CryptographyExtensions
    {
        /// <summary>
        /// Builds a keyed HMAC for the chosen hash. The key is forced to 64 bytes for SHA256 and
        /// 128 bytes for SHA384 and SHA512, the block sizes of those hashes. For example, a 32-byte
        /// key for SHA256 is zero-padded to 64 bytes, and a 200-byte key for SHA512 is cut to its
        /// first 128. Any other algorithm value throws NotImplementedException.
        /// </summary>
        public static System.Security.Cryptography.HMAC GetHMACAlgorithm(CryptographicHashAlgorithm algorithm, byte[] symmetricKey)
        {
            System.Security.Cryptography.HMAC hmac = null;
            byte[] hmacKey;
            switch (algorithm)
            {
                case CryptographicHashAlgorithm.SHA256:
                    hmacKey = CheckKeyLength(symmetricKey, 64 * 8, 64 * 8);
                    hmac = new System.Security.Cryptography.HMACSHA256(hmacKey);
                    break;
                case CryptographicHashAlgorithm.SHA384:
                    hmacKey = CheckKeyLength(symmetricKey, 128 * 8, 128 * 8);
                    hmac = new System.Security.Cryptography.HMACSHA384(hmacKey);
                    break;
                case CryptographicHashAlgorithm.SHA512:
                    hmacKey = CheckKeyLength(symmetricKey, 128 * 8, 128 * 8);
                    hmac = new System.Security.Cryptography.HMACSHA512(hmacKey);
                    break;
                default:
                    throw new System.NotImplementedException("Deprecated as low security");
            }

            return hmac;
        }


        /// <summary>
        /// Rijndael and AES both resolve to the platform AES; any other value throws. The caller
        /// owns the returned instance and disposes it, as the Encypher and Decypher overloads do
        /// with using.
        /// </summary>
        public static System.Security.Cryptography.SymmetricAlgorithm GetSymmetricAlgorithm(SymmetricEncryptionAlgorithm algorithm)
        {
            System.Security.Cryptography.SymmetricAlgorithm result = null;
            if ((algorithm == SymmetricEncryptionAlgorithm.Rijndael) || (algorithm == SymmetricEncryptionAlgorithm.AES))
            {
                result = System.Security.Cryptography.Aes.Create();
            }
            else
            {
                throw new System.NotImplementedException("Deprecated as low security");
            }

            return result;
        }


        /// <summary>
        /// The limits are in bits and are turned into bytes by integer division. A null key, or one
        /// whose length is already within range, is returned as the same array, not a copy. A
        /// longer key keeps its leading bytes, and a shorter one is zero-filled at the end: a
        /// 5-byte key with limits 128 and 256 becomes 16 bytes, the last 11 of them zero.
        /// </summary>
        public static byte[] CheckKeyLength(byte[] symmetricKey, int minimumKeyLength, int maximumKeyLength)
        {
            byte[] result = symmetricKey;
            int minimumLength = (minimumKeyLength / 8);
            int maximumLength = (maximumKeyLength / 8);
            if (symmetricKey != null)
            {
                if (symmetricKey.Length > maximumLength)
                {
                    result = new byte[maximumLength];
                    for (int i = 0; i < maximumLength; i++) result[i] = symmetricKey[i];
                }
                else if (symmetricKey.Length < minimumLength)
                {
                    result = new byte[minimumLength];
                    for (int i = 0; i < minimumLength; i++)
                    {
                        if (i < symmetricKey.Length) result[i] = symmetricKey[i];
                        else result[i] = 0x00;
                    }
                }
            }

            return result;
        }


        private static byte[] FitKeyToCipher(System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm, byte[] symmetricKey)
        {
            // Only the first LegalKeySizes entry is used, which for AES is 128 to 256 bits in
            // 64-bit steps. So a 20-byte key passes the first check unchanged, fails ValidKeySize
            // at 160 bits and is padded to 32 bytes, while a 40-byte key is cut to 32.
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


        public static string Encypher(this string clearText, byte[] symmetricKey, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // UTF8.GetBytes throws on a null string, so clearText must be non-null. The same IV
            // must be passed to Decypher later.
            var rawDataUTF8 = System.Text.Encoding.UTF8.GetBytes(clearText);
            return Encypher(rawDataUTF8, symmetricKey, initializationVector, algorithm).FromByteArrayToBase64();
        }


        /// <summary>
        /// For callers that have no IV: the one the cipher generates is handed back through
        /// initializationVector along with the Base64 text.
        /// </summary>
        public static string Encypher(this string clearText, byte[] symmetricKey, out byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            initializationVector = null;
            var rawDataUTF8 = System.Text.Encoding.UTF8.GetBytes(clearText);
            byte[] initVector;
            var result = Encypher(rawDataUTF8, symmetricKey, out initVector, algorithm);
            initializationVector = initVector;
            return result.FromByteArrayToBase64();
        }


        public static byte[] Encypher(this byte[] clearData, byte[] symmetricKey, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            byte[] cypherData = null;
            // A null input returns null without creating a cipher.
            if (clearData != null)
            {
                using (System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = GetSymmetricAlgorithm(algorithm))
                {
                    symmetricAlgorithm.Key = FitKeyToCipher(symmetricAlgorithm, symmetricKey);
                    symmetricAlgorithm.IV = initializationVector;
                    using (System.Security.Cryptography.ICryptoTransform encryptor = symmetricAlgorithm.CreateEncryptor())
                    {
                        using (System.IO.MemoryStream memberStreamy = new System.IO.MemoryStream())
                        {
                            using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memberStreamy, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(clearData, 0, clearData.Length);
                                // Closing the CryptoStream writes the final padded block into the
                                // memory stream; calling ToArray before this would lose that
                                // block. With AES's default CBC mode and PKCS7 padding, the output
                                // is the next multiple of 16 bytes above the input length, so 5
                                // bytes become 16 and 16 become 32.
                                cryptoStream.Close();
                                cypherData = memberStreamy.ToArray();
                            }
                        }
                    }
                }
            }
            return cypherData;
        }


        public static byte[] Encypher(this byte[] clearData, byte[] symmetricKey, out byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            byte[] cypherData = null;
            // This stays null when clearData is null, so callers must not rely on getting an IV
            // back in that case.
            initializationVector = null;
            if (clearData != null)
            {
                using (System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = GetSymmetricAlgorithm(algorithm))
                {
                    symmetricAlgorithm.Key = FitKeyToCipher(symmetricAlgorithm, symmetricKey);
                    // No IV was assigned, so reading it here returns the random IV the AES
                    // instance generated. Without it the output cannot be decrypted.
                    initializationVector = symmetricAlgorithm.IV;
                    using (System.Security.Cryptography.ICryptoTransform encryptor = symmetricAlgorithm.CreateEncryptor())
                    {
                        using (System.IO.MemoryStream memberStreamy = new System.IO.MemoryStream())
                        {
                            using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memberStreamy, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(clearData, 0, clearData.Length);
                                cryptoStream.Close();
                                cypherData = memberStreamy.ToArray();
                            }
                        }
                    }
                }
            }
            return cypherData;
        }



        public static string Decypher(this string cypherText, byte[] symmetricKey, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // This reverses the string Encypher: Base64 to bytes, decrypt, then UTF-8 to text.
            var cypherData = cypherText.FromBase64ToByteArray();
            var clearData = Decypher(cypherData, symmetricKey, initializationVector, algorithm);
            return System.Text.Encoding.UTF8.GetString(clearData);
        }


        /// <summary>
        /// cypherData must be non-null, since it backs the input MemoryStream directly. The key and
        /// IV must match those used by Encypher. The raw key goes through FitKeyToCipher the same
        /// way, so it yields the same AES key.
        /// </summary>
        public static byte[] Decypher(this byte[] cypherData, byte[] symmetricKey, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            byte[] clearData = null;
            using (System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithm = GetSymmetricAlgorithm(algorithm))
            {
                symmetricAlgorithm.Key = FitKeyToCipher(symmetricAlgorithm, symmetricKey);
                symmetricAlgorithm.IV = initializationVector;
                using (System.Security.Cryptography.ICryptoTransform decryptor = symmetricAlgorithm.CreateDecryptor())
                {
                    using (System.IO.MemoryStream memberStreamy = new System.IO.MemoryStream(cypherData))
                    {
                        using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memberStreamy, decryptor, System.Security.Cryptography.CryptoStreamMode.Read))
                        {
                            using (System.IO.MemoryStream memberStreamyz = new System.IO.MemoryStream())
                            {
                                // CopyTo reads the CryptoStream to its end, which strips the
                                // padding from the last block. A wrong key or IV usually makes
                                // this step throw a CryptographicException.
                                cryptoStream.CopyTo(memberStreamyz);
                                clearData = memberStreamyz.ToArray();
                            }
                        }
                    }
                }
            }
            return clearData;
        }


    }
}
