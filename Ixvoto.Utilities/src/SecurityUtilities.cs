using System;
using System.ComponentModel.Composition;
using System.Security.Cryptography;

namespace Ixvoto.Utilities
{
    /// <summary>
    ///     Provides security functions.
    /// </summary>
    [Export(typeof(ISecurityUtilities))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SecurityUtilities : ISecurityUtilities
    {
        #region Methods

        /// <summary>
        ///     Generates a random string.
        /// </summary>
        /// <param name="seed">The random seed.</param>
        /// <returns>The generated random text for this seed.</returns>
        public string GenerateRandomText(int seed)
        {
            var text = string.Empty;

            Func<int> l_getNext;

            using var rng = RandomNumberGenerator.Create();

            if (seed == 0)
            {
                var buffer = new byte[1];
                l_getNext = () => NextPrintableCharCode(rng, buffer);
            }
            else
            {
                var random = new Random(seed);
                l_getNext = () => random.Next(32, 127);
            }

            for (var index = 0; index < 16; index++)
            {
                text += Convert.ToChar(l_getNext()).ToString();
            }
            return text;
        }

        private static int NextPrintableCharCode(RandomNumberGenerator rng, byte[] buffer)
        {
            // 190 is the largest multiple of 95 (the size of 32..126) that fits in a byte.
            do
            {
                rng.GetBytes(buffer);
            }
            while (buffer[0] >= 190);
            return 32 + (buffer[0] % 95);
        }

        /// <summary>
        ///     Encrypts the text from a seed value.
        /// </summary>
        /// <param name="randomText">The random text to encrypt.</param>
        /// <param name="key">The random key to encrypt with.</param>
        /// <returns>The encrypted text.</returns>
        public string EncryptText(string randomText, string key)
        {
            sbyte value;
            var encryptedText = string.Empty;
            var keyValue = key + new string(' ', 15); // Make the key >= message length, pad with last character (space)
            for (var index = 0; index < randomText.Length - 1; index++)
            {
                // Sum the characters in the two stings.
                value = (sbyte)(randomText[index] + keyValue[index]);
                // Divide by two to bring the value into the range -128..127.
                value = (sbyte)((value / 2) % 256);

                // Make sure the value is within the visual character range.
                while (value > 126)
                {
                    value -= 32;
                }
                while (value < 32)
                {
                    value += 32;
                }

                // Make sure the value is not a quote character
                if (value == 39)
                {
                    value++; // '
                }
                if (value == 34)
                {
                    value++; // "
                }
                if (value == 96)
                {
                    value++; // `
                }

                // Convert the value to text and append it to the encrypted text.
                encryptedText += Convert.ToChar(value).ToString();
            }

            return encryptedText;
        }

        /// <summary>
        ///     Encrypts an integer value.
        /// </summary>
        /// <param name="randomInteger">The random integer to encrypt.</param>
        /// <returns>An encrypted integer.</returns>
        public int EncryptInteger(int randomInteger)
        {
            var b = randomInteger + 1;
            var a = randomInteger + 2;
            return (b + (2835 + ((randomInteger & 0x3fff) * (a & 0x7fff)))) & 0x7ffff;
        }
        #endregion
    }
}
