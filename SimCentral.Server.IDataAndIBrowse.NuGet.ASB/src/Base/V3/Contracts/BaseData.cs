/*
 * Holds the byte-array and algorithm settings exchanged during connection setup as XmlSerializer
 * types in the urn:data.asb.iom:3 namespace. Each public property stores its value in a private
 * field and then raises PropertyChanged with the property's name. It does this on every
 * assignment, including one that stores the same value again. Byte arrays are marked base64Binary,
 * so they are written as base64 text. They are kept by reference, so changing the contents of an
 * assigned array raises no event. The two collection classes add no members to
 * ObservableCollection, which raises its collection-change events on add and remove.
 */
using System;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts
{
    /// <summary>
    /// Authentication data exchanged when a connection is opened, renewed or closed.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public partial class AuthenticationData : object, System.ComponentModel.INotifyPropertyChanged
    {
        private byte[] dataField;
        private byte[] initializationVectorField;

        /// <summary>
        /// Order 0 and 1 fix Data before InitializationVector in the XML element sequence.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0, DataType="base64Binary")]
        public byte[] Data
        {
            get { return this.dataField; }
            set { this.dataField = value; this.RaisePropertyChanged("Data"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1, DataType="base64Binary")]
        public byte[] InitializationVector
        {
            get { return this.initializationVectorField; }
            set { this.initializationVectorField = value; this.RaisePropertyChanged("InitializationVector"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed on another thread between the
        /// null test and the call cannot leave a null delegate to invoke.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// A Diffie-Hellman public key.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public partial class PublicKey : object, System.ComponentModel.INotifyPropertyChanged
    {
        private byte[] dataField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0, DataType="base64Binary")]
        public byte[] Data
        {
            get { return this.dataField; }
            set { this.dataField = value; this.RaisePropertyChanged("Data"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The Diffie-Hellman group and the algorithms a connection uses.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public partial class CryptographicConfiguration : object, System.ComponentModel.INotifyPropertyChanged
    {
        private byte[] primeField;
        private byte[] generatorField;
        private CryptographicHashAlgorithm hashField;
        private SymmetricEncryptionAlgorithm symmetricAlgorithmField;
        /// <summary>
        /// KeySize is a plain int that defaults to 0; nothing here checks it against the chosen
        /// algorithm.
        /// </summary>
        private int keySizeField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0, DataType="base64Binary")]
        public byte[] Prime
        {
            get { return this.primeField; }
            set { this.primeField = value; this.RaisePropertyChanged("Prime"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1, DataType="base64Binary")]
        public byte[] Generator
        {
            get { return this.generatorField; }
            set { this.generatorField = value; this.RaisePropertyChanged("Generator"); }
        }

        /// <summary>
        /// An unset Hash or SymmetricAlgorithm holds the enum value 0; XmlSerializer writes enum
        /// values by their member names.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public CryptographicHashAlgorithm Hash
        {
            get { return this.hashField; }
            set { this.hashField = value; this.RaisePropertyChanged("Hash"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public SymmetricEncryptionAlgorithm SymmetricAlgorithm
        {
            get { return this.symmetricAlgorithmField; }
            set { this.symmetricAlgorithmField = value; this.RaisePropertyChanged("SymmetricAlgorithm"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int KeySize
        {
            get { return this.keySizeField; }
            set { this.keySizeField = value; this.RaisePropertyChanged("KeySize"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Raises CollectionChanged through ObservableCollection on each add, remove or replace of a
    /// Value.
    /// </summary>
    public class ValueCollection : System.Collections.ObjectModel.ObservableCollection<Value>
    {
    }

    /// <summary>
    /// The collection type of GetStatusResponse.Items; items keep insertion order, since
    /// ObservableCollection does not sort by NamedValue.CompareTo.
    /// </summary>
    public class NamedValueCollection : System.Collections.ObjectModel.ObservableCollection<NamedValue>
    {
    }
}
