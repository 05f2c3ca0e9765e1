using System;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts {
    /// <summary>Provides dynamic data encapsulation to support late binding in the Asset Sharing Broker.</summary>
    /// <remarks>Use of the Value Type does not obviate the need to apply the appropriate
    /// <see cref="DataType"/> choice identifier as that is
    /// how the SOAP message serializer assigns the appropriate wire type.
    /// The XML Serializer does not look to the actual "type" of the Item object.
    /// Rather, it uses the ValueDataType [DataType] enumeration.</remarks>
    /// <example>
    /// <code>
    /// double numericDouble = 3.14159;
    /// var value = new Value();
    /// value.DataType = ValueDataType.TypeDouble;
    /// value.Item = numericDouble;
    /// </code>
    /// </example>
    [Serializable()]
    [DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18033")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:data.asb.iom:3")]
    public class Value : IComparable, INotifyPropertyChanged {
        /// <summary>Event declaration.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises the PropertyChanged [PropertyName] event.</summary>
        /// <param name="propertyName">The property name.</param>
        protected void RaisePropertyChanged([CallerMemberName] String propertyName = null) {
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private object itemField;
        private ValueDataType dataTypeField;
        private static readonly string GDAY_PATTERN = "(?<Day>[0-3][0-9])";
        private static readonly System.Text.RegularExpressions.Regex GDAY_REGEX = new System.Text.RegularExpressions.Regex(GDAY_PATTERN);
        private static readonly string GMONTH_PATTERN = "(?<Month>[0-1][0-9])";
        private static readonly System.Text.RegularExpressions.Regex GMONTH_REGEX = new System.Text.RegularExpressions.Regex(GMONTH_PATTERN);
        private static readonly string GYEAR_PATTERN = "(?<Year>[0-9][0-9][0-9][0-9])";
        private static readonly System.Text.RegularExpressions.Regex GYEAR_REGEX = new System.Text.RegularExpressions.Regex(GYEAR_PATTERN);
        private static readonly string GMONTHDAY_PATTERN = "(?<Month>[0-1][0-9])-(?<Day>[0-3][0-9])";
        private static readonly System.Text.RegularExpressions.Regex GMONTHDAY_REGEX = new System.Text.RegularExpressions.Regex(GMONTHDAY_PATTERN);
        private static readonly string GYEARMONTH_PATTERN = "(?<Year>[0-9][0-9][0-9][0-9])-(?<Month>[0-1][0-9])";
        private static readonly System.Text.RegularExpressions.Regex GYEARMONTH_REGEX = new System.Text.RegularExpressions.Regex(GYEARMONTH_PATTERN);
        [XmlElement("TypeAnyUri", typeof(string), DataType = "anyURI", Order = 0)]
        [XmlElement("TypeBase64Binary", typeof(byte[]), DataType = "base64Binary", Order = 0)]
        [XmlElement("TypeBoolean", typeof(bool), Order = 0)]
        [XmlElement("TypeByte", typeof(sbyte), Order = 0)]
        [XmlElement("TypeChar", typeof(ushort), Order = 0)]
        [XmlElement("TypeDate", typeof(System.DateTime), DataType = "date", Order = 0)]
        [XmlElement("TypeDateTime", typeof(System.DateTime), Order = 0)]
        [XmlElement("TypeDecimal", typeof(decimal), Order = 0)]
        [XmlElement("TypeDouble", typeof(double), Order = 0)]
        [XmlElement("TypeDuration", typeof(string), DataType = "duration", Order = 0)]
        [XmlElement("TypeEntityHandle", typeof(EntityHandle), Order = 0)]
        [XmlElement("TypeFloat", typeof(float), Order = 0)]
        [XmlElement("TypeGDay", typeof(string), DataType = "gDay", Order = 0)]
        [XmlElement("TypeGMonth", typeof(string), DataType = "gMonth", Order = 0)]
        [XmlElement("TypeGMonthDay", typeof(string), DataType = "gMonthDay", Order = 0)]
        [XmlElement("TypeGYear", typeof(string), DataType = "gYear", Order = 0)]
        [XmlElement("TypeGYearMonth", typeof(string), DataType = "gYearMonth", Order = 0)]
        [XmlElement("TypeGuid", typeof(System.Guid), Order = 0)]
        [XmlElement("TypeHexBinary", typeof(byte[]), DataType = "hexBinary", Order = 0)]
        [XmlElement("TypeInt", typeof(int), Order = 0)]
        [XmlElement("TypeInteger", typeof(string), DataType = "integer", Order = 0)]
        [XmlElement("TypeLanguage", typeof(string), DataType = "language", Order = 0)]
        [XmlElement("TypeLocalizedText", typeof(LocalizedText), Order = 0)]
        [XmlElement("TypeLong", typeof(long), Order = 0)]
        [XmlElement("TypeNamedValue", typeof(NamedValue), Order = 0)]
        [XmlElement("TypeNegativeInteger", typeof(string), DataType = "negativeInteger", Order = 0)]
        [XmlElement("TypeNonNegativeInteger", typeof(string), DataType = "nonNegativeInteger", Order = 0)]
        [XmlElement("TypeNonPositiveInteger", typeof(string), DataType = "nonPositiveInteger", Order = 0)]
        [XmlElement("TypeNormalizedString", typeof(string), DataType = "normalizedString", Order = 0)]
        [XmlElement("TypePositiveInteger", typeof(string), DataType = "positiveInteger", Order = 0)]
        [XmlElement("TypeQName", typeof(System.Xml.XmlQualifiedName), Order = 0)]
        [XmlElement("TypeShort", typeof(short), Order = 0)]
        [XmlElement("TypeSourceHandle", typeof(SourceHandle), Order = 0)]
        [XmlElement("TypeString", typeof(string), Order = 0)]
        [XmlElement("TypeTime", typeof(System.DateTime), DataType = "time", Order = 0)]
        [XmlElement("TypeToken", typeof(string), DataType = "token", Order = 0)]
        [XmlElement("TypeUnsignedByte", typeof(byte), Order = 0)]
        [XmlElement("TypeUnsignedInt", typeof(uint), Order = 0)]
        [XmlElement("TypeUnsignedLong", typeof(ulong), Order = 0)]
        [XmlElement("TypeUnsignedShort", typeof(ushort), Order = 0)]
        [XmlElement("TypeValueArray", typeof(ValueArray), Order = 0)]
		[XmlChoiceIdentifier("DataType")]
		public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
                RaisePropertyChanged("Item");
            }
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        [XmlIgnore()]
        public ValueDataType DataType {
            get {
                return this.dataTypeField;
            }
            set {
                this.dataTypeField = value;
                RaisePropertyChanged("DataType");
            }
        }
        /// <summary>Determines whether or not the value contained in the
        /// Item of the current object is an AnyUri represented as a string or Uri.</summary>
        /// <returns>Returns true if it is an Uri; otherwise, false.</returns>
        public bool IsUri() {
            bool retVal = true;

            try {
                if (Item is string) {
                    Uri uri = new Uri(((string)Item));
                }
                else {
                    Uri uri = (Uri)Item;
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// object. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Uri is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Uri is System::String.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public System.Uri GetUri() {
            System.Uri uri = null;

            try {
                if (Item is string) {
                    uri = new Uri(((string)Item));
                }
                else {
                    uri = (Uri)Item;
                }
            } catch {
                uri = null;
            }
            return (uri);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Uri instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Uri is System::String.</para>
        /// </remarks>
        public void SetUri(System.Uri typedValue) {
            DataType = ValueDataType.TypeAnyUri;
            Item = typedValue.ToString();
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Uri is System.String.</para>
        /// </remarks>
        public void SetUri(string typedValue) {
            DataType = ValueDataType.TypeAnyUri;
            try {
                Item = (new System.Uri(typedValue)).ToString();
            } catch {
                Item = String.Empty;
            }
        }
        /// <summary>Determines whether or not the value contained in the
        /// Item of the current object is a base64 encoded binary represented
		/// as a byte array or a string.</summary>
        /// <returns>Returns true if it is a base64 encoded array; otherwise, false.</returns>
        public bool IsByteArray() {
            bool retVal = true;

            try {
                if (Item is String) {
                    byte[] base64Bytes = Item.ToString().FromBase64ToByteArray();
                }
                else {
                    byte[] base64Bytes = (byte[])Item;
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// object. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for base64Binary is System::Byte[].</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for base64Binary is System::Byte[].</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public byte[] GetByteArray() {
            byte[] base64Bytes = null;

            try {
                if (Item is String) {
                    base64Bytes = Item.ToString().FromBase64ToByteArray();
                }
                else {
                    base64Bytes = (byte[])Item;
                }
            } catch {
                base64Bytes = null;
            }
            return (base64Bytes);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A Byte[] instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for base64Binary is System::Byte[].</para>
        /// </remarks>
        public void SetByteArray(byte[] typedValue) {
            DataType = ValueDataType.TypeBase64Binary;
            Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for base64Binary is System::Byte[].</para>
        /// </remarks>
        public void SetByteArray(string typedValue) {
            DataType = ValueDataType.TypeBase64Binary;
            try {
                this.Item = typedValue.FromBase64ToByteArray();
            } catch {
                this.Item = null;
            }
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// true or false and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsBoolean() {
            bool retVal = true;

            try {
                if (Item is string) {
                    bool boolValue;
                    if (false == Boolean.TryParse(((string)Item), out boolValue)) {
                        retVal = false;
                    }
                }
                else {
                    bool boolValue = ((bool)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Boolean is System::Boolean.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, false.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Boolean is System::Boolean.</para>
        /// <para>Callers should always assume this method will return false and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public bool GetBoolean() {
            bool boolValue = false;

            try {
                if (Item is string) {
                    if (false == Boolean.TryParse(((string)Item), out boolValue)) {
                        boolValue = false;
                    }
                }
                else {
                    boolValue = ((bool)Item);
                }
            } catch {
                boolValue = false;
            }
            return (boolValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Boolean is System::Boolean.</para>
        /// </remarks>
        /// <param name="typedValue">A System.Boolean instance of the value to set.</param>
        public void SetBoolean(bool typedValue) {
            this.DataType = ValueDataType.TypeBoolean;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string, true or false instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Boolean is System::Boolean.</para>
        /// </remarks>
        public void SetBoolean(String typedValue) {
            this.DataType = ValueDataType.TypeBoolean;
            try {
                bool typedResult;
                if (Boolean.TryParse(typedValue, out typedResult)) {
                    Item = typedResult;
                }
                else {
                    Item = false;
                }
            } catch {
                Item = false;
            }
        }

        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// byte and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsByte() {
            bool retVal = true;

            try {
                if (Item is string) {
                    sbyte byteValue = 0;
                    if (false == sbyte.TryParse(((string)Item), out byteValue)) {
                        retVal = false;
                    }
                }
                else {
                    sbyte byteValue = ((sbyte)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Byte is System::Byte.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Byte is System::Byte.</para>
        /// <para>Callers should always assume this method will return 0 and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public sbyte GetByte() {
            sbyte byteValue = 0;

            try {
                if (Item is string) {
                    if (false == sbyte.TryParse(((string)Item), out byteValue)) {
                        byteValue = 0;
                    }
                }
                else {
                    byteValue = ((sbyte)Item);
                }
            } catch {
                byteValue = 0;
            }
            return (byteValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Byte instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Byte is System::Byte.</para>
        /// </remarks>
        public void SetByte(sbyte typedValue) {
            this.DataType = ValueDataType.TypeByte;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Byte is System::Byte.</para>
        /// </remarks>
        public void SetByte(String typedValue) {
            this.DataType = ValueDataType.TypeByte;
            try {
                sbyte value;
                if (sbyte.TryParse(typedValue, out value)) {
                    Item = value;
                }
                else {
                    Item = (sbyte)0;
                }
            } catch {
                Item = (sbyte)0;
            }
        }

        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// dateTime and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsDateTime() {
            bool retVal = true;

            try {
                if (Item is string) {
                    DateTime dateTime;
                    if (false == DateTime.TryParse(((string)Item), out dateTime)) {
                        retVal = false;
                    }
                }
                else {
                    DateTime dateTime = ((DateTime)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for DateTime is System::DateTime.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, default(System.DateTime).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for DateTime is System::DateTime.</para>
        /// <para>Callers should always assume this method will
		/// return default(System.DateTime) and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public DateTime GetDateTime() {
            DateTime dateTime = new DateTime();
            try {
                if (Item is string) {
                    if (false == DateTime.TryParse(((string)Item), out dateTime)) {
                        dateTime = new DateTime();
                    }
                }
                else {
                    dateTime = ((DateTime)Item);
                }
            } catch {
                dateTime = new DateTime();
            }
            return (dateTime);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.DateTime instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for DateTime is System::DateTime.</para>
        /// </remarks>
        public void SetDateTime(DateTime typedValue) {
            this.DataType = ValueDataType.TypeDateTime;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for DateTime is System::DateTime.</para>
        /// </remarks>
        public void SetDateTime(string typedValue) {
            this.DataType = ValueDataType.TypeDateTime;
            try {
                DateTime value;
                if (DateTime.TryParse(typedValue, out value)) {
                    Item = value;
                }
                else {
                    Item = default(DateTime);
                }
            } catch {
                Item = default(DateTime);
            }
        }

        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// char and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsChar() {
            bool retVal = true;

            try {
                if (Item is string) {
                    char charValue = ((string)Item)[0];
                }
                else {
                    ushort charValue = ((ushort)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Char is System::Char.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, '\u0000' (Unicode null).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Char is System::Char.</para>
        /// <para>Callers should always assume this method will return '\u0000' (Unicode null) and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public Char GetChar() {
            char localChar = '\0';

            try {
                if (Item is string) {
                    localChar = ((string)Item)[0];
                }
                else {
                    localChar = (char)((ushort)Item);
                }
            } catch {
                localChar = '\0';
            }
            return (localChar);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.char instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for char is System::Char.</para>
        /// </remarks>
        public void SetChar(char typedValue) {
            this.DataType = ValueDataType.TypeChar;
            this.Item = (ushort)typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for char is System::Char.</para>
        /// </remarks>
        public void SetChar(string typedValue) {
            this.DataType = ValueDataType.TypeChar;
            try {
                Item = (ushort)typedValue[0];
            } catch {
                Item = ((ushort)0);
            }
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// date and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsDate() {
            bool retVal = true;

            try {
                if (Item is string) {
                    DateTime dateTime;
                    if (false == DateTime.TryParse(((string)Item), out dateTime)) {
                        retVal = false;
                    }
                }
                else {
                    DateTime dateTime = ((DateTime)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Date is System::DateTime.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, default(DateTime).Date.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Date is System::DateTime.</para>
        /// <para>Callers should always assume this method will
		/// return default(DateTime).Date and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public DateTime GetDate() {
            DateTime localDate = (new DateTime()).Date;

            try {
                if (Item is string) {
                    if (false == DateTime.TryParse(((string)Item), out localDate)) {
                        localDate = (new DateTime()).Date;
                    }
                }
                else {
                    localDate = (((DateTime)Item)).Date;
                }
            } catch {
                localDate = (new DateTime()).Date;
            }
            return (localDate);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Date is System::DateTime.</para>
        /// <para>This method accepts System.DateTime values and extracts the
        /// Date component according to the appropriate xs:date type definition.</para>
        /// </remarks>
        /// <param name="typedValue">A System.DateTime instance of the value to set.</param>
        public void SetDate(DateTime typedValue) {
            DataType = ValueDataType.TypeDate;
            Item = typedValue.Date;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Date is System.DateTime.</para>
        /// <para>This method accepts string values and extracts the
        /// Date component according to the appropriate xs:date type definition.</para>
        /// </remarks>
        public void SetDate(string typedValue) {
            DataType = ValueDataType.TypeDate;
            try {
                DateTime dateTimeValue;
                if (DateTime.TryParse(typedValue, out dateTimeValue)) {
                    Item = (dateTimeValue).Date;
                }
                else {
                    Item = default(DateTime).Date;
                }
            } catch {
                Item = default(DateTime).Date;
            }
        }

        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// decimal and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsDecimal() {
            bool retVal = true;

            try {
                if (Item is string) {
                    decimal decimalValue;
                    if (false == decimal.TryParse(((string)Item), out decimalValue)) {
                        retVal = false;
                    }
                }
                else {
                    decimal decimalValue = ((decimal)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Decimal is System.Decimal.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.0.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Decimal is System.Decimal.</para>
        /// <para>Callers should always assume this method will
		/// return default(decimal) and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public decimal GetDecimal() {
            decimal localDecimal = default(decimal);

            try {
                if (Item is string) {
                    if (false == decimal.TryParse(((string)Item), out localDecimal)) {
                        localDecimal = default(decimal);
                    }
                }
                else {
                    localDecimal = ((decimal)Item);
                }
            } catch {
                localDecimal = default(decimal);
            }
            return (localDecimal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Decimal instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for decimal is System.Decimal.</para>
        /// </remarks>
        public void SetDecimal(decimal typedValue) {
            this.DataType = ValueDataType.TypeDecimal;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for decimal is System.decimal.</para>
        /// </remarks>
        public void SetDecimal(string typedValue) {
            DataType = ValueDataType.TypeDecimal;
            try {
                decimal decimalValue;
                if (decimal.TryParse(typedValue, out decimalValue)) {
                    Item = decimalValue;
                }
                else {
                    Item = decimal.Zero;
                }
            } catch {
                Item = decimal.Zero;
            }
        }

        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// double and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsDouble() {
            bool retVal = true;

            try {
                if (Item is string) {
                    double doubleValue;
                    if (false == double.TryParse(((string)Item), out doubleValue)) {
                        retVal = false;
                    }
                }
                else {
                    double doubleValue = ((double)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for double is System::double.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.0.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Double is System::Double.</para>
        /// <para>Callers should always assume this method will
		/// return default(double) and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public double GetDouble() {
            double localDouble = 0.0;

            try {
                if (Item is string) {
                    if (false == double.TryParse(((string)Item), out localDouble)) {
                        localDouble = default(double);
                    }
                }
                else {
                    localDouble = ((double)Item);
                }
            } catch {
                localDouble = 0.0;
            }
            return (localDouble);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Double instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for double is System::Double.</para>
        /// </remarks>
        public void SetDouble(double typedValue) {
            this.DataType = ValueDataType.TypeDouble;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for double is System::Double.</para>
        /// </remarks>
        public void SetDouble(string typedValue) {
            this.DataType = ValueDataType.TypeDouble;
            try {
                double doubleValue;
                if (double.TryParse(typedValue, out doubleValue)) {
                    Item = doubleValue;
                }
                else {
                    Item = 0.0;
                }
            } catch {
                Item = 0.0;
            }
        }

        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// duration and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsDuration() {
            bool retVal = true;

            try {
                if (Item is String) {
                    TimeSpan durationValue;
                    if (false == TimeSpan.TryParse(((string)Item), out durationValue)) {
                        durationValue = XmlConvert.ToTimeSpan(((String)Item));
                    }
                }
                else {
                    TimeSpan durationValue = ((TimeSpan)(Item));
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for duration is System::TimeSpan.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, default(TimeSpan).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Duration is System::TimeSpan.</para>
        /// <para>Callers should always assume this method will
		/// return default(TimeSpan) and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public TimeSpan GetDuration() {
            TimeSpan localDuration = new TimeSpan();

            try {
                if (Item is String) {
                    if (false == TimeSpan.TryParse(((string)Item), out localDuration)) {
                        localDuration = XmlConvert.ToTimeSpan(((String)Item));
                    }
                }
                else {
                    localDuration = ((TimeSpan)Item);
                }
            } catch {
                localDuration = new TimeSpan();
            }
            return (localDuration);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.TimeSpan instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Duration is System::TimeSpan.</para>
        /// </remarks>
        public void SetDuration(TimeSpan typedValue) {
            this.DataType = ValueDataType.TypeDuration;
            this.Item = XmlConvert.ToString(typedValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Duration is System::TimeSpan.</para>
        /// </remarks>
        public void SetDuration(string typedValue) {
            this.DataType = ValueDataType.TypeDuration;
            try {
                TimeSpan durationValue;
                if (false == TimeSpan.TryParse(typedValue, out durationValue)) {
                    durationValue = XmlConvert.ToTimeSpan(typedValue);
                }
                this.Item = XmlConvert.ToString(durationValue);
            } catch {
                this.Item = XmlConvert.ToString(default(TimeSpan));
            }
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// float and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsFloat() {
            bool retVal = true;

            try {
                if (Item is string) {
                    float floatValue;
                    if (false == float.TryParse(((string)Item), out floatValue)) {
                        retVal = false;
                    }
                }
                else {
                    float floatValue = ((float)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Float is System::Float.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.0F.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Float is System::Float.</para>
        /// <para>Callers should always assume this method will return 0.0F and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public float GetFloat() {
            float localFloat = 0.0F;

            try {
                if (Item is string) {
                    if (false == float.TryParse(((string)Item), out localFloat)) {
                        localFloat = default(float);
                    }
                }
                else {
                    localFloat = ((float)Item);
                }
            } catch {
                localFloat = 0.0F;
            }
            return (localFloat);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Float instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for float is System::float.</para>
        /// </remarks>
        public void SetFloat(float typedValue) {
            this.DataType = ValueDataType.TypeFloat;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for float is System::float.</para>
        /// </remarks>
        public void SetFloat(string typedValue) {
            this.DataType = ValueDataType.TypeFloat;
            try {
                float localFloat;
                if (float.TryParse(typedValue, out localFloat)) {
                    Item = localFloat;
                }
                else {
                    Item = 0.0F;
                }
            } catch {
                Item = 0.0F;
            }
        }

        /// <summary>Determines whether or not the provided
        /// string value is a GDay.</summary>
        /// <param name="stringValue">The string value to be parsed</param>
        /// <param name="day">The day component on successful parsing.</param>
        /// <returns>true if the string value was successfully parsed; otherwise, false</returns>
        private static bool ParseGDay(String stringValue, out int day) {
            bool parsedOkay = false;

            day = 0;
            if (!String.IsNullOrEmpty(stringValue)) {
                System.Text.RegularExpressions.Match regexMatch = GDAY_REGEX.Match(stringValue);
                if (regexMatch.Success) {
                    int localDay;
                    if (int.TryParse(regexMatch.Groups["Day"].Value, out localDay)) {
                        if ((localDay >= 1) && (localDay <= 31)) {
                            day = localDay;
                            parsedOkay = true;
                        }
                    }
                }
            }

            return parsedOkay;
        }
        /// <summary>Generates a string based on the gDay component according to ISO 8601</summary>
        /// <param name="day">Day component.</param>
        /// <returns>The formated string according to the ISO 8601.</returns>
        private static String FormatGDay(int day) {
            System.Text.StringBuilder gDayBuffer = new System.Text.StringBuilder();

            if ((day >= 1) && (day <= 31)) {
                gDayBuffer.Append(day.ToString("D2"));
            }

            return gDayBuffer.ToString();
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// gDay and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsGDay() {
            bool retVal = false;

            try {
                int day;
                retVal = ParseGDay((string)Item, out day);
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for GDay is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GDay is System::String.</para>
        /// <para>Callers should always assume this method will
		/// return default(string) and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public String GetGDay() {
            String localDay = null;

            try {
                int day;
                if (ParseGDay((string)Item, out day)) {
                    localDay = FormatGDay(day);
                }
            } catch {
                localDay = null;
            }
            return (localDay);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GDay is System.String.</para>
        /// <para>This method accepts Int32 values and converts to
        /// the appropriate xs:gDay type definition format.</para>
        /// </remarks>
        public void SetGDay(Int32 typedValue) {
            this.DataType = ValueDataType.TypeGDay;
            this.Item = FormatGDay(typedValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string value to be set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GDay is System.String.</para>
        /// <para>This method accepts string values and converts to
        /// the appropriate xs:gDay type definition format.</para>
        /// </remarks>
        public void SetGDay(String typedValue) {
            this.DataType = ValueDataType.TypeGDay;
            int day;
            if (ParseGDay(typedValue, out day)) {
                Item = FormatGDay(day);
            }
            else {
                Item = null;
            }
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.DateTime instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GDay is System::String.</para>
        /// <para>This method accepts System::DateTime values and converts to
        /// the appropriate xs:gDay type definition format.</para>
        /// </remarks>
        public void SetGDay(DateTime typedValue) {
            this.DataType = ValueDataType.TypeGDay;
            this.Item = FormatGDay(typedValue.Day);
        }

        /// <summary>Determines whether or not the provided
        /// string value is a GMonth.</summary>
        /// <param name="stringValue">The string value to be parsed</param>
        /// <param name="month">The gMonth component on successful parsing.</param>
        /// <returns>true if the string value was successfully parsed; otherwise, false</returns>
        private static bool ParseGMonth(String stringValue, out int month) {
            bool parsedOkay = false;

            month = 0;
            if (!String.IsNullOrEmpty(stringValue)) {
                System.Text.RegularExpressions.Match regexMatch = GMONTH_REGEX.Match(stringValue);
                if (regexMatch.Success) {
                    int localMonth;
                    if (int.TryParse(regexMatch.Groups["Month"].Value, out localMonth)) {
                        if ((localMonth >= 1) && (localMonth <= 12)) {
                            month = localMonth;
                            parsedOkay = true;
                        }
                    }
                }
            }

            return parsedOkay;
        }
        /// <summary>Generates a string based on the gMonth component according to ISO 8601</summary>
        /// <param name="month">Month component - (1-12).</param>
        /// <returns>The formated string according to the ISO 8601.</returns>
        private static String FormatGMonth(int month) {
            System.Text.StringBuilder gMonthBuffer = new System.Text.StringBuilder();

            if ((month >= 1) && (month <= 12)) {
                gMonthBuffer.Append(month.ToString("D2"));
            }

            return gMonthBuffer.ToString();
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// gMonth and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsGMonth() {
            bool retVal = true;

            try {
                int month;
                retVal = ParseGMonth((string)Item, out month);
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for GMonth is System.String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GMonth is System.String.</para>
        /// <para>Callers should always assume this method will
		/// return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public String GetGMonth() {
            String localMonth = null;

            try {
                int month;
                if (ParseGMonth((string)Item, out month)) {
                    localMonth = FormatGMonth(month);
                }
            } catch {
                localMonth = null;
            }
            return (localMonth);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GMonth is System.String.</para>
        /// <para>This method accepts System::Int32 values and converts to
        /// the appropriate xs:gMonth type definition format.</para>
        /// </remarks>
        public void SetGMonth(Int32 typedValue) {
            this.DataType = ValueDataType.TypeGMonth;
            Item = FormatGMonth(typedValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GMonth is System.String.</para>
        /// <para>This method accepts System.String values and converts to
        /// the appropriate xs:gMonth type definition format.</para>
        /// </remarks>
        public void SetGMonth(String typedValue) {
            this.DataType = ValueDataType.TypeGMonth;
            int month;
            if (ParseGMonth(typedValue, out month)) {
                Item = FormatGMonth(month);
            }
            else {
                Item = null;
            }
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.DateTime instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GMonth is System.String.</para>
        /// <para>This method accepts System.DateTime values and converts to
        /// the appropriate xs:gMonth type definition format.</para>
        /// </remarks>
        public void SetGMonth(DateTime typedValue) {
            this.DataType = ValueDataType.TypeGMonth;
            this.Item = FormatGMonth(typedValue.Month);
        }
        /// <summary>Determines whether or not the provided
        /// string value is a GMonthDay.</summary>
        /// <param name="stringValue">The string value to be parsed</param>
        /// <param name="month">The month component on successful parsing.</param>
        /// <param name="day">The day component on successful parsing.</param>
        /// <returns>true if the string value was successfully parsed; otherwise, false</returns>
        private static bool ParseGMonthDay(String stringValue, out int month, out int day) {
            bool parsedOkay = false;

            month = 0;
            day = 0;
            if (!String.IsNullOrEmpty(stringValue)) {
                System.Text.RegularExpressions.Match regexMatch = GMONTHDAY_REGEX.Match(stringValue);
                if (regexMatch.Success) {
                    int localMonth;
                    int localDay;
                    if (int.TryParse(regexMatch.Groups["Month"].Value, out localMonth) &&
                        int.TryParse(regexMatch.Groups["Day"].Value, out localDay)) {
                        if ((localMonth >= 1) && (localMonth <= 12) &&
                            (localDay >= 1) && (localDay <= 31)) {
                            month = localMonth;
                            day = localDay;
                            parsedOkay = true;
                        }
                    }
                }
            }

            return parsedOkay;
        }
        /// <summary>Generates a string based on the gMonthDay component according to ISO 8601</summary>
        /// <param name="month">Month component - (1-12).</param>
        /// <param name="day">Day component.</param>
        /// <returns>The formated string according to the ISO 8601.</returns>
        private static String FormatGMonthDay(int month, int day) {
            System.Text.StringBuilder gMonthDayBuffer = new System.Text.StringBuilder();

            if ((month >= 1) && (month <= 12) &&
                (day >= 1) && (day <= 31)) {
                gMonthDayBuffer.Append(month.ToString("D2"));
                gMonthDayBuffer.Append('-');
                gMonthDayBuffer.Append(day.ToString("D2"));
            }

            return gMonthDayBuffer.ToString();
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// gMonthDay and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsGMonthDay() {
            bool retVal = false;

            try {
                if (Item is string) {
                    int month, day;
                    retVal = ParseGMonthDay((string)Item, out month, out day);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for GMonthDay is System.String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GMonthDay is System.String.</para>
        /// <para>Callers should always assume this method will
		/// return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public String GetGMonthDay() {
            String localMonthDay = null;

            try {
                if (Item is string) {
                    int month, day;
                    if (ParseGMonthDay((string)Item, out month, out day)) {
                        localMonthDay = FormatGMonthDay(month, day);
                    }
                }
            } catch {
                localMonthDay = null;
            }
            return (localMonthDay);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="month">A System.Int32 month instance to the value to set.</param>
        /// <param name="day">A System.Int32 day instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GMonthDay is System.String.</para>
        /// <para>This method accepts System.Int32 values and converts to
        /// the appropriate xs:gMonthDay type definition format.</para>
        /// </remarks>
        public void SetGMonthDay(Int32 month, Int32 day) {
            this.DataType = ValueDataType.TypeGMonthDay;
            this.Item = FormatGMonthDay(month, day);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GMonthDay is System.String.</para>
        /// <para>This method accepts System.String values and converts to
        /// the appropriate xs:gMonthDay type definition format.</para>
        /// </remarks>
        public void SetGMonthDay(String typedValue) {
            this.DataType = ValueDataType.TypeGMonthDay;
            int month;
            int day;
            if (ParseGMonthDay(typedValue, out month, out day)) {
                SetGMonthDay(month, day);
            }
            else {
                Item = null;
            }
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.DateTime instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GMonthDay is System.String.</para>
        /// <para>This method accepts System.DateTime values and converts to
        /// the appropriate xs:gMonthDay type definition format.</para>
        /// </remarks>
        public void SetGMonthDay(DateTime typedValue) {
            this.DataType = ValueDataType.TypeGMonthDay;
            SetGMonthDay(typedValue.Month, typedValue.Day);
        }

        /// <summary>Determines whether or not the provided
        /// string value is a GYear.</summary>
        /// <param name="stringValue">The string value to be parsed</param>
        /// <param name="year">The year component on successful parsing.</param>
        /// <returns>true if the string value was successfully parsed; otherwise, false</returns>
        private static bool ParseGYear(String stringValue, out int year) {
            bool parsedOkay = false;

            year = 0;
            if (!String.IsNullOrEmpty(stringValue)) {
                System.Text.RegularExpressions.Match regexMatch = GYEAR_REGEX.Match(stringValue);
                if (regexMatch.Success) {
                    int localYear;
                    if (int.TryParse(regexMatch.Groups["Year"].Value, out localYear)) {
                        if ((localYear >= 1) && (localYear <= 9999)) {
                            year = localYear;
                            parsedOkay = true;
                        }
                    }
                }
            }

            return parsedOkay;
        }
        /// <summary>Generates a string based on the gYear component according to ISO 8601</summary>
        /// <param name="year">Year component.</param>
        /// <returns>The formated string according to the ISO 8601.</returns>
        private static String FormatGYear(int year) {
            System.Text.StringBuilder gYearBuffer = new System.Text.StringBuilder();

            if ((year >= 1) && (year <= 9999)) {
                gYearBuffer.Append(year.ToString("D4"));
            }

            return gYearBuffer.ToString();
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// gYear and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsGYear() {
            bool retVal = true;

            try {
                int year;
                retVal = ParseGYear((string)Item, out year);
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for GYear is System.String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GYear is System::String.</para>
        /// <para>Callers should always assume this method will
		/// return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public String GetGYear() {
            String localYear = null;

            try {
                int year;
                if (ParseGYear((string)Item, out year)) {
                    localYear = FormatGYear(year);
                }
            } catch {
                localYear = null;
            }
            return (localYear);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GYear is System::String.</para>
        /// <para>This method accepts System::Int32 values and converts to
        /// the appropriate xs:gYear type definition format.</para>
        /// </remarks>
        public void SetGYear(Int32 typedValue) {
            this.DataType = ValueDataType.TypeGYear;
            this.Item = FormatGYear(typedValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GYear is System::String.</para>
        /// <para>This method accepts System::String values and converts to
        /// the appropriate xs:gYear type definition format.</para>
        /// </remarks>
        public void SetGYear(String typedValue) {
            this.DataType = ValueDataType.TypeGYear;
            int year;
            if (ParseGYear(typedValue, out year)) {
                Item = FormatGYear(year);
            }
            else {
                Item = null;
            }
        }

        /// <summary>Determines whether or not the provided
        /// string value is a GYearMonth.</summary>
        /// <param name="stringValue">The string value to be parsed</param>
        /// <param name="year">The year component on successful parsing.</param>
        /// <param name="month">The month component on successful parsing.</param>
        /// <returns>true if the string value was successfully parsed; otherwise, false</returns>
        private static bool ParseGYearMonth(String stringValue, out int year, out int month) {
            bool parsedOkay = false;

            year = 0;
            month = 0;
            if (!String.IsNullOrEmpty(stringValue)) {
                System.Text.RegularExpressions.Match regexMatch = GYEARMONTH_REGEX.Match(stringValue);
                if (regexMatch.Success) {
                    int localYear;
                    int localMonth;
                    if (int.TryParse(regexMatch.Groups["Year"].Value, out localYear) &&
                        int.TryParse(regexMatch.Groups["Month"].Value, out localMonth)) {
                        if ((localYear >= 1) && (localYear <= 9999) &&
                            (localMonth >= 1) && (localMonth <= 12)) {
                            year = localYear;
                            month = localMonth;
                            parsedOkay = true;
                        }
                    }
                }
            }

            return parsedOkay;
        }
        /// <summary>Generates a string based on the gYearMonth component according to ISO 8601</summary>
        /// <param name="year">Year component.</param>
        /// <param name="month">Month component - (1-12).</param>
        /// <returns>The formated string according to the ISO 8601.</returns>
        private static String FormatGYearMonth(int year, int month) {
            System.Text.StringBuilder gYearMonthBuffer = new System.Text.StringBuilder();

            if ((year >= 1) && (year <= 9999) &&
                (month >= 1) && (month <= 12)) {
                gYearMonthBuffer.Append(year.ToString("D4"));
                gYearMonthBuffer.Append('-');
                gYearMonthBuffer.Append(month.ToString("D2"));
            }

            return gYearMonthBuffer.ToString();
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// gYearMonth and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsGYearMonth() {
            bool retVal = false;

            try {
                int year, month;
                retVal = ParseGYearMonth((string)Item, out year, out month);
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for GYearMonth is System.String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GYearMonth is System.String.</para>
        /// <para>Callers should always assume this method will
		/// return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public String GetGYearMonth() {
            String localYearMonth = null;

            try {
                int year, month;
                if (ParseGYearMonth((string)Item, out year, out month)) {
                    localYearMonth = FormatGYearMonth(year, month);
                }
            } catch {
                localYearMonth = null;
            }
            return (localYearMonth);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="year">A System.Int32 instance of the year.</param>
        /// <param name="month">A System.Int32 instance to the month.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GYearMonth is System.String.</para>
        /// <para>This method accepts System::Int32 values and converts to
        /// the appropriate xs:gYearMonth type definition format.</para>
        /// </remarks>
        public void SetGYearMonth(Int32 year, Int32 month) {
            this.DataType = ValueDataType.TypeGYearMonth;
            this.Item = FormatGYearMonth(year, month);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.String instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GYearMonth is System.String.</para>
        /// <para>This method accepts System.String values and converts to
        /// the appropriate xs:gYearMonth type definition format.</para>
        /// </remarks>
        public void SetGYearMonth(String typedValue) {
            this.DataType = ValueDataType.TypeGYearMonth;
            int year;
            int month;
            if (ParseGYearMonth(typedValue, out year, out month)) {
                SetGYearMonth(year, month);
            }
            else {
                Item = null;
            }
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.DateTime instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for GYearMonth is System.String.</para>
        /// <para>This method accepts System.DateTime values and converts to
        /// the appropriate xs:gYearMonth type definition format.</para>
        /// </remarks>
        public void SetGYearMonth(DateTime typedValue) {
            this.DataType = ValueDataType.TypeGYearMonth;
            this.Item = FormatGYearMonth(typedValue.Year, typedValue.Month);
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// guid and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsGuid() {
            bool retVal = true;

            try {
                if (Item is string) {
                    Guid guidValue;
                    if (false == Guid.TryParse(((string)Item), out guidValue)) {
                        retVal = false;
                    }
                }
                else {
                    Guid guidValue = ((Guid)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Guid is System::Guid.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, Guid.Empty.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Guid is System::Guid.</para>
        /// <para>Callers should always assume this method will
		/// return Guid.Empty and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public Guid GetGuid() {
            Guid guidValue = new Guid();

            try {
                if (Item is string) {
                    if (false == Guid.TryParse(((string)Item), out guidValue)) {
                        guidValue = new Guid();
                    }
                }
                else {
                    guidValue = ((Guid)Item);
                }
            } catch {
                guidValue = new Guid();
            }
            return (guidValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Guid instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Guid is System::Guid.</para>
        /// </remarks>
        public void SetGuid(Guid typedValue) {
            this.DataType = ValueDataType.TypeGuid;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Guid is System::Guid.</para>
        /// </remarks>
        public void SetGuid(string typedValue) {
            this.DataType = ValueDataType.TypeGuid;
            try {
                Guid guidValue;
                if (Guid.TryParse(typedValue, out guidValue)) {
                    Item = guidValue;
                }
                else {
                    Item = new Guid(typedValue);
                }
            } catch {
                Item = new Guid();
            }
        }

        /// <summary>Determines whether or not the value contained in the
        /// Item of the current object is a hex encoded binary represented
		/// as a byte array.</summary>
        /// <returns>Returns true if it is a byte array; otherwise, false.</returns>
        public bool IsHexBinary() {
            bool parsedOkay = false;

            try {
                if (Item is byte[]) {
                    parsedOkay = true;
                }
                else if (Item is String) {
                    byte[] hexEncoded = ((string)Item).FromHexToByteArray();
                    parsedOkay = true;
                }
            } catch {
                parsedOkay = false;
            }
            return (parsedOkay);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// object. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for hexBinary is System::Byte[].</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for hexBinary is System::Byte[].</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public byte[] GetHexBinary() {
            byte[] hexBytes = null;

            try {
                if (Item is byte[]) {
                    hexBytes = (byte[])Item;
                }
                else if (Item is String) {
                    hexBytes = ((string)Item).FromHexToByteArray();
                }
            } catch {
                hexBytes = null;
            }
            return (hexBytes);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A Byte[] instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for hexBinary is System::Byte[].</para>
        /// </remarks>
        public void SetHexBinary(byte[] typedValue) {
            DataType = ValueDataType.TypeHexBinary;
            Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for hexBinary is System::Byte[].</para>
        /// </remarks>
        public void SetHexBinary(String typedValue) {
            this.DataType = ValueDataType.TypeHexBinary;
            try {
                Item = typedValue.FromHexToByteArray();
            } catch {
                Item = null;
            }
        }

        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// int and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsInt() {
            bool retVal = true;

            try {
                if (Item is string) {
                    int intValue;
                    if (false == int.TryParse(((string)Item), out intValue)) {
                        retVal = false;
                    }
                }
                else {
                    int intValue = ((int)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Int is System::Int.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Int is System::Int.</para>
        /// <para>Callers should always assume this method will return 0 and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public int GetInt() {
            int intValue = 0;

            try {
                if (Item is string) {
                    if (false == int.TryParse(((string)Item), out intValue)) {
                        intValue = 0;
                    }
                }
                else {
                    intValue = ((int)Item);
                }
            } catch {
                intValue = 0;
            }
            return (intValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Int is System::Int.</para>
        /// </remarks>
        public void SetInt(int typedValue) {
            this.DataType = ValueDataType.TypeInt;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Int is System::Int.</para>
        /// </remarks>
        public void SetInt(String typedValue) {
            DataType = ValueDataType.TypeInt;
            try {
                int result;
                if (int.TryParse(typedValue, out result)) {
                    Item = result;
                }
                else {
                    Item = 0;
                }
            } catch {
                Item = 0;
            }
        }

        /// <summary>Determines whether or not the value contained in the
        /// <see cref="Value" /> is an integer represented as a string.</summary>
        /// <returns>Returns true if it is an integer; otherwise, false.</returns>
        public bool IsInteger() {
            bool retVal;

            try {
                int result;
                retVal = int.TryParse(((String)Item), out result);
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Integer is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Integer is System::String.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return 0 and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public int GetInteger() {
            int result = 0;

            try {
                if (!int.TryParse(((String)Item), out result)) {
                    result = 0;
                }
            } catch {
                result = 0;
            }
            return (result);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Integer is System::String.</para>
        /// </remarks>
        public void SetInteger(int typedValue) {
            DataType = ValueDataType.TypeInteger;
            Item = typedValue.ToString();
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Integer is System::String.</para>
        /// </remarks>
        public void SetInteger(String typedValue) {
            DataType = ValueDataType.TypeInteger;
            try {
                int result;
                if (int.TryParse(typedValue, out result)) {
                    Item = result.ToString();
                }
                else {
                    Item = null;
                }
            } catch {
                Item = null;
            }
        }
        /// <summary>Determines whether or not the value contained in the
        /// <see cref="Value" /> is a language represented as a string.</summary>
        /// <returns>Returns true if it is a language; otherwise, false.</returns>
        public bool IsLanguage() {
            bool retVal = true;

            try {
                String localLanguageValue = (String)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Language is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Language is System::String.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public String GetLanguage() {
            String retVal = null;

            try {
                retVal = (String)Item;
            } catch {
                retVal = null;
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Language is System::String.</para>
        /// </remarks>
        public void SetLanguage(String typedValue) {
            this.DataType = ValueDataType.TypeLanguage;
            this.Item = typedValue;
        }

        /// <summary>Determines whether or not the value contained in the
        /// Item of the current object is a LocalizedText.</summary>
        /// <returns>Returns true if it is an LocalizedText; otherwise, false.</returns>
        public bool IsLocalizedText() {
            bool retVal = true;

            try {
                LocalizedText localLocalizedText = (LocalizedText)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// object. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for LocalizedText is LocalizedText.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for LocalizedText is LocalizedText.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public LocalizedText GetLocalizedText() {
            LocalizedText retVal = null;

            try {
                retVal = (LocalizedText)Item;
            } catch {
                retVal = null;
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A LocalizedText instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for LocalizedText is LocalizedText.</para>
        /// </remarks>
        public void SetLocalizedText(LocalizedText typedValue) {
            this.DataType = ValueDataType.TypeLocalizedText;
            this.Item = typedValue;
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// long and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsLong() {
            bool retVal = true;

            try {
                if (Item is string) {
                    long longValue;
                    if (false == long.TryParse(((string)Item), out longValue)) {
                        retVal = false;
                    }
                }
                else {
                    long longValue = ((long)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Long is System.Int64.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Long is System.Int64.</para>
        /// <para>Callers should always assume this method will return 0 and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public long GetLong() {
            long longValue = 0;

            try {
                if (Item is string) {
                    if (false == long.TryParse(((string)Item), out longValue)) {
                        longValue = 0;
                    }
                }
                else {
                    longValue = ((long)(Item));
                }
            } catch {
                longValue = 0;
            }
            return (longValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int64 instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Long is System.Int64.</para>
        /// </remarks>
        public void SetLong(Int64 typedValue) {
            this.DataType = ValueDataType.TypeLong;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Long is System.Int64.</para>
        /// </remarks>
        public void SetLong(String typedValue) {
            this.DataType = ValueDataType.TypeLong;
            try {
                Int64 result;
                if (Int64.TryParse(typedValue, out result)) {
                    Item = result;
                }
                else {
                    Item = 0L;
                }
            } catch {
                Item = 0L;
            }
        }

        /// <summary>Determines whether or not the value contained in the
        /// Item of the current object is a NamedValue.</summary>
        /// <returns>Returns true if it is an NamedValue; otherwise, false.</returns>
        public bool IsNamedValue() {
            bool retVal = true;

            try {
                NamedValue localNamedValue = (NamedValue)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// object. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for NamedValue is NamedValue.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NamedValue is NamedValue.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public NamedValue GetNamedValue() {
            NamedValue retVal = null;

            try {
                retVal = (NamedValue)Item;
            } catch {
                retVal = null;
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A NamedValue instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NamedValue is NamedValue.</para>
        /// </remarks>
        public void SetNamedValue(NamedValue typedValue) {
            this.DataType = ValueDataType.TypeNamedValue;
            this.Item = typedValue;
        }
        /// <summary>Determines whether or not the value contained in the
        /// <see cref="Value" /> is a negativeInteger represented as a string.</summary>
        /// <returns>Returns true if it is a negativeInteger; otherwise, false.</returns>
        public bool IsNegativeInteger() {
            bool retVal = false;

            try {
                int result;
                if (int.TryParse(((String)Item), out result)) {
                    if (result < 0) {
                        retVal = true;
                    }
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for NegativeInteger is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, Int32.MinValue</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NegativeInteger is System::String.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will
		/// return Int32.MinValue and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public int GetNegativeInteger() {
            int result = int.MinValue;

            try {
                if (false == int.TryParse(((String)Item), out result)) {
                    result = int.MinValue;
                }
                else {
                    if (result >= 0) {
                        result = int.MinValue;
                    }
                }
            } catch {
                result = int.MinValue;
            }
            return (result);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NegativeInteger is System::String.</para>
        /// </remarks>
        public void SetNegativeInteger(Int32 typedValue) {
            this.DataType = ValueDataType.TypeNegativeInteger;
            if (typedValue < 0) {
                Item = typedValue.ToString();
            }
            else {
                Item = Int32.MinValue.ToString();
            }
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NegativeInteger is System::String.</para>
        /// </remarks>
        public void SetNegativeInteger(String typedValue) {
            this.DataType = ValueDataType.TypeNegativeInteger;
            try {
                int result;
                if (int.TryParse(typedValue, out result)) {
                    if (result < 0) {
                        Item = result.ToString();
                    }
                    else {
                        Item = Int32.MinValue.ToString();
                    }
                }
                else {
                    Item = Int32.MinValue.ToString();
                }
            } catch {
                Item = Int32.MinValue.ToString();
            }
        }
        /// <summary>Determines whether or not the value contained in the
        /// <see cref="Value" /> is a nonNegativeInteger represented as a string.</summary>
        /// <returns>Returns true if it is a nonNegativeInteger; otherwise, false.</returns>
        public bool IsNonNegativeInteger() {
            bool retVal = true;

            try {
                int result;
                if (!int.TryParse(((String)Item), out result)) {
                    retVal = false;
                }
                else {
                    if (result < 0) {
                        retVal = false;
                    }
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for NonNegativeInteger is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NonNegativeInteger is System::String.</para>
        /// <para>Callers should always assume this method will
		/// return 0 and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public int GetNonNegativeInteger() {
            int result = 0;

            try {
                if (!int.TryParse(((String)Item), out result)) {
                    result = 0;
                }
                else {
                    if (result < 0) {
                        result = 0;
                    }
                }
            } catch {
                result = 0;
            }
            return (result);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NonNegativeInteger is System::String.</para>
        /// </remarks>
        public void SetNonNegativeInteger(Int32 typedValue) {
            this.DataType = ValueDataType.TypeNonNegativeInteger;
            if (typedValue >= 0) {
                Item = typedValue.ToString();
            }
            else {
                Item = (0).ToString();
            }
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NonNegativeInteger is System::String.</para>
        /// </remarks>
        public void SetNonNegativeInteger(String typedValue) {
            this.DataType = ValueDataType.TypeNonNegativeInteger;
            try {
                int result;
                if (int.TryParse(typedValue, out result)) {
                    if (result >= 0) {
                        Item = result.ToString();
                    }
                    else {
                        Item = (0).ToString();
                    }
                }
                else {
                    Item = (0).ToString();
                }
            } catch {
                Item = (0).ToString();
            }
        }
        /// <summary>Determines whether or not the value contained in the
        /// <see cref="Value" /> is a nonPositiveInteger represented as a string.</summary>
        /// <returns>Returns true if it is a nonPositiveInteger; otherwise, false.</returns>
        public bool IsNonPositiveInteger() {
            bool retVal = true;

            try {
                int result;
                if (!int.TryParse(((String)Item), out result)) {
                    retVal = false;
                }
                else {
                    if (result > 0) {
                        retVal = false;
                    }
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for NonPositiveInteger is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NonPositiveInteger is System::String.</para>
        /// <para>Callers should always assume this method will
		/// return 0 and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public int GetNonPositiveInteger() {
            int result = 0;

            try {
                if (!int.TryParse(((String)Item), out result)) {
                    result = 0;
                }
                else {
                    if (result > 0) {
                        result = 0;
                    }
                }
            } catch {
                result = 0;
            }
            return (result);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NonPositiveInteger is System::String.</para>
        /// </remarks>
        public void SetNonPositiveInteger(Int32 typedValue) {
            this.DataType = ValueDataType.TypeNonPositiveInteger;
            if (typedValue <= 0) {
                Item = typedValue.ToString();
            }
            else {
                Item = (0).ToString();
            }
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NonPositiveInteger is System::String.</para>
        /// </remarks>
        public void SetNonPositiveInteger(String typedValue) {
            this.DataType = ValueDataType.TypeNonPositiveInteger;
            try {
                int result;
                if (int.TryParse(typedValue, out result)) {
                    if (result <= 0) {
                        Item = result.ToString();
                    }
                    else {
                        Item = (0).ToString();
                    }
                }
                else {
                    Item = (0).ToString();
                }
            } catch {
                Item = (0).ToString();
            }
        }
        /// <summary>Determines whether or not the value contained in the
        /// <see cref="Value" /> is a normalizedString represented as a string.</summary>
        /// <returns>Returns true if it is a normalizedString; otherwise, false.</returns>
        public bool IsNormalizedString() {
            bool retVal = true;

            try {
                String localNormalizedString = (String)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for NormalizedString is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NormalizedString is System::String.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public String GetNormalizedString() {
            String retVal = null;

            try {
                retVal = (String)Item;
            } catch {
                retVal = null;
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for NormalizedString is System::String.</para>
        /// </remarks>
        public void SetNormalizedString(String typedValue) {
            this.DataType = ValueDataType.TypeNormalizedString;
            this.Item = typedValue;
        }
        /// <summary>Determines whether or not the value contained in the
        /// <see cref="Value" /> is a positiveInteger represented as a string.</summary>
        /// <returns>Returns true if it is a positiveInteger; otherwise, false.</returns>
        public bool IsPositiveInteger() {
            bool retVal = true;

            try {
                int result;
                if (!int.TryParse(((String)Item), out result)) {
                    retVal = false;
                }
                else {
                    if (result <= 0) {
                        retVal = false;
                    }
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for PositiveInteger is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, Int32.MaxValue</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for PositiveInteger is System::String.</para>
        /// <para>Callers should always assume this method will
		/// return Int32.MaxValue and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public int GetPositiveInteger() {
            int result = Int32.MaxValue;

            try {
                if (!int.TryParse(((String)Item), out result)) {
                    result = Int32.MaxValue;
                }
                else {
                    if (result <= 0) {
                        result = Int32.MaxValue;
                    }
                }
            } catch {
                result = Int32.MaxValue;
            }
            return (result);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int32 instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for PositiveInteger is System::String.</para>
        /// </remarks>
        public void SetPositiveInteger(Int32 typedValue) {
            DataType = ValueDataType.TypePositiveInteger;
            if (typedValue > 0) {
                Item = typedValue.ToString();
            }
            else {
                Item = Int32.MaxValue.ToString();
            }
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for PositiveInteger is System::String.</para>
        /// </remarks>
        public void SetPositiveInteger(String typedValue) {
            DataType = ValueDataType.TypePositiveInteger;
            try {
                int result;
                if (int.TryParse(typedValue, out result)) {
                    if (result > 0) {
                        Item = result.ToString();
                    }
                    else {
                        Item = Int32.MaxValue.ToString();
                    }
                }
                else {
                    Item = Int32.MaxValue.ToString();
                }
            } catch {
                Item = Int32.MaxValue.ToString();
            }
        }

        /// <summary>Determines whether or not the value contained in the
        /// Item of the current object is an EntityHandle.</summary>
        /// <returns>Returns true if it is an EntityHandle; otherwise, false.</returns>
        public bool IsEntityHandle() {
            bool retVal = true;

            try {
                EntityHandle localEntityHandle = (EntityHandle)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// object. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for EntityHandle is EntityHandle.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for EntityHandle is EntityHandle.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public EntityHandle GetEntityHandle() {
            EntityHandle retVal = null;

            try {
                retVal = (EntityHandle)Item;
            } catch {
                retVal = null;
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">An EntityHandle instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for EntityHandle is EntityHandle.</para>
        /// </remarks>
        public void SetEntityHandle(EntityHandle typedValue) {
            this.DataType = ValueDataType.TypeEntityHandle;
            this.Item = typedValue;
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// qName and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsQName() {
            bool retVal = true;

            try {
                if (Item is string) {
                    System.Xml.XmlQualifiedName qName = new XmlQualifiedName((string)Item);
                }
                else {
                    System.Xml.XmlQualifiedName qName = (System.Xml.XmlQualifiedName)Item;
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for QName is System::Xml::XmlQualifiedName.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nohting).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for QName is System::Xml::XmlQualifiedName.</para>
        /// <para>Callers should always assume this method will
		/// return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public System.Xml.XmlQualifiedName GetQName() {
            System.Xml.XmlQualifiedName qName = null;

            try {
                if (Item is string) {
                    qName = new XmlQualifiedName((string)Item);
                }
                else {
                    qName = (System.Xml.XmlQualifiedName)Item;
                }
            } catch {
                qName = null;
            }
            return (qName);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Xml.XmlQualifiedName instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Qname is System.Xml.XmlQualifiedName.</para>
        /// </remarks>
        public void SetQName(System.Xml.XmlQualifiedName typedValue) {
            this.DataType = ValueDataType.TypeQName;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for QName is System::Xml::XmlQualifiedName.</para>
        /// </remarks>
        public void SetQName(string typedValue) {
            this.DataType = ValueDataType.TypeQName;
            try {
                System.Xml.XmlQualifiedName qName =
                    new System.Xml.XmlQualifiedName(typedValue);
                Item = qName;
            } catch {
                Item = null;
            }
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// short and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsShort() {
            bool retVal = true;

            try {
                if (Item is string) {
                    short shortValue;
                    if (false == short.TryParse(((string)Item), out shortValue)) {
                        retVal = false;
                    }
                }
                else {
                    short shortValue = ((short)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Short is System::Short.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Short is System::Short.</para>
        /// <para>Callers should always assume this method will return 0 and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public short GetShort() {
            short shortValue = 0;

            try {
                if (Item is string) {
                    if (false == short.TryParse(((string)Item), out shortValue)) {
                        shortValue = 0;
                    }
                }
                else {
                    shortValue = ((short)Item);
                }
            } catch {
                shortValue = 0;
            }
            return (shortValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Int16 instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Short is System::Short.</para>
        /// </remarks>
        public void SetShort(Int16 typedValue) {
            this.DataType = ValueDataType.TypeShort;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Short is System::Short.</para>
        /// </remarks>
        public void SetShort(String typedValue) {
            this.DataType = ValueDataType.TypeShort;
            try {
                Int16 result;
                if (Int16.TryParse(typedValue, out result)) {
                    Item = result;
                }
                else {
                    Item = (Int16)0;
                }
            } catch {
                Item = (Int16)0;
            }
        }
        /// <summary>Determines whether or not the value contained in the
        /// Item of the current object is a SourceHandle.</summary>
        /// <returns>Returns true if it is an SourceHandle; otherwise, false.</returns>
        public bool IsSourceHandle() {
            bool retVal = true;

            try {
                SourceHandle localSourceHandle = (SourceHandle)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// object. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for SourceHandle is SourceHandle.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for SourceHandle is SourceHandle.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public SourceHandle GetSourceHandle() {
            SourceHandle retVal = null;

            try {
                retVal = (SourceHandle)Item;
            } catch {
                retVal = null;
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A SourceHandle instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for SourceHandle is SourceHandle.</para>
        /// </remarks>
        public void SetSourceHandle(SourceHandle typedValue) {
            this.DataType = ValueDataType.TypeSourceHandle;
            this.Item = typedValue;
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is
		/// a string and can be casted properly.</summary>
        /// <returns>Returns true if the cast was successful; otherwise, false.</returns>
        public bool IsString() {
            bool retVal = true;

            try {
                string strValue = (string)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for string is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for string is System::String.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public string GetString() {
            string strValue = null;

            try {
                if (Item is string) {
                    strValue = (string)Item;
                }
                else {
                    strValue = Item.ToString();
                }
            } catch {
                strValue = null;
            }
            return (strValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for string is System::String.</para>
        /// </remarks>
        public void SetString(string typedValue) {
            this.DataType = ValueDataType.TypeString;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">An object that implements an instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for string is System::String.</para>
        /// </remarks>
        public void SetString(object typedValue) {
            this.DataType = ValueDataType.TypeString;
            this.Item = typedValue.ToString();
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// time and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsTime() {
            bool retVal = true;

            try {
                if (Item is string) {
                    DateTime dateTime;
                    if (false == DateTime.TryParse(((string)Item), out dateTime)) {
                        retVal = false;
                    }
                }
                else {
                    DateTime dateTime = ((DateTime)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Time is System::DateTime.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, default(DateTime).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for time is System::DateTime.</para>
        /// <para>Callers should always assume this method will
		/// return default(DateTime) and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public DateTime GetTime() {
            DateTime retVal = default(DateTime);

            try {
                if (Item is string) {
                    retVal = DateTime.Parse(((string)Item));
                }
                else {
                    retVal = ((DateTime)Item);
                }
            } catch {
                retVal = default(DateTime);
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.DateTime instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Time is System::DateTime.</para>
        /// </remarks>
        public void SetTime(DateTime typedValue) {
            this.DataType = ValueDataType.TypeTime;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Time is System::DateTime.</para>
        /// </remarks>
        public void SetTime(string typedValue) {
            this.DataType = ValueDataType.TypeTime;
            try {
                DateTime timeValue;
                if (DateTime.TryParse(typedValue, out timeValue)) {
                    Item = timeValue;
                }
                else {
                    Item = default(DateTime);
                }
            } catch {
                Item = default(DateTime);
            }
        }
        /// <summary>Determines whether or not the value contained in the
        /// <see cref="Value" /> is a token represented as a string.</summary>
        /// <returns>Returns true if it is a token; otherwise, false.</returns>
        public bool IsToken() {
            bool retVal = true;

            try {
                String localTokenValue = (String)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for Token is System::String.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Token is System::String.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public String GetToken() {
            String retVal = null;

            try {
                retVal = (String)Item;
            } catch {
                retVal = null;
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance to the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for Token is System::String.</para>
        /// </remarks>
        public void SetToken(String typedValue) {
            this.DataType = ValueDataType.TypeToken;
            this.Item = typedValue;
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// unsignedByte and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsUnsignedByte() {
            bool retVal = true;

            try {
                if (Item is string) {
                    byte byteValue;
                    if (false == byte.TryParse(((string)Item), out byteValue)) {
                        retVal = false;
                    }
                }
                else {
                    byte byteValue = ((byte)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for UnsignedByte is System::Byte.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedByte is System::Byte.</para>
        /// <para>Callers should always assume this method will return 0 and check it before
        /// using the contents of the return variable.</para>
        /// </remarks>
        public byte GetUnsignedByte() {
            byte byteValue = 0;

            try {
                if (Item is string) {
                    if (false == byte.TryParse(((string)Item), out byteValue)) {
                        byteValue = 0;
                    }
                }
                else {
                    byteValue = ((byte)(Item));
                }
            } catch {
                byteValue = 0;
            }
            return (byteValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.Byte instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedByte is System::Byte.</para>
        /// </remarks>
        public void SetUnsignedByte(byte typedValue) {
            this.DataType = ValueDataType.TypeUnsignedByte;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedByte is System::Byte.</para>
        /// </remarks>
        public void SetUnsignedByte(String typedValue) {
            this.DataType = ValueDataType.TypeUnsignedByte;
            try {
                byte byteValue;
                if (byte.TryParse(typedValue, out byteValue)) {
                    Item = byteValue;
                }
                else {
                    Item = (byte)0;
                }
            } catch {
                Item = (byte)0;
            }
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// unsignedInt and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsUnsignedInt() {
            bool retVal = true;

            try {
                if (Item is string) {
                    uint intValue;
                    if (false == uint.TryParse(((string)Item), out intValue)) {
                        retVal = false;
                    }
                }
                else {
                    uint intValue = ((uint)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for UnsignedInt is System::UInt32.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, default(UInt32).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedInt is System::UInt32.</para>
        /// <para>Callers should always assume this method will return default(UInt32) and check it before
        /// using the contents of the return variable.</para>
        /// </remarks>
        public uint GetUnsignedInt() {
            uint intValue = 0;
            try {
                if (Item is string) {
                    if (false == uint.TryParse(((string)Item), out intValue)) {
                        intValue = (uint)0;
                    }
                }
                else {
                    intValue = ((uint)Item);
                }
            } catch {
                intValue = 0;
            }
            return (intValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.UInt32 instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedInt is System::UInt32.</para>
        /// </remarks>
        public void SetUnsignedInt(uint typedValue) { // A System::UInt32 == C# "uint"
            this.DataType = ValueDataType.TypeUnsignedInt;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedInt is System::UInt32.</para>
        /// </remarks>
        public void SetUnsignedInt(String typedValue) {
            this.DataType = ValueDataType.TypeUnsignedInt;
            try {
                uint intValue;
                if (uint.TryParse(typedValue, out intValue)) {
                    Item = intValue;
                }
                else {
                    Item = (uint)0;
                }
            } catch {
                Item = (uint)0;
            }
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// unsignedLong and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsUnsignedLong() {
            bool retVal = true;

            try {
                if (Item is string) {
                    ulong longValue;
                    if (false == ulong.TryParse(((string)Item), out longValue)) {
                        retVal = false;
                    }
                }
                else {
                    ulong longValue = ((ulong)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for UnsignedLong is System::UInt64.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, default(UInt64).</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedLong is System::UInt64.</para>
        /// <para>Callers should always assume this method will return default(UInt64) and check it before
        /// using the contents of the return variable.</para>
        /// </remarks>
        public ulong GetUnsignedLong() {
            ulong longValue = 0;

            try {
                if (Item is string) {
                    if (false == ulong.TryParse(((string)Item), out longValue)) {
                        longValue = 0;
                    }
                }
                else {
                    longValue = ((ulong)(Item));
                }
            } catch {
                longValue = 0;
            }
            return (longValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.UInt64 instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedLong is System::UInt64.</para>
        /// </remarks>
        public void SetUnsignedLong(ulong typedValue) {
            this.DataType = ValueDataType.TypeUnsignedLong;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedLong is System.UInt64.</para>
        /// </remarks>
        public void SetUnsignedLong(String typedValue) {
            this.DataType = ValueDataType.TypeUnsignedLong;
            try {
                ulong longValue;
                if (ulong.TryParse(typedValue, out longValue)) {
                    Item = longValue;
                }
                else {
                    Item = (ulong)0;
                }
            } catch {
                Item = (ulong)0;
            }
        }
        /// <summary>Determines whether or
        /// not the value in the <see cref="Value" /> is a
		/// unsignedShort and can be casted properly.</summary>
        /// <returns>Returns true if can be casted; otherwise, false.</returns>
        public bool IsUnsignedShort() {
            bool retVal = true;

            try {
                if (Item is string) {
                    ushort shortValue;
                    if (false == ushort.TryParse(((string)Item), out shortValue)) {
                        retVal = false;
                    }
                }
                else {
                    ushort shortValue = ((ushort)Item);
                }
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// <see cref="Value" />. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for UnsignedShort is System::UInt16.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, 0.</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedShort is System::UInt16.</para>
        /// <para>Callers should always assume this method will return 0 and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public ushort GetUnsignedShort() {
            ushort shortValue = 0;

            try {
                if (Item is string) {
                    if (false == ushort.TryParse(((string)Item), out shortValue)) {
                        shortValue = 0;
                    }
                }
                else {
                    shortValue = ((ushort)Item);
                }
            } catch {
                shortValue = 0;
            }
            return (shortValue);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A System.UInt16 instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedShort is System::UInt16.</para>
        /// </remarks>
        public void SetUnsignedShort(ushort typedValue) {
            this.DataType = ValueDataType.TypeUnsignedShort;
            this.Item = typedValue;
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A string instance of the value to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for UnsignedShort is System::UInt16.</para>
        /// </remarks>
        public void SetUnsignedShort(String typedValue) {
            this.DataType = ValueDataType.TypeUnsignedShort;
            try {
                ushort result;
                if (ushort.TryParse(typedValue, out result)) {
                    Item = result;
                }
                else {
                    Item = (ushort)0;
                }
            } catch {
                Item = (ushort)0;
            }
        }

        /// <summary>Determines whether or not the value contained in the
        /// Item of the current object is a ValueArray.</summary>
        /// <returns>Returns true if it is an ValueArray; otherwise, false.</returns>
        public bool IsValueArray() {
            bool retVal = true;

            try {
                ValueArray localValueArrayValue = (ValueArray)Item;
            } catch {
                retVal = false;
            }
            return (retVal);
        }
        /// <summary>Retrieves data according to the current DataType [DataType] of the current
        /// object. As .NET is a5 loosely typed language, we must use the nearest supporting
		/// type which for ValueArray is ValueArray.</summary>
        /// <returns>The contained value if retrieved okay; otherwise, null (Visual Basic: Nothing)</returns>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for ValueArray is ValueArray.</para>
        /// <para>Callers should take extra caution using the return value of this method as 
        /// a conversion exception could occur preventing returning a value.</para>
        /// <para>Callers should always assume this method will return null and check it before
		/// using the contents of the return variable.</para>
        /// </remarks>
        public ValueArray GetValueArray() {
            ValueArray retVal = null;

            try {
                retVal = (ValueArray)Item;
            } catch {
                retVal = null;
            }
            return (retVal);
        }
        /// <summary>Sets the value of the current object to the provided value.</summary>
        /// <param name="typedValue">A ValueArray of values to set.</param>
        /// <remarks>
        /// <para>As .NET is a loosely typed language, we must use the nearest supporting
		/// type which for ValueArray is ValueArray.</para>
        /// </remarks>
        public void SetValueArray(ValueArray typedValue) {
            this.DataType = ValueDataType.TypeValueArray;
            this.Item = typedValue;
        }
        /// <summary>Parses a string value according to the desired (request) type.</summary>
        /// <param name="data">UTF-8/16 string value to be parsed.</param>
        /// <param name="desiredType">The ValueDataType type desired.</param>
        /// <returns>True if parsing was successful, otherwise false.</returns>
        public bool Parse(string data, ValueDataType desiredType) {
            bool retVal = true;

            switch (desiredType) {
                case ValueDataType.TypeAnyUri: {
                        SetUri(data);
                        break;
                    }
                case ValueDataType.TypeBase64Binary: {
                        SetByteArray(data);
                        break;
                    }
                case ValueDataType.TypeBoolean: {
                        SetBoolean(data);
                        break;
                    }
                case ValueDataType.TypeByte: {
                        SetByte(data);
                        break;
                    }
                case ValueDataType.TypeChar: {
                        SetChar(data);
                        break;
                    }
                case ValueDataType.TypeDate: {
                        SetDate(data);
                        break;
                    }
                case ValueDataType.TypeDateTime: {
                        SetDateTime(data);
                        break;
                    }
                case ValueDataType.TypeDecimal: {
                        SetDecimal(data);
                        break;
                    }
                case ValueDataType.TypeDouble: {
                        SetDouble(data);
                        break;
                    }
                case ValueDataType.TypeDuration: {
                        SetDuration(data);
                        break;
                    }
                case ValueDataType.TypeFloat: {
                        SetFloat(data);
                        break;
                    }
                case ValueDataType.TypeGDay: {
                        SetGDay(data);
                        break;
                    }
                case ValueDataType.TypeGMonth: {
                        SetGMonth(data);
                        break;
                    }
                case ValueDataType.TypeGMonthDay: {
                        SetGMonthDay(data);
                        break;
                    }
                case ValueDataType.TypeGuid: {
                        SetGuid(data);
                        break;
                    }
                case ValueDataType.TypeGYear: {
                        SetGYear(data);
                        break;
                    }
                case ValueDataType.TypeGYearMonth: {
                        SetGYearMonth(data);
                        break;
                    }
                case ValueDataType.TypeHexBinary: {
                        SetHexBinary(data);
                        break;
                    }
                case ValueDataType.TypeInt: {
                        SetInt(data);
                        break;
                    }
                case ValueDataType.TypeInteger: {
                        SetInteger(data);
                        break;
                    }
                case ValueDataType.TypeLanguage: {
                        SetLanguage(data);
                        break;
                    }
                case ValueDataType.TypeLong: {
                        SetLong(data);
                        break;
                    }
                case ValueDataType.TypeNegativeInteger: {
                        SetNegativeInteger(data);
                        break;
                    }
                case ValueDataType.TypeNonNegativeInteger: {
                        SetNonNegativeInteger(data);
                        break;
                    }
                case ValueDataType.TypeNonPositiveInteger: {
                        SetNonPositiveInteger(data);
                        break;
                    }
                case ValueDataType.TypePositiveInteger: {
                        SetPositiveInteger(data);
                        break;
                    }
                case ValueDataType.TypeQName: {
                        SetQName(data);
                        break;
                    }
                case ValueDataType.TypeShort: {
                        SetShort(data);
                        break;
                    }
                case ValueDataType.TypeString: {
                        SetString(data);
                        break;
                    }
                case ValueDataType.TypeTime: {
                        SetTime(data);
                        break;
                    }
                case ValueDataType.TypeToken: {
                        SetToken(data);
                        break;
                    }
                case ValueDataType.TypeUnsignedByte: {
                        SetUnsignedByte(data);
                        break;
                    }
                case ValueDataType.TypeUnsignedInt: {
                        SetUnsignedInt(data);
                        break;
                    }
                case ValueDataType.TypeUnsignedLong: {
                        SetUnsignedLong(data);
                        break;
                    }
                case ValueDataType.TypeUnsignedShort: {
                        SetUnsignedShort(data);
                        break;
                    }

                default: {
                        retVal = false;
                        break;
                    }
            }
            return (retVal);
        }
        /// <summary>Compares the current object to another object according to the DataType of the current object.</summary>
        /// <returns>Returns the result of comparing the contained values; 0 when the DataType is not handled;
        /// -1 when the argument is not a Value.</returns>
        /// <remarks>
        /// <para>Used and required in data based processing. Compares the object to the argument
        /// instance as appropriate for the DataType of the object.</para>
        /// </remarks>
        public int CompareTo(object obj) {
            int LastResult = 0;
            Value rightValue = obj as Value;
            if (rightValue != null) {
                switch (DataType) {
                    case ValueDataType.TypeAnyUri: {
                            LastResult = String.Compare(Convert.ToString(GetUri()), Convert.ToString(rightValue.GetUri()));
                            break;
                        }
                    case ValueDataType.TypeBase64Binary: {
                            LastResult = GetByteArray().CompareTo(rightValue.GetByteArray());
                            break;
                        }
                    case ValueDataType.TypeBoolean: {
                            LastResult = GetBoolean().CompareTo(rightValue.GetBoolean());
                            break;
                        }
                    case ValueDataType.TypeByte: {
                            LastResult = GetByte().CompareTo(rightValue.GetByte());
                            break;
                        }
                    case ValueDataType.TypeChar: {
                            LastResult = GetChar().CompareTo(rightValue.GetChar());
                            break;
                        }
                    case ValueDataType.TypeDate: {
                            LastResult = GetDate().CompareTo(rightValue.GetDate());
                            break;
                        }
                    case ValueDataType.TypeDateTime: {
                            LastResult = GetDateTime().CompareTo(rightValue.GetDateTime());
                            break;
                        }
                    case ValueDataType.TypeDecimal: {
                            LastResult = GetDecimal().CompareTo(rightValue.GetDecimal());
                            break;
                        }
                    case ValueDataType.TypeDouble: {
                            LastResult = GetDouble().CompareTo(rightValue.GetDouble());
                            break;
                        }
                    case ValueDataType.TypeDuration: {
                            LastResult = GetDuration().CompareTo(rightValue.GetDuration());
                            break;
                        }
                    case ValueDataType.TypeFloat: {
                            LastResult = GetFloat().CompareTo(rightValue.GetFloat());
                            break;
                        }
                    case ValueDataType.TypeGDay: {
                            LastResult = GetGDay().CompareTo(rightValue.GetGDay());
                            break;
                        }
                    case ValueDataType.TypeGMonth: {
                            LastResult = GetGMonth().CompareTo(rightValue.GetGMonth());
                            break;
                        }
                    case ValueDataType.TypeGMonthDay: {
                            LastResult = GetGMonthDay().CompareTo(rightValue.GetGMonthDay());
                            break;
                        }
                    case ValueDataType.TypeGuid: {
                            LastResult = GetGuid().CompareTo(rightValue.GetGuid());
                            break;
                        }
                    case ValueDataType.TypeGYear: {
                            LastResult = GetGYear().CompareTo(rightValue.GetGYear());
                            break;
                        }
                    case ValueDataType.TypeGYearMonth: {
                            LastResult = GetGYearMonth().CompareTo(rightValue.GetGYearMonth());
                            break;
                        }
                    case ValueDataType.TypeHexBinary: {
                            LastResult = GetHexBinary().CompareTo(rightValue.GetHexBinary());
                            break;
                        }
                    case ValueDataType.TypeInt: {
                            LastResult = GetInt().CompareTo(rightValue.GetInt());
                            break;
                        }
                    case ValueDataType.TypeInteger: {
                            LastResult = GetInteger().CompareTo(rightValue.GetInteger());
                            break;
                        }
                    case ValueDataType.TypeLanguage: {
                            LastResult = GetLanguage().CompareTo(rightValue.GetLanguage());
                            break;
                        }
                    case ValueDataType.TypeLocalizedText: {
                            LastResult = GetLocalizedText().CompareTo(rightValue.GetLocalizedText());
                            break;
                        }
                    case ValueDataType.TypeLong: {
                            LastResult = GetLong().CompareTo(rightValue.GetLong());
                            break;
                        }
                    case ValueDataType.TypeNamedValue: {
                            LastResult = GetNamedValue().CompareTo(rightValue.GetNamedValue());
                            break;
                        }
                    case ValueDataType.TypeNegativeInteger: {
                            LastResult = GetNegativeInteger().CompareTo(rightValue.GetNegativeInteger());
                            break;
                        }
                    case ValueDataType.TypeNonNegativeInteger: {
                            LastResult = GetNonNegativeInteger().CompareTo(rightValue.GetNonNegativeInteger());
                            break;
                        }
                    case ValueDataType.TypeNonPositiveInteger: {
                            LastResult = GetNonPositiveInteger().CompareTo(rightValue.GetNonPositiveInteger());
                            break;
                        }
                    case ValueDataType.TypeNormalizedString: {
                            LastResult = GetNormalizedString().CompareTo(rightValue.GetNormalizedString());
                            break;
                        }
                    case ValueDataType.TypePositiveInteger: {
                            LastResult = GetPositiveInteger().CompareTo(rightValue.GetPositiveInteger());
                            break;
                        }
                    case ValueDataType.TypeEntityHandle: {
                            LastResult = GetEntityHandle().CompareTo(rightValue.GetEntityHandle());
                            break;
                        }
                    case ValueDataType.TypeQName: {
                            LastResult = GetQName().CompareTo(rightValue.GetQName());
                            break;
                        }
                    case ValueDataType.TypeShort: {
                            LastResult = GetShort().CompareTo(rightValue.GetShort());
                            break;
                        }
                    case ValueDataType.TypeSourceHandle: {
                            LastResult = GetSourceHandle().CompareTo(rightValue.GetSourceHandle());
                            break;
                        }
                    case ValueDataType.TypeString: {
                            LastResult = GetString().CompareTo(rightValue.GetString());
                            break;
                        }
                    case ValueDataType.TypeTime: {
                            LastResult = GetTime().CompareTo(rightValue.GetTime());
                            break;
                        }
                    case ValueDataType.TypeToken: {
                            LastResult = GetToken().CompareTo(rightValue.GetToken());
                            break;
                        }
                    case ValueDataType.TypeUnsignedByte: {
                            LastResult = GetUnsignedByte().CompareTo(rightValue.GetUnsignedByte());
                            break;
                        }
                    case ValueDataType.TypeUnsignedInt: {
                            LastResult = GetUnsignedInt().CompareTo(rightValue.GetUnsignedInt());
                            break;
                        }
                    case ValueDataType.TypeUnsignedLong: {
                            LastResult = GetUnsignedLong().CompareTo(rightValue.GetUnsignedLong());
                            break;
                        }
                    case ValueDataType.TypeUnsignedShort: {
                            LastResult = GetUnsignedShort().CompareTo(rightValue.GetUnsignedShort());
                            break;
                        }
                    case ValueDataType.TypeValueArray: {
                            LastResult = GetValueArray().CompareTo(rightValue.GetValueArray());
                            break;
                        }
                    default: {
                            break;
                        }
                }
            }
            else {
                LastResult = (-1);
            }
            return (LastResult);
        }
    }
}
