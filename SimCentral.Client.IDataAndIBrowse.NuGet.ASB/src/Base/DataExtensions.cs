using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base
{
    /// <summary>
    /// Conversions of binary data to and from text, and the XML form the connections sign and
    /// store (DataContractSerializer).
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

        public static byte[] ToBinary(this Guid value)
        {
            return value.ToByteArray();
        }

        public static byte[] Concatenate(this byte[] left, byte[] right)
        {
            var result = new byte[left.Length + right.Length];
            Buffer.BlockCopy(left, 0, result, 0, left.Length);
            Buffer.BlockCopy(right, 0, result, left.Length, right.Length);
            return result;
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
        /// Writes the value with the DataContractSerializer; a query is written as the list of its
        /// elements, so FromXml reads it back as a List.
        /// </summary>
        public static string ToXml<T>(this T value, bool indent)
        {
            object graph = value;
            Type type = typeof(T);
            var query = graph as IQueryable;
            if (query != null)
            {
                type = typeof(System.Collections.Generic.List<>).MakeGenericType(query.ElementType);
                graph = Activator.CreateInstance(type, query);
            }

            var text = new StringBuilder();
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = true }))
            {
                new DataContractSerializer(type).WriteObject(writer, graph);
            }

            return text.ToString();
        }

        /// <summary>
        /// A copy of the value as another revision's type of the same shape, member by member by
        /// name (through JSON).
        /// </summary>
        public static T SerializedCopy<T>(this object value)
        {
            return value == null ? default(T) : System.Text.Json.JsonSerializer.Deserialize<T>(System.Text.Json.JsonSerializer.Serialize(value, value.GetType()));
        }

        public static T FromXml<T>(this string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }
    }
}
