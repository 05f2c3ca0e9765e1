using System;
using System.Runtime.InteropServices;

namespace Windows.Win32
{
    /// <summary>
    /// The Win32 profile (INI file) functions this assembly calls.
    /// </summary>
    internal static class PInvoke
    {
        /// <summary>
        /// Writes a key of a section; returns zero on failure (the error is the last Win32 error).
        /// </summary>
        [DllImport("KERNEL32.dll", EntryPoint = "WritePrivateProfileStringW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        internal static extern int WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        [DllImport("KERNEL32.dll", EntryPoint = "GetPrivateProfileStringW", CharSet = CharSet.Unicode, ExactSpelling = true, SetLastError = true)]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, [Out] char[] lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// Reads a key of a section into the buffer; returns the number of characters read.
        /// </summary>
        internal static uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, Span<char> lpReturnedString, string lpFileName)
        {
            var buffer = new char[lpReturnedString.Length];
            var count = GetPrivateProfileString(lpAppName, lpKeyName, lpDefault, buffer, (uint)buffer.Length, lpFileName);
            buffer.AsSpan(0, (int)count).CopyTo(lpReturnedString);
            return count;
        }
    }
}
