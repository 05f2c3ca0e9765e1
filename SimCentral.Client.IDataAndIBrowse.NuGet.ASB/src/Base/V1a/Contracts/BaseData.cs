/*
 * Declares the XML-serialized data types that the V1 connection messages carry: encrypted
 * authentication data, Diffie-Hellman public keys, the connection validator stamped on messages,
 * and typed named values for result extensions. The attributes fix element order and namespaces,
 * so the wire form depends on them. DataExtensions at the end forwards the binary-to-base64
 * conversions of the base namespace.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts
{
    /// <summary>
    /// Authentication data exchanged when a connection is opened, renewed or closed.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    public partial class AuthenticationData
    {
        /// <summary>
        /// Encrypted bytes; they decrypt only together with the vector beside them.
        /// </summary>
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }

        /// <summary>
        /// Written as base64 like Data and generated fresh for each encryption.
        /// </summary>
        [XmlElement(Order = 1, DataType = "base64Binary")]
        public byte[] InitializationVector { get; set; }
    }

    /// <summary>
    /// A Diffie-Hellman public key.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    public partial class PublicKey
    {
        /// <summary>
        /// In Connection these bytes come from BigInteger.ToByteArray, so they are little-endian
        /// two's complement.
        /// </summary>
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// Stamped on every request and response of a connection: the connection and the number of
    /// the message on it.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class ConnectionValidator
    {
        [XmlElement(Order = 0)]
        public Guid ConnectionId { get; set; }

        /// <summary>
        /// Counts the messages of one connection; Connection numbers its requests from 1 upward.
        /// </summary>
        [XmlElement(Order = 1)]
        public ulong MessageNumber { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    public partial class NamedValue
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        /// <summary>
        /// The value is typed; its element name says which type.
        /// </summary>
        [XmlElement(Order = 1)]
        public ResultVariant Value { get; set; }
    }

    public class NamedValueCollection : ObservableCollection<NamedValue>
    {
    }

    /// <summary>
    /// A value and the element it is written as.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    public class ResultVariant
    {
        /// <summary>
        /// XmlChoiceIdentifier makes the serializer pick the element name from DataType: Item 5
        /// with DataType Int is written as an Int element, and reading sets DataType from the
        /// element name. Date, DateTime and Time all hold DateTime, so only DataType tells them
        /// apart.
        /// </summary>
        [XmlElement("Blob", typeof(byte[]), DataType = "base64Binary", Order = 0)]
        [XmlElement("Boolean", typeof(bool), Order = 0)]
        [XmlElement("Byte", typeof(sbyte), Order = 0)]
        [XmlElement("Date", typeof(DateTime), DataType = "date", Order = 0)]
        [XmlElement("DateTime", typeof(DateTime), Order = 0)]
        [XmlElement("Decimal", typeof(decimal), Order = 0)]
        [XmlElement("Double", typeof(double), Order = 0)]
        [XmlElement("Duration", typeof(string), DataType = "duration", Order = 0)]
        [XmlElement("Float", typeof(float), Order = 0)]
        [XmlElement("Guid", typeof(Guid), Order = 0)]
        [XmlElement("Hex", typeof(byte[]), DataType = "hexBinary", Order = 0)]
        [XmlElement("Int", typeof(int), Order = 0)]
        [XmlElement("Integer", typeof(string), DataType = "integer", Order = 0)]
        [XmlElement("Long", typeof(long), Order = 0)]
        [XmlElement("Short", typeof(short), Order = 0)]
        [XmlElement("String", typeof(string), Order = 0)]
        [XmlElement("Time", typeof(DateTime), DataType = "time", Order = 0)]
        [XmlElement("UnsignedByte", typeof(byte), Order = 0)]
        [XmlElement("UnsignedInt", typeof(uint), Order = 0)]
        [XmlElement("UnsignedLong", typeof(ulong), Order = 0)]
        [XmlElement("UnsignedShort", typeof(ushort), Order = 0)]
        [XmlChoiceIdentifier("DataType")]
        public object Item { get; set; }

        /// <summary>
        /// Not written as its own element, because the element name of Item already carries it.
        /// </summary>
        [XmlIgnore]
        public ResultVariantDataType DataType { get; set; }
    }

    /// <summary>
    /// The member names must match the element names of Item one for one, since the choice
    /// identifier maps between them by name; the enum itself is kept out of the schema.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://asb.contracts.data/20111111", IncludeInSchema = false)]
    public enum ResultVariantDataType
    {
        Blob,
        Boolean,
        Byte,
        Date,
        DateTime,
        Decimal,
        Double,
        Duration,
        Float,
        Guid,
        Hex,
        Int,
        Integer,
        Long,
        Short,
        String,
        Time,
        UnsignedByte,
        UnsignedInt,
        UnsignedLong,
        UnsignedShort
    }

    /// <summary>
    /// The text forms the channel proxies put binary data in.
    /// </summary>
    public static class DataExtensions
    {
        /// <summary>
        /// Empty or null text gives an empty array.
        /// </summary>
        public static byte[] FromBase64ToByteArray(string value)
        {
            return Base.DataExtensions.FromBase64ToByteArray(value);
        }

        public static string FromByteArrayToBase64(byte[] value)
        {
            // A null array gives an empty string.
            return Base.DataExtensions.FromByteArrayToBase64(value);
        }

        /// <summary>
        /// The base64 form of the UTF-8 bytes of the text.
        /// </summary>
        public static string ToBase64(string value)
        {
            // Null text is encoded as empty, giving an empty base64 string.
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(value ?? string.Empty));
        }
    }
}
