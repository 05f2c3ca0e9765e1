/*
 * Defines the XML-serialized data types that the V2 messages carry: a call result with its
 * localized messages and named values, a typed value, the key and authentication blobs of a
 * connection, the per-message validator, and the cryptographic configuration. All of these types
 * share one XML namespace, and XmlElement Order fixes the sequence in which members are written
 * and read. Byte-array members outside Value are written as base64.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts
{
    /// <summary>
    /// The result of an ArchestrA call: created successful and empty; an error message marks it failed.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class ArchestrAResult
    {
        [XmlElement(Order = 0)]
        public bool Success { get; set; }

        [XmlElement(Order = 1)]
        public ulong ResultCode { get; set; }

        /// <summary>
        /// XmlElement on a collection writes its items inline with no wrapper element, each item as
        /// an element named SuccessMessages; the three collections below work the same way.
        /// </summary>
        [XmlElement("SuccessMessages", Order = 2)]
        public LocalizedTextCollection SuccessMessages { get; set; }

        [XmlElement("InformationMessages", Order = 3)]
        public LocalizedTextCollection InformationMessages { get; set; }

        [XmlElement("ErrorMessages", Order = 4)]
        public LocalizedTextCollection ErrorMessages { get; set; }

        [XmlElement("Extensions", Order = 5)]
        public NamedValueCollection Extensions { get; set; }

        /// <summary>
        /// Returns a result with Success true, ResultCode 0 and every collection null; a collection
        /// stays null until a message is added to it.
        /// </summary>
        public static ArchestrAResult Create(string location)
        {
            return new ArchestrAResult { Success = true };
        }

        /// <summary>
        /// Marks the result failed and appends the message with an empty Locale, creating
        /// ErrorMessages on first use. For example, a fresh result after AddErrorMessage("x") has
        /// Success false and one error entry. ResultCode keeps whatever value it had.
        /// </summary>
        public void AddErrorMessage(string message)
        {
            this.Success = false;
            this.ErrorMessages = this.ErrorMessages ?? new LocalizedTextCollection();
            this.ErrorMessages.Add(new LocalizedText { Locale = string.Empty, Text = message });
        }
    }

    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class LocalizedText
    {
        [XmlElement(Order = 0)]
        public string Locale { get; set; }

        [XmlElement(Order = 1)]
        public string Text { get; set; }
    }

    public class LocalizedTextCollection : ObservableCollection<LocalizedText>
    {
    }

    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class NamedValue
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlElement(Order = 1)]
        public Value Value { get; set; }
    }

    public class NamedValueCollection : ObservableCollection<NamedValue>
    {
    }

    /// <summary>
    /// A value and the schema type it is written as.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class Value
    {
        /// <summary>
        /// Item holds one value. XmlChoiceIdentifier makes the serializer pick the element name
        /// from DataType instead of from Item's runtime type, because several choices share a type:
        /// string serves TypeAnyUri, TypeDuration, TypeInteger and TypeString; byte[] serves base64
        /// and hex; DateTime serves date, dateTime and time; ushort serves TypeChar and
        /// TypeUnsignedShort. DataType must name the matching element before writing, and reading
        /// sets it from the element found.
        /// </summary>
        [XmlElement("TypeAnyUri", typeof(string), DataType = "anyURI", Order = 0)]
        [XmlElement("TypeBase64Binary", typeof(byte[]), DataType = "base64Binary", Order = 0)]
        [XmlElement("TypeBoolean", typeof(bool), Order = 0)]
        [XmlElement("TypeByte", typeof(sbyte), Order = 0)]
        [XmlElement("TypeChar", typeof(ushort), Order = 0)]
        [XmlElement("TypeDate", typeof(DateTime), DataType = "date", Order = 0)]
        [XmlElement("TypeDateTime", typeof(DateTime), Order = 0)]
        [XmlElement("TypeDecimal", typeof(decimal), Order = 0)]
        [XmlElement("TypeDouble", typeof(double), Order = 0)]
        [XmlElement("TypeDuration", typeof(string), DataType = "duration", Order = 0)]
        [XmlElement("TypeFloat", typeof(float), Order = 0)]
        [XmlElement("TypeGuid", typeof(Guid), Order = 0)]
        [XmlElement("TypeHexBinary", typeof(byte[]), DataType = "hexBinary", Order = 0)]
        [XmlElement("TypeInt", typeof(int), Order = 0)]
        [XmlElement("TypeInteger", typeof(string), DataType = "integer", Order = 0)]
        [XmlElement("TypeLocalizedText", typeof(LocalizedText), Order = 0)]
        [XmlElement("TypeLong", typeof(long), Order = 0)]
        [XmlElement("TypeShort", typeof(short), Order = 0)]
        [XmlElement("TypeString", typeof(string), Order = 0)]
        [XmlElement("TypeTime", typeof(DateTime), DataType = "time", Order = 0)]
        [XmlElement("TypeUnsignedByte", typeof(byte), Order = 0)]
        [XmlElement("TypeUnsignedInt", typeof(uint), Order = 0)]
        [XmlElement("TypeUnsignedLong", typeof(ulong), Order = 0)]
        [XmlElement("TypeUnsignedShort", typeof(ushort), Order = 0)]
        [XmlChoiceIdentifier("DataType")]
        public object Item { get; set; }

        /// <summary>
        /// XmlIgnore keeps the selector itself out of the XML; its enum members must carry the
        /// element names above for the choice to resolve.
        /// </summary>
        [XmlIgnore]
        public ValueDataType DataType { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class AuthenticationData
    {
        /// <summary>
        /// Data and InitializationVector go together: the Encypher overloads with an out IV produce
        /// exactly this pair, and decrypting needs both.
        /// </summary>
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }

        [XmlElement(Order = 1, DataType = "base64Binary")]
        public byte[] InitializationVector { get; set; }
    }

    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class PublicKey
    {
        /// <summary>
        /// Holds one side's public value as raw bytes. ConnectRequest and RenewRequest carry the
        /// consumer's value; ConnectResponse and RenewResponse carry the service's.
        /// </summary>
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// Stamped on every message of a connection: the connection, the number of the message and
    /// the code that authenticates it.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class ConnectionValidator
    {
        [XmlElement(Order = 0)]
        public Guid ConnectionId { get; set; }

        [XmlElement(Order = 1)]
        public ulong MessageNumber { get; set; }

        /// <summary>
        /// ConnectionId and MessageNumber are sent in clear text, next to this base64
        /// authentication code and its IV.
        /// </summary>
        [XmlElement(Order = 2, DataType = "base64Binary")]
        public byte[] MessageAuthenticationCode { get; set; }

        [XmlElement(Order = 3, DataType = "base64Binary")]
        public byte[] SignatureInitializationVector { get; set; }
    }

    /// <summary>
    /// The Diffie-Hellman group and the algorithms a connection uses.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "http://archestra.services.common.data/20111111")]
    public partial class CryptographicConfiguration
    {
        /// <summary>
        /// Services.DefaultConfiguration fills Prime and Generator from Context, in BigInteger's
        /// little-endian layout with a sign byte.
        /// </summary>
        [XmlElement(Order = 0, DataType = "base64Binary")]
        public byte[] Prime { get; set; }

        [XmlElement(Order = 1, DataType = "base64Binary")]
        public byte[] Generator { get; set; }

        /// <summary>
        /// Hash and SymmetricAlgorithm are enums; CryptographyExtensions passes their member names
        /// as strings to select the HMAC and the cipher.
        /// </summary>
        [XmlElement(Order = 2)]
        public CryptographicHashAlgorithm Hash { get; set; }

        [XmlElement(Order = 3)]
        public SymmetricEncryptionAlgorithm SymmetricAlgorithm { get; set; }
    }
}
