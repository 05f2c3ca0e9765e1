using System;
using System.Globalization;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
{
    /// <summary>
    /// Conversions of binary data to and from its text forms, and its ordering.
    /// </summary>
    public static class DataExtensions
    {
        public static string FromByteArrayToBase64(this byte[] value)
        {
            return value == null ? string.Empty : Convert.ToBase64String(value);
        }

        public static byte[] FromBase64ToByteArray(this string value)
        {
            return string.IsNullOrEmpty(value) ? new byte[0] : Convert.FromBase64String(value);
        }

        /// <summary>
        /// Reads hexadecimal text, two digits a byte.
        /// </summary>
        public static byte[] FromHexToByteArray(this string value)
        {
            value = value ?? string.Empty;
            var bytes = new byte[value.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(value.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return bytes;
        }

        /// <summary>
        /// Orders byte arrays by their first differing byte, then by length; null comes first.
        /// </summary>
        public static int CompareTo(this byte[] left, byte[] right)
        {
            if (left == null || right == null)
            {
                return (left == null ? 0 : 1) - (right == null ? 0 : 1);
            }

            for (int i = 0; i < Math.Min(left.Length, right.Length); i++)
            {
                if (left[i] != right[i])
                {
                    return left[i].CompareTo(right[i]);
                }
            }

            return left.Length.CompareTo(right.Length);
        }

        /// <summary>
        /// Orders qualified names by namespace, then by name.
        /// </summary>
        public static int CompareTo(this System.Xml.XmlQualifiedName left, System.Xml.XmlQualifiedName right)
        {
            int result = string.CompareOrdinal(left?.Namespace, right?.Namespace);
            return result != 0 ? result : string.CompareOrdinal(left?.Name, right?.Name);
        }

        public static byte[] Concatenate(this byte[] left, byte[] right)
        {
            var result = new byte[left.Length + right.Length];
            Buffer.BlockCopy(left, 0, result, 0, left.Length);
            Buffer.BlockCopy(right, 0, result, left.Length, right.Length);
            return result;
        }
    }
}
