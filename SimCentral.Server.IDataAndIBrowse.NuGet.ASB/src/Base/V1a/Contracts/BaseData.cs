
/*
 * Serializable data types and enums in the 20111111 data namespace, used by the connection
 * messages and the cryptography helpers.
 */
namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Contracts
{
    /// <summary>
    /// Authentication data exchanged when a connection is opened, renewed or closed.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://asb.contracts.data/20111111")]
    public partial class AuthenticationData : object
    {
    }

    /// <summary>
    /// A Diffie-Hellman public key.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://asb.contracts.data/20111111")]
    public partial class PublicKey : object
    {
        /// <summary>
        /// Written as base64 text in the XML rather than as repeated elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order = 0, DataType = "base64Binary")]
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// XmlSerializer writes these values by member name, so renaming one changes the text on the
    /// wire. GetHMACAlgorithm accepts only SHA256, SHA384 and SHA512, and throws
    /// NotImplementedException for the rest.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://asb.contracts.data/20111111")]
    public enum CryptographicHashAlgorithm
    {
        MD5,
        RIPEMD160,
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }

    /// <summary>
    /// GetSymmetricAlgorithm maps both Aes and Rijndael to Aes.Create, and throws
    /// NotImplementedException for DES, RC2 and TripleDES.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://asb.contracts.data/20111111")]
    public enum SymmetricEncryptionAlgorithm
    {
        Aes,
        DES,
        RC2,
        Rijndael,
        TripleDES
    }

    /// <summary>
    /// The element a ResultVariant item is written as.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://asb.contracts.data/20111111")]
    public enum ResultVariantDataType
    {
        /// <summary>
        /// Members are written by name, as with the other enums here.
        /// </summary>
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
}
