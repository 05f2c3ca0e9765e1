/*
 * Converts between plain strings and SecureString and adds a Contains overload taking a
 * StringComparison; ToNormalString copies the secret out through an unmanaged BSTR that is zeroed
 * and freed before returning.
 */
using System;

namespace RtsTaskCommon
{
    public static class StringExtensions
    {
        public static System.Security.SecureString ToSecureString(this string input)
        {
            var secure = new System.Security.SecureString();
            foreach (var c in input)
            {
                secure.AppendChar(c);
            }
            return secure;
        }

        public static string ToNormalString(this System.Security.SecureString input)
        {
            var ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(input);
            string result = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(ptr);
            System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(ptr);
            return result;
        }

        /// <summary>
        /// A null source gives false, since the lifted null &gt;= 0 comparison is false.
        /// </summary>
        public static bool Contains(this string source, string toCheck, StringComparison comp) => source?.IndexOf(toCheck, comp) >= 0;
    }
}
