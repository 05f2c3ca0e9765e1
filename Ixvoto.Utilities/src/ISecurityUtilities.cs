using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Interface to get a random text to authenticate among the various server module components
    /// </summary>
    public interface ISecurityUtilities
    {
        /// <summary>
        /// Generates the random text.
        /// </summary>
        /// <param name="seed">The seed.</param>
        /// <returns></returns>
        String GenerateRandomText(Int32 seed);

        /// <summary>
        /// Encrypts the text.
        /// </summary>
        /// <param name="randomText">The random text.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        String EncryptText(String randomText, String key);

        /// <summary>
        /// Encrypts the integer.
        /// </summary>
        /// <param name="randomInteger">The random integer.</param>
        /// <returns></returns>
        Int32 EncryptInteger(Int32 randomInteger);
    }
}
