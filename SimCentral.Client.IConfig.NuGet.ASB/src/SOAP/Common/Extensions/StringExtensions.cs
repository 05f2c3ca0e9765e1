/*
 * Turns configuration strings into the hash and symmetric algorithm enums through
 * SafeEnum.TryParse, and falls back to a fixed default instead of failing.
 */
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Utilities;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Null, empty, unrecognised or throwing input all give MD5. The reset after a failed
        /// TryParse keeps whatever the out argument held from being returned.
        /// </summary>
        public static HashAlgorithm ToHashAlgorithm(this string value)
        {
            var result = HashAlgorithm.MD5;

            if(string.IsNullOrEmpty(value) == false)
            {
                try
                {
                    if(SafeEnum.TryParse<HashAlgorithm>(value, out result) == false)
                    {
                        result = HashAlgorithm.MD5;
                    }
                }
                catch
                {
                    result = HashAlgorithm.MD5;
                }
            }

            return result;
        }

        /// <summary>
        /// This follows the same pattern with AES as the fallback, so an unparseable value selects
        /// encryption rather than None.
        /// </summary>
        public static SymmetricAlgorithm ToSymmetricAlgorithm(this string value)
        {
            var result = SymmetricAlgorithm.AES;

            if (string.IsNullOrEmpty(value) == false)
            {
                try
                {
                    if (SafeEnum.TryParse<SymmetricAlgorithm>(value, out result) == false)
                    {
                        result = SymmetricAlgorithm.AES;
                    }
                }
                catch
                {
                    result = SymmetricAlgorithm.AES;
                }
            }

            return result;
        }
    }
}
