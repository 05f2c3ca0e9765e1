
/*
 * Defines the XML-serializable v3 security payloads: opaque authentication bytes, a Diffie-Hellman
 * public key, a prime and generator with a key size, a name paired with a Value, and the
 * OperationState codes. Each class keeps one private field per property, and its setter stores the
 * value before calling RaisePropertyChanged with the property name, so a bound listener sees every
 * assignment, including one that stores an equal value. XmlSerializer reads and writes the
 * elements in ascending Order under the urn:data.asb.iom:3 namespace, and no call order is
 * required.
 */
namespace SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data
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
        /// <summary>
        /// The setter keeps the caller's array by reference rather than copying it, so later writes
        /// into that array change what gets serialized.
        /// </summary>
        private byte[] dataField;

        /// <summary>
        /// DataType base64Binary makes XmlSerializer write the bytes as base64 text, so the three
        /// bytes 1, 2, 3 appear as AQID.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0, DataType="base64Binary")]
        public byte[] Data
        {
            get { return this.dataField; }
            // The field is assigned before the event is raised, so a handler that reads Data
            // already sees the new array.
            set { this.dataField = value; this.RaisePropertyChanged("Data"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes PropertyChanged with the given name, or does nothing when no handler is
        /// attached.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The delegate is read into a local once, so a handler removed on another thread
            // between the null test and the call cannot lead to invoking null.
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
        /// <summary>
        /// Holds the public key bytes by reference, like AuthenticationData.Data; null leaves the
        /// element out of the XML.
        /// </summary>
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
        /// <summary>
        /// Prime and Generator are raw byte arrays written as base64, and nothing here checks their
        /// length against KeySize.
        /// </summary>
        private byte[] primeField;
        private byte[] generatorField;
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
        /// XmlSerializer only needs Order values to ascend, so Order 4 after Generator's 1 still
        /// makes KeySize the third element; it is zero until set.
        /// </summary>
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
    /// A named value, as returned by GetStatus.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public partial class NamedValue : object, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Name is stored as given, and nothing here checks it for null, emptiness or uniqueness
        /// within a NamedValueCollection.
        /// </summary>
        private string nameField;
        /// <summary>
        /// The Value holds an item and its ValueDataType tag; readers convert the item through
        /// accessors such as GetLong or GetString, which use the invariant culture.
        /// </summary>
        private Value valueField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; this.RaisePropertyChanged("Name"); }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public Value Value
        {
            get { return this.valueField; }
            set { this.valueField = value; this.RaisePropertyChanged("Value"); }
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
    /// The state of an asynchronous IConfig operation.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public enum OperationState
    {
        /// <summary>
        /// Members take implicit numbers from 0 in declaration order, so Unknown is 0 and is what
        /// an unassigned OperationState field, such as OperationSummary.State, holds; XmlSerializer
        /// writes the member name rather than the number.
        /// </summary>
        Unknown,
        Pending,
        OnGoing,
        Complete,
        CancelRequested,
        Cancelled,
        Failed,
        Success,
        Ready,
        Busy,
        Idle,
        /// <summary>
        /// Completed is 11, distinct from Complete (3) and Success (7); inserting or reordering
        /// members shifts every later number for any code that stores the numeric value.
        /// </summary>
        Completed,
        ProductionHold,
        UnhandledException
    }
}
