using System;
using System.Globalization;
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration;

namespace SimCentral.Client.IConfig.NuGet.ASB.Common.Extensions
{
    /// <summary>
    /// Conversions of the data the ASB contracts carry: binary data to and from its text forms
    /// and its ordering, and the cryptographic configuration between its contract and its
    /// repository form (algorithms matched by name; one the other form lacks becomes its default).
    /// </summary>
    public static class DataExtensions
    {
        public static byte[] FromBase64ToByteArray(this string value)
        {
            return string.IsNullOrEmpty(value) ? new byte[0] : Convert.FromBase64String(value);
        }

        public static string FromByteArrayToBase64(this byte[] value)
        {
            return value == null ? string.Empty : Convert.ToBase64String(value);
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
        /// The bytes of a Guid; other values as their UTF-8 text.
        /// </summary>
        public static byte[] ToBinary(this object value)
        {
            return value is Guid ? ((Guid)value).ToByteArray() : System.Text.Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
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

        public static int CompareTo(this System.Xml.XmlQualifiedName left, System.Xml.XmlQualifiedName right)
        {
            return string.CompareOrdinal(left == null ? null : left.ToString(), right == null ? null : right.ToString());
        }

        public static CryptographicConfig ToConfig(this CryptographicConfiguration value)
        {
            var config = new CryptographicConfig { Prime = value.Prime, Generator = value.Generator };
            HashAlgorithm hash;
            config.Hash = Enum.TryParse(value.Hash.ToString(), out hash) ? hash : HashAlgorithm.None;
            SymmetricAlgorithm symmetric;
            config.SymmetricEncryptionAlgorithm = Enum.TryParse(value.SymmetricAlgorithm.ToString(), true, out symmetric) ? symmetric : SymmetricAlgorithm.None;
            return config;
        }

        public static CryptographicConfiguration FromConfig(this CryptographicConfiguration value, CryptographicConfig config)
        {
            value.Prime = config.Prime;
            value.Generator = config.Generator;
            CryptographicHashAlgorithm hash;
            if (Enum.TryParse(config.Hash.ToString(), out hash))
            {
                value.Hash = hash;
            }

            SymmetricEncryptionAlgorithm symmetric;
            if (Enum.TryParse(config.SymmetricEncryptionAlgorithm.ToString(), true, out symmetric))
            {
                value.SymmetricAlgorithm = symmetric;
            }

            return value;
        }
    }
}
