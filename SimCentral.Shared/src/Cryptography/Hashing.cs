namespace SimCentral.Shared.Cryptography
{
    using System;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Signatures of configurations: the same text always gives the same code.
    /// </summary>
    public static class Hashing
    {
        /// <summary>
        /// The SHA-256 hash of the text's UTF-8 bytes, as hexadecimal.
        /// </summary>
        public static string GenerateHashCode(string text)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
