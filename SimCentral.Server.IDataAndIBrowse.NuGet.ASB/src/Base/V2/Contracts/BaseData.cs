/*
 * Holds shared XML data types for the V2 contracts. ConnectionValidator is a serializable message
 * part that raises PropertyChanged on each set. The enums name the element types of a Value and
 * the hash and cipher choices. All types use the common data namespace, so their type and member
 * names form the wire format.
 */
using System;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V2.Contracts
{
    /// <summary>
    /// Identifies the connection a message belongs to, its number and its authentication code.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    public partial class ConnectionValidator : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned only through ConnectionId, so each change raises PropertyChanged.
        /// </summary>
        private Guid connectionIdField;
        private ulong messageNumberField;

        /// <summary>
        /// Order=0 puts ConnectionId first, before MessageNumber, in the serialized XML.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public Guid ConnectionId
        {
            get { return this.connectionIdField; }
            // Raises PropertyChanged even when the new value equals the old one.
            set { this.connectionIdField = value; this.RaisePropertyChanged("ConnectionId"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ulong MessageNumber
        {
            get { return this.messageNumberField; }
            set { this.messageNumberField = value; this.RaisePropertyChanged("MessageNumber"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the check and the call cannot cause a null reference.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The element a Value item is written as.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    public enum ValueDataType
    {
        /// <summary>
        /// Member names match the element names on Value.Item through its XmlChoiceIdentifier, so
        /// renaming a member changes which XML element is read or written.
        /// </summary>
        TypeAnyUri,
        TypeBase64Binary,
        TypeBoolean,
        TypeByte,
        TypeChar,
        TypeDate,
        TypeDateTime,
        TypeDecimal,
        TypeDouble,
        TypeDuration,
        TypeFloat,
        TypeGDay,
        TypeGMonth,
        TypeGMonthDay,
        TypeGYear,
        TypeGYearMonth,
        TypeGuid,
        TypeHexBinary,
        TypeInt,
        TypeInteger,
        TypeLanguage,
        TypeLocalizedText,
        TypeLong,
        TypeNegativeInteger,
        TypeNonNegativeInteger,
        TypeNonPositiveInteger,
        TypeNormalizedString,
        TypePositiveInteger,
        TypeQName,
        TypeShort,
        TypeString,
        TypeTime,
        TypeToken,
        TypeUnsignedByte,
        TypeUnsignedInt,
        TypeUnsignedLong,
        TypeUnsignedShort,
        TypeValueArray
    }

    /// <summary>
    /// CryptographyExtensions.GetHMACAlgorithm accepts only SHA256, SHA384 and SHA512; MD5,
    /// RIPEMD160 and SHA1 throw NotImplementedException.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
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
    /// GetSymmetricAlgorithm accepts only AES and Rijndael, both mapped to the platform AES; DES,
    /// RC2 and TripleDES throw.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://archestra.services.common.data/20111111")]
    public enum SymmetricEncryptionAlgorithm
    {
        AES,
        DES,
        RC2,
        Rijndael,
        TripleDES
    }

    /// <summary>
    /// Adds no members of its own; being observable, it raises change notifications when items are
    /// added or removed.
    /// </summary>
    public class ValueCollection : System.Collections.ObjectModel.ObservableCollection<Value>
    {
    }
}
