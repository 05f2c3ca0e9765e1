
/*
 * Carries one value of any of several XML schema types together with a tag that says which one,
 * for XML serialization. XmlSerializer writes Item as the single child element whose name matches
 * DataType and, on reading, sets DataType from the element name it finds. Item's runtime type must
 * therefore match the type listed for that name. Both setters raise PropertyChanged so that bound
 * views see each change.
 */
namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common
{
    /// <summary>
    /// A value tagged with its XML schema type; the DataType chooses the element it is written as.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public class VariantValue : object, System.ComponentModel.INotifyPropertyChanged
    {
        private object itemField;
        
        /// <summary>
        /// Defaults to TypeAnyUri, the enum's first member, until DataType is set.
        /// </summary>
        private VariantValueDataType dataTypeField;
        
        /// <summary>
        /// Several names share one CLR type, so the choice identifier decides the element: DataType
        /// TypeString with Item "abc" writes a TypeString element holding abc, while TypeToken with
        /// the same Item writes a TypeToken element. A DateTime goes out as TypeDate, TypeDateTime
        /// or TypeTime, and TypeDate writes only the date part. TypeByte is a signed sbyte, as in
        /// XML Schema, and TypeChar travels as a ushort. Whatever name is chosen, Item must hold
        /// the type listed beside it.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("TypeAnyUri", typeof(string), DataType="anyURI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeBase64Binary", typeof(byte[]), DataType="base64Binary", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeBoolean", typeof(bool), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeByte", typeof(sbyte), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeChar", typeof(ushort), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDate", typeof(System.DateTime), DataType="date", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDateTime", typeof(System.DateTime), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDecimal", typeof(decimal), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDouble", typeof(double), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeDuration", typeof(string), DataType="duration", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeFloat", typeof(float), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGDay", typeof(string), DataType="gDay", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGMonth", typeof(string), DataType="gMonth", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGMonthDay", typeof(string), DataType="gMonthDay", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGYear", typeof(string), DataType="gYear", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGYearMonth", typeof(string), DataType="gYearMonth", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeGuid", typeof(System.Guid), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeHexBinary", typeof(byte[]), DataType="hexBinary", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeInt", typeof(int), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeInteger", typeof(string), DataType="integer", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeLanguage", typeof(string), DataType="language", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeLong", typeof(long), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeNegativeInteger", typeof(string), DataType="negativeInteger", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeNonNegativeInteger", typeof(string), DataType="nonNegativeInteger", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeNonPositiveInteger", typeof(string), DataType="nonPositiveInteger", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeNormalizedString", typeof(string), DataType="normalizedString", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypePositiveInteger", typeof(string), DataType="positiveInteger", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeQName", typeof(System.Xml.XmlQualifiedName), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeShort", typeof(short), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeString", typeof(string), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeTime", typeof(System.DateTime), DataType="time", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeToken", typeof(string), DataType="token", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeUnsignedByte", typeof(byte), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeUnsignedInt", typeof(uint), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeUnsignedLong", typeof(ulong), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeUnsignedShort", typeof(ushort), Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("TypeVariantValueArray", typeof(VariantValueArray), Order=0)]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("DataType")]
        public object Item {
            get {
                return this.itemField;
            }
            // Raises PropertyChanged on every assignment, even when the new value equals the old
            // one.
            set {
                this.itemField = value;
                this.RaisePropertyChanged("Item");
            }
        }
        
        /// <summary>
        /// XmlIgnore keeps DataType from being written as its own element; its value travels only
        /// as the name of Item's element, and reading the XML sets it from that name, so the enum
        /// member names must stay equal to the element names above.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public VariantValueDataType DataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
                this.RaisePropertyChanged("DataType");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names the changed property by a string literal, so renaming a property means changing
        /// the string its setter passes.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                // Subscribers run synchronously on the setting thread, before the setter returns.
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// An array of variant values.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    public class VariantValueArray
    {
    }
}
